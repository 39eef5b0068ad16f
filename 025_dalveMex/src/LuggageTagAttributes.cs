using System;

namespace dalveMex
{
    /// <summary>The client and matter a luggage tag carries, read from the filing location.</summary>
    public class LuggageTagAttributes : ILuggageTagAttributes
    {
        private readonly Func<string> m_getClient;
        private readonly Func<string> m_getMatter;

        private LuggageTagAttributes(Func<string> getClient, Func<string> getMatter)
        {
            m_getClient = getClient;
            m_getMatter = getMatter;
        }

        public static ILuggageTagAttributes GetInstance(LocationInfo location)
        {
            return new LuggageTagAttributes(() => location?.Client, () => location?.Matter);
        }

        public static ILuggageTagAttributes GetInstance(TagItems tagItems)
        {
            return new LuggageTagAttributes(() => tagItems?.GetClientValue(), () => tagItems?.GetMatterValue());
        }

        public string GetClient() => m_getClient() ?? string.Empty;

        public string GetMatter() => m_getMatter() ?? string.Empty;
    }
}
