using System;
using System.IO;
using Com.daldaTia.iwCommandUtilities;
using Com.daldaTia.IWAddinInterfaces;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using daldaTia.Work.Tools;
using Microsoft.Office.Interop.Word;
using Xunit;

namespace Tests.P044
{
    /// <summary>The add-in's command events, as the add-in raises them to the script host.</summary>
    public class AddinEvents : IWAddinCommandEventsExtension
    {
        public event OnCreateNewProfileHandler OnCreateNewProfile;
        public event OnCreateNewVersionHandler OnCreateNewVersion;
        public event OnEditProfileHandler OnEditProfile;
        public event OnFileOpenHandler OnFileOpen;
        public event BeforePrintDialogHandler BeforePrintDialog;
        public event OnIManFileSaveHandler OnIManFileSave;
        public event DocumentCloseSourcesHandler DocumentCloseSources;
        public event BeforeLocalSaveAsHandler BeforeLocalSaveAs;
        public event AfterLocalSaveAsHandler AfterLocalSaveAs;
        public event MergeDocumentsHandler MergeDocuments;
        public event DocumentBeforePrintCallbackHandler DocumentBeforePrint;
        public event DocumentBeforeCloseCallbackHandler DocumentBeforeClose;
        public event DocumentBeforeOpenCallbackHandler DocumentBeforeOpen;
        public event DocumentBeforeSaveAsOptionsCallbackHandler DocumentBeforeSaveAsOptions;
        public event DocumentBeforeAutoVersioningCallbackHandler DocumentBeforeAutoVersioning;
        public event PreExecuteCallbackHandler CommandPreExecute;
        public event ExecuteSucceededCallbackHandler CommandPostExecuteSucceeded;
        public event ExecuteFailedCallbackHandler CommandPostExecuteFailed;
        public event OnObjectsSelectedHandler CommandOnObjectsSelected;
        public event EventHandler CommandPostOnCancel;
        public event CommandOnRefreshCallbackHandler CommandOnRefresh;
        public event ApplicationMenuPreChangeCallbackHandler ApplicationMenuPreChange;
        public event ApplicationMenuPostChangeCallbackHandler ApplicationMenuPostChange;
        public event CommandPreGetFileCheckinPathCallbackHandler CommandPreGetFileCheckinPath;
        public event CommandPostGetFileCheckinPathOnOKCallbackHandler CommandPostGetFileCheckinPathOnOK;
        public event CommandPostGetFileCheckinPathOnCancelCallbackHandler CommandPostGetFileCheckinPathOnCancel;

        public void FireDocumentBeforeClose(object file) => DocumentBeforeClose?.Invoke(this, new WorkSiteDocumentCallback(file, null));
    }

    public class ScriptHostTests
    {
        [Fact]
        public void WordScriptHostRunsTheDocumentBeforeCloseScriptsOnTheClosingDocument()
        {
            string home = Path.Combine(Path.GetTempPath(), "p044s-" + Guid.NewGuid().ToString("N"));
            string old = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            try
            {
                Directory.CreateDirectory(SysWorkFolder.DocumentRoot);
                string file = Path.Combine(SysWorkFolder.DocumentRoot, "Memo.txt");
                File.WriteAllText(file, "Memo text");
                WDocProfileManager.WriteDocumentProfile(new WDocument { ID = "active!77.1", DocExtension = "txt" }, file);

                // the scripts of the "word" category run in name order; a failing one is logged and the next still runs
                string scripts = Path.Combine(SysWorkFolder.Root, "Scripts", "word");
                Directory.CreateDirectory(scripts);
                File.WriteAllText(Path.Combine(scripts, "1-broken.js"), "function DocumentBeforeClose(iwDoc, doc) { throw new Error('broken'); }");
                File.WriteAllText(Path.Combine(scripts, "2-final.js"),
                    "function DocumentBeforeClose(iwDoc, doc) { log.info('closing ' + doc.Name); if (iwDoc.ID === 'active!77.1') { doc.Final = true; } }");
                // setTimeout may be given no delay
                File.WriteAllText(Path.Combine(scripts, "3-timer.js"), "function DocumentBeforeClose(iwDoc, doc) { setTimeout(function () { }); doc.ReadOnlyRecommended = true; }");

                var events = new AddinEvents();
                WordScriptHost.CreateInstance().ListenTo(events);

                var app = new ApplicationClass();
                object name = file, missing = Type.Missing;
                Document doc = app.Documents.Open(ref name, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
                Assert.False(doc.Final);

                events.FireDocumentBeforeClose(doc);

                Assert.True(doc.Final);
                Assert.True(doc.ReadOnlyRecommended);
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", old);
                try { Directory.Delete(home, true); } catch { }
            }
        }
    }
}
