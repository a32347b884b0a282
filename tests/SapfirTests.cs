/*
 * Drives each component through a Grasshopper document against a running SapfirApplication, then
 * inspects the engine that the application finds by the component's m_IdEngine. The constructor
 * runs again for each test, which resets the static regen counter, sets the document units to
 * millimetres and starts the application. Solve wires the inputs and solves the document, Engine
 * looks up the component's engine, and InModel lists the primitives of the first model in the
 * engine's data. Lengths are checked as converted from the document units, for example 3300 mm
 * becoming 3.3. The tests also count regenerations and cover baking, selection, reopening,
 * deletion, freezing and redrawing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using SapfirApp;
using SapfirComponent;
using Xunit;

public class SapfirTests
{
    readonly SapfirApplication m_sapfir;
    /// <summary>
    /// Not readonly, because the reopening test unloads this document and replaces it.
    /// </summary>
    GH_Document m_doc = new GH_Document();

    public SapfirTests()
    {
        // This counter is static, so a value left by an earlier test would break the check that it
        // returns to 0 after a solution.
        Sapfir.m_num_regen_node = 0;
        RhinoDoc.ActiveDoc.ModelUnitSystem = UnitSystem.Millimeters;
        m_sapfir = SapfirApplication.Start();
    }

    /// <summary>
    /// Takes flat x, y pairs at z = 0. For example, (0, 0, 3000, 0) gives a two-point line. An odd
    /// count throws on xy[i + 1].
    /// </summary>
    internal static Curve Polyline(params double[] xy)
    {
        var polyline = new Polyline();
        for (int i = 0; i < xy.Length; i += 2)
            polyline.Add(xy[i], xy[i + 1], 0);
        return polyline.ToPolylineCurve();
    }

    static readonly Point3d[] Corners = { new Point3d(1000, 2000, 3000), new Point3d(4000, 5000, 6000) };

    /// <summary>Wires the inputs into the component, adds it to the document and solves the document.</summary>
    internal T Solve<T>(T component, params object[][] inputs) where T : SP_Component
    {
        // inputs[i] feeds Input[i]. Inputs without an array, or with an empty one, stay empty.
        for (int i = 0; i < inputs.Length; i++)
            component.Input[i].Data.AddRange(inputs[i]);
        m_doc.AddObject(component);
        m_doc.NewSolution();
        return component;
    }

    /// <summary>
    /// The cast yields null when no object has that id, and the deletion test relies on this.
    /// </summary>
    internal SpEngine Engine(SP_Component component) => (SpEngine)m_sapfir.Find(component.m_IdEngine);

    /// <summary>
    /// Throws if the data holds no model.
    /// </summary>
    internal static List<SpPrimitive> InModel(SpData data) => data.Models[0].Items.Cast<SpPrimitive>().ToList();

    [Fact]
    public void StoreyLevelsReachTheLevelArrayScaled()
    {
        var storey = Solve(new StoreyComponent(), new object[] { 0.0, 3300.0 });
        var engine = Engine(storey);
        Assert.Equal(0.0, engine.In.Arrays[0][0]);
        // 3300 mm scales to 3.3, compared to nine decimals.
        Assert.Equal(3.3, engine.In.Arrays[0][1], 9);
        Assert.Equal(1, engine.Regens);
        Assert.Equal("", storey.InstanceDescription);

        storey.Input[0].Data.Clear();
        storey.ExpireSolution(true);
        // Clearing the input empties the level array without a second regeneration.
        Assert.Empty(engine.In.Arrays);
        Assert.Equal(1, engine.Regens);
    }

    [Fact]
    public void LineKeepsAPolylineAndTurnsACircleIntoOne()
    {
        var circle = new Circle(new Point3d(1000, 0, 0), 500).ToNurbsCurve();
        var line = Solve(new LineComponent(), new object[] { Polyline(0, 0, 2000, 0, 2000, 1000), circle });

        var polylines = InModel(Engine(line).In);
        Assert.Equal(SpModel3D.T3D_POLYLINE, polylines[0].Type);
        // The 2000 mm by 1000 mm polyline arrives as points in metres.
        Assert.Equal(new[] { new[] { 0, 0, 0.0 }, new[] { 2, 0, 0.0 }, new[] { 2, 1, 0.0 } }, polylines[0].Points);
        Assert.True(polylines[1].Points.Count > 8);
        // The circle arrives as more than eight points, all 0.5 from (1, 0), and the last point
        // repeats the first.
        Assert.All(polylines[1].Points, p => Assert.Equal(0.5, Math.Sqrt((p[0] - 1) * (p[0] - 1) + p[1] * p[1]), 9));
        Assert.Equal(polylines[1].Points.First(), polylines[1].Points.Last());
        Assert.Equal(1, Engine(line).Regens);
    }

    [Theory]
    [InlineData(UnitSystem.Millimeters, 0.001)]
    [InlineData(UnitSystem.Centimeters, 0.01)]
    [InlineData(UnitSystem.Meters, 1.0)]
    public void PointsReachTheEngineScaledByTheDocumentUnits(UnitSystem units, double scale)
    {
        RhinoDoc.ActiveDoc.ModelUnitSystem = units;
        var points = Solve(new PointsComponent(), Corners.Cast<object>().ToArray());

        var primitive = InModel(Engine(points).Out).Single();
        Assert.Equal(0x20, primitive.Type);
        // In millimetres, (1000, 2000, 3000) times 0.001 gives (1, 2, 3). In metres the values
        // stay as they are. The check reads the engine's output, not its input.
        Assert.Equal(Corners.Select(p => new[] { p.X * scale, p.Y * scale, p.Z * scale }), primitive.Points);
    }

    [Fact]
    public void PilePointsReachTheEngineAndItIsRegenerated()
    {
        var pile = Solve(new PileComponent(), Corners.Cast<object>().ToArray());

        Assert.Equal(1, Engine(pile).Regens);
        // The second corner (4000, 5000, 6000) arrives as (4, 5, 6).
        Assert.Equal(new[] { 4, 5, 6.0 }, InModel(Engine(pile).Out).Single().Points[1]);
    }

    static Mesh Mesh(int vertices, params int[][] faces)
    {
        var mesh = new Mesh();
        for (int i = 0; i < vertices; i++)
            mesh.Vertices.Add(1000 * (i % 2), 1000 * (i / 2), 0);
        foreach (var f in faces)
            if (f.Length == 3) mesh.Faces.AddFace(f[0], f[1], f[2]); else mesh.Faces.AddFace(f[0], f[1], f[2], f[3]);
        return mesh;
    }

    [Fact]
    public void SurfaceHandsEveryMeshOfThreeVerticesOrMoreToTheEngine()
    {
        var quad = Mesh(4, new[] { 0, 1, 3, 2 });
        var triangles = Mesh(4, new[] { 0, 1, 2 }, new[] { 1, 3, 2 });
        // Mesh(2) has two vertices and no faces, so only the other two meshes reach the engine.
        var surface = Solve(new MeshComponent(), new object[] { quad, Mesh(2), triangles });

        var meshes = Engine(surface).In.Models[0].Items.Cast<SpMesh>().ToList();
        Assert.Equal(2, meshes.Count);
        // Vertex 3 at (1000, 1000) arrives as (1, 1, 0).
        Assert.Equal(new[] { 1, 1, 0.0 }, meshes[0].Points[3]);
        Assert.Equal(new[] { new[] { 0, 1, 3, 2 } }, meshes[0].Faces);
        Assert.Equal(new[] { new[] { 0, 1, 2 }, new[] { 1, 3, 2 } }, meshes[1].Faces);
        // Both triangles wind counter-clockwise in the XY plane, so every normal points up +Z.
        Assert.All(meshes[1].Normals, n => Assert.Equal(new[] { 0, 0, 1.0 }, n));
        Assert.Equal(1, Engine(surface).Regens);
    }

    [Fact]
    public void BakeBakesTheOutputAndLocksTheNode()
    {
        var line = Solve(new LineComponent(), new object[] { Polyline(0, 0, 1000, 0) });
        var engine = Engine(line);

        // Baking adds a model to the active project that holds the engine's output object itself,
        // and it locks the node.
        line.BakeGeometry(RhinoDoc.ActiveDoc, new ObjectAttributes(), new List<Guid>());

        var baked = m_sapfir.ActiveProject.Models.Last();
        Assert.Equal(SpModel.T3D_MODEL, baked.FullTypeModel);
        Assert.Same(engine.Out, baked.Content);
        Assert.True(line.Locked);

        line.Input[0].Data.Add(Polyline(0, 0, 0, 1000));
        line.ExpireSolution(true);
        // Once the node is locked, new input causes no regeneration and the engine's output is
        // flagged as disabled.
        Assert.Equal(1, engine.Regens);
        Assert.Equal(true, engine["ME_DISABLE_OUT"]);
    }

    [Fact]
    public void SelectingTheNodeSelectsItsModelInSapfir()
    {
        var wall = Solve(new WallComponent());

        wall.Attributes.Selected = true;
        // The repeated selection adds no update, so only two selection changes are recorded.
        wall.Attributes.Selected = true;
        wall.Attributes.Selected = false;

        // Keeps the updates whose first element marks a selection, and takes their payloads of
        // engine id and selected state.
        var selections = m_sapfir.Updates.Where(u => (int)u[0] == 0x10000).Select(u => (object[])u[1]).ToList();
        Assert.Equal(new[] { new object[] { wall.m_IdEngine, true }, new object[] { wall.m_IdEngine, false } }, selections);
    }

    [Fact]
    public void ReopenedNodeFindsItsModel()
    {
        var saved = Solve(new PointsComponent());
        var chunk = new GH_Chunk();
        saved.Write(chunk);
        int models = m_sapfir.ActiveProject.Models.Count;
        // Unloading the document leaves the model in the project, so the reopened node must reuse
        // it instead of adding another.
        m_doc.Unload();
        m_doc = new GH_Document();

        var reopened = new PointsComponent();
        reopened.Read(chunk);
        Solve(reopened, Corners.Cast<object>().ToArray());

        Assert.Equal(saved.m_IdEngine, reopened.m_IdEngine);
        Assert.Equal(models, m_sapfir.ActiveProject.Models.Count);
        // The corners fed to the reopened node reach the engine stored under the saved id.
        Assert.Equal(2, InModel(Engine(saved).In).Single().Points.Count);

        // Saved without a project id (VER_ENGINE 1): the model is found in the document by its id alone.
        var old = new GH_Chunk();
        old.SetInt32("VER_PILE", 1);
        old.SetInt32("VER_ENGINE", 1);
        old.SetInt32("ID_ENGINE", saved.m_IdEngine);
        old.SetInt32("TYPE_ENGINE", saved.m_TypeEngine);
        var older = new PointsComponent();
        older.Read(old);
        Solve(older);
        // The missing project id is filled in from the active project.
        Assert.Equal((m_sapfir.ActiveProject.ID, saved.m_IdEngine), (older.m_IdPrj, older.m_IdEngine));
    }

    [Fact]
    public void ModelOfAnotherTypeOrDeletedInSapfirIsMadeAgain()
    {
        var points = Solve(new PointsComponent(), Corners.Cast<object>().ToArray());
        int first = points.m_IdEngine;
        m_sapfir.Updates.Clear();

        // The model is deleted in Sapfir directly, so the next solution must create a new one with
        // a new id and record an update.
        new SapfirDoc().DelModelByID(first);
        points.ExpireSolution(true);

        Assert.NotEqual(first, points.m_IdEngine);
        Assert.Equal(2, InModel(Engine(points).Out).Single().Points.Count);
        Assert.Contains(m_sapfir.Updates, u => (int)u[0] == 0x20000);

        // The pile is handed the points model's ids. Because that model has another type, it gets
        // a model of its own with the pile's type.
        var pile = Solve(new PileComponent { m_IdPrj = points.m_IdPrj, m_IdEngine = points.m_IdEngine });
        Assert.NotEqual(points.m_IdEngine, pile.m_IdEngine);
        Assert.Equal(0x00550026, Engine(pile).FullTypeModel);
    }

    [Fact]
    public void DeletingTheNodeDeletesItsModelAndUnloadingKeepsIt()
    {
        var deleted = Solve(new SlabComponent());
        var kept = Solve(new SlabComponent());

        // Removing the node from the document deletes its model. Unloading the document does not.
        m_doc.RemoveObject(deleted);
        Assert.Null(Engine(deleted));
        m_doc.Unload();
        Assert.NotNull(Engine(kept));
    }

    [Fact]
    public void FrozenNodeLeavesItsEngineAlone()
    {
        var line = Solve(new LineComponent(), new object[] { Polyline(0, 0, 1000, 0) });
        var engine = Engine(line);
        var output = engine.Out;

        line.m_freez = true;
        line.Input[0].Data.Add(Polyline(0, 0, 0, 1000));
        line.ExpireSolution(true);

        // A frozen node marks the engine as frozen and clears its input models. It does not
        // regenerate, and it keeps the same output object.
        Assert.Equal(true, engine["ME_FROZEN"]);
        Assert.Empty(engine.In.Models);
        Assert.Equal(1, engine.Regens);
        Assert.Same(output, engine.Out);
    }

    [Fact]
    public void SapfirIsRedrawnOnceAfterAllNodesOfASolution()
    {
        Solve(new PointsComponent());
        m_sapfir.Draws.Clear();
        m_doc.AddObject(new LineComponent());

        m_doc.NewSolution();

        // Solving two nodes draws Sapfir only once, and the regen counter is back at 0 afterwards.
        Assert.Single(m_sapfir.Draws);
        Assert.Equal(0, Sapfir.m_num_regen_node);
    }

    [Theory]
    [InlineData(null, 65)]
    [InlineData(10.0, 17)]
    [InlineData(0.01, 257)]
    public void CurveSettingsOfTheEngineAreClampedOrDefault(object kqacm, int vertices)
    {
        var line = Solve(new LineComponent(), new object[] { new Circle(500).ToNurbsCurve() });
        if (kqacm != null)
        {
            // Sets the curve setting on the engine, then solves again. Without it the circle gives
            // 65 vertices, with 10 it gives 17 and with 0.01 it gives 257.
            Engine(line).SetMnParam(new[] { "M_KQACM", kqacm, 4 }, 16);
            line.ExpireSolution(true);
        }

        Assert.Equal(vertices, InModel(Engine(line).In).Single().Points.Count);
    }

    [Fact]
    public void WallHandsItsProfileAndThicknessToTheEngine()
    {
        var wall = Solve(new WallComponent(), new object[] { Polyline(0, 0, 3000, 0) }, new object[] { 250.0 });

        var engine = Engine(wall);
        Assert.Equal(new[] { 3, 0, 0.0 }, InModel(engine.In).Single().Points[1]);
        // The 250 mm thickness arrives as 0.25 in the parameter's first element.
        Assert.Equal(new object[] { 0.25, 4 }, engine.Params["M_THICK"]);
        Assert.Equal(1, engine.Regens);
    }

    [Fact]
    public void SlabWithoutThicknessLeavesItUnset()
    {
        var slab = Solve(new SlabComponent(), new object[] { Polyline(0, 0, 3000, 0, 3000, 3000, 0, 0) });

        var engine = Engine(slab);
        // The closing point is kept, so the four points arrive as four.
        Assert.Equal(4, InModel(engine.In).Single().Points.Count);
        Assert.False(engine.Params.ContainsKey("M_THICK"));
        Assert.Equal(1, engine.Regens);
    }

    [Fact]
    public void ColumnPutsItsSectionIntoTheLibraryWithItsRotation()
    {
        var section = Polyline(0, 0, -400, 0, -400, 400, 0, 400, 0, 0);   // clockwise: stored inverted
        var column = Solve(new ColumnComponent(), Corners.Cast<object>().ToArray(), new object[] { section });

        var engine = Engine(column);
        var library = m_sapfir.ActiveProject.Library.Single();
        // The section goes once into the project library, and M_SECTION refers to that entry.
        Assert.Equal(new object[] { library, 0x14 }, engine.Params["M_SECTION"]);
        // The clockwise section is stored in reverse order and in metres.
        Assert.Equal(new[] { new[] { 0, 0, 0.0 }, new[] { 0, 0.4, 0 }, new[] { -0.4, 0.4, 0 } }, library.Contour.PolyLines.Single().Points.Take(3));
        Assert.Equal(90.0, (double)engine["M_ANGLE"], 9);
        // The two corners give the column two points.
        Assert.Equal(2, InModel(engine.In).Single().Points.Count);
        Assert.Equal(1, engine.Regens);
    }

    [Fact]
    public void BeamHandsItsProfileAndAngleToTheEngine()
    {
        // The empty second input leaves M_SECTION unset, and the 15 degree angle is passed on
        // unscaled.
        var beam = Solve(new BeamComponent(), new object[] { Polyline(0, 0, 6000, 0) }, new object[0], new object[] { 15.0 });

        var engine = Engine(beam);
        Assert.Equal(new[] { 6, 0, 0.0 }, InModel(engine.In).Single().Points[1]);
        Assert.Equal(new object[] { 15.0, 4 }, engine.Params["M_ANGLE"]);
        Assert.False(engine.Params.ContainsKey("M_SECTION"));
        Assert.Equal(1, engine.Regens);
    }
}
