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
    /// Колонна - представляет из себя стержень который размещается под определенным углом.
    /// Имеет свое место в наборе - по высоте. Есть потребность в последовательной отрисовке колонн, потому что они 
    /// представляют единый стержень. В сцене отображается только та часть колонны которая попадает в текущий представленный этаж.
    /// </summary>
    public class ColumnComponent : SP_Component
    {
        /// <summary>
        /// Колонна <ColumnComponent>
        /// </summary>
        public ColumnComponent() : base("Column","Column","Sapfir Column component","Sapfir2018","Model")
        {
            SetType(0x00070026);
        }
        public override void CreateAttributes()
        {
            m_attributes = new SP_Attributes(this);
        }
        /* Описание входных данных компонента */
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            /* 1-й входной параметр примитив список Point3d */
            pManager.AddPointParameter("Points3d List", "Pnt", "List of 3D points", GH_ParamAccess.tree);
            /* Опциональные входы */
            List<int> lP = new List<int>();
            // Section and Angle are optional. Their indices are collected so both get the flag in
            // one loop.
            lP.Add(pManager.AddCurveParameter("Section", "Section", "Column cross-section", GH_ParamAccess.item));
            lP.Add(pManager.AddNumberParameter("Angle", "", "Angle of rotation column", GH_ParamAccess.item));
            foreach (int v in lP)
                pManager[v].Optional = true;
        }
        Curve pSection = null;
        /// <summary>
        /// Stays at TM.myNaN when the Angle input is empty, because GetData then returns false and
        /// leaves the ref unchanged.
        /// </summary>
        double angle = SapfirTypeModel.myNaN;   // Угол колонны
        public override void ClearData()
        {
            // Both optional values go back to their "not given" state before the next solve.
            pSection = null;
            angle = SapfirTypeModel.myNaN;
            base.ClearData();
        }
        /// <summary>
        /// Input order is 0 points (tree access), 1 section, 2 angle. These indices must follow
        /// RegisterInputParams.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            /* 1-й входной параметр компонента Массив Точек Data Access считан и обработан */
            base.GetInputPoints(DA, 0);
            base.GetInputCurve(DA, 1, out pSection);
            DA.GetData<double>(2, ref angle);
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
                    InsertInputPointsSpNode(pEngine, 0, 0);
                    SetParamSection(pEngine, pSection, ref angle);   // Сечение, если задано
                    SetParamFloat(pEngine, "M_ANGLE", angle, 1.0);   // Угол, если задан
                    pEngine.RegenModel();   // Генерация модели
                    pEngine = null;
                }
            }
            DrawModel();    // Отображение в ГУИ
        }
        public override Guid ComponentGuid
        {
            // Saved definitions find this node by its GUID, so the value must stay fixed.
            get { return new Guid("7711530E-4FA2-435F-B3B9-C57D4E3F850D"); }
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return GH_SapfirComponent.Properties.Resources.Column;
            }
        }
        #region I/O
        public override bool Write(GH_IWriter writer)
        {
            // Write and Read must use the same key name.
            writer.SetInt32("VER_COLUMN", 1);
            return base.Write(writer);
        }
        public override bool Read(GH_IReader reader)
        {
            reader.GetInt32("VER_COLUMN");
            return base.Read(reader);
        }
        #endregion
    }
}
