// Stand-in for the running Sapfir CAD application (see SapfirDoc.cs): its projects, models,
// engines with their inputs and output, 3D primitives, meshes and library sections, in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using SapfirLib;

namespace SapfirApp
{
    public class SpProject : IAutoProject
    {
        readonly SapfirApplication m_app;
        public readonly List<SpModel> Models = new List<SpModel>();
        public readonly List<SpSection> Library = new List<SpSection>();

        internal SpProject(SapfirApplication app)
        {
            m_app = app;
            ID = app.NewID();
        }

        public int ID { get; }

        public dynamic GetModelByID(int idModel) => Models.Find(m => m.ID == idModel);

        /// <summary>An engine for the T_ENGINE types (low word 0x26), else a plain model.</summary>
        public dynamic NewModel(int typeModel)
        {
            return Add((typeModel & 0xFFFF) == SpModel.T_ENGINE ? new SpEngine(typeModel) : new SpModel(typeModel));
        }

        internal SpModel Add(SpModel model)
        {
            model.ID = m_app.NewID();
            model.Project = this;
            Models.Add(model);
            return model;
        }

        public override string ToString()
        {
            var text = new StringBuilder().AppendLine($"project {ID}");
            foreach (var model in Models)
                text.Append(model);
            foreach (var section in Library)
                text.AppendLine($"  {section}: {section.Contour}");
            return text.ToString();
        }
    }

    public class SpModel
    {
        public const int T_STOREY = 0x0004, T_ENGINE = 0x0026, T3D_MODEL = 0x0006;

        public SpModel(int fullType)
        {
            FullTypeModel = fullType;
        }

        public int ID { get; internal set; }
        public int FullTypeModel { get; }
        /// <summary>The project the model is in; null once deleted.</summary>
        public SpProject Project { get; internal set; }
        /// <summary>What a bake put into this model.</summary>
        public SpData Content;

        /// <summary>A deleted model fails as a released COM object does.</summary>
        public int TypeModel => Project != null ? FullTypeModel & 0xFFFF : throw new COMException("The model was deleted");

        public IAutoProject GetProject() => Project;

        internal void Delete()
        {
            Project.Models.Remove(this);
            Project = null;
        }

        public override string ToString() => $"  model {ID} type 0x{FullTypeModel:X8}\n" + Content;
    }

    public class SpStorey : SpModel, IAutoStorey
    {
        public SpStorey() : base(T_STOREY)
        {
        }
    }

    /// <summary>A model that Grasshopper drives: parameters, inputs, and the output its regeneration builds.</summary>
    public class SpEngine : SpModel, AutoEngine
    {
        /// <summary>Parameters by name: { value, value type }.</summary>
        public readonly Dictionary<string, object[]> Params = new Dictionary<string, object[]>();
        public SpData In = new SpData(), Out;
        public int Regens;

        public SpEngine(int fullType) : base(fullType)
        {
        }

        public dynamic this[string name] => Params.TryGetValue(name, out var param) ? param[0] : throw new COMException("No parameter " + name);

        public void SetMnParam(object values, int flags)
        {
            var v = (object[])values;
            for (int i = 0; i + 2 < v.Length; i += 3)
                Params[(string)v[i]] = new[] { v[i + 1], v[i + 2] };
        }

        public void ClearInData()
        {
            In = new SpData();
        }

        public IAutoModel3D GetInModel(int index)
        {
            if (!In.Models.ContainsKey(index))
                In.Models[index] = new SpModel3D();
            return In.Models[index];
        }

        public void SetArrayDoubleIn(int index, object values)
        {
            In.Arrays[index] = ((object[])values).Select(Convert.ToDouble).ToArray();
        }

        public void RegenModel()
        {
            Out = In.Copy();
            Regens++;
        }

        /// <summary>Puts the output into the project as a model of its own and disables the engine's output.</summary>
        public void BakeOutModel(ref object outModel)
        {
            if (Out == null)
                return;
            outModel = Project.Add(new SpModel(T3D_MODEL) { Content = Out });
            Params["ME_DISABLE_OUT"] = new object[] { true, 7 };
        }

        public override string ToString()
        {
            var text = new StringBuilder(base.ToString());
            foreach (var param in Params)
                text.AppendLine($"    {param.Key} = {param.Value[0]}");
            return text.Append($"    in:\n{In}    out after {Regens} regenerations:\n{Out}").ToString();
        }
    }

