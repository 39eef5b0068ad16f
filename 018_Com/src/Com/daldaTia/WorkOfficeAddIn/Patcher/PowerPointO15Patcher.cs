/*
 * Wraps the PowerPoint interop object model for an Office add-in. It finds the presentation the
 * user is working in, whether opened normally or in protected view, reads its state, and opens,
 * saves, exports, converts and inserts links or pictures into it. Lookups go through
 * GetActivePresentation, GetPresentationByName and GetPresentationFullName, and the last of these
 * reads a name only after GetPresentationCount reports that something is open. A save format flows
 * from a file extension to a Save As list position (GetPresentationSaveAsTypes,
 * GetPresentationSavedFormat), then through GetFileSaveFormat to a PpSaveAsFileType handed to
 * SaveAs. Nothing is kept between calls, and most query methods swallow the busy-server COM error
 * without logging and return their fallback value.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using Office = Microsoft.Office.Core;

using Com.daldaTia.IWAddinInterfaces;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using PowerPointBaseWindow = Microsoft.Office.Interop.PowerPoint.DocumentWindow;

using iwProperties = daldaTia.Common.Properties;
using daldaTia.Utilities;
using WProdLog = daldaTia.iwObjects.WProdCloudLog;
using daldaTia.Common.Properties;
using daldaTia.iwObjects;
using daldaTia.IWInterfaces;
using Com.daldaTia.iwCommandUtilities;
using System.Drawing;
using System.Windows.Forms.VisualStyles;
using System.Runtime.InteropServices;


namespace Com.daldaTia.WorkOfficeAddIn.Patcher
{
	internal class PowerPointO15Patcher
	{
		#region Constants

		// PowerPoint Save Type on Office2010
		private const int POWERPOINTXPSAVEFORMATINDEX_PRESENTATION = 0;
		/// <summary>
		/// Go by the values, not the names: these numbers are positions in the 18-entry Save As
		/// list built by GetPresentationSaveAsTypes and in the array from
		/// GetPowerPointExtensions(true). For example, POWERPOINTXPSAVEFORMATINDEX_WEB_ARCHIVE (1)
		/// marks the pptm entry and POWERPOINTXPSAVEFORMATINDEX_PRESENTATION_97_2002 (3) marks the
		/// PDF entry.
		/// </summary>
		private const int POWERPOINTXPSAVEFORMATINDEX_WEB_ARCHIVE = 1;
		private const int POWERPOINTXPSAVEFORMATINDEX_POWER_POINT_7 = 2;
		private const int POWERPOINTXPSAVEFORMATINDEX_PRESENTATION_97_2002 = 3;
		private const int POWERPOINTXPSAVEFORMATINDEX_PRES_FOR_REVIEW = 4;
		private const int POWERPOINTXPSAVEFORMATINDEX_TEMPLATE = 5;
		private const int POWERPOINTXPSAVEFORMATINDEX_SHOW = 6;
		
		// PowerPoint Save Type on Office2007
		private const int POWERPOINT2000SAVEFORMATINDEX_PRESENTATION = 0;				// "PowerPoint Presentation (*.ppt)";
		private const int POWERPOINT2000SAVEFORMATINDEX_POWER_POINT_7 = 1;				// "PowerPoint 7.0(*.ppt)";
		private const int POWERPOINT2000SAVEFORMATINDEX_PRESENTATION_97_2000 = 2;		// "PowerPoint 97-2000 & 95(*.ppt)";
		private const int POWERPOINT2000SAVEFORMATINDEX_POWERPOINT_4 = 3;				// "PowerPoint 3.0(*.ppt)";
		private const int POWERPOINT2000SAVEFORMATINDEX_TEMPLATE = 4;					// "PowerPoint Template(*.pot)";
		private const int POWERPOINT2000SAVEFORMATINDEX_SHOW = 5;						// "PowerPoint Show(*.pps)";
		private const int POWERPOINT2000SAVEFORMATINDEX_TIFF = 6;						// "PowerPoint Tiff(*.tif)"
		// New PowerPoint Save Type on Office2010
		private const int POWERPOINT2007FORMATINDEX_MHTML = 10;
		/// <summary>
		/// MHTML (10) and HTML (11) are likewise used only as list positions. Position 10 holds the
		/// ppsm entry and 11 the pps entry, both in the Save As list and in the extension array.
		/// </summary>
		private const int POWERPOINT2007FORMATINDEX_HTML = 11;

		// Extensions for PowerPoint 2007 and above
		private const string PPT_EXTENSION_PPTX = "pptx";								// Presentation
		/// <summary>
		/// The extension strings carry no leading dot and are compared case-insensitively or after
		/// ToLowerInvariant. Callers therefore trim the dot from Path.GetExtension output before
		/// matching.
		/// </summary>
		private const string PPT_EXTENSION_PPTM = "pptm";								// MACRO Enabled
		private const string PPT_EXTENSION_PRESENTATION = "ppt";						// PowerPoint Presentation 97-2000
		private const string PPT_EXTENSION_PDF = "pdf";								    // PDF
		private const string PPT_EXTENSION_XPS = "xps";								    // XPS
		private const string PPT_EXTENSION_POTX = "potx";								// PowerPoint Template
		private const string PPT_EXTENSION_POTM = "potm";								// PowerPoint Macro-Enabled Template
		private const string PPT_EXTENSION_TEMPLATE = "pot";							// PowerPoint Template 97-2000
		private const string PPT_EXTENSION_THEME = "thmx";								// Office Theme
		private const string PPT_EXTENSION_PPSX = "ppsx";								// PowerPoint Show
		private const string PPT_EXTENSION_PPSM = "ppsm";								// PowerPoint Macro-Enabled Show
		private const string PPT_EXTENSION_SHOW = "pps";								// PowerPoint Show 97-2000
		private const string PPT_EXTENSION_ADD_IN = "ppam";							    // PowerPoint Add-In
		private const string PPT_EXTENSION_2003ADD_IN = "ppa";							// PowerPoint Add-In Office 2003
		private const string PPT_EXTENSION_XML = "xml";								    // XML Presentation
		private const string PPT_EXTENSION_MP4 = "mp4";								    // Mpeg-4
		private const string PPT_EXTENSION_WMV = "wmv";								    // WMV
		private const string PPT_EXTENSION_GIF = "gif";
		private const string PPT_EXTENSION_JPG = "jpg";
		private const string PPT_EXTENSION_PNG = "png";
		private const string PPT_EXTENSION_TIF = "tif";
		private const string PPT_EXTENSION_BMP = "bmp";
		private const string PPT_EXTENSION_WMF = "wmf";
		private const string PPT_EXTENSION_EMF = "emf";
		private const string PPT_EXTENSION_RTF = "rtf";
		/// <summary>
		/// PPT_EXTENSION_PICTURE_PP and PPT_EXTENSION_STRICT_OPENXML_PP have the same value "pptx"
		/// as PPT_EXTENSION_PPTX. An extension alone cannot pick out those formats, and extension
		/// matching in this class lands on the ordinary pptx entry first.
		/// </summary>
		private const string PPT_EXTENSION_PICTURE_PP = "pptx";
		private const string PPT_EXTENSION_STRICT_OPENXML_PP = "pptx";
		private const string PPT_EXTENSION_OPENDOC_PP = "odp";
		private const string PPT_EXTENSION_WPD = "wpd";


		/// <summary>
		/// The array lengths in GetPowerPointExtensions come from this value: 28 - 10 = 18 slots
		/// for the Save As list, and 28 - 11 = 17 for the other list.
		/// </summary>
		private const int NUMBER_OF_POWERPOINT_FORMATS = 28;

		/// <summary>
		/// HRESULT of a busy COM server asking the caller to retry later. Catch blocks compare
		/// ErrorCode against it and skip logging on a match, so a busy PowerPoint silently yields
		/// the method's fallback result. The unchecked cast keeps the high bit as a negative int,
		/// so the value can equal COMException.ErrorCode.
		/// </summary>
		private const int RPC_E_SERVERCALL_RETRYLATER = unchecked((int)0x8001010A); 

		#endregion


		#region Get WorkOffice Document Methods

		/// <summary>
		/// Suggests starting link text from the active window's selection. Selected text is
		/// returned and an empty selection gives an empty string; both set boolShowDefaultLinkText
		/// to true. Any other selection type, such as shapes, returns empty with the flag false.
		/// When ActiveWindow or its Selection is null, the result is empty and the flag stays true.
		/// </summary>
		internal static string GetDocumentDefaultLinkText(PowerPoint.Application pptApp, out bool boolShowDefaultLinkText)
		{
			boolShowDefaultLinkText = true;

			string strDefaultText = string.Empty;

			PowerPointBaseWindow baseWindow = pptApp.ActiveWindow;
			if (baseWindow != null)
			{
				Selection selection = baseWindow.Selection;
				if (selection != null)
				{
					if (selection.Type == PpSelectionType.ppSelectionText)
					{
						strDefaultText = selection.TextRange.Text;
						boolShowDefaultLinkText = true;
					}
					else if (selection.Type == PpSelectionType.ppSelectionNone)
					{
						strDefaultText = "";
						boolShowDefaultLinkText = true;
					}
					else
					{
						boolShowDefaultLinkText = false;
					}
				}
			}

			return strDefaultText;
		}


		/// <summary>
		/// Adds ProtectedViewWindows.Count to Presentations.Count when includeProtectedFile is set:
		/// 2 open presentations and 1 protected-view file give 3, or 2 without the flag. The
		/// warning box appears only when the total is zero, showUI is true and the message is
		/// non-empty; {0} in NoDocumentOpenedMeg receives the localized presentation word. An
		/// exception returns whatever had been counted, so a failure while reading the protected
		/// windows still returns the Presentations count.
		/// </summary>
		internal static int GetPresentationCount(PowerPoint.Application pptApp, bool includeProtectedFile, bool showUI, string NoDocumentOpenedMeg)
		{
			Log.TraceEnter();

			int iCount = 0;

			try
			{
				iCount = pptApp.Presentations.Count;
				if (includeProtectedFile)
				{
					ProtectedViewWindows ptvwWindows = pptApp.ProtectedViewWindows;
					iCount += ptvwWindows.Count;
				}

				if ((iCount == 0) & showUI && !string.IsNullOrEmpty(NoDocumentOpenedMeg))
				{
					iwMessageBox.Show(string.Format(NoDocumentOpenedMeg, iwProperties.LocalizableResources.IDS_PRESENTATION), iwProperties.LocalizableResources._DALDATIA_NORMAL,
							MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
			catch (COMException coExcp)
			{
				//S1872 if PPT has calls pending defer or cancel outgoing call,then return zero
				if (coExcp.ErrorCode != RPC_E_SERVERCALL_RETRYLATER)
				{
					WProdLog.PublishException(ExceptionType.exception, coExcp, "GetPresentationCount");
				}				
			}
			catch (Exception ex)
			{
				WProdLog.PublishException(ExceptionType.exception, ex, "GetPresentationCount");
			}

			Log.TraceExit(string.Format("return : {0}", iCount));

			return iCount;
		}
				
		/// <summary>
		/// Returns true at the first protected-view window that reports Active. Exceptions from the
		/// COM collection are not caught here, so they reach callers such as
		/// IsAllowedinProtectedView and IsSaveAllowed.
		/// </summary>
		internal static bool IsProtectedViewActivated(PowerPoint.Application pptApp)
		{
			bool ret = false;

			foreach (ProtectedViewWindow ptvWindow in pptApp.ProtectedViewWindows)
			{
				if (ptvWindow.Active == MsoTriState.msoTrue)
				{
					ret = true;
					break;
				}
			}

			return ret;
		}

		/// <summary>
		/// Takes the presentation from currentFile.Object, or else looks up currentFile.FullName
		/// among open and protected-view presentations. It writes what it found back into
		/// currentFile.Object, where later code such as UpgradePresentation reads it. Only the
		/// seven OpenXML extensions in the switch return true; no presentation, thmx, or a legacy
		/// extension gives false. Example: "Deck.PPTM" lowercases to "pptm" and returns true.
		/// </summary>
		internal static bool IsOpenXMLFormat(Microsoft.Office.Interop.PowerPoint._Application pptApp, IWAddinFile currentFile)
		{
			if ((pptApp == null) || (currentFile == null))
			{
				throw new ArgumentNullException();
			}

			Presentation oPresentation = (currentFile != null ? currentFile.Object : null) as Presentation;
			if (oPresentation == null)
			{
				oPresentation = GetOfficeObjectByFileNameTryCatch(pptApp as PowerPoint.Application, currentFile != null ? currentFile.FullName : null) as Presentation;
			}

			if (oPresentation == null)
			{
				return false;
			}

			currentFile.Object = oPresentation;

			// The extension is taken from PowerPoint's current FullName, not from
			// currentFile.FullName. A file saved under a new name since the IWAddinFile was built
			// is therefore judged by its new extension.
			switch (Path.GetExtension(GetPresentationFullName(pptApp as PowerPoint.Application, oPresentation)).TrimStart(new char[] { '.' }).ToLowerInvariant())
			{
				case PPT_EXTENSION_PPTX:
				case PPT_EXTENSION_PPTM:
				case PPT_EXTENSION_POTX:
				case PPT_EXTENSION_POTM:
				case PPT_EXTENSION_PPSX:
				case PPT_EXTENSION_PPSM:
				case PPT_EXTENSION_ADD_IN:
					{
						return true;
					}
			}

			return false;
		}

		/// <summary>
		/// Returns true when the presentation's full name matches, case-insensitively, the
		/// presentation of any protected-view window. If oFile is not a Presentation, the active
		/// presentation is used instead and released before returning, because this method fetched
		/// it; a reference passed in by the caller is left alone. An exception ends the check with
		/// the value held so far, normally false.
		/// </summary>
		internal static bool IsPresentationProtected(PowerPoint.Application pptApp, object oFile)
		{
			bool ret = false;
			try
			{
				bool bFlag = false;
				Presentation oPresentation = oFile as Presentation;
				if (oPresentation == null)
				{
					oPresentation = GetActivePresentation(pptApp) as Presentation;
					bFlag = true;
				}

				if (oPresentation == null)
				{
					return false;
				}

				foreach (ProtectedViewWindow ptvWindow in pptApp.ProtectedViewWindows)
				{
					if (ptvWindow.Presentation != null && string.Compare(GetPresentationFullName(pptApp, ptvWindow.Presentation), GetPresentationFullName(pptApp, oPresentation), true) == 0)
					{
						ret = true;
						break;
					}
				}

				if (bFlag)
				{
					// Release the Document Object.
					ComUtil.ComRelease(oPresentation);
				}
			}
			catch (COMException coExcp)
			{
				//S1872 if PPT has calls pending defer or cancel outgoing call,then return zero
				if (coExcp.ErrorCode != RPC_E_SERVERCALL_RETRYLATER)
				{
					WProdLog.PublishException(ExceptionType.exception, coExcp, "IsPresentationProtected");
				}
			}
			catch (Exception ex)
			{
				WProdLog.PublishException(ExceptionType.exception, ex, "IsPresentationProtected");
			}
			return ret;
		}

		/// <summary>
		/// Calls Edit on the active protected-view window to switch it into editing, and returns
		/// true only if that call succeeds. A failing Edit is swallowed per window and the loop
		/// moves on. Only a window reporting Active can set the flag, and inactive windows are left
		/// untouched.
		/// </summary>
		internal static bool EnableSaving(PowerPoint.Application pptApp)
		{
			bool bFlag = false;

			try
			{
				foreach (ProtectedViewWindow ptvWindow in pptApp.ProtectedViewWindows)
				{
					bool subFlag = false;
					try
					{
						if (ptvWindow.Active == MsoTriState.msoTrue)
						{
							ptvWindow.Edit("");
							bFlag = true;
							subFlag = true;
						}
					}
					catch
					{
					}

					if (subFlag)
					{
						break;
					}
				}
			}
			catch (COMException coExcp)
			{
				if (coExcp.ErrorCode != RPC_E_SERVERCALL_RETRYLATER)
				{
					WProdLog.PublishException(ExceptionType.exception, coExcp, "EnableSaving");
				}
			}
			return bFlag;
		}

		/// <summary>
		/// Returns true only when the active window's selection is shapes or text, matching the
		/// shape and text branches of InsertHyperLink; every other case, including a missing
		/// window, returns false. Errors are logged and, when showUI is set, shown in an error box
		/// inside a theming scope. The busy-server COM error is ignored.
		/// </summary>
		internal static bool CanInsertLink(PowerPoint.Application pptApp, bool showUI)
		{
			bool bRet = false;

			try
			{
				Selection select = pptApp?.ActiveWindow?.Selection;
				if ((select != null && select.Type == PpSelectionType.ppSelectionShapes) || (select != null && select.Type == PpSelectionType.ppSelectionText))
				{
					return true;
				}
			}
			catch (COMException coExcp)
			{
				if (coExcp.ErrorCode != RPC_E_SERVERCALL_RETRYLATER)
				{
					WProdLog.PublishException(ExceptionType.exception, coExcp, "CanInsertLink");

					//we must show dialog use Com.daldaTia.iwObjects.UI.EnableThemingInScope wrap the MessageBox to apply XP style to its buttons.
					if (showUI)
					{
						using (new EnableThemingInScope(true))
						{
							global::daldaTia.iwObjects.iwErrorBox.Show(coExcp.Message, coExcp, "PowerPointlO15Patcher::CanInsertLink");
						}
					}
				}
			}
			catch (Exception ex)
			{
				WProdLog.PublishException(ExceptionType.exception, ex, "CanInsertLink");

				//we must show dialog use Com.daldaTia.iwObjects.UI.EnableThemingInScope wrap the MessageBox to apply XP style to its buttons.
				if (showUI)
				{
					using (new EnableThemingInScope(true))
					{
						global::daldaTia.iwObjects.iwErrorBox.Show(ex.Message, ex, "PowerPointlO15Patcher::CanInsertLink");
					}
				}
			}

			return bRet;
		}
		
		/// <summary>
		/// Tries three ways to find the working presentation. An active protected-view window is
		/// checked first. Otherwise ActivePresentation is read, but only while at least one
		/// presentation and one document window exist. Returns null when nothing is found.
		/// </summary>
		internal static object GetActivePresentation(PowerPoint._Application pptApp)
		{
			try
			{
				ProtectedViewWindows protectedViewWindow = pptApp?.ProtectedViewWindows;

				//1.if any Presentation is active in an protected view
				if (protectedViewWindow != null && protectedViewWindow.Count > 0)
				{
					foreach (ProtectedViewWindow ptvWindow in protectedViewWindow)
					{
						if (ptvWindow.Active == MsoTriState.msoTrue)
						{
							return ptvWindow.Presentation;
						}
					}
				}

				//2.otherwise, any Presentation is active in the window
				Presentations presentations = pptApp?.Presentations;
				if (presentations != null && presentations.Count > 0)
				{
					DocumentWindows documentWindows = pptApp?.Windows;
					if (documentWindows != null && documentWindows.Count > 0)

					{

						return pptApp.ActivePresentation;

					}

				}


			}
			catch (COMException coExcp)
			{
				if (coExcp.ErrorCode != RPC_E_SERVERCALL_RETRYLATER)
				{
					WProdLog.PublishException(ExceptionType.exception, coExcp, "GetActivePresentation");
				}				
			}
			catch (Exception ex)
			{

				WProdLog.PublishException(ExceptionType.warning, ex, "GetActivePresentation");

			}

			//3.If another Presentation is open (as "Read Only" or in "Protected Mode"), 
			//  the call to PowerPoint.4ppApp.ActivePresentation presentation returns the previously 
			//  active Presentation.
			//  So, also using the below code to get first Presentation of Presentations collection.
			try
			{
				// This condition matches the one guarding ActivePresentation above, so this
				// fallback gives a result only when the first try block threw before returning. It
				// takes the item at index Count, the last item in the 1-based Presentations
				// collection. With a null pptApp, the null-conditional chain makes the comparison
				// false.
				if (pptApp?.Presentations?.Count > 0 && pptApp?.Windows.Count > 0)
				{
					var pptPresentation = pptApp.Presentations[pptApp.Presentations.Count];
					// Reading Name forces a call on the COM object. A presentation that can no
					// longer be used therefore throws here, inside this try, instead of later in
					// the caller.
					_ = pptPresentation?.Name;
					return pptPresentation;
				}
			}
			catch (COMException coExcp)
			{
				if (coExcp.ErrorCode != RPC_E_SERVERCALL_RETRYLATER)
				{
					WProdLog.PublishException(ExceptionType.exception, coExcp, "GetActivePresentation2");
				}				
			}
			catch (Exception ex)
			{
				WProdLog.PublishException(ExceptionType.exception, ex, "GetActivePresentation from collection");
			}

			
			Log.Debug("Found no active presentation.");

			return null;
		}

		/// <summary>
		/// Chains GetActivePresentation into GetPresentationSavedFormat. It returns -1 when no
		/// ordinary presentation is open, and ppSaveAsDefault when none is active or the active one
		/// has never been saved.
		/// </summary>
		internal static int GetActivePresentationFileFormat(PowerPoint.Application pptApp)
		{
			return GetPresentationSavedFormat(pptApp, GetActivePresentation(pptApp));
		}

		

		/// <summary>
		/// The out parameters are reset first, so every exit leaves them defined. fileObject
		/// receives whatever GetActivePresentation returned, even an object that is not a
		/// _Presentation, in which case an empty name comes back. isReadOnly mirrors the ReadOnly
		/// flag. Only COM exceptions are caught.
		/// </summary>
		internal static string GetActivePresentationFullName(PowerPoint.Application pptApp, out bool isReadOnly, out object fileObject)
		{
			fileObject = null;
			isReadOnly = false;

			try
			{
				if (GetPresentationCount(pptApp, true, false, string.Empty) > 0)
				{
					fileObject = GetActivePresentation(pptApp);
					if (fileObject != null)
					{
						_Presentation oPresentation = fileObject as _Presentation;
						if (oPresentation != null)
						{
							isReadOnly = (oPresentation.ReadOnly == MsoTriState.msoTrue);
							return oPresentation.FullName;
						}
					}
				}
			}
			catch (COMException coExcp)
			{
				if (coExcp.ErrorCode != RPC_E_SERVERCALL_RETRYLATER)
				{
					WProdLog.PublishException(ExceptionType.exception, coExcp, "GetActivePresentationFullName");
				}				
			}

			return string.Empty;
		}

		/// <summary>
		/// Strips from the last dot onward, so "Deck.v2.pptx" gives "Deck.v2". A dot at position 0,
		/// as in ".pptx", is kept because the index must be greater than 0. A name with no dot is
		/// returned unchanged.
		/// </summary>
		internal static string GetActivePresentationNameWithoutExtension(PowerPoint.Application pptApp)
		{
			Presentation activePresentation = GetActivePresentation(pptApp) as Presentation;
			if (activePresentation != null)
			{
				string presentationName = activePresentation.Name;
				int index = presentationName.LastIndexOf(".");
				if (index > 0)
				{
					presentationName = presentationName.Substring(0, index);
				}
				return presentationName;
			}

			return string.Empty;
		}

		/// <summary>
		/// Casts the Save As list position to EnumPpSaveTypes and maps it to a PpSaveAsFileType,
		/// returned as an int for PowerPoint's SaveAs. Any value no case handles, including a
		/// negative one, falls back to the OpenXML presentation format the variable starts with.
		/// </summary>
		internal static int GetFileSaveFormat(PowerPoint.Application pptApp, int lIndex, string fileType)
		{
			PpSaveAsFileType retType = PpSaveAsFileType.ppSaveAsOpenXMLPresentation;

			switch ((EnumPpSaveTypes)lIndex)
			{
				// After ppSaveAsPresentation case
				case EnumPpSaveTypes.POWERPOINT2007FORMATINDEX_PPTX:
					retType = PpSaveAsFileType.ppSaveAsOpenXMLPresentation;
					break;
				case EnumPpSaveTypes.POWERPOINT2007FORMATINDEX_PPTM:
					retType = PpSaveAsFileType.ppSaveAsOpenXMLPresentationMacroEnabled;
					break;
				case EnumPpSaveTypes.POWERPOINT2007FORMATINDEX_972003PPT:
					retType = PpSaveAsFileType.ppSaveAsPresentation;
					break;
				case EnumPpSaveTypes.POWERPOINT2016FORMATINDEX_PDF:
					retType = PpSaveAsFileType.ppSaveAsPDF;
					break;
				case EnumPpSaveTypes.POWERPOINT2016FORMATINDEX_XPS:
					retType = PpSaveAsFileType.ppSaveAsXPS;
					break;
				case EnumPpSaveTypes.POWERPOINT2007FORMATINDEX_POTX:
					retType = PpSaveAsFileType.ppSaveAsOpenXMLTemplate;
					break;
				case EnumPpSaveTypes.POWERPOINT2007FORMATINDEX_POTM:
					retType = PpSaveAsFileType.ppSaveAsOpenXMLTemplateMacroEnabled;
					break;
				case EnumPpSaveTypes.POWERPOINT2007FORMATINDEX_972003POT:
					retType = PpSaveAsFileType.ppSaveAsTemplate;
					break;

				// After ppSaveAsThemeX case
				case EnumPpSaveTypes.POWERPOINT2016FORMATINDEX_THMX:
					retType = PpSaveAsFileType.ppSaveAsOpenXMLTheme;
					break;

				case EnumPpSaveTypes.POWERPOINT2007FORMATINDEX_PPSX:
					retType = PpSaveAsFileType.ppSaveAsOpenXMLShow;
					break;
				case EnumPpSaveTypes.POWERPOINT2007FORMATINDEX_PPSM:
					retType = PpSaveAsFileType.ppSaveAsOpenXMLShowMacroEnabled;
					break;
				case EnumPpSaveTypes.POWERPOINT2007FORMATINDEX_972003SHOW:
					retType = PpSaveAsFileType.ppSaveAsShow;
					break;
				case EnumPpSaveTypes.POWERPOINT2007FORMATINDEX_PPAM:
					retType = PpSaveAsFileType.ppSaveAsOpenXMLAddin;
					break;
				case EnumPpSaveTypes.POWERPOINT2007FORMATINDEX_PPA:
					retType = PpSaveAsFileType.ppSaveAsAddIn;
					break;
				case EnumPpSaveTypes.POWERPOINT2007FORMATINDEX_XML:
					retType = PpSaveAsFileType.ppSaveAsXMLPresentation;
					break;
				case EnumPpSaveTypes.POWERPOINT2007FORMATINDEX_MP4:
					retType = PpSaveAsFileType.ppSaveAsMP4;
					break;
				case EnumPpSaveTypes.POWERPOINT2007FORMATINDEX_WMV:
					retType = PpSaveAsFileType.ppSaveAsWMV;
					break;
				case EnumPpSaveTypes.POWERPOINT2007FORMATINDEX_STRICTOPENXML_PPTX:
					retType = PpSaveAsFileType.ppSaveAsStrictOpenXMLPresentation;
					break;
				default:
					retType = PpSaveAsFileType.ppSaveAsOpenXMLPresentation;
					break;
			}
			return (int)retType;
		}

		/// <summary>
		/// Builds an extension array, without leading dots, indexed like the Save As list. With
		/// b4Save it has 18 slots in the same order as the "label@index" entries from
		/// GetPresentationSaveAsTypes: slot 3 is pdf, slot 10 is ppsm, and slot 17 repeats pptx for
		/// the strict OpenXML entry. Without b4Save it has 17 slots, and slots 4, 15 and 16 hold
		/// odp, rtf and wpd.
		/// </summary>
		internal static string[] GetPowerPointExtensions(bool b4Save)
		{
			string[] arrTypes = (b4Save ? new string[NUMBER_OF_POWERPOINT_FORMATS - 10] : new string[NUMBER_OF_POWERPOINT_FORMATS - 11]);


			arrTypes[0] = PPT_EXTENSION_PPTX;                             // Params (IDX_POWERPOINT2007FORMATINDEX_PPTX)
			arrTypes[1] = PPT_EXTENSION_PPTM;								// Params (IDX_POWERPOINT2007FORMATINDEX_PPTM)
			arrTypes[2] = PPT_EXTENSION_PRESENTATION;						// Params (IDX_POWERPOINT2000FORMATINDEX_PRESENTATION)
			if (b4Save)
			{
				arrTypes[3] = PPT_EXTENSION_PDF;							// Params (IDX_POWERPOINT2016FORMATINDEX_PDF)
				arrTypes[4] = PPT_EXTENSION_XPS;							// Params (IDX_POWERPOINT2016FORMATINDEX_XPS)
			}
			else
			{
				arrTypes[4] = PPT_EXTENSION_OPENDOC_PP;						// Params (IDX_POWERPOINT2007FORMATINDEX_OPENDOC)
			}
			arrTypes[5] = PPT_EXTENSION_POTX;								// Params (IDX_POWERPOINT2007FORMATINDEX_POTX)
			arrTypes[6] = PPT_EXTENSION_POTM;								// Params (IDX_POWERPOINT2007FORMATINDEX_POTM)
			arrTypes[7] = PPT_EXTENSION_TEMPLATE;							// Params (IDX_POWERPOINT2000FORMATINDEX_TEMPLATE)
			arrTypes[8] = PPT_EXTENSION_THEME;								// Params (IDX_POWERPOINT2016FORMATINDEX_THMX)
			arrTypes[9] = PPT_EXTENSION_PPSX;								// Params (IDX_POWERPOINT2007FORMATINDEX_PPSX)
			// The MHTML and HTML constants serve here only as the numbers 10 and 11; the values
			// stored in those slots are the ppsm and pps extensions.
			arrTypes[POWERPOINT2007FORMATINDEX_MHTML] = PPT_EXTENSION_PPSM;	// Params (IDX_POWERPOINT2007FORMATINDEX_PPSM)
			arrTypes[POWERPOINT2007FORMATINDEX_HTML] = PPT_EXTENSION_SHOW;	// Params (IDX_POWERPOINT2007FORMATINDEX_PPS)
			arrTypes[12] = PPT_EXTENSION_ADD_IN;							// Params (IDX_POWERPOINT2007FORMATINDEX_PPAM)
			arrTypes[13] = PPT_EXTENSION_2003ADD_IN;						// Params (IDX_POWERPOINT2007FORMATINDEX_PPA)
			arrTypes[14] = PPT_EXTENSION_XML;								// Params (IDX_POWERPOINT2007FORMATINDEX_XML)
			if (b4Save)
			{
				arrTypes[15] = PPT_EXTENSION_MP4;							// Params (IDX_POWERPOINT2007FORMATINDEX_MP4)
				arrTypes[16] = PPT_EXTENSION_WMV;							// Params (IDX_POWERPOINT2007FORMATINDEX_WMV)
				arrTypes[17] = PPT_EXTENSION_PPTX;							// Params (IDX_POWERPOINT2007FORMATINDEX_STRICTOPENXML_PPTX)
			}
			else
			{
				arrTypes[15] = PPT_EXTENSION_RTF;
				arrTypes[16] = PPT_EXTENSION_WPD;
			}

			return arrTypes;
		}


		/// <summary>
		/// Looks a file up by full name, case-insensitively, first among ordinary presentations and
		/// then among protected-view windows. A null or empty name returns string.Empty instead of
		/// a presentation, which callers that cast with "as Presentation" treat as not found. No
		/// match gives null. COM exceptions propagate; GetOfficeObjectByFileNameTryCatch turns them
		/// into a logged null.
		/// </summary>
		internal static object GetOfficeObjectByFileName(PowerPoint.Application pptApp, string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
			{
				return string.Empty;
			}

			foreach (Presentation pt in pptApp.Presentations)
			{
				if (string.Compare(GetPresentationFullName(pptApp, pt), fileName, true) == 0)
				{
					return pt;
				}
			}

			foreach (ProtectedViewWindow ptvWindow in pptApp.ProtectedViewWindows)
			{
				if (string.Compare(GetPresentationFullName(pptApp, ptvWindow.Presentation), fileName, true) == 0)
				{
					Log.Debug(string.Format("fileName : {0}, return : valid object", fileName));
					Log.TraceExit();
					return ptvWindow.Presentation;
				}
			}

			return null;
		}

		/// <summary>
		/// Runs the same lookup but logs any exception together with the file name and returns
		/// null. IsOpenXMLFormat can then treat a failed lookup like a missing file.
		/// </summary>
		private static object GetOfficeObjectByFileNameTryCatch(PowerPoint.Application pptApp, string fileName)
		{
			try
			{
				return GetOfficeObjectByFileName(pptApp, fileName);
			}
			catch (Exception ex)
			{
				WProdLog.PublishException(ExceptionType.exception, ex, "GetOfficeObjectByFileNameTryCatch : " + fileName);
			}

			return null;
		}

		/// <summary>
		/// Returns oFile's FullName only when at least one presentation or protected-view file is
		/// open and oFile is a Presentation. Otherwise, and on any exception, it returns an empty
		/// string. The open-count check runs on every call, so loops that compare names call
		/// GetPresentationCount once per item.
		/// </summary>
		internal static string GetPresentationFullName(PowerPoint.Application pptApp, object oFile)
		{
			Log.TraceEnter();
			string bRet = string.Empty;

			try
			{
				if (GetPresentationCount(pptApp, true, false, string.Empty) > 0)
				{
					Presentation oDocument = oFile as Presentation;
					if (oDocument != null)
					{
						bRet = oDocument.FullName;
					}
				}
			}
			catch (COMException coExcp)
			{
				if (coExcp.ErrorCode != RPC_E_SERVERCALL_RETRYLATER)
				{
					WProdLog.PublishException(ExceptionType.exception, coExcp, "GetPresentationFullName");
				}				
			}
			catch (Exception ex)
			{
				WProdLog.PublishException(ExceptionType.exception, ex, string.Empty);
			}

			Log.TraceExit(string.Format("return : {0}", bRet));

			return bRet;
		}

		/// <summary>
		/// Returns null for a null application or an empty name. Protected-view windows are
		/// searched first and ordinary presentations second; the second loop overwrites retDocument
		/// on a match, so an ordinary presentation with the same name wins. Names compare
		/// case-insensitively. An exception returns whatever had been found by then.
		/// </summary>
		internal static Presentation GetPresentationByName(PowerPoint.Application pptApp, string fileName)
		{


			if (pptApp == null || string.IsNullOrEmpty(fileName))
			{
				return null;
			}

			Presentation retDocument = null;
			try
			{
				if (GetPresentationCount(pptApp, true, false, string.Empty) > 0)
				{
					Log.TraceEnter(string.Format("File name: {0}", fileName));

					foreach (ProtectedViewWindow ptvWindow in pptApp.ProtectedViewWindows)
					{
						if (string.Compare(GetPresentationFullName(pptApp, ptvWindow.Presentation), fileName, true) == 0)
						{
							retDocument = ptvWindow.Presentation;
							Log.TraceExit(string.Format("fileName : {0}, return : valid object", fileName));
							break;
						}
					}

					foreach (Presentation pt in pptApp.Presentations)
					{
						if (pt != null && string.Compare(GetPresentationFullName(pptApp, pt), fileName, true) == 0)
						{
							retDocument = pt;
							break;
						}
					}
				}
			}
			catch (Exception ex)
			{
				WProdLog.PublishException(ExceptionType.exception, ex, "GetPresentationByName");
			}

			return retDocument;
		}

		#endregion

		#region Save WorkOffice Methods

		/// <summary>
		/// Exports to PDF or XPS through ExportAsFixedFormat2, passing every field of the parameter
		/// object. A null presentation, null params or null OutputFileName throws inside the try
		/// and lands in the general catch, where it is logged, shown in an error box, and the
		/// method returns false. Errors are always shown; no flag suppresses the UI.
		/// </summary>
		internal static bool ConvertDocumentWithParams(object documentToSave, IExportAsFixedFormatPowerPointParams exportAsFixedFormatPptParams)
		{
			Log.TraceEnter();
			bool ret = false;

			try
			{
				Presentation presentation = documentToSave as Presentation;
				if (presentation == null || exportAsFixedFormatPptParams == null)
				{
					throw new ArgumentNullException();
				}

				if (exportAsFixedFormatPptParams.OutputFileName == null)
				{
					throw new ArgumentOutOfRangeException("OutputFileName");
				}

				string outputFileExt = Path.GetExtension(exportAsFixedFormatPptParams.OutputFileName?.ToString());
				if (!string.IsNullOrEmpty(outputFileExt))
				{
					outputFileExt = outputFileExt.TrimStart(new char[] { '.' });
				}

				// The output extension decides the format: "report.XPS" with ExportFormat set to
				// PDF is switched to XPS. This writes into the caller's parameter object, so the
				// change is still visible after the call. Any other extension keeps the requested
				// format.
				if (string.Compare(outputFileExt, PPT_EXTENSION_XPS, true) == 0 && exportAsFixedFormatPptParams.ExportFormat != PpFixedFormatType.ppFixedFormatTypeXPS)
				{
					exportAsFixedFormatPptParams.ExportFormat = PpFixedFormatType.ppFixedFormatTypeXPS;
				}
				else if (string.Compare(outputFileExt, PPT_EXTENSION_PDF, true) == 0 && exportAsFixedFormatPptParams.ExportFormat != PpFixedFormatType.ppFixedFormatTypePDF)
				{
					exportAsFixedFormatPptParams.ExportFormat = PpFixedFormatType.ppFixedFormatTypePDF;
				}

				presentation.ExportAsFixedFormat2(
									exportAsFixedFormatPptParams.OutputFileName?.ToString(),    // filename
									exportAsFixedFormatPptParams.ExportFormat,  // ExportFormat : PDF,XPS
									exportAsFixedFormatPptParams.Intent,        // intent = ppFixedFormatIntentPrint
									exportAsFixedFormatPptParams.FrameSlides,   // = False ret : UI
									exportAsFixedFormatPptParams.HandoutOrder,  // HandoutOrder= PpHandoutOrder
									exportAsFixedFormatPptParams.OutputType,    // OutputType
									exportAsFixedFormatPptParams.PrintHiddenSlides,                        // = False  ret : UI
									exportAsFixedFormatPptParams.Range,            //PrintRange
									exportAsFixedFormatPptParams.RangeType,          // RangeType ret : UI
									exportAsFixedFormatPptParams.SlideShowName,                      // SlideShowName
									exportAsFixedFormatPptParams.IncludeDocProperties,                       // IncludeDocProperties = True 
									exportAsFixedFormatPptParams.KeepIRM,                       // KeepIRM = True
									exportAsFixedFormatPptParams.DocStructureTags,                       // UseDocStructureTags = True
									exportAsFixedFormatPptParams.BitmapMissingFonts,                       // BitmapMissingFonts = True
									exportAsFixedFormatPptParams.UseISO19005_1,                       // UseISO19005_1 = False
									exportAsFixedFormatPptParams.IncludeMarkup,                        // IncludeMarkup for Xps format only
									Type.Missing);

				ret = true;
			}
			catch (COMException coExp)
			{
				WProdLog.PublishException(ExceptionType.error, coExp, "ConvertDocumentWithParams");

				using (new EnableThemingInScope(true))
				{
					global::daldaTia.iwObjects.iwErrorBox.Show(coExp.Message, coExp, "PowerPointlO15Patcher::ConvertDocumentWithParams");
				}
			}
			catch (Exception ex)
			{
				WProdLog.PublishException(ExceptionType.error, ex, "ConvertDocumentWithParams");

				using (new EnableThemingInScope(true))
				{
					global::daldaTia.iwObjects.iwErrorBox.Show(ex, "PowerPointlO15Patcher::ConvertDocumentWithParams");
				}
			}

			Log.TraceExit();
			return ret;
		}

		#endregion

		#region Save WorkOffice Methods

		/// <summary>
		/// Fills saveAllAsTypes with 18 strings of the form "label@index", where index 0 to 17
		/// matches the slot in the extensions array returned through the ref parameter.
		/// bEnableSaveAsType is always set true. The preselected index is computed only when
		/// lSaveAsTypesIndex is 0 or negative; a positive value from the caller is kept.
		/// </summary>
		internal static ArrayList GetPresentationSaveAsTypes(PowerPoint.Application pptApp, string FileFullName, bool byExtension, ref string[] extensions,
												 ref int lSaveAsTypesIndex, ref bool bEnableSaveAsType)
		{
			bEnableSaveAsType = true;

			ArrayList saveAllAsTypes = new ArrayList();

			// Get Extensions
			extensions = GetPowerPointExtensions(true);

			// Get the Save As types of PowerPoint Application.
			saveAllAsTypes.Add(string.Format("{0}@{1}", iwProperties.LocalizableResources.PP_PRESENTATION_12, POWERPOINTXPSAVEFORMATINDEX_PRESENTATION));
			saveAllAsTypes.Add(string.Format("{0}@{1}", iwProperties.LocalizableResources.PP_MACRO_PRESENTATION_12, POWERPOINTXPSAVEFORMATINDEX_WEB_ARCHIVE));
			saveAllAsTypes.Add(string.Format("{0}@{1}", iwProperties.LocalizableResources.PP_PRESENTATION_97, POWERPOINTXPSAVEFORMATINDEX_POWER_POINT_7));
			saveAllAsTypes.Add(string.Format("{0}@{1}", iwProperties.LocalizableResources.SAVE_AS_PDF, POWERPOINTXPSAVEFORMATINDEX_PRESENTATION_97_2002));
			saveAllAsTypes.Add(string.Format("{0}@{1}", iwProperties.LocalizableResources.SAVE_AS_XPS, POWERPOINTXPSAVEFORMATINDEX_PRES_FOR_REVIEW));
			saveAllAsTypes.Add(string.Format("{0}@{1}", iwProperties.LocalizableResources.PP_TEMPLATE_12, POWERPOINTXPSAVEFORMATINDEX_TEMPLATE));
			saveAllAsTypes.Add(string.Format("{0}@{1}", iwProperties.LocalizableResources.PP_MACRO_TEMPLATE_12, POWERPOINTXPSAVEFORMATINDEX_SHOW));
			saveAllAsTypes.Add(string.Format("{0}@{1}", iwProperties.LocalizableResources.PP_TEMPLATE_97, 7));
			saveAllAsTypes.Add(string.Format("{0}@{1}", iwProperties.LocalizableResources.PP_OFFICE_THEME, 8));
			saveAllAsTypes.Add(string.Format("{0}@{1}", iwProperties.LocalizableResources.PP_SHOW_12, 9));
			saveAllAsTypes.Add(string.Format("{0}@{1}", iwProperties.LocalizableResources.PP_MACRO_SHOW_12, POWERPOINT2007FORMATINDEX_MHTML));
			saveAllAsTypes.Add(string.Format("{0}@{1}", iwProperties.LocalizableResources.PP_SHOW_97, POWERPOINT2007FORMATINDEX_HTML));
			saveAllAsTypes.Add(string.Format("{0}@{1}", iwProperties.LocalizableResources.PP_ADDIN_12, 12));
			saveAllAsTypes.Add(string.Format("{0}@{1}", iwProperties.LocalizableResources.PP_ADDIN, 13));
			saveAllAsTypes.Add(string.Format("{0}@{1}", iwProperties.LocalizableResources.PP_XML_12, 14));
			saveAllAsTypes.Add(string.Format("{0}@{1}", iwProperties.LocalizableResources.PP_MPEG, 15));
			saveAllAsTypes.Add(string.Format("{0}@{1}", iwProperties.LocalizableResources.PP_WMV, 16));
			saveAllAsTypes.Add(string.Format("{0}@{1}", iwProperties.LocalizableResources.PP_STRICT_OPENXML, 17));

			// The default starts as the registry's default extension. It is replaced by the
			// extension of FileFullName, or, when that name has none, by the extension in the
			// matching presentation's Name. Example: "talk.ppsm" yields "ppsm" and index 10. An
			// unknown extension, or pptx, selects index 0, so the strict OpenXML entry (17) is
			// never preselected from an extension.
			if (lSaveAsTypesIndex <= 0)
			{
				Presentation presentation = null;

				// Get default save format
				String strFormatExt = GetDefaultPowerPointSaveFormatExtension(pptApp);

				try
				{
					presentation = GetActivePresentation(pptApp) as Presentation;
				}
				catch { }

                // When the active presentation is not the file named by FileFullName, the 1-based
                // collection is scanned for a presentation with that full name. The Name fallback
                // below then reads the intended file; without a match, the active presentation
                // stays in use.
                if (presentation != null && (pptApp.Presentations.Count > 0 && (!string.IsNullOrWhiteSpace(FileFullName)) && (string.Compare(presentation.FullName, FileFullName, true) != 0)))

                {
					for (int i = 1; i <= pptApp.Presentations.Count; ++i)
					{
						object Index = i;
						if (string.Compare(pptApp.Presentations[Index].FullName, FileFullName, true) == 0)
						{
							presentation = pptApp.Presentations[Index];
							break;
						}
					}
				}

				// The non-short-circuit | lets this block run when FileFullName is empty but
				// byExtension is set. Path.GetExtension then returns an empty or null value, and
				// the presentation's Name is used instead. With no presentations open, that
				// fallback is an empty string, so the registry default stands.
				if (!string.IsNullOrEmpty(FileFullName) | byExtension)
				{
					// Get extension of current file

					string visioFileExtension = Path.GetExtension(FileFullName);
					if (!string.IsNullOrEmpty(visioFileExtension))
					{
						strFormatExt = visioFileExtension.TrimStart(new char[] { '.' });
					}
					else
					{
						string strFileName = (pptApp.Presentations.Count <= 0) ? "" : (presentation != null ? presentation.Name : null);
						if (strFileName != null && strFileName.LastIndexOf(".") > 0)
						{
							strFormatExt = strFileName.Substring(strFileName.LastIndexOf(".") + 1);
						}
					}
				}

				// Set default selected index
				if (string.Compare(strFormatExt, PPT_EXTENSION_PPTX, true) == 0)
					lSaveAsTypesIndex = POWERPOINTXPSAVEFORMATINDEX_PRESENTATION;
				else if (string.Compare(strFormatExt, PPT_EXTENSION_PPTM, true) == 0)
					lSaveAsTypesIndex = POWERPOINTXPSAVEFORMATINDEX_WEB_ARCHIVE;
				else if (string.Compare(strFormatExt, PPT_EXTENSION_PRESENTATION, true) == 0)
					lSaveAsTypesIndex = POWERPOINTXPSAVEFORMATINDEX_POWER_POINT_7;
				else if (string.Compare(strFormatExt, PPT_EXTENSION_PDF, true) == 0)
					lSaveAsTypesIndex = POWERPOINTXPSAVEFORMATINDEX_PRESENTATION_97_2002;
				else if (string.Compare(strFormatExt, PPT_EXTENSION_XPS, true) == 0)
					lSaveAsTypesIndex = POWERPOINTXPSAVEFORMATINDEX_PRES_FOR_REVIEW;
				else if (string.Compare(strFormatExt, PPT_EXTENSION_POTX, true) == 0)
					lSaveAsTypesIndex = POWERPOINTXPSAVEFORMATINDEX_TEMPLATE;
				else if (string.Compare(strFormatExt, PPT_EXTENSION_POTM, true) == 0)
					lSaveAsTypesIndex = POWERPOINTXPSAVEFORMATINDEX_SHOW;
				else if (string.Compare(strFormatExt, PPT_EXTENSION_TEMPLATE, true) == 0)
					lSaveAsTypesIndex = 7;
				else if (string.Compare(strFormatExt, PPT_EXTENSION_THEME, true) == 0)
					lSaveAsTypesIndex = 8;
				else if (string.Compare(strFormatExt, PPT_EXTENSION_PPSX, true) == 0)
					lSaveAsTypesIndex = 9;
				else if (string.Compare(strFormatExt, PPT_EXTENSION_PPSM, true) == 0)
					lSaveAsTypesIndex = POWERPOINT2007FORMATINDEX_MHTML;
				else if (string.Compare(strFormatExt, PPT_EXTENSION_SHOW, true) == 0)
					lSaveAsTypesIndex = POWERPOINT2007FORMATINDEX_HTML;
				else if (string.Compare(strFormatExt, PPT_EXTENSION_ADD_IN, true) == 0)
					lSaveAsTypesIndex = 12;
				else if (string.Compare(strFormatExt, PPT_EXTENSION_2003ADD_IN, true) == 0)
					lSaveAsTypesIndex = 13;
				else if (string.Compare(strFormatExt, PPT_EXTENSION_XML, true) == 0)
					lSaveAsTypesIndex = 14;
				else if (string.Compare(strFormatExt, PPT_EXTENSION_MP4, true) == 0)
					lSaveAsTypesIndex = 15;
				else if (string.Compare(strFormatExt, PPT_EXTENSION_WMV, true) == 0)
					lSaveAsTypesIndex = 16;
				else
					lSaveAsTypesIndex = POWERPOINTXPSAVEFORMATINDEX_PRESENTATION;
			}

			return saveAllAsTypes;
		}

		/// <summary>
		/// Returns a new PowerPoint export options control bound to a fresh
		/// ExportPowerPointParameters object, so each caller gets its own parameter set.
		/// </summary>
		internal static IExportOptionsControl GetExportOptionsControl()
		{
			return new PowerPointExportOptionsCntrl(new ExportPowerPointParameters());
		}

		/// <summary>
		/// Returns -1 when no ordinary presentation is open, and ppSaveAsDefault as an int when
		/// oFile is not a Presentation or its Path is empty. Otherwise the file's extension, or the
		/// registry default if the name has none, becomes a Save As list position that is passed to
		/// GetFileSaveFormat. A ".potm" file gives position 6; unlisted extensions stay at position
		/// 0.
		/// </summary>
		internal static int GetPresentationSavedFormat(PowerPoint.Application pptApp, object oFile)
		{

			if (GetPresentationCount(pptApp, false, false, string.Empty) > 0)
			{
				Presentation oDocument = oFile as Presentation;
				if (oDocument != null && !string.IsNullOrEmpty(oDocument.Path))
				{
					int lIndex = POWERPOINTXPSAVEFORMATINDEX_PRESENTATION;

					String strFormatExt = GetDefaultPowerPointSaveFormatExtension(pptApp);
					String strFileFullName = GetPresentationFullName(pptApp, oFile);
					String strFileExt = Path.GetExtension(strFileFullName);

					if (!string.IsNullOrEmpty(strFileExt))
					{
						strFormatExt = strFileExt.TrimStart(new char[] { '.' });
					}

					if (!string.IsNullOrWhiteSpace(strFormatExt))
					{
						if (string.Compare(strFormatExt, PPT_EXTENSION_PPTX, true) == 0)
							lIndex = POWERPOINTXPSAVEFORMATINDEX_PRESENTATION;							// Params (IDX_POWERPOINT2007FORMATINDEX_PPTX)
						else if (string.Compare(strFormatExt, PPT_EXTENSION_PPTM, true) == 0)
							lIndex = POWERPOINTXPSAVEFORMATINDEX_WEB_ARCHIVE;							// Params (IDX_POWERPOINT2007FORMATINDEX_PPTM)
						else if (string.Compare(strFormatExt, PPT_EXTENSION_PRESENTATION, true) == 0)
							lIndex = POWERPOINTXPSAVEFORMATINDEX_POWER_POINT_7;					// Params (IDX_POWERPOINT2000FORMATINDEX_PRESENTATION)
						else if (string.Compare(strFormatExt, PPT_EXTENSION_PDF, true) == 0)
							lIndex = POWERPOINTXPSAVEFORMATINDEX_PRESENTATION_97_2002;				// Params (IDX_POWERPOINT2016FORMATINDEX_PDF)
						else if (string.Compare(strFormatExt, PPT_EXTENSION_XPS, true) == 0)
							lIndex = POWERPOINTXPSAVEFORMATINDEX_PRES_FOR_REVIEW;								// Params (IDX_POWERPOINT2016FORMATINDEX_XPS)
						else if (string.Compare(strFormatExt, PPT_EXTENSION_POTX, true) == 0)
							lIndex = POWERPOINTXPSAVEFORMATINDEX_TEMPLATE;							// Params (IDX_POWERPOINT2007FORMATINDEX_POTX)
						else if (string.Compare(strFormatExt, PPT_EXTENSION_POTM, true) == 0)
							lIndex = POWERPOINTXPSAVEFORMATINDEX_SHOW;							// Params (IDX_POWERPOINT2007FORMATINDEX_POTM)
						else if (string.Compare(strFormatExt, PPT_EXTENSION_TEMPLATE, true) == 0)
							lIndex = 7;					// Params (IDX_POWERPOINT2000FORMATINDEX_TEMPLATE)
						else if (string.Compare(strFormatExt, PPT_EXTENSION_THEME, true) == 0)
							lIndex = 8;				// Params (IDX_POWERPOINT2016FORMATINDEX_THMX)
						else if (string.Compare(strFormatExt, PPT_EXTENSION_PPSX, true) == 0)
							lIndex = 9;							// Params (IDX_POWERPOINT2007FORMATINDEX_PPSX)
						else if (string.Compare(strFormatExt, PPT_EXTENSION_PPSM, true) == 0)
							lIndex = POWERPOINT2007FORMATINDEX_MHTML;				// Params (IDX_POWERPOINT2007FORMATINDEX_PPSM)
						else if (string.Compare(strFormatExt, PPT_EXTENSION_SHOW, true) == 0)
							lIndex = POWERPOINT2007FORMATINDEX_HTML;				// Params (IDX_POWERPOINT2007FORMATINDEX_PPS)
						else if (string.Compare(strFormatExt, PPT_EXTENSION_ADD_IN, true) == 0)
							lIndex = 12;							// Params (IDX_POWERPOINT2007FORMATINDEX_PPAM)
						else if (string.Compare(strFormatExt, PPT_EXTENSION_2003ADD_IN, true) == 0)
							lIndex = 13;							// Params (IDX_POWERPOINT2007FORMATINDEX_PPA)
						else if (string.Compare(strFormatExt, PPT_EXTENSION_XML, true) == 0)
							lIndex = 14;							// Params (IDX_POWERPOINT2007FORMATINDEX_XML)
						else if (string.Compare(strFormatExt, PPT_EXTENSION_MP4, true) == 0)
							lIndex = 15;							// Params (IDX_POWERPOINT2007FORMATINDEX_MP4)
						else if (string.Compare(strFormatExt, PPT_EXTENSION_WMV, true) == 0)
							lIndex = 16;							// Params (IDX_POWERPOINT2007FORMATINDEX_WMV)
					}

					return GetFileSaveFormat(pptApp, lIndex, string.Empty);
				}

				return (int)Convert.ChangeType(PpSaveAsFileType.ppSaveAsDefault, typeof(int));
			}

			return -1;
		}

		/// <summary>
		/// True only when at least one ordinary presentation is open and GetActivePresentation
		/// returns the same object reference as objDocument. The comparison is by reference, not by
		/// name.
		/// </summary>
		internal static bool IsActivePresentation(PowerPoint.Application pptApp, object objDocument)
		{
			if (pptApp.Presentations.Count > 0)
			{
				Presentation presentation = objDocument as Presentation;
				if (presentation != null)
				{
					if ((GetActivePresentation(pptApp) as Presentation) == presentation)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns true when no protected-view window is active. Otherwise the user must be
		/// prompted (promptEnableEditing), answer OK, and EnableSaving must succeed. Declining, not
		/// prompting, or a failed Edit all give false. The msgNoDocumentOpened text is what the
		/// OK/Cancel box shows.
		/// </summary>
		internal static bool IsAllowedinProtectedView(PowerPoint.Application pptApp, string msgNoDocumentOpened, bool promptEnableEditing)
		{
			bool bRet = true;

			if (IsProtectedViewActivated(pptApp))
			{
				if (promptEnableEditing && iwMessageBox.Show(msgNoDocumentOpened, iwProperties.LocalizableResources._DALDATIA_NORMAL,
							 MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
				{
					if (!EnableSaving(pptApp))
					{
						bRet = false;
					}
				}
				else
				{
					bRet = false;
				}
			}

			return bRet;
		}

		/// <summary>
		/// Counts only ordinary presentations. It asks
		/// BaseOfficeAppPatcher.IsNewOrCheckedoutiManFile about each one, passing its full name,
		/// read-only state and saved state, and stops at the first true. Exceptions are logged as
		/// warnings and return the result found so far.
		/// </summary>
		internal static bool IsAnyCheckedoutdaldaTiaFiles(PowerPoint.Application pptApp)
		{
			Log.TraceEnter();
			bool bRet = false;

			try
			{
				if (GetPresentationCount(pptApp, false, false, "") > 0)
				{
					foreach (Presentation presentation in pptApp.Presentations)
					{
						if (BaseOfficeAppPatcher.IsNewOrCheckedoutiManFile(GetPresentationFullName(pptApp, presentation),
								  (presentation.ReadOnly == MsoTriState.msoTrue),
								  (presentation.Saved == MsoTriState.msoTrue)))
						{
							bRet = true;
							break;
						}
					}
				}
			}
			catch (Exception ex)
			{
				WProdLog.PublishException(ExceptionType.warning, ex, "IsAnydaldaTiaFiles");
			}

			Log.TraceExit(string.Format("return : {0}", bRet));

			return bRet;
		}

		/// <summary>
		/// Returns false for anything that is not a Presentation, so a null argument is not an
		/// error.
		/// </summary>
		internal static bool IsPresentationReadOnly(object objDocument)
		{
			Presentation presentation = objDocument as Presentation;
			return (presentation != null && presentation.ReadOnly == MsoTriState.msoTrue);
		}

		/// <summary>
		/// Protected-view windows are checked first with a case-insensitive name comparison.
		/// Ordinary presentations follow with an ordinal, case-sensitive comparison, so "deck.pptx"
		/// and "Deck.pptx" match only in the protected-view loop. Not found, or any exception,
		/// returns false.
		/// </summary>
		internal static bool IsPresentationReadOnly(PowerPoint.Application pptApp, string filePathToCheck)
		{
			try
			{

				Presentation subDocument = null;
				foreach (ProtectedViewWindow ptvWindow in pptApp.ProtectedViewWindows)
				{
					if (string.Compare(GetPresentationFullName(pptApp, ptvWindow.Presentation), filePathToCheck, true) == 0)
					{
						Log.Debug(string.Format("fileName : {0}, return : valid object", filePathToCheck));
						Log.TraceExit();
						return (ptvWindow.Presentation.ReadOnly == MsoTriState.msoTrue);
					}
				}

				// Walks Presentations by 1-based index; a null item ends the scan early.
				for (int i = 1; i <= pptApp.Presentations.Count; ++i)
				{
					object Index = i;
					subDocument = pptApp.Presentations[Index];
					if (subDocument == null)
					{
						break;
					}
					if (string.CompareOrdinal(GetPresentationFullName(pptApp, subDocument), filePathToCheck) == 0)
					{
						return (subDocument.ReadOnly == MsoTriState.msoTrue);
					}
				}
			}
			catch (COMException coExcp)
			{
				if (coExcp.ErrorCode != RPC_E_SERVERCALL_RETRYLATER)
				{
					WProdLog.PublishException(ExceptionType.exception, coExcp, "IsFileReadOnly");
				}				
			}
			catch (Exception ex)
			{
				WProdLog.PublishException(ExceptionType.warning, ex, "IsFileReadOnly");
			}

			return false;
		}

		/// <summary>
		/// Treats "no presentations open" and a null oFile as saved and returns true, so callers
		/// see nothing pending. A non-Presentation object or a COM error returns false.
		/// </summary>
		internal static bool IsFileSaved(PowerPoint.Application pptApp, object oFile)
		{
			try
			{
				if (pptApp.Presentations.Count == 0 || oFile == null)
					return true;

				Presentation presentation = oFile as Presentation;
				if (presentation != null)
				{
					return (presentation.Saved == MsoTriState.msoTrue);
				}
			}
			catch (COMException coExcp)
			{
				if (coExcp.ErrorCode != RPC_E_SERVERCALL_RETRYLATER)
				{
					WProdLog.PublishException(ExceptionType.exception, coExcp, "IsFileSaved");
				}				
			}
			return false;
		}

		/// <summary>
		/// In protected view, saving is allowed only if UI is set, the user answers OK, and
		/// EnableSaving succeeds; with UI false the result is false and nothing is shown. Outside
		/// protected view, any open presentation allows saving. With none open, a warning appears
		/// when UI is set.
		/// </summary>
		internal static bool IsSaveAllowed(PowerPoint.Application pptApp, bool UI)
		{
			Log.TraceEnter();
			bool bRet = false;
			// Protected View
			if (IsProtectedViewActivated(pptApp))
			{
				if (UI && iwMessageBox.Show(iwProperties.LocalizableResources.IDS_PROTECTEDVIEW_SAVE, iwProperties.LocalizableResources._DALDATIA_NORMAL,
						  MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
				{
					if (EnableSaving(pptApp))
					{
						bRet = true;
					}
				}
			}
			// No Open Document
			else if (pptApp.Presentations.Count > 0)
			{
				bRet = true;
			}
			else if (UI)
			{
				iwMessageBox.Show(string.Format(iwProperties.LocalizableResources.IDS_NO_ACTIVE_DOCUMENT_SAVE, iwProperties.LocalizableResources.IDS_PRESENTATION),
						  iwProperties.LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			Log.Debug(string.Format("return : {0}", bRet));
			Log.TraceExit();
			return bRet;
		}

		/// <summary>
		/// Reads the "Last save time" built-in property through dynamic and parses it with
		/// DateTime.TryParse. A failed parse writes DateTime.MinValue, which is also returned for a
		/// non-Presentation or any exception, because the catch is empty.
		/// </summary>
		internal static DateTime GetLastSaveTime(PowerPoint.Application pptApp, object oDocument)
		{
			DateTime dTime = DateTime.MinValue;

			Presentation selDoc = null;
			MsoTriState eSaveflag = MsoTriState.msoFalse;
			dynamic builtInProperties = null;

			try
			{
				selDoc = oDocument as Presentation;

				if (selDoc == null)
				{
					return dTime;
				}

				eSaveflag = selDoc.Saved;

				builtInProperties = selDoc.BuiltInDocumentProperties;
				if (builtInProperties != null)
				{
					var value = builtInProperties["Last save time"];
					DateTime.TryParse(value?.Value.ToString(), out dTime);
				}
			}
			catch { }
			finally
			{
				// The Saved flag captured before the property read is written back if it changed,
				// so reading the properties leaves the presentation's dirty state as it was. The
				// properties object is released afterwards.
				if (selDoc != null)
				{
					if (selDoc.Saved != eSaveflag)
					{
						selDoc.Saved = eSaveflag;
					}
				}

				ComUtil.ComRelease(builtInProperties);
			}

			return dTime;
		}

		/// <summary>
		/// Scans the COM add-ins for the one whose ProgId equals the string below, exactly and
		/// case-sensitively. It returns that add-in's Object, the object it exposes to other code,
		/// or null when no such add-in is listed.
		/// </summary>
		internal static object GetWrapCommandManager(PowerPoint.Application pptApp)
		{
			object ret = null;

			foreach (COMAddIn _iMAddin in pptApp.COMAddIns)
			{
				if (_iMAddin.ProgId == "daldaTia.PowerPointVstoAddIn.15")
				{
					ret = _iMAddin.Object;
					break;
				}
			}

			return ret;
		}

		/// <summary>
		/// Sets PowerPoint's window caption for fileName. While the application is invisible
		/// nothing changes and true is returned. The Saved flag is read before each caption change
		/// and restored afterwards, so retitling does not mark the presentation dirty.
		/// </summary>
		internal static bool UpdateWindowCaption(PowerPoint.Application pptApp, object objDocument,
				 string fileName, string caption, bool bClose)
		{
			if (pptApp == null)
			{
				throw new ArgumentNullException();
			}

			Presentation presentation = objDocument as Presentation;
			if (presentation == null)
			{
				presentation = GetActivePresentation(pptApp) as Presentation;
			}

			if (pptApp.Visible == MsoTriState.msoTrue)
			{
				// An active protected-view window ends the method with true whether or not its
				// file matches fileName. Only a match gets the caption followed by the
				// protected-view tag in brackets.
				foreach (ProtectedViewWindow ptvWindow in pptApp.ProtectedViewWindows)
				{
					if (ptvWindow.Active == MsoTriState.msoTrue)
					{
						if (!string.IsNullOrEmpty(fileName) && GetPresentationFullName(pptApp, ptvWindow.Presentation) == fileName)
						{
							MsoTriState tmpFlag = ptvWindow.Presentation.Saved;
							ptvWindow.Application.Caption = string.Format("{0} [{1}]", caption, iwProperties.LocalizableResources.IDS_PROTECTED_VIEW);
							if (tmpFlag != ptvWindow.Presentation.Saved)
							{
								ptvWindow.Presentation.Saved = tmpFlag;
							}
						}
						return true;
					}
				}

				if (pptApp.Presentations.Count > 0)
				{
					if (presentation == null)
					{
						presentation = GetPresentationByName(pptApp, fileName);
					}

					if (presentation == null)
					{
						return false;
					}

					// The caption is applied only when not closing, caption is non-empty, and the
					// presentation's full name equals fileName exactly (ordinal ==). Read-only
					// files get the read-only tag appended in brackets.
					if (!bClose && !string.IsNullOrEmpty(caption) && GetPresentationFullName(pptApp, presentation) == fileName)
					{
						MsoTriState tmpFlag = presentation.Saved;
						if (presentation.ReadOnly == MsoTriState.msoTrue)
						{
							pptApp.Caption = string.Format("{0} [{1}]", caption, iwProperties.LocalizableResources.IDS_READ_ONLY);
						}
						else
						{
							pptApp.Caption = caption;
						}
						if (tmpFlag != presentation.Saved)
						{
							presentation.Saved = tmpFlag;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Requires wsFile to exist on disk and an active presentation; otherwise a message is
		/// shown and false returned. Listeners to Fire_MergeDocuments can cancel through the ref
		/// flag, which returns false. For CompareWith, the file is merged into the active
		/// presentation unless it is the same file. Other operation values return true after the
		/// event without merging.
		/// </summary>
		internal static bool CompareMergePresentation(PowerPoint.Application pptApp, IWAddinCommandRaiseEventExtension raiseEventExtension,
					IWAddinFile wsFile, IWEnumAttemptFileOperation enumAttemptFileOperation)
		{
			if (wsFile == null)
			{
				return false;
			}

			if (!File.Exists(wsFile.FullName))
			{
				iwMessageBox.Show(string.Format(iwProperties.LocalizableResources.IDB_FILE_NOT_EXIST, wsFile.FullName),
							   iwProperties.LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return false;
			}

			Microsoft.Office.Interop.PowerPoint._Presentation activePresentation = GetActivePresentation(pptApp) as Presentation;
			if (activePresentation == null)
			{
				iwMessageBox.Show(string.Format(iwProperties.LocalizableResources.IDB_FILE_NOT_EXIST, wsFile.FullName),
					  iwProperties.LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return false;
			}

			bool bIsInMergeMode = activePresentation.InMergeMode;

			bool bRet = false;

			try
			{
				bool cancel = false;

				raiseEventExtension?.Fire_MergeDocuments(activePresentation, wsFile.FullName, (int)enumAttemptFileOperation, ref cancel);
				if (cancel == true)
				{
					return false;
				}

				if (enumAttemptFileOperation == IWEnumAttemptFileOperation.iwsrtid_CompareWith)
				{
					string strFileName = GetPresentationFullName(pptApp, activePresentation);
					if (!string.IsNullOrEmpty(strFileName) && strFileName != wsFile.FullName)
						activePresentation.Merge(wsFile.FullName);

					// If the presentation did not enter merge mode, the no-change message is shown
					// and false is returned. This also happens when the names matched and Merge
					// was skipped.
					if (!activePresentation.InMergeMode)
					{
						iwMessageBox.Show(iwProperties.LocalizableResources.IDS_PPT_MERGE_NOCHANGE, iwProperties.LocalizableResources._DALDATIA_NORMAL,
								 MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						return false;
					}
				}

				bRet = true;
			}
			catch (Exception ex)
			{
				WProdLog.PublishException(ExceptionType.exception, ex, string.Empty);

				using (new EnableThemingInScope(true))
				{
					iwErrorBox.Show(string.Format(iwProperties.LocalizableResources.ERROR_DOCCOMPAREMERGE, wsFile.FullName), ex);
				}
			}

			return bRet;
		}

		/// <summary>
		/// Runs PowerPoint's own FileOpen command through ExecuteMso. A cancelled dialog, or a file
		/// opened into protected view, leaves the ordinary count unchanged and returns false.
		/// </summary>
		internal static bool NativeFileOpen(PowerPoint.Application pptApp, string defaultPath)
		{
			Log.TraceEnter();
			bool bRet = false;
			// The count taken before the command and the comparison after it both use
			// Presentations only.
			int countBefore = GetPresentationCount(pptApp, false, false, string.Empty);

			try
			{
				pptApp.CommandBars.ExecuteMso("FileOpen");
				if (pptApp.Presentations.Count > countBefore)
				{
					bRet = true;
				}

			}
			catch (Exception ex)
			{
				WProdLog.PublishException(ExceptionType.warning, ex, string.Empty);

			}

			Log.TraceExit();
			return bRet;
		}

		/// <summary>
		/// Shows a Yes/No prompt naming the active presentation and ends the review only on Yes.
		/// With no active presentation it returns without a prompt. Exceptions are only logged.
		/// </summary>
		internal static void OnEndReview(PowerPoint.Application pptApp)
		{
			try
			{
				Presentation activeDocument = GetActivePresentation(pptApp) as Presentation;
				if (activeDocument == null)
				{
					return;
				}
				using (new EnableThemingInScope(true))
				{
					if (iwMessageBox.Show(string.Format(iwProperties.LocalizableResources.IDS_ENDREVIEW, activeDocument.Name),
							iwProperties.LocalizableResources.CAPTION_WORKSITE_OFFICE_INTEGRATION,
							MessageBoxButtons.YesNo) == DialogResult.Yes)
					{
						activeDocument.EndReview();
					}
				}
			}
			catch (Exception ex)
			{
				WProdLog.PublishException(ExceptionType.exception, ex, "OnEndReview");
			}
		}

		/// <summary>
		/// Returns success at once if fileName is already open, without opening it again.
		/// Protected-view opens go through ProtectedViewWindows.Open without focus. Other opens use
		/// Presentations.Open with read-only set only for OpenReadOnly, untitled false, and a
		/// window.
		/// </summary>
		internal static int OpenPresentation(PowerPoint.Application pptApp, string fileName, IWEnumAttemptFileOperation wsOpenType, ref bool Cancel)
		{
			Log.TraceEnter();
			int iRet = (int)IWOpenReturnType.iwOpenSuccess;
			MsoTriState readOnly = MsoTriState.msoFalse;
			MsoTriState untitled = MsoTriState.msoFalse;
			MsoTriState withWindow = MsoTriState.msoTrue;

			try
			{
				if (GetPresentationByName(pptApp, fileName) != null)
				{
					return (int)IWOpenReturnType.iwOpenSuccess;
				}

				if (wsOpenType == IWEnumAttemptFileOperation.iwsrtid_OpenReadOnly)
					readOnly = MsoTriState.msoTrue;

				MsoTriState msoFocus = MsoTriState.msoFalse;
				if (wsOpenType == IWEnumAttemptFileOperation.iwsrtid_OpenProtectedView)
				{
					pptApp.ProtectedViewWindows.Open(fileName, "", msoFocus);
				}
				else
				{
					Presentation subDocument = pptApp.Presentations.Open(fileName, readOnly, untitled, withWindow);

					if (subDocument == null)
					{
						return (int)IWOpenReturnType.iwOpenFail;
					}

					// An editable open whose Path comes back empty sets Cancel. Cancel is a ref
					// parameter, so a true passed in by the caller also yields iwOpenCancel below.
					if (subDocument != null && wsOpenType != IWEnumAttemptFileOperation.iwsrtid_OpenReadOnly && string.IsNullOrEmpty(subDocument.Path))
					{
						Cancel = true;
					}

					// A presentation marked as final prompts the user. Yes clears Final so the
					// file can be edited; No leaves it final but open. The resource strings hold
					// line breaks as literal \n and \r sequences, which are replaced here before
					// display.
					if (subDocument.Final)
					{
						if (iwMessageBox.Show(string.Format(iwProperties.LocalizableResources.MARKED_AS_FINAL.Replace("\\n", Environment.NewLine).Replace("\\r", "\r"),
							 iwProperties.LocalizableResources.IDS_PRESENTATION) + iwProperties.LocalizableResources.FINAL_EDIT_ANYWAY.Replace("\\n", Environment.NewLine).Replace("\\r", "\r"),
							 iwProperties.LocalizableResources.CAPTION_WORKSITE_OFFICE_INTEGRATION,
							 MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
						{
							subDocument.Final = false;
						}
					}
				}

				if (Cancel)
				{
					iRet = (int)IWOpenReturnType.iwOpenCancel;
				}
			}
			catch (COMException coExp)
			{
				// This specific COM error code is reported as a wrong file type in an information
				// box. Any other COM error is logged and shown in an error box. Both cases return
				// iwOpenFail.
				if (coExp.ErrorCode == -2147467259)
				{
					iwMessageBox.Show(string.Format(iwProperties.LocalizableResources.IDS_PPT_OPEN_WRONG_FILETYPE, fileName), iwProperties.LocalizableResources._DALDATIA_NORMAL,
							   MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				else
				{
					WProdLog.PublishException(ExceptionType.exception, coExp, string.Empty);

					using (new EnableThemingInScope(true))
					{
						iwErrorBox.Show(string.Format(iwProperties.LocalizableResources.ERROR_DOCOPEN, fileName), coExp);
					}
				}

				iRet = (int)IWOpenReturnType.iwOpenFail;
			}
			catch (Exception ex)
			{
				WProdLog.PublishException(ExceptionType.exception, ex, string.Empty);

				using (new EnableThemingInScope(true))
				{
					iwErrorBox.Show(string.Format(iwProperties.LocalizableResources.ERROR_DOCOPEN, fileName), ex);
				}

				iRet = (int)IWOpenReturnType.iwOpenFail;
			}
			Log.TraceExit();
			return iRet;

		}

		/// <summary>
		/// Saves to newFileName and reports success by whether the file exists afterwards. When
		/// newFileName is the presentation's own path (case-insensitive), a plain Save runs;
		/// otherwise the folder is created and SaveAs writes the new file. A target that did not
		/// exist is checked again after saving; one that already existed counts as success without
		/// a second check.
		/// </summary>
		internal static bool SavePresentationWatchFormatInstalled(PowerPoint.Application pptApp, object objDocument,
						 string newFileName, int fileFormat)
		{
			Log.TraceEnter();
			bool bRet = false;
			int nFileExist = FileUtil.FileExists(newFileName);

			try
			{
				Presentation presentation = objDocument as Presentation;
				if (presentation == null)
				{
					presentation = GetActivePresentation(pptApp) as Presentation;
				}

				if (presentation == null)
				{
					return false;
				}

				if (string.Compare(GetPresentationFullName(pptApp, presentation), newFileName, true) == 0)
				{
					presentation.Save();
				}
				else
				{
					FileUtil.EnsureDirectoryExists(newFileName, true);
					// -1 means "derive the format" from the presentation's current file, via
					// GetPresentationSavedFormat.
					if (fileFormat == -1)
					{
						fileFormat = GetPresentationSavedFormat(pptApp, presentation);
					}

					presentation.SaveAs(newFileName, (PpSaveAsFileType)fileFormat,
							  MsoTriState.msoTriStateMixed);
				}

				if (nFileExist == FileUtil.FileExistResult.fileNotExisted)
				{
					nFileExist = FileUtil.FileExists(newFileName);
					Log.Info(string.Format("New file created at {0}", newFileName));
				}

				bRet = (nFileExist == FileUtil.FileExistResult.fileExisted);
			}
			catch (Exception ex)
			{
				WProdLog.PublishException(ExceptionType.exception, ex, "SavePresentationWatchFormatInstalled: " + newFileName + ", format: " + fileFormat);
				using (new EnableThemingInScope(true))
				{
					iwErrorBox.Show(string.Format(iwProperties.LocalizableResources.ERROR_DOCSAVEAS, newFileName), ex);
				}
			}

			Log.Debug(string.Format("SavePresentationWatchFormatInstalled - {0}: {1}",
						   newFileName, (bRet ? "succeeded" : "failed")));

			Log.TraceExit();
			return bRet;
		}

		/// <summary>
		/// Adds a picture centered on the slide to the current selection's slide. Returns false
		/// with no wsFile, no open presentation, a missing file, or no active presentation.
		/// Operations other than InsertPicture skip the insert but still return true.
		/// </summary>
		internal static bool InsertPicture(PowerPoint.Application pptApp, IWAddinFile wsFile, IWEnumAttemptFileOperation enumAttemptFileOperation)
		{
			if (wsFile == null)
			{
				return false;
			}

			if (pptApp.Presentations.Count == 0)
			{
				return false;
			}

			if (FileUtil.FileExists(wsFile.FullName) == FileUtil.FileExistResult.fileExisted)
			{
				try
				{
					Presentation activePresentation = GetActivePresentation(pptApp) as Presentation;

					if (activePresentation == null)
					{
						return false;
					}

					float height = activePresentation.PageSetup.SlideHeight;
					float width = activePresentation.PageSetup.SlideWidth;

					if (enumAttemptFileOperation == IWEnumAttemptFileOperation.iwsrtid_InsertPicture)
					{
						// Starts from a 96 by 96 box centered on the slide: a 960 by 540 slide
						// gives x 432 and y 222. Each image dimension smaller than the slide
						// replaces the box size and is recentered, so a 200 by 100 image gives x
						// 380, y 220, width 200, height 100. A dimension that is not smaller keeps
						// 96. An unreadable image is logged and keeps the 96 box.
						float x_Pos = ((width > 96) ? ((width - 96) / 2) : ((96 - width) / 2));
						float y_Pos = ((height > 96) ? ((height - 96) / 2) : ((96 - height) / 2));
						float x_Width = 96;
						float y_Height = 96;

						try
						{
							using (Image image = Image.FromFile(wsFile.FullName))
							{
								if (image.Width < width)
								{
									x_Width = image.Width;
									x_Pos = ((width - image.Width) / 2);
								}

								if (image.Height < height)
								{
									y_Height = image.Height;
									y_Pos = ((height - image.Height) / 2);
								}
							}
						}
						catch (Exception ex)
						{
							WProdLog.PublishException(ExceptionType.exception, ex, string.Format("Unable to create image from file '{0}'", wsFile.FullName));
						}

						// With LinkToFile false and SaveWithDocument true, AddPicture embeds a
						// copy of the file among the shapes of the selected slide range.
						pptApp.ActiveWindow.Selection.SlideRange.Shapes.AddPicture(wsFile.FullName, MsoTriState.msoFalse, MsoTriState.msoTrue, x_Pos, y_Pos, x_Width, y_Height);
					}


					return true;
				}
				catch (ArgumentException)
				{

					// An ArgumentException gets the not-a-picture message, a COM error gets a
					// warning naming the file, and anything else gets a full error box. All of
					// them fall through to return false.
					iwMessageBox.Show(iwProperties.LocalizableResources.IDS_NOTAPICTURE,
						  iwProperties.LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				catch (COMException cExcp)
				{

					WProdLog.PublishException(ExceptionType.exception, cExcp, string.Empty);


					iwMessageBox.Show(string.Format(iwProperties.LocalizableResources.IDS_ERR_INSERTNG_PICTURE, Path.GetFileName(wsFile.FullName)),
						  iwProperties.LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				catch (Exception ex)
				{

					WProdLog.PublishException(ExceptionType.exception, ex, string.Empty);

					using (new EnableThemingInScope(true))
					{
						iwErrorBox.Show(string.Format(iwProperties.LocalizableResources.ERROR_INSERTPICTURE, wsFile.FullName), ex);
					}

				}
			}
			return false;
		}

		/// <summary>
		/// Requires a non-empty LinkedTarget. For the three link operations, a text or empty
		/// selection gets a click hyperlink on its text range, and a shape selection gets one on
		/// its shape range. The address is LinkedTarget and the screen tip is the file name. Other
		/// selection types or operations change nothing but still return true.
		/// </summary>
		internal static bool InsertHyperLink(PowerPoint.Application pptApp, IWAddinFile wsFile, IWEnumAttemptFileOperation enumAttemptFileOperation)
		{
			if (wsFile == null)
			{
				return false;
			}

			if (pptApp.Presentations.Count == 0)
			{
				return false;
			}

			if (!string.IsNullOrEmpty(wsFile.LinkedTarget))
			{
				try
				{
					if (enumAttemptFileOperation == IWEnumAttemptFileOperation.iwsrtid_InsertLinkToSelectedObject ||
						enumAttemptFileOperation == IWEnumAttemptFileOperation.iwsrtid_InsertWebLink ||
						enumAttemptFileOperation == IWEnumAttemptFileOperation.iwsrtid_InsertLinkToFile)
					{
						if (pptApp.ActiveWindow.Selection.Type == PpSelectionType.ppSelectionText |
							 pptApp.ActiveWindow.Selection.Type == PpSelectionType.ppSelectionNone)
						{
							// With no selected text, LinkDisplayText is inserted and selected
							// first, so the hyperlink lands on that new text.
							if (pptApp.ActiveWindow.Selection.TextRange.Text == string.Empty)
								pptApp.ActiveWindow.Selection.TextRange.InsertAfter(wsFile.LinkDisplayText).Select();
							pptApp.ActiveWindow.Selection.TextRange.ActionSettings[PpMouseActivation.ppMouseClick].Action = PpActionType.ppActionHyperlink;
							pptApp.ActiveWindow.Selection.TextRange.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink.Address = wsFile.LinkedTarget;
							pptApp.ActiveWindow.Selection.TextRange.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink.ScreenTip = wsFile.Name;
						}
						else if (pptApp.ActiveWindow.Selection.Type == PpSelectionType.ppSelectionShapes)
						{
							pptApp.ActiveWindow.Selection.ShapeRange.ActionSettings[PpMouseActivation.ppMouseClick].Action = PpActionType.ppActionHyperlink;
							pptApp.ActiveWindow.Selection.ShapeRange.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink.Address = wsFile.LinkedTarget;
							pptApp.ActiveWindow.Selection.ShapeRange.ActionSettings[PpMouseActivation.ppMouseClick].Hyperlink.ScreenTip = wsFile.Name;
						}
					}

					return true;
				}
				catch (COMException coExcp)
				{
					WProdLog.PublishException(ExceptionType.exception, coExcp, string.Empty);
					using (new EnableThemingInScope(true))
					{
						iwErrorBox.Show(string.Format(iwProperties.LocalizableResources.ERROR_INSERTLINK, wsFile.FullName), coExcp);
					}

				}
				catch (Exception ex)
				{
					WProdLog.PublishException(ExceptionType.exception, ex, string.Empty);

					using (new EnableThemingInScope(true))
					{
						iwErrorBox.Show(string.Format(iwProperties.LocalizableResources.ERROR_INSERTLINK, wsFile.FullName), ex);
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Filters oldStream, a list of entries separated by '*', down to those still backed by a
		/// linked OLE object in the presentation. The presentation is found by object or by name,
		/// or opened for this call and closed afterwards. If it can be neither found nor opened,
		/// oldStream is returned unchanged; a COM error during the scan also restores oldStream.
		/// </summary>
		internal static string BuilddaldaTiaStream(PowerPoint.Application pptApp, object objDocument, string fileName, string oldStream)
		{
			if (pptApp == null)
			{
				throw new ArgumentNullException("PowerPoint.Application");
			}

			string newStream = oldStream;

			Presentation presentation = objDocument as Presentation;
			if (presentation == null)
			{
				presentation = GetPresentationByName(pptApp, fileName);
			}

			bool bFlag = false;

			Log.TraceEnter();

			if (presentation == null)
			{
				try
				{
					presentation = pptApp.Presentations.Open(fileName, MsoTriState.msoFalse, MsoTriState.msoFalse, MsoTriState.msoTrue);
					bFlag = true;
				}
				catch (COMException coExcp)
				{
					// This COM error code gets an invalid-content warning; other codes are logged
					// and shown in an error box. Either way presentation stays null and oldStream
					// is returned.
					if (coExcp.ErrorCode == unchecked((int)0x800A03EC))
					{
						iwMessageBox.Show(string.Format(iwProperties.LocalizableResources.IDS_INVALID_CONTENT, Path.GetFileName(fileName)),
							 iwProperties.LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
					else
					{
						WProdLog.PublishException(ExceptionType.exception, coExcp, string.Empty);

						using (new EnableThemingInScope(true))
						{
							iwErrorBox.Show(string.Format(iwProperties.LocalizableResources.ERROR_DOCOPEN, fileName), coExcp);
						}
					}
				}
			}

			if (presentation == null)
			{
				Log.TraceExit();
				return newStream;
			}

			try
			{
				newStream = string.Empty;
				// Example: "a.xlsx?x?*b.doc??*" splits into "a.xlsx?x?", "b.doc??" and "". The
				// first has pos 6 and pos2 8, so its middle text "x" is non-empty and "a.xlsx" is
				// searched for; the second has an empty middle and is dropped. The empty third
				// entry ends the loop, so anything after an empty entry is ignored. Kept entries
				// are joined back, each followed by '*'.
				string[] files = oldStream.Split('*');
				if (files != null && files.Length > 0)
				{
					Slides slides = presentation.Slides;
					foreach (string file in files)
					{
						if (string.IsNullOrEmpty(file))
						{
							break;
						}

						int pos = file.IndexOf('?');
						if (pos >= 0)
						{
							int pos2 = file.IndexOf('?', pos + 1);
							if (pos2 < 0)
							{
								pos2 = file.Length;
							}

							if (!string.IsNullOrEmpty(file.Substring(pos + 1, pos2 - pos - 1)))
							{
								string linkedFileName = file.Substring(0, pos);
								if (!string.IsNullOrEmpty(linkedFileName))
								{
									bool linkfileExists = false;
									if (slides != null && (slides.Count > 0))
									{
										foreach (object slidesObj in slides)
										{
											Shapes shapes = (slidesObj as Slide).Shapes;
											if (shapes != null && shapes.Count > 0)
											{
												foreach (Shape s in shapes)
												{
													// An entry is kept when any shape on any slide is a
													// linked OLE object whose source full name satisfies
													// FileUtil.StringExists with the entry's name. The
													// break leaves only the current slide's shape loop.
													if (s.LinkFormat != null && s.Type == MsoShapeType.msoLinkedOLEObject && FileUtil.StringExists(linkedFileName, s.LinkFormat.SourceFullName))
													{
														linkfileExists = true;
														break;
													}
												}
											}
										}
									}

									if (linkfileExists)
									{
										newStream += file;
										newStream += "*";
									}
								}
							}
						}
					}
				}
			}
			catch (COMException coExp)
			{
				WProdLog.PublishException(ExceptionType.exception, coExp, string.Empty);

				using (new EnableThemingInScope(true))
				{
					iwErrorBox.Show(string.Format(iwProperties.LocalizableResources.ERROR_DOCOPEN, fileName), coExp);
				}
				newStream = oldStream;
			}

			try
			{
				if (bFlag)
				{
					presentation.Close();
				}
			}
			catch (Exception ex)
			{
				WProdLog.PublishException(ExceptionType.exception, ex, "BuilddaldaTiaStream: CloseFile.");
			}
			Log.TraceExit();
			return newStream;
		}

		/// <summary>
		/// Saves the given presentation. True means Save returned without an exception; the Saved
		/// flag afterwards is only logged. A null pptApp throws. No open presentations, or a
		/// non-Presentation object, returns false.
		/// </summary>
		internal static bool SavingPresentation(PowerPoint.Application pptApp, object objDocument)
		{
			Log.TraceEnter();
			bool bRet = false;
			bool bSaved = false;
			if (pptApp == null)
			{
				throw new ArgumentNullException();
			}

			if (pptApp.Presentations.Count > 0)
			{
				try
				{
					Presentation presentation = objDocument as Presentation;
					if (presentation != null)
					{
						presentation.Save();
						bSaved = presentation.Saved == MsoTriState.msoTrue;
						bRet = true;
					}
				}
				catch (Exception ex)
				{
					WProdLog.PublishException(ExceptionType.warning, ex, "SavingPresentation");
				}
			}
			Log.TraceExit(string.Format("return : {0}, file is saved: {1}", bRet, bSaved));
			return bRet;
		}

		/// <summary>
		/// Returns an empty string for a non-Presentation. Otherwise it passes the presentation's
		/// custom XML parts and matchingEmail to the shared BaseOfficeAppPatcher routine.
		/// </summary>
		internal static string GetWMailFileProperties(PowerPoint.Application pptApp, object oDocument, string matchingEmail)
		{
			Presentation presentation = oDocument as Presentation;
			if (presentation == null)
			{
				return string.Empty;
			}

			return BaseOfficeAppPatcher.GetWMailFileProperties(presentation.CustomXMLParts, matchingEmail);
		}

		/// <summary>
		/// Built like GetWMailFileProperties, but passes the custom XML parts to
		/// BaseOfficeAppPatcher's removal routine.
		/// </summary>
		internal static string RemoveWMailFileProperties(PowerPoint.Application pptApp, object oDocument, string matchingEmail)
		{
			Presentation presentation = oDocument as Presentation;
			if (presentation == null)
			{
				return string.Empty;
			}

			return BaseOfficeAppPatcher.RemoveWMailFileProperties(presentation.CustomXMLParts, matchingEmail);
		}

		/// <summary>
		/// Converts a legacy ppt, pot, pps or ppa file into its OpenXML counterpart next to it and
		/// repoints addinFile at the new file. IsOpenXMLFormat runs first, so addinFile.Object is
		/// filled from the open presentations before it is read here, and a null pptApp or
		/// addinFile throws ArgumentNullException. Other extensions, a missing object, or a file
		/// not on disk return false.
		/// </summary>
		internal static bool UpgradePresentation(PowerPoint.Application pptApp, ref IWAddinFile addinFile, bool uiVisible = true)
		{
			if (IsOpenXMLFormat(pptApp, addinFile))
			{
				return false;
			}

			Presentation oDocument = addinFile.Object as Presentation;
			if (oDocument == null)
			{
				return false;
			}

			string filePath = GetPresentationFullName(pptApp, oDocument);
			if (FileUtil.FileExists(filePath) == FileUtil.FileExistResult.fileNotExisted)
			{
				return false;
			}

			string newExt = string.Empty;
			PpSaveAsFileType fileFormat = PpSaveAsFileType.ppSaveAsDefault;

			// Example: "Deck.PPS" lowercases to "pps", which gives the ppsx extension and the
			// OpenXML show format. Path.ChangeExtension then yields "Deck.ppsx" in the same
			// folder.
			string ext = Path.GetExtension(filePath).TrimStart(new char[] { '.' }).ToLowerInvariant();
			switch (ext)
			{
				case PPT_EXTENSION_TEMPLATE:
					newExt = PPT_EXTENSION_POTX;
					fileFormat = PpSaveAsFileType.ppSaveAsOpenXMLTemplate;
					break;
				case PPT_EXTENSION_SHOW:
					newExt = PPT_EXTENSION_PPSX;
					fileFormat = PpSaveAsFileType.ppSaveAsOpenXMLShow;
					break;
				case PPT_EXTENSION_2003ADD_IN:
					newExt = PPT_EXTENSION_ADD_IN;
					fileFormat = PpSaveAsFileType.ppSaveAsOpenXMLAddin;
					break;
				case PPT_EXTENSION_PRESENTATION:
					newExt = PPT_EXTENSION_PPTX;
					fileFormat = PpSaveAsFileType.ppSaveAsOpenXMLPresentation;
					break;
			}

			if (string.IsNullOrEmpty(newExt))
			{
				return false;
			}

			//Clear cache profile
			bool clearCacheProfileFlag = false;
			//backup old profile
			IWDocument oldWDocument = addinFile.WDocument;

			string newFilePath = Path.ChangeExtension(filePath, newExt);

			//for 2013 above
			var extendType = typeof(Microsoft.Office.Interop.PowerPoint._Presentation);
			// Convert2 is looked up by reflection on the interop type, so it is used only when the
			// referenced interop assembly declares it. That branch converts and saves without
			// touching the stored profile, and its exceptions propagate to the caller. The SaveAs
			// branch removes the profile for the old path first and writes it back if SaveAs
			// throws.
			if (extendType.GetMethod("Convert2", BindingFlags.Instance | BindingFlags.Public) != null)
			{
				extendType.InvokeMember("Convert2", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod, System.Type.DefaultBinder, oDocument, new object[] { newFilePath });
				oDocument.Save();
			}
			else
			{
				try
				{
					WDocProfileManager.RemoveDocumentProfile(filePath);
					clearCacheProfileFlag = true;

					oDocument.SaveAs(newFilePath, fileFormat, MsoTriState.msoTriStateMixed);
				}
				catch (Exception ex)
				{
					//failed then restore profile
					WDocProfileManager.WriteDocumentProfile(addinFile.WDocument, filePath);

					WProdLog.PublishException(ExceptionType.exception, ex, string.Empty);

					using (new EnableThemingInScope(true))
					{
						iwErrorBox.Show(string.Format(iwProperties.LocalizableResources.ERROR_DOCSAVEAS, newFilePath), ex, isUIVisible: uiVisible);
					}

					return false;
				}
			}

			string savedPath = GetPresentationFullName(pptApp, oDocument);
			// If PowerPoint still reports the old path, the conversion did not take effect. The
			// profile is written back if it had been removed, and false is returned.
			if (string.Compare(savedPath, filePath, true) == 0)
			{
				// Saved in the old file, restore the profile
				if (clearCacheProfileFlag)
				{
					WDocProfileManager.WriteDocumentProfile(addinFile.WDocument, filePath);
				}
				return false;
			}

			// After a successful conversion, the old profile is moved to the new path and the
			// IWAddinFile fields follow it. The legacy file is deleted last, once everything
			// points at the new file.
			if (oldWDocument != null)
			{
				oldWDocument.FilePath = savedPath;
				oldWDocument.New_CheckoutPath = savedPath;

				WDocProfileManager.WriteDocumentProfile(oldWDocument, savedPath);
			}

			addinFile.FullName = savedPath;
			addinFile.Extension = newExt;
			addinFile.Name = Path.GetFileName(savedPath);
			addinFile.WDocument = oldWDocument;


			// Delete original file
			if (FileUtil.FileExists(filePath) == FileUtil.FileExistResult.fileExisted)
			{
				FileUtil.DeleteFile(filePath);
			}

			return true;
		}

		/// <summary>
		/// Reads DefaultFormat from the current user's PowerPoint Options key for the running
		/// version and maps it to an extension: 28 gives pptm, 0 gives ppt, and 27 or any other
		/// value gives pptx. A missing key, a missing value, or a read error also gives pptx.
		/// </summary>
		private static string GetDefaultPowerPointSaveFormatExtension(PowerPoint.Application pptApp)
		{
			string strFormatExt = PPT_EXTENSION_PPTX;
			int iFormatDefault = 27; // 27: ppSaveAsOpenXMLPresentation

			try
			{
				String strRegPath = String.Format("Software\\Microsoft\\Office\\{0}\\PowerPoint\\Options", pptApp.Version);
				String strRegKeyName = "DefaultFormat";

				using (Microsoft.Win32.RegistryKey RegKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(strRegPath, false))
				{
					if (RegKey != null)
					{
						object objRecVal = RegKey.GetValue(strRegKeyName, iFormatDefault);

						if (objRecVal != null)
							iFormatDefault = (int)Convert.ChangeType(objRecVal, typeof(int));
					}
				}

				switch (iFormatDefault)
				{
					case 27:		// ppSaveAsOpenXMLPresentation
						strFormatExt = PPT_EXTENSION_PPTX;
						break;
					case 28:		// ppSaveAsOpenXMLPresentationMacroEnabled
						strFormatExt = PPT_EXTENSION_PPTM;
						break;
					case 0:
						strFormatExt = PPT_EXTENSION_PRESENTATION;
						break;
					default:
						strFormatExt = PPT_EXTENSION_PPTX;
						break;
				}
			}
			catch (Exception ex)
			{
				WProdLog.PublishException(ExceptionType.warning, ex, "GetDefaultPowerPointSaveFormatExtension");
			}

			return strFormatExt;
		}

		/// <summary>
		/// Writes a copy to newFileName without changing which file the presentation is bound to. A
		/// presentation with no pending changes is copied on disk, overwriting the target. One with
		/// changes is written by SaveCopyAs in the default format. Errors are logged and shown, and
		/// return false.
		/// </summary>
		internal static bool SavePresentationCopyAs(PowerPoint.Application pptApp, object objPresentation, string newFileName)
		{
			bool bRet = false;

			Log.TraceEnter();

			Log.Debug(string.Format("SavePresentationCopyAs - new file name: {0}", newFileName));

			try
			{
				Presentation presentation = objPresentation as Presentation;
				if (presentation == null)
				{
					throw new ArgumentNullException();
				}

				string currentFileName = GetPresentationFullName(pptApp, presentation);

				// For save as ppt, the command 'SaveCopyAs' only copies file that have been saved and do not sync the changes into the new file.
				// And after the command, the changes will not be saved into the original file.
				if (presentation.Saved == MsoTriState.msoTrue)
				{
					FileUtil.FileCopy(currentFileName, newFileName, true);
				}
				else
				{
					FileUtil.EnsureDirectoryExists(newFileName, true);
					presentation.SaveCopyAs(newFileName, PpSaveAsFileType.ppSaveAsDefault, MsoTriState.msoTriStateMixed);
				}

				bRet = true;
			}
			catch (COMException comEx)
			{
				WProdLog.PublishException(ExceptionType.error, comEx, "SavePresentationCopyAs");

				using (new EnableThemingInScope(true))
				{
					iwErrorBox.Show(comEx.Message, comEx, "PowerPointO15Patcher::SavePresentationCopyAs");
				}
			}
			catch (Exception ex)
			{
				WProdLog.PublishException(ExceptionType.error, ex, "SavePresentationCopyAs");

				using (new EnableThemingInScope(true))
				{
					iwErrorBox.Show(ex, "PowerPointO15Patcher::SavePresentationCopyAs");
				}
			}

			Log.TraceExit();

			return bRet;
		}

		#endregion
	}
}
