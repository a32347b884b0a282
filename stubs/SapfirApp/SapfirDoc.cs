// Stand-in for the running Sapfir CAD application, a host program that can't run here: one
// document, reached over "COM" (CreateObject) by the ProgID the plug-in asks for, with projects,
// models and a section library kept in memory. Only the members the plug-in calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using SapfirLib;

namespace SapfirApp
{
    /// <summary>The started application: its one document's projects, and what it was asked to draw.</summary>
    public class SapfirApplication
    {
        /// <summary>The running application, or null while Sapfir is not running.</summary>
        public static SapfirApplication Running { get; private set; }

        public readonly List<SpProject> Projects = new List<SpProject>();
        public readonly SpProject ActiveProject;
        public readonly SpModel ActiveStorey;
        /// <summary>What DrawModel and UpdateGenerator were asked: { drawParam } or { mode, data }.</summary>
        public readonly List<object[]> Draws = new List<object[]>(), Updates = new List<object[]>();
        int m_lastId;

        SapfirApplication()
        {
            ActiveProject = new SpProject(this);
            Projects.Add(ActiveProject);
            ActiveStorey = ActiveProject.Add(new SpStorey());
        }

        /// <summary>Starts Sapfir with one empty project and its storey.</summary>
        public static SapfirApplication Start()
        {
            return Running = new SapfirApplication();
        }

        public static void Stop()
        {
            Running = null;
        }

        internal int NewID()
        {
            return ++m_lastId;
        }

        public SpModel Find(int id)
        {
            return Projects.Select(p => p.GetModelByID(id)).FirstOrDefault(m => m != null);
        }

        /// <summary>The whole document: each project's models with their parameters, inputs and output.</summary>
        public override string ToString()
        {
            var text = new StringBuilder();
            foreach (var project in Projects)
                text.Append(project);
            return text.ToString();
        }
    }

    [ProgId(SapfirComponent.Sapfir.ProgID)]
    public class SapfirDoc : ISapfirDoc
    {
        /// <summary>CreateObject fails as COM does when Sapfir is not running.</summary>
        public SapfirDoc()
        {
            _ = App;
        }

        static SapfirApplication App => SapfirApplication.Running ?? throw new COMException("Sapfir is not running");

        public object GetProjectByID(int idProject) => App.Projects.Find(p => p.ID == idProject);
        public object GetActiveProject() => App.ActiveProject;
        public object GetActiveStorey() => App.ActiveStorey;
        public object FindModelByID(int indexModel) => App.Find(indexModel);
        public object GetFactory() => new SpFactory();
        public void DrawModel(int drawParam) => App.Draws.Add(new object[] { drawParam });
        public void UpdateGenerator(int mode, object data) => App.Updates.Add(new[] { mode, data });

        public void DelModelByID(int idModel)
        {
            App.Find(idModel)?.Delete();
        }

        /// <summary>Puts a section template into the active project's library.</summary>
        public object AddToLibPrj(object pVal)
        {
            var section = new SpSection(App.ActiveProject.Library.Count + 1, ((SpTemplate)pVal).Contour);
            App.ActiveProject.Library.Add(section);
            return section;
        }

        public int TypeModel => throw new NotImplementedException();
        public object NewProject() => throw new NotImplementedException();
        public void ObjectViewProp(int ObjID) => throw new NotImplementedException();
        public object FindModelByID2(int indexModel) => throw new NotImplementedException();
    }
}
