using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Work.Integration.Objects;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Xunit;

namespace Tests.P045
{
    public class PowerPointDocumentTests
    {
        private static string PropsXml(string sender) =>
            new WMailFileProperties { DocumentId = "1", SenderId = "u", SenderEmail = sender, Database = "db" }.ToXml();

        [Fact]
        public void RemoveWMailFileProperties_DeletesOnlyThePartsOfTheMatchingDomain()
        {
            var parts = new StandInCustomXMLParts();
            parts.Add(PropsXml("alice@one.example"));
            parts.Add(PropsXml("bob@two.example"));
            var doc = (IWOfficeDocument)WPowerPointDocument.CreateInstance(new Pres(parts), null);

            Assert.Contains("alice@one.example", doc.GetWMailFileProperties("carol@one.example"));

            string removed = doc.RemoveWMailFileProperties("carol@one.example");

            Assert.Contains("alice@one.example", removed);
            Assert.Equal(1, parts.Count);
            Assert.Null(doc.GetWMailFileProperties("carol@one.example"));
            Assert.Contains("bob@two.example", doc.GetWMailFileProperties("dave@two.example"));
        }

        [Fact]
        public void LinkMap_LongerThanOnePropertyChunk_ReadsBackWhatWasWritten()
        {
            var props = new DocProps();
            var doc = (IWOleLinkHandler)WPowerPointDocument.CreateInstance(new Pres(null, props), null);
            string source = new string('s', 300) + ".docx";
            var map = WOleLinkMap.Parse("{\"items\":[{\"source_full_name\":\"" + source + "\",\"source_snapshot\":{\"doc_id\":\"lib!1.1\"}}]}");

            Assert.True(map.ToJsonString().Length > 255);
            doc.WriteLinkMapToDocument(map);

            Assert.Equal(map.ToJsonString(), doc.ExtractLinkMapFromDocument().ToJsonString());
            Assert.True(props.Names.Count > 2);
        }

        /// <summary>The custom document properties of a stand-in document, found by name.</summary>
        public sealed class DocProps
        {
            public readonly System.Collections.Generic.Dictionary<string, Prop> Names = new System.Collections.Generic.Dictionary<string, Prop>();
            public Prop this[string name] => Names[name];
            public void Add(string Name, bool LinkToContent, MsoDocProperties Type, object Value) => Names[Name] = new Prop(this, Name, Value);
        }

        public sealed class Prop
        {
            private readonly DocProps owner;
            private readonly string name;
            public Prop(DocProps owner, string name, object value) { this.owner = owner; this.name = name; Value = value; }
            public object Value { get; }
            public void Delete() => owner.Names.Remove(name);
        }

        /// <summary>A presentation that only holds custom XML parts and custom document properties.</summary>
        private sealed class Pres : Presentation
        {
            private readonly object props;
            public Pres(CustomXMLParts parts, object props = null) { CustomXMLParts = parts; this.props = props; }
            public CustomXMLParts CustomXMLParts { get; }
            public Slides Slides => null;
            public PageSetup PageSetup => null;
            public object BuiltInDocumentProperties => null;
            public MsoTriState ReadOnly => MsoTriState.msoFalse;
            public string FullName => "deck.pptx";
            public string Name => "deck.pptx";
            public string Path => string.Empty;
            public MsoTriState Saved { get; set; }
            public PrintOptions PrintOptions => null;
            public bool Final { get; set; }
            public bool InMergeMode => false;
            public Application Application => null;
            public dynamic Container => null;
            public dynamic CustomDocumentProperties => props;
            public DocumentWindows Windows => null;
            public void PrintOut(int From, int To, string PrintToFile, int Copies, MsoTriState Collate) { }
            public void Save() { }
            public void SaveAs(string FileName, PpSaveAsFileType FileFormat, MsoTriState EmbedTrueTypeFonts) { }
            public void SaveCopyAs(string FileName, PpSaveAsFileType FileFormat, MsoTriState EmbedTrueTypeFonts) { }
            public void Close() { }
            public void Merge(string Path) { }
            public void EndReview() { }
            public void UpdateLinks() { }
            public void ExportAsFixedFormat2(string Path, PpFixedFormatType FixedFormatType, PpFixedFormatIntent Intent, MsoTriState FrameSlides, PpPrintHandoutOrder HandoutOrder, PpPrintOutputType OutputType, MsoTriState PrintHiddenSlides, PrintRange PrintRange, PpPrintRangeType RangeType, string SlideShowName, bool IncludeDocProperties, bool KeepIRMSettings, bool DocStructureTags, bool BitmapMissingFonts, bool UseISO19005_1, bool IncludeMarkup, object ExternalExporter) { }
        }
    }
}
