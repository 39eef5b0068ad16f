using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.WorkOfficeAddIn;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Work.RestServices;
using DocumentFormat.OpenXml.Packaging;
using Newtonsoft.Json.Linq;
using OfficeHostExample;
using Tests.P013;
using Tests.P051;
using Xunit;
using S = DocumentFormat.OpenXml.Spreadsheet;

namespace Tests.P011
{
    /// <summary>
    /// The Excel ribbon's groups clicked in the example host, with the stand-in server (user alice,
    /// library Active, workspace Matter). Each runs in a domain of its own (the add-in keeps its host in
    /// statics) with "daldaTia.UnitTest" set, so the commands show no message boxes; saves run hidden, with
    /// the destination in the "DestinationObject" context item (the save dialog's answer).
    /// </summary>
    public class ExcelRibbonGroupTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture fixture;

        public ExcelRibbonGroupTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void FileGroup_SaveAs_SaveAndSync_AndSaveAsPdf_PutTheirResultsOnTheServer()
        {
            Run(nameof(FileGroup));
        }

        private static void FileGroup(Session s)
        {
            IWDocument saved = s.SaveAsAndOpen("File group");
            Assert.Contains("File group", s.Download(s.Versions(saved).Single()));

            dynamic book = s.App.ActiveWorkbook;
            book.ActiveSheet.UsedRange[2, 1].Text = "synced";
            book.Save(); // hidden ("daldaTia.UnitTest"), save and sync leaves the local save to the caller
            s.Host.Click("daldaTia.WorkSiteSavenSync");
            Assert.Contains("synced", s.Download(s.Versions(saved).Single()));

            s.Manager.ContextItems.Add("DestinationObject", new WFolder { ID = s.WorkspaceId, Database = "Active" }); // used up by the save as
            s.Host.Click("daldaTia.WorkSiteSaveAsFixedFormatDoc");
            JToken pdf = s.Documents().Single(d => (string)d["extension"] == "pdf");
            Assert.StartsWith("%PDF", s.Download(pdf));
        }

        [Fact]
        public void InsertGroup_HyperlinkGoesIntoTheWorkbook_AndFooterGivesTheDocumentsFooterText()
        {
            Run(nameof(InsertGroup));
        }

        private static void InsertGroup(Session s)
        {
            IWDocument doc = s.SaveAsAndOpen("Insert group");
            dynamic book = s.App.ActiveWorkbook;
            book.ActiveSheet.UsedRange[3, 1].Select();
            // The insert commands take a visible workbook only; the user's answers stand in for
            // their dialogs: the browse picks the document and "latest version", the link form OKs.
            s.App.Visible = true;
            Com.daldaTia.iwAddinExtension.HyperLinkForm.CreateInstance = () => new OkHyperLinkForm();
            s.Manager.ContextItems.Add("daldaTia.SelectedWObject", new WDocument { ID = doc.ID, Database = "Active" });
            s.Manager.ContextItems.Add("daldaTia.SelectedCommand", (int)IWEnumAttemptFileOperation.IWEAF_GETURL_LATEST);
            s.Host.Click("daldaTia.InsertWorkSiteHyperLink");
            s.Host.Click("daldaTia.WorkSiteInsertFooter");
            Assert.StartsWith("#" + doc.DocNum + "v1", ((IWAddinFooter)s.Manager.GetCommandByID("daldaTia.WorkSiteInsertFooter")).FooterString);

            string file = (string)book.FullName;
            book.Save();
            using (var package = SpreadsheetDocument.Open(file, false))
            {
                WorksheetPart sheet = package.WorkbookPart.WorksheetParts.First();
                Assert.Contains(sheet.HyperlinkRelationships, h => h.Uri.ToString().Contains(doc.DocNum.ToString()));
            }
        }

