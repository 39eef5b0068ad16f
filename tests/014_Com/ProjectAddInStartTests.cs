using System.Linq;
using Microsoft.Office.Core;
using OfficeHostExample;
using Xunit;

namespace Tests.P014
{
    /// <summary>
    /// The Project add-in started as Project starts it (through its VSTO ThisAddIn, in the example host
    /// over the stand-in Project application).
    /// </summary>
    public class ProjectAddInStartTests
    {
        [Fact]
        public void ProjectStartsTheAddIn_ItReturnsItsRibbon_AndHandsOutItsAutomationObject()
        {
            var host = new OfficeHost("project");
            try
            {
                host.Start();

                Assert.Contains("daldaTia.WorkSiteOpen", host.ControlIds());
                Assert.False(string.IsNullOrEmpty(host.Get("daldaTia.WorkSiteOpen", "getLabel") as string));
                dynamic app = host.Application;
                COMAddIn addIn = ((COMAddIns)app.COMAddIns).Single(a => a.ProgId == "daldaTia.ProjectVstoAddIn.15");
                Assert.Equal("WrapCommandsManager", addIn.Object?.GetType().Name);
            }
            finally
            {
                host.Shutdown();
            }
        }
    }
}
