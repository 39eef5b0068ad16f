using System;
using System.Linq;
using System.Windows.Forms;
using Com.daldaTia.iwAddinExtension;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using Tests.P051;
using Xunit;

namespace Tests.P060
{
    /// <summary>Connect, About and the updates banner, run through the add-in commands.</summary>
    public class ClientCommandsTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture fixture;

        public ClientCommandsTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void Connect_SignsIn_About_ShowsServerAndUser_UpdatesInfo_FillsItsHost()
        {
            DocumentCommandsTests.Connect(fixture);
            IWDaldaTiaServer server = WDaldaTiaServer.Create(Guid.NewGuid().ToString());
            server.Url = fixture.Url;
            var connect = new WAddinConnect { daldaTiaServer = server, IsUIVisible = false };
            connect.Initialize(new WContextItems());
            connect.ContextItems.Add("daldaTia.UnitTest", true);
            Assert.Equal(0, connect.Execute());
            Assert.True(server.Connected);

            IfAboutBox box = null;
            using (var about = new WAddinAbout { ApplicationName = "Microsoft Word", ApplicationObject = new object(), IsUIVisible = true })
            {
                about.Initialize(new WContextItems());
                about.ContextItems.Add("daldaTia.UnitTest", true);
                about.PreExecute += (sender, e) => box = e.UI as IfAboutBox;
                Assert.Equal(0, about.Execute());
                Assert.Equal(fixture.Url, box.PreferedServer.Url);
                Assert.Contains("alice", box.UserInformation);
                Assert.False(string.IsNullOrEmpty(box.VersionToDisplay));

                // The file named in the context carries no version resource: the box still shows.
                about.ContextItems.Add("daldaTia.Local.FileFullName", System.IO.Path.GetTempFileName());
                Assert.Equal(0, about.Execute());
            }

            using (var host = new UserControl())
            {
                var updates = new WAddinUpdatesInfo();
                updates.Initialize(new WContextItems());
                updates.ContextItems.Add("ParentControl", host);
                Assert.Equal(0, updates.Execute());
                var banner = host.Controls.OfType<IWUpdatesInfoControl>().Single();
                Assert.Contains(banner.AsControl().Controls.OfType<LinkLabel>(), l => l.Text.Length > 0);
                Assert.Equal(0, updates.Execute());
                Assert.Single(host.Controls.OfType<IWUpdatesInfoControl>());
            }
        }
    }
}
