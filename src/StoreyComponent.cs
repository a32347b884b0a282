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
    /// Этажи - моделирует оболочку для этажей, отметок уровней.
    /// </summary>
    public class StoreyComponent : SP_Component
    {
        /// <summary>
        /// Этажи
        /// </summary>
        public StoreyComponent()
          : base("Storey", "Storey", "Sapfir Storey component", "Sapfir2018", "Model")
        {
            SetType(0x00180026);
        }
        public override void CreateAttributes()
        {
            m_attributes = new SP_Attributes(this);
        }
        /* Описание входных данных компонента */
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            /* 1-й входной параметр список отметок уровней */
            pManager.AddNumberParameter("Level", "L", "Level", GH_ParamAccess.list);
        }
        /// <summary>
        /// The text is empty when an engine is found. Otherwise the node reports that only one
        /// storey node is allowed per project.
        /// </summary>
        public override string InstanceDescription
        {
            get
            {
                AutoEngine pEngine = GetEngine();
                if (!(pEngine is null))
                {
                    return "";
                }
                else {
                    return "Нод создания этажей уже имеется в текущем проекте. Разрешается использовать только один нод создания этажей";
                }
            }
        }
        /// <summary>
        /// Список отметок уровней
        /// </summary>
        List<double> ListLevel = new List<double>();
        /// <summary>
        /// Levels are dropped only when the node is not frozen and has an engine. Otherwise
        /// ListLevel keeps its earlier values.
        /// </summary>
        public override void ClearData()
        {
            if (!m_freez)
            {
                AutoEngine pEngine = GetEngine();
                if (!(pEngine is null))
                {
                    /* Обнуляет входной массив данных компонента в сцене */
                    pEngine.ClearInData();
                    ListLevel.Clear();
                }
            }
            base.ClearData();
        }
        /// <summary>
        /// Решение Компонента
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            /* 1-й входной параметр компонента примитив список отметок уровней считан и обработан */
            List<GH_Number> LEVELS = new List<GH_Number>();
            // The input is read by name, so "Level" must match RegisterInputParams. A missing
            // input leaves LEVELS empty.
            DA.GetDataList("Level", LEVELS);
            int num = LEVELS.Count;
            for (int i = 0; i < num; i++)
            {
                GH_Number n = LEVELS[i];
                double r = n.Value;
                // Values are appended, not replaced. Only ClearData empties the list.
                ListLevel.Add(r);
            }
        }
        /*
         * Компоненты построения геометрии просто создают модель в памяти и также добавляет в систему АПИ по управлению построением.
         * Эти компоненты выполняют чистую запись в память а также заносят результат записи в компонент-образ который не выглядит на сцене и
         * не отображается. Часто моделирует примитив, даже несколько. Например - 3 разных примитива.
         */
        protected override void AfterSolveInstance()
        {
            if (!m_freez && !m_locked)
            {
                AutoEngine pEngine = GetEngine();
                if (!(pEngine is null))
                {
                    int num = ListLevel.Count;
                    // With no levels the engine input is left as it is and no regeneration runs.
                    if (num > 0)
                    {
                        double scaleUn = GetScaleUnits();
                        object[] vArray = new object[num];
                        for (int i = 0; i < num; i++)
                        {
                            // Levels are scaled to model units and boxed for the engine. For
                            // example, [0, 3.3] with scaleUn 1000 becomes [0, 3300].
                            vArray[i] = ListLevel[i] * scaleUn;
                        }
                        pEngine.SetArrayDoubleIn(0, vArray);
                        pEngine.RegenModel();   // Генерация модели
                    }
                    pEngine = null;
                }
            }
            DrawModel();    // Отображение в ГУИ
        }
        public override Guid ComponentGuid
        {
            // Saved files locate this node by its GUID, so the value must stay constant.
            get { return new Guid("9B7CAA8D-A5BF-49D3-9800-EE450FBBAA05"); }
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return GH_SapfirComponent.Properties.Resources.Storey;
            }
        }
        #region I/O
        public override bool Write(GH_IWriter writer)
        {
            // Read must use this same key name.
            writer.SetInt32("VER_STOREY", 1);
            return base.Write(writer);
        }
        public override bool Read(GH_IReader reader)
        {
            reader.GetInt32("VER_STOREY");
            return base.Read(reader);
        }
        #endregion
    }
}
