using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Com.daldaTia.iwAddinExtension;
using Com.daldaTia.iwAddinObjects;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using Xunit;

namespace Tests.P060
{
    /// <summary>The links-to-files pane lists a document's links, each under its category.</summary>
    public class EditLinksPaneTests
    {
        private static IEnumerable<Control> All(Control c) => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(All));

        private static string[] NamesIn(Control pane, string category) =>
            All(pane.Controls.Find(category, true).Single()).Where(c => c.Name == "labelDisplayName").Select(c => c.Text).ToArray();

        [Fact]
        public void EditLinksPane_ListsWorkAndClassicLinksApart()
        {
            using (var form = new Form())
            {
                var pane = new WEditLinksToFilesControl();
                form.Controls.Add(pane);
                form.Show();
                Application.DoEvents();

                var links = WOleLinks.CreateInstance();
                links.AddLinkInstance("/docs/Budget.xlsx!Sheet1").LinkType = EnumOleLinkType.PublishedDmsPath;
                links.AddLinkInstance("/home/u/Notes.docx").LinkType = EnumOleLinkType.LocalPath;
                pane.ShowLinks(new WAddinFile { FullName = "/tmp/Main.docx" }, links.ToArray());

                Assert.Equal(new[] { "budget.xlsx" }, NamesIn(pane, "workLinksPane1"));
                Assert.Equal(new[] { "notes.docx" }, NamesIn(pane, "classicLinksPane1"));
            }
        }
    }
}
