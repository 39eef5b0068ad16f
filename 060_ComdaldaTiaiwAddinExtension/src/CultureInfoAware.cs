using System;
using System.Globalization;
using System.Threading;
using daldaTia.Utilities;

namespace Com.daldaTia.iwAddinExtension
{
    /// <summary>
    /// For its scope, formats dates and numbers in the user's locale (Locale.EffectiveLocale) in
    /// place of the host's thread culture; Dispose puts the earlier culture back.
    /// </summary>
    public sealed class CultureInfoAware : IDisposable
    {
        private readonly CultureInfo _previous;

        public CultureInfoAware()
        {
            _previous = Thread.CurrentThread.CurrentCulture;
            CultureInfo locale = Locale.EffectiveLocale;
            if (locale != null && !locale.IsNeutralCulture)
                Thread.CurrentThread.CurrentCulture = locale;
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = _previous;
        }
    }

    /// <summary>String helpers the links-to-files pane calls as extensions.</summary>
    internal static class LinkStringExtensions
    {
        /// <summary>The file part of a link id (FileUtil.JustFileOfLink).</summary>
        public static string JustFileOfLink(this string linkId) => FileUtil.JustFileOfLink(linkId);
    }
}
