using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Com.daldaTia.iwAddinExtension;
using Com.daldaTia.iwCommandUtilities;
using Com.daldaTia.WorkOfficeAddIn;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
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
    /// The PowerPoint add-in's job groups in the example host, each on a presentation first saved to the
    /// stand-in server through the ribbon (hidden application, "DestinationObject" context item) and opened
    /// from there ("daldaTia.SelectedWObject"), then shown to the user; each test in an AppDomain of its
    /// own (the add-in keeps its host in statics).
    /// </summary>
    public class AddInJobsTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture fixture;

        public AddInJobsTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void HostEvents_OpenRefreshesTheRibbon_SaveTitlesTheWindow_PrintIsRecorded_ActivateIsTracked() => Run(nameof(HostEvents));

        [Theory]
        [InlineData("daldaTia.EditProfile", "document-properties")]
        [InlineData("daldaTia.DocActivities", "document-timeline")]
        [InlineData("daldaTia.Versions", "versions")]
        public void DocumentPane_ShowsTheDocumentsPage(string button, string page) => Run(nameof(DocumentPane), button + " " + page);

        [Fact]
        public void LinkCommands_CopyPutsTheLinkOnTheClipboard_SendLinkAndSendCopyStartAMail() => Run(nameof(LinkCommands));

        [Fact]
        public void ServerGroup_ConnectsFromTheServerList_SwitchesOffline_AndShowsTheOfflinePane() => Run(nameof(ServerGroup));

        [Fact]
        public void AutomationObject_FromCOMAddIns_ListsTheServers_AndRunsCopyLink() => Run(nameof(Automation));

        [Fact]
        public void SaveAsPdf_ThroughTheForm_IsANewDocumentRelatedToTheOpenOne() => Run(nameof(SaveAsPdf));

        [Fact]
        public void Compare_ThePresentationPickedFromTheServer_IsMergedIntoTheOpenOne()
        {
            string file = Path.Combine(Path.GetTempPath(), "P013 other " + Guid.NewGuid().ToString("N") + ".pptx");
            Session.WritePresentation(file, "Other plan");
            string id = Tests.P060.DocumentCommandsTests.Upload(fixture, "Other plan", "pptx", file);
            File.Delete(file);
            Run(nameof(Compare), id);
        }

        private void Run(string job, string argument = null)
        {
            var connector = fixture.Connect();
            Assert.Equal(0, connector.AutoLogin());
            var workspace = new WRestWorkspaces("Active") { Connector = connector }.Get().Results.Items.Single(w => w.Name == "Matter");

            // Not unloaded afterwards: a task pane's request thread may still wait for the (gone) UI thread.
            AddInDomain.Run("P013 " + job, Enter, ("url", fixture.Url), ("workspace", workspace.Id), ("job", job), ("argument", argument));
        }

        private static void Enter() => AddInDomain.Guard(() =>
        {
            using (var s = new Session(AddInDomain.Data("url"), AddInDomain.Data("workspace")))
                typeof(AddInJobsTests).GetMethod(AddInDomain.Data("job"), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, new object[] { s });
        });

        /// <summary>Open, before save / save, print and window activate through the stand-in PowerPoint's events.</summary>
        private static void HostEvents(Session s)
        {
            dynamic app = s.App;
            string local = s.Local;
            app.Visible = MsoTriState.msoFalse; // closed unseen: the add-in leaves it checked out
            app.Presentations[1].Close();
            app.Visible = MsoTriState.msoTrue;

            // Open (by the user): the add-in refreshes its ribbon, whose document buttons now work on the server document.
            int invalidations = s.Host.Invalidations;
            dynamic pres = app.Presentations.Open(local);
            s.Host.Idle();
            Assert.True(s.Host.Invalidations > invalidations);
            Assert.Equal(true, s.Host.Get("daldaTia.CopyLink", "getEnabled"));

            // Save: before save queues the server document for its post-save step, which titles the window with it.
            app.Caption = "PowerPoint";
            pres.Save();
            s.Host.Idle();
            string caption = (string)app.Caption;
            Assert.StartsWith("#", caption); // e.g. "#1000v1<Active> - name"
            Assert.Contains(s.Saved.Description, caption);

            // Print: the print of the server document is recorded in its history on the server.
            pres.PrintOut();
            Assert.Contains(s.History(), h => (string)h["activity_code"] == ((int)IWDocumentHistoryType.IW_DH_FILE_PRINT).ToString());

            // Window activate: the add-in follows the active presentation.
            dynamic other = app.Presentations.Open(s.NewPresentation());
            Assert.Equal((string)other.FullName, s.Manager.LastActiveFileName);
            pres.Windows[1].Activate();
            Assert.Equal(local, s.Manager.LastActiveFileName);
            other.Close();
        }

        /// <summary>Properties, document activities or versions: a web pane on the document's page (the argument: button, page).</summary>
        private static void DocumentPane(Session s)
        {
            string[] argument = ((string)AppDomain.CurrentDomain.GetData("argument")).Split(' ');
            s.Host.Click(argument[0]);
            s.Host.Idle(500);
            var shown = PptThisAddIn.Instance.CustomTaskPanes.Cast<Microsoft.Office.Tools.CustomTaskPane>().Single(p => p.Control is DocWebControl);
            Assert.True(shown.Visible);
            Assert.StartsWith($"work/dialogs/{argument[1]}/?id={s.Saved.ID}&protocol=external&host=", ((DocWebControl)shown.Control).RoutePath);
        }

        /// <summary>Copy link, send link and send copy on the open server document.</summary>
        private static void LinkCommands(Session s)
        {
            string link = WDocProfileManager.GetHttpLinkFromWDocument(s.Saved, true);
            s.Host.Click("daldaTia.CopyLink");
            Assert.Equal(link, Clipboard.GetText());

            string started = null;
            IWorkProcess.StartWithFileName = f => { started = f; return null; };
            s.Host.Click("daldaTia.SendWorkSiteLink");
            Assert.StartsWith("mailto:", started);
            Assert.Contains(Uri.EscapeDataString(link), started);

            started = null;
            s.Host.Click("daldaTia.SendWorkSiteCopy");
            Assert.StartsWith("mailto:", started);
            Assert.Contains("attach=", started);
        }

        /// <summary>Connect from the server list, work offline and the offline pane.</summary>
        private static void ServerGroup(Session s)
        {
            string menu = (string)s.Host.Get("daldaTia.GetWServers", "getContent");
            Assert.Contains("daldaTia.ConnectServerList1", menu);
            s.Server.Logout();
            s.Host.Click("daldaTia.ConnectServerList1");
            Assert.Equal(IWEnumConnectionMode.CONNECTED, s.Server.IsConnected);
            Assert.Same(s.Server, WServerMgr.Instance.PreferredServer);

            // Work offline: the ribbon toggle's state comes as the "daldaTia.EnableWorkOffline" context item.
            const string key = @"Software\daldaTia\Work\10.0\ADFS\RegisteredServers";
            s.Manager.ContextItems.Add("daldaTia.EnableWorkOffline", true);
            s.Host.Click("daldaTia.EnableWorkOffline");
            Assert.Equal(1, Microsoft.Win32.Registry.CurrentUser.OpenSubKey(key)?.GetValue("WorkOffline"));
            s.Manager.ContextItems.Add("daldaTia.EnableWorkOffline", false);
            s.Host.Click("daldaTia.EnableWorkOffline");
            Assert.Equal(0, Microsoft.Win32.Registry.CurrentUser.OpenSubKey(key)?.GetValue("WorkOffline"));

            // Sync offline: the offline pane (an application pane, not a document's web pane) opens.
            Func<Microsoft.Office.Tools.CustomTaskPane, bool> offlinePane = p => p.Visible && !(p.Control is DocWebControl);
            Assert.DoesNotContain(PptThisAddIn.Instance.CustomTaskPanes.Cast<Microsoft.Office.Tools.CustomTaskPane>(), p => offlinePane(p));
            s.Host.Click("daldaTia.SyncOffline");
            Assert.Contains(PptThisAddIn.Instance.CustomTaskPanes.Cast<Microsoft.Office.Tools.CustomTaskPane>(), p => offlinePane(p));
        }

        /// <summary>The automation object other programs get from COMAddIns runs the add-in's commands.</summary>
        private static void Automation(Session s)
        {
            dynamic app = s.App;
            COMAddIn addIn = ((COMAddIns)app.COMAddIns).Single(a => a.ProgId == "daldaTia.PowerPointVstoAddIn.15");
            dynamic automation = addIn.Object;
            Assert.Contains(s.Server.Display_name, (string)automation.GetAvailableServers());
            Clipboard.Clear();
            automation.DaldaTiaCopyLink();
            Assert.Equal(WDocProfileManager.GetHttpLinkFromWDocument(s.Saved, true), Clipboard.GetText());
        }

        /// <summary>
        /// The user at the visible forms: each tick acts on a shown form (a failure is noted and the form
        /// closed); other modal forms are noted and closed.
        /// </summary>
        internal static Timer User(Func<Form, bool> act, Action<string> unexpected)
        {
            var timer = new Timer { Interval = 200 };
            timer.Tick += (o, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList())
                {
                    bool acted;
                    try
                    {
                        acted = act(form);
                    }
                    catch (Exception x)
                    {
                        unexpected(x.Message);
                        form.Close();
                        continue;
                    }
                    if (!acted && form.Modal)
                    {
                        unexpected(form.GetType().Name + " \"" + form.Text + "\"");
                        form.Close();
                    }
                }
            };
            timer.Start();
            return timer;
        }

        private static bool PickMatter(Form form, params string[] below)
        {
            var tree = (form as iwForms.iwFileSaveForm)?.Tree ?? (form as iwForms.iwFileOpenForm)?.Tree;
            if (tree == null)
                return false;
            Tests.P060.SaveOpenDialogTests.Pick(tree, new[] { "Matter" }.Concat(below).ToArray());
            form.AcceptButton.PerformClick();
            return true;
        }

        /// <summary>Save as PDF through its form ("new document", "relate"), then the save form (Matter).</summary>
        private static void SaveAsPdf(Session s)
        {
            s.Manager.ContextItems.RemoveByName("daldaTia.UnitTest"); // the user's forms
            string unexpected = null;
            using (User(form =>
            {
                if (!(form is SaveAsFixedFormatDocumentForm))
                    return PickMatter(form);
                T Find<T>(string name) where T : Control => (T)form.Controls.Find(name, true).Single();
                Find<RadioButton>("radioBtnNewDocument").Checked = true;
                Find<CheckBox>("checkBoxRelate").Checked = true;
                Find<CheckBox>("chkBxViewDocAfterPublish").Checked = false;
                Find<Button>("btnnOk").PerformClick();
                return true;
            }, f => unexpected = unexpected ?? f))
                s.Host.Click("daldaTia.WorkSiteSaveAsFixedFormatDoc");
            Assert.Null(unexpected);

            var related = s.Get("related-documents").ToList();
            Assert.Single(related);
            Assert.Equal("pdf", (string)related[0]["extension"]);
            Assert.NotEqual(s.Saved.DocNum, (long)related[0]["document_number"]);
            Assert.Single(s.Get("versions")); // the original's versions unchanged
        }

        /// <summary>Compare: the open form; the user picks the other presentation; it is merged into the open one.</summary>
        private static void Compare(Session s)
        {
            dynamic app = s.App;
            string unexpected = null;
            using (User(form => PickMatter(form, "Other plan"), f => unexpected = unexpected ?? f))
                s.Host.Click("daldaTia.WorkSiteCompareDocuments");
            Assert.Null(unexpected);
            dynamic open = ((System.Collections.IEnumerable)app.Presentations).Cast<dynamic>().Single(p => (string)p.FullName == s.Local);
            Assert.True((bool)open.InMergeMode);
        }

        /// <summary>
        /// The add-in started in the example host (hidden) with the user's server, and a new presentation
        /// saved to the server through the ribbon's Save As and opened again through Open (its local copy
        /// open, checked out), in the visible application.
        /// </summary>
        private sealed class Session : IDisposable
        {
            private readonly string config, url;
            private readonly System.Collections.Generic.List<string> files = new System.Collections.Generic.List<string>();
            public OfficeHost Host { get; }
            public object App => Host.Application;
            public CommandsManager Manager { get; }
            public IWDaldaTiaServer Server { get; }
            public IWDocument Saved { get; }
            public string Local { get; }

            public Session(string url, string workspaceId)
            {
                this.url = url;
                Environment.SetEnvironmentVariable("WORK_SIGNIN_PASSWORD", ServerFixture.Password);
                daldaTia.iwObjects.StaticMethods.FindWindow = (className, title) => IntPtr.Zero; // no user32 under Mono
                config = Path.Combine(Path.GetTempPath(), "P013 " + Guid.NewGuid().ToString("N") + ".config");
                File.WriteAllText(config, $"<configuration><P013Server><url>{url}</url></P013Server></configuration>");
                WServerMgr.Instance.UserConfigureFile = config;
                IWDaldaTiaServer server = WServerMgr.Instance.GetServerByUrl(url);
                Assert.Equal(0, WServerMgr.Instance.SnapConnect(null, ref server));
                Server = server;

                Host = new OfficeHost("powerpoint");
                Host.Start();
                dynamic app = Host.Application;
                app.Visible = MsoTriState.msoFalse;
                Manager = ((pptRibbon)Host.Ribbon).GetCommandsManager();
                Manager.ContextItems.Add("daldaTia.UnitTest", true);
                Manager.ContextItems.Add("DestinationObject", new WFolder { ID = workspaceId, Database = "Active" });

                Host.Open(NewPresentation());
                Host.Click("daldaTia.WorkSiteSaveAs");
                Saved = ((WAddinSaveFileMgr)Manager.GetCommandByID("daldaTia.WorkSiteSaveAs")).ReturnWDocument?.WDocument;
                Assert.NotNull(Saved);
                Saved = server.RestAgency.DocumentAgent.GetDocument(new WDocument { ID = Saved.ID, Database = "Active" }, true, true);
                foreach (dynamic pres in app.Presentations)
                    pres.Close();
                // Opened from the server: its local copy, recognised as the server document.
                Manager.ContextItems.Add("daldaTia.SelectedWObject", new WDocument { ID = Saved.ID, Database = "Active" });
                Host.Click("daldaTia.WorkSiteOpen");
                Local = (string)app.Presentations[1].FullName;
                app.Visible = MsoTriState.msoTrue; // the user's window again: the add-in's buttons work on visible documents
                files.Add(Local);
                files.Add(Local + ".prf");
            }

            /// <summary>The history entries of the saved document on the server.</summary>
            public System.Collections.Generic.IEnumerable<Newtonsoft.Json.Linq.JToken> History() => Get("history");

            /// <summary>A list of the saved document on the server (e.g. "history", "versions").</summary>
            public System.Collections.Generic.IEnumerable<Newtonsoft.Json.Linq.JToken> Get(string list)
            {
                var request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url + "work/api/v2/customers/1/libraries/Active/documents/" + Saved.ID + "/" + list);
                request.Headers.Add(System.Net.HttpRequestHeader.Cookie, "X-Auth-Token=" + Server.Token);
                using (var reader = new StreamReader(request.GetResponse().GetResponseStream()))
                    return Newtonsoft.Json.Linq.JObject.Parse(reader.ReadToEnd())["data"];
            }

            /// <summary>A new one-slide presentation file.</summary>
            public string NewPresentation()
            {
                string file = Path.Combine(Path.GetTempPath(), "P013 " + Guid.NewGuid().ToString("N") + ".pptx");
                WritePresentation(file);
                files.Add(file);
                return file;
            }

            /// <summary>A one-slide presentation file, with a text box when text is given.</summary>
            public static void WritePresentation(string file, string text = null)
            {
                using (var d = PresentationDocument.Create(file, DocumentFormat.OpenXml.PresentationDocumentType.Presentation))
                {
                    var part = d.AddPresentationPart();
                    var slide = part.AddNewPart<SlidePart>("rId2");
                    var shapes = new P.ShapeTree();
                    if (text != null)
                        shapes.Append(new P.Shape(new P.NonVisualShapeProperties(new P.NonVisualDrawingProperties { Id = 2U, Name = "Text" }, new P.NonVisualShapeDrawingProperties(), new P.ApplicationNonVisualDrawingProperties()),
                                                  new P.ShapeProperties(), new P.TextBody(new DocumentFormat.OpenXml.Drawing.BodyProperties(), new DocumentFormat.OpenXml.Drawing.Paragraph(new DocumentFormat.OpenXml.Drawing.Run(new DocumentFormat.OpenXml.Drawing.Text(text))))));
                    slide.Slide = new P.Slide(new P.CommonSlideData(shapes));
                    part.Presentation = new P.Presentation(new P.SlideIdList(new P.SlideId { Id = 256U, RelationshipId = "rId2" }));
                }
            }

            public void Dispose()
            {
                Host.Shutdown();
                files.Add(config);
                foreach (string f in files)
                    if (f != null && File.Exists(f))
                    {
                        File.SetAttributes(f, FileAttributes.Normal);
                        File.Delete(f);
                    }
            }
        }
    }
}
