// Stand-in for the Outlook host's Application object (Microsoft.Office.Interop.Outlook): Outlook
// itself can't run here; OutlookPlugInHost only tests whether the host application is Outlook's.
namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>The Outlook application a plug-in host runs in.</summary>
    public interface Application
    {
    }
}
