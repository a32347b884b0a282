// Stand-in for Grasshopper (Grasshopper.dll and GH_IO.dll), the node editor inside Rhino 3D that
// hosts this plug-in and can't run here: only the members this plug-in calls, plus the host's part
// that builds, wires, solves, draws and saves a component.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GH_IO.Serialization;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel.Attributes;
using Grasshopper.Kernel.Parameters;
using Rhino;
using Rhino.DocObjects;

namespace Grasshopper.Kernel
{
    public enum GH_ParamAccess { item, list, tree }

    public enum GH_DocumentContext { None, Loaded, Unloaded }

    public interface IGH_Component
    {
        Bitmap Icon_24x24 { get; }
    }

    public interface IGH_Goo
    {
        object ScriptVariable();
    }

    public interface IGH_DataAccess
    {
        bool GetData<T>(int index, ref T destination);
        bool GetDataList<T>(int index, List<T> list);
        bool GetDataList<T>(string name, List<T> list);
    }

    public abstract class GH_DocumentObject
    {
        public Guid InstanceGuid { get; } = Guid.NewGuid();

        public static ToolStripMenuItem Menu_AppendItem(ToolStrip menu, string text, EventHandler click, bool enabled, bool @checked)
        {
            var item = new ToolStripMenuItem(text, null, click) { Enabled = enabled, Checked = @checked };
            menu.Items.Add(item);
            return item;
        }
    }

    public abstract class GH_Component : GH_DocumentObject, IGH_Component
    {
        public readonly string Name, NickName, Description, Category, SubCategory;
        /// <summary>Input parameters in registration order; each holds the data wired into it.</summary>
        public readonly List<Param_Input> Input = new List<Param_Input>();
        protected GH_ComponentAttributes m_attributes;

        protected GH_Component(string name, string nickname, string description, string category, string subCategory)
        {
            Name = name;
            NickName = nickname;
            Description = description;
            Category = category;
            SubCategory = subCategory;
            CreateAttributes();
            RegisterInputParams(new GH_InputParamManager(this));
            RegisterOutputParams(new GH_OutputParamManager());
        }

        public GH_ComponentAttributes Attributes => m_attributes;
        public Bitmap Icon_24x24 => Icon;
        protected virtual Bitmap Icon => null;
        public abstract Guid ComponentGuid { get; }
        public virtual string InstanceDescription => Description;
        public virtual bool Locked { get; set; }

        public virtual void CreateAttributes()
        {
            m_attributes = new GH_ComponentAttributes(this);
        }

        protected abstract void RegisterInputParams(GH_InputParamManager pManager);
        protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);
        protected abstract void SolveInstance(IGH_DataAccess DA);
        protected virtual void AfterSolveInstance() { }
        public virtual void ClearData() { }

        /// <summary>Solves this expired component once over its inputs' data.</summary>
        internal void Solve()
        {
            SolveInstance(new GH_DataAccess(this));
            AfterSolveInstance();
        }

        /// <summary>
        /// Here recompute solves only this component at once, while Grasshopper expires the objects
        /// downstream and runs a solution of the whole document.
        /// </summary>
        public void ExpireSolution(bool recompute)
        {
            ClearData();
            if (recompute)
                Solve();
        }

        /// <summary>
        /// Only the component's own additions are appended here, unlike Grasshopper, which puts its
        /// standard items such as Preview, Enabled and Bake ahead of them.
        /// </summary>
        public void AppendMenuItems(ToolStripDropDown menu)
        {
            AppendAdditionalComponentMenuItems(menu);
        }

        protected virtual void AppendAdditionalComponentMenuItems(ToolStripDropDown menu) { }
        public virtual void BakeGeometry(RhinoDoc doc, List<Guid> obj_ids) { }
        public virtual void BakeGeometry(RhinoDoc doc, ObjectAttributes att, List<Guid> obj_ids) { }
        public virtual void RemovedFromDocument(GH_Document document) { }
        /// <summary>
        /// Write and Read save and restore nothing here and just succeed, while Grasshopper's base
        /// methods store and read back the component's own data and its parameters.
        /// </summary>
        public virtual bool Write(GH_IWriter writer) => true;
        public virtual bool Read(GH_IReader reader) => true;

        public class GH_InputParamManager
        {
            readonly GH_Component m_owner;

            internal GH_InputParamManager(GH_Component owner)
            {
                m_owner = owner;
            }

            public Param_Input this[int index] => m_owner.Input[index];

            int Add(string name, string nickname, string description, GH_ParamAccess access, object @default = null)
            {
                m_owner.Input.Add(new Param_Input(name, nickname, description, access, @default));
                return m_owner.Input.Count - 1;
            }

