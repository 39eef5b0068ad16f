/*
 * Event data pairing a Pattern string with an IfIWorkListBox, both settable by the raiser.
 */
using daldaTia.Utilities;
using System;

namespace SolleNix.Extension.CoAuthor
{
    public class AutoCompleteRequestEventArgs : EventArgs
    {
        public IfIWorkListBox ListBox { get; set; }
        public string Pattern { get; set; }
    }
}
