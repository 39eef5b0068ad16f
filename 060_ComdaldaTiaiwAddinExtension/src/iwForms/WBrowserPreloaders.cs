using daldaTia.IWInterfaces;

namespace iwForms
{
    /// <summary>
    /// The one set of browser panes (file picker, work pane) the add-in keeps warm: CreateInstance
    /// enables preloading for some types, Load remembers the server each enabled type is preloaded
    /// for, DisablePreloading turns types off again and forgets their server.
    /// </summary>
    public class WBrowserPreloaders
    {
        private EBrowserPreloaderTypes _enabled;

        public static WBrowserPreloaders Instance { get; private set; }

        public static WBrowserPreloaders CreateInstance(EBrowserPreloaderTypes types)
        {
            if (Instance == null)
                Instance = new WBrowserPreloaders();
            Instance._enabled |= types;
            return Instance;
        }

        /// <summary>The types loaded, and the server they were loaded for.</summary>
        public EBrowserPreloaderTypes LoadedTypes { get; private set; }

        public IWDaldaTiaServer Server { get; private set; }

        public void Load(IWDaldaTiaServer server, EBrowserPreloaderTypes types)
        {
            types &= _enabled;
            if (types == EBrowserPreloaderTypes.None || server == null)
                return;
            Server = server;
            LoadedTypes |= types;
        }

        public void DisablePreloading(EBrowserPreloaderTypes types)
        {
            _enabled &= ~types;
            LoadedTypes &= ~types;
            if (LoadedTypes == EBrowserPreloaderTypes.None)
                Server = null;
        }
    }
}
