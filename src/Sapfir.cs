using System;
using Microsoft.VisualBasic;

namespace SapfirComponent
{
    /// <summary>
    /// Связь с запущенным Sapfir по COM. Документ берётся один раз через ProgID и хранится. Если
    /// Sapfir не отвечает, вызовы дают null или ничего не делают, а m_sp_error равен 4.
    /// </summary>
    public static class Sapfir
    {
        /// <summary>
        /// ProgID документа Sapfir
        /// </summary>
        public const string ProgID = "Sapfir.Document";
        /// <summary>
        /// Код ошибки связи: 0 - нет ошибки, 4 - Sapfir не отвечает
        /// </summary>
        public static int m_sp_error = 0;
        /// <summary>
        /// Число нодов, ждущих регенерации (ClearData добавляет, DrawModel и RemoveNode убирают)
        /// </summary>
        public static int m_num_regen_node = 0;
        static SapfirLib.ISapfirDoc m_pDoc;

        /// <summary>
        /// A call that fails drops the document, so the next call asks for the running Sapfir again.
        /// </summary>
        static object Call(Func<SapfirLib.ISapfirDoc, object> call)
        {
            try
            {
                if (m_pDoc == null)
                {
                    m_pDoc = (SapfirLib.ISapfirDoc)Interaction.CreateObject(ProgID);
                    m_sp_error = 0;
                }
                return call(m_pDoc);
            }
            catch
            {
                m_sp_error = 4;
                m_pDoc = null;
                return null;
            }
        }

        public static dynamic GetDocument()
        {
            return Call(pDoc => pDoc);
        }

        public static SapfirLib.IAutoProject GetProject(int IdPrj)
        {
            return Call(pDoc => pDoc.GetProjectByID(IdPrj)) as SapfirLib.IAutoProject;
        }

        public static SapfirLib.IAutoProject GetActiveProject()
        {
            return Call(pDoc => pDoc.GetActiveProject()) as SapfirLib.IAutoProject;
        }

        public static SapfirLib.IAutoStorey GetActiveStorey()
        {
            return Call(pDoc => pDoc.GetActiveStorey()) as SapfirLib.IAutoStorey;
        }

        public static SapfirLib.IAutoStorey GetStoreyByID(int IdStorey)
        {
            return Call(pDoc => pDoc.FindModelByID(IdStorey)) as SapfirLib.IAutoStorey;
        }

        /// <summary>
        /// Takes back one pending regeneration and redraws the document when none is pending.
        /// </summary>
        public static void DrawModel(int drawParam)
        {
            if (m_num_regen_node > 0)
            {
                m_num_regen_node--;
            }
            if (m_num_regen_node == 0)
            {
                Call(pDoc => { pDoc.DrawModel(drawParam | TM.UPDATE_MODELS); return null; });
            }
        }

        // Обновить дерево моделей (генератор) в Sapfir
        public static void RedrawGenerator()
        {
            Call(pDoc => { pDoc.UpdateGenerator(TM.UPDATE_TREE_VIEW, 0); return null; });
        }

        public static void RemoveNode(int IdEngine)
        {
            Call(pDoc => { pDoc.DelModelByID(IdEngine); pDoc.UpdateGenerator(TM.UPDATE_TREE_VIEW, 0); return null; });
        }

        // Выделить модель нода в Sapfir
        public static void SelectNodes(int IdEngine, bool select)
        {
            Call(pDoc => { pDoc.UpdateGenerator(TM.VIEW_PR_UPDATE_SELECT, new object[] { IdEngine, select }); return null; });
        }
    }
}
