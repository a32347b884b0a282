// Stand-in for Sapfir's COM interop library (SapfirLib), whose application can't run here: the
// interop types this plug-in names, with only the members it calls. Results that come back from COM
// as untyped IDispatch or VARIANT values are dynamic, as in an embedded interop.
namespace SapfirLib
{
    /// <summary>A model in a Sapfir project that Grasshopper drives ("engine").</summary>
    public interface AutoEngine
    {
        int ID { get; }
        int TypeModel { get; }
        int FullTypeModel { get; }
        /// <summary>An engine parameter by name; a parameter never set fails.</summary>
        dynamic this[string name] { get; }
        IAutoProject GetProject();
        /// <summary>values: flat triples of name, value, value type (TM.NPA_PT_*).</summary>
        void SetMnParam(object values, int flags);
        void ClearInData();
        IAutoModel3D GetInModel(int index);
        void SetArrayDoubleIn(int index, object values);
        void RegenModel();
        void BakeOutModel(ref object outModel);
    }

    public interface IAutoProject
    {
        int ID { get; }
        dynamic GetModelByID(int idModel);
        dynamic NewModel(int typeModel);
    }

    public interface IAutoStorey
    {
    }

    /// <summary>A container of 3D primitives: an engine's in-model.</summary>
    public interface IAutoModel3D
    {
        void AddArrayPoints(object points, int type);
        void AddArrayPolylines(object counts, object points, int type);
        dynamic NewModel(int type);
        void RemoveAll();
    }

    public interface IAutoMesh
    {
        void AddPoints(object points);
        void SetNormals(object normals);
        void SetFaces(object faces);
        void CalculateNormals(int mode);
    }

    public interface IAutoFactory
    {
        dynamic NewModel(int typeModel);
    }

    public interface AutoVectContour
    {
        void RemoveAll();
        AutoPolyLine NewPolyLine();
    }

    public interface AutoPolyLine
    {
        void AddPoints(object points);
        void AddLine(int type, double x, double y, double z, double r);
        void GetNormal(ref object normal);
        void Invert();
    }

    /// <summary>A section of the project's library.</summary>
    public interface AutoMultiContour
    {
        void FindStandartSection(ref object param);
    }
}
