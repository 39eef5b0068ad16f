/*
 * Wraps a Visio application object for the add-in's file workflow: finding, opening, saving,
 * upgrading, exporting and closing documents, and inserting hyperlinks on selected shapes. Every
 * member is static and receives the application or a document as an object, casting it to a Visio
 * Document and returning an empty, null, false or sentinel value when the cast fails. Mail
 * property tags are stored in a custom XML part inside the document's package. They are read from
 * a temporary copy of the file, but removed by opening the original for writing, which is refused
 * while the file is in use. Save-as choices, extension lookups and upgrade targets all rely on one
 * shared index order of ten file formats.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Security;
using System.Security.Permissions;
using System.Reflection;
using System.Linq;
using System.Diagnostics;
using System.Xml.Linq;
using System.IO.Packaging;
using Microsoft.Office.Interop.Visio;
using Microsoft.Office.Core;
using daldaTia.Utilities;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Common.Properties;
using Com.daldaTia.iwCommandUtilities;
using Com.daldaTia.IWAddinInterfaces;

namespace Com.daldaTia.WorkOfficeAddIn.Patcher
{
	/// <summary>
	/// Holds no instance state. The index constants, the extension constants and the literal
	/// indexes in GetDocumentSaveAsTypes must stay in the same order, or labels, extensions and
	/// save formats will stop matching.
	/// </summary>
	internal class VisioO15Patcher
	{
		/// <summary>
		/// Sets the length of the array returned by GetVisioExtensions. It is also the base value
		/// of the open flags in OpenDocument, so changing it changes those flags too.
		/// </summary>
		private const int VISIO2013FORMATCOUNT = 12;
		private const int VISIO2013SAVEFORMATINDEX_DRAWING = 0;
		private const int VISIO2013SAVEFORMATINDEX_STENCIL = 1;
		private const int VISIO2013SAVEFORMATINDEX_TEMPLATE = 2;
		private const int VISIO2013SAVEFORMATINDEX_MACROENABLEDDRAWING = 3;
		private const int VISIO2013SAVEFORMATINDEX_MACROENABLEDSTENCIL = 4;
		private const int VISIO2013SAVEFORMATINDEX_MACROENABLEDTEMPLATE = 5;
		private const int VISIO2013SAVEFORMATINDEX_20032010DRAWING = 6;
		private const int VISIO2013SAVEFORMATINDEX_2010WEBDRAWING = 7;
		private const int VISIO2013SAVEFORMATINDEX_20032010STENCIL = 8;
		private const int VISIO2013SAVEFORMATINDEX_20032010TEMPLATE = 9;
		private const string VISIO2013EXTENSION_DRAWING = "vsdx";
		private const string VISIO2013EXTENSION_STENCIL = "vssx";
		private const string VISIO2013EXTENSION_TEMPLATE = "vstx";
		private const string VISIO2013EXTENSION_MACROENABLEDDRAWING = "vsdm";
		private const string VISIO2013EXTENSION_MACROENABLEDSTENCIL = "vssm";
		private const string VISIO2013EXTENSION_MACROENABLEDTEMPLATE = "vstm";
		private const string VISIO2013EXTENSION_20032010DRAWING = "vsd";
		private const string VISIO2013EXTENSION_2010WEBDRAWING = "vdw";
		private const string VISIO2013EXTENSION_20032010STENCIL = "vss";
		private const string VISIO2013EXTENSION_20032010TEMPLATE = "vst";
		private const string EXTENSION_XPS = "xps";
		private const string EXTENSION_PDF = "pdf";
		/// <summary>
		/// A package is treated as carrying mail tags only when this part exists. The tags
		/// themselves are read from the part at the next URI.
		/// </summary>
		private const string CUSTOMXMLPART_URI_VISIO = "/visio/document.xml";
		private const string CUSTOMXMLPART_URI_VISIO_CUSTOMXML = "/customXML/daldatia.xml";

		public VisioO15Patcher()
		{
		}

		/// <summary>
		/// True only when at least one document is open and the active window's selection is not
		/// empty. With null-conditional access, a null application or window makes a comparison
		/// against null, which is false. Exceptions are logged and are shown to the user only when
		/// showUI is set.
		/// </summary>
		internal static bool CanInsertLink(Microsoft.Office.Interop.Visio.Application visioApp, bool showUI)
		{
			try
			{
				if (visioApp?.Documents?.Count > 0 && visioApp?.ActiveWindow?.Selection?.Count > 0)
				{
					return true;
				}
			}
			catch (Exception ex)
			{
				WProdCloudLog.PublishException(global::daldaTia.Utilities.ExceptionType.Error, ex, "CanInsertLink");
				if (showUI)
				{
					using (new EnableThemingInScope(true))
						iwErrorBox.Show(ex.Message, ex, "VisioO15Patcher::CanInsertLink", null, true);
				}
			}

			return false;
		}

		/// <summary>
		/// Returns null when no documents are open. A null application skips the count check,
		/// throws on the property access and is caught, so it also yields null.
		/// </summary>
		internal static Document GetActiveDocument(Microsoft.Office.Interop.Visio.Application visioApp)
		{
			try
			{
				if (visioApp?.Documents?.Count == 0)
				{
					return null;
				}
				return visioApp.ActiveDocument;
			}
			catch { }
			return null;
		}

		/// <summary>
		/// The document found is handed back through fileObject even when reading its name fails.
		/// In that case the returned name stays empty and isReadOnly stays false.
		/// </summary>
		internal static string GetActiveDocumentFullName(Microsoft.Office.Interop.Visio.Application visioApp, out bool isReadOnly, out object fileObject)
		{
			string fileFound = String.Empty;
			isReadOnly = false;
			fileObject = GetActiveDocument(visioApp);
			try
			{
				if (fileObject != null)
				{
					var doc = fileObject as Document;
					fileFound = doc.FullName;
					isReadOnly = IsFileReadOnly(doc);
				}
			}
			catch (Exception ex)
			{
				WProdCloudLog.PublishException(global::daldaTia.Utilities.ExceptionType.Error, ex, String.Empty);
			}
			return fileFound;
		}

		/// <summary>
		/// Unlike the overload above, this one does not guard against a null application or COM
		/// exceptions.
		/// </summary>
		internal static string GetActiveDocumentFullName(Microsoft.Office.Interop.Visio.Application visioApp)
		{
			string retVal = string.Empty;
			if (visioApp.Documents.Count > 0)
			{
				retVal = GetDocumentFullName(visioApp, visioApp.ActiveDocument);
			}

			return retVal;
		}

		/// <summary>
		/// Cuts at the last dot, so "plan.v1.vsdx" gives "plan.v1". A name whose only dot is at
		/// position 0, such as ".vsdx", is kept whole because the index must be above 0.
		/// </summary>
		internal static string GetActiveDocumentNameWithoutExtension(Microsoft.Office.Interop.Visio.Application visioApp)
		{
			string name = null;
			var doc = GetActiveDocument(visioApp);
			if (doc != null)
			{
				name = doc.Name;
				int index = name.LastIndexOf(".");
				if (index > 0)
					name = name.Substring(0, index);

				return name;
			}
			return string.Empty;
		}


		/// <summary>
		/// The warning is shown only when there are no documents, showUI is set and a message is
		/// given. The message's {0} placeholder is filled with the localized word for document.
		/// </summary>
		internal static int GetDocumentCount(Microsoft.Office.Interop.Visio.Application visioApp, bool showUI, string NoDocumentOpenedMeg)
		{
			var documentsCount = visioApp.Documents.Count;
			if (documentsCount == 0 && showUI && !string.IsNullOrEmpty(NoDocumentOpenedMeg))
			{
				iwMessageBox.Show(string.Format(NoDocumentOpenedMeg, LocalizableResources.IDS_DOCUMENT), LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			return documentsCount;

		}

		/// <summary>
		/// Returns an empty string for a null object, when no documents are open, or when the
		/// object is not a Visio document.
		/// </summary>
		internal static string GetDocumentFullName(Microsoft.Office.Interop.Visio.Application visioApp, object oFile)
		{
			if (oFile == null || GetDocumentCount(visioApp, false, string.Empty) == 0)
			{
				return string.Empty;
			}
			var targetDoc = oFile as Microsoft.Office.Interop.Visio.Document;
			if (targetDoc != null)
			{
				return targetDoc.FullName;
			}
			return string.Empty;
		}

		/// <summary>
		/// Each entry is "label@index", and the index matches the constants above. The selected
		/// index is first clamped to 0 if negative, then overridden by the file's extension,
		/// matched without regard to case. For example, "C:\x\plan.VSD" gives the extension "VSD",
		/// which matches "vsd" and sets the index to 6. An unknown extension keeps the incoming
		/// index.
		/// </summary>
		internal static ArrayList GetDocumentSaveAsTypes(string FileFullName, ref string[] extensions, ref int lSaveAsTypesIndex, ref bool bEnableSaveAsType)
		{
			bEnableSaveAsType = true;
			ArrayList savedAsTypes = new ArrayList();
			savedAsTypes.Add(string.Format("{0}@{1}", LocalizableResources.VS_DRAWING, 0));
			savedAsTypes.Add(string.Format("{0}@{1}", LocalizableResources.VS_STENCIL, 1));
			savedAsTypes.Add(string.Format("{0}@{1}", LocalizableResources.VS_TEMPLATE, 2));
			savedAsTypes.Add(string.Format("{0}@{1}", LocalizableResources.VS_MACROENABLEDDRAWING, 3));
			savedAsTypes.Add(string.Format("{0}@{1}", LocalizableResources.VS_MACROENABLEDSTENCIL, 4));
			savedAsTypes.Add(string.Format("{0}@{1}", LocalizableResources.VS_MACROENABLEDTEMPLATE, 5));
			savedAsTypes.Add(string.Format("{0}@{1}", LocalizableResources.VS_20032010DRAWING, 6));
			savedAsTypes.Add(string.Format("{0}@{1}", LocalizableResources.VS_2010WEBDRAWING, 7));
			savedAsTypes.Add(string.Format("{0}@{1}", LocalizableResources.VS_20032010STENCIL, 8));
			savedAsTypes.Add(string.Format("{0}@{1}", LocalizableResources.VS_20032010TEMPLATE, 9));

			extensions = VisioO15Patcher.GetVisioExtensions(b4Save: true);
			
			// A negative incoming index would point outside the list, so it falls back to the
			// first entry.
			if (lSaveAsTypesIndex < 0)
			{
				lSaveAsTypesIndex = 0;
			}
			string extension = string.IsNullOrEmpty(FileFullName) ? "" : System.IO.Path.GetExtension(FileFullName);
			if (!string.IsNullOrEmpty(extension))
			{
				extension = extension.TrimStart('.');
			}
			if (!string.IsNullOrEmpty(extension))
			{
				if (string.Compare(VISIO2013EXTENSION_DRAWING, extension, true) == 0)
				{
					lSaveAsTypesIndex = 0;
				}
				else if (string.Compare(VISIO2013EXTENSION_STENCIL, extension, true) == 0)
				{
					lSaveAsTypesIndex = 1;
				}
				else if (string.Compare(VISIO2013EXTENSION_TEMPLATE, extension, true) == 0)
				{
					lSaveAsTypesIndex = 2;
				}
				else if (string.Compare(VISIO2013EXTENSION_MACROENABLEDDRAWING, extension, true) == 0)
				{
					lSaveAsTypesIndex = 3;
				}
				else if (string.Compare(VISIO2013EXTENSION_MACROENABLEDSTENCIL, extension, true) == 0)
				{
					lSaveAsTypesIndex = 4;
				}
				else if (string.Compare(VISIO2013EXTENSION_MACROENABLEDTEMPLATE, extension, true) == 0)
				{
					lSaveAsTypesIndex = 5;
				}
				else if (string.Compare(VISIO2013EXTENSION_20032010DRAWING, extension, true) == 0)
				{
					lSaveAsTypesIndex = 6;
				}
				else if (string.Compare(VISIO2013EXTENSION_2010WEBDRAWING, extension, true) == 0)
				{
					lSaveAsTypesIndex = 7;
				}
				else if (string.Compare(VISIO2013EXTENSION_20032010STENCIL, extension, true) == 0)
				{
					lSaveAsTypesIndex = 8;
				}
				else if (string.Compare(VISIO2013EXTENSION_20032010TEMPLATE, extension, true) == 0)
				{
					lSaveAsTypesIndex = 9;
				}
			}

			return savedAsTypes;
		}

		/// <summary>
		/// Always reports the native save format and passes the index through unchanged. The
		/// application and fileType arguments do not affect the result.
		/// </summary>
		internal static int GetFileSaveFormat(Microsoft.Office.Interop.Visio.Application visioApp, int lIndex, string fileType, ref object FormatID)
		{
			FormatID = (short)global::daldaTia.IWInterfaces.Constants.VisioSaveAsDrawingFormat.visSaveAsNative;
			return lIndex;
		}

		/// <summary>
		/// Always returns -1.
		/// </summary>
		internal static int GetDocumentSavedFormat(Microsoft.Office.Interop.Visio.Application visioApp, object oFile)
		{
			Log.TraceEnter(0);
			Log.TraceExit(0);
			return -1;
		}

		/// <summary>
		/// DateTime.MinValue is the sentinel for a null object, a non-document object, or a failure
		/// to read the save time.
		/// </summary>
		internal static DateTime GetLastSaveTime(Microsoft.Office.Interop.Visio.Application application, object oDocument)
		{
			if (oDocument == null || !(oDocument is Document))
			{
				return DateTime.MinValue;
			}
			Document targetDocument = oDocument as Document;
			try
			{
				return targetDocument.TimeSaved;
			}
			catch { }
			return DateTime.MinValue;
		}

		/// <summary>
		/// Reads from a copy in the temp work folder, so the original file is never opened as a
		/// package here. Returns the XML of the first tag whose email domain matches, or an empty
		/// string when the copy could not be made, the parts are absent or nothing matches.
		/// </summary>
		internal static string GetWMailFileProperties(Microsoft.Office.Interop.Visio.Application visioApp, object oDocument, string matchingEmail)
		{
			Document targetDocument = oDocument as Document;
			if (targetDocument == null)
			{
				return String.Empty;
			}

			string tempFolder = WDocumentManager.GetTempWorkFolder();
			Directory.CreateDirectory(tempFolder);

			string tempFullPath = System.IO.Path.Combine(tempFolder, targetDocument.Name);
			FileUtil.FileCopy(targetDocument.FullName, tempFullPath, true);
			// If the copy did not appear, there is nothing to read and nothing to clean up.
			if (FileUtil.FileExists(tempFullPath) != (int)FilePresent.File)
				return String.Empty;

			string metaData = string.Empty;

			try
			{
				using (Package visioPackage = Package.Open(tempFullPath, FileMode.Open, FileAccess.Read))
				{
					if (visioPackage.PartExists(new Uri(CUSTOMXMLPART_URI_VISIO, UriKind.Relative)))
					{
						Uri imanUri = PackUriHelper.CreatePartUri(new Uri(CUSTOMXMLPART_URI_VISIO_CUSTOMXML, UriKind.Relative));
						PackagePart imanPart = null;
						try
						{
							// A missing part throws from GetPart; catching it leaves imanPart null
							// so the read is skipped.
							imanPart = visioPackage.GetPart(imanUri);
						}
						catch { }
						if (imanPart != null)
						{
							foreach (global::daldaTia.IWInterfaces.IWMailFileProperties item in ReadWMailTags(imanPart).Tags)
							{
								if (item != null && item.IsEmailDomainMatched(matchingEmail))
								{
									metaData = item.ToXml();
									break;
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				WProdCloudLog.PublishException(global::daldaTia.Utilities.ExceptionType.Warning, ex, "GetWMailFileProperties");
			}

			// Runs after the catch, so the temporary copy is removed whether or not reading
			// failed.
			FileUtil.DeleteFile(tempFullPath);

			return metaData;
		}

		/// <summary>
		/// Edits the original package in place, so it bails out when the file is in use. Returns
		/// the XML of the last matching tag, because the loop does not stop at the first match, or
		/// an empty string when nothing was removed.
		/// </summary>
		internal static string RemoveWMailFileProperties(Microsoft.Office.Interop.Visio.Application application, object oDocument, string matchingEmail)
		{
			// This relationship ID is deleted from the package only when no tags remain after
			// removal.
			string relID = "iManVId1";
			string metaData = String.Empty;
			Document targetDocument = oDocument as Document;
			if (targetDocument == null)
			{
				return metaData;
			}
			if (FileUtil.IsInUse(targetDocument.FullName))
			{
				Log.Info("Can't remove mail properties due to " + targetDocument.FullName + " is in use. ");
				return metaData;
			}
			try
			{
				using (Package visioPackage = Package.Open(targetDocument.FullName, FileMode.Open, FileAccess.ReadWrite))
				{
					if (visioPackage.PartExists(new Uri(CUSTOMXMLPART_URI_VISIO, UriKind.Relative)))
					{
						Uri imanUri = PackUriHelper.CreatePartUri(new Uri(CUSTOMXMLPART_URI_VISIO_CUSTOMXML, UriKind.Relative));
						PackagePart imanPart = null;
						try
						{
							imanPart = visioPackage.GetPart(imanUri);
							if (imanPart != null)
							{
								bool toRemove = false;
								var oldTags = ReadWMailTags(imanPart);
								if (oldTags != null)
								{
									foreach (global::daldaTia.IWInterfaces.IWMailFileProperties item in oldTags.Tags)
									{
										if (item != null && item.IsEmailDomainMatched(matchingEmail))
										{
											metaData = item.ToXml();
											oldTags.RemoveAllMatches(item);
											toRemove = true;
										}
									}
								}

								// The part is deleted and recreated rather than rewritten. When
								// tags remain, a fresh "application/xml" part holds them; when
								// none remain, only the relationship is dropped.
								if (toRemove)
								{
									visioPackage.DeletePart(imanUri);
									if ((oldTags != null) && (oldTags.Tags.Count() > 0))
									{
										imanPart = visioPackage.CreatePart(imanUri, "application/xml");
										WriteiManProperties(imanPart, oldTags);
									}
									else
									{
										visioPackage.DeleteRelationship(relID);
									}
								}
							}
						}
						catch (Exception ex)
						{
							WProdCloudLog.PublishException(global::daldaTia.Utilities.ExceptionType.Error, ex, "VisioO15Patcher::RemoveMailFileWProperties");
						}

					}
				}
			}
			catch (Exception ex)
			{
				// Failures opening the package are logged at debug level only, and the result
				// stays empty.
				WProdCloudLog.PublishException(global::daldaTia.Utilities.ExceptionType.Debug, ex, "RemoveWMailFileProperties");
			}
			return metaData;
		}

		#region PackageFile

		/// <summary>
		/// A null part throws. Nothing is written when the tag set is null or empty.
		/// FileMode.Create truncates the part stream, so the old content is replaced, not appended
		/// to. The tag text must parse as XML, or XDocument.Parse throws.
		/// </summary>
		private static void WriteiManProperties(PackagePart part, SmartPDFDocTags tags)
		{
			if (part == null)
			{
				throw new ArgumentNullException();
			}

			if ((tags != null) && (tags.Tags.Count() > 0))
			{
				using (Stream s = part.GetStream(FileMode.Create))
				{
					XDocument xdoc = XDocument.Parse(tags.ToString());
					xdoc.Save(s);
					s.Flush();
				}
			}
		}

		/// <summary>
		/// Reads the whole part as a string and hands it to SmartPDFDocTags.Create. A null part
		/// yields null.
		/// </summary>
		private static SmartPDFDocTags ReadWMailTags(PackagePart imanPart)
		{
			if (imanPart == null)
			{
				return null;
			}

			SmartPDFDocTags retVal = null;
			using (StreamReader reader = new StreamReader(imanPart.GetStream(FileMode.Open, FileAccess.Read)))
			{
				retVal = SmartPDFDocTags.Create(reader.ReadToEnd());
			}

			return retVal;
		}

		/// <summary>
		/// Same reading pattern as ReadWMailTags, but parses a single property set instead of a tag
		/// collection.
		/// </summary>
		protected static IWMailFileProperties ReadWMailProperties(PackagePart part)
		{
			if (part == null)
			{
				return null;
			}

			IWMailFileProperties retVal = null;
			using (StreamReader reader = new StreamReader(part.GetStream(FileMode.Open, FileAccess.Read)))
			{
				retVal = WMailFileProperties.FromXml(reader.ReadToEnd());
			}

			return retVal;
		}
		#endregion PackageFile

		#region VISIO2013 open and save		
		public static string[] GetVisioExtensions(bool b4Save)
		{
			// The array length is the format count, so that it lines up with the save-as index
			// list. The last two slots are null, and callers must allow for them.
			return new string[VISIO2013FORMATCOUNT] { VISIO2013EXTENSION_DRAWING, VISIO2013EXTENSION_STENCIL, VISIO2013EXTENSION_TEMPLATE,
				VISIO2013EXTENSION_MACROENABLEDDRAWING, VISIO2013EXTENSION_MACROENABLEDSTENCIL, VISIO2013EXTENSION_MACROENABLEDTEMPLATE,
				VISIO2013EXTENSION_20032010DRAWING, VISIO2013EXTENSION_2010WEBDRAWING, VISIO2013EXTENSION_20032010STENCIL,
				VISIO2013EXTENSION_20032010TEMPLATE, null, null};
		}

		/// <summary>
		/// Returns the first open document whose full path matches, ignoring case. Returns null for
		/// an empty name or when no document matches. COM exceptions pass through to the caller.
		/// </summary>
		internal static object GetOfficeObjectByFileName(Microsoft.Office.Interop.Visio.Application visioApp, string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
			{
				return null;
			}
			if (visioApp.Documents.Count > 0)
			{
				foreach (Document doc in visioApp.Documents)
				{
					if (string.Compare(doc.FullName, fileName, true) == 0)
					{
						return doc;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Same lookup, but exceptions are logged with the file name and turned into null.
		/// </summary>
		internal static object GetOfficeObjectByFileNameTryCatch(Microsoft.Office.Interop.Visio.Application visioApp, string fileName)
		{
			try
			{
				return GetOfficeObjectByFileName(visioApp, fileName);
			}
			catch (Exception ex)
			{
				WProdCloudLog.PublishException(global::daldaTia.Utilities.ExceptionType.Error, ex, "GetOfficeObjectByFileName: " + fileName);
			}
			return null;
		}

		/// <summary>
		/// Compares the given object with the active document by reference, so it is true only for
		/// the same document object.
		/// </summary>
		internal static bool IsActiveDocument(Microsoft.Office.Interop.Visio.Application visioApp, object objDocument)
		{
			if (visioApp.Documents.Count > 0)
			{
				Document curDoc = objDocument as Document;
				if (curDoc != null && visioApp.ActiveDocument == curDoc)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Stops at the first open document that BaseOfficeAppPatcher reports as new or checked
		/// out, based on its path, read-only flag and saved state. An exception is logged at trace
		/// level and returns whatever was found before it.
		/// </summary>
		internal static bool IsAnyCheckedoutdaldaTiaFiles(Microsoft.Office.Interop.Visio.Application visioApp)
		{
			Log.TraceEnter(0);
			bool foundCheckedOutFile = false;

			try
			{
				if (visioApp.Documents.Count > 0)
				{
					foreach (Document document in visioApp.Documents)
					{
						bool isReadOnly = IsFileReadOnly(document);
						if (BaseOfficeAppPatcher.IsNewOrCheckedoutiManFile(document.FullName, isReadOnly, document.Saved))
						{
							foundCheckedOutFile = true;
							break;
						}
					}
				}
			}
			catch (Exception ex)
			{
				WProdCloudLog.PublishException(global::daldaTia.Utilities.ExceptionType.Trace, ex, "IsAnydaldaTiaFiles");
			}
			Log.TraceExit(string.Format("return : {0}", foundCheckedOutFile), 0);
			return foundCheckedOutFile;
		}

		/// <summary>
		/// Searches the application's COM add-ins for the one whose ProgId equals the literal and
		/// returns its exposed Object. Returns null when none matches.
		/// </summary>
		internal static object GetWrapCommandManager(Microsoft.Office.Interop.Visio.Application visioApp)
		{
			object ret = null;
			foreach (var vsTOAppCOMAddIn in visioApp.COMAddIns)
			{
				COMAddIn txCOMAddIn = vsTOAppCOMAddIn;
				if (txCOMAddIn.ProgId == "daldaTia.VisioVstoAddIn.15")
				{
					ret = txCOMAddIn.Object;
					break;
				}
			}
			return ret;
		}

		/// <summary>
		/// Adds a hyperlink to each shape in the active window's selection for the three listed
		/// operations, using LinkedTarget as the address. The description is the display text when
		/// it differs from the target, otherwise the file name. It returns true once LinkedTarget
		/// is set and no exception occurs, even if no shape was linked. COM errors and other errors
		/// are logged and shown before it returns false.
		/// </summary>
		internal static bool InsertHyperLink(Microsoft.Office.Interop.Visio.Application visApp, IWAddinFile wsFile, IWEnumAttemptFileOperation enumAttemptFileOperation)
		{
			if (wsFile == null)
			{
				return false;
			}
			if (visApp.Documents.Count == 0 || visApp.ActiveWindow == null)
			{
				return false;
			}
			if (!string.IsNullOrEmpty(wsFile.LinkedTarget))
			{
				try
				{
					if (visApp.ActiveWindow.Selection != null && enumAttemptFileOperation == IWEnumAttemptFileOperation.AF_PaserAddLink4Drag2Outlook ||
						enumAttemptFileOperation == IWEnumAttemptFileOperation.AF_ParserPreviewAttachment2Outlook ||
						enumAttemptFileOperation == IWEnumAttemptFileOperation.AF_ParserPreviewLink2Outlook)
					{
						// Selection items that are not shapes are skipped by the cast.
						foreach (object shape in visApp.ActiveWindow.Selection)
						{
							Microsoft.Office.Interop.Visio.Shape targetShape = shape as Microsoft.Office.Interop.Visio.Shape;
							if (targetShape != null)
							{
								Microsoft.Office.Interop.Visio.Hyperlink hyperLink = targetShape.AddHyperlink();
								hyperLink.Address = wsFile.LinkedTarget;
								if (wsFile.LinkDisplayText != wsFile.LinkedTarget)
								{
									hyperLink.Description = wsFile.LinkDisplayText;
								}
								else
								{
									hyperLink.Description = wsFile.Name;
								}
							}
						}
					}
					return true;
				}
				catch (System.Runtime.InteropServices.COMException comEx)
				{
					WProdCloudLog.PublishException(global::daldaTia.Utilities.ExceptionType.Error, comEx, string.Empty);
					using (new EnableThemingInScope(true))
						iwErrorBox.Show(string.Format(LocalizableResources.ERROR_INSERTLINK, wsFile.FullName), comEx, null, null, true);
				}
				catch (Exception ex)
				{
					WProdCloudLog.PublishException(global::daldaTia.Utilities.ExceptionType.Error, ex, string.Empty);
					using (new EnableThemingInScope(true))
						iwErrorBox.Show(string.Format(LocalizableResources.ERROR_INSERTLINK, wsFile.FullName), ex, null, null, true);
				}
			}
			return false;
		}

		/// <summary>
		/// Visio reports ReadOnly as a number, so any non-zero value counts as read-only. A null or
		/// non-document object is not read-only.
		/// </summary>
		internal static bool IsFileReadOnly(object objDocument)
		{
			var doc = objDocument as Document;
			return doc != null && doc.ReadOnly != 0;
		}

		/// <summary>
		/// Paths are compared exactly, with case. When no open document matches, null reaches the
		/// overload above and the result is false.
		/// </summary>
		internal static bool IsFileReadOnly(Microsoft.Office.Interop.Visio.Application visioApp, string filePathToCheck)
		{
			try
			{
				if (visioApp.Documents.Count > 0)
				{
					Document foundFile = null;
					foreach (Document file in visioApp.Documents)
					{
						if (file.FullName == filePathToCheck)
						{
							foundFile = file;
							break;
						}
					}
					return IsFileReadOnly(foundFile);
				}
			}
			catch (Exception ex)
			{
				WProdCloudLog.PublishException(global::daldaTia.Utilities.ExceptionType.Trace, ex, "IsFileReadOnly");
			}

			return false;
		}

		/// <summary>
		/// Treats "no documents" and "no object" as already saved, returning true. An object that
		/// is not a document returns false.
		/// </summary>
		internal static bool IsFileSaved(Microsoft.Office.Interop.Visio.Application visioApp, object oFile)
		{
			if (visioApp.Documents.Count == 0 || oFile == null)
			{
				return true;
			}
			Document targetDoc = oFile as Document;
			return targetDoc != null && targetDoc.Saved;
		}

		/// <summary>
		/// Saving is allowed whenever any document is open. Otherwise a warning is shown if UI is
		/// set.
		/// </summary>
		internal static bool IsSaveAllowed(Microsoft.Office.Interop.Visio.Application visioApp, bool UI)
		{
			if (visioApp.Documents.Count > 0)
			{
				return true;
			}

			if (UI)
				iwMessageBox.Show(string.Format(LocalizableResources.IDS_NO_ACTIVE_DOCUMENT_SAVE, LocalizableResources.IDS_DOCUMENT), LocalizableResources._DALDATIA_NORMAL, MessageBoxButtons.OK, MessageBoxIcon.Warning);

			return false;
		}

		/// <summary>
		/// True only when the object is a document and Close did not throw. The document is closed
		/// without saving here, so the caller must save first.
		/// </summary>
		internal static bool CloseFile(object objDoc)
		{
			Log.TraceEnter(0);
			bool retVal = false;
			try
			{
				Document visioDocument = objDoc as Document;
				if (visioDocument != null)
				{
					visioDocument.Close();
					retVal = true;
				}
			}
			catch (System.Exception ex)
			{
				WProdCloudLog.PublishException(global::daldaTia.Utilities.ExceptionType.Debug, ex, "CloseFile");
			}

			Log.TraceExit(0);
			return retVal;
		}

		/// <summary>
		/// Call native FileOpen to open Visio file.
		/// </summary>
		/// <param name="visioApp"></param>
		/// <param name="defaultPath"></param>
		/// <returns></returns>
		internal static bool NativeFileOpen(Microsoft.Office.Interop.Visio.Application visioApp, string defaultPath)
		{
			Log.TraceEnter(0);
			bool retVal = false;
			// Success is detected by comparing the document count before and after the built-in
			// FileOpen command, since that command returns no result. For example, two documents
			// before and three after gives true.
			int prevDocCount = GetDocumentCount(visioApp, false, string.Empty);
			try
			{
				visioApp.CommandBars.ExecuteMso("FileOpen");
				if (visioApp.Documents.Count > prevDocCount)
				{
					retVal = true;
				}
			}
			catch (Exception ex)
			{
				WProdCloudLog.PublishException(global::daldaTia.Utilities.ExceptionType.Trace, ex, string.Empty);
			}
			Log.TraceExit(0);

			return retVal;
		}

		/// <summary>
		/// Returns 0 both when the file is already open and after opening it, and -1 after a logged
		/// and displayed error. Cancel is set only for a newly opened document that has an empty
		/// Path, unless the operation is AF_OpendaldaTiaDocument.
		/// </summary>
		internal static int OpenDocument(Microsoft.Office.Interop.Visio.Application visioApp, string fileName, IWEnumAttemptFileOperation wsOpenType, ref bool Cancel)
		{
			try
			{
				if (GetOfficeObjectByFileName(visioApp, fileName) != null)
				{
					return 0; // doc has opened, no need to do anything.
				}

				// The open flag is built on top of the format count: 12 + 2 = 14 for the
				// write-protected case, 12 + 32 = 44 otherwise.
				short nLocalAlternateFlag = VisioO15Patcher.VISIO2013FORMATCOUNT;

				if (wsOpenType == IWEnumAttemptFileOperation.AF_OpendaldaTiaDocument
					|| FileUtil.IsReadOnly(fileName))
				{
					nLocalAlternateFlag = VisioO15Patcher.VISIO2013FORMATCOUNT + 2; // opened write-protected
				}
				else
				{
					nLocalAlternateFlag = VisioO15Patcher.VISIO2013FORMATCOUNT + 32;
				}
				Document visDoc = visioApp.Documents.OpenEx(fileName, nLocalAlternateFlag);
				if (visDoc != null && (wsOpenType != IWEnumAttemptFileOperation.AF_OpendaldaTiaDocument) && (string.IsNullOrEmpty(visDoc.Path)))
				{
					Cancel = true;
				}

				return 0;
			}
			catch (Exception ex)
			{
				WProdCloudLog.PublishException(global::daldaTia.Utilities.ExceptionType.Error, ex, string.Empty);
				using (new EnableThemingInScope(true))
				{
					iwErrorBox.Show(ex, null, null, true);
				}
			}
			return -1;
		}

		/// <summary>
		/// Saves a copy of the document under a new name.
		/// </summary>
		/// <param name="visApp"></param>
		/// <param name="objDocument"></param>
		/// <param name="newFileName"></param>
		/// <returns></returns>
		internal static bool SaveDocumentCopyAs(Microsoft.Office.Interop.Visio.Application visApp, object objDocument, string newFileName)
		{
			// Copies the file on disk, so the result is true only when the document is saved and
			// the disk file matches it. An unsaved document returns false with no message. The
			// target name must differ from the source, compared without regard to case.
			bool retVal = false;
			Log.TraceEnter(string.Format("SaveDocumentAsCopy - new file name: {0}", newFileName), 0);
			try
			{
				Document targetDocument = objDocument as Document;
				if (targetDocument == null)
				{
					throw new ArgumentNullException();
				}

				if (string.Compare(targetDocument.FullName, newFileName, true) == 0)
				{
					throw new ArgumentOutOfRangeException("source and target name cannot be the same");
				}

				if (targetDocument.Saved)
				{
					// Doc is in sync with the file, immediately save as a copy.
					FileUtil.FileCopy(targetDocument.FullName, newFileName, true);
					retVal = true;
				}
			}
			catch (System.Runtime.InteropServices.COMException comEx)
			{
				WProdCloudLog.PublishException(global::daldaTia.Utilities.ExceptionType.Debug, comEx, "SaveDocumentAsCopy");
				using (new EnableThemingInScope(true))
				{
					iwErrorBox.Show(comEx.Message, comEx, "VisioO15Patcher::SaveDocumentAsCopy", null, true);
				}
			}
			catch (Exception ex)
			{
				WProdCloudLog.PublishException(global::daldaTia.Utilities.ExceptionType.Debug, ex, "SaveDocumentAsCopy");
				using (new EnableThemingInScope(true))
				{
					iwErrorBox.Show(ex, "VisioO15Patcher::SaveDocumentAsCopy", null, true);
				}
			}
			Log.TraceExit(0);
			return retVal;
		}

		/// <summary>
		/// Saves the document, or saves it under a new name with the given format.
		/// </summary>
		/// <param name="visioApp"></param>
		/// <param name="objDocument"></param>
		/// <param name="newFileName"></param>
		/// <param name="fileFormat"></param>
		/// <param name="flag"></param>
		/// <returns></returns>
		internal static bool SaveVisioDocumentWatchFormatInstalled(Microsoft.Office.Interop.Visio.Application visioApp, object objDocument, string newFileName, int fileFormat, object flag)
		{
			// A non-document object falls back to the active document. The same path, compared
			// without regard to case, triggers a plain Save; any other path triggers SaveAsEx.
			// Success means the target file exists afterwards: a file that did not exist before is
			// checked again after saving. A file that already existed counts as success without a
			// new check.
			Log.TraceEnter(0);
			bool retVal = false;
			Document targetDocument = objDocument as Document;
			if (targetDocument == null)
			{
				targetDocument = visioApp.ActiveDocument;
			}
			int existingBeforeSaved = FileUtil.FileExists(newFileName);

			if (string.Compare(targetDocument.FullName, newFileName, true) == 0)
			{
				targetDocument.Save();
			}
			else
			{
				// -1 selects the native save format instead of passing -1 through to SaveAsEx.
				if ((dynamic)flag == -1)
				{
					flag = (short)global::daldaTia.IWInterfaces.Constants.VisioSaveAsDrawingFormat.visSaveAsNative;
				}
				// A name with no extension gets one from the format index. For example,
				// "C:\out\plan" with format 1 becomes "C:\out\plan.vssx". An index outside 0–9
				// throws from GetVisioFileExtension.
				if (string.IsNullOrEmpty(System.IO.Path.GetExtension(newFileName)))
				{
					newFileName = newFileName + "." + GetVisioFileExtension(fileFormat);
				}
				FileUtil.EnsureDirectoryExists(newFileName, true);
				targetDocument.SaveAsEx(newFileName, (dynamic)flag);
			}

			if (existingBeforeSaved == FileUtil.FileExistResult.fileNotExisted)
			{
				existingBeforeSaved = FileUtil.FileExists(newFileName);
				Log.Info(string.Format("New file created at {0}", newFileName));
			}

			retVal = existingBeforeSaved == FileUtil.FileExistResult.fileExisted;

			Log.Debug(string.Format("SaveVisioDocumentWatchFormatInstalled - {0}: {1}", newFileName, retVal ? "succeeded" : "failed"), 0);
			Log.TraceExit(0);
			return retVal;
		}

		/// <summary>
		/// Returns true once Save runs without an exception on a document. The Saved flag read
		/// afterwards only goes to the trace log and does not change the result.
		/// </summary>
		internal static bool SavingDocument(Microsoft.Office.Interop.Visio.Application visioApp, object objDocument)
		{
			Log.TraceEnter(0);
			bool retVal = false;
			bool isSaved = false;
			if (visioApp.Documents.Count > 0)
			{
				try
				{
					Document targetDocument = objDocument as Document;
					if (targetDocument != null)
					{
						targetDocument.Save();
						isSaved = targetDocument.Saved;
						retVal = true;
					}
				}
				catch (Exception ex)
				{
					WProdCloudLog.PublishException(global::daldaTia.Utilities.ExceptionType.Trace, ex, "SavingDocument");
				}
			}

			Log.TraceExit(string.Format("return : {0}, file is saved: {1}", retVal, isSaved), 0);
			return retVal;
		}

		/// <summary>
		/// Converts legacy drawing, web drawing, stencil and template files to the matching newer
		/// extension. For example, "C:\d\plan.vsd" is saved as "C:\d\plan.vsdx". The original file
		/// is then deleted, and the document profile and the add-in file's name, extension and path
		/// are moved to the new path.
		/// </summary>
		internal static bool UpgradeDocument(Microsoft.Office.Interop.Visio.Application visApp, ref IWAddinFile addinFile, bool uiVisible = true)
		{
			Document doc = addinFile.Object as Document;
			if (doc == null)
			{
				return false;
			}
			if (FileUtil.FileExists(doc.FullName) == FileUtil.FileExistResult.fileNotExisted)
			{
				return false;
			}

			var extension = System.IO.Path.GetExtension(doc.FullName).TrimStart('.');
			string newExtension = string.Empty;
			// A C# switch on a string is case-sensitive, so an upper-case extension such as "VSD"
			// matches no case and the method returns false.
			switch (extension)
			{
				case VISIO2013EXTENSION_20032010DRAWING:
				case VISIO2013EXTENSION_2010WEBDRAWING:
					newExtension = VISIO2013EXTENSION_DRAWING;
					break;
				case VISIO2013EXTENSION_20032010STENCIL:
					newExtension = VISIO2013EXTENSION_STENCIL;
					break;
				case VISIO2013EXTENSION_20032010TEMPLATE:
					newExtension = VISIO2013EXTENSION_TEMPLATE;
					break;
			}

			if (string.IsNullOrEmpty(newExtension))
			{
				return false;
			}

			var oldFullName = doc.FullName;
			var wDoc = addinFile.WDocument;

			// The profile is removed before saving. On the failure path below it is written back
			// under the unchanged name, so the profile is not lost.
			WDocProfileManager.RemoveDocumentProfile(oldFullName);

			string newFullName = System.IO.Path.ChangeExtension(doc.FullName, newExtension);
			short fileFormat = (short)global::daldaTia.IWInterfaces.Constants.VisioSaveAsDrawingFormat.visSaveAsDrawing;
			doc.SaveAsEx(newFullName, fileFormat);

			// If SaveAsEx did not change the document's name, the upgrade did not take effect, so
			// the caller gets false and keeps the old file.
			if (string.Compare(doc.FullName, oldFullName, true) == 0)
			{
				WDocProfileManager.WriteDocumentProfile(addinFile.WDocument, doc.FullName);
				return false;
			}

			if (wDoc != null)
			{
				wDoc.FilePath = doc.FullName;
				wDoc.New_CheckoutPath = doc.FullName;
				WDocProfileManager.WriteDocumentProfile(wDoc, doc.FullName);
			}
			addinFile.FullName = doc.FullName;
			addinFile.Extension = System.IO.Path.GetExtension(doc.FullName);
			addinFile.Name = System.IO.Path.GetFileName(doc.FullName);

			// The old file is deleted only after the document has moved to its new name, so the
			// data stays on disk throughout.
			if (FileUtil.FileExists(oldFullName) == FileUtil.FileExistResult.fileExisted)
			{
				FileUtil.DeleteFile(oldFullName);
			}

			return true;
		}

		/// <summary>
		/// Maps a save-as index from 0 to 9 to its extension. Any other index, including 10 and 11,
		/// which fill the extension array with nulls, throws ArgumentOutOfRangeException.
		/// </summary>
		internal static string GetVisioFileExtension(int index)
		{
			string fileExtension = "";
			switch (index)
			{
				case VISIO2013SAVEFORMATINDEX_DRAWING:
					fileExtension = VISIO2013EXTENSION_DRAWING;
					break;
				case VISIO2013SAVEFORMATINDEX_STENCIL:
					fileExtension = VISIO2013EXTENSION_STENCIL;
					break;
				case VISIO2013SAVEFORMATINDEX_TEMPLATE:
					fileExtension = VISIO2013EXTENSION_TEMPLATE;
					break;
				case VISIO2013SAVEFORMATINDEX_MACROENABLEDDRAWING:
					fileExtension = VISIO2013EXTENSION_MACROENABLEDDRAWING;
					break;
				case VISIO2013SAVEFORMATINDEX_MACROENABLEDSTENCIL:
					fileExtension = VISIO2013EXTENSION_MACROENABLEDSTENCIL;
					break;
				case VISIO2013SAVEFORMATINDEX_MACROENABLEDTEMPLATE:
					fileExtension = VISIO2013EXTENSION_MACROENABLEDTEMPLATE;
					break;
				case VISIO2013SAVEFORMATINDEX_20032010DRAWING:
					fileExtension = VISIO2013EXTENSION_20032010DRAWING;
					break;
				case VISIO2013SAVEFORMATINDEX_2010WEBDRAWING:
					fileExtension = VISIO2013EXTENSION_2010WEBDRAWING;
					break;
				case VISIO2013SAVEFORMATINDEX_20032010STENCIL:
					fileExtension = VISIO2013EXTENSION_20032010STENCIL;
					break;
				case VISIO2013SAVEFORMATINDEX_20032010TEMPLATE:
					fileExtension = VISIO2013EXTENSION_20032010TEMPLATE;
					break;
				default:
					throw new ArgumentOutOfRangeException(string.Format("index out of range: {0}", index));
			}

			return fileExtension;
		}

		/// <summary>
		/// Get generic save as PDF/XPS control.
		/// </summary>
		/// <returns></returns>
		internal static IExportOptionsControl GetExportOptionsControl()
		{
			return new VisioExportOptionsControl(new ExportVisioParameters());
		}

		/// <summary>
		/// Converts current document to a fixed format file.
		/// </summary>
		/// <param name="documentToSave"></param>
		/// <param name="exportAsFixedFormatVisioParams"></param>
		internal static bool ConvertDocumentWithParams(object documentToSave, IExportAsFixedFormatVisioParams exportAsFixedFormatVisioParams)
		{
			Log.TraceEnter(0);
			bool retVal = false;
			try
			{
				Document visioDocument = documentToSave as Document;
				if (visioDocument == null || exportAsFixedFormatVisioParams == null)
				{
					throw new ArgumentNullException();
				}
				// A null output name is rejected before ToString, which would otherwise throw a
				// less specific exception.
				if (exportAsFixedFormatVisioParams.OutputFileName == null)
				{
					throw new ArgumentOutOfRangeException("OutputFileName");
				}

				var outputFileName = exportAsFixedFormatVisioParams.OutputFileName.ToString();
				string outputFileExtension = System.IO.Path.GetExtension(outputFileName?.ToString());
				if (!string.IsNullOrEmpty(outputFileExtension))
					outputFileExtension = outputFileExtension.TrimStart('.');

				if (string.Compare(outputFileExtension, EXTENSION_XPS, true) == 0 && exportAsFixedFormatVisioParams.ExportFormat != VisFixedFormatTypes.visFixedFormatXPS)
				{
					exportAsFixedFormatVisioParams.ExportFormat = VisFixedFormatTypes.visFixedFormatXPS;
				}
				else if (string.Compare(outputFileExtension, EXTENSION_PDF, true) == 0 && exportAsFixedFormatVisioParams.ExportFormat != VisFixedFormatTypes.visFixedFormatPDF)
				{
					exportAsFixedFormatVisioParams.ExportFormat = VisFixedFormatTypes.visFixedFormatPDF;
				}

			visioDocument.ExportAsFixedFormat(exportAsFixedFormatVisioParams.ExportFormat, outputFileName, exportAsFixedFormatVisioParams.Intent, exportAsFixedFormatVisioParams.Range,
					   exportAsFixedFormatVisioParams.Start, exportAsFixedFormatVisioParams.End, exportAsFixedFormatVisioParams.ColorAsBlack,
					   exportAsFixedFormatVisioParams.IncludeBackground, exportAsFixedFormatVisioParams.IncludeDocProperties, exportAsFixedFormatVisioParams.DocStructureTags,
					   exportAsFixedFormatVisioParams.UseISO19005_1, Type.Missing);
				// The export call returns nothing, so the file's presence on disk is the only sign
				// that it succeeded.
				if (FileUtil.FileExists(outputFileName) == FileUtil.FileExistResult.fileExisted)
				{
					retVal = true;
				}
			}
			catch (System.Runtime.InteropServices.COMException comEx)
			{
				WProdCloudLog.PublishException(global::daldaTia.Utilities.ExceptionType.Debug, comEx, "ConvertDocumentWithParams");
				using (new EnableThemingInScope(true))
				{
					iwErrorBox.Show(comEx.Message, comEx, "VisioO15Patcher::ConvertDocumentWithParams", null, true);
				}
			}
			catch (Exception ex)
			{
				WProdCloudLog.PublishException(global::daldaTia.Utilities.ExceptionType.Debug, ex, "ConvertDocumentWithParams");
				using (new EnableThemingInScope(true))
				{
					iwErrorBox.Show(ex, "VisioO15Patcher::ConvertDocumentWithParams", null, true);
				}
			}
			Log.TraceExit(0);
			return retVal;
		}
		#endregion VISIO2013 open and save
	}

}
