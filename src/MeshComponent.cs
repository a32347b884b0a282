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
    /// Трехмерная сетка - моделирует оболочку для трехмерной сетки
    /// </summary>
    public class MeshComponent : SP_Component
    {
        /// <summary>
        /// Трехмерная сетка
        /// </summary>
        public MeshComponent() : base("Surface","Surface","Sapfir Surface component","Sapfir2018","Model")
        {
            SetType(0x00540026);
        }
        public override void CreateAttributes()
        {
            m_attributes = new SP_Attributes(this);
        }
        /* Описание входных данных компонента */
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            /* 1-й входной параметр примитив Mesh */
            pManager.AddMeshParameter("Mesh", "M", "Mesh model", GH_ParamAccess.list);
        }
        public override void ClearData()
        {
            // A frozen node keeps its engine input, so its last mesh stays in the model.
            if (!m_freez)
            {
                AutoEngine pEngine = GetEngine();
                if (!(pEngine is null))
                {
                    /* Обнуляет входной массив данных компонента в сцене */
                    pEngine.ClearInData();
                }
            }
            base.ClearData();
        }
        /// <summary>
        /// Решение Компонента
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Every step below needs the engine. Without one the solve writes nothing.
            AutoEngine pEngine = GetEngine();
            if (!(pEngine is null))
            {
                /* Персональный указатель компонента */
                IAutoModel3D POINTER = pEngine.GetInModel(0);
                /* Масштабный коэффициент единиц */
                double scaleUn = GetScaleUnits();
                /*
                 * Копии примитивов meshes элементов, уже отрисованных в сцене Grasshopper'а.
                 */
                List<Rhino.Geometry.Mesh> meshes = new List<Rhino.Geometry.Mesh>();
                /* Приняты данные */
                if (!DA.GetDataList("Mesh", meshes)) { meshes = new List<Rhino.Geometry.Mesh>(); };
                // The model at input 0 is emptied once per solve, so every accepted mesh stays in
                // it.
                POINTER.RemoveAll();
                // A failed GetDataList leaves an empty list, so the loop does not run.
                for (int i = 0; i < meshes.Count; i++)
                {
                    Rhino.Geometry.Mesh SURF = meshes[i];
                    Rhino.Geometry.Collections.MeshVertexList VERTEX = SURF.Vertices;       // Массив вершин
                    Rhino.Geometry.Collections.MeshFaceList FACE = SURF.Faces;              // Массив граней
                    int vNUM = VERTEX.Count;    // Количество вершин
                    // Meshes with fewer than 3 vertices or no faces are skipped and never reach
                    // the model.
                    if (vNUM < 3) continue;
                    int fNUM = FACE.Count;      // Количество граней
                    if (fNUM < 1) continue;
                    Rhino.Geometry.Collections.MeshVertexNormalList Normals = SURF.Normals;
                    IAutoMesh pMesh = POINTER.NewModel(SapfirTypeModel.T3D_MESH);
                    // Three slots per vertex, X Y Z in a row. For example, 4 vertices give 12
                    // entries, and vertex 2 sits in slots 6 to 8.
                    object[] pointsVert = new object[vNUM * 3];
                    object[] pointsVect = new object[vNUM * 3];
                    // Five slots per face: header, then A, B, C and D. For a triangle the fifth
                    // slot stays null.
                    object[] pointsFace = new object[fNUM * 5];
                    for (int iv = 0; iv < vNUM; iv++)
                    {
                        Rhino.Geometry.Point3d pnt1 = VERTEX[iv];
                        // Coordinates are scaled to model units. For example, with scaleUn = 1000,
                        // X = 2.5 is sent as 2500.
                        pointsVert[iv * 3] = pnt1.X * scaleUn;
                        pointsVert[iv * 3 + 1] = pnt1.Y * scaleUn;
                        pointsVert[iv * 3 + 2] = pnt1.Z * scaleUn;
                        // Нормаль вершины без масштаба; у сетки без нормалей она нулевая.
                        Rhino.Geometry.Vector3d normal = iv < Normals.Count ? new Rhino.Geometry.Vector3d(Normals[iv]) : Rhino.Geometry.Vector3d.Zero;
                        pointsVect[iv * 3] = normal.X;
                        pointsVect[iv * 3 + 1] = normal.Y;
                        pointsVect[iv * 3 + 2] = normal.Z;
                    }
                    for (int iv = 0; iv < fNUM; iv++)
                    {
                        Rhino.Geometry.MeshFace face = FACE.GetFace(iv);
                        int nv = 0;
                        if (face.IsTriangle)
                            nv = 3;
                        else if (face.IsQuad)
                            nv = 4;
                        // The header is the vertex count OR'ed with MESH_NORMAL. A triangle gives
                        // 3 | 0x4000 = 0x4003 and a quad gives 0x4004.
                        pointsFace[iv * 5] = nv | SapfirTypeModel.MESH_NORMAL;
                        pointsFace[iv * 5 + 1] = face.A;
                        pointsFace[iv * 5 + 2] = face.B;
                        pointsFace[iv * 5 + 3] = face.C;
                        if (nv == 4) pointsFace[iv * 5 + 4] = face.D;
                    }
                    // Points go first, then normals, then faces, then CalculateNormals. Face
                    // entries are indices into the points array.
                    pMesh.AddPoints(pointsVert);
                    pMesh.SetNormals(pointsVect);
                    pMesh.SetFaces(pointsFace);
                    // Определить нормали
                    pMesh.CalculateNormals(0);
                }
                POINTER = null;
                pEngine = null;
            }
        }
        /*
         * Компоненты построения геометрии просто создают модель в памяти и также добавляет в систему АПИ по управлению построением.
         * Эти компоненты выполняют чистую запись в память а также заносят результат записи в компонент-образ который не выглядит на сцене и
         * не отображается. Часто моделирует примитив, даже несколько. Например - 3 разных примитива.
         */
        protected override void AfterSolveInstance()
        {
            // RegenModel runs only for an active node. DrawModel runs in every state.
            if (!m_freez && !m_locked)
            {
                AutoEngine pEngine = GetEngine();
                if (!(pEngine is null))
                {
                    pEngine.RegenModel();   // Генерация модели
                    pEngine = null;
                }
            }
            DrawModel();
        }
        public override Guid ComponentGuid
        {
            // Saved definitions are bound to this node through its GUID, so it must not change.
            get { return new Guid("46B23096-FE54-418A-9BE1-613693765C67"); }
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return GH_SapfirComponent.Properties.Resources.Surface;
            }
        }
        #region I/O
        public override bool Write(GH_IWriter writer)
        {
            // Write and Read must use the same key name.
            writer.SetInt32("VER_MESH", 1);
            return base.Write(writer);
        }
        public override bool Read(GH_IReader reader)
        {
            reader.GetInt32("VER_MESH");
            return base.Read(reader);
        }
        #endregion
    }

}