    /// <summary>An engine's inputs or output: 3D models and arrays of numbers, by index.</summary>
    public class SpData
    {
        public readonly SortedDictionary<int, SpModel3D> Models = new SortedDictionary<int, SpModel3D>();
        public readonly SortedDictionary<int, double[]> Arrays = new SortedDictionary<int, double[]>();

        public SpData Copy()
        {
            var copy = new SpData();
            foreach (var model in Models)
                copy.Models[model.Key] = new SpModel3D(model.Value.Items);
            foreach (var array in Arrays)
                copy.Arrays[array.Key] = array.Value;
            return copy;
        }

        public override string ToString()
        {
            var text = new StringBuilder();
            foreach (var array in Arrays)
                text.AppendLine($"      array {array.Key}: {SpPrimitive.Text(array.Value)}");
            foreach (var model in Models)
                foreach (var item in model.Value.Items)
                    text.AppendLine($"      model {model.Key}: {item}");
            return text.ToString();
        }
    }

    /// <summary>A container of 3D primitives.</summary>
    public class SpModel3D : IAutoModel3D
    {
        public const int T3D_POLYLINE = 0x0004, T3D_MESH = 0x0005;
        public readonly List<object> Items;

        public SpModel3D(IEnumerable<object> items = null)
        {
            Items = new List<object>(items ?? new object[0]);
        }

        /// <summary>Points (type T3D_POINTS) or vectors (T3D_VECTORS) as one primitive.</summary>
        public void AddArrayPoints(object points, int type)
        {
            Items.Add(new SpPrimitive(type, SpPrimitive.Triples(points)));
        }

        /// <summary>Polylines from one flat array of points, split by their vertex counts.</summary>
        public void AddArrayPolylines(object counts, object points, int type)
        {
            var all = SpPrimitive.Triples(points);
            int first = 0;
            foreach (int count in (object[])counts)
            {
                Items.Add(new SpPrimitive(type, all.GetRange(first, count)));
                first += count;
            }
        }

        public dynamic NewModel(int type)
        {
            if (type != T3D_MESH)
                throw new NotImplementedException();
            var mesh = new SpMesh();
            Items.Add(mesh);
            return mesh;
        }

        public void RemoveAll()
        {
            Items.Clear();
        }
    }

    public class SpPrimitive
    {
        public readonly int Type;
        public readonly List<double[]> Points;

        public SpPrimitive(int type, List<double[]> points)
        {
            Type = type;
            Points = points;
        }

        /// <summary>A flat array x, y, z, x, y, z, ... as points.</summary>
        public static List<double[]> Triples(object values)
        {
            var v = ((object[])values).Select(Convert.ToDouble).ToArray();
            return Enumerable.Range(0, v.Length / 3).Select(i => new[] { v[3 * i], v[3 * i + 1], v[3 * i + 2] }).ToList();
        }

        public static string Text(IEnumerable<double> values) => string.Join(" ", values.Select(v => v.ToString("0.###", CultureInfo.InvariantCulture)));
        public static string Text(IEnumerable<double[]> points) => string.Join(" ", points.Select(p => $"({Text(p)})"));

        public override string ToString() => $"type 0x{Type:X} {Text(Points)}";
    }

    public class SpMesh : IAutoMesh
    {
        public List<double[]> Points = new List<double[]>(), Normals = new List<double[]>();
        public readonly List<int[]> Faces = new List<int[]>();

        public void AddPoints(object points)
        {
            Points.AddRange(SpPrimitive.Triples(points));
        }

        public void SetNormals(object normals)
        {
            Normals = SpPrimitive.Triples(normals);
        }

        /// <summary>Five slots a face: the vertex count (low byte of the header), then its indices.</summary>
        public void SetFaces(object faces)
        {
            var f = (object[])faces;
            Faces.Clear();
            for (int i = 0; i + 4 < f.Length; i += 5)
                Faces.Add(f.Skip(i + 1).Take((int)f[i] & 0xFF).Select(Convert.ToInt32).ToArray());
        }

