using System;
using System.Windows.Forms;

namespace daldaTia.IWInterfaces
{
    //  This is for the reusable similar components in WorkApp (e.g. Explorer 
    //  add-in) and WBrowse. It may not be a good idea for us to check whether
    //  the interface is compatible with explorer add-in and WBrowse at build
    //  time by copying the whole infomation of this file to the interface project.
    //  There will be subtle changes cost several working days. On the other hand
    //  we are not sure whether to change to add-in and WBrowse and even WActiveX
    //  about WorkSpace Search.
    public interface IWWorkspaceSearchView
    {
        /// <summary>
        /// View for the workspace search results.
        /// </summary>
        event EventHandler SearchTextChanged;
        event EventHandler ItemSelected;
        /// <summary>
        /// Raised when a tree item is expanded so children can be loaded on demand.
        /// </summary>
        event EventHandler Expand;
        event EventHandler HideRequest;

        String SearchText { get; set; }
        ITreeListViewItem SelectedItem { get; }
        ITreeListViewItem[] Items { get; }

        void Clear();
        void Remove(ITreeListViewItem item);
        ListView.ColumnHeaderCollection Columns { get; }

        ITreeListViewItem AddItem(String text, Int32 imageindex, Object context);

        void SetListTreeViewAccessName(String name);

        /// <summary>
        /// Notifies accessibility clients such as screen readers about a change.
        /// </summary>
        void AccessibilityNotifyClients(AccessibleEvents accEvent, int childID);

        void Sort(int column, SortOrder order);
    }
}
