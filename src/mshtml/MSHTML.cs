/*
 * Declares the minimal MSHTML COM interfaces needed to find an element or the document body and
 * change a few of its style properties. A caller casts a document object to IHTMLDocument3 or
 * IHTMLDocument2, gets an IHTMLElement, takes its IHTMLStyle, then reads or writes properties
 * there.
 */
using System;
using System.Runtime.InteropServices;

namespace mshtml
{
    // Only the members called here are declared, so every interface is dispatch-only: calls go
    // through IDispatch by DispId, not by vtable slot.
    [ComImport]
    [Guid("3050F485-98B5-11CF-BB82-00AA00BDCE0B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeIdentifier]
    public interface IHTMLDocument3
    {

        [DispId(1088)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IHTMLElement getElementById([In, MarshalAs(UnmanagedType.BStr)] string v);

    }

    /// <summary>
    /// TypeIdentifier lets the runtime treat each interface as equivalent to any same-GUID
    /// interface declared in another assembly.
    /// </summary>
    [ComImport]
    [Guid("332C4425-26CB-11D0-B483-00C04FD90119")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeIdentifier]
    public interface IHTMLDocument2
    {
        /// <summary>
        /// Read-only: only a getter is declared.
        /// </summary>
        [DispId(1004)]
        IHTMLElement body { [return: MarshalAs(UnmanagedType.Interface)] get; }

    }

    [ComImport]
    [Guid("3050f1ff-98b5-11cf-bb82-00aa00bdce0b")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeIdentifier]
    public interface IHTMLElement
    {
        [DispId(-2147418038)]
        IHTMLStyle style { [return: MarshalAs(UnmanagedType.Interface)] get; }

    }

    [ComImport]
    [Guid("3050f25e-98b5-11cf-bb82-00aa00bdce0b")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeIdentifier]
    public interface IHTMLStyle
    {
        /// <summary>
        /// Typed object because UnmanagedType.Struct marshals it as a VARIANT, so a string or a
        /// number can be assigned.
        /// </summary>
        [DispId(-501)]
        object backgroundColor { [return: MarshalAs(UnmanagedType.Struct)] get; [param: In, MarshalAs(UnmanagedType.Struct)] set; }

        [DispId(-2147413075)]
        object marginTop { [return: MarshalAs(UnmanagedType.Struct)] get; [param: In, MarshalAs(UnmanagedType.Struct)] set; }

        /// <summary>
        /// Marshaled as BSTR in both directions, so only string values fit here.
        /// </summary>
        [DispId(-2147413032)]
        string visibility { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(-2147413102)]
        string overflow { [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] set; }
    }
}
