using System.Linq;
using Com.daldaTia.iwCommandUtilities;
using Com.daldaTia.WorkOfficeAddIn;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Work.RestServices;
using Newtonsoft.Json.Linq;
using Tests.P051;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

namespace Tests.P060
{
    /// <summary>
    /// The web profile pane reports an edited profile (with its check-out and workspace parts) to
    /// the commands manager: the profile beside the open document's local copy takes it.
    /// </summary>
    public class EditedProfileTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture fixture;

        public EditedProfileTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void TaskPanelEditProfile_WritesTheEditedProfileBesideTheLocalCopy()
        {
            CommandsManager manager = RecordFilePrintTests.OpenInWord(fixture, "Draft memo", out Word.ApplicationClass word, out string id, out string opened);
            var connector = fixture.Connect();
            Assert.Equal(0, connector.AutoLogin());
            var workspace = new WRestWorkspaces("Active") { Connector = connector }.Get().Results.Items.Single(w => w.Name == "Matter");

            JObject profile = (JObject)RecordFilePrintTests.Get(fixture, "documents/" + id);
            profile["name"] = "Final memo";
            var checkout = new JObject { ["checkout_path"] = opened, ["checkout_comment"] = "edited in the pane" };
            var ws = new JObject { ["wstype"] = "workspace", ["id"] = workspace.Id, ["name"] = "Matter" };
            // An error box (modal) would stop the run: it fails the test instead.
            iwErrorBox.CreateInstance = () => throw new System.InvalidOperationException("error box shown");
            manager.TaskPanelEditProfile(profile.ToString(), checkout.ToString(), ws.ToString());

            IWDocument local = WDocProfileManager.GetWDocumentFromPath(opened, false);
            Assert.Equal(id, local.ID);
            Assert.Equal("Final memo", local.Description);
            Assert.Equal("edited in the pane", local.checkout_comments);
            Assert.Equal("Matter", local.workspace_name);
        }
    }
}
