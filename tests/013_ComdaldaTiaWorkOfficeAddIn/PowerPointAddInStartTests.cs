using System.Linq;
using Microsoft.Office.Core;
using OfficeHostExample;
using Xunit;

namespace Tests.P013
{
    /// <summary>
    /// The PowerPoint add-in started as PowerPoint starts it (through its VSTO ThisAddIn, in the example host
    /// over the stand-in PowerPoint application).
    /// </summary>
    public class PowerPointAddInStartTests
    {
        [Fact]
        public void PowerPointStartsTheAddIn_ItReturnsItsRibbon_AndHandsOutItsAutomationObject()
        {
            var host = new OfficeHost("powerpoint");
            try
            {
                host.Start();

                Assert.Contains("daldaTia.WorkSiteOpen", host.ControlIds());
                Assert.False(string.IsNullOrEmpty(host.Get("daldaTia.WorkSiteOpen", "getLabel") as string));
                dynamic app = host.Application;
                COMAddIn addIn = ((COMAddIns)app.COMAddIns).Single(a => a.ProgId == "daldaTia.PowerPointVstoAddIn.15");
                Assert.Equal("WrapCommandsManager", addIn.Object?.GetType().Name);
            }
            finally
            {
                host.Shutdown();
            }
        }
    }
}
