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
    /// Линия - моделирует оболочку для криволинейного примитива.
    /// Примитив при записи в монитор, получает тип, тоже как и полилиния.
    /// </summary>
    public class LineComponent : SP_Component
    {
        /// <summary>
        /// Линия
        /// </summary>
        public LineComponent() : base("Line","Line","Sapfir Line component","Sapfir2018","Model")
        {
            SetType(0x00190026);
        }
        public override void CreateAttributes()
        {
            m_attributes = new SP_Attributes(this);
        }
        /* Описание входных данных компонента */
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            /* 1-й входной параметр примитив Curve */
            pManager.AddCurveParameter("Line", "Pl", "Line", GH_ParamAccess.list);
        }
        public override void ClearData()
        {
            base.ClearData();
        }
        /// <summary>
        /// Решение Компонента
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // This only reads the curves. They are sent to the engine in AfterSolveInstance.
            GetInputListPolyline(DA, 0, 0);
        }
        /*
         * Компоненты построения геометрии просто создают модель в памяти и также добавляет в систему АПИ по управлению построением.
         * Эти компоненты выполняют чистую запись в память а также заносят результат записи в компонент-образ который не выглядит на сцене и
         * не отображается. Часто моделирует примитив, даже несколько. Например - 3 разных примитива.
         */
        protected override void AfterSolveInstance()
        {
            // Frozen or locked nodes do not touch the engine but are still redrawn.
            if (!m_freez && !m_locked)
            {
                AutoEngine pEngine = GetEngine();
                if (!(pEngine is null))
                {
                    // Inserted before RegenModel so the regenerated model contains this solve's
                    // polylines.
                    InsertInputPolylineSpNode(pEngine, 0, 0);
                    pEngine.RegenModel();
                    pEngine = null;
                }
            }
            DrawModel();    // Отображение в ГУИ
        }
        public override Guid ComponentGuid
        {
            // Grasshopper resolves saved instances through this GUID, so it must stay fixed.
            get { return new Guid("4F19DAF1-8509-4240-9B6E-A15489B4315E"); }
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return GH_SapfirComponent.Properties.Resources.Line;
            }
        }
        #region I/O
        public override bool Write(GH_IWriter writer)
        {
            // The key name must match the one read in Read.
            writer.SetInt32("VER_LINE", 1);
            return base.Write(writer);
        }
        public override bool Read(GH_IReader reader)
        {
            reader.GetInt32("VER_LINE");
            return base.Read(reader);
        }
        #endregion
    }

}
