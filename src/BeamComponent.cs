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
    /// Балка - представляет из себя стержень который может размещаться под любым углом и в любом уровне набора.
    /// Имеет множество граней, определенное количество на концах. Моделируется через сечение которое накладывается
    /// в текущей точке оси. Есть потребность в последовательной отрисовке по всей оси, потому что они 
    /// представляют единый стержень. В сцене отображается только та часть колонны которая попадает в текущий представленный этаж.
    /// </summary>
    public class BeamComponent : SP_Component
    {
        /// <summary>
        /// Балка <BeamComponent>
        /// </summary>
        public BeamComponent() : base("Beam", "Beam", "Sapfir Beam component", "Sapfir2018", "Model")
        {
            SetType(0x00060026);
        }
        public override void CreateAttributes()
        {
            m_attributes = new SP_Attributes(this);
        }
        /* Описание входных данных компонента */
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            /* 1-й входной параметр компонента кривая под балку */
            pManager.AddCurveParameter("Profile", "Pl", "Beam Profile", GH_ParamAccess.item);
            /* Опциональные входы */
            List<int> lP = new List<int>();
            // Registration order fixes Section at index 1 and Angle at index 2, and both are
            // optional.
            lP.Add(pManager.AddCurveParameter("Section", "Section", "Column cross-section", GH_ParamAccess.item));
            lP.Add(pManager.AddNumberParameter("Angle", "", "Angle of rotation column", GH_ParamAccess.item));
            foreach (int v in lP)
                pManager[v].Optional = true;
        }
        Curve pSection = null;
        /// <summary>
        /// Keeps TM.myNaN when no angle is supplied, since GetData does not touch the ref when it
        /// fails.
        /// </summary>
        double angle = SapfirTypeModel.myNaN;   // Угол колонны
        public override void ClearData()
        {
            // Returns both optional values to their unset state so nothing from the previous solve
            // carries over.
            pSection = null;
            angle = SapfirTypeModel.myNaN;
            base.ClearData();
        }
        /// <summary>
        /// Indices 0, 1 and 2 mirror RegisterInputParams. Reordering the inputs there must be
        /// repeated here.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            base.GetInputListPolyline(DA, 0, 0);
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
                    InsertInputPolylineSpNode(pEngine, 0, 0);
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
            get
            {
                // Grasshopper identifies this component in saved files by this GUID, so it must
                // not change.
                return new Guid("539537FD-4051-4FE5-886C-C2D09B66F0F4");
            }
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return GH_SapfirComponent.Properties.Resources.Beam;
            }
        }
        #region I/O
        public override bool Write(GH_IWriter writer)
        {
            // The same key name must be read back in Read.
            writer.SetInt32("VER_BEAM", 1);
            return base.Write(writer);
        }
        public override bool Read(GH_IReader reader)
        {
            reader.GetInt32("VER_BEAM");
            return base.Read(reader);
        }
        #endregion
    }
}
