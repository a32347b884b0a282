using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;
using Grasshopper.GUI.Canvas;
using GH_IO.Serialization;
using Grasshopper.Kernel.Parameters;
using System.Runtime.InteropServices;
using SapfirLib;
using SapfirTypeModel = SapfirComponent.TM;

namespace SapfirComponent
{
    /// <summary>
    /// Стена - прямолинейная, криволинейная линия по заданной высоте до потолка.
    /// нормальная для стен, так это для плоских фигур. толщина отсчитывается в даную сторону относительно осей.
    /// </summary>
    public class WallComponent : SP_Component
    {
        /// <summary>
        /// Стена <WallComponent Class>
        /// </summary>
        public WallComponent() : base("Wall", "Wall", "Sapfir Wall component", "Sapfir2018", "Model")
        {
            SetType(0x00040026);
        }
        /* Описание входных данных компонента */
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            /* 1-й входной параметр компонента примитив Curve профиль под стену */
            pManager.AddCurveParameter("Profile", "Pl", "Wall Profile", GH_ParamAccess.list);
            /* 2-й входной параметр компонента примитив число толщина стены */
            pManager.AddNumberParameter("Thickness", "H", "Wall thickness", GH_ParamAccess.item, double.NaN);
        }
        /// <summary>
        /// TM.myNaN (1e+07) marks a thickness that has not been read. The input's registered
        /// default is double.NaN, so a solve with no value wired leaves double.NaN here instead.
        /// </summary>
        double thick = SapfirTypeModel.myNaN;
        public override void CreateAttributes() 
        {   
            m_attributes = new SP_Attributes(this);
        }
        public override void ClearData()
        {
            // Reset on every clear so a value from an earlier solve is not reused when GetData
            // returns false.
            thick = SapfirTypeModel.myNaN;
            base.ClearData();
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            /* 1-й входной параметр компонента объект Элемент Curve на фронте */
            base.GetInputListPolyline(DA, 0, 0);
            DA.GetData(1, ref thick);
        }
        /*
         * Геометрия передается в движок, затем модель генерируется. Замороженный или
         * заблокированный нод движок не трогает, но отображается.
         */
        protected override void AfterSolveInstance()
        {
            if (!m_freez && !m_locked)
            {
                AutoEngine pEngine = GetEngine();
                if (!(pEngine is null))
                {
                    InsertInputPolylineSpNode(pEngine, 0, 0);
                    SetParamFloat(pEngine, "M_THICK", thick, GetScaleUnits());   // Толщина, если задана
                    pEngine.RegenModel();   // Генерация модели
                    pEngine = null;
                }
            }
            DrawModel();    // Отображение в ГУИ
        }
        public override Guid ComponentGuid
        {
            // Grasshopper matches saved components by this GUID. Changing it stops existing
            // definitions from loading this node.
            get { return new Guid("DD71FB6E-A9AA-4603-98CE-5DB97A5CBE05"); }
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return GH_SapfirComponent.Properties.Resources.Wall;
            }
        }
        #region I/O
        public override bool Write(GH_IWriter writer)
        {
            // The key name must match the one read in Read.
            writer.SetInt32("VER_WALL", 1);
            return base.Write(writer);
        }
        public override bool Read(GH_IReader reader)
        {
            reader.GetInt32("VER_WALL");
            return base.Read(reader);
        }
        #endregion
    }
}
