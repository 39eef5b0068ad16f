/*
 * Sets the Windows Forms current cursor through a readonly delegate that cannot be replaced.
 */
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

namespace daldaTia.Utilities
{
    [ExcludeFromCodeCoverage]
    public static class IWorkCursor
    {
        public static readonly System.Action<Cursor> Current = ( cur ) => Cursor.Current = cur;
    }
}
