/*
 * Declares the managed view of a COM document-preview object: a dispatch-only interface listing
 * eleven operations by dispatch ID, and a ComImport class that maps the same operations under its
 * own class identifier. Creating AutoDocPreviewClass with new makes the runtime ask COM for the
 * object registered under the class Guid. Each extern member has no managed body, so the runtime
 * forwards the call to that COM object. Calls made through _DAutoDocPreview go through IDispatch,
 * so the DispId, not the member name or order, picks the operation. The class also names
 * _DAutoDocPreviewEvents as its event source, so the runtime can connect COM events to managed
 * handlers.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Com.Jaldenex.Worksite.Controls {
	#region COM VTBL-interface for class AutoDocPreview
	/// <summary>
	/// The coclass AutoDocPreview is OLE document object that can display a doc's content, find and highlight specific
	/// text string in the doc or print the doc.
	/// </summary>
	[ComImport()]
	[Guid("506BEA8C-A755-485A-B485-2D15619D858A")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	public interface _DAutoDocPreview {
		/// <summary>
		/// DispIds 1 to 11 must stay equal to those on the class members of the same name and to
		/// the IDs the COM object expects; a mismatch makes Invoke run another operation or fail.
		/// </summary>
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void ViewDocument([In, MarshalAs(UnmanagedType.BStr)]string filePath, [In, MarshalAs(UnmanagedType.BStr)]string XmlWordsOrPhrases, [In]bool bDeleteFileOnClose);

		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void FindHiliteNext();

		[DispId(3)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void ClearView();

		[DispId(4)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void ShowEmailSubject([In]bool bShow);

		[DispId(5)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void SetViewerMode([In]int iViewerMode);

		/// <summary>
		/// With [In, Out] ref, the caller's current value is sent and the value the COM object
		/// writes is copied back, so pass an initialized variable and read it after the call.
		/// </summary>
		[DispId(6)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void GetViewerInstanceHandle([In, Out]ref int plWndHandle);

		/// <summary>
		/// Same in-and-out pattern as above: the result is returned through the ref bool, not a
		/// return value.
		/// </summary>
		[DispId(7)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void IsPrintEnabled([In, Out]ref bool pbPrintEnabled);

		[DispId(8)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void IsPrintSetupEnabled([In, Out]ref bool pbPrintSetupEnabled);

		[DispId(9)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void PrintSetup();

		[DispId(10)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void PrintDocument();

		/// <summary>
		/// The parameters here carry no [In], but by-value parameters are marshaled one way only,
		/// so this behaves like the [In] members above.
		/// </summary>
		[DispId(11)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		void SearchText([MarshalAs(UnmanagedType.BStr)]string bstrSearchString, bool vbEntireScope, bool vbMatchCase, bool vbFindBackward);
	}
    #endregion

	#region Class AutoDocPreview
    
	/// <summary>
	/// The coclass AutoDocPreview is OLE document object that can display a doc's content, find and highlight specific
	/// text string in the doc or print the doc.
	/// </summary>
    [ComImport]
	[Guid("45EE8354-947B-452C-8647-155FB5BBB0FE")]
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FControl | TypeLibTypeFlags.FCanCreate)]
	[ComSourceInterfaces("Com.Jaldenex.Worksite.Controls._DAutoDocPreviewEvents\0\0")]
	public class AutoDocPreviewClass : AutoDocPreview, _DAutoDocPreview, _DAutoDocPreviewEvents_Event {
		/// <summary>
		/// MethodCodeType.Runtime with extern means the runtime supplies the COM call stub. Both
		/// strings are converted to BSTRs for the call and freed afterwards.
		/// </summary>
		[DispId(1)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void ViewDocument([In, MarshalAs(UnmanagedType.BStr)]string filePath, [In, MarshalAs(UnmanagedType.BStr)]string XmlWordsOrPhrases, [In]bool bDeleteFileOnClose);

		[DispId(2)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void FindHiliteNext();

		[DispId(3)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void ClearView();

		[DispId(4)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void ShowEmailSubject([In]bool bShow);

		[DispId(5)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void SetViewerMode([In]int iViewerMode);

		/// <summary>
		/// Unlike the interface, calls on the class go through the coclass's default interface, so
		/// signature and DispId must match the interface member exactly.
		/// </summary>
		[DispId(6)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void GetViewerInstanceHandle([In, Out]ref int plWndHandle);

		[DispId(7)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void IsPrintEnabled([In, Out]ref bool pbPrintEnabled);

		[DispId(8)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void IsPrintSetupEnabled([In, Out]ref bool pbPrintSetupEnabled);

		[DispId(9)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void PrintSetup();

		[DispId(10)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void PrintDocument();

		/// <summary>
		/// SearchText is the last of the eleven mapped operations. Adding one means declaring it in
		/// both the interface and the class with the same DispId.
		/// </summary>
		[DispId(11)]
		[MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
		public virtual extern void SearchText([MarshalAs(UnmanagedType.BStr)]string bstrSearchString, bool vbEntireScope, bool vbMatchCase, bool vbFindBackward);

	}
	#endregion
}
