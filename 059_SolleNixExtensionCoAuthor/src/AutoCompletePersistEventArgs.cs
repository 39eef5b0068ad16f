/*
 * Event data carrying an entry's name and value as two settable strings.
 */
using System;

namespace SolleNix.Extension.CoAuthor
{
    public class AutoCompletePersistEventArgs : EventArgs
    {
        public string EntryName { get; set; }
        public string EntryValue { get; set; }
    }
}
