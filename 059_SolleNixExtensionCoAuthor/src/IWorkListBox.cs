/*
 * Wraps a Windows Forms ListBox behind IfIWorkListBox. Its item methods act directly on the
 * wrapped ListBox.Items collection, and a static delegate that can be reassigned creates the
 * wrappers.
 */
using daldaTia.Utilities;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace SolleNix.Extension.CoAuthor
{
    [ExcludeFromCodeCoverage]
    public class IWorkListBox : IfIWorkListBox
    {
        public ListBox ListBox { get; set; }

        public IWorkListBox(ListBox obj)
        {
            ListBox = obj;
        }

        #region interface members
        public ListBox Object { get => ListBox; }
        #endregion

        #region interface methods
        public void ClearItems()
        {
            ListBox.Items.Clear();
        }

        /// <summary>
        /// Returns the index that ListBox.Items.Add gives the new item, which is not always the
        /// last position when the list box is sorted.
        /// </summary>
        public int AddItem(object item)
        {
            return ListBox.Items.Add(item);
        }
        #endregion

        #region interface functors
        public static Func<ListBox, IfIWorkListBox> CreateInstance { get; set; } =
            (obj) => new IWorkListBox(obj);
        #endregion
    }
}
