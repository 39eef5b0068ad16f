using System;
using System.IO;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.P042
{
    /// <summary>
    /// A document's profile is kept with its local file: here (no side streams) in the backup
    /// file beside it, which WADSManager writes and reads.
    /// </summary>
    public class ProfileTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "p042-" + Guid.NewGuid().ToString("N"));

        public ProfileTests() => Directory.CreateDirectory(_dir);

        public void Dispose() => Directory.Delete(_dir, true);

        private WDocument NewDocument()
        {
            var doc = new WDocument { ID = "active!1234.2", DocExtension = "docx" };
            doc.SetAttributeByID(WSProfileAttributeID.imProfileDescription, "Contract");
            doc.SetAttributeByID(WSProfileAttributeID.imProfileCustom1, "CLIENT-1");
            doc.SetAttributeByID(WSProfileAttributeID.imProfileCustom1Description, "Client one");
            doc.SetAttributeByID(WSProfileAttributeID.imProfileCustom29, "F-29");
            return doc;
        }

        [Fact]
        public void DocumentProfileIsWrittenBesideTheFileAndReadBack()
        {
            string file = Path.Combine(_dir, "Contract.docx");
            File.WriteAllText(file, "content");

            WDocProfileManager.WriteDocumentProfile(NewDocument(), file);

            // custom fields are stored under their own keys
            var stored = JObject.Parse(WADSManager.ReadBackupProfile(file, "daldatia.prf").ToString())["doc_profile"];
            Assert.Equal("CLIENT-1", (string)stored["custom1"]);
            Assert.Equal("Client one", (string)stored["custom1_description"]);
            Assert.Equal("F-29", (string)stored["custom29"]);

            IWDocument back = WDocProfileManager.ReadWDocumentProfile(file, out _);
            Assert.Equal("active!1234.2", back.ID);
            Assert.Equal("CLIENT-1", back.GetAttributeValueByID(WSProfileAttributeID.imProfileCustom1).ToString());
            Assert.Equal("Client one", back.GetAttributeValueByID(WSProfileAttributeID.imProfileCustom1Description).ToString());
            Assert.Equal("F-29", back.GetAttributeValueByID(WSProfileAttributeID.imProfileCustom29).ToString());
        }

        [Fact]
        public void CorruptBackupIsNotOverwritten()
        {
            string file = Path.Combine(_dir, "Notes.docx");
            File.WriteAllText(file, "content");
            File.WriteAllText(file + ".prf", "{broken");

            Assert.False(WADSManager.WriteBackupProfile(file, "daldatia.prf", "{\"doc_profile\":{}}"));
            Assert.Equal("{broken", File.ReadAllText(file + ".prf"));
        }

        [Fact]
        public void CaptionPlaceholdersMatchAnyNameOfTheField()
        {
            var doc = NewDocument();
            string caption = WDocumentManager.GetFormattedString(doc, "{imProfileDocNum}v{ProfileVersion} {3}",
                IWEnumCaptionFormatType.IW_CaptionFormat);
            Assert.Equal("1234v2 Contract", caption);
        }
    }
}
