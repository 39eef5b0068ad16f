using System.Text.RegularExpressions;

namespace dalveMex
{
    /// <summary>A folder moniker "database!id", for example "ACTIVE!123".</summary>
    public class Moniker
    {
        private static readonly Regex s_regexMoniker = new Regex(@"^(?<db>.+)!(?<id>\d+)$", RegexOptions.Compiled);

        public string Database { get; private set; }

        public string ObjectId { get; private set; }

        public static bool IsMoniker(string sValue)
        {
            return !string.IsNullOrEmpty(sValue) && s_regexMoniker.IsMatch(sValue.Trim());
        }

        public static bool TryParse(string sValue, out Moniker oMoniker)
        {
            oMoniker = null;
            Match m = string.IsNullOrEmpty(sValue) ? Match.Empty : s_regexMoniker.Match(sValue.Trim());
            if (!m.Success)
                return false;
            oMoniker = new Moniker { Database = m.Groups["db"].Value, ObjectId = m.Groups["id"].Value };
            return true;
        }

        public override string ToString() => Database + "!" + ObjectId;
    }
}
