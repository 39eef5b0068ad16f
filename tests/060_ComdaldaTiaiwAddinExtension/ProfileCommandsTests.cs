using System;
using System.IO;
using System.Net;
using Com.daldaTia.iwAddinExtension;
using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.IWAddinInterfaces;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Work.Integration.Objects;
using DocumentFormat.OpenXml.Packaging;
using Tests.P051;
using Xunit;
using W = DocumentFormat.OpenXml.Wordprocessing;
using Word = Microsoft.Office.Interop.Word;

namespace Tests.P060
{
    /// <summary>
    /// The profile commands on a server .docx open in the stand-in Word: edit profile is offered,
    /// and a profile changed on the server shows in the caption and the footer the add-in builds.
    /// </summary>
    public class ProfileCommandsTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture fixture;

        public ProfileCommandsTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void ProfileChangedOnTheServer_ShowsInTheCaptionAndFooterOfTheDocument()
        {
            IWDaldaTiaServer server = DocumentCommandsTests.Connect(fixture);
            string docx = Path.Combine(Path.GetTempPath(), "p060-" + Guid.NewGuid().ToString("N") + ".docx");
            using (var d = WordprocessingDocument.Create(docx, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
                d.AddMainDocumentPart().Document = new W.Document(new W.Body(new W.Paragraph(new W.Run(new W.Text("Brief")))));
            string id = DocumentCommandsTests.Upload(fixture, "Brief P060", "docx", docx);
            IWAddinFile local = OleLinkTests.Open(id);
            var word = new Word.Application();
            Word.Document doc = word.Documents.Open(local.FullName);
            var file = new WAddinFile { FullName = local.FullName, Object = doc, WDocument = local.WDocument };

            // Edit profile is offered for the open server document; its properties pane (a page of
            // the server) changes the profile there.
            Assert.True(new WAddinEditProfile { ApplicationName = "Microsoft Word", ApplicationObject = word, ActiveFile = file }.Enabled);
            var request = (HttpWebRequest)WebRequest.Create(fixture.Url + "work/api/v2/customers/1/libraries/Active/documents/" + id);
            request.Method = "PUT";
            request.ContentType = "application/json";
            request.Headers.Add(HttpRequestHeader.Cookie, "X-Auth-Token=" + server.Token);
            using (var body = new StreamWriter(request.GetRequestStream()))
                body.Write("{\"name\":\"Brief P060 revised\"}");
            request.GetResponse().Close();
            file.WDocument = server.RestAgency.DocumentAgent.GetDocumentProfile(new WDocument { ID = id, Database = "Active" });
            Assert.Equal("Brief P060 revised", file.WDocument.Description);

            var caption = new WAddinBuildDocCaption { ApplicationName = "Microsoft Word", ActiveFile = file };
            caption.Initialize(new WContextItems());
            Assert.Equal(0, caption.Execute());
            Assert.Contains("Brief P060 revised", caption.Description);

            // The footer command's text, put into the document as the add-in does on save.
            var footer = new WAddinGetFooter { ApplicationName = "Microsoft Word", ActiveFile = file };
            footer.Initialize(new WContextItems());
            Assert.Equal(0, footer.Execute());
            using (IWOfficeDocument officeDoc = WOfficeDocumentFactory.CreateOfficeDocument(doc, word))
                Assert.True(officeDoc.AutoFooter(footer.FooterString));
            doc.Save();
            Assert.Contains("Brief P060 revised", OfficeFileStepTests.FooterText(local.FullName));

            // Insert field is a Word command; the host inserts the chosen field.
            var field = new WAddinGetField { ApplicationName = "Microsoft Word", ActiveFile = file };
            field.Initialize(new WContextItems());
            Assert.True(field.Enabled);
            Assert.Equal(0, field.Execute());
        }
    }
}