        /// <summary>Each vertex's normal is the unit sum of the normals of the faces around it.</summary>
        public void CalculateNormals(int mode)
        {
            Normals = Points.Select(p => new double[3]).ToList();
            foreach (var face in Faces)
            {
                var n = SpPolyLine.Newell(face.Select(i => Points[i]).ToList());
                foreach (int i in face)
                    for (int k = 0; k < 3; k++)
                        Normals[i][k] += n[k];
            }
            Normals = Normals.Select(SpPolyLine.Unit).ToList();
        }

        public override string ToString() =>
            $"mesh {SpPrimitive.Text(Points)} faces {string.Join(" ", Faces.Select(f => string.Join("-", f)))} normals {SpPrimitive.Text(Normals)}";
    }

    /// <summary>The factory of library models; it makes section templates (T_MULTICONT).</summary>
    public class SpFactory : IAutoFactory
    {
        public dynamic NewModel(int typeModel)
        {
            if (typeModel != 0x0053)
                throw new NotImplementedException();
            return new SpTemplate();
        }
    }

    public class SpTemplate
    {
        public readonly SpContour Contour = new SpContour();

        public AutoVectContour GetContour() => Contour;
    }

    public class SpContour : AutoVectContour
    {
        public readonly List<SpPolyLine> PolyLines = new List<SpPolyLine>();

        public void RemoveAll()
        {
            PolyLines.Clear();
        }

        public AutoPolyLine NewPolyLine()
        {
            var polyLine = new SpPolyLine();
            PolyLines.Add(polyLine);
            return polyLine;
        }

        public override string ToString() => string.Join("; ", PolyLines);
    }

    /// <summary>An outline of a section: vertices, or a circle by its center and radius.</summary>
    public class SpPolyLine : AutoPolyLine
    {
        public const int T3D_C_RAD_OR_ARC = 0x0202;
        public readonly List<double[]> Points = new List<double[]>();
        /// <summary>x, y, z of the center and the radius.</summary>
        public double[] Circle;

        public void AddPoints(object points)
        {
            Points.AddRange(SpPrimitive.Triples(points));
        }

        public void AddLine(int type, double x, double y, double z, double r)
        {
            if (type != T3D_C_RAD_OR_ARC)
                throw new NotImplementedException();
            Circle = new[] { x, y, z, r };
        }

        public void GetNormal(ref object normal)
        {
            normal = Unit(Newell(Points)).Cast<object>().ToArray();
        }

        public void Invert()
        {
            Points.Reverse();
        }

        /// <summary>Newell's normal of a polygon: its length is twice the area.</summary>
        internal static double[] Newell(List<double[]> p)
        {
            var n = new double[3];
            for (int i = 0; i < p.Count; i++)
            {
                double[] a = p[i], b = p[(i + 1) % p.Count];
                n[0] += (a[1] - b[1]) * (a[2] + b[2]);
                n[1] += (a[2] - b[2]) * (a[0] + b[0]);
                n[2] += (a[0] - b[0]) * (a[1] + b[1]);
            }
            return n;
        }

        internal static double[] Unit(double[] v)
        {
            double length = Math.Sqrt(v.Sum(c => c * c));
            return length > 0 ? v.Select(c => c / length).ToArray() : v;
        }

        public override string ToString() => Circle != null ? $"circle {SpPrimitive.Text(Circle)}" : SpPrimitive.Text(Points);
    }

    /// <summary>A section of the project's library.</summary>
    public class SpSection : AutoMultiContour
    {
        public readonly int Number;
        public readonly SpContour Contour;

        public SpSection(int number, SpContour contour)
        {
            Number = number;
            Contour = contour;
        }

        /// <summary>
        /// Gives { rotation in radians, x, y, z of the base point }: for an outline the direction of
        /// its first edge and the middle of its bounds, for a circle 0 and its center.
        /// </summary>
        public void FindStandartSection(ref object param)
        {
            var outline = Contour.PolyLines[0];
            if (outline.Circle != null)
            {
                param = new object[] { 0.0, outline.Circle[0], outline.Circle[1], outline.Circle[2] };
                return;
            }
            var p = outline.Points;
            var middle = Enumerable.Range(0, 3).Select(k => (object)((p.Min(v => v[k]) + p.Max(v => v[k])) / 2));
            param = new object[] { Math.Atan2(p[1][1] - p[0][1], p[1][0] - p[0][0]) }.Concat(middle).ToArray();
        }

        public override string ToString() => $"section {Number}";
    }
}
