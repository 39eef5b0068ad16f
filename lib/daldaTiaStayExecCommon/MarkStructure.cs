using System;
using System.Globalization;

namespace daldaTiaStayExecCommon
{
    /// <summary>
    /// The contents of the update mark file: the UTC time at which the mark was set.
    /// </summary>
    public static class MarkStructure
    {
        public const string MARK_TIME_KEY = "MarkTimeUtc";

        public static string CreateMarkContents(DateTime markTimeUtc)
        {
            return MARK_TIME_KEY + "=" + markTimeUtc.ToUniversalTime().ToString("o", CultureInfo.InvariantCulture);
        }
    }
}