        /// <summary>The user's OK in the hyperlink form.</summary>
        private sealed class OkHyperLinkForm : IfHyperLinkForm
        {
            public bool SelectionInDocument { private get; set; }
            public string HyperlinkText { get; set; }
            public string Hyperlink { private get; set; }
            public void HyperLinkFormInitialize() { }
            public System.Windows.Forms.DialogResult ShowForm() => System.Windows.Forms.DialogResult.OK;
            public System.Windows.Forms.DialogResult ShowForm(System.Windows.Forms.IWin32Window owner) => ShowForm();
            public void CloseForm() { }
            public void DisposeForm() { }
        }

        [Fact]
        public void CompareGroup_IsNotSupportedInExcel_AndOpensNoWorkbook()
        {
            Run(nameof(CompareGroup));
        }

        private static void CompareGroup(Session s)
        {
            IWDocument doc = s.SaveAsAndOpen("Compare group");
            s.App.Visible = true;
            s.Manager.ContextItems.Add("daldaTia.Compare.OriginalDocument", new WDocument { ID = doc.ID, Database = "Active" });
            s.Host.Click("daldaTia.WorkSiteCompareDocuments");
            s.Host.Click("daldaTia.WorkSiteCompareMergeDocuments");
            Assert.Equal(1, (int)s.App.Workbooks.Count);
            Assert.Equal(-1, s.Manager.GetCommandByID("daldaTia.WorkSiteCompareDocuments").Execute());
        }

        private void Run(string job)
        {
            var connector = fixture.Connect();
            Assert.Equal(0, connector.AutoLogin());
            var workspace = new WRestWorkspaces("Active") { Connector = connector }.Get().Results.Items.Single(w => w.Name == "Matter");

            AddInDomain.Run("P011 Excel " + job, InDomain, ("url", fixture.Url), ("workspace", workspace.Id), ("job", job));
        }

        private static void InDomain() => AddInDomain.Guard(() =>
        {
            using (var s = new Session(AddInDomain.Data("url"), AddInDomain.Data("workspace")))
                typeof(ExcelRibbonGroupTests).GetMethod(AddInDomain.Data("job"), BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { s });
        });

        /// <summary>The hidden Excel with the add-in started, signed in to the server.</summary>
        private sealed class Session : IDisposable
        {
            private readonly System.Collections.Generic.List<string> files = new System.Collections.Generic.List<string>();
            private readonly System.Collections.Generic.List<string> copies = new System.Collections.Generic.List<string>();
            public readonly OfficeHost Host = new OfficeHost("excel");
            public readonly IWDaldaTiaServer Server;
            public readonly CommandsManager Manager;
            public readonly string WorkspaceId;
            private readonly string url;

            public Session(string url, string workspaceId)
            {
                WorkspaceId = workspaceId;
                this.url = url;
                Environment.SetEnvironmentVariable("WORK_SIGNIN_PASSWORD", ServerFixture.Password);
                daldaTia.iwObjects.StaticMethods.FindWindow = (className, title) => IntPtr.Zero; // no user32 under Mono
                string config = Temp(".config");
                File.WriteAllText(config, $"<configuration><P011Server><url>{url}</url></P011Server></configuration>");
                WServerMgr.Instance.UserConfigureFile = config;
                Server = WServerMgr.Instance.GetServerByUrl(url);
                IWDaldaTiaServer server = Server;
                Assert.Equal(0, WServerMgr.Instance.SnapConnect(null, ref server));

                Host.Start();
                App.Visible = false;
                Manager = ((XlRibbon)Host.Ribbon).GetCommandsManager();
                Manager.ContextItems.Add("daldaTia.UnitTest", true);
                Manager.ContextItems.Add("DestinationObject", new WFolder { ID = workspaceId, Database = "Active" });
            }

            public dynamic App => Host.Application;

            public string Temp(string extension)
            {
                string file = Path.Combine(Path.GetTempPath(), "P011 " + Guid.NewGuid().ToString("N") + extension);
                files.Add(file);
                return file;
            }

