/*
 * Declares COM interop interfaces and enums that let managed code drive Microsoft Project and
 * PowerPoint objects through the runtime's COM interop. The interfaces have no bodies: each
 * InternalCall accessor or method is forwarded to the host object under its DispId, and the
 * _IProjectDoc and _MSProject types, marked InterfaceIsIDispatch, are reached through IDispatch
 * calls keyed by those DispIds. Objects chain together: _IProjectDoc.Application and
 * _MSProject.ActiveProject lead into the object model, and ActionSettings indexed by a
 * PpMouseActivation value yields an ActionSetting whose Hyperlink exposes Address and ScreenTip.
 * The enums carry the integer codes the host expects for actions, export formats and print
 * options.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.MSProject
{
	/// <summary>
	/// The host finds this interface by its Guid. Changing the Guid, the DispIds or the interface
	/// kind breaks every late-bound call made through it.
	/// </summary>
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[DefaultMember("Name")]
	[Guid("00020B00-0000-0000-C000-000000000046")]
	public partial interface _IProjectDoc
	{
		/// <summary>
		/// DispId 0 is the IDispatch default value, which matches the DefaultMember("Name")
		/// attribute, so late-bound callers that read the object itself get this string.
		/// </summary>
		[DispId(0)]
		string Name
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(0)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(0)]
			set;
		}

		/// <summary>
		/// Typed only as object and marshaled as IDispatch, so callers must use late binding or
		/// dynamic to reach the returned properties collection.
		/// </summary>
		[DispId(53)]
		object BuiltinDocumentProperties { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(53)] [return: MarshalAs(UnmanagedType.IDispatch)] get; }

		[DispId(11)]
		string Path
		{
			[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
			[DispId(11)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(42)]
		string FullName
		{
			[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
			[DispId(42)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		/// <summary>
		/// Has only a getter, so code can test this flag but cannot set it through this interface.
		/// </summary>
		[DispId(5104)]
		bool ReadOnly { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(5104)] get; }

		[DispId(65524)]
		Application Application { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(65524)] [return: MarshalAs(UnmanagedType.Interface)] get; }

		/// <summary>
		/// Every object parameter is marshaled as a VARIANT, and when a C# caller omits it the host
		/// receives a missing-argument VARIANT and applies its own default; Format is the
		/// exception, a typed enum that falls back to pjMPP when left out.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(6003)]
		void SaveAs([Optional, MarshalAs(UnmanagedType.Struct)] object Name, [Optional, DefaultParameterValue(PjFileFormat.pjMPP)] PjFileFormat Format, [Optional, MarshalAs(UnmanagedType.Struct)] object Backup, [Optional, MarshalAs(UnmanagedType.Struct)] object ReadOnly, [Optional, MarshalAs(UnmanagedType.Struct)] object TaskInformation, [Optional, MarshalAs(UnmanagedType.Struct)] object Filtered, [Optional, MarshalAs(UnmanagedType.Struct)] object Table, [Optional, MarshalAs(UnmanagedType.Struct)] object UserID, [Optional, MarshalAs(UnmanagedType.Struct)] object DatabasePassWord, [Optional, MarshalAs(UnmanagedType.Struct)] object FormatID, [Optional, MarshalAs(UnmanagedType.Struct)] object Map, [Optional, MarshalAs(UnmanagedType.Struct)] object ClearBaseline, [Optional, MarshalAs(UnmanagedType.Struct)] object ClearActuals, [Optional, MarshalAs(UnmanagedType.Struct)] object ClearResourceRates, [Optional, MarshalAs(UnmanagedType.Struct)] object ClearFixedCosts);

		[DispId(50)]
		bool Saved { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(50)] get; }

		/// <summary>
		/// Filename is the only required argument; when the rest are omitted the call exports as
		/// pjPDF, includes document properties and markup, and leaves ArchiveFormat off, while
		/// FromDate, ToDate and FixedFormatExtClassPtr pass through as missing VARIANTs.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(6130)]
		void ExportAsFixedFormat([MarshalAs(UnmanagedType.BStr), In] string Filename, [DefaultParameterValue(PjDocExportType.pjPDF), Optional] PjDocExportType FileType, [DefaultParameterValue(true), Optional] bool IncludeDocumentProperties, [DefaultParameterValue(true), Optional] bool IncludeDocumentMarkup, [DefaultParameterValue(false), Optional] bool ArchiveFormat, [Optional, MarshalAs(UnmanagedType.Struct)] object FromDate, [Optional, MarshalAs(UnmanagedType.Struct)] object ToDate, [Optional, MarshalAs(UnmanagedType.Struct)] object FixedFormatExtClassPtr);
	}
}
namespace Microsoft.Office.Interop.MSProject
{
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[Guid("00020AFF-0000-0000-C000-000000000046")]
	public partial interface _MSProject
	{
		/// <summary>
		/// Each property here has both accessors under one DispId, so the getter and setter differ
		/// only in the dispatch flag the runtime sends with that id.
		/// </summary>
		[DispId(5000)]
		Projects Projects
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(5000)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(5000)]
			set;
		}

		/// <summary>
		/// Returns the Project interface, which is the entry point for working on whichever project
		/// the host currently treats as active.
		/// </summary>
		[DispId(5002)]
		Project ActiveProject
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(5002)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(5002)]
			set;
		}

		[DispId(5003)]
		Window ActiveWindow
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(5003)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(5003)]
			set;
		}

		/// <summary>
		/// Setting this to true or false shows or hides the host application window through
		/// dispatch id 5006.
		/// </summary>
		[DispId(5006)]
		bool Visible
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(5006)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(5006)]
			set;
		}

		/// <summary>
		/// Like _IProjectDoc.Name, this sits at DispId 0 and is the value a late-bound caller gets
		/// when reading the application object directly.
		/// </summary>
		[DispId(0)]
		string Name
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(0)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(0)]
			set;
		}

		[DispId(5020)]
		string Version
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(5020)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(5020)]
			set;
		}

		[DispId(5038)]
		Profiles Profiles
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(5038)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(5038)]
			set;
		}

		[DispId(5041)]
		Microsoft.Office.Core.CommandBars CommandBars { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(5041)] [return: MarshalAs(UnmanagedType.Interface)] get; }

		/// <summary>
		/// IndexerName makes this C# indexer appear as the parameterized property FileFormatID, so
		/// C# code writes app[name] and other languages call FileFormatID(name). Only Name is
		/// required; UserID and DatabasePassWord are optional VARIANTs.
		/// </summary>
		[IndexerName("FileFormatID")]
		[DispId(5053)]
		string this[[MarshalAs(UnmanagedType.BStr)] string Name, [Optional, MarshalAs(UnmanagedType.Struct)] object UserID, [Optional, MarshalAs(UnmanagedType.Struct)] object DatabasePassWord]
		{
			[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
			[DispId(5053)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(5055)]
		Microsoft.Office.Core.COMAddIns COMAddIns { [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall), DispId(5055)] [return: MarshalAs(UnmanagedType.Interface)] get; }

		/// <summary>
		/// The bool result is the host's return value for the save; callers need to check it, since
		/// a false result is not turned into an exception here.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(106)]
		bool FileSave();

		/// <summary>
		/// All arguments are optional VARIANTs except openPool, a typed enum that defaults to
		/// pjPromptPool when the caller leaves it out.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(2273)]
		bool FileOpenEx([Optional, MarshalAs(UnmanagedType.Struct)] object Name, [Optional, MarshalAs(UnmanagedType.Struct)] object ReadOnly, [Optional, MarshalAs(UnmanagedType.Struct)] object Merge, [Optional, MarshalAs(UnmanagedType.Struct)] object TaskInformation, [Optional, MarshalAs(UnmanagedType.Struct)] object Table, [Optional, MarshalAs(UnmanagedType.Struct)] object Sheet, [Optional, MarshalAs(UnmanagedType.Struct)] object NoAuto, [Optional, MarshalAs(UnmanagedType.Struct)] object UserID, [Optional, MarshalAs(UnmanagedType.Struct)] object DatabasePassWord, [Optional, MarshalAs(UnmanagedType.Struct)] object FormatID, [Optional, MarshalAs(UnmanagedType.Struct)] object Map, [DefaultParameterValue(PjPoolOpen.pjPromptPool), Optional] PjPoolOpen openPool, [Optional, MarshalAs(UnmanagedType.Struct)] object Password, [Optional, MarshalAs(UnmanagedType.Struct)] object WriteResPassword, [Optional, MarshalAs(UnmanagedType.Struct)] object IgnoreReadOnlyRecommended, [Optional, MarshalAs(UnmanagedType.Struct)] object XMLName, [Optional, MarshalAs(UnmanagedType.Struct)] object DoNotLoadFromEnterprise);

		/// <summary>
		/// With no arguments this closes all projects using pjPromptSave, and CheckIn is passed as
		/// a missing VARIANT.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(2260)]
		bool FileCloseAllEx([Optional, DefaultParameterValue(PjSaveType.pjPromptSave)] PjSaveType Save, [Optional, MarshalAs(UnmanagedType.Struct)] object CheckIn);
	}

}
namespace Microsoft.Office.Interop.PowerPoint
{
	[ComImport]
	[Guid("9149348D-5A91-11CF-8700-00AA0060263B")]
	public partial interface ActionSetting
	{
		/// <summary>
		/// These PowerPoint interfaces carry no InterfaceType attribute, so the runtime treats them
		/// as dual and calls through vtable slots; the order of members as declared therefore fixes
		/// which native slot each accessor reaches. The setter takes a PpActionType code, for
		/// example ppActionHyperlink, which is 7.
		/// </summary>
		[DispId(2003)]
		PpActionType Action
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(2003)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(2003)]
			[param: In]
			set;
		}

		/// <summary>
		/// Only a getter is declared; the link is edited through the returned Hyperlink's Address
		/// and ScreenTip setters.
		/// </summary>
		[DispId(2008)]
		Hyperlink Hyperlink
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(2008)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}

	[ComImport]
	[Guid("9149348C-5A91-11CF-8700-00AA0060263B")]
	public partial interface ActionSettings : Collection
	{
		/// <summary>
		/// The index is a PpMouseActivation, so the enum supplies either ppMouseClick (1) or
		/// ppMouseOver (2) to select which of the two action settings comes back.
		/// </summary>
		[DispId(0)]
		ActionSetting this[[In] PpMouseActivation Index]
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}

	[ComImport]
	[Guid("91493457-5A91-11CF-8700-00AA0060263B")]
	[DefaultMember("Caption")]
	public partial interface DocumentWindow
	{
		[DispId(2003)]
		Selection Selection
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(2003)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// Caption is both DispId 0 and the DefaultMember, so reading the window as a value yields
		/// its caption text.
		/// </summary>
		[DispId(0)]
		string Caption
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}
	}

	[ComImport]
	[Guid("91493455-5A91-11CF-8700-00AA0060263B")]
	public partial interface DocumentWindows : Collection
	{
		[DispId(11)]
		int Count
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(11)]
			get;
		}
	}

	[ComImport]
	[Guid("91493465-5A91-11CF-8700-00AA0060263B")]
	public partial interface Hyperlink
	{
		/// <summary>
		/// Both accessors marshal the text as a BSTR, and the setter's [In] marks the value as
		/// passed to the host only, never copied back.
		/// </summary>
		[DispId(2004)]
		string Address
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(2004)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(2004)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		[DispId(2008)]
		string ScreenTip
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(2008)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(2008)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}
	}

	[ComImport]
	[Guid("91493489-5A91-11CF-8700-00AA0060263B")]
	public partial interface LinkFormat
	{
		[DispId(2003)]
		string SourceFullName
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(2003)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(2003)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}
	}

	[ComImport]
	[Guid("91493466-5A91-11CF-8700-00AA0060263B")]
	public partial interface PageSetup
	{
		/// <summary>
		/// Sizes are single-precision floats handed straight to the host; no range check exists
		/// here, so any limits are enforced, if at all, by PowerPoint.
		/// </summary>
		[DispId(2004)]
		float SlideHeight
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(2004)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(2004)]
			[param: In]
			set;
		}

		[DispId(2005)]
		float SlideWidth
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(2005)]
			get;
			[MethodImpl(MethodImplOptions.InternalCall)]
			[DispId(2005)]
			[param: In]
			set;
		}
	}

	/// <summary>
	/// The Guid identifies this enum in the type library. Members without an explicit value count
	/// up from the one before, so inserting or reordering a member would shift every later code the
	/// host sees.
	/// </summary>
	[Guid("EB78AE17-FAD3-4EDF-8A0B-0A379069749B")]
	public enum PpActionType
	{
		/// <summary>
		/// ppActionMixed is -2, the only negative code, and is separate from the run that begins at
		/// zero.
		/// </summary>
		ppActionMixed = -2,

		ppActionNone = 0,

		/// <summary>
		/// Counting up from ppActionNone = 0 gives ppActionNextSlide 1, ppActionHyperlink 7,
		/// ppActionRunMacro 8 and ppActionPlay 12.
		/// </summary>
		ppActionNextSlide,

		ppActionPreviousSlide,

		ppActionFirstSlide,

		ppActionLastSlide,

		ppActionLastSlideViewed,

		ppActionEndShow,

		ppActionHyperlink,

		ppActionRunMacro,

		ppActionRunProgram,

		ppActionNamedSlideShow,

		ppActionOLEVerb,

		ppActionPlay
	}

	/// <summary>
	/// Numbering starts at 1, so ppFixedFormatIntentScreen is 1 and ppFixedFormatIntentPrint is 2;
	/// a zero value matches neither member.
	/// </summary>
	[Guid("2CF9706B-E805-4EF6-BA87-7B7EBBD43D42")]
	public enum PpFixedFormatIntent
	{
		ppFixedFormatIntentScreen = 1,

		ppFixedFormatIntentPrint
	}

	[Guid("CD470FBB-4284-4670-87E5-F315EF63D556")]
	public enum PpFixedFormatType
	{
		ppFixedFormatTypeXPS = 1,

		ppFixedFormatTypePDF
	}

	/// <summary>
	/// These two values, 1 and 2, are the indexes that ActionSettings takes.
	/// </summary>
	[Guid("5106E4A7-532C-413F-B2C7-8D532008F511")]
	public enum PpMouseActivation
	{
		ppMouseClick = 1,

		ppMouseOver
	}

	[Guid("D3A902F8-8526-4DDB-A72E-218C989128DB")]
	public enum PpPrintHandoutOrder
	{
		ppPrintHandoutVerticalFirst = 1,

		ppPrintHandoutHorizontalFirst
	}

	/// <summary>
	/// Codes follow declaration order, not handout size: ppPrintOutputSixSlideHandouts is 4 while
	/// ppPrintOutputFourSlideHandouts is 8, so compare these by name rather than by value.
	/// </summary>
	[Guid("8D624138-9944-443C-8BE1-EB10E90DD8C6")]
	public enum PpPrintOutputType
	{
		ppPrintOutputSlides = 1,

		ppPrintOutputTwoSlideHandouts,

		ppPrintOutputThreeSlideHandouts,

		ppPrintOutputSixSlideHandouts,

		ppPrintOutputNotesPages,

		ppPrintOutputOutline,

		ppPrintOutputBuildSlides,

		ppPrintOutputFourSlideHandouts,

		ppPrintOutputNineSlideHandouts,

		ppPrintOutputOneSlideHandouts
	}

	/// <summary>
	/// Unlike the other enums, every member here is given an explicit value from 1 to 6, so
	/// reordering the lines would leave the codes unchanged.
	/// </summary>
	[Guid("F8FB4BD4-ECE4-4009-9FA6-AC93191315EB")]
	public enum PpPrintRangeType
	{
		ppPrintAll = 1,

		ppPrintSelection = 2,

		ppPrintCurrent = 3,

		ppPrintSlideRange = 4,

		ppPrintNamedSlideShow = 5,

		ppPrintSection = 6,
	}
}
