/*
 * Declares the event handler signatures that the browser control's COM events need, and the COM
 * interop interfaces that let managed code reach an HTML document's body element, its inner markup
 * and its text-decoration style flags. The interfaces chain together: the document's body gives an
 * element, and the element's style gives the style object.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace JallaRel.DbTools.WebBrowser
{
    /// <summary>
    /// The URL is passed by ref, so the handler receives the exact COM variant that the event
    /// source supplied.
    /// </summary>
    public delegate void DWebBrowserEvents2_DocumentCompleteEventHandler(object pDisp, ref object URL);
    public delegate void DWebBrowserEvents_CommandStateChangeEventHandler(int Command, bool Enable);

    /// <summary>
    /// Both parameters are ref, so a handler can write back a window object through ppDisp or set
    /// Cancel before control returns to the event source.
    /// </summary>
    public delegate void DWebBrowserEvents2_NewWindow2EventHandler(ref object ppDisp, ref bool Cancel);

    /// <summary>
    /// Without an InterfaceType attribute this interface binds as dual. The order of its
    /// declarations therefore fixes its vtable slots, and reordering members changes which native
    /// slot each one calls.
    /// </summary>
    [Guid("3050F25E-98B5-11CF-BB82-00AA00BDCE0B")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [ComImport]
    public interface IHTMLStyle
    {
        /// <summary>
        /// Strings are marshaled as BSTR in both directions. Each DispId must stay unchanged for
        /// late-bound calls to reach the intended member.
        /// </summary>
        [DispId(-2147413077)]
        string textDecoration { [MethodImpl(MethodImplOptions.InternalCall)] [TypeLibFunc((short)20)] [DispId(-2147413077)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [TypeLibFunc((short)20)] [DispId(-2147413077)] [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(-2147413089)]
        bool textDecorationNone { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(-2147413089)] [TypeLibFunc((short)20)] get; [MethodImpl(MethodImplOptions.InternalCall)] [TypeLibFunc((short)20)] [DispId(-2147413089)] [param: In] set; }

        [DispId(-2147413091)]
        bool textDecorationUnderline { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(-2147413091)] [TypeLibFunc((short)20)] get; [MethodImpl(MethodImplOptions.InternalCall)] [TypeLibFunc((short)20)] [DispId(-2147413091)] [param: In] set; }

        [DispId(-2147413043)]
        bool textDecorationOverline { [MethodImpl(MethodImplOptions.InternalCall)] [TypeLibFunc((short)20)] [DispId(-2147413043)] get; [MethodImpl(MethodImplOptions.InternalCall)] [TypeLibFunc((short)20)] [DispId(-2147413043)] [param: In] set; }

        [DispId(-2147413092)]
        bool textDecorationLineThrough { [MethodImpl(MethodImplOptions.InternalCall)] [TypeLibFunc((short)20)] [DispId(-2147413092)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(-2147413092)] [TypeLibFunc((short)20)] [param: In] set; }

        [DispId(-2147413090)]
        bool textDecorationBlink { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(-2147413090)] [TypeLibFunc((short)20)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(-2147413090)] [TypeLibFunc((short)20)] [param: In] set; }
    }

    /// <summary>
    /// This is dual like the style interface, so the same slot-order rule applies to its two
    /// members.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    [Guid("3050F1FF-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLElement
    {
        [DispId(-2147417086)]
        string innerHTML { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] [DispId(-2147417086)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(-2147417086)] [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }

        /// <summary>
        /// The style object is read-only here and is returned as a COM interface pointer.
        /// </summary>
        [DispId(-2147418038)]
        IHTMLStyle style { [DispId(-2147418038)] [TypeLibFunc((short)0x400)] [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    /// <summary>
    /// This interface is dispatch-only, so calls resolve through IDispatch by DispId alone, and
    /// declaration order does not matter.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FHidden)]
    [Guid("3050F55F-98B5-11CF-BB82-00AA00BDCE0B")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface DispHTMLDocument
    {
        /// <summary>
        /// PreserveSig stops a failure HRESULT from being turned into an exception in this getter.
        /// </summary>
        [DispId(1004)]
        IHTMLElement body { [return: MarshalAs(UnmanagedType.Interface)] [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)] [DispId(1004)] get; }
    }
}
