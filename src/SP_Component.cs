/*
 * Binds a Grasshopper node to one engine model in a Sapfir project. The node saves the project ID
 * and engine ID with the definition, and GetEngine resolves them lazily, creating a new model when
 * none can be found. Input helpers append Grasshopper points, vectors, numbers and curves to the
 * member lists. The Insert… methods then flatten those lists into x,y,z object arrays scaled by
 * GetScaleUnits and hand them to the engine's input models. ClearData empties the lists, marks the
 * node as pending and adds it to the shared Sapfir.m_num_regen_node count; that mark is cleared
 * again by DrawModel during baking or by RemoveNode.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using Microsoft.Win32;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using GH_IO.Serialization;

namespace SapfirComponent
{
  public partial class SP_Component : Grasshopper.Kernel.GH_Component
  {
    /// <summary>
    /// Project ID; 0 means not yet known, and GetEngine fills it in from the found or created
    /// model.
    /// </summary>
    public int m_IdPrj;
    /// <summary>
    /// Engine model ID inside the project; 0 means no model yet, so GetEngine creates one and
    /// stores its ID here.
    /// </summary>
    public int m_IdEngine;
    /// <summary>
    /// Model type expected from the engine; a model found by ID with a different FullTypeModel is
    /// dropped and a new one of this type is created.
    /// </summary>
    public int m_TypeEngine;
    /// <summary>
    /// 1 while this node is counted in Sapfir.m_num_regen_node. ClearData sets it and DrawModel or
    /// RemoveNode reset it, so the shared count rises at most once per clear.
    /// </summary>
    public int m_clear;
    /// <summary>
    /// Copy of the engine's ME_DISABLE_OUT read after baking; it is reported through Locked, saved
    /// in Write and sent back to the engine in ClearData.
    /// </summary>
    public bool m_locked;
    /// <summary>
    /// Last selection state passed to Sapfir, so SelectNode only calls out when the state changes.
    /// </summary>
    public bool m_select = false;
    /// <summary>
    /// Frozen flag toggled from the context menu, saved with the node and sent to the engine as
    /// ME_FROZEN.
    /// </summary>
    public bool m_freez = false;
    /// <summary>
    /// Cached engine; when it is null, the next GetEngine call resolves it again from the IDs or
    /// creates a new one.
    /// </summary>
    SapfirLib.AutoEngine m_pEngine;

    /// <summary>
    /// Filled by GetInputListPolyline for ind_list 0; m_ListPolyline1 takes any other index.
    /// ClearData empties both.
    /// </summary>
    public List<Polyline> m_ListPolyline0 = new List<Polyline>();
    public List<Polyline> m_ListPolyline1 = new List<Polyline>();
    /// <summary>
    /// One inner list per GetInputPoints call: in_id 0 goes here and any other in_id goes to
    /// m_PointsList1.
    /// </summary>
    public List<List<Point3d>> m_PointsList0 = new List<List<Point3d>>();
    public List<List<Point3d>> m_PointsList1 = new List<List<Point3d>>();
    public List<List<Vector3d>> m_VectsList = new List<List<Vector3d>>();
    /// <summary>
    /// Flat list of numbers that grows across GetInputDouble calls until ClearData.
    /// </summary>
    public List<GH_Number> m_DoubleList = new List<GH_Number>();
    public SP_Component(string name, string nickname, string description, string category, string subCategory)
      : base(name, nickname, description, category, subCategory)
    {
    }

    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
    }

    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
    }

    //строим геометрию в Rhino
    public override void BakeGeometry(RhinoDoc doc, List<System.Guid> obj_ids)
    {
      // Baking asks the engine to output its model; out_model is only a by-ref slot for the call.
      var pEngine = GetEngine();
      if (pEngine != null)
      {
        var out_model = new Object();
        pEngine.BakeOutModel(ref out_model);
        m_locked = pEngine["ME_DISABLE_OUT"];  //сохранить старое состояние при сериализации определить после BakeOutModel

        // DrawModel redraws only if ClearData marked this node since the last draw.
        DrawModel();
        Sapfir.RedrawGenerator();
      }

      return;
    }

    public override void BakeGeometry(RhinoDoc doc, ObjectAttributes att, List<System.Guid> obj_ids)
    {
      // The attributes are ignored; both overloads bake the same way.
      BakeGeometry(doc, obj_ids);
    }

    public override void RemovedFromDocument(GH_Document document)
    {
      var context = document.Context;
      // While the document is being unloaded, the engine model is left in place and is not
      // removed.
      if (context != GH_DocumentContext.Unloaded)
      {
        RemoveNode();
      }
      base.RemovedFromDocument(document);
    }

    public override bool Locked
    {
      get
      {
        // The lock state reported to Grasshopper follows m_locked, which baking sets from the
        // engine's ME_DISABLE_OUT.
        return m_locked;
      }
    }

    public override bool Write(GH_IWriter writer)
    {
      // Format version 3. Read uses it to know which keys exist: version 1 has no project ID, and
      // versions below 3 have no locked or freez flags.
      writer.SetInt32("VER_ENGINE", 3);
      writer.SetInt32("ID_PROJECT", m_IdPrj);
      writer.SetInt32("ID_ENGINE", m_IdEngine);
      writer.SetInt32("TYPE_ENGINE", m_TypeEngine);
      writer.SetBoolean("locked", m_locked);
      writer.SetBoolean("freez", m_freez);
      return base.Write(writer);
    }

    public override bool Read(GH_IReader reader)
    {
      int ver_engine = reader.GetInt32("VER_ENGINE");
      // Example: for a version 2 archive, the project, engine and type IDs are read, while
      // m_locked and m_freez keep their current values.
      if (ver_engine > 1)
      {
        reader.TryGetInt32("ID_PROJECT", ref m_IdPrj);
      }
      reader.TryGetInt32("ID_ENGINE", ref m_IdEngine);
      reader.TryGetInt32("TYPE_ENGINE", ref m_TypeEngine);
      if (ver_engine >= 3)
      {
        reader.TryGetBoolean("locked", ref m_locked);
        reader.TryGetBoolean("freez", ref m_freez);
      }

      return base.Read(reader);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      return;
    }

    protected override void AfterSolveInstance()
    {
      return;
    }

    public override System.Guid ComponentGuid
    {
      // Grasshopper matches saved components to their type by this fixed value.
      get { return new System.Guid("0B8687F6-0D19-4E2A-B087-666B206E22C9"); }
    }

    protected override System.Drawing.Bitmap Icon
    {
      get { return null; }
    }
    protected override void AppendAdditionalComponentMenuItems(ToolStripDropDown menu)
    {
      base.AppendAdditionalComponentMenuItems(menu);

      // The item is shown checked while the node is frozen.
      GH_DocumentObject.Menu_AppendItem(menu, "Заморозить нод", Menu_EnabledClicked, true, m_freez);
    }

    //заморозить или разморозить нод и пересчитать его
    private void Menu_EnabledClicked(object sender, EventArgs e)
    {
      m_freez = !m_freez;
      // ExpireSolution(true) recomputes the node. The recompute clears the node's data, and
      // ClearData sends the new ME_FROZEN value.
      ExpireSolution(true);
    }

    public void SetType(int type)
    {
      // Only the stored number changes. A cached engine is not re-checked against the type until
      // m_pEngine becomes null again.
      m_TypeEngine = type;
    }

    public int ID
    {
      get
      {
        return m_IdEngine;
      }
    }

    /// <summary>
    /// Any value above 9999999.0 counts as "no value". Examples: 1e8 gives true, while -1e8 and
    /// double.NaN give false, because a comparison with NaN is false.
    /// </summary>
    public bool IsNaN(double val)
    {
      if (val > 9999999.0)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// With a cached engine, this only touches TypeModel to test whether the model still exists.
    /// Without one, it looks the model up by m_IdEngine: in the known project, or, when no project
    /// ID is known, across the document, taking the project ID from the model. A model of the wrong
    /// type is discarded, and a new one is created in the saved or active project. Every freshly
    /// resolved model is then tagged with this node's GUID. Any exception sets Sapfir.m_sp_error to
    /// 4, clears the cache and returns null.
    /// </summary>
    public SapfirLib.AutoEngine GetEngine()
    {
      try
      {
        if (m_pEngine == null)
        {
          if (m_IdEngine != 0)
          {
            SapfirLib.IAutoProject pPrj = null;
            if (m_IdPrj != 0)
            {
              pPrj = Sapfir.GetProject(m_IdPrj);
              if (pPrj != null)
              {
                m_pEngine = pPrj.GetModelByID(m_IdEngine);
              }
            }
            else
            {
              var pDoc = Sapfir.GetDocument();
              if (pDoc != null)
              {
                m_pEngine = pDoc.FindModelByID(m_IdEngine);
                if (m_pEngine != null)
                {
                  pPrj = m_pEngine.GetProject();
                  if (pPrj != null)
                  {
                    m_IdPrj = pPrj.ID;
                  }
                }
                pDoc = null;
              }
            }
            pPrj = null;
          }

          // Example: if the saved type is 5 and the found model reports 7, the model is dropped
          // and the block below creates a type 5 model, whose ID replaces m_IdEngine.
          if ((m_pEngine != null) && (m_pEngine.FullTypeModel != m_TypeEngine))
          {
            m_pEngine = null;
          }

          if (m_pEngine == null)
          {
            SapfirLib.IAutoProject pPrj = null;
            if (m_IdPrj != 0)
            {
              pPrj = Sapfir.GetProject(m_IdPrj);
            }
            if (pPrj == null) //нет проекта, берем активный
            {
              pPrj = Sapfir.GetActiveProject();
            }

            if (pPrj != null)
            {
              m_IdPrj = pPrj.ID;
              m_pEngine = pPrj.NewModel(m_TypeEngine);
              if (m_pEngine != null)
              {
                m_IdEngine = m_pEngine.ID;
                // Parameters are passed as flat triples of name, value, type.
                Object[] param =
                    {
                    "ME_ENGINE_ACCESSORY", 1, TM.NPA_PT_BOOLEAN,
                    "ME_TESTLEVEL",1,TM.NPA_PT_BOOLEAN,
                    "ME_EXT_PLUGIN_IN",1,TM.NPA_PT_BOOLEAN,
                    };

                m_pEngine.SetMnParam(param, TM.OBP_VALUES);
                Sapfir.RedrawGenerator();
              }
              pPrj = null;
            }
          }

          if (m_pEngine != null)
          {
            // The model is tagged with this component instance's GUID string each time it is newly
            // resolved.
            string sName = this.InstanceGuid.ToString();
            Object[] param = { "ME_GRASSHOPPER_ID", sName, TM.NPA_PT_STRING };
            m_pEngine.SetMnParam(param, TM.OBP_VALUES);
          }
        }
        else
        {
          var r = m_pEngine.TypeModel; //проверка существует ли еще модель 
        }
      }
      catch
      {
        // A stale model or a failing call in the try block lands here; the next call starts again
        // from the stored IDs.
        Sapfir.m_sp_error = 4;
        m_pEngine = null;
      }

      return m_pEngine;
    }

    public SapfirLib.IAutoStorey GetStorey(int IdStorey)
    {
      SapfirLib.IAutoStorey pStorey = null;
      // IdStorey 0 means the active storey.
      if (IdStorey == 0)
      {
        pStorey = Sapfir.GetActiveStorey();
      }
      else
      {
        pStorey = Sapfir.GetStoreyByID(IdStorey);
      }
      return pStorey;
    }

    public void DrawModel()
    {
      // Each pending node resets its own mark here. The shared regen count is not decremented in
      // this method.
      if (m_clear > 0)
      {
        m_clear = 0;
        Sapfir.DrawModel(0);
      }
    }

    public void RemoveNode()
    {
      // An engine ID of 0 means no model was ever created, so there is nothing to remove.
      if (m_IdEngine > 0)
      {
        if (m_clear > 0)
        {
          m_clear = 0;
          // The count is never taken below zero, so it stops including a node that no longer
          // exists.
          if (Sapfir.m_num_regen_node > 0)
          {
            Sapfir.m_num_regen_node--;
          }
        }

        // The cache is dropped before Sapfir removes the model, so a later GetEngine cannot return
        // the removed model.
        m_pEngine = null;
        Sapfir.RemoveNode(m_IdEngine);
      }
    }

    public override void ClearData()
    {
      // The guard keeps repeated clears from counting this node twice before it is drawn or
      // removed.
      if (m_clear == 0)
      {
        m_clear = 1;
        Sapfir.m_num_regen_node++;
      }

      // This may create the engine model when the node has none yet.
      var pEngine = GetEngine();
      if (pEngine != null)
      {
        pEngine.ClearInData();

        Object[] param =
            {
                "ME_FROZEN",  m_freez, TM.NPA_PT_BOOLEAN,
                "ME_DISABLE_OUT", m_locked, TM.NPA_PT_BOOLEAN,
            };

        m_pEngine.SetMnParam(param, TM.OBP_VALUES);

      }
      // The Get… helpers append to these lists, so they must start empty for each solution.
      m_ListPolyline0.Clear();
      m_ListPolyline1.Clear();
      m_PointsList0.Clear();
      m_PointsList1.Clear();
      m_VectsList.Clear();
      m_DoubleList.Clear();
      base.ClearData();

    }
    /// <summary>
    /// Only "mm" and "cm" change the scale; every other unit name gives 1.0. For example, 2500 mm
    /// times 0.001 gives 2.5. The active Rhino document is used, not the one the node belongs to.
    /// </summary>
    public double GetScaleUnits()
    {
      double scale = 1.0;
      string strUnit = RhinoDoc.ActiveDoc.GetUnitSystemName(true, true, true, true);
      if (strUnit == "mm")
      {
        scale = 0.001;
      }
      else if (strUnit == "cm")
      {
        scale = 0.01;
      }
      return scale;
    }

    public void GetInputPoints(IGH_DataAccess DA, int in_id)
    {
      List<Point3d> sPtList = new List<Point3d>();
      // An inner list is appended on every call, whether or not data was read.
      DA.GetDataList(in_id, sPtList);
      if (in_id == 0)
        m_PointsList0.Add(sPtList);
      else
        m_PointsList1.Add(sPtList);
    }


    public void GetInputVectors(IGH_DataAccess DA, int in_id)
    {
      List<Vector3d> sVectList = new List<Vector3d>();
      DA.GetDataList(in_id, sVectList);
      m_VectsList.Add(sVectList);
    }

    public void GetInputDouble(IGH_DataAccess DA, int in_id)
    {
      // Reads straight into the member list, so numbers from several calls accumulate.
      DA.GetDataList(in_id, m_DoubleList);
    }

    /// <summary>
    /// Makes two passes: the first totals the points to size the array exactly, and the second
    /// writes scaled X, Y, Z values. Example: lists of 2 and 3 points give 15 values, and in a mm
    /// document (1000, 0, 500) becomes 1.0, 0, 0.5. Boundaries between lists are not passed on.
    /// Nothing is sent if the input model is missing.
    /// </summary>
    public void InsertInputPointsSpNode(SapfirLib.AutoEngine pEngine, int in_id, int in_id_node)
    {

      if (pEngine != null)
      {
        SapfirLib.IAutoModel3D pNode3D = pEngine.GetInModel(in_id_node);
        if (pNode3D != null)
        {
          double scale = GetScaleUnits();
          int _count = (in_id == 0) ? m_PointsList0.Count : m_PointsList1.Count;

          int num_points = 0;
          for (int i = 0; i < _count; i++)
          {
            List<Point3d> points = (in_id == 0) ? m_PointsList0[i] : m_PointsList1[i];
            int cc = points.Count;
            num_points += cc;
          }
          Object[] _points = new Object[num_points * 3];
          int ind = 0;
          for (int i = 0; i < _count; i++)
          {
            List<Point3d> points = (in_id == 0) ? m_PointsList0[i] : m_PointsList1[i];
            int cc = points.Count;
            for (int j = 0; j < cc; j++)
            {
              Point3d pt = points[j];
              _points[ind++] = pt.X * scale;
              _points[ind++] = pt.Y * scale;
              _points[ind++] = pt.Z * scale;
            }
          }
          pNode3D.AddArrayPoints(_points, TM.T3D_POINTS); //точки нагрузки
        }
        pNode3D = null;


      }
      return;
    }

    /// <summary>
    /// Works the same way as InsertInputPointsSpNode but always reads m_VectsList, with vector
    /// components scaled like coordinates and tagged as TM.T3D_VECTORS.
    /// </summary>
    public void InsertInputVectsSpNode(SapfirLib.AutoEngine pEngine, int in_id, int in_id_node)
    {

      if (pEngine != null)
      {
        SapfirLib.IAutoModel3D pNode3D = pEngine.GetInModel(in_id_node);
        if (pNode3D != null)
        {
          double scale = GetScaleUnits();
          int _count = m_VectsList.Count;

          int num_points = 0;
          for (int i = 0; i < _count; i++)
          {
            List<Vector3d> vects = m_VectsList[i];
            int cc = vects.Count;
            num_points += cc;
          }
          Object[] _vects = new Object[num_points * 3];
          int ind = 0;
          for (int i = 0; i < _count; i++)
          {
            List<Vector3d> vects = m_VectsList[i];
            int cc = vects.Count;
            for (int j = 0; j < cc; j++)
            {
              Vector3d vect = vects[j];
              _vects[ind++] = vect.X * scale;
              _vects[ind++] = vect.Y * scale;
              _vects[ind++] = vect.Z * scale;
            }
          }
          pNode3D.AddArrayPoints(_vects, TM.T3D_VECTORS);
        }
        pNode3D = null;


      }
      return;
    }

    //преобразование всех кривых, переданных в блок (если они в блоке), в полилинии
    public void GetInputListPolyline(IGH_DataAccess DA, int in_id, int ind_list)
    {
      List<GH_Curve> l_curves = new List<GH_Curve>();
      // A failed read leaves an empty list, so no polylines are added.
      if (!DA.GetDataList(in_id, l_curves))
      {
        l_curves = new List<GH_Curve>();
      }

      int num = l_curves.Count;
      for (int j = 0; j < num; j++)
      {
        GH_Curve gcurv = l_curves[j];
        Polyline poly;
        // Curves that are exact polylines are stored unchanged; coordinates are scaled later, when
        // they are inserted.
        if (gcurv.Value.TryGetPolyline(out poly))
        {
          if (ind_list == 0)
            m_ListPolyline0.Add(poly);
          else
            m_ListPolyline1.Add(poly);
        }
        else
        {//кривую надо преобразовать в полилинию
          double len_line = 1.0; //важный параметр, поэтому дефолтное значение 1м
          double len_faset = 0.2;
          try
          {
            var pEngine = GetEngine();
            if (pEngine != null)
            {
              // Both engine values are clamped: M_KQACM to [0.2, 3.0] and M_FEA_KQACM to [0.1,
              // 3.0]. Example: 5.0 becomes 3.0, then 0.45 after the 0.15 factor. With no engine,
              // or if a read throws, the defaults give 0.15 and 0.2.
              len_line = pEngine["M_KQACM"];
              if (len_line < 0.2)
              {
                len_line = 0.2;
              }
              else if (len_line > 3.0)
              {
                len_line = 3.0;
              }
              len_faset = pEngine["M_FEA_KQACM"];
              if (len_faset < 0.1)
              {
                len_faset = 0.1;
              }
              else if (len_faset > 3.0)
              {
                len_faset = 3.0;
              }
            }

          }
          catch { }
          len_line *= 0.15;

          // The clamped values are the third and seventh arguments of Rhino's ToPolyline; the
          // other numeric limits are 0.
          PolylineCurve polyCurve = gcurv.Value.ToPolyline(0, 0, len_line, 0, 0, 0, len_faset, 0, true);
          polyCurve.TryGetPolyline(out poly);
          if (ind_list == 0)
            m_ListPolyline0.Add(poly);
          else
            m_ListPolyline1.Add(poly);
        }
      }
      return;
    }

    public int GetInputCurve(IGH_DataAccess DA, int in_id, out Curve out_curve)
    {

      int r_val = 0;
      GH_Curve gcurv = new GH_Curve();
      // Returns 1 and the curve when the input was read; otherwise it returns 0 and a null curve.
      if (DA.GetData(in_id, ref gcurv))
      {
        out_curve = gcurv.Value;
        r_val = 1;
      }
      else
      {
        out_curve = null;
      }
      return r_val;
    }

    public int GetCurvePolyline(Curve InCurve, out Polyline OutPolyline)
    {
      int r_val = 0;
      OutPolyline = null;
      if (InCurve is null)
      {
        return r_val;
      }

      // Only curves that report IsPolyline can succeed. Circles and other curves return 0, and the
      // tessellation below runs only when TryGetPolyline fails for such a curve.
      if (InCurve.IsPolyline())
      {
        if (InCurve.TryGetPolyline(out OutPolyline))
        {
          r_val = 1;
        }
        else
        {

          double len_line = 1.0; //важный параметр, поэтому дефолтное значение 1м
          double len_faset = 0.2;
          try
          {
            var pEngine = GetEngine();
            if (pEngine != null)
            {
              len_line = pEngine["M_KQACM"];
              if (len_line < 0.2)
              {
                len_line = 0.2;
              }
              else if (len_line > 3.0)
              {
                len_line = 3.0;
              }
              len_faset = pEngine["M_FEA_KQACM"];
              if (len_faset < 0.1)
              {
                len_faset = 0.1;
              }
              else if (len_faset > 3.0)
              {
                len_faset = 3.0;
              }
            }

          }
          catch { }
          len_line *= 0.15;
          PolylineCurve polyCurve = InCurve.ToPolyline(0, 0, len_line, 0, 0, 0, len_faset, 0, true);

          if (polyCurve.TryGetPolyline(out OutPolyline)) r_val = 1;
        }

      }
      return r_val;

    }
    //на выходе угол поворота кривой
    public SapfirLib.AutoMultiContour AddSecToLibPrj(Curve InCurve, ref double angle, out Point3d pb)
    {
      // Creates a T_MULTICONT template from the document factory. Its contour is emptied and
      // refilled from the curve, and the template is added to the project library only if the
      // curve produced points or a circle. Returns null when the template has no contour or
      // nothing was added.
      var pDoc = Sapfir.GetDocument();

      SapfirLib.IAutoFactory pFactory = pDoc.GetFactory();
      var pTemplate = pFactory.NewModel(TM.T_MULTICONT); //таблица сортаментов

      SapfirLib.AutoMultiContour pMultiContour = null;
      SapfirLib.AutoVectContour pContour = pTemplate.GetContour();
      
      pb = new Rhino.Geometry.Point3d(0, 0, 0);

      if (pContour != null)
      {
        pContour.RemoveAll();
        SapfirLib.AutoPolyLine pPolyLine = pContour.NewPolyLine();
        int cnt = AddCurveToSpPolyline(pPolyLine, InCurve);

        Object[] param = new Object[1];
        param[0] = 0;

        // The array is passed boxed by ref. Index 2 of the returned array is treated as the
        // normal's Z; a negative value inverts the polyline so that Z is not negative.
        object param_pPolyLine_Normal = param;
        pPolyLine.GetNormal(ref param_pPolyLine_Normal);

        var N = (Object[])param_pPolyLine_Normal;
        if (((double)N[2]) < 0)
          pPolyLine.Invert();

        if (cnt > 0)
        {
          pMultiContour = pDoc.AddToLibPrj(pTemplate);

          Object[] par = new Object[1];
          par[0] = 1.0; //угол поворота в параметрах
          object par_pMultiContour_FindStandartSection = par;
          pMultiContour.FindStandartSection(ref par_pMultiContour_FindStandartSection);
          var F = (Object[])par_pMultiContour_FindStandartSection;
          // Expects the angle in radians followed by a base point. Example: F[0] = π/2 gives an
          // angle of 90. With any other length, angle keeps its incoming value and pb stays at the
          // origin.
          if (F.Length == 4)
          {
            angle = ((double)F[0]) * 180.0 / Math.PI; //Радианы в градусы
            pb.X = (double)F[1];
            pb.Y = (double)F[2];
            pb.Z = (double)F[3];
          }
        }
      }
      
      return pMultiContour;
    }

    /// <summary>
    /// Passes a float engine parameter, scaled, only when a value was given: neither TM.myNaN nor an
    /// input's default double.NaN.
    /// </summary>
    public void SetParamFloat(SapfirLib.AutoEngine pEngine, string name, double val, double scale)
    {
      // Example: val 2500 with scale 0.001 sends 2.5, while val 1e8 or double.NaN sends nothing.
      if (!IsNaN(val) && !double.IsNaN(val))
      {
        Object[] param = { name, val * scale, TM.NPA_PT_FLOAT };
        pEngine.SetMnParam(param, TM.OBP_VALUES);
      }
    }

    /// <summary>
    /// Puts a given section curve into the project's section library and passes the library section
    /// to the engine as M_SECTION; angle then holds the section's rotation in degrees.
    /// </summary>
    public void SetParamSection(SapfirLib.AutoEngine pEngine, Curve pSection, ref double angle)
    {
      if (pSection != null)
      {
        Point3d pb;
        // The base point is not used. If the library entry cannot be made, M_SECTION is not set.
        var pMultiContour = AddSecToLibPrj(pSection, ref angle, out pb);
        if (pMultiContour != null)
        {
          Object[] param = { "M_SECTION", pMultiContour, TM.NPA_PT_SORTAMENT };
          pEngine.SetMnParam(param, TM.OBP_VALUES);
        }
      }
    }

    /// <summary>
    /// Returns 1 if anything was added to Pl. Polylines are added as a flat, scaled x,y,z array.
    /// Circles go in as one AddLine call with the code 514 and the scaled center and radius.
    /// Ellipses and other curves add nothing and return 0.
    /// </summary>
    public int AddCurveToSpPolyline(SapfirLib.AutoPolyLine Pl, Curve InCurve)
    {
      int r_val = 0;
      if (Pl != null && InCurve != null)
      {
        double scale = GetScaleUnits();

        if (InCurve.IsPolyline())
        {
          Polyline polyline = null;
          if (!InCurve.TryGetPolyline(out polyline))
          {
            double len_line = 1.0; //важный параметр, поэтому дефолтное значение 1м
            double len_faset = 0.2;
            try
            {
              var pEngine = GetEngine();
              if (pEngine != null)
              {
                len_line = pEngine["M_KQACM"];
                if (len_line < 0.2)
                {
                  len_line = 0.2;
                }
                else if (len_line > 3.0)
                {
                  len_line = 3.0;
                }
                len_faset = pEngine["M_FEA_KQACM"];
                if (len_faset < 0.1)
                {
                  len_faset = 0.1;
                }
                else if (len_faset > 3.0)
                {
                  len_faset = 3.0;
                }
              }

            }
            catch { }
            len_line *= 0.15;
            PolylineCurve polyCurve = InCurve.ToPolyline(0, 0, len_line, 0, 0, 0, len_faset, 0, true);
            polyCurve.TryGetPolyline(out polyline);
          }
          //сортамент по полилинии
          if (polyline != null)
          {
            Object[] points = GetVertexPolyline(polyline);
            int cnt = points.Length;
            if (cnt != 0)
            {
              Pl.AddPoints(points);

              r_val = 1;
            }
          }
        }
        else if (InCurve.IsCircle())
        {//сортамент круга
          Circle circle;
          if (InCurve.TryGetCircle(out circle))
          {
            Point3d center = circle.Center;
            double radius = circle.Radius;
            Pl.AddLine(514, center.X * scale, center.Y * scale, center.Z * scale, radius * scale);
            r_val = 1;
          }
          //по радиусу
        }
        else if (InCurve.IsEllipse())
        {//сортамент эллипса

        }
      }
      return r_val;
    }

    /// <summary>
    /// Returns 3 × Count scaled values. A closed Rhino polyline repeats its first point at the end,
    /// so that point appears twice.
    /// </summary>
    public object[] GetVertexPolyline(Polyline pline)
    {
      double scale = GetScaleUnits();
      int count = pline.Count;
      Object[] points = new Object[count * 3];
      int wr = 0;
      for (int i = 0; i < count; i++)
      {
        Point3d point = pline[i];
        points[wr++] = point.X * scale;
        points[wr++] = point.Y * scale;
        points[wr++] = point.Z * scale;
      }
      return points;
    }

    /// <summary>
    /// Unlike the point version, this keeps the boundaries between polylines in count_points_list.
    /// Example: polylines with 4 and 2 vertices give counts [4, 2] and 18 coordinates, where the
    /// first 12 belong to the first polyline.
    /// </summary>
    public void InsertInputPolylineSpNode(SapfirLib.AutoEngine pEngine, int in_id, int in_id_node)
    {
      if (pEngine != null)
      {
        SapfirLib.IAutoModel3D pNode3D = pEngine.GetInModel(in_id_node);
        if (pNode3D != null)
        {
          double scale = GetScaleUnits();
          int _count = (in_id == 0) ? m_ListPolyline0.Count : m_ListPolyline1.Count;

          Object[] count_points_list = new Object[_count];
          int num_points = 0;
          for (int i = 0; i < _count; i++)
          {
            Polyline pline = (in_id == 0) ? m_ListPolyline0[i] : m_ListPolyline1[i];
            int count = pline.Count;
            count_points_list[i] = count;
            num_points += count;
          }
          Object[] _points = new Object[num_points * 3];
          int ind = 0;
          for (int i = 0; i < _count; i++)
          {
            Polyline pline = (in_id == 0) ? m_ListPolyline0[i] : m_ListPolyline1[i];
            int count = pline.Count;
            for (int j = 0; j < count; j++)
            {
              Point3d pt = pline[j];
              _points[ind++] = pt.X * scale;
              _points[ind++] = pt.Y * scale;
              _points[ind++] = pt.Z * scale;
            }
          }
          pNode3D.AddArrayPolylines(count_points_list, _points, TM.T3D_POLYLINE); //полилинии нагрузки
        }
        pNode3D = null;
      }
      return;
    }
    //выделить ноды в Rhino
    public void SelectNode(bool select)
    {
      // Sapfir is called only on a change, using the engine ID as the node key.
      if (select != m_select)
      {
        m_select = select;
        Sapfir.SelectNodes(ID, m_select);
      }
    }
  }
}
