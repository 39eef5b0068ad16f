using System.Linq;
using Microsoft.Office.Core;
using OfficeHostExample;
using Xunit;

namespace Tests.P016
{
    /// <summary>
    /// The Visio add-in started as Visio starts it (through its VSTO ThisAddIn, in the example host
    /// over the stand-in Visio application).
    /// </summary>
    public class VisioAddInStartTests
    {
        [Fact]
        public void VisioStartsTheAddIn_ItReturnsItsRibbon_AndHandsOutItsAutomationObject()
        {
            var host = new OfficeHost("visio");
            try
            {
                host.Start();

                Assert.Contains("daldaTia.WorkSiteOpen", host.ControlIds());
                Assert.False(string.IsNullOrEmpty(host.Get("daldaTia.WorkSiteOpen", "getLabel") as string));
                dynamic app = host.Application;
                COMAddIn addIn = ((COMAddIns)app.COMAddIns).Single(a => a.ProgId == "daldaTia.VisioVstoAddIn.15");
                Assert.Equal("WrapCommandsManager", addIn.Object?.GetType().Name);
            }
            finally
            {
                host.Shutdown();
            }
        }
    }
}
