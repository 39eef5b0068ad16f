using System.Linq;
using Xunit;

namespace Tests.P056
{
    /// <summary>iwWCS files the messages of an Outlook folder linked to a server folder (a filing folder on the server).</summary>
    public class MappedFolderTests
    {
        [Fact]
        public void IwWCS_FilesMessagesOfLinkedOutlookFolder()
        {
            using (var rig = new WcsRig())
            {
                string mapped = rig.Folder("Mapped");
                rig.Post("filing-folders", $"{{\"folder_id\":\"{WcsRig.Number(mapped)}\",\"folder_name\":\"Mapped\",\"database\":\"Active\",\"enabled\":\"Y\"," +
                    $"\"mailbox_folder_id\":\"{WcsRig.EntryId("F", "Projects")}\",\"mailbox_id\":\"{WcsRig.EntryId("S", "")}\"}}");
                rig.Configure("{\"EnableMappedFolder\":\"true\",\"MappedFolderInterval\":\"2\"}");
                rig.Message("Projects", "p1", "Design", "alice@example.com");
                rig.Message("Projects", "p2", "Review", "alice@example.com");
                rig.StartWcs();

                var ids = new[] { "p1", "p2" };
                rig.WaitFor(() => ids.All(id => rig.Status("Projects", id) == "Filed"));

                Assert.All(ids, id => Assert.Equal(mapped, (string)rig.Read("Projects", id)["Custom"]?["FilingLocations"]));
            }
        }
    }
}
