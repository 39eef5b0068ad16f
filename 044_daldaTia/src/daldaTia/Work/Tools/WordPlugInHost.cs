/*
 * Specializes the Office host for Word. It adds Word document events and a Word action enum, maps
 * those actions to the events, and passes any other value down to the Office and shared hosts.
 * LoadPlugIns loads the plug-ins registered under "word". GetOfficeDocument finds the open Word
 * document for a daldaTia document by file path, checking protected-view windows before the normal
 * document list. GetWDocument goes the other way, through the Word document's full name. The Word
 * application is the object the Office host stored at startup.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;

namespace daldaTia.Work.Tools
{
    /// <summary>
    /// Word-specific implementation of IPlugInHost interface
    /// </summary>
    public class WordPlugInHost : WOfficePlugInHost, IWordPlugInHost, IWordPlugInHostNotifications
    {
        //supported native Ribbon actions
        public event WOfficeEventHandler NewDocument;
        public event WOfficeEventHandler DocumentOpen;
        public event WOfficeEventHandler DocumentBeforeSave;
        public event WOfficeEventHandler DocumentBeforeClose;
        public event WOfficeEventHandler DocumentBeforePrint;
        public event WDocumentCompareEventHandler DocumentCompare;
        public event WDocumentCompareEventHandler DocumentCombine;
        public event WOfficeSaveAsEventHandler DocumentSaveAs;
        public event WOfficeEventHandler InsertFooter;
        public event WOfficeEventHandler UpdateCustomDocumentProperties;

        public enum SupportedActions
        {
            /// <summary>
            /// Members map one to one to the events above. The aliases after them share values, so
            /// SaveAs, INSERT_FOOTER and UpdateCustomDocumentProperties reach the same events as
            /// their On names.
            /// </summary>
            OnNewDocument,               //new  document
            OnDocumentOpen,              //open document
            OnDocumentBeforeSave,
            OnDocumentBeforeClose,
            OnDocumentBeforePrint,      
            OnDocumentCompare,          
            OnDocumentCombine,
            OnDocumentSaveAs,
            OnInsertFooter,
            OnUpdateCustomDocumentProperties,
            // the names the add-in commands raise
            SaveAs = OnDocumentSaveAs,
            INSERT_FOOTER = OnInsertFooter,
            UpdateCustomDocumentProperties = OnUpdateCustomDocumentProperties
        }

        public enum SupportedNotifications
        {
            /// <summary>
            /// The only notification member; a value of this type is logged as unsupported and maps
            /// to no delegate.
            /// </summary>
            OnDummy
        }

        public WordPlugInHost() : base()
        {
        }

        public object WordApplication
        {
            get
            {
                // Null when the host started without an application object, or with one that is
                // not a Word Application.
                return (Application as Microsoft.Office.Interop.Word.Application);
            }
        }

        /// <summary>
        /// Word ribbon instance
        /// </summary>
        public IWordRibbon WordRibbon 
        { 
            get; 
            set; 
        }

        /// <summary>
        /// obtain IWDocumentProfile object from office document object
        /// </summary>
        /// <param name="oDcument"></param>
        /// <returns></returns>
        public IWDocumentProfile GetWDocument(object oDcument)
        {
            // A null argument or any non-Word object fails the cast and throws
            // ArgumentOutOfRangeException, not ArgumentNullException.
            Microsoft.Office.Interop.Word.Document wDoc = (oDcument as Microsoft.Office.Interop.Word.Document);
            if (wDoc == null)
            {
                throw new ArgumentOutOfRangeException("oDcument");
            }

            // The lookup goes by full path, and the result is null when that path gives no
            // daldaTia document.
            return GetWDocumentFromPath(wDoc.FullName);
        }

        public IWordDocumentProxy GetDocumentProxy(object oDocument)
        {
            // GetWDocument throws before the proxy is built when oDocument is not a Word document.
            // The proxy receives both the profile and the original Word object.
            return WWordDocumentProxy.CreateInstance(GetWDocument(oDocument), oDocument);
        }

        /// <summary>
        /// load Word plug-ins
        /// </summary>
        /// <returns></returns>
        public override bool LoadPlugIns()
        {
            // The name "word" is passed to each of the side, server and common loaders in the
            // shared LoadPlugIns.
            return LoadPlugIns("word");
        }

        /// <summary>
        /// map action enum to action delegate instance
        /// </summary>
        /// <param name="actionEnum"></param>
        /// <returns></returns>
        protected override MulticastDelegate MapToActionDelegate(object actionEnum)
        {
            SupportedActions en;

            //fall back to base class in case invalid enum
            try
            {
                // Only a value of this Word SupportedActions type converts. A shared or Office
                // action value throws and goes to WOfficePlugInHost, which in turn falls back to
                // WPlugInHost.
                en = (SupportedActions)Convert.ChangeType(actionEnum, typeof(SupportedActions));
            }
            catch
            {
                return (base.MapToActionDelegate(actionEnum));
            }

            MulticastDelegate tgt = null;

            //supported actions
            switch (en)
            {
                case SupportedActions.OnNewDocument:
                    tgt = NewDocument;
                    break;
                case SupportedActions.OnDocumentOpen:
                    tgt = DocumentOpen;
                    break;
                case SupportedActions.OnDocumentBeforeSave:
                    tgt = DocumentBeforeSave;
                    break;
                case SupportedActions.OnDocumentBeforeClose:
                    tgt = DocumentBeforeClose;
                    break;
                case SupportedActions.OnDocumentBeforePrint:
                    tgt = DocumentBeforePrint;
                    break;
                case SupportedActions.OnDocumentCompare:
                    tgt = DocumentCompare;
                    break;
                case SupportedActions.OnDocumentCombine:
                    tgt = DocumentCombine;
                    break;
                case SupportedActions.OnDocumentSaveAs:
                    tgt = DocumentSaveAs;
                    break;
                case SupportedActions.OnInsertFooter:
                    tgt = InsertFooter;
                    break;
                case SupportedActions.OnUpdateCustomDocumentProperties:
                    tgt = UpdateCustomDocumentProperties;
                    break;
            }

            // Null when no plug-in subscribes to the chosen event.
            return tgt;
        }

        /// <summary>
        /// obtain host application document object from daldaTia document object
        /// </summary>
        /// <param name="wDoc"></param>
        /// <returns></returns>
        public override object GetOfficeDocument(IWDocument wDoc)
        {
            Log.TraceEnter();
            Microsoft.Office.Interop.Word.Application APP = (Application as Microsoft.Office.Interop.Word.Application);
            // Without a Word application there are no open documents to search, so null is
            // returned at once.
            if (APP == null)
            {
                Log.Debug("word application object is null");
                Log.TraceExit();
                return null;
            }

            Microsoft.Office.Interop.Word.Document theDoc = null;

            try
            {
                // A null wDoc throws here and is caught below, so the method returns null rather
                // than throwing.
                string newfilePath = wDoc.FilePath;
                // A document whose local file is missing cannot be open in Word, so the search is
                // skipped.
                if (!IWorkFile.Exists(newfilePath))
                {
                    Log.Debug(string.Format("file (\"{0}\") does not exist", newfilePath));
                    Log.TraceExit();
                    return null;
                }

                //check protected view document matching first!
                if (APP.ProtectedViewWindows.Count > 0)
                {
                    // Protected-view windows are searched first. When the path is found there,
                    // that document is returned and the normal document list is not searched.
                    foreach (Microsoft.Office.Interop.Word.ProtectedViewWindow pvw in APP.ProtectedViewWindows)
                    {
                        // Paths are compared case-insensitively, so REPORT.DOCX matches
                        // report.docx.
                        if ((pvw.Document != null) && 0 == String.Compare(pvw.Document.FullName, newfilePath, true))
                        {
                            Log.Debug("found matched document in protected view mode");
                            theDoc = pvw.Document;
                            break;
                        }
                    }
                }

                // This check is reached only when no protected-view window matched.
                if ((theDoc == null) && APP.Documents.Count > 0)
                {
                    //check normal document list then
                    foreach (Microsoft.Office.Interop.Word.Document openDoc in APP.Documents)
                    {
                        if (0 == String.Compare(openDoc.FullName, newfilePath, true))
                        {
                            Log.Debug("found matched document in document collection");
                            theDoc = openDoc;
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // COM and lookup errors are logged and swallowed; the method then returns theDoc
                // as it stood, which is null unless a match had already been set.
                Log.PublishException(ExceptionType.exGeneral, e, string.Format("{0}::{1}", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType, System.Reflection.MethodBase.GetCurrentMethod().Name));
            }

            Log.TraceExit();
            return theDoc;
        }

        /// <summary>
        /// map notification enum to notification delegate instance
        /// </summary>
        /// <param name="notificationEnum"></param>
        /// <returns>host needs to implement the method in case this method is invoked (when the associated notification happens)</returns>
        protected override MulticastDelegate MapToNotificationDelegate(object notificationEnum)
        {
            SupportedNotifications en;

            //fall back to base class in case invalid enum
            try
            {
                // Only a Word SupportedNotifications value converts. Shared notification values
                // such as OnDocumentAfterUpload throw and go down to the Office and shared maps.
                en = (SupportedNotifications)Convert.ChangeType(notificationEnum, typeof(SupportedNotifications));
            }
            catch
            {
                return (base.MapToNotificationDelegate(notificationEnum));
            }

            //host needs to implement the method in case this method is invoked (when the associated notification happens)
            Log.Error(string.Format("not supported notification: {0}", en));
            // Word adds no notification events of its own, so a Word notification value is logged
            // as an error and nothing is raised.
            return null;
        }
    }
}
