using System;
using System.IO;
using System.Linq;
using Com.daldaTia.iwAddinExtension;
using Com.daldaTia.WorkOfficeAddIn;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Work.RestServices;
using DocumentFormat.OpenXml.Packaging;
using Microsoft.Office.Core;
using OfficeHostExample;
using Tests.P051;
using Xunit;
using P = DocumentFormat.OpenXml.Presentation;

namespace Tests.P013
{
    /// <summary>
    /// Save, open and close through the PowerPoint add-in's ribbon in the example host, with the stand-in
    /// server (user alice, library Active, workspace Matter). The host runs hidden, so the commands run
    /// without their dialogs; the destination is the commands' "DestinationObject" context item.
    /// </summary>
    public class SaveOpenCloseTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture fixture;

        public SaveOpenCloseTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void SaveAsThroughTheRibbon_ComesBackThroughOpen_AndCloseChecksItIn()
        {
            var connector = fixture.Connect();
            Assert.Equal(0, connector.AutoLogin());
            var workspace = new WRestWorkspaces("Active") { Connector = connector }.Get().Results.Items.Single(w => w.Name == "Matter");

            AddInDomain.Run("P013 PowerPoint", SaveOpenClose, ("url", fixture.Url), ("workspace", workspace.Id));
        }

        private static void SaveOpenClose() => AddInDomain.Guard(() => SaveOpenClose(AddInDomain.Data("url"), AddInDomain.Data("workspace")));

        private static void SaveOpenClose(string url, string workspaceId)
        {
            Environment.SetEnvironmentVariable("WORK_SIGNIN_PASSWORD", ServerFixture.Password);
            daldaTia.iwObjects.StaticMethods.FindWindow = (className, title) => IntPtr.Zero; // no user32 under Mono
            string config = Path.Combine(Path.GetTempPath(), "P013 " + Guid.NewGuid().ToString("N") + ".config");
            File.WriteAllText(config, $"<configuration><P013Server><url>{url}</url></P013Server></configuration>");
            WServerMgr.Instance.UserConfigureFile = config;
            IWDaldaTiaServer server = WServerMgr.Instance.GetServerByUrl(url);
            Assert.Equal(0, WServerMgr.Instance.SnapConnect(null, ref server));

            string file = Path.Combine(Path.GetTempPath(), "P013 " + Guid.NewGuid().ToString("N") + ".pptx");
            using (var d = PresentationDocument.Create(file, DocumentFormat.OpenXml.PresentationDocumentType.Presentation))
                d.AddPresentationPart().Presentation = new P.Presentation();

            string opened = null;
            var host = new OfficeHost("powerpoint");
            try
            {
                host.Start();
                dynamic app = host.Application;
                app.Visible = MsoTriState.msoFalse;
                CommandsManager manager = ((pptRibbon)host.Ribbon).GetCommandsManager();
                manager.ContextItems.Add("daldaTia.UnitTest", true);
                manager.ContextItems.Add("DestinationObject", new WFolder { ID = workspaceId, Database = "Active" });

                // Save as: the presentation goes to the server (a new document in Matter, kept checked out).
                host.Open(file);
                host.Click("daldaTia.WorkSiteSaveAs");
                IWDocument saved = ((WAddinSaveFileMgr)manager.GetCommandByID("daldaTia.WorkSiteSaveAs")).ReturnWDocument?.WDocument;
                Assert.NotNull(saved);
                Assert.True(OnServer(server, saved.ID).IsCheckedOut);
                foreach (dynamic pres in app.Presentations)
                    pres.Close();

                // Open: the server document comes back as a local copy in PowerPoint.
                manager.ContextItems.Add("daldaTia.SelectedWObject", new WDocument { ID = saved.ID, Database = "Active" });
                host.Click("daldaTia.WorkSiteOpen");
                Assert.Equal(1, (int)app.Presentations.Count);
                opened = (string)app.Presentations[1].FullName;
                Assert.NotEqual(file, opened);
                Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(opened));

                // Close (by the user, in the visible window): the document is checked in.
                app.Visible = MsoTriState.msoTrue;
                app.Presentations[1].Close();
                host.Idle();
                Assert.False(OnServer(server, saved.ID).IsCheckedOut);
            }
            finally
            {
                host.Shutdown();
                foreach (string f in new[] { file, opened, opened + ".prf", config })
                    if (f != null && File.Exists(f))
                    {
                        File.SetAttributes(f, FileAttributes.Normal);
                        File.Delete(f);
                    }
            }
        }

        private static IWDocument OnServer(IWDaldaTiaServer server, string id)
        {
            return server.RestAgency.DocumentAgent.GetDocument(new WDocument { ID = id, Database = "Active" }, true, true);
        }
    }
}
