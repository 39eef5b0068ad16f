using System;
using System.IO;
using System.Linq;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Work.Integration.Objects;
using DocumentFormat.OpenXml.Packaging;
using Xunit;
using W = DocumentFormat.OpenXml.Wordprocessing;
using Word = Microsoft.Office.Interop.Word;

namespace Tests.P045
{
    /// <summary>The Word document wrapper, reached through the factory as the add-ins do, on the stand-in Word.</summary>
    public class WordDocumentTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "P045-" + Guid.NewGuid().ToString("N"));
        private readonly Word.Application word = new Word.Application();

        public WordDocumentTests()
        {
            Directory.CreateDirectory(dir);
            // The firm ID names the profile properties ("<firm>.<attribute>"); spaces are dropped.
            string options = Path.Combine(dir, "imWorkOptions.xml");
            File.WriteAllText(options, "<configuration><ws_options><ws_option name=\"common\"><key name=\"iwFirmID\" value=\"Acme Law\"/></ws_option></ws_options></configuration>");
            WServerMgr.Instance.LocalOptionConfigFile = options;
        }

        public void Dispose()
        {
            WServerMgr.Instance.LocalOptionConfigFile = null;
            Directory.Delete(dir, true);
        }

        private string Docx(string name, params string[] customXml)
        {
            string path = Path.Combine(dir, name);
            using (var d = WordprocessingDocument.Create(path, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                var main = d.AddMainDocumentPart();
                main.Document = new W.Document(new W.Body(new W.Paragraph(new W.Run(new W.Text("Body")))));
                foreach (string xml in customXml)
                    using (var w = new StreamWriter(main.AddCustomXmlPart(CustomXmlPartType.CustomXml).GetStream()))
                        w.Write(xml);
            }
            return path;
        }

        /// <summary>Saves and closes the document, then opens the file again.</summary>
        private Word.Document Reopen(Word.Document doc)
        {
            doc.Save();
            object no = false;
            doc.Close(ref no);
            return word.Documents.Open(Path.Combine(dir, doc.Name));
        }

        private static string FooterFields(string docx)
        {
            using (var doc = WordprocessingDocument.Open(docx, false))
                return string.Join("|", doc.MainDocumentPart.FooterParts.SelectMany(f => f.Footer.Descendants<W.SimpleField>())
                    .Select(f => f.Instruction.Value.Trim() + "=" + f.InnerText));
        }

        // As the add-in does after a save: auto-insert writes the footer, a later version only updates it.
        [Fact]
        public void AutoFooter_InsertsTheFooterField_AndUpdateFooter_ChangesItAfterReopen()
        {
            string path = Docx("memo.docx");
            var doc = word.Documents.Open(path);
            using (var office = WOfficeDocumentFactory.CreateComReleaseOfficeDocument(doc, word))
                Assert.True(office.AutoFooter("Active!12.1"));
            doc = Reopen(doc);
            Assert.Equal("DOCPROPERTY daldaTiaFooter=Active!12.1", FooterFields(path));

            using (var office = WOfficeDocumentFactory.CreateComReleaseOfficeDocument(doc, word))
                Assert.True(office.UpdateFooter("Active!12.2"));
            doc.Save();
            // The one field shows the new value; no second field was added.
            Assert.Equal("DOCPROPERTY daldaTiaFooter=Active!12.2", FooterFields(path));
        }

        [Fact]
        public void ProfileProperties_AddedToTheDocument_AreKeptInTheFile_AndUpdatedFromANewProfile()
        {
            var profile = new WDocument();
            profile.SetAttributeByID(WSProfileAttributeID.WSProfileAttrIDDescription, "Lease draft");
            profile.SetAttributeByID(WSProfileAttributeID.WSProfileAttrIDVersion, 1);
            var doc = word.Documents.Open(Docx("lease.docx"));
            using (var wrapper = WOfficeDocumentFactory.CreateComReleaseOfficeDocument(doc, word))
            {
                var office = (IWWordDocument)wrapper;
                Assert.Equal("AcmeLaw." + WSProfileAttributeID.WSProfileAttrIDDescription, office.AddOrUpdateCustomDocumentProperty(WSProfileAttributeID.WSProfileAttrIDDescription, profile).PropertyName);
                Assert.Equal(1.0, office.AddOrUpdateCustomDocumentProperty(WSProfileAttributeID.WSProfileAttrIDVersion, profile).PropertyValue);
            }
            Assert.False(doc.Saved);
            doc = Reopen(doc);

            profile.SetAttributeByID(WSProfileAttributeID.WSProfileAttrIDDescription, "Lease final");
            profile.SetAttributeByID(WSProfileAttributeID.WSProfileAttrIDVersion, 2);
            using (var wrapper = WOfficeDocumentFactory.CreateComReleaseOfficeDocument(doc, word))
            {
                var office = (IWWordDocument)wrapper;
                Assert.True(office.UpdateCustomDocumentProperties(profile));
                var props = office.GetExistingCustomDocumentProperties().ToDictionary(p => p.AttributeID, p => p.PropertyValue);
                Assert.Equal("Lease final", props[WSProfileAttributeID.WSProfileAttrIDDescription]);
                Assert.Equal(2.0, props[WSProfileAttributeID.WSProfileAttrIDVersion]);

                Assert.True(office.RemoveCustomDocumentProperty(WSProfileAttributeID.WSProfileAttrIDVersion));
                Assert.Null(office.GetExistingCustomDocumentProperty(WSProfileAttributeID.WSProfileAttrIDVersion));
            }
        }

        // The mail filer's custom XML part in a filed attachment is found for a user of the sender's domain.
        [Fact]
        public void MailFileProperties_InAFiledDocument_AreFoundByTheUsersDomain()
        {
            string filed = new WMailFileProperties { DocumentId = "7", SenderId = "u", SenderEmail = "alice@one.example", Database = "Active" }.ToXml();
            var doc = word.Documents.Open(Docx("filed.docx", "<other xmlns=\"urn:x\"/>", filed));
            using (var office = WOfficeDocumentFactory.CreateComReleaseOfficeDocument(doc, word))
            {
                Assert.Equal(filed, office.GetWMailFileProperties("carol@one.example"));
                Assert.Null(office.GetWMailFileProperties("dave@two.example"));
            }
        }

        // A shorter map written over a longer one leaves no chunk of the old one behind.
        [Fact]
        public void LinkMap_WrittenAgainShorter_ReadsBackAfterReopen()
        {
            string Map(string source) => "{\"items\":[{\"source_full_name\":\"" + source + "\",\"source_snapshot\":{\"doc_id\":\"Active!1.1\"}}]}";
            var doc = word.Documents.Open(Docx("links.docx"));
            var handler = WOfficeDocumentFactory.CreateComReleaseOleLinkHandler(doc, word);
            handler.WriteLinkMapToDocument(WOleLinkMap.Parse(Map(new string('s', 600) + ".xlsx")));
            handler.WriteLinkMapToDocument(WOleLinkMap.Parse(Map("short.xlsx")));
            doc = Reopen(doc);

            handler = WOfficeDocumentFactory.CreateComReleaseOleLinkHandler(doc, word);
            string json = WOleLinkMap.Parse(Map("short.xlsx")).ToJsonString();
            Assert.Equal(json, handler.ExtractLinkMapFromDocument().ToJsonString());
            var names = ((System.Collections.IEnumerable)doc.CustomDocumentProperties).Cast<dynamic>().Select(p => (string)p.Name);
            var chunks = Enumerable.Range(0, (json.Length + 254) / 255).Select(i => "daldaTiaOleLinkMap." + i);
            Assert.Equal(chunks.Concat(new[] { "daldaTiaOleLinkMap.Count" }), names);
        }
    }
}
