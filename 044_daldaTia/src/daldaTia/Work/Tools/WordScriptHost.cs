/*
 * Runs the "word" category scripts when Word is about to close a document. The close handler
 * resolves the Word document and its daldaTia counterpart and keeps both in fields while
 * ReadAndExecute runs the DocumentBeforeClose entry point. It clears the fields afterwards.
 * PreScriptRun reads those fields to pass both documents to the script as parameters.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.Utilities;
using ChakraHost.Bridge;
using Microsoft.Office.Interop.Word;
using MSWORD = Microsoft.Office.Interop.Word;
using daldaTia.IWInterfaces;

namespace daldaTia.Work.Tools
{
    /// <summary>
    /// WordScriptHost supports Word-specific scripting extension features
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.StyleCop.CSharp.LayoutRules", "SA1501:StatementMustNotBeOnSingleLine", Justification = "<Pending>")]
    [ExcludeFromCodeCoverage]
    public class WordScriptHost : WScriptHost
    {
        /// <summary>
        /// A public static factory delegate; assigning another Func changes the instance it
        /// produces.
        /// </summary>
        public static Func<IWScriptHost> CreateInstance = () => { return new WordScriptHost(); };

        protected enum ScriptEntryPoints { DocumentBeforeClose };
        private MSWORD.Document _wdDoc;
        private IWDocument _iwDoc;

        protected const string SCRIPT_CATEGORY = "word";

        public override void ListenTo(IWAddinCommandEventsExtension iwExt)
        {
            iwExt.DocumentBeforeClose += OnDocumentBeforeClose;
        }

        protected void OnDocumentBeforeClose(object sender, WorkSiteDocumentCallback e)
        {
            Log.TraceEnter();

            // If the file is not a Word document, or no daldaTia document lies behind its path,
            // ArgumentOutOfRangeException leaves the handler and no script runs.
            _wdDoc = e.File as MSWORD.Document;

            if (_wdDoc == null)
            {
                throw new ArgumentOutOfRangeException();
            }

            _iwDoc = WDocProfileManager.GetWDocumentFromPath(_wdDoc.FullName);

            if (_iwDoc == null)
            {
                throw new ArgumentOutOfRangeException();
            }

            this.ReadAndExecute(SCRIPT_CATEGORY, ScriptEntryPoints.DocumentBeforeClose.ToString(), e);

            _wdDoc = null;
            _iwDoc = null;

            Log.TraceExit();
        }

        /// <summary>
        /// Override method, passing the Word document object as js exec parameters.
        /// </summary>
        /// <param name="e">EventArgs instance (cast it as Com.daldaTia.IWAddinInterfaces.WorkSiteDocumentCallback here</param>
        /// <param name="jsParams"></param>
        protected override void PreScriptRun(EventArgs e, IWJavaScriptParameters jsParams)
        {
            // Any other args type, null included, throws before the fields are read.
            if (!(e is WorkSiteDocumentCallback))
            {
                throw new ArgumentNullException("e");
            }

            // Parameters are added in a fixed order: the daldaTia document first, the Word
            // document second. Each wrapper is also pushed onto the context's cached values.
            var iwDocument = WJavaScriptIWDocument.CreateInstance(_iwDoc);
            this.CurrentContext.CachedScriptValues.Push(iwDocument);
            jsParams.Add(iwDocument.ToJsValue());

            //add Word document object
            WJavaScriptValue maroxDoc = WJavaScriptDocument.CreateInstance(_wdDoc);
            this.CurrentContext.CachedScriptValues.Push(maroxDoc);
            jsParams.Add(maroxDoc.ToJsValue());
        }

        protected override void PostScriptRun()
        {
        }

        public override void ListenTo(IWCommand iwCommand)
        {
        }
    }
}
