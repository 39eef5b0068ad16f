using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Com.daldaTia.iwAddinExtension;
using Com.daldaTia.IWAddinInterfaces;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using Tests.P051;
using Xunit;

namespace Tests.P060
{
    /// <summary>
    /// The backstage Open page with its background cache on: the recent documents of the stand-in
    /// server are fetched in the background, listed as numbered controls, and a click opens one.
    /// </summary>
    public class BackstageViewTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture fixture;

        public BackstageViewTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void RecentDocuments_AreListedFromTheCacheAndOpened()
        {
            DocumentCommandsTests.Connect(fixture);
            string source = Path.GetTempFileName();
            File.WriteAllText(source, "listed");
            string id = DocumentCommandsTests.Upload(fixture, "Recent P060", "docx", source);

            string options = Path.Combine(Path.GetTempPath(), "P060bsv " + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(options, "<configuration><ws_options><ws_option Name=\"backstageView\"><key name=\"CacheObjects\" value=\"true\"/></ws_option></ws_options></configuration>");
            WServerMgr.Instance.LocalOptionConfigFile = options;
            var view = new WAddinBackstageView { ApplicationName = "Microsoft Word", IsUIVisible = false };
            try
            {
                view.Initialize(new WContextItems());
                var filter = IWEnumBackStageViewFilter.BACKSTAGE_FILTER_OPEN_RECENT_ALLOPEN_DOCUMENT;
                view.InitializeView(IWEnumBrowseObjectType.BROWSE_OBJ_WSDOC);
                var wait = Stopwatch.StartNew();
                while (!view.GetSelectedObjectIds().Contains(id) && wait.Elapsed < TimeSpan.FromSeconds(10))
                {
                    Thread.Sleep(100);
                    view.InvalidateView();
                    view.UpdateOpenMenu(filter);
                }

                Assert.Equal(id, view.GetSelectedObjectIds().Split(' ')[0]);
                Assert.True(view.GetControlVisible("grpBoxWOpen.Recent.Open1", filter));
                view.OnControlAction("grpBoxWOpen.Recent.Open1", filter, out WAddinBackstageViewActionParams action);
                Assert.Equal(IWEnumBackstageViewActions.eBSVActionOpenFiles, action.ActionType);
                Assert.Equal(id, action.WObject.ID);
            }
            finally
            {
                view.OnShutDown();
                WServerMgr.Instance.LocalOptionConfigFile = null;
            }
        }
    }
}
