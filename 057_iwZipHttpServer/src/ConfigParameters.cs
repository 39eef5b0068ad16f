/*
 * Holds process-wide origin settings: a list of allowed origins and a flag that limits origins to
 * registered servers. Origins reads both when it decides whether a request origin is accepted.
 */
using System.Web;

namespace iwZipHttpServer
{
    public static class ConfigParameters
    {
        private static ThreadSafeListString _allowedOrigins = new ThreadSafeListString();
        public static ThreadSafeListString AllowedOrigins
        {
            get
            {
                return _allowedOrigins;
            }
            set
            {
                // A null assignment is ignored, so the getter always returns the last non-null
                // list.
                if (value != null)
                {
                    _allowedOrigins = value;
                }
            }
        }

        private static volatile bool m_bRestrictOrigins = false;
        public static bool RestrictOriginsToRegisteredServers
        {
            get
            {
                return m_bRestrictOrigins;
            }
            set
            {
                m_bRestrictOrigins = value;
            }
        }
    }
}