            /// <summary>A workbook with one sheet and the text in A1.</summary>
            public string NewWorkbook(string text)
            {
                string file = Temp(".xlsx");
                files.Add(file + ".prf"); // the profile the save as writes beside it
                using (var doc = SpreadsheetDocument.Create(file, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook))
                {
                    var part = doc.AddWorkbookPart();
                    var sheet = part.AddNewPart<WorksheetPart>();
                    sheet.Worksheet = new S.Worksheet(new S.SheetData(new S.Row(new S.Cell(new S.InlineString(new S.Text(text))) { CellReference = "A1", DataType = S.CellValues.InlineString }) { RowIndex = 1 }));
                    part.Workbook = new S.Workbook(new S.Sheets(new S.Sheet { Name = "Sheet1", SheetId = 1, Id = part.GetIdOfPart(sheet) }));
                }
                return file;
            }

            /// <summary>
            /// A new workbook saved as a new document in the workspace through the ribbon, closed, and
            /// opened from the server again: the active workbook is the document's checked-out local copy.
            /// </summary>
            public IWDocument SaveAsAndOpen(string text)
            {
                Host.Open(NewWorkbook(text));
                Host.Click("daldaTia.WorkSiteSaveAs");
                IWDocument saved = ((Com.daldaTia.iwAddinExtension.WAddinSaveFileMgr)Manager.GetCommandByID("daldaTia.WorkSiteSaveAs")).ReturnWDocument?.WDocument;
                Assert.NotNull(saved);
                foreach (dynamic book in App.Workbooks)
                    book.Close();
                Manager.ContextItems.Add("daldaTia.SelectedWObject", new WDocument { ID = saved.ID, Database = "Active" });
                Host.Click("daldaTia.WorkSiteOpen");
                Manager.ContextItems.RemoveByName("daldaTia.SelectedWObject");
                string local = (string)App.ActiveWorkbook.FullName; // "<name>(<number>.<version>).xlsx"
                copies.Add(local.Substring(0, local.LastIndexOf('(')));
                return saved;
            }

            private JToken Get(string path)
            {
                using (var web = new WebClient())
                {
                    web.Headers[HttpRequestHeader.Cookie] = "X-Auth-Token=" + Server.Token;
                    return JObject.Parse(web.DownloadString(url + "work/api/v2/customers/1/libraries/Active/" + path))["data"];
                }
            }

            public System.Collections.Generic.List<JToken> Versions(IWDocument doc)
            {
                return Get("documents/" + doc.ID + "/versions").ToList();
            }

            public System.Collections.Generic.List<JToken> Documents()
            {
                return Get("documents")["results"].ToList();
            }

            /// <summary>The document's file as text (an .xlsx is a zip: its parts are stored deflated, so look in the package).</summary>
            public string Download(JToken doc)
            {
                using (var web = new WebClient())
                {
                    web.Headers[HttpRequestHeader.Cookie] = "X-Auth-Token=" + Server.Token;
                    byte[] bytes = web.DownloadData(url + "work/api/v2/customers/1/libraries/Active/documents/" + doc["id"] + "/download");
                    if ((string)doc["extension"] != "xlsx")
                        return System.Text.Encoding.ASCII.GetString(bytes);
                    using (var package = SpreadsheetDocument.Open(new MemoryStream(bytes), false))
                        return package.WorkbookPart.WorksheetParts.First().Worksheet.InnerText;
                }
            }

            public void Dispose()
            {
                App.Visible = true;
                Host.Shutdown();
                foreach (string copy in copies) // the local copies, their profiles and what was saved beside them (the PDF)
                    files.AddRange(Directory.GetFiles(Path.GetDirectoryName(copy), Path.GetFileName(copy) + "*"));
                foreach (string f in files.Where(File.Exists))
                {
                    File.SetAttributes(f, FileAttributes.Normal);
                    File.Delete(f);
                }
            }
        }
    }
}
