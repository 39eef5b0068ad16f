extern alias iwagentbackground;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using daldaTia.Work.RestServices;
using iwagentbackground::daldaTia.iwAgent;
using Microsoft.Win32;
using Tests.P051;
using Xunit;

namespace Tests.P037
{
    /// <summary>
    /// The stand-in server with user alice, one library (Active), signed in to
    /// through the stand-in sign-in component; its server object is the one WServerMgr lists.
    /// </summary>
    public sealed class AgentServerFixture : IDisposable
    {
        private readonly Process process;
        public string Url { get; }
        public IWDaldaTiaServer Server { get; }

        public AgentServerFixture()
        {
            (process, Url) = ServerFixture.StartWorkServer("--user alice --password secret --workspace Matter");
            Environment.SetEnvironmentVariable("WORK_SIGNIN_USER", "alice");
            Environment.SetEnvironmentVariable("WORK_SIGNIN_PASSWORD", "secret");
            IWorkNativeMethods.AllowSetForegroundWindow = _ => true;

            string config = Path.Combine(Path.GetTempPath(), "P037 " + Guid.NewGuid().ToString("N") + ".config");
            File.WriteAllText(config, $"<configuration><P037Server><url>{Url}</url></P037Server></configuration>");
            WServerMgr.Instance.UserConfigureFile = config;
            Server = WServerMgr.Instance.GetServerByUrl(Url);
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
        }
    }

    public class TestDownloadManager : WDownloadServiceManager
    {
        public void Download(IWDaldaTiaServer server) => UpdateServerDownloads(server);
    }

    public class TestLibBuilder : WLibBuilderServiceManager
    {
        public string File => IndexFileName;
        public void Update() => UpdateRecentDatabases(out _, true);
    }

    /// <summary>
    /// The jobs that sign in to the stand-in server: the download round and the library index.
    /// </summary>
    [Collection("P037")]
    public class AgentServerTests : IClassFixture<AgentServerFixture>
    {
        private readonly AgentServerFixture fixture;

        public AgentServerTests(AgentServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void Download_WritesTheServersCaptionsAndConfigurations()
        {
            Assert.Equal(0, fixture.Server.AutoLogin(out _, out _, true));
            new TestDownloadManager().Download(fixture.Server);
            string folder = Path.Combine(SysWorkFolder.ConfigureFolder, $@"user\{fixture.Server.Display_name}");
            Assert.Contains("\"data\"", File.ReadAllText(Path.Combine(folder, $"{(Locale.EffectiveLocale ?? System.Globalization.CultureInfo.CurrentUICulture).LCID}.imCaptions.json")));
            Assert.True(File.Exists(Path.Combine(folder, "typeMapping.config")));
        }

        [Fact]
        public void LibBuilder_WritesTheRecentDatabaseIndexOfTheListedServers()
        {
            // A document alice filed just now: the library's recent documents give its last visit.
            var connector = new WRestOnlineConnector();
            connector.Initialize(fixture.Url);
            Assert.Equal(0, connector.AutoLogin());
            var workspace = new WRestWorkspaces("Active") { Connector = connector }.Get().Results.Items.Single(w => w.Name == "Matter");
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "recent");
            new WRestFolderDocuments("Active", workspace.Id) { Connector = connector }.Post(file,
                new WRestRequestContracts.NewDocumentUploadProfile { DocProfile = new WRestRequestContracts.DocProfileAsNewDocument { Name = "Recent P037", Extension = "txt" } });
            File.Delete(file);

            var builder = new TestLibBuilder();
            builder.Update();
            string index = File.ReadAllText(builder.File);
            Assert.Contains($"<ServerName>{fixture.Server.Display_name}</ServerName>", index);
            Assert.Contains("<DatabaseName>Active</DatabaseName>", index);
            Assert.Contains("<LastRecentDocumentsCount>1</LastRecentDocumentsCount>", index);
            Assert.True(System.Xml.Linq.XDocument.Parse(index).Descendants("LastVisited").Select(v => (DateTime)v).Single() > DateTime.Now.AddMinutes(-5));
        }
    }
}
