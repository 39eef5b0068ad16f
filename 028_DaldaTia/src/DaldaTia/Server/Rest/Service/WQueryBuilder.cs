// Query string of a REST call (iClientV2.FolderSearch / WorkspaceSearch). A name set twice keeps the last value; ToString gives
// "name=value&name2=value2" with both sides escaped, in the order the names were first set.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DaldaTia.Server.Rest.Service
{
    public class WQueryBuilder
    {
        private readonly List<KeyValuePair<string, string>> m_items = new List<KeyValuePair<string, string>>();

        public string this[string name]
        {
            get { return m_items.FirstOrDefault(i => i.Key == name).Value; }
            set
            {
                int at = m_items.FindIndex(i => i.Key == name);
                if (at >= 0)
                {
                    m_items[at] = new KeyValuePair<string, string>(name, value);
                }
                else
                {
                    m_items.Add(new KeyValuePair<string, string>(name, value));
                }
            }
        }

        public override string ToString()
        {
            return string.Join("&", m_items.Select(i => Uri.EscapeDataString(i.Key) + "=" + Uri.EscapeDataString(i.Value ?? string.Empty)));
        }
    }
}
