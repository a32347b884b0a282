using System;
using System.Collections.Generic;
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
    /// Точки - моделирует оболочку для примитивов точек
    /// </summary>
    public class PointsComponent : SP_Component
    {
        /// <summary>
        /// Adds the specified points to 3d points
        /// </summary>
        public PointsComponent() : base("Points","Pt","Sapfir Points component","Sapfir2018","Model")
        {
            SetType(0x00450026);
        }
        public override void CreateAttributes()
        {
            m_attributes = new SP_Attributes(this);
        }
        /* Описание входных данных компонента */
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            /* 1-й входной параметр примитив 3Point */
            pManager.AddPointParameter("Points3d List", "P", "List of 3D points", GH_ParamAccess.list);
        }
        public override void ClearData()
        {
            base.ClearData();
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            /* 1-й входной параметр компонента примитив 3Point считан и обработан */
            base.GetInputPoints(DA, 0);
        }
        /*
         * Компоненты построения геометрии просто создают модель в памяти и также добавляет в систему АПИ по управлению построением.
         * Эти компоненты выполняют чистую запись в память а также заносят результат записи в компонент-образ который не выглядит на сцене и
         * не отображается. Часто моделирует примитив, даже несколько. Например - 3 разных примитива.
         */
        protected override void AfterSolveInstance()
        {
            // While the node is frozen or locked the engine gets no new points. DrawModel below
            // still runs, so the node keeps showing its last model.
            if (!m_freez && !m_locked)
            {
                AutoEngine pEngine = GetEngine();
                if (!(pEngine is null))
                {
                    // Points are inserted before RegenModel so the regenerated model includes
                    // them.
                    InsertInputPointsSpNode(pEngine, 0, 0);
                    pEngine.RegenModel();   // Генерация модели
                }
            }
            DrawModel();    // Отображение в ГУИ
        }
        public override Guid ComponentGuid
        {
            // Grasshopper loads saved instances by this GUID, so changing it detaches them from
            // this class.
            get { return new Guid("4656F60B-3D94-4226-912C-4A3F7D868A0D"); }
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return GH_SapfirComponent.Properties.Resources.Points;
            }
        }
        #region I/O
        public override bool Write(GH_IWriter writer)
        {
            // PileComponent writes the same key name. Write and Read here must use one string.
            writer.SetInt32("VER_PILE", 1);
            return base.Write(writer);
        }
        public override bool Read(GH_IReader reader)
        {
            reader.GetInt32("VER_PILE");
            return base.Read(reader);
        }
        #endregion
    }

    /// <summary>
    /// Свая - в положении стержня (плоскость не ограничена). Свая размещается по одной/только оси с 4-мя гранями.
    /// впрочем может выполняться и под прямым углом. Свая может иметь одно или два сечения под концах, кроме того может принимать много форм.
    /// </summary>
    public class PileComponent : SP_Component
    {
        /// <summary>
        /// Свая
        /// </summary>
        public PileComponent() : base("Pile","Pile","Sapfir Pile component","Sapfir2018","Model")
        {
            SetType(0x00550026);
        }
        public override void CreateAttributes()
        {
            m_attributes = new SP_Attributes(this);
        }
        /* Описание входных данных компонента */
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            /* 1-й входной параметр примитив 3Point */
            pManager.AddPointParameter("Points3d List", "P", "List of 3D points", GH_ParamAccess.list);
        }
        public override void ClearData()
        {
            base.ClearData();
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            /* 1-й входной параметр компонента примитив 3Point считан и обработан */
            GetInputPoints(DA, 0);
        }
        /*
         * Компоненты построения геометрии просто создают модель в памяти и также добавляет в систему АПИ по управлению построением.
         * Эти компоненты выполняют чистую запись в память а также заносят результат записи в компонент-образ который не выглядит на сцене и
         * не отображается. Часто моделирует примитив, даже несколько. Например - 3 разных примитива.
         */
        protected override void AfterSolveInstance()
        {
            // Frozen or locked piles leave the engine untouched, and only the drawing is
            // refreshed.
            if (!m_freez && !m_locked)
            {
                AutoEngine pEngine = GetEngine();
                if (!(pEngine is null))
                {
                    InsertInputPointsSpNode(pEngine, 0, 0);
                    pEngine.RegenModel();   // Генерация модели
                }
            }
            DrawModel();    // Отображение в ГУИ
        }
        public override Guid ComponentGuid
        {
            // Saved definitions find this node by its GUID, so the value must stay fixed.
            get { return new Guid("24271F7E-B23D-44D5-B307-8B583C765394"); }
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return GH_SapfirComponent.Properties.Resources.Pile;
            }
        }
        #region I/O
        public override bool Write(GH_IWriter writer)
        {
            // The key name must be identical in Write and Read.
            writer.SetInt32("VER_PILE", 1);
            return base.Write(writer);
        }
        public override bool Read(GH_IReader reader)
        {
            reader.GetInt32("VER_PILE");
            return base.Read(reader);
        }
        #endregion
    }
}
