/*
 * Holds one replaceable creation delegate per kind of service manager. Each delegate defaults to a
 * lambda that builds a new instance of the matching concrete class. Because the setters are
 * public, any code can assign a different delegate, and later calls through that property use it.
 */
using System;

namespace daldaTia.iwAgent
{
    public static class WServiceManagerFactory
    {
        /// <summary>
        /// The default lambda makes a fresh object on each call, so no instance is shared between
        /// calls.
        /// </summary>
        public static Func<WServiceManager> CreateNonIntegratedServiceManager { get; set; } = () => { return new WNonIntegratedServiceManager(); };
        public static Func<WServiceManager> CreateAddinEnableServiceManager { get; set; } = () => { return new WAddinEnableServiceManager(); };
        public static Func<WServiceManager> CreateDownloadServiceManager { get; set; } = () => { return new WDownloadServiceManager(); };
        public static Func<WServiceManager> CreateOfflineServiceManager { get; set; } = () => { return new WOfflineServiceManager(); };
        public static Func<WServiceManager> CreateSimpleTaskServiceManager { get; set; } = () => { return new WSimpleTaskServiceManager(); };
        public static Func<WServiceManager> CreateLibBuilderServiceManager { get; set; } = () => { return new WLibBuilderServiceManager(); };
        public static Func<WServiceManager> CreateSelfDiagServiceManager { get; set; } = () => { return new WSelfDiagServiceManager(); };
    }
}
