using System;
using System.Diagnostics.CodeAnalysis;
namespace SolleNix.Extension.CoAuthor
{
    /// <summary>
    /// Passed in both directions. The caller fills in the search settings, and the handler writes
    /// the chosen users into Selections. The property can still be null afterwards if nothing was
    /// picked.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class WUserLookupNotificationArgs : EventArgs
    {
        /// <summary>
        /// Window handle of the caller
        /// </summary>
        public IntPtr ParentWindow { get; set; }
        /// <summary>
        /// solleNix library
        /// </summary>
        public IfIWorkLibrary Library { get; set; }
        /// <summary>
        /// Caption of the form
        /// </summary>
        public string FormCaption { get; set; }
        /// <summary>
        /// Is Multiple selection enabled
        /// </summary>
        public bool MultipleSelection { get; set; }
        /// <summary>
        /// The searh criteria
        /// </summary>
        public string LookupString { get; set; }
        /// <summary>
        /// The names of the selected users.
        /// </summary>
        public object[] Selections { get; set; }
    }
}
