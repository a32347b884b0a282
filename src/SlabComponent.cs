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
    /// Перекрытие - плоское прямолинейное или криволинейное вытянутое по L к оси сечение по высоте. Оно является 
    /// замкнутым. могут включать в себя окна, двери и поэтому есть чем имитировать их действие. 
    /// </summary>
    public class SlabComponent : SP_Component
    {
        /// <summary>
        /// Плита <SlabComponent>
        /// </summary>
        public SlabComponent() : base("Slab", "Slab", "Sapfir Slab component", "Sapfir2018", "Model")
        {
            SetType(0x00050026);
        }
        public override void CreateAttributes()
        {
            m_attributes = new SP_Attributes(this);
        }
        /* Описание входных данных компонента */
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            /* 1-й входной параметр кривая контура */
            pManager.AddCurveParameter("Contour", "Pl", "Slab contour", GH_ParamAccess.list);
            /* 2-й входной параметр число толщина плиты */
            pManager.AddNumberParameter("Thickness", "H", "Slab thickness", GH_ParamAccess.item, double.NaN);
        }
        /// <summary>
        /// TM.myNaN (1e+07) stands for "no thickness". An unwired input still yields its registered
        /// default double.NaN, so either value can be held here.
        /// </summary>
        double thick = SapfirTypeModel.myNaN;
        public override void ClearData()
        {
            thick = SapfirTypeModel.myNaN;
            base.ClearData();
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            base.GetInputListPolyline(DA, 0, 0);
            // On failure the sentinel is set explicitly, so a value left from a previous solve
            // never survives.
            if (!DA.GetData(1, ref thick))
            {
                thick = SapfirTypeModel.myNaN;
            }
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
            // Saved definitions refer to this node by this GUID, so it must stay constant.
            get { return new Guid("E2F54CFC-EBB5-4281-8A2D-F1DA5FE4458D"); }
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return GH_SapfirComponent.Properties.Resources.Slab;
            }
        }
        #region I/O
        public override bool Write(GH_IWriter writer)
        {
            // Read must ask for the same key name.
            writer.SetInt32("VER_SLAB", 1);
            return base.Write(writer);
        }
        public override bool Read(GH_IReader reader)
        {
            reader.GetInt32("VER_SLAB");
            return base.Read(reader);
        }
        #endregion
    }
}
