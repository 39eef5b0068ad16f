using System;
using Com.daldaTia.iwAddinExtension;
using daldaTia.iwObjects;
using Tests.P051;
using Xunit;

namespace Tests.P060
{
    /// <summary>Work offline, run through the add-in command.</summary>
    public class OfflineTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture fixture;

        public OfflineTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void WorkOffline_SwitchesTheModeOnAndOff()
        {
            DocumentCommandsTests.Connect(fixture);
            var offline = new WAddinWorkOffline();
            offline.Initialize(new WContextItems());
            offline.ContextItems.Add("daldaTia.EnableWorkOffline", true);
            Assert.Equal(0, offline.Execute());
            Assert.False(offline.Visible);
            offline.ContextItems.RemoveByName("daldaTia.EnableWorkOffline");
            offline.ContextItems.Add("daldaTia.EnableWorkOffline", false);
            Assert.Equal(0, offline.Execute());
            Assert.True(offline.Visible);
        }
    }
}
