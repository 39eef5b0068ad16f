/*
 * Drives a OneNote instance over COM to open, unpack, export and rebuild notebooks, either from a
 * package or from a single section file, and polls OneNote's hierarchy XML to decide when content
 * has finished loading. Most public operations begin with ConnectOneNote. It attaches to a running
 * OneNote, or launches one first and records that in _startedOneNote. Operations leave state in
 * _idNote and _packageWorkingFolder. Dispose later closes that notebook, recursively deletes that
 * folder and releases the COM object. Loading is judged from the color attributes on notebook and
 * section elements, polled every three seconds until a millisecond timeout expires.
 */
using daldaTia.Utilities;
using System;
using System.Linq;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Forms;
using Application = Microsoft.Office.Interop.OneNote.Application;
using Microsoft.Office.Interop.OneNote;
using System.Xml;

namespace SolleNix.Extension.CoAuthor
{
    using System.Diagnostics.CodeAnalysis;
    using System.Xml.Linq;

    /// <summary>
    /// Holds at most one OneNote COM connection per instance. ConnectOneNote creates it on first
    /// use and only Dispose clears it, so an instance should be disposed once its work is done.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class OneNoteInspector : OfficeInspector, IDisposable
    {
        /// <summary>
        /// "CreateInstance" property holder
        /// </summary>
        public static Func<OfficeInspector> CreateInstance { get; set; } = () =>
        {
            // The default factory builds a fresh inspector on every call. Because the static
            // property is settable, code that obtains inspectors through CreateInstance can be
            // handed a substitute instead.
            return new OneNoteInspector();
        };
        /// <summary>
        /// OneNote object
        /// </summary>
        protected Application _app;

        /// <summary>
        /// True only when ConnectOneNote launched OneNote itself rather than attaching to a running
        /// process. Dispose uses it to choose between ForceCloseOneNote and a plain COM release.
        /// </summary>
        protected bool _startedOneNote;

        /// <summary>
        /// Set by ExportNotebook and CreateNotebookFromPackage to the notebook they opened. Dispose
        /// closes this notebook, so a later operation overwrites which notebook gets closed.
        /// </summary>
        protected string _idNote = string.Empty;

        /// <summary>
        /// Set by Unpack and ExportNotebook. Dispose recursively deletes whatever folder this
        /// holds, including a notebook folder passed to ExportNotebook.
        /// </summary>
        protected string _packageWorkingFolder = string.Empty;

        public override string ApplicationName
        {
            get
            {
                return "Microsoft OneNote";
            }
        }
        public override string ApplicationExePath
        {
            get
            {
                // Resolves the executable registered for the "open" verb of the .one extension.
                // ConnectOneNote launches this path when no OneNote process is found.
                return OfficeInspectorFactory.GetExecFileAssociatedToExtension(".one", "open");
            }
        }
        public override void Compare(string filePathOrUrlOriginal, string filePathOrUrlRevised)
        {
        }

        /// <summary>
        /// Idempotent once _app is set: later calls return at once, so each operation can call it
        /// freely.
        /// </summary>
        protected virtual void ConnectOneNote()
        {
            if (_app != null) return;

            _startedOneNote = false;
            // Process lookup is by name only. Any running OneNote counts as reusable, including
            // one started outside this class.
            var processes = IWorkProcess.GetProcessesByName("OneNote");
            if (processes == null || processes.Length == 0)
            {
                // The loop below polls every 100 ms until the new process reports a main window
                // title. It has no time limit, so this call blocks until a title appears.
                var p = IWorkProcess.StartWithFileName(ApplicationExePath);

                // it might possibly takes several seconds to launch the program...
                while (string.IsNullOrEmpty(p.MainWindowTitle))
                {
                    IWorkThread.Sleep(100);
                    p.Refresh();
                }

                // Recorded before the COM object is fetched, so ownership is known even if the
                // cast below yields null.
                _startedOneNote = true;
            }

            // Uses an "as" cast, so _app is null rather than an exception when the returned object
            // is not a OneNote Application.
            _app = IWorkOneNote.Application() as Application;

            if (_startedOneNote)
            {
                // Only a OneNote launched here has its window adjusted. An already running
                // instance is left as the user had it.
                RestoreForegroundWindow();
            }
        }

        /// <summary>
        /// Acts on the first process returned by the name lookup. When several OneNote processes
        /// exist, which window is affected depends on that lookup's order.
        /// </summary>
        protected virtual void RestoreForegroundWindow()
        {
            var processes = IWorkProcess.GetProcessesByName("OneNote");

            IWorkNativeMethods.ShowWindowAsync(processes[0].MainWindowHandle, 2);
        }

        /// <summary>
        /// In this class it only releases the COM reference, the same as the non-owned branch in
        /// Dispose. Overriding it changes behaviour only when this inspector launched OneNote.
        /// </summary>
        protected virtual void ForceCloseOneNote(Application app)
        {
            ComReleaseStatic(app);
        }

        /// <summary>
        /// Returns true when OneNote accepted the close. An empty id throws before the try block
        /// and reaches the caller. Every other failure, including a null _app, is logged and
        /// reported as false.
        /// </summary>
        public bool CloseNotebook(string idNote, bool forceClose = false)
        {
            IWorkLogger.CallEnter(MethodInfo.GetCurrentMethod());

            var success = false;

            if (string.IsNullOrEmpty(idNote))
            {
                throw new ArgumentNullException("idNote", "note id is empty");
            }

            try
            {
                if (_app == null)
                {
                    throw new InvalidOperationException("null OneNote application object");
                }

                // A forced close first makes sure OneNote has a window. When none is open it
                // navigates to the notebook so that the close below can succeed.
                if (forceClose)
                {
                    // if no more window is opened, you cannot successfully close the notebook
                    if (_app.Windows.Count == 0)
                    {
                        _app.NavigateTo(idNote);
                        RestoreForegroundWindow();
                    }
                }

                // The non-forced path makes a single attempt. If it throws, the outer catch logs
                // the exception and success stays false.
                if (!forceClose)
                {
                    _app.CloseNotebook(idNote, true);
                    success = true;
                }
                else
                {
                    // Retries up to 30 times with a one-second sleep after each failure, so a
                    // stuck notebook costs about 30 seconds. The first success clears retry and
                    // ends the loop.
                    bool retry = true;
                    // try, wait, try, wait ...
                    for (int i=0; i<30&retry; i++)
                    {
                        try
                        {
                            _app.CloseNotebook(idNote, true);
                            retry = false;
                        }
                        catch
                        {
                            // The exception is swallowed here on purpose. Only the final retry
                            // flag decides the result.
                            IWorkThread.Sleep(1000);
                        }
                    }
                    // if retried 30 times, still no lift, give up
                    success = !retry;
                }
                
            }
            catch(Exception e)
            {
                IWorkLogger.Error(e);
            }

            IWorkLogger.CallReturn(success);

            return success;
        }

        /// <summary>
        /// Returns the folder the package was expanded into, or an empty string on any failure. The
        /// folder is named after the package file without its extension under the configured
        /// OneNote working folder, so "Team.onepkg" expands into ".../Team".
        /// </summary>
        public string Unpack(string packageFileName)
        {
            IWorkLogger.CallEnter(MethodInfo.GetCurrentMethod(), () => packageFileName);

            string workingFolder = string.Empty;

            try
            {
                ConnectOneNote();

                // move the file
                workingFolder = Path.Combine(IWorkConfigure.OneNoteWorkingFolder(), Path.GetFileNameWithoutExtension(packageFileName));
                // Runs before OpenPackage so that the destination folder is in place when OneNote
                // writes into it.
                IWorkFileOp.EnsureFolderExistence(workingFolder, true, true);

                // unpackage
                _app.OpenPackage(packageFileName, workingFolder, out string idNote);

                // Waits up to 30000 ms for writing in the folder to settle. If it has not settled,
                // the method reports failure even though OpenPackage returned.
                if (!IWorkFileOp.WaitForFolderWritingComplete(workingFolder, 30000))
                {
                    workingFolder = string.Empty;
                }

            }
            catch (Exception e)
            {
                // Any exception, including a failed connect, turns into an empty result rather
                // than propagating.
                IWorkLogger.Error(e);
                workingFolder = string.Empty;
            }

            // Stored even when empty. A failed unpack therefore clears any earlier folder that
            // Dispose would otherwise have deleted.
            _packageWorkingFolder = workingFolder;

            IWorkLogger.CallReturn(workingFolder);
            return workingFolder;
        }

        /// <summary>
        /// Writes the notebooks-scope hierarchy XML to the debug log. Dispose calls it just before
        /// releasing the COM object.
        /// </summary>
        protected virtual void DumpNotebooks()
        {
            _app.GetHierarchy("", HierarchyScope.hsNotebooks, out string xml);
            IWorkLogger.Debug("{0}", xml);
        }

        /// <summary>
        /// Opens the notebook folder, publishes it to exportFileName in a format chosen by the file
        /// extension, and returns true once the file has finished writing.
        /// </summary>
        public bool ExportNotebook(string notebookFolderPath, string exportFileName)
        {
            IWorkLogger.CallEnter(MethodInfo.GetCurrentMethod(), () => notebookFolderPath, () => exportFileName);

            var success = false;
            try
            {
                ConnectOneNote();

                // The opened id goes into _idNote, so Dispose closes this notebook later.
                _app.OpenHierarchy(notebookFolderPath, "", out _idNote);

                // The wait result does not stop the export. Publishing goes ahead even after a
                // timeout.
                WaitForNotebookLoadingComplete(_idNote);

                // From here on Dispose will recursively delete notebookFolderPath, not just a
                // temporary unpack folder.
                _packageWorkingFolder = notebookFolderPath;

                // An existing export file is removed first, so the later wait only sees the newly
                // published file.
                if (IWorkFile.Exists(exportFileName))
                {
                    IWorkFile.Delete(exportFileName);
                }

                PublishFormat enumPublishFormat;

                // The value is compared case-insensitively, so ".PDF" or ".OnePkg" are also
                // recognised. Only .onepkg, .pdf and .docx are accepted.
                var lower = Path.GetExtension(exportFileName);
                if (string.Compare(lower, ".onepkg", StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    enumPublishFormat = PublishFormat.pfOneNotePackage;
                }
                else if (string.Compare(lower, ".pdf", StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    enumPublishFormat = PublishFormat.pfPDF;
                }
                else if (string.Compare(lower, ".docx", StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    // no support for Word 95 doc
                    enumPublishFormat = PublishFormat.pfWord;
                }
                else
                {
                    // An unsupported extension returns false after the notebook has been opened
                    // and any existing export file deleted.
                    IWorkLogger.CallReturn(false);
                    return false;
                }
                IWorkLogger.Debug("publish notebook as {0}", enumPublishFormat);

                // Publish runs against the id in _idNote, the notebook opened above.
                _app.Publish(_idNote, exportFileName, enumPublishFormat);

                // Success requires the published file to finish writing within 30000 ms. Otherwise
                // false is returned while the partial file is left in place.
                if (IWorkFileOp.WaitForFileWritingComplete(exportFileName, 30000))
                {
                    // Removes a folder that shares the export file's name without its extension:
                    // for "out.pdf" a sibling folder "out" is deleted recursively if it exists.
                    var folderPath = IWorkFileOp.RemoveFileExtension(exportFileName);
                    if (IWorkDirectory.Exists(folderPath))
                    {
                        IWorkDirectory.RecursiveDelete(folderPath);
                    }

                    success = true;
                }
            }
            catch (Exception e)
            {
                IWorkLogger.Error(e);
            }

            IWorkLogger.CallReturn(success);

            return success;
        }

        /// <summary>
        /// Polls the notebook's section hierarchy every three seconds and returns true once it
        /// looks loaded, or false after msTimeout elapses. An empty id returns false without
        /// polling.
        /// </summary>
        protected virtual bool WaitForNotebookLoadingComplete(string idNote, int msTimeout = 30000)
        {
            IWorkLogger.CallEnter(MethodInfo.GetCurrentMethod(), () => idNote);

            if (string.IsNullOrEmpty(idNote))
            {
                return false;
            }

            var timeout = false;

            // Elapsed time is measured from here, so XML fetching and parsing count toward the
            // timeout.
            var start = IWorkDateTime.Now();
            while (!timeout)
            {
                _app.GetHierarchy(idNote, HierarchyScope.hsSections, out string xml);

                IWorkLogger.Debug("=== section listing begin ===");
                IWorkLogger.Debug("{0}", xml);
                IWorkLogger.Debug("=== section listing end ===");

                // The namespace is taken from the root, so element lookups work whatever namespace
                // OneNote puts on its hierarchy XML.
                var xdoc = XDocument.Parse(xml);
                var ns = xdoc.Root.Name.Namespace;

                // we expect every section not be in "no lock" state
                bool loaded = false;

                // First throws when no Notebook element exists, and the exception leaves this
                // method.
                var notebookElement = xdoc.Descendants(ns + "Notebook").First();
                var notebookColor = notebookElement.Attribute("color");
                // The notebook counts as possibly loaded only if it has a color other than "none".
                // A missing color attribute or "none" keeps loaded false and the loop polls again.
                if (notebookColor != null)
                {
                    // if you set notebook's color to something, it means setting notebook to a multi-user notebook
                    // there should be something in the color attribute, no matter what it is, force to "none" or not
                    if (string.Compare(notebookColor.Value, "none", StringComparison.InvariantCultureIgnoreCase) != 0)
                    {
                        loaded = true;
                    }
                }

                // Even after the notebook check passes, any section still colored "none" resets
                // loaded and forces another poll. Sections without a color attribute are ignored.
                if (loaded)
                {
                    var nodes = from el in xdoc.Descendants(ns + "Section")
                                let childElement = el
                                select childElement;
                    foreach (var node in nodes)
                    {
                        var sectionColor = node.Attribute("color");
                        if (sectionColor != null)
                        {
                            if (string.Compare(sectionColor.Value, "none", StringComparison.InvariantCultureIgnoreCase) == 0)
                            {
                                loaded = false;
                                break;
                            }
                        }
                    }
                }

                if (loaded)
                {
                    break;
                }

                // The timeout is checked only after sleeping and is not followed by another poll.
                // With the default 30000 ms this gives roughly ten polls three seconds apart
                // before false is returned.
                IWorkThread.Sleep(3000);

                // check timeout
                var ts = IWorkDateTime.Now() - start;
                if ((int)ts.TotalMilliseconds > msTimeout)
                {
                    timeout = true;
                }
            }

            var te = IWorkDateTime.Now() - start;
            IWorkLogger.Debug("waited OneNote {0} ms, timeout: {1}", te.TotalMilliseconds, timeout);
            IWorkLogger.CallReturn(!timeout);

            return !timeout;
        }

        /// <summary>
        /// Selects which Notebook attribute GetMatchedNotebook compares the input against: path, ID
        /// or name.
        /// </summary>
        protected enum NotebookMatchInput
        {
            Path,
            ID,
            DisplayName
        };

        /// <summary>
        /// Returns the ID of the first open notebook whose chosen attribute matches input
        /// case-insensitively, or an empty string when input is empty or nothing matches.
        /// </summary>
        protected virtual string GetMatchedNotebook(string input, NotebookMatchInput enumInput)
        {
            IWorkLogger.CallEnter(MethodInfo.GetCurrentMethod(), () => input);

            if (string.IsNullOrEmpty(input))
            {
                return string.Empty;
            }

            if (enumInput == NotebookMatchInput.Path)
            {
                // Path inputs are normalised to match OneNote's stored form: "%20" becomes a space
                // and a trailing "/" is added, so "a/My%20Book" is compared as "a/My Book/".
                input = input.Replace(@"%20", @" ");
                if(!input.EndsWith(@"/"))
                {
                    input += @"/";
                }
            }

            // The notebooks scope lists every notebook currently open in OneNote, so only open
            // notebooks can match.
            _app.GetHierarchy("", HierarchyScope.hsNotebooks, out string xml);

            var xdoc = XDocument.Parse(xml);
            var ns = xdoc.Root.Name.Namespace;

            var id = string.Empty;
            var nodes = from el in xdoc.Descendants(ns + "Notebook")
                        let childElement = el
                        select childElement;
            foreach (var node in nodes)
            {
                if (enumInput == NotebookMatchInput.Path)
                {
                    // Path comparison is an exact case-insensitive string match after
                    // normalisation. A notebook path stored with backslashes would not match a
                    // slash-terminated input.
                    var notebookPath = node.Attribute("path").Value;
                    if (string.Compare(notebookPath, input, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        id = node.Attribute("ID").Value;
                    }
                }
                else if (enumInput == NotebookMatchInput.ID)
                {
                    var notebookId = node.Attribute("ID").Value;
                    if (string.Compare(notebookId, input, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        id = notebookId;
                    }
                }
                else
                {
                    var notebookName = node.Attribute("name").Value;
                    if (string.Compare(notebookName, input, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        id = node.Attribute("ID").Value;
                    }
                }

                // Stops at the first match, so if two notebooks share a name the earlier one in
                // the hierarchy wins.
                if (!string.IsNullOrEmpty(id))
                {
                    break;
                }
            }

            IWorkLogger.CallReturn(id);
            return id;
        }

        /// <summary>
        /// Closes, with retries, the open notebook whose path matches fileUrl. If nothing matches
        /// it does nothing.
        /// </summary>
        public void CloseNotebookIfOpen(string fileUrl)
        {
            IWorkLogger.CallEnter(MethodInfo.GetCurrentMethod(), () => fileUrl);

            ConnectOneNote();

            var idNote = GetMatchedNotebook(fileUrl, NotebookMatchInput.Path);
            if (!string.IsNullOrEmpty(idNote))
            {
                // try to find an openned notebook by path to the lead
                CloseNotebook(idNote, true);
            }

            IWorkLogger.CallReturn();
        }

        /// <summary>
        /// Builds a notebook at destUrl from a package. The package is unpacked and opened as the
        /// source, any notebook already open at destUrl is closed, the destination is created,
        /// sections are copied across, and the target is synced. Returns true only if the copy
        /// succeeded.
        /// </summary>
        public bool CreateNotebookFromPackage(string packageFileName, string destUrl)
        {
            IWorkLogger.CallEnter(MethodInfo.GetCurrentMethod(), () => packageFileName, () => destUrl);

            // Package file name is in full path format
            // Note that we need to ensure both source and destination notebook are closed

            var retval = false;

            // Unpack also connects to OneNote, so _app is ready below. It records the unpack
            // folder for deletion on Dispose.
            var localFolder = Unpack(packageFileName);
            if (string.IsNullOrEmpty(localFolder))
            {
                IWorkLogger.CallReturn(false);
                return false;
            }

            try
            {
                _app.OpenHierarchy(localFolder, "", out string idSrcNote);

                // On a load timeout the half-opened source is force-closed before returning false.
                if(!WaitForNotebookLoadingComplete(idSrcNote))
                {
                    IWorkLogger.Debug("failed to load notebook after unpackage");
                    CloseNotebook(idSrcNote, true);

                    IWorkLogger.CallReturn(false);
                    return false;
                }

                // check destination
                var idTarNote = GetMatchedNotebook(destUrl, NotebookMatchInput.Path);
                // Closes an already open destination notebook first, so the OpenHierarchy below
                // gets a fresh handle to it.
                if (!string.IsNullOrEmpty(idTarNote))
                {
                    // try to find an openned notebook by path to the lead
                    CloseNotebook(idTarNote, true);
                }

                // Opens or creates the destination notebook. Its id goes into _idNote, so Dispose
                // closes the target as well.
                _app.OpenHierarchy(destUrl, "", out _idNote, CreateFileType.cftNotebook);

                // A failed copy leaves retval false but still falls through to closing the source.
                var success = RecursiveCopyNotebook(idSrcNote, _idNote);

                if (success)
                {
                    // sync target, otherwise there'll be nothing
                    _app.SyncHierarchy(_idNote);
                    WaitForNotebookLoadingComplete(_idNote);

                    retval = true;
                }

                // Runs on both the success and copy-failure paths. It is skipped only if an
                // exception jumps to the catch.
                CloseNotebook(idSrcNote, true);
            }
            catch (Exception e)
            {
                IWorkLogger.Error(e);
            }

            IWorkLogger.CallReturn(retval);
            return retval;
        }

        /// <summary>
        /// Reproduces the source notebook's top-level sections and section groups inside the target
        /// and returns false if any step throws. A partial copy already made is not undone.
        /// </summary>
        protected virtual bool RecursiveCopyNotebook(string idSrcNote, string idTarNote)
        {
            IWorkLogger.CallEnter(MethodInfo.GetCurrentMethod(), () => idSrcNote, () => idTarNote);

            var success = false;
            try
            {

                _app.GetHierarchy(idSrcNote, HierarchyScope.hsSections, out string xml);


                XmlDocument xDoc = new XmlDocument();
                xDoc.LoadXml(xml);

                IWorkLogger.Debug("{0}", xml);

                // Matches the literal prefixed names "one:Notebook", "one:Section" and
                // "one:SectionGroup", so it depends on OneNote emitting the "one" prefix. Other
                // child elements are skipped.
                foreach (XmlNode xnode in xDoc.GetElementsByTagName("one:Notebook")[0].ChildNodes)
                {
                    if (xnode.Name == "one:Section")
                    {
                        CopyNoteSection(xnode, idTarNote);
                    }
                    else if (xnode.Name == "one:SectionGroup")
                    {
                        CopyNoteSectionGroup(xnode, idTarNote);
                    }
                }

                success = true;
            }
            catch (Exception e)
            {
                IWorkLogger.Error(e);
            }

            IWorkLogger.CallReturn(success);
            return success;
        }

        /// <summary>
        /// Recreates one section group by name under idTarNote, then copies its sections and nested
        /// groups into the new group's id, recursing to any depth.
        /// </summary>
        protected virtual void CopyNoteSectionGroup(XmlNode xnodeSrc, string idTarNote)
        {
            // create the group firstly
            var name = xnodeSrc.Attributes["name"].Value;
            // cftFolder asks OneNote to create the group when it does not already exist. An
            // existing group with the same name receives the copied children.
            _app.OpenHierarchy(name, idTarNote, out string id, CreateFileType.cftFolder);

            IWorkLogger.Debug("created section group {0}", name);

            foreach (XmlNode xsub in xnodeSrc.ChildNodes)
            {
                if (xsub.Name == "one:Section")
                {
                    CopyNoteSection(xsub, id);
                }
                else if (xsub.Name == "one:SectionGroup")
                {
                    CopyNoteSectionGroup(xsub, id);
                }
            }

            IWorkLogger.Debug("copied section group {0}", name);
        }

        /// <summary>
        /// Creates a section file named after the source, so "Minutes" becomes "Minutes.one", under
        /// the target. It then merges the source section's content into it.
        /// </summary>
        protected virtual void CopyNoteSection(XmlNode xnodeSrc, string idTarNote)
        {
            var idVirtualSrc = xnodeSrc.Attributes["ID"].Value;
            var name = xnodeSrc.Attributes["name"].Value;

            _app.OpenHierarchy(name + ".one", idTarNote, out string idNewSection, CreateFileType.cftSection);
            // MergeSections copies the pages of the first section into the second. The source
            // section is left in place.
            _app.MergeSections(idVirtualSrc, idNewSection);

            
            IWorkLogger.Debug("copied section {0}", name);
        }

        /// <summary>
        /// Turns a standalone section file into a section at destUrl by opening the source,
        /// creating the destination section and merging the source into it. Returns false on a load
        /// timeout or any exception.
        /// </summary>
        public bool CreateNotebookFromSection(string sectionFileName, string destUrl)
        {
            // Note that we need to ensure both source and destination notebook are closed
            IWorkLogger.CallEnter(MethodInfo.GetCurrentMethod(), () => sectionFileName, () => destUrl);

            var success = false;
            try
            {
                // first connect to OneNote
                ConnectOneNote();

                // open the section file, new notebook will be create automatically with the same name
                _app.OpenHierarchy(sectionFileName, "", out string idSrcSection);

                // The timeout check uses the section's parent, the notebook OneNote creates when
                // it opens a loose section file.
                if (!WaitForSectionLoadingComplete(idSrcSection))
                {
                    IWorkLogger.Debug("failed to load OneNote section file");
                    CloseSection(idSrcSection);

                    IWorkLogger.CallReturn(false);
                    return false;
                }

                // open destination notebook file
                _app.OpenHierarchy(destUrl, "", out string idTarSection, CreateFileType.cftSection);

                // now section becomes notebook
                _app.MergeSections(idSrcSection, idTarSection);
                // The destination wait result is ignored. Success depends only on reaching the end
                // without an exception.
                _app.SyncHierarchy(idTarSection);
                WaitForSectionLoadingComplete(idTarSection);

                // CloseSection has an empty body, so both sections stay open after this method
                // returns.
                CloseSection(idSrcSection);
                CloseSection(idTarSection);

                // The sections-scope hierarchy is fetched only for debug logging.
                _app.GetHierarchy("", HierarchyScope.hsSections, out string xml);

                IWorkLogger.Debug("{0}", xml);

                success = true;
            }
            catch(Exception e)
            {
                IWorkLogger.Error(e);
            }

            IWorkLogger.CallReturn(success);
            return success;
        }

        protected void CloseSection(string idSection)
        {
            // don't close section file yet
        }

        /// <summary>
        /// Polls the parent notebook of idSection every three seconds until that section's color is
        /// something other than "none", or until msTimeout elapses. It returns false at once when
        /// no parent id comes back.
        /// </summary>
        protected virtual bool WaitForSectionLoadingComplete(string idSection, int msTimeout = 30000)
        {
            IWorkLogger.CallEnter(MethodInfo.GetCurrentMethod(), () => idSection);

            _app.GetHierarchyParent(idSection, out string tempNotebookId);
            if (string.IsNullOrEmpty(tempNotebookId))
            {
                IWorkLogger.CallReturn(false);
                return false;
            }


            var timeout = false;

            var start = IWorkDateTime.Now();
            while (!timeout)
            {
                _app.GetHierarchy(tempNotebookId, HierarchyScope.hsSections, out string xml);

                IWorkLogger.Debug("=== section listing begin ===");
                IWorkLogger.Debug("{0}", xml);
                IWorkLogger.Debug("=== section listing end ===");

                var xdoc = XDocument.Parse(xml);
                var ns = xdoc.Root.Name.Namespace;

                // we expect every section not be in "no lock" state
                bool loaded = false;

                // A section that is not yet listed under the parent simply leaves loaded false, so
                // polling continues until it appears.
                var nodes = from el in xdoc.Descendants(ns + "Section")
                            let childElement = el
                            select childElement;
                foreach (var node in nodes)
                {
                    var sectionId = node.Attribute("ID").Value;
                    if (string.Compare(sectionId, idSection, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        var sectionColor = node.Attribute("color");
                        // This assumes every matching Section carries a color attribute. If one is
                        // missing, sectionColor is null and this line throws out of the method.
                        if (string.Compare(sectionColor.Value, "none", StringComparison.InvariantCultureIgnoreCase) != 0)
                        {
                            loaded = true;
                            break;
                        }
                    }
                }

                if (loaded)
                {
                    break;
                }

                // Same timing as WaitForNotebookLoadingComplete: with the default 30000 ms,
                // roughly ten polls three seconds apart.
                IWorkThread.Sleep(3000);

                // check timeout
                var ts = IWorkDateTime.Now() - start;
                if ((int)ts.TotalMilliseconds > msTimeout)
                {
                    timeout = true;
                }
            }

            var te = IWorkDateTime.Now() - start;
            IWorkLogger.Debug("waited OneNote {0} ms, timeout: {1}", te.TotalMilliseconds, timeout);
            IWorkLogger.CallReturn(!timeout);

            return !timeout;
        }

        /// <summary>
        /// Opens the file or URL in OneNote, navigates to it, and brings the first OneNote process
        /// window forward.
        /// </summary>
        public override void Open(string filePathOrUrl)
        {
            IWorkLogger.CallEnter(MethodInfo.GetCurrentMethod(), () => filePathOrUrl);

            ConnectOneNote();

            // just navigate to it
            _app.OpenHierarchy(filePathOrUrl, "", out string id);
            _app.NavigateTo(id);

            // Takes the first process returned by the name lookup, so with several OneNote
            // processes the choice follows that lookup's order.
            var processes = IWorkProcess.GetProcessesByName("OneNote");
            SetWindowForeground(processes[0]);

            IWorkLogger.CallReturn();
        }

        /// <summary>
        /// Like Open but without changing the window's foreground state.
        /// </summary>
        public void NavigateToSection(string sectionFileName)
        {
            IWorkLogger.CallEnter(MethodInfo.GetCurrentMethod(), () => sectionFileName);

            ConnectOneNote();

            // just navigate to it
            _app.OpenHierarchy(sectionFileName, "", out string id);
            _app.NavigateTo(id);

            IWorkLogger.CallReturn();            
        }

        #region IDisposable Support
        /// <summary>
        /// Set once the first Dispose call has run, even when _app was null. Later calls do
        /// nothing.
        /// </summary>
        protected bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Cleanup order matters: the notebook is closed while the COM object is still alive, then
        /// the working folder is deleted, then notebooks are logged, and only then is the COM
        /// reference released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if(_app != null)
                    {
                        try
                        {
                            // A non-forced close, so a single failed attempt throws into the catch
                            // below and skips folder deletion and COM release.
                            if(!string.IsNullOrEmpty(_idNote))
                            {
                                CloseNotebook(_idNote);
                            }

                            // This may be an unpack folder or the notebook folder given to
                            // ExportNotebook. Both are deleted recursively.
                            if(IWorkDirectory.Exists(this._packageWorkingFolder))
                            {
                                IWorkDirectory.RecursiveDelete(_packageWorkingFolder);
                            }

                            DumpNotebooks();

                            // Only a OneNote launched by this inspector goes through
                            // ForceCloseOneNote. An attached instance is released directly.
                            if (_startedOneNote)
                            {
                                ForceCloseOneNote(_app);
                            }
                            else
                            {
                                // it's that we cannot reach the parent process, thus we don't need to
                                // do taskbar refresh, this is another reason that we can safely destroy
                                // the cached app instance
                                ComReleaseStatic(_app);
                            }

                        }
                        catch(Exception e)
                        {
                            IWorkLogger.Error(e);
                        }
                        finally
                        {
                            // The finally block clears all connection state even when cleanup
                            // threw. A COM reference not released above is not retried.
                            _idNote = string.Empty;
                            _packageWorkingFolder = string.Empty;
                            _app = null;
                            _startedOneNote = false;
                        }
                    }
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Suppresses finalization because the class declares no finalizer of its own and all
        /// cleanup runs here.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }

    /// <summary>
    /// A document on a file share that can be opened and waited on until it is synced, with access
    /// to its underlying work document.
    /// </summary>
    public interface IfOneNoteFileshareDocument
    {
        IfIWorkDocument WorkDocument { get; }

        void Open();

        /// <summary>
        /// The wait is given in seconds, unlike the millisecond timeouts used by the inspector's
        /// wait methods. The return value reports whether syncing finished within that time.
        /// </summary>
        bool WaitUntilSynced(int waitInSeconds);
    }

    public interface IfOneNoteOneDriveDocument
    {
        void CloseIfOpen();
    }
}
