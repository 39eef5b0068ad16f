using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Com.daldaTia.iwAddinExtension;
using Com.daldaTia.WorkOfficeAddIn;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Work.RestServices;
using DocumentFormat.OpenXml.Packaging;
using iwForms;
using Microsoft.Office.Core;
using OfficeHostExample;
using Tests.P051;
using Xunit;
using P = DocumentFormat.OpenXml.Presentation;

namespace Tests.P060
{
    /// <summary>
    /// Save As and Open through the PowerPoint add-in's ribbon in the example host with the application
    /// visible, as a user runs it: the inner commands show the save form and the open form; a timer
    /// plays the user (picks Matter / the folder, or the saved document, and presses OK).
    /// </summary>
    public class SaveOpenDialogTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture fixture;

        public SaveOpenDialogTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void SaveAsShowsTheSaveForm_TheDocumentGoesToThePickedFolder_AndOpenShowsTheOpenForm()
        {
            var connector = fixture.Connect();
            Assert.Equal(0, connector.AutoLogin());
            var workspace = new WRestWorkspaces("Active") { Connector = connector }.Get().Results.Items.Single(w => w.Name == "Matter");
            var folder = new WRestFolderSubfolders("Active", workspace.Id) { Connector = connector }
                .Post(new WRestFolderSubfolders.PostData { Name = "Decks P060" });

            Tests.P013.AddInDomain.Run("P060 PowerPoint dialogs", SaveAndOpen, ("url", fixture.Url), ("folder", folder.Id));
        }

        private static void SaveAndOpen() => Tests.P013.AddInDomain.Guard(() => SaveAndOpen(Tests.P013.AddInDomain.Data("url"), Tests.P013.AddInDomain.Data("folder")));

        internal static void Pick(iwWorkTree tree, params string[] names)
        {
            TreeNodeCollection nodes = tree.Nodes;
            TreeNode found = null;
            foreach (string name in names)
            {
                found?.Expand();
                found = nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text == name);
                Assert.True(found != null, name + " is not in the tree");
                nodes = found.Nodes;
            }
            tree.SelectedNode = found;
        }

        private static void SaveAndOpen(string url, string folderId)
        {
            Environment.SetEnvironmentVariable("WORK_SIGNIN_PASSWORD", ServerFixture.Password);
            daldaTia.iwObjects.StaticMethods.FindWindow = (className, title) => IntPtr.Zero; // no user32 under Mono
            string config = Path.Combine(Path.GetTempPath(), "P060 " + Guid.NewGuid().ToString("N") + ".config");
            File.WriteAllText(config, $"<configuration><P060Server><url>{url}</url></P060Server></configuration>");
            WServerMgr.Instance.UserConfigureFile = config;
            IWDaldaTiaServer server = WServerMgr.Instance.GetServerByUrl(url);
            Assert.Equal(0, WServerMgr.Instance.SnapConnect(null, ref server));

            string file = Path.Combine(Path.GetTempPath(), "P060 " + Guid.NewGuid().ToString("N") + ".pptx");
            using (var d = PresentationDocument.Create(file, DocumentFormat.OpenXml.PresentationDocumentType.Presentation))
                d.AddPresentationPart().Presentation = new P.Presentation();

            string opened = null;
            string unexpected = null;
            bool saveFormShown = false, openFormShown = false;
            var host = new OfficeHost("powerpoint");
            try
            {
                host.Start();
                dynamic app = host.Application;
                Assert.True((bool)(app.Visible == MsoTriState.msoTrue));
                CommandsManager manager = ((pptRibbon)host.Ribbon).GetCommandsManager();

                // Save as: the save form; the user picks the folder, names the document and presses OK.
                host.Open(file);
                Timer user = Tests.P013.AddInJobsTests.User(form =>
                {
                    if (!(form is iwFileSaveForm save))
                        return false;
                    saveFormShown = true;
                    Pick(save.Tree, "Matter", "Decks P060");
                    save.SavedFileName = "Deck P060";
                    save.AcceptButton.PerformClick();
                    return true;
                }, f => unexpected = unexpected ?? f);
                host.Click("daldaTia.WorkSiteSaveAs");
                user.Dispose();
                Assert.True(saveFormShown, "no save form");
                Assert.Null(unexpected);
                IWDocument saved = ((WAddinSaveFileMgr)manager.GetCommandByID("daldaTia.WorkSiteSaveAs")).ReturnWDocument?.WDocument;
                Assert.NotNull(saved);
                string json = string.Empty;
                Assert.Equal(0, server.RestService.GetFolderChildren(new WFolder { ID = folderId, Database = "Active" }, 0, out IWObjects children, ref json));
                Assert.Contains(Enumerable.Range(0, children?.Count ?? 0).Select(i => children.Item(i)).OfType<IWDocument>(),
                                d => d.ID == saved.ID && d.Description == "Deck P060");
                foreach (dynamic pres in app.Presentations)
                    pres.Close();
                host.Idle();

                // Open: the open form; the user picks that document and presses OK: it opens in PowerPoint.
                user = Tests.P013.AddInJobsTests.User(form =>
                {
                    if (!(form is iwFileOpenForm open))
                        return false;
                    openFormShown = true;
                    Pick(open.Tree, "Matter", "Decks P060", "Deck P060");
                    open.AcceptButton.PerformClick();
                    return true;
                }, f => unexpected = unexpected ?? f);
                host.Click("daldaTia.WorkSiteOpen");
                user.Dispose();
                Assert.True(openFormShown, "no open form");
                Assert.Null(unexpected);
                Assert.Equal(1, (int)app.Presentations.Count);
                opened = (string)app.Presentations[1].FullName;
                Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(opened));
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
    }
}
