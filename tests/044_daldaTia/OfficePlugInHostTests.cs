using System;
using System.Collections.Generic;
using System.IO;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using daldaTia.Work.Tools;
using Microsoft.Office.Interop.Word;
using Xunit;

namespace Tests.P044
{
    /// <summary>
    /// A Word plug-in: records the host's document events, reads the profile of the opened
    /// document through the host and cancels the close.
    /// </summary>
    public class WordRecordingPlugIn : PlugInBase
    {
        public static WordRecordingPlugIn Last;
        public readonly List<string> Events = new List<string>();
        public IWDocumentProfile OpenedProfile;

        public override bool Initialize(IPlugInHost host)
        {
            var word = (IWordPlugInHost)host;
            word.DocumentOpen += (s, e) =>
            {
                Events.Add("open " + ((Document)e.OfficeDocument).Name);
                OpenedProfile = ((IWordPlugInHost)s).GetWDocument(e.OfficeDocument);
            };
            word.DocumentBeforeSave += (s, e) => Events.Add("before save");
            word.DocumentSaveAs += (s, e) => Events.Add("save as");
            word.DocumentBeforeClose += (s, e) => { Events.Add("before close"); e.SetCancel(); };
            ((IOfficePlugInHost)host).SendAsPdf += (s, e) => Events.Add("send copy");
            Last = this;
            return true;
        }
    }

    public class OfficePlugInHostTests
    {
        [Fact]
        public void WordHostRaisesTheDocumentEventsOfTheStandInApplicationToALoadedPlugIn()
        {
            string home = Path.Combine(Path.GetTempPath(), "p044o-" + Guid.NewGuid().ToString("N"));
            string old = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            try
            {
                string cached = WPluginRepo.GetCachedPluginFolder("wordrecording", WPluginRepo.GetCacheRootFolder());
                Directory.CreateDirectory(cached);
                File.WriteAllText(Path.Combine(cached, WPluginRepo.PluginsManifestFileName),
                    "<manifest><plugin host=\"word\" assembly=\"" + typeof(WordRecordingPlugIn).Assembly.Location + "\" type=\"" + typeof(WordRecordingPlugIn).FullName + "\"/></manifest>");
                WPluginLock.Lock(cached);

                // a managed document: in the documents folder, its profile beside it
                Directory.CreateDirectory(SysWorkFolder.DocumentRoot);
                string file = Path.Combine(SysWorkFolder.DocumentRoot, "Contract.txt");
                File.WriteAllText(file, "Contract text");
                WDocProfileManager.WriteDocumentProfile(new WDocument { ID = "active!1234.2", DocExtension = "txt" }, file);

                WordRecordingPlugIn.Last = null;
                var host = new WordPlugInHost();
                Assert.True(host.LoadPlugIns());
                WordRecordingPlugIn plugIn = WordRecordingPlugIn.Last;
                Assert.NotNull(plugIn);

                var app = new ApplicationClass();
                host.OnStartup(app);
                object name = file, missing = Type.Missing;
                Document doc = app.Documents.Open(ref name, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);

                host.OnAction(WordPlugInHost.SupportedActions.OnDocumentOpen, new WOfficeEventArgs { OfficeDocument = doc });
                host.OnAction(WordPlugInHost.SupportedActions.OnDocumentBeforeSave, new WOfficeEventArgs { OfficeDocument = doc });
                // the names the add-in commands raise: FileSaveManager's SaveAs, 060's send copy
                host.OnAction(WordPlugInHost.SupportedActions.SaveAs, new WOfficeSaveAsEventArgs { OfficeDocument = doc });
                host.OnAction(WOfficePlugInHost.SupportedActions.SendCopy, new WOfficeEventArgs { OfficeDocument = doc });
                var close = new WOfficeEventArgs { OfficeDocument = doc };
                host.OnAction(WordPlugInHost.SupportedActions.OnDocumentBeforeClose, close);

                Assert.Equal(new[] { "open Contract.txt", "before save", "save as", "send copy", "before close" }, plugIn.Events);
                Assert.Equal(1234, plugIn.OpenedProfile.DocumentNumber);
                Assert.True(close.Cancel);

                // the host finds the open document of a Work document in the application
                Assert.Same(doc, host.GetOfficeDocument(WDocProfileManager.GetWDocumentFromPath(file)));

                host.OnShutdown();
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", old);
                try { Directory.Delete(home, true); } catch { }
            }
        }
    }
}
