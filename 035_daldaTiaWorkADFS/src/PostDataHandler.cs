// The handler of the browser's posted-form event (WinFormsDefaultNetworkDelegate2, DotNetBrowser2).
namespace daldaTia.Work.ADFS
{
    public delegate void PostDataHandler(object sender, WDataPostingEventArgs e);
}
