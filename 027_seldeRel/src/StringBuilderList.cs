using System.Collections.Generic;

namespace seldeRel
{
    /// <summary>
    /// A list of distinct strings that knows the length of the text it joins to (one separator
    /// between entries), so callers can keep the joined text under a limit.
    /// </summary>
    public class StringBuilderList
    {
        private readonly List<string> m_listItems = new List<string>();

        public int Count => m_listItems.Count;

        /// <summary>Length of the entries joined with a one-character separator.</summary>
        public int Length { get; private set; }

        public bool Contains(string sItem) => m_listItems.Contains(sItem);

        public void Add(string sItem)
        {
            Length += (m_listItems.Count > 0 ? 1 : 0) + sItem.Length;
            m_listItems.Add(sItem);
        }

        public string ToString(char cSeparator) => string.Join(cSeparator.ToString(), m_listItems);

        public string[] ToArray() => m_listItems.ToArray();
    }
}
