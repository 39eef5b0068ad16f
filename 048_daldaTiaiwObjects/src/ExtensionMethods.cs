using daldaTia.IWInterfaces;

namespace daldaTia.iwObjects
{
    public static class ExtensionMethods
    {
        public static bool IsAnalyticsEnabled(this IWDaldaTiaServer server)
        {
            // Only "Y", "y" or "1" enable analytics; a missing config, a missing option or any
            // other text means disabled.
            string optionValue = GetOptionValue(server, "im.diagnostics.enableAnalytics");
            return optionValue == "Y" || optionValue == "y" || optionValue == "1";
        }

        private static string GetOptionValue(IWDaldaTiaServer server, string name)
        {
            IWOptionKeys keys = server.GetSysConfig();

            if (keys == null)
                return null;

            object obj = keys.ValueByName(name);

            if (obj == null)
                return null;

            return obj.ToString();
        }
    }
}
