using Com.daldaTia.WorkOfficeAddIn;
using Microsoft.Office.Core;
using Microsoft.Office.Tools;
using Xunit;

namespace Tests.P010
{
    public class CtpManagerTests
    {
        // The offline pane is made once per host, docked left, and found again by its ribbon id;
        // an id with no pane makes none.
        [Fact]
        public void OfflinePaneIsCreatedOnceAndFoundAgain()
        {
            var panes = new CustomTaskPaneCollection();

            CustomTaskPane pane = AppCustomTaskPane.GetOrCreatePane("daldaTia.SyncOffline", panes);

            Assert.NotNull(pane);
            Assert.Equal(MsoCTPDockPosition.msoCTPDockPositionLeft, pane.DockPosition);
            Assert.Same(pane, AppCustomTaskPane.GetOrCreatePane("daldaTia.SyncOffline", panes));
            Assert.Same(pane, AppCustomTaskPane.GetPane("daldaTia.SyncOffline", panes));
            Assert.Null(AppCustomTaskPane.GetOrCreatePane("daldaTia.WorkSiteOpen", panes));
            Assert.Equal(1, panes.Count);
        }
    }
}