            public int AddPointParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, access);
            public int AddCurveParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, access);
            public int AddMeshParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, access);
            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(name, nickname, description, access);
            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access, double @default) => Add(name, nickname, description, access, @default);
        }

        public class GH_OutputParamManager
        {
        }
    }

    /// <summary>Reads a component's inputs: their wired data, else the registered default.</summary>
    class GH_DataAccess : IGH_DataAccess
    {
        readonly GH_Component m_owner;

        public GH_DataAccess(GH_Component owner)
        {
            m_owner = owner;
        }

        static List<object> Values(Param_Input param)
        {
            var values = new List<object>(param.Data);
            if (values.Count == 0 && param.Default != null)
                values.Add(param.Default);
            return values;
        }

        /// <summary>Unwraps a goo and wraps a value again where T is a goo, e.g. a Curve into GH_Curve.</summary>
        static T Cast<T>(object value)
        {
            if (value is IGH_Goo goo && !(value is T))
                value = goo.ScriptVariable();
            return value is T t ? t : (T)Activator.CreateInstance(typeof(T), value);
        }

        public bool GetData<T>(int index, ref T destination)
        {
            var values = Values(m_owner.Input[index]);
            if (values.Count == 0)
                return false;
            destination = Cast<T>(values[0]);
            return true;
        }

        public bool GetDataList<T>(int index, List<T> list)
        {
            var values = Values(m_owner.Input[index]);
            foreach (var value in values)
                list.Add(Cast<T>(value));
            return values.Count > 0;
        }

        public bool GetDataList<T>(string name, List<T> list)
        {
            return GetDataList(m_owner.Input.FindIndex(p => p.Name == name), list);
        }
    }

    /// <summary>A Grasshopper definition: it holds, solves, removes and unloads components.</summary>
    public class GH_Document
    {
        public readonly List<GH_Component> Objects = new List<GH_Component>();
        public GH_DocumentContext Context { get; private set; } = GH_DocumentContext.Loaded;

        public void AddObject(GH_Component obj)
        {
            Objects.Add(obj);
        }

        /// <summary>Expires every component, then solves each.</summary>
        public void NewSolution()
        {
            foreach (var obj in Objects)
                obj.ClearData();
            foreach (var obj in Objects)
                obj.Solve();
        }

        public void RemoveObject(GH_Component obj)
        {
            Objects.Remove(obj);
            obj.RemovedFromDocument(this);
        }

        public void Unload()
        {
            Context = GH_DocumentContext.Unloaded;
            foreach (var obj in Objects)
                obj.RemovedFromDocument(this);
        }
    }
}

namespace Grasshopper.Kernel.Parameters
{
    /// <summary>An input of a component: its registration and the data a caller wires in.</summary>
    public class Param_Input
    {
        public readonly string Name, NickName, Description;
        public readonly GH_ParamAccess Access;
        public readonly object Default;
        public bool Optional;
        public readonly List<object> Data = new List<object>();

        public Param_Input(string name, string nickname, string description, GH_ParamAccess access, object @default)
        {
            Name = name;
            NickName = nickname;
            Description = description;
            Access = access;
            Default = @default;
        }
    }
}

namespace Grasshopper.Kernel.Types
{
    public abstract class GH_Goo<T> : IGH_Goo
    {
        public T Value { get; set; }

        public object ScriptVariable() => Value;
    }

    public class GH_Number : GH_Goo<double>
    {
        public GH_Number() { }
        public GH_Number(double value) { Value = value; }
    }

    public class GH_Curve : GH_Goo<Rhino.Geometry.Curve>
    {
        public GH_Curve() { }
        public GH_Curve(Rhino.Geometry.Curve value) { Value = value; }
    }
}

namespace Grasshopper.Kernel.Attributes
{
    /// <summary>How a component looks and is selected on the canvas.</summary>
    public class GH_ComponentAttributes
    {
        /// <summary>The node's body on the canvas.</summary>
        protected RectangleF m_innerBounds = new RectangleF(0, 0, 96, 64);

        public GH_ComponentAttributes(IGH_Component owner)
        {
            Owner = owner;
        }

        public IGH_Component Owner { get; }
        public virtual bool Selected { get; set; }

        public void RenderToCanvas(GH_Canvas canvas, GH_CanvasChannel channel)
        {
            Render(canvas, canvas.Graphics, channel);
        }

        /// <summary>A plain body in the skin's colour with the component's icon in its middle.</summary>
        protected virtual void Render(GH_Canvas canvas, Graphics graphics, GH_CanvasChannel channel)
        {
            // Only a filled rectangle and the icon are drawn, unlike Grasshopper, which draws the
            // full capsule with the component's name and its parameter grips.
            using (var brush = new SolidBrush(GH_Skin.palette_normal_standard.Fill))
                graphics.FillRectangle(brush, m_innerBounds);
            if (Owner.Icon_24x24 != null)
                graphics.DrawImage(Owner.Icon_24x24, m_innerBounds.X + (m_innerBounds.Width - 24) / 2, m_innerBounds.Y + 8, 24, 24);
        }
    }
}

namespace Grasshopper.GUI.Canvas
{
    public enum GH_CanvasChannel { Objects }

    public class GH_Canvas
    {
        public GH_Canvas(Graphics graphics)
        {
            Graphics = graphics;
        }

        public Graphics Graphics { get; }
    }

    public class GH_PaletteStyle
    {
        public GH_PaletteStyle(Color fill)
        {
            Fill = fill;
        }

        public Color Fill { get; }
    }

    public static class GH_Skin
    {
        public static GH_PaletteStyle palette_normal_standard = new GH_PaletteStyle(Color.FromArgb(200, 200, 200));
    }
}

namespace GH_IO.Serialization
{
    public interface GH_IWriter
    {
        void SetInt32(string name, int value);
        void SetBoolean(string name, bool value);
    }

    public interface GH_IReader
    {
        int GetInt32(string name);
        bool TryGetInt32(string name, ref int value);
        bool TryGetBoolean(string name, ref bool value);
    }

    /// <summary>One chunk of a saved definition: named values, written and read back.</summary>
    public class GH_Chunk : GH_IWriter, GH_IReader
    {
        readonly Dictionary<string, object> m_items = new Dictionary<string, object>();

        public void SetInt32(string name, int value) { m_items[name] = value; }
        public void SetBoolean(string name, bool value) { m_items[name] = value; }
        public int GetInt32(string name) => (int)m_items[name];

        public bool TryGetInt32(string name, ref int value) => TryGet(name, ref value);
        public bool TryGetBoolean(string name, ref bool value) => TryGet(name, ref value);

        bool TryGet<T>(string name, ref T value)
        {
            if (!m_items.TryGetValue(name, out var item) || !(item is T))
                return false;
            value = (T)item;
            return true;
        }
    }
}
