/*
 * Wraps a Visio interop document and its application behind IWVisioDocument, so the integration
 * layer can query windows, saved state, read-only and compatibility status without touching Visio
 * types. Instances come from CreateInstance, or from CreateComReleaseInstance, which marks the
 * wrapper so that Dispose releases the native COM document. The mail-property methods open the
 * drawing file as an OPC package and work on a custom XML part whose contents are parsed into
 * SmartPDFDocTags. Reading works on a temporary copy of the file. Removal rewrites the original
 * file in place and is skipped while that file is in use.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Xml.Linq;

using daldaTia.IWInterfaces;
using daldaTia;
using daldaTia.iwObjects;
using Microsoft.Office.Interop.Visio;
using IManUtility = daldaTia.Utilities;


namespace daldaTia.Work.Integration.Objects
{
    public class WVisioDocument : WOfficeDocument, IWVisioDocument
    {
        /// <summary>
        /// The first URI is only checked for existence before the custom part is looked up; the
        /// second is the custom part that is read, deleted and recreated.
        /// </summary>
        private const string CUSTOMXMLPART_URI_VISIO = @"/visio/document.xml";
        private const string CUSTOMXMLPART_URI_VISIO_CUSTOMXML = @"/customXML/daldatia.xml";
        /// <summary>
        /// These are lower-case and have no leading dot because IsCompatibilityMode compares them
        /// against a trimmed, lower-cased extension.
        /// </summary>
        private const string VISIO2013EXTENSION_20032010DRAWING = @"vsd";
        private const string VISIO2013EXTENSION_2010WEBDRAWING = @"vdw";
        private const string VISIO2013EXTENSION_20032010STENCIL = @"vss";
        private const string VISIO2013EXTENSION_20032010TEMPLATE = @"vst";

        /// <summary>
        /// Filled lazily by OfficeApplication and reused after that.
        /// </summary>
        private IWOfficeApplication _wOfficeApplication = null;
        /// <summary>
        /// Makes Dispose release the COM document at most once; the base Dispose is still called on
        /// every call.
        /// </summary>
        private bool disposedValue;

        protected Microsoft.Office.Interop.Visio.Document NativeDocument { get; set; } = null;
        protected Microsoft.Office.Interop.Visio.Application NativeApplication { get; set; } = null;

        /// <summary>
        /// When app is null, the application is taken from the document. If both are null,
        /// NativeApplication stays null.
        /// </summary>
        public WVisioDocument(Microsoft.Office.Interop.Visio.Document o, Microsoft.Office.Interop.Visio.Application app)
        {
            NativeDocument = o;
            NativeApplication = app;
            if (NativeApplication == null)
            {
                NativeApplication = o?.Application;
            }
        }

        /// <summary>
        /// Returns null instead of throwing for a null document. Wrappers made here leave
        /// ReleaseComObjectOnDispose unset, so Dispose does not release the COM object.
        /// </summary>
        public static IWVisioDocument CreateInstance(
            Microsoft.Office.Interop.Visio.Document o,
            Microsoft.Office.Interop.Visio.Application app)
        {
            if (o == null)
            {
                return null;
            }

            return new WVisioDocument(o, app);
        }

        /// <summary>
        /// The release flag is set in the initializer, before OnCreateComInstance runs. Dispose
        /// later reads the same flag to decide whether to pass the native object to
        /// DisposeComInstance.
        /// </summary>
        public static IWVisioDocument CreateComReleaseInstance(
            Microsoft.Office.Interop.Visio.Document o,
            Microsoft.Office.Interop.Visio.Application app)
        {
            if (o == null)
            {
                IManUtility.Log.Warn($"abort, reason: null native document object");
                return null;
            }

            var inst = new WVisioDocument(o, app) { ReleaseComObjectOnDispose = true };
            inst.OnCreateComInstance();
            return inst;
        }

        /// <summary>
        /// Gives null, with a logged warning, if reading the native document throws.
        /// </summary>
        public override object NativeObject
        {
            get
            {
                object obj = null;
                try
                {
                    obj = NativeDocument;
                }
                catch (Exception ex)
                {
                    IManUtility.Log.Warn("cannot access native Office object", ex);
                }
                return obj;
            }
        }

        public override IWOfficeApplication OfficeApplication
        {
            get
            {
                // A null result from the factory is not cached, so the next access tries again.
                if (_wOfficeApplication == null)
                {
                    _wOfficeApplication = WIntegratedAppFactory.CreateOfficeApplication(NativeApplication);
                }
                return _wOfficeApplication;
            }
        }

        public override int ActiveWindowHwnd
        {
            get
            {
                // Gives 0 when there is no active window or when reading its handle fails.
                return GetActiveWnd();
            }
        }

        public override object ActiveWindow
        {
            get
            {
                return NativeApplication.ActiveWindow;
            }
        }

        //Get the FullName from the Office
        public override string GetFullName(bool nativeName)
        {
            // When the application reports no open files, returns empty without touching
            // NativeDocument. A COM failure while reading FullName also gives empty.
            if (OfficeApplication.GetFileCount(false) == 0)
            {
                return string.Empty;
            }

            try
            {
                return NativeDocument.FullName; ;
            }
            catch
            {
                //ignore
            }

            return string.Empty;
        }

       
        //Get the AM Properties from the Customxml (if any)
        public override string GetWMailFileProperties(string matchingEmail)
        {
            // The package is read from a copy placed in the temp work folder under the document's
            // Name, so the original file is never opened here. Failures while creating the folder
            // or copying happen outside the try block and reach the caller.
            string tempPath = Com.daldaTia.iwCommandUtilities.WDocumentManager.GetTempWorkFolder();
            Directory.CreateDirectory(tempPath);
            string tempVisioFile = Path.Combine(tempPath, NativeDocument.Name);
            IManUtility.FileUtil.FileCopy(NativeDocument.FullName, tempVisioFile, true);

            // If the copy did not appear, returns empty before any package work.
            if (IManUtility.FileUtil.FileExists(tempVisioFile) != IManUtility.FileUtil.FileExistResult.fileExisted)
            {
                return string.Empty;
            }
            string result = string.Empty;
            try
            {
                using (Package visioPackage = Package.Open(tempVisioFile, FileMode.Open, FileAccess.Read))
                {
                    // A failing GetPart is swallowed, so a drawing without the custom part gives
                    // an empty result.
                    if (visioPackage.PartExists(new Uri(CUSTOMXMLPART_URI_VISIO, UriKind.Relative)) == true)
                    {
                        Uri customXmlUri = PackUriHelper.CreatePartUri(new Uri(CUSTOMXMLPART_URI_VISIO_CUSTOMXML, UriKind.Relative));
                        PackagePart imanPart = null;
                        try
                        {
                            imanPart = visioPackage.GetPart(customXmlUri);
                        }
                        catch
                        {

                        }
                        if (imanPart != null)
                        {
                            // Only the first tag whose email domain matches is used.
                            foreach (var p in ReadWMailTags(imanPart).Tags)
                            {
                                if (p != null && p.IsEmailDomainMatched(matchingEmail))
                                {
                                    result = p.ToXml();
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(IManUtility.ExceptionType.InternalError, ex, nameof(GetWMailFileProperties));
            }
            // Runs after the try/catch, so the temp copy is deleted even when parsing threw.
            IManUtility.FileUtil.DeleteFile(tempVisioFile);
            return result;
        }

        //Remove the AM Properties from the Customxml (if any)
        public override string RemoveWMailFileProperties(string matchingEmail)
        {
            // Relationship id that is deleted from the package once no tags remain.
            string iManVId1 = @"iManVId1";
            string result = string.Empty;
            //If the Document is in use then skip Customxml removal
            if (IManUtility.FileUtil.IsInUse(NativeDocument.FullName))
            {
                IManUtility.Log.Info($"Can't remove mail properties due to {NativeDocument.FullName} is in use. ");
                return result;
            }

            //Remove the AM Properties from the Customxml (if any)
            try
            {
                using (Package visioPackage = Package.Open(NativeDocument.FullName, FileMode.Open, FileAccess.ReadWrite))
                {
                    if (visioPackage.PartExists(new Uri(CUSTOMXMLPART_URI_VISIO, UriKind.Relative)) == true)
                    {
                        Uri customXmlUri = PackUriHelper.CreatePartUri(new Uri(CUSTOMXMLPART_URI_VISIO_CUSTOMXML, UriKind.Relative));
                        PackagePart imanPart = null;
                        try
                        {
                            imanPart = visioPackage.GetPart(customXmlUri);
                            if (imanPart != null)
                            {
                                bool bRemove = false;
                                var sdTags = ReadWMailTags(imanPart);
                                if (sdTags != null)
                                {
                                    // Unlike GetWMailFileProperties, this loop does not stop at
                                    // the first match. The result ends up as the XML of the last
                                    // matching tag seen.
                                    foreach (var p in sdTags.Tags)
                                    {
                                        if (p != null && p.IsEmailDomainMatched(matchingEmail))
                                        {
                                            result = p.ToXml();
                                            sdTags.RemoveAllMatches(p);
                                            bRemove = true;
                                        }
                                    }

                                }
                                if (bRemove)
                                {
                                    // The old part is always deleted. It is recreated with an
                                    // application/xml content type only when tags remain;
                                    // otherwise the iManVId1 package relationship is dropped as
                                    // well. The edits are committed when the package is disposed
                                    // at the end of the using block.
                                    visioPackage.DeletePart(customXmlUri);
                                    if (sdTags != null && sdTags.Tags.Count() > 0)
                                    {
                                        //still have other items
                                        imanPart = visioPackage.CreatePart(customXmlUri, @"application/xml");
                                        WriteiManProperties(imanPart, sdTags);
                                    }
                                    else
                                    {
                                        visioPackage.DeleteRelationship(iManVId1);
                                    }
                                }

                            }
                        }
                        catch (Exception ex)
                        {
                            // This inner catch covers part handling. Failures that happen while
                            // opening the package reach the outer catch and are logged under a
                            // different exception type.
                            WProdCloudLog.PublishException(IManUtility.ExceptionType.OutlookRelatedError, ex, "VisioO15Patcher::RemoveMailFileWProperties");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(IManUtility.ExceptionType.OpenDocument, ex, nameof(RemoveWMailFileProperties));
            }
            return result;
        }

        /// <summary>
        /// Reads the whole part as text and parses it with SmartPDFDocTags.Create. A null part
        /// gives null.
        /// </summary>
        private SmartPDFDocTags ReadWMailTags(PackagePart imanPart)
        {
            if (imanPart == null)
                return null;
            SmartPDFDocTags result = null;
            using (StreamReader sr = new StreamReader(imanPart.GetStream(FileMode.Open, FileAccess.Read)))
            {
                result = SmartPDFDocTags.Create(sr.ReadToEnd());
            }
            return result;
        }

        /// <summary>
        /// A null part throws. When tags are null or empty nothing is written, so a freshly created
        /// part stays empty.
        /// </summary>
        private void WriteiManProperties(PackagePart part, SmartPDFDocTags tags)
        {
            if (part == null)
            {
                throw new ArgumentNullException(nameof(part));
            }
            if (tags != null && tags.Tags.Count() > 0)
            {
                using (Stream s = part.GetStream(FileMode.Create))
                {
                    // Parsing tags.ToString() into an XDocument before saving means the part only
                    // receives text that parses as XML; otherwise Parse throws. FileMode.Create
                    // truncates any earlier stream content.
                    XDocument.Parse(tags.ToString()).Save(s);
                    s.Flush();
                }
            }
        }

        public override bool IsOperatingInsideOtherContainer()
        {
            try
            {
                // Read dynamically. A non-null container means the drawing is hosted inside
                // another application. Any exception is treated as not hosted.
                dynamic container = NativeDocument.Container;

                if (container != null) //the File may open from Windows Desktop then the container is null in Visio
                    return true;
            }
            catch
            { }
            return false;
        }

        private Window GetActiveWindow()
        {
            try
            {
                // Null when there is no application or when reading the window throws; the error
                // is logged.
                return NativeApplication?.ActiveWindow;
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(IManUtility.ExceptionType.ApplicationError, ex, nameof(GetActiveWindow));
            }
            return null;
        }
        private int GetActiveWnd()
        {
            int hwnd = 0;
            try
            {
                Window win = GetActiveWindow();
                if (win == null)
                {
                    return 0;
                }
                hwnd = win.WindowHandle32;
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(IManUtility.ExceptionType.ApplicationError, ex, nameof(GetActiveWnd));
            }
            return hwnd;
        }

        public override bool Saved
        {
            get
            {
                return NativeDocument.Saved;
            }
            set
            {
                // Writes and logs only when the flag actually changes, so setting the same value
                // has no effect on Visio.
                if (NativeDocument.Saved != value)
                {
                    IManUtility.Log.Debug($@"Saved: filename : {NativeDocument.FullName}, pre-set saved : {NativeDocument.Saved}, saved flag = {value}.");

                    NativeDocument.Saved = value;
                }
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                // ReadOnly is a numeric flag, and any non-zero value counts as read-only.
                return NativeDocument.ReadOnly != 0;
            }
        }

        public override bool IsCompatibilityMode
        {
            get
            {
                // A drawing that has never been saved has an empty Path and is never in
                // compatibility mode.
                if (string.IsNullOrEmpty(NativeDocument.Path))
                {
                    return false;
                }

                // Uses the base FullName. Example: "Plan.VSD" gives ".VSD", then "VSD", then
                // "vsd", which matches and returns true; "Plan.vsdx" gives "vsdx" and returns
                // false.
                string docExtension = System.IO.Path.GetExtension(FullName)?.TrimStart(new char[] { '.' })?.ToLowerInvariant();
                if (docExtension == VISIO2013EXTENSION_20032010DRAWING ||
                    docExtension == VISIO2013EXTENSION_20032010STENCIL ||
                    docExtension == VISIO2013EXTENSION_20032010TEMPLATE ||
                    docExtension == VISIO2013EXTENSION_2010WEBDRAWING)
                {
                    return true;
                }

                return false;
            }
        }

        public override bool IsVisible
        {
            get
            {
                return true;// always set to true for Visio
            }
        }

        public override void Activate()
        {
            // Activates the application's Window rather than ActiveWindow, and does nothing when
            // there is no application or window.
            Window win = NativeApplication?.Window;

            if (win == null)
            {
                return;
            }

            win.Activate();
        }

        public override bool Close(bool closeHiddenFile)
        {
            try
            {
                // closeHiddenFile is not consulted; the document is closed in every case, and
                // false is returned only when Close throws.
                NativeDocument.Close();
                return true;
            }
            catch (Exception ex)
            {
                WProdCloudLog.PublishException(IManUtility.ExceptionType.OutlookRelatedError, ex, nameof(Close));
            }

            return false;
        }


        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Releases the object returned by NativeObject and then clears NativeDocument.
                // This happens only for wrappers made by CreateComReleaseInstance.
                if (this.ReleaseComObjectOnDispose)
                {
                    this.DisposeComInstance(this.NativeObject);
                    NativeDocument = null;
                }

                disposedValue = true;
            }

            base.Dispose(disposing);
        }
    }
}
