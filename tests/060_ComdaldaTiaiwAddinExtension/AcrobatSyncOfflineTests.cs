using System.IO;
using System.Linq;
using System.Windows.Forms;
using Com.daldaTia.iwAddinExtension;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using iwForms;
using Tests.P051;
using Xunit;

namespace Tests.P060
{
    /// <summary>
    /// Acrobat's offline sync window, on a PDF checked out from the stand-in server (user alice,
    /// library Active, workspace Matter), in the stand-in Acrobat.
    /// </summary>
    public class AcrobatSyncOfflineTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture fixture;

        public AcrobatSyncOfflineTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void SyncWindow_ListsTheCheckedOutPdf_AndOpeningItInAcrobatClosesTheWindow()
        {
            DocumentCommandsTests.Connect(fixture);
            string source = Path.GetTempFileName();
            File.WriteAllText(source, "%PDF-1.4\n%%EOF\n");
            string id = DocumentCommandsTests.Upload(fixture, "Acrobat P060", "pdf", source);
            var open = new WAddinOpenFiles { ApplicationName = "Adobe Acrobat", IsUIVisible = false };
            open.Initialize(new WContextItems());
            open.ContextItems.Add("daldaTia.UnitTest", true);
            open.ContextItems.Add("daldaTia.SelectedWObject", new WDocument { ID = id, Database = "Active" });
            Assert.Equal(0, open.Execute());
            string local = open.FilesToOpen.ItemByIndex(0).FullName;

            var sync = new WAddinAcrobatSyncOffline { ApplicationName = "Adobe Acrobat" };
            sync.Initialize(new WContextItems());
            sync.ContextItems.Add("daldaTia.UnitTest", true);
            string[] listed = null;
            bool closedByTest = false;
            int ticks = 0;
            // While the window shows: take the pane's list and open the PDF from it (as its menu
            // does); the window is closed here only if opening it did not close it.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.OfType<iwSyncOfflineForm>().FirstOrDefault();
                if (form == null)
                    return;
                if (++ticks > 25)
                {
                    closedByTest = true;
                    form.Close();
                    return;
                }
                var pane = Find<WSyncOfflineControl>(form);
                if (listed != null || pane == null)
                    return;
                var docs = pane.GetOfflineDocuments();
                listed = docs.Select(d => d.FilePath).ToArray();
                IWDocument pdf = docs.FirstOrDefault(d => d.FilePath == local);
                if (pdf != null)
                    pane.OpenDocumentFromMenu(pdf);
            };
            timer.Start();
            Assert.Equal(0, sync.Execute());
            timer.Stop();

            Assert.Contains(local, listed);
            Assert.False(closedByTest);
        }

        private static T Find<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                T found = child as T ?? Find<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
