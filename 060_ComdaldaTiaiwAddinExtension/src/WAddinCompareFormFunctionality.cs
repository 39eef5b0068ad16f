/*
 * Backs a document-compare form in Word by keeping a cache of candidate files. The cache is keyed
 * by display name in sortedfiles and mirrored in insertion order in files. InitFileList fills it
 * from Word's visible open documents and then from Word's recent-files list, and the
 * remote-selection methods add entries picked in a repository browse dialog. Each new name can be
 * pushed to the form through the add delegate. Each entry's ObjectID holds a token for its origin:
 * repository document, plain path, or unsaved in-memory document. Names chosen on the form are
 * resolved into WAddinFile objects for the original and revised slots, and tooltip text is built
 * from document metadata. sortedfiles and files must be assigned before entries are added;
 * otherwise the failure is caught and logged and nothing is added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwCommandUtilities;
using Com.daldaTia.WorkOfficeAddIn.Patcher;

using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

using Microsoft.Office.Interop.Word;

namespace Com.daldaTia.iwAddinExtension
{
	public class WAddinCompareFormFunctionality : IfWAddinCompareFormFunctionality
	{
		#region Type Declaration

		private string applicationName;
		private object applicationObject;
		/// <summary>
		/// Shared context cache passed to each WAddinOpenFiles.Initialize; the browse and open
		/// methods remove selection keys from it before and after each use.
		/// </summary>
		private WContextItems oWSCache;
		/// <summary>
		/// Maps display name to WAddinFile, and keys are unique: AddToFileList ignores a name that
		/// is already present. files must hold the same objects, so every add or remove here is
		/// paired with one on files.
		/// </summary>
		private Hashtable sortedfiles;
		private WOptions wOptions;
		/// <summary>
		/// Flags that were never set read as false through GetCompareAndCombineFormFlag.
		/// </summary>
		private Dictionary<CompareAndCombineFlags, bool> flagsDictionary = new Dictionary<CompareAndCombineFlags, bool>();

		// constant tokens
		private const string tokenObjectID = ":ObjectID:";
		/// <summary>
		/// These three tokens, with tokenObjectID above, are stored in ObjectID of each cached
		/// WAddinFile and compared by string equality to choose how an entry is resolved:
		/// repository profile, plain local or URL path, or unsaved document.
		/// </summary>
		private const string tokenFilePath = ":FilePath:";
		private const string tokenInMemory = ":InMemory:";
		/// <summary>
		/// Public fields that back the OriginalDocument and RevisedDocument properties, so they can
		/// be read or replaced without the property.
		/// </summary>
		public WAddinFile originalDocument;
		public WAddinFile revisedDocument;

		// string literals
		private const string stringCompare = "Compare";
		/// <summary>
		/// Both delegates receive the display name, which is also the sortedfiles key.
		/// </summary>
		public delegate void AddToFormComboBoxDelegate(object param);
		public delegate void RemoveFromFormComboBoxDelegate(object param);

		/// <summary>
		/// Lower-case path fragment; RemoveResendFiles looks for it in the lower-cased full names
		/// of plain-path entries.
		/// </summary>
		private const string tokenRecentFilePathLower = "daldatia\\work\\filemru";
		private WordCompareDestination destination;
		private WordGranularity granularityLevel;
		private ArrayList files;
		
		/// <summary>
		/// 1024 is both the byte threshold below which the size is shown in bytes only and the
		/// divisor for each step up the size-unit list.
		/// </summary>
		private const int fileInfoLengthMax = 1024;
		/// <summary>
		/// Both delegates are optional; each call site checks for null first.
		/// </summary>
		private RemoveFromFormComboBoxDelegate removeFromComboBox;
		private AddToFormComboBoxDelegate addToFormComboBox;

		#endregion

		#region Constructor

		/// <summary>
		/// Construct instance of WAddinCompareFormFunctionality
		/// </summary>
		/// <param name="inApplicationObject">Microsoft Application COM object</param>
		/// <param name="inOWSCache">OWS context</param>
		/// <param name="inApplicationName">Microsoft Application Name</param>
		/// <param name="inWOptions">OWS options</param>
		public WAddinCompareFormFunctionality(object inApplicationObject, WContextItems inOWSCache,
			string inApplicationName, WOptions inWOptions)
		{
			// No validation is done here, and sortedfiles and files stay null until they are set
			// through the properties or the FromRemote methods.
			this.applicationObject = inApplicationObject;
			this.oWSCache = inOWSCache;
			this.applicationName = inApplicationName;
			this.wOptions = inWOptions;
		}

		#endregion


		#region Properties

		/// <summary>
		/// Set delegate AddToFormComboBox that will populate form object combo box
		/// </summary>
		public AddToFormComboBoxDelegate AddToFormComboBox
		{
			set { this.addToFormComboBox = value; }
		}

		/// <summary>
		/// Set delegate RemoveFromFormComboBox that will remove value from form object combo box
		/// </summary>
		public RemoveFromFormComboBoxDelegate RemoveFromFormComboBox
		{
			set { this.removeFromComboBox = value; }
		}

		/// <summary>
		/// Get/Set WOptions for compare operation
		/// </summary>
		public WOptions Options
		{
			get { return wOptions; }
			set { wOptions = value; }
		}

		/// <summary>
		/// Get/Set WAddinFile original file for compare
		/// </summary>
		public WAddinFile OriginalDocument
		{
			get { return originalDocument;}
			set { originalDocument = value;}
		}

		/// <summary>
		/// Get/Set WAddinFile revised file for compare
		/// </summary>
		public WAddinFile RevisedDocument
		{
			get { return revisedDocument; }
			set { revisedDocument = value; }
		}

		/// <summary>
		/// Get/Set WordCompareDestination destination
		/// </summary>
		public WordCompareDestination Destination
		{
			get { return destination; }
			set { destination = value; }
		}

		/// <summary>
		/// Get/Set WordGranularity granularityLevel
		/// </summary>
		public WordGranularity GranularityLevel
		{
			get { return granularityLevel; }
			set { granularityLevel = value; }
		}

		
		#endregion
		
		/// <summary>
		/// sortedfiles returns the recently opened document files by sorting order
		/// </summary>
		public Hashtable Sortedfiles
		{
			get
			{
				return sortedfiles;
			}
			set
			{
				sortedfiles = value;
			}
		}

		/// <summary>
		/// Gets the files.
		/// </summary>
		/// <value>
		/// The files.
		/// </value>
		public ArrayList Files
		{
			get
			{
				return files;
			}
			set
			{
				files = value;
			}
		}

		/// <summary>
		/// Uses TryGetValue so an unknown flag returns false instead of throwing.
		/// </summary>
		public bool GetCompareAndCombineFormFlag(CompareAndCombineFlags flagIdentifier)
		{
			bool flag;
			bool returnFlagValue = false;
			
			if (!flagsDictionary.TryGetValue(flagIdentifier, out flag))
			{
				return returnFlagValue;
			}

			return flag;
		}

		public void SetCompareAndCombineFormFlag(CompareAndCombineFlags flagIdentifier, bool flag)
		{
			// The indexer adds a missing flag or overwrites an existing one.
			flagsDictionary[flagIdentifier] = flag;
		}

		/// <summary>
		/// Downloads the document.
		/// </summary>
		/// <param name="wFile">The WAddinFile file.</param>
		/// <param name="checkout">if set to <c>true</c> checkout the document.</param>
		public virtual void DownloadDocument(IWAddinFile wFile, bool checkout)
		{
			// Runs the repository open command for wFile so a local copy exists, then copies the
			// resulting path and document back into wFile. It returns early, with wFile unchanged,
			// for a null file, a missing or virtual document, a URL, or a local file that is
			// locked or already open in the host.
			Log.TraceEnter();

			if (wFile == null)
			{
				Log.TraceExit("wFile is null.");
				return;
			}

			// avoid DMS anomaly: documents being manually attached.
			if (wFile.WDocument == null || wFile.WDocument.IsVirtual ||
				(!string.IsNullOrEmpty(wFile.WDocument.VirtualID)))
			{
				Log.TraceExit("Not a valid WDocument.");
				return;
			}

			try
			{
				// The URL and in-use checks run only when FullName is set; with an empty name the
				// open command runs directly.
				if (!string.IsNullOrEmpty(wFile.FullName))
				{
					if (UrlUtil.IsValidURL(wFile.FullName))
					{
						Log.Debug("Will skip the web file: " + wFile.FullName);
						Log.TraceExit();
						return;
					}

					if (File.Exists(wFile.FullName))
					{
						// A file the host application already has open is skipped the same way as
						// a file locked by another process.
						if (FileUtil.IsInUse(wFile.FullName) ||
							 BaseOfficeAppPatcher.GetOfficeObjectByFileName(applicationObject, wFile.FullName) != null)
						{
							Log.Debug("Will skip in used file: " + wFile.FullName);
							Log.TraceExit();
							return;
						}
					}
				}

				WAddinOpenFiles oWOpenFiles = new WAddinOpenFiles();
				// Old selection and command keys are cleared from the shared cache, so the open
				// command works only with the items this method adds below.
				this.oWSCache.RemoveByName("daldaTia.SelectedCommand");
				oWOpenFiles.Initialize(oWSCache);
				oWOpenFiles.FileOpenType = IWEnumAttemptFileOperation.iwCOpenRead;
				oWOpenFiles.ContextItems.RemoveByName("daldaTia.SelectedWObject");
				oWOpenFiles.ContextItems.RemoveByName("daldaTia.SelectedWObjects");
				oWOpenFiles.ContextItems.RemoveByName("daldaTia.Open.SelectedDocuments");
				// Tell WOpenFile that it should not prompt user to select versions. All files will be opened
				// using latest version.
				oWOpenFiles.ContextItems.Add("daldaTia.NoVersionPrompts", true);

				// With a repository ID the document is preselected and the dialog hidden; without
				// an ID, IsUIVisible is left as Initialize set it.
				if (!string.IsNullOrEmpty(wFile.WDocument.ID))
				{
					oWOpenFiles.ContextItems.Add("daldaTia.SelectedWObject", wFile.WDocument);
					oWOpenFiles.IsUIVisible = false;
				}

				oWOpenFiles.ContextItems.Add("daldaTia.Browse.ObjectType", IWEnumBrowseObjectType.iwObjtypeBrowseDocuments);
				oWOpenFiles.ApplicationName = this.applicationName;
				oWOpenFiles.ApplicationObject = this.applicationObject;
				oWOpenFiles.SelectionType = IWEnumSelectionType.iwTSingleSelection;
				oWOpenFiles.Options = wOptions;

				ArrayList arrCommandList = new ArrayList();

				// The command string is "label@number", where the number is the open-type enum
				// value: read-write when checking out, default otherwise.
				if (checkout == true)
				{
					oWOpenFiles.FileOpenType = IWEnumAttemptFileOperation.iwCOpenReadWrite;
					arrCommandList.Add(string.Format("{0}@{1}", LocalizableResources.IDS_SELECT,
						(int)IWEnumAttemptFileOperation.iwCOpenReadWrite));
				}
				else
				{
					arrCommandList.Add(string.Format("{0}@{1}", LocalizableResources.IDS_SELECT,
						(int)IWEnumAttemptFileOperation.iwCOpenDefault));
				}

				oWOpenFiles.ContextItems.Add("daldaTia.CommandList", arrCommandList);
				oWOpenFiles.ContextItems.Add("daldaTia.Browse.Caption", LocalizableResources.IDS_SELECT_FILE);

				oWOpenFiles.Execute();

				// The keys added for this call are removed after Execute because the context items
				// are shared with later commands.
				oWOpenFiles.ContextItems.RemoveByName("daldaTia.SelectedWObject");
				oWOpenFiles.ContextItems.RemoveByName("daldaTia.CommandList");
				oWOpenFiles.ContextItems.RemoveByName("daldaTia.Browse.Caption");
				oWOpenFiles.ContextItems.RemoveByName("daldaTia.Open.AllowDownload");
				oWOpenFiles.ContextItems.RemoveByName("daldaTia.NoVersionPrompts");
				oWOpenFiles.ContextItems.RemoveByName("daldaTia.SelectedCommand");

				// update the wFile WDocument instance, as it will be used after this call returns. 
				// otherwise, latest version will not be used.
				IWAddinFiles wAddinFiles = oWOpenFiles.FilesToOpen;
				// Only a single result is copied back; zero or several results leave wFile
				// unchanged.
				if (wAddinFiles != null && wAddinFiles.Count == 1)
				{
					IWAddinFile tempWFile = wAddinFiles.ItemByIndex(0);
					wFile.WDocument = tempWFile.WDocument;
					wFile.FullName = tempWFile.FullName;
					wFile.WDocument = tempWFile.WDocument;
				}
			}
			catch (Exception ex)
			{
				// Failures are logged and not rethrown, so the caller sees wFile as it was when
				// the exception occurred.
				WProdCloudLog.PublishException(ExceptionType.GeneralException, ex, "SelectDocument");
				return;
			}
			Log.TraceExit();
		}

		/// <summary>
		/// Called after a repository entry is added. It removes at most one plain-path entry whose
		/// full name contains the recent-files fragment and whose file name without extension
		/// starts the new display name, ignoring case. For example, a path ending in "Report.docx"
		/// matches the display name "Report_1". The entry is removed from both collections and from
		/// the combo box.
		/// </summary>
		private void RemoveResendFiles(string dispName, IWAddinFile addInFile)
		{
			foreach (DictionaryEntry de in sortedfiles)
			{
				IWAddinFile wfile = de.Value as IWAddinFile;
				if (wfile != null && wfile.ObjectID == tokenFilePath && wfile.FullName.ToLower().Contains(tokenRecentFilePathLower))
				{
					string fileName = Path.GetFileNameWithoutExtension(wfile.FullName);
					if (dispName.StartsWith(fileName, StringComparison.InvariantCultureIgnoreCase))
					{
						// Removes the matched cached entry. The loop returns at once, so the
						// Hashtable is never enumerated after it has been changed.
						sortedfiles.Remove(de.Key);
						files.Remove(wfile);
						// The delegate is copied to a local before the null check and the call.
						var preemptive = removeFromComboBox;
						if (preemptive != null) preemptive(de.Key);
						return;
					}
				}
			}
		}

		/// <summary>
		/// Adds to file list.
		/// </summary>
		/// <param name="wDoc">The w document.</param>
		/// <param name="dispName">The disp name.</param>
		/// <param name="tag">The tag.</param>
		/// <param name="token">The token.</param>
		/// <param name="addToCombo">if set to <c>true</c> [add to combo].</param>
		public void AddToFileList(IWDocument wDoc, string dispName, string tag, string token, bool addToCombo)
		{
			// Adds an entry only when dispName is new, so the first entry for a name wins and
			// later duplicates are dropped silently. The new WAddinFile takes dispName as
			// description, tag as FullName, token as ObjectID and wDoc as document. ReadOnly is
			// set only when tag names an existing file. A repository entry then triggers
			// RemoveResendFiles. Errors from that step are logged and shown; any other error is
			// only logged.
			Log.TraceEnter();
			try
			{
				if (sortedfiles.ContainsKey(dispName) == false)
				{
					var objWOFile = new WAddinFile()
					{
						DefaultDescription = dispName,
						FullName = tag,
						ObjectID = token,
						WDocument = wDoc
					};

					// FileExists returns an enum, and only fileExisted leads to the read-only
					// check, so missing files and URLs keep the default ReadOnly.
					if (FileUtil.FileExists(objWOFile.FullName) == FileUtil.FileExistResult.fileExisted)
					{
						objWOFile.ReadOnly = FileUtil.IsReadOnly(objWOFile.FullName);
					}

					sortedfiles.Add(dispName, objWOFile);
					files.Add(objWOFile);
					// The combo box is updated only when asked for and a delegate was set.
					if (addToCombo && null != addToFormComboBox)
					{
						addToFormComboBox(dispName);
					}

					if (token == tokenObjectID)
					{
						try
						{
							RemoveResendFiles(dispName, objWOFile);
						}
						catch(Exception ex)
						{
							WProdCloudLog.PublishException(ExceptionType.GeneralException, ex, String.Empty);
							using (new EnableThemingInScope(true))
							{
								iwErrorBox.Show(LocalizableResources.ERROR_COMPARE, ex);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				WProdCloudLog.PublishException(ExceptionType.GeneralException, ex, "AddToFileList");
			}
			Log.TraceExit();
		}

		/// <summary>
		/// Gets the resolved file path
		/// </summary>
		/// <param name="strDispName">File display name</param>
		/// <returns>WAddinFile</returns>
		public WAddinFile GetResolvedDocument(string strDisplayName)
		{
			// Resolves a display name by its token. A repository entry or in-memory entry is
			// returned from the cache as is. A plain-path entry is re-examined each time, as
			// traced below. An unknown name or other token returns null, and any exception also
			// gives null.
			WAddinFile resultWFile = null;
			IWDocument retWDocument = null;
			Log.TraceEnter();

			try
			{
				if (sortedfiles.ContainsKey(strDisplayName) == true)
				{
					IWAddinFile wFile = sortedfiles[strDisplayName] as IWAddinFile;
					if (wFile is { ObjectID: tokenObjectID })
					{
						try
						{
							Log.TraceExit();
							return wFile as WAddinFile;
						}
						catch (Exception ex)
						{
							WProdCloudLog.PublishException(ExceptionType.GeneralException, ex, String.Empty);
							using (new EnableThemingInScope(true))
							{
								iwErrorBox.Show(LocalizableResources.ERROR_COMPARE, ex);
							}
						}
					}
					else if (wFile is { ObjectID: tokenFilePath })
					{
						WAddinFile wFileAddinDoc = null;
						string strFile = "";
						IWAddinFile tWAddinFile = sortedfiles[strDisplayName] as IWAddinFile;
						if (tWAddinFile != null)
						{
							strFile = tWAddinFile.FullName;
						}

						// An existing local file with no repository profile becomes a new
						// WAddinFile holding the path and read-only flag, and the cache entry is
						// left as it was.
						if (File.Exists(strFile) == true)
						{
							retWDocument = WDocProfileManager.GetWDocumentFromPath(strFile);

							if (retWDocument == null)
							{
								wFileAddinDoc = new WAddinFile();
								wFileAddinDoc.FullName = strFile;
								wFileAddinDoc.ReadOnly = FileUtil.IsReadOnly(strFile);
							}
						}
						else if (UrlUtil.IsValidURL((strFile)) == true)
						{
							retWDocument = null;
							wFileAddinDoc = new WAddinFile();
							wFileAddinDoc.FullName = strFile;
						}

						if (retWDocument == null)
						{
							return wFileAddinDoc;
						}
						else if (retWDocument != null)
						{
							// The file-path entry is replaced by a repository-backed entry under
							// the same name, and that new entry is returned.
							files.Remove(wFile);
							sortedfiles.Remove(strDisplayName);
							// The name was already shown, so addToCombo is false. The repository
							// token also runs RemoveResendFiles, which may drop another
							// recent-folder entry whose file name starts this name.
							AddToFileList(retWDocument, strDisplayName, retWDocument.FilePath, tokenObjectID, false);
							resultWFile = sortedfiles[strDisplayName] as WAddinFile;
						}
					}
					else if (wFile is { ObjectID: tokenInMemory })
					{
						Log.TraceExit();
						return sortedfiles[strDisplayName] as WAddinFile;
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure during resolution is logged and reported to the caller as null.
				WProdCloudLog.PublishException(ExceptionType.GeneralException, ex, "GetResolvedDocument");
				Log.TraceExit();
				return null;
			}
			Log.TraceExit();
			return resultWFile;
		}

		/// <summary>
		/// Walks Word's open documents, keeping only those shown in at least one window, and skips
		/// URLs. An existing file with a repository profile is added under its document-number
		/// caption, and one without a profile under Word's document name. A document with no file
		/// that has unsaved changes is added as in-memory, and one with no file and no changes is
		/// skipped. A failure on one document is logged and shown, and the loop continues.
		/// </summary>
		private void InitOpenedVisibleFilesList(ref Microsoft.Office.Interop.Word.Application wordApp)
		{
			foreach (Document item in wordApp.Documents)
			{
				if (item.Windows != null && item.Windows.Count > 0)
				{
					try
					{
						// skip web files
						if (UrlUtil.IsValidURL(item.FullName))
						{
							continue;
						}

						if (FileUtil.FileExists(item.FullName) == FileUtil.FileExistResult.fileExisted)
						{
							IWDocument retIWDocument = WDocProfileManager.GetWDocumentFromPath(item.FullName);
							if (retIWDocument != null)
							{
								string dispName = WDocumentManager.GetFormattedFileName(retIWDocument, wOptions, IWEnumCaptionFormatType.iwCaption_DocNumOnly);
								AddToFileList(retIWDocument, dispName, item.FullName, tokenObjectID, true);
								continue;
							}

							AddToFileList(retIWDocument, item.Name, item.FullName, tokenFilePath, true);
							continue;
						}
						// Support for new unsaved file
						else if (item.Saved == false)
						{
							AddToFileList(null, item.Name, item.FullName, tokenInMemory, true);
						}
					}
					catch (Exception ex)
					{
						WProdCloudLog.PublishException(ExceptionType.GeneralException, ex, item.FullName);
						using (new EnableThemingInScope(true))
						{
							iwErrorBox.Show(LocalizableResources.ERROR_COMPARE, ex);
						}
					}
				}
			}
		}

		/// <summary>
		/// Walks Word's recent-files list. Each existing file is added as a repository entry named
		/// by its document-number caption when a profile is found, otherwise as a plain-path entry
		/// under its file name. URLs and files no longer on disk are skipped.
		/// </summary>
		private void InitRecentFilesList(ref Microsoft.Office.Interop.Word.Application wordApp)
		{
			// Recent Opened Files
			foreach (RecentFile item in wordApp.RecentFiles)
			{
				// Declared outside the try so the catch can log it; it is still empty if the
				// failure came before the path was combined.
				string strFilePath = String.Empty;
				try
				{
					string strName = null;
					try
					{
						// Reading Name on a recent-file COM item can throw; such an item is
						// treated as nameless and skipped.
						strName = item.Name;
					}
					catch
					{
						strName = null;
					}

					if (strName != null)
					{
						// Ignore Web URLs
						if (UrlUtil.IsValidURL(item.Name) || UrlUtil.IsValidURL(item.Path))
						{
							continue;
						}
						// The recent-file entry holds folder and name separately, so they are
						// joined to get the full path.
						strFilePath = Path.Combine(item.Path, item.Name);
						if (File.Exists(strFilePath) == true)
						{
							IWDocument retIWDocument = WDocProfileManager.GetWDocumentFromPath(strFilePath);
							if (retIWDocument != null)
							{
								string dispName = WDocumentManager.GetFormattedFileName(retIWDocument, wOptions, IWEnumCaptionFormatType.iwCaption_DocNumOnly);
								AddToFileList(retIWDocument, dispName, strFilePath, tokenObjectID, true);
								continue;
							}

							AddToFileList(retIWDocument, item.Name, strFilePath, tokenFilePath, true);
						}
					}
				}
				catch (Exception ex)
				{
					WProdCloudLog.PublishException(ExceptionType.GeneralException, ex, strFilePath);
					using (new EnableThemingInScope(true))
					{
						iwErrorBox.Show(LocalizableResources.ERROR_COMPARE, ex);
					}
				}
			}
		}

		/// <summary>
		/// Works only when the host object is a Word Application; otherwise it returns with nothing
		/// added. Open documents are loaded before recent files, and duplicate names are ignored,
		/// so an open document keeps its entry over a recent file with the same display name. Each
		/// phase has its own try, so a failure in one does not stop the other.
		/// </summary>
		public void InitFileList()
		{
			Log.TraceEnter();
			Microsoft.Office.Interop.Word.Application wordApp = applicationObject as Microsoft.Office.Interop.Word.Application;

			if (wordApp == null)
			{
				Log.TraceExit("InitFileList: this function does not support non-Winword host.");
				return;
			}

			// Support for Get Visible Opened Files
			try
			{
				InitOpenedVisibleFilesList(ref wordApp);
			}
			catch (Exception ex)
			{
				WProdCloudLog.PublishException(ExceptionType.GeneralException, ex, "Get opened files");
			}
			
			// Support for Get Recent Open Files
			try
			{
				InitRecentFilesList(ref wordApp);
			}
			catch (Exception ex)
			{
				WProdCloudLog.PublishException(ExceptionType.GeneralException, ex, "Get recent files");
			}
			Log.TraceExit();
		}

		/// <summary>
		/// Appends one size line. Below 1024 bytes it reads "Size: 500 bytes" with localized
		/// labels. Otherwise the size is divided by 1024 while it stays at or above 1024 and a
		/// larger unit exists. For example, 1536 divides once to 1.5 at index 1, giving "Size: 1.5
		/// &lt;unit at index 1&gt; (1536 bytes)".
		/// </summary>
		private void HandlePropertiesLocalizedResourcesTooltipSize(double fileInfoLength, ref System.Text.StringBuilder stringBuilder)
		{
			string value;

			// for bytes.
			if (fileInfoLength < fileInfoLengthMax)
			{
				value = string.Format(
					"{0}: {1} {2}",
					LocalizableResources.TOOLTIP_SIZE,
					fileInfoLength,
					LocalizableResources.TOOLTIP_BYTES);
				stringBuilder.AppendLine(value);
				return;
			}

			int index = 0;
			double fileSize = fileInfoLength;
			int numberOfItems = WConstants.Measurement.SIZES_STRING_REPRESENTATION.Length;

			// until we get appropriate size, or reach the last size name:
			while (fileSize >= fileInfoLengthMax && (index + 1 < numberOfItems))
			{
				index++;
				fileSize = fileSize / fileInfoLengthMax;
			}

			string quantifier = WConstants.Measurement.SIZES_STRING_REPRESENTATION[index];
			
			// "0.##" shows at most two decimals and drops trailing zeros, so 1.5 prints as "1.5"
			// and 2.0 as "2".
			value = string.Format(
				"{0}: {1:0.##} {2} ({3} {4})",
				LocalizableResources.TOOLTIP_SIZE,
				fileSize,
				quantifier,
				fileInfoLength,
				LocalizableResources.TOOLTIP_BYTES);
			
			stringBuilder.AppendLine(value);
		}

		/// <summary>
		/// Builds multi-line tooltip text, not a path. The lines are description, optional author,
		/// document number, version, created and modified times, size, database and workspace.
		/// WDocument must be non-null; GetSelectedItemFilePath checks this before calling.
		/// </summary>
		private String GenerateFilePath(ref WAddinFile wFileAddinDoc)
		{
			double fileLength = 0;

			var stringBuilder = new System.Text.StringBuilder();

			// The extension is appended only when both description and extension are set;
			// otherwise the description is printed alone, even if empty.
			if (!string.IsNullOrEmpty(wFileAddinDoc.WDocument.Description) && 
				!string.IsNullOrEmpty(wFileAddinDoc.WDocument.DocExtension))
			{
				string value = string.Format(
					"{0}: {1}.{2}",
					LocalizableResources.TOOLTIP_FILEDESCRIPTION,
					wFileAddinDoc.WDocument.Description,
					wFileAddinDoc.WDocument.DocExtension);
				stringBuilder.AppendLine(value);
			}
			else
			{
				string value = string.Format(
					"{0}: {1}",
					LocalizableResources.TOOLTIP_FILEDESCRIPTION,
					wFileAddinDoc.WDocument.Description);
				stringBuilder.AppendLine(value);
			}

			if (!string.IsNullOrEmpty(wFileAddinDoc.WDocument.Author))
			{
				string value = string.Format(
					"{0}: {1}",
					LocalizableResources.TOOLTIP_AUTHOR,
					wFileAddinDoc.WDocument.Author);
				stringBuilder.AppendLine(value);
			}

			string retValue = string.Format(
				"{0}: {1}",
				LocalizableResources.TOOLTIP_DOCNUM,
				wFileAddinDoc.WDocument.DocNum);
			stringBuilder.AppendLine(retValue);

			retValue = string.Format(
				"{0}: {1}",
				LocalizableResources.TOOLTIP_DOCVERSION,
				wFileAddinDoc.WDocument.VersionNumber);
			stringBuilder.AppendLine(retValue);

			DateTime convertCreationTime = DateTime.MinValue;
			DateTime convertLastuploadTime = DateTime.MinValue;

			// A virtual document with a local path and a virtual ID takes its dates and size from
			// the file system, using the UTC file times. If that file is missing, the dates stay
			// at DateTime.MinValue and the size stays 0.
			if (wFileAddinDoc.WDocument.IsVirtual && 
				!string.IsNullOrEmpty(wFileAddinDoc.FullName) &&
				!string.IsNullOrEmpty(wFileAddinDoc.WDocument.VirtualID))
			{
				FileInfo fi = new FileInfo(wFileAddinDoc.FullName);
				if (fi.Exists)
				{
					convertCreationTime = fi.CreationTimeUtc;
					convertLastuploadTime = fi.LastWriteTimeUtc;
					fileLength = fi.Length;
				}
			}
			else
			{
				// Other documents use repository dates passed through LocalTimeFromUtc and the
				// repository size.
				convertCreationTime = FileUtil.LocalTimeFromUtc.Invoke(wFileAddinDoc.WDocument.CreateDate);
				convertLastuploadTime = FileUtil.LocalTimeFromUtc.Invoke(wFileAddinDoc.WDocument.EditDate);
				fileLength = wFileAddinDoc.WDocument.Size;
			}

			string createdValue = string.Format(
				"{0}: {1} {2}",
				LocalizableResources.TOOLTIP_CREATED,
				(convertCreationTime.ToShortDateUIString()),
				(convertCreationTime.ToShortTimeUIString()));
			stringBuilder.AppendLine(createdValue);

			string modifiedValue = string.Format(
				"{0}: {1} {2}",
				LocalizableResources.TOOLTIP_MODIFIED,
				(convertLastuploadTime.ToShortDateUIString()),
				(convertLastuploadTime.ToShortTimeUIString()));
			stringBuilder.AppendLine(modifiedValue);

			HandlePropertiesLocalizedResourcesTooltipSize(fileLength, ref stringBuilder);

			// The database line ends with a newline only when a workspace line follows. The
			// workspace line is appended last with no trailing newline.
			if (!string.IsNullOrEmpty(wFileAddinDoc.WDocument.Database) &&
				!string.IsNullOrEmpty(wFileAddinDoc.WDocument.workspace_name))
			{
				string dbValue = string.Format(
					"{0}: {1}",
					LocalizableResources.TOOLTIP_DATABASE,
					wFileAddinDoc.WDocument.Database);
				stringBuilder.AppendLine(dbValue);
			}
			else if (!string.IsNullOrEmpty(wFileAddinDoc.WDocument.Database))
			{
				string value = string.Format(
					"{0}: {1}",
					LocalizableResources.TOOLTIP_DATABASE,
					wFileAddinDoc.WDocument.Database);
				stringBuilder.AppendFormat(value);
			}

			if (!string.IsNullOrEmpty(wFileAddinDoc.WDocument.workspace_name))
			{
				stringBuilder.AppendFormat(
					"{0}: {1}",
					LocalizableResources.TOOLTIP_MATTER,
					wFileAddinDoc.WDocument.workspace_name);
			}

			return stringBuilder.ToString();
		}

		/// <summary>
		/// Get the original file path for selected item path
		/// </summary>
		/// <param name="strDispName"></param>
		/// <returns></returns>
		public string GetSelectedItemFilePath(string strDisplayName)
		{
			// Returns tooltip text when the resolved entry has, or can load, a repository
			// document, and otherwise its full path. It returns an empty string for an empty or
			// unknown name, for a name that resolves to null, and on any exception. Resolution may
			// replace a plain-path cache entry with a repository entry.
			string autoCompleteValue = string.Empty;

			if (!string.IsNullOrEmpty(strDisplayName) && sortedfiles.ContainsKey(strDisplayName) == true)
			{
				try
				{
					WAddinFile wFileAddinDoc = GetResolvedDocument(strDisplayName);
					if (wFileAddinDoc != null)
					{
						if (wFileAddinDoc.WDocument == null)
						{
							// The loaded document is stored on the WAddinFile, so later calls for
							// the same entry do not look it up again.
							wFileAddinDoc.WDocument = WDocumentManager.GetWObjectFromPath(wFileAddinDoc.FullName);
						}

						if (wFileAddinDoc.WDocument != null)
						{
							autoCompleteValue = GenerateFilePath(ref wFileAddinDoc);
						}
						else
						{
							autoCompleteValue = wFileAddinDoc.FullName;
						}
					}
				}
				catch (Exception ex)
				{
					WProdCloudLog.PublishException(ExceptionType.GeneralException, ex, "GetSelectedItemFilePath");
					return string.Empty;
				}
			}

			return autoCompleteValue;
		}

		/// <summary>
		/// Gets the last editor for the given recent date
		/// </summary>
		/// <param name="dispName">Display name</param>
		/// <returns>String, last editor value</returns>
		public string GetDocLastUser(string dispName)
		{
			// Returns LastUser only for repository entries, loading the entry's WDocument from its
			// path when it is missing and storing it back on the cached entry. Other tokens,
			// unknown names and documents that cannot be loaded give null. An error in the load is
			// traced and also gives null, while any other failure, such as a null cache, gives an
			// empty string.
			Log.TraceEnter();
			
			string strUser = null;
			
			try
			{
				if (sortedfiles.ContainsKey(dispName) == true)
				{
					IWAddinFile wFile = sortedfiles[dispName] as IWAddinFile;
					if (wFile is { ObjectID: tokenObjectID })
					{
						try
						{
							var filepath = wFile.FullName;
							if (wFile.WDocument == null)
							{
								wFile.WDocument = WDocumentManager.GetWObjectFromPath(filepath);
							}
							if (wFile.WDocument != null)
							{
								Log.TraceExit();
								return wFile.WDocument.LastUser;
							}
						}
						catch (Exception ex)
						{
							System.Diagnostics.Trace.WriteLine(ex.Message);
						}
					}
				}
			}
			catch (Exception ex)
			{
				WProdCloudLog.PublishException(ExceptionType.GeneralException, ex, "GetDocLastUser");
				Log.TraceExit();
				return string.Empty;
			}
			Log.TraceExit();
			return strUser;
		}

		/// <summary>
		/// Select WDocument
		/// </summary>
		/// <param name="documentObj">WObject</param>
		/// <returns>WDocument</returns>
		public WDocument SelectDocument(IWObject documentObj = null)
		{
			// Shows the repository browse dialog for one document, with downloading turned off
			// through AllowDownload. Returns null when nothing is chosen or an error occurs, and
			// errors are also shown to the user.
			WDocument retWDoc = null;
			try
			{
				// These keys are removed from the shared cache before Initialize, so earlier
				// commands do not affect this dialog.
				oWSCache.RemoveByName("daldaTia.Browse.ObjectType");
				oWSCache.RemoveByName("daldaTia.SelectedCommand");
				var fmwDocumentSelector = new WAddinOpenFiles();
				fmwDocumentSelector.Initialize(oWSCache);
				fmwDocumentSelector.FileOpenType = IWEnumAttemptFileOperation.iwCOpenDefault;
				fmwDocumentSelector.IsUIVisible = true;
				fmwDocumentSelector.ContextItems.RemoveByName("daldaTia.SelectedWObject");
				fmwDocumentSelector.ContextItems.RemoveByName("daldaTia.SelectedWObjects");
				fmwDocumentSelector.ContextItems.RemoveByName("daldaTia.Open.SelectedDocuments");
				if (documentObj != null)
				{
					fmwDocumentSelector.ContextItems.Add("daldaTia.SelectedWObject", documentObj);
				}

				fmwDocumentSelector.ContextItems.Add("daldaTia.Browse.ObjectType",
									   IWEnumBrowseObjectType.iwObjtypeBrowseDocuments);
				fmwDocumentSelector.ApplicationName = this.applicationName;
				fmwDocumentSelector.ApplicationObject = this.applicationObject;
				fmwDocumentSelector.SelectionType = IWEnumSelectionType.iwTSingleSelection;
				fmwDocumentSelector.Options = wOptions;

				var commandList = new ArrayList();
				commandList.Add(string.Format("{0}@{1}", LocalizableResources.IDS_SELECT,
					(int)IWEnumAttemptFileOperation.iwCOpenDefault));
				fmwDocumentSelector.ContextItems.Add("daldaTia.CommandList", commandList);
				fmwDocumentSelector.ContextItems.Add("daldaTia.Browse.Caption",
								  LocalizableResources.IDS_SELECT_FILE);
				fmwDocumentSelector.ContextItems.Add("daldaTia.Open.AllowDownload", false);

				fmwDocumentSelector.Execute();

				fmwDocumentSelector.ContextItems.RemoveByName("daldaTia.SelectedWObject");
				fmwDocumentSelector.ContextItems.RemoveByName("daldaTia.CommandList");
				fmwDocumentSelector.ContextItems.RemoveByName("daldaTia.Browse.Caption");
				fmwDocumentSelector.ContextItems.RemoveByName("daldaTia.Open.AllowDownload");
				fmwDocumentSelector.ContextItems.RemoveByName("daldaTia.SelectedCommand");

				// The selection is read and then removed, so a later command does not pick it up.
				// Only a single selected object is used.
				var wDocuments = fmwDocumentSelector.ContextItems.ObjectByName("daldaTia.SelectedWObjects") as IWObjects;
				fmwDocumentSelector.ContextItems.RemoveByName("daldaTia.SelectedWObjects");
				if (wDocuments != null && wDocuments.Count == 1)
				{
					// The as-cast gives null when the selected object is not a WDocument, which
					// sends the code to the FilesToOpen fallback.
					retWDoc = wDocuments.Item(0) as WDocument;
				}

				// for opened files
				if (retWDoc == null)
				{
					// When the dialog returned files to open instead, the first file's document is
					// used.
					IWAddinFiles wAddinFiles = (fmwDocumentSelector).FilesToOpen;
					if (wAddinFiles != null && wAddinFiles.Count > 0)
					{
						retWDoc = wAddinFiles.ItemByIndex(0).WDocument as WDocument;
					}
				}

			}
			catch (Exception ex)
			{
				WProdCloudLog.PublishException(ExceptionType.GeneralException, ex, String.Empty);
				using (new EnableThemingInScope(true))
				{
					iwErrorBox.Show(LocalizableResources.ERROR_COMPARE, ex);
				}
			}

			return retWDoc;
		}

		/// <summary>
		/// Gets the resolved document
		/// </summary>
		/// <param name="revised">Revised file display name</param>
		/// <param name="original">Original file display name</param>
		public void GetResolvedDocuments(string revised, string original)
		{
			// An empty name leaves that slot unchanged, while a name that cannot be resolved sets
			// the slot to null.
			if (!string.IsNullOrEmpty(revised))
			{
				WAddinFile retFile = GetResolvedDocument(revised);
				revisedDocument = retFile;
			}

			if (!string.IsNullOrEmpty(original))
			{
				WAddinFile retFile = GetResolvedDocument(original);
				originalDocument = retFile;
			}
		}

		/// <summary>
		/// Set original document directly from local path
		/// </summary>
		/// <param name="fullPath">Local full path</param>
		public void SetOriginalDocumentLocalPath(string fullPath)
		{
			// Only Path is set; the file is not added to sortedfiles, has no WDocument, and a
			// missing file raises ArgumentException with no message.
			if (File.Exists(fullPath))
			{
				var wDoc = new WAddinFile();
				wDoc.Path = fullPath;
				this.originalDocument = wDoc;
			}
			else
			{
				throw new ArgumentException();
			}
		}

		/// <summary>
		/// Set revised document directly from local path
		/// </summary>
		/// <param name="fullPath">Local full path</param>
		public void SetRevisedDocumentLocalPath(string fullPath)
		{
			if (File.Exists(fullPath))
			{
				var wDoc = new WAddinFile();
				wDoc.Path = fullPath;
				this.revisedDocument = wDoc;
			}
			else
			{
				throw new ArgumentException();
			}
		}

		/// <summary>
		/// Set original document from remote path
		/// </summary>
		public void SetOriginalDocumentFromRemote()
		{
			// Creates the collections if needed, lets the user pick a repository document, and
			// caches it under its document-number caption with the combo box updated. The cached
			// object for that name becomes the original document. If the name was already cached,
			// AddToFileList skips it and the existing entry is used.
			if (this.files == null)
			{
				this.files = new ArrayList();
			}

			if (this.sortedfiles == null)
			{
				this.sortedfiles = new Hashtable();
			}

			var document = SelectDocument();
			var strFormattedFileName = WDocumentManager.GetFormattedFileName(document, this.Options, IWEnumCaptionFormatType.iwCaption_DocNumOnly);
			this.AddToFileList(document, strFormattedFileName,
								 document != null ? document.FilePath : null, tokenObjectID, true);
			// The returned name is not used; the call loads the cached entry's WDocument from its
			// path when it is missing.
			this.GetDocLastUser(strFormattedFileName);
			this.originalDocument = sortedfiles[strFormattedFileName] as WAddinFile;
		}

		/// <summary>
		/// Set revised document from remote path
		/// </summary>
		public void SetRevisedDocumentFromRemote()
		{
			// Works the same as SetOriginalDocumentFromRemote but fills the revised slot.
			if (this.files == null)
			{
				this.files = new ArrayList();
			}

			if (this.sortedfiles == null)
			{
				this.sortedfiles = new Hashtable();
			}

			var document = SelectDocument();
			var strFormattedFileName = WDocumentManager.GetFormattedFileName(document, this.Options, IWEnumCaptionFormatType.iwCaption_DocNumOnly);
			this.AddToFileList(document, strFormattedFileName,
                                 document != null ? document.FilePath : null, tokenObjectID, true);
			this.GetDocLastUser(strFormattedFileName);
			this.revisedDocument = sortedfiles[strFormattedFileName] as WAddinFile;
		}

		#region Singleton/Inversion of Control

		/// <summary>
		/// Settable factory that builds instances; the default calls the constructor, and it can be
		/// replaced, for example with one that returns a subclass overriding DownloadDocument.
		/// </summary>
		public static Func<object, WContextItems, string, WOptions, WAddinCompareFormFunctionality> CreateInstance { get; set; } =
			(app, cache, appName, options) => new WAddinCompareFormFunctionality(app, cache, appName, options);
		
		#endregion
	}
}
