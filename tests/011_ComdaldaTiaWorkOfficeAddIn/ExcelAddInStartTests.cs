using System.Linq;
using Microsoft.Office.Core;
using OfficeHostExample;
using Xunit;

namespace Tests.P011
{
    /// <summary>
    /// The Excel add-in started as Excel starts it (through its VSTO ThisAddIn, in the example host
    /// over the stand-in Excel application).
    /// </summary>
    public class ExcelAddInStartTests
    {
        [Fact]
        public void ExcelStartsTheAddIn_ItReturnsItsRibbon_AndHandsOutItsAutomationObject()
        {
            var host = new OfficeHost("excel");
            try
            {
                host.Start();

                Assert.Contains("daldaTia.WorkSiteOpen", host.ControlIds());
                Assert.False(string.IsNullOrEmpty(host.Get("daldaTia.WorkSiteOpen", "getLabel") as string));
                dynamic app = host.Application;
                COMAddIn addIn = ((COMAddIns)app.COMAddIns).Single(a => a.ProgId == "daldaTia.ExcelVstoAddIn.15");
                Assert.Equal("WrapCommandsManager", addIn.Object?.GetType().Name);
            }
            finally
            {
                host.Shutdown();
            }
        }
    }
}
