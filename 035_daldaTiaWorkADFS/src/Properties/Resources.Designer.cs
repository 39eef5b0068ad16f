// The resource class of daldaTia.Work.ADFS: reads its Resources.resx, embedded as
// "daldaTia.Work.ADFS.Properties.Resources.resources".
namespace daldaTia.Work.ADFS.Properties
{
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        internal static System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new System.Resources.ResourceManager("daldaTia.Work.ADFS.Properties.Resources", typeof(Resources).Assembly));

        internal static System.Globalization.CultureInfo Culture { get; set; }

        internal static System.Drawing.Icon RefreshLight => (System.Drawing.Icon)ResourceManager.GetObject("RefreshLight", Culture);

        internal static System.Drawing.Icon RefreshDark => (System.Drawing.Icon)ResourceManager.GetObject("RefreshDark", Culture);
    }
}
