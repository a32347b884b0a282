/*
 * Declares a COM interface for calling into a document object. Each member is bound to a fixed
 * dispatch ID, and most members return further COM objects as IDispatch. Those results surface in
 * C# as plain object, which callers must cast or late-bind.
 */
using System;
using System.Runtime.InteropServices;

namespace SapfirLib
{
    /// <summary>
    /// ComImport supplies no managed implementation. The GUID must match the server's interface ID,
    /// or casts to this interface fail.
    /// </summary>
    [Guid("11361B05-D4ED-4DBD-8570-D4B3C074DDE2"), ComImport]
    public interface ISapfirDoc
    {
        int TypeModel
        {
            [DispId(1)]
            get;
        }
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object NewProject();
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object GetProjectByID([In] int idProject);
        [DispId(7)]
        void DrawModel([In] int drawParam);
        [DispId(15)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object GetActiveProject();
        [DispId(16)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object GetActiveStorey();
        [DispId(17)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object FindModelByID([In] int indexModel);
        [DispId(51)]
        void ObjectViewProp([In] int ObjID);
        [DispId(56)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object FindModelByID2([In] int indexModel);
        [DispId(75)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object GetFactory();
        [DispId(83)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object AddToLibPrj([In, MarshalAs(UnmanagedType.IDispatch)] object pVal);
        [DispId(89)]
        void DelModelByID([In] int idModel);
        /// <summary>
        /// Struct marshalling on an object parameter passes data to the server as a VARIANT.
        /// </summary>
        [DispId(96)]
        void UpdateGenerator([In] int mode, [In, MarshalAs(UnmanagedType.Struct)] object data);
    }
}
