// The host's part only: starts the Sapfir stand-in, puts the nine components into a Grasshopper
// document with sample inputs, solves it, bakes one node and prints Sapfir's document.
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using SapfirApp;
using SapfirComponent;

static class Program
{
    /// <summary>
    /// Builds a closed outline at z 0 from x, y pairs. The loop runs up to i equal to the array
    /// length, and the modulo wraps that last step back to the first pair. So the eight values 0,
    /// 0, 6000, 0, 6000, 6000, 0, 6000 give five points, the last again at (0, 0).
    /// </summary>
    static Curve Outline(params double[] xy)
    {
        var polyline = new Polyline();
        for (int i = 0; i <= xy.Length; i += 2)
            polyline.Add(xy[i % xy.Length], xy[(i + 1) % xy.Length], 0);
        return polyline.ToPolylineCurve();
    }

    /// <summary>
    /// Every mesh shares five vertices at height 6600: the four corners of a 6000 square and its
    /// centre as index 4. A face of three indices becomes a triangle; any other is added as a quad
    /// from its first four.
    /// </summary>
    static Mesh Mesh(params int[][] faces)
    {
        var mesh = new Mesh();
        foreach (var p in new[] { (0, 0), (6000, 0), (6000, 6000), (0, 6000), (3000, 3000) })
            mesh.Vertices.Add(p.Item1, p.Item2, 6600);
        foreach (var f in faces)
            if (f.Length == 3) mesh.Faces.AddFace(f[0], f[1], f[2]); else mesh.Faces.AddFace(f[0], f[1], f[2], f[3]);
        return mesh;
    }

    static void Main()
    {
        var sapfir = SapfirApplication.Start();
        RhinoDoc.ActiveDoc.ModelUnitSystem = UnitSystem.Millimeters;

        var room = Outline(0, 0, 6000, 0, 6000, 6000, 0, 6000);
        var circle = new Circle(new Point3d(3000, 3000, 0), 500).ToNurbsCurve();
        var corners = new object[] { new Point3d(0, 0, 0), new Point3d(6000, 0, 0), new Point3d(6000, 6000, 0), new Point3d(0, 6000, 0) };
        var beam = new Polyline { new Point3d(0, 0, 3000), new Point3d(6000, 0, 3000) }.ToPolylineCurve();
        var roof = Mesh(new[] { 0, 1, 2, 3 });
        // The roof is one quad over the corners; the tent is four triangles meeting at the centre
        // vertex 4.
        var tent = Mesh(new[] { 0, 1, 4 }, new[] { 1, 2, 4 }, new[] { 2, 3, 4 }, new[] { 3, 0, 4 });

        var doc = new GH_Document();
        // Fills the component's inputs in registration order, the i-th array into Input[i]. An
        // empty array, as the beam's second input gets, leaves that input unwired, so its
        // registered default is read instead.
        void Add(SP_Component component, params object[][] inputs)
        {
            for (int i = 0; i < inputs.Length; i++)
                component.Input[i].Data.AddRange(inputs[i]);
            doc.AddObject(component);
        }
        Add(new StoreyComponent(), new object[] { 0.0, 3300.0, 6600.0 });
        Add(new WallComponent(), new object[] { room }, new object[] { 250.0 });
        Add(new SlabComponent(), new object[] { room }, new object[] { 200.0 });
        var section = Outline(-200, -150, 200, -150, 200, 150, -200, 150);
        // Turns the section 30 degrees about the Z axis through the origin, which is also the
        // section's centre.
        section.Rotate(Math.PI / 6, Vector3d.ZAxis, Point3d.Origin);
        Add(new ColumnComponent(), corners, new object[] { section });
        Add(new BeamComponent(), new object[] { beam }, new object[0], new object[] { 15.0 });
        Add(new LineComponent(), new object[] { room, circle });
        Add(new PointsComponent(), corners);
        Add(new PileComponent(), corners);
        Add(new MeshComponent(), new object[] { roof, tent });
        doc.NewSolution();

        // Objects keeps the order of Add, so index 5 is the LineComponent, baked after NewSolution
        // has solved every component.
        doc.Objects[5].BakeGeometry(RhinoDoc.ActiveDoc, new ObjectAttributes(), new List<Guid>());
        Console.Write(sapfir);
    }
}
