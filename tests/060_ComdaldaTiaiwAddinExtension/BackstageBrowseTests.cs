using System.IO;
using Com.daldaTia.iwAddinExtension;
using Com.daldaTia.IWAddinInterfaces;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using Tests.P051;
using Xunit;

namespace Tests.P060
{
    /// <summary>
    /// The backstage Open page with its cache off (the default): each filter fetches its list
    /// through the browse command when it is shown.
    /// </summary>
    public class BackstageBrowseTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture fixture;

        public BackstageBrowseTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void RecentDocuments_AreListedThroughTheBrowseCommand()
        {
            DocumentCommandsTests.Connect(fixture);
            string source = Path.GetTempFileName();
            File.WriteAllText(source, "browsed");
            string id = DocumentCommandsTests.Upload(fixture, "Browsed P060", "docx", source);

            WServerMgr.Instance.LocalOptionConfigFile = null;
            var view = new WAddinBackstageView { ApplicationName = "Microsoft Word", IsUIVisible = false };
            try
            {
                view.Initialize(new WContextItems());
                var filter = IWEnumBackStageViewFilter.BACKSTAGE_FILTER_OPEN_RECENT_ALLOPEN_DOCUMENT;
                view.UpdateOpenMenu(filter);

                Assert.Contains(id, view.GetSelectedObjectIds().Split(' '));
                Assert.True(view.GetControlVisible("grpBoxWOpen.Recent.Open1", filter));

                // The workspace filters set their type on the command itself (an InvalidCastException
                // before the commands took IWRequestObjects); the offline one lists local folders.
                view.UpdateOpenMenu(IWEnumBackStageViewFilter.BACKSTAGE_FILTER_OPEN_RECENT_WORKSPACE);
                Assert.DoesNotContain(id, view.GetSelectedObjectIds().Split(' '));
            }
            finally
            {
                view.OnShutDown();
            }
        }
    }
}
