/*
 * Sends cursor changes through a static delegate that can be reassigned; by default it sets the
 * Windows Forms current cursor.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace SolleNix.Extension.CoAuthor
{
    [ExcludeFromCodeCoverage]
    public static class IWorkCursor
    {
        public static Action<Cursor> Current { get; set; } =
            (cur) => Cursor.Current = cur;
    }
}
