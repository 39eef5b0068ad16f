using System;

using daldaTia.Utilities;
using daldaTia.Work.RestServices;
using daldaTia.IWInterfaces;
using daldaTia.Work.Tools;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// Static access point to process-wide services; most members forward to existing singletons.
    /// </summary>
    public sealed class WGlobals
    {
        private static IPlugInHost _PlugInHost;

        private WGlobals() { }

        public static IWServerMgr ServerManager
        {
            get
            {
                return WServerMgr.Instance;
            }
        }

        public static IWOptions WOptions
        {
            get
            {
                return WServerMgr.Instance.Options;
            }
        }

        public static IWDriveDocumentFactory DriveDocumentFactory
        {
            get
            {
                return WDriveDocumentFactory.Instance;
            }
        }
        /// <summary>
        /// This method initializes a new WObjects instance and returns the same. 
        /// </summary>
        public static IWObjects WObjects
        {
            get
            {
                return new WObjects();
            }
        }

        /// <summary>
        /// Only one plug-in host can be hooked up in a given process. When the host
        /// shuts down, it is detached and the Shutdown method is invoked.
        /// </summary>
        public static IPlugInHost PlugInHost
        {
            get
            {
                return _PlugInHost;
            }

            set
            {
                // Set once only: a second non-null host throws, and setting null while none is
                // attached does nothing.
                if (_PlugInHost == null)
                {
                    if ((_PlugInHost = value) != null)
                    {
                        // The host's Shutdown event detaches it and shuts down the global
                        // services.
                        _PlugInHost.Shutdown += new EventHandler(_PlugInHost_Shutdown);
                        return;
                    }
                }
                else
                    throw new NotSupportedException();
            }
        }

        static void _PlugInHost_Shutdown(object sender, EventArgs e)
        {
            // Undo, the Attach done above.
            _PlugInHost.Shutdown -= new EventHandler(_PlugInHost_Shutdown);
            _PlugInHost = null;
            // Clearing the field first allows a new host to attach after shutdown.
            Shutdown();
        }

        /// <summary>
        /// This property allows the clients to consume the feature checkpoint service.
        /// </summary>
        public static IWFeatureCheckpoint FeatureCheckpoint
        {
            get
            {
                return WFeatureCheckpoint.Instance;
            }
        }

        /// <summary>
        /// This property is equivalent to FeatureCheckpoint, but returns IWFeatureCheckpoint2 interface
        /// </summary>
        public static IWFeatureCheckpoint2 FeatureCheckpoint2
        {
            get
            {
                return WFeatureCheckpoint.Instance;
            }
        }

        public static IWSegmentAnalytics SegmentAnalytics
        {
            get
            {
                return WSegmentAnalytics.Instance;
            }
        }

        public static IWSegmentAnalytics ProdSegmentAnalytics
        {
            get
            {
                return WProdSegmentAnalytics.Instance;
            }
        }

        public static IWClientEnvironment ClientEnvironment
        {
            get
            {
                return WClientEnvironment.Instance;
            }
        }

        public static void Shutdown()
        {
            try
            {
                // Any failure stops the remaining disposals, because all three share one try
                // block.
                WRestAgency.DisposeDriveAgent();
                WSegmentAnalytics.DisposeInstance();
                WProdSegmentAnalytics.DisposeInstance();
            }
            catch (Exception)
            {
                // ignore the exception
            }
        }
    }
}
