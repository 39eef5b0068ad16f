using daldaTia.IWInterfaces;

namespace daldaTia.Work.Tools
{
    /// <summary>
    /// Creates the plug-in host of each host application (it becomes WPlugInHost.ThisHost), hands it
    /// the options and, when asked, loads the host's plug-ins.
    /// </summary>
    public static partial class WPlugInHostFactory
    {
        public static WPlugInHost CreateAcrobatPlugInHost(IWOptions options, bool loadPlugIns)
        {
            return Init(new AcrobatPlugInHost(), options, loadPlugIns);
        }

        private static WPlugInHost Init(WPlugInHost host, IWOptions options, bool loadPlugIns)
        {
            host.WOptions = options;
            if (loadPlugIns)
            {
                host.LoadPlugIns();
            }
            return host;
        }
    }
}
