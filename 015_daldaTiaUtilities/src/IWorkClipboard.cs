/*
 * Puts text on the Windows Forms clipboard through a settable delegate that callers can replace.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace daldaTia.Utilities
{
    [ExcludeFromCodeCoverage]
    public static class IWorkClipboard
    {
        public static System.Action<string> SetText { get; set; } = ( text ) => Clipboard.SetText( text );
    }
}
