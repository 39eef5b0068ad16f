using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwAddinExtension;
using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.WorkOfficeAddIn;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using daldaTia.Work.RestServices;
using DocumentFormat.OpenXml.Packaging;
using Tests.P051;
using Xunit;
using W = DocumentFormat.OpenXml.Wordprocessing;
using Word = Microsoft.Office.Interop.Word;

namespace Tests.P060
{
    /// <summary>
    /// Compare with a mailed file: a copy of a server document, mailed by alice@example.com and sent
    /// back edited, is opened in the stand-in Word; the commands manager saves it as a new version of
    /// the mailed document on the stand-in server (user alice@example.com).
    /// </summary>
    public class MailedFileTests : IDisposable
    {
        private const string User = "alice@example.com", Password = "secret";
        private readonly Process server;
        private readonly string url;

        public MailedFileTests()
        {
            (server, url) = ServerFixture.StartWorkServer($"--user {User} --password {Password} --workspace Matter");
            Environment.SetEnvironmentVariable("WORK_SIGNIN_USER", User);
            Environment.SetEnvironmentVariable("WORK_SIGNIN_PASSWORD", Password);
            IWorkNativeMethods.AllowSetForegroundWindow = _ => true;
            daldaTia.iwObjects.StaticMethods.FindWindow = (className, title) => IntPtr.Zero; // no user32 under Mono
        }

        public void Dispose()
        {
            server.Kill();
            server.WaitForExit();
        }

        private static string Docx(string text, string customXml = null)
        {
            string path = Path.Combine(Path.GetTempPath(), "P060mailed " + Guid.NewGuid().ToString("N"), "Plan.docx");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var d = WordprocessingDocument.Create(path, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                var main = d.AddMainDocumentPart();
                main.Document = new W.Document(new W.Body(new W.Paragraph(new W.Run(new W.Text(text)))));
                if (customXml != null)
                    using (var writer = new StreamWriter(main.AddCustomXmlPart(CustomXmlPartType.CustomXml).GetStream()))
                        writer.Write(customXml);
            }
            return path;
        }

        [Fact]
        public void MailedCopySentBack_IsSavedAsANewVersionOfTheMailedDocument()
        {
            var connector = new WRestOnlineConnector();
            connector.Initialize(url);
            Assert.Equal(0, connector.AutoLogin());
            var workspace = new WRestWorkspaces("Active") { Connector = connector }.Get().Results.Items.Single(w => w.Name == "Matter");
            string id = new WRestFolderDocuments("Active", workspace.Id) { Connector = connector }.Post(Docx("first draft"),
                new WRestRequestContracts.NewDocumentUploadProfile { DocProfile = new WRestRequestContracts.DocProfileAsNewDocument { Name = "Plan", Extension = "docx" } }).Profile.Id;

            string config = Path.Combine(Path.GetTempPath(), "P060mailed " + Guid.NewGuid().ToString("N") + ".config");
            File.WriteAllText(config, $"<configuration><P060Server><url>{url}</url></P060Server></configuration>");
            WServerMgr.Instance.UserConfigureFile = config;
            IWDaldaTiaServer registered = WServerMgr.Instance.GetServerByUrl(url);
            Assert.Equal(0, WServerMgr.Instance.SnapConnect(null, ref registered));

            // The copy mailed by alice comes back with the recipient's edits and the mail tag.
            var tag = new WMailFileProperties { DocumentId = id, SenderId = User, SenderEmail = User, LastModified = DateTime.UtcNow.AddDays(-1), Database = "Active" };
            string returned = Docx("edited by the recipient", "<im>" + System.Xml.Linq.XElement.Parse(tag.ToXml()) + "</im>");

            var word = new Word.ApplicationClass { Visible = true };
            var manager = new CommandsManager();
            manager.Initialize(word, "Word", "16.0", new WAddinCommandExtensibility(), "Tests.P060");
            manager.ContextItems.Add("daldaTia.UnitTest", true);
            Word.Document doc = word.Documents.Open(returned);
            var file = new WAddinFile { FullName = returned, Object = doc };

            IWCommandExecuteStatus status = 0;
            manager.HandleOpenedSmartDocument(file, ref status, out IWAddinFile saved);

            Assert.Equal(IWCommandExecuteStatus.IW_COMMAND_EXECUTE_SUCCESS, status);
            var versions = new WRestDocumentVersions("Active", id) { Connector = connector }.Get().Items;
            Assert.Equal(2, versions.Length);
            string latest = Path.GetTempFileName();
            Assert.Equal(200, new WRestDocumentDownload("Active", versions.Single(v => v.Version == 2).Id) { Connector = connector }.Get(latest));
            using (var d = WordprocessingDocument.Open(latest, false))
                Assert.Equal("edited by the recipient", d.MainDocumentPart.Document.Body.InnerText);
            Assert.Equal(versions.Single(v => v.Version == 2).Id, saved?.WDocument?.ID);
        }
    }
}
