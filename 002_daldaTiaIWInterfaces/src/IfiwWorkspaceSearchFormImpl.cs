using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// The interface for workspace search view
    /// </summary>
    public abstract class IfiwWorkspaceSearchFormImpl : IfiwWorkspaceSearchForm
    {
        #region IWWorkspaceSearchView Members

        /// <summary>
        /// Occur when the context menu is about to open
        /// </summary>
        public event CancelEventHandler ContextMenuOpening;

        /// <summary>
        /// Occur when the width of any column in the left list control is chagned
        /// even.
        /// </summary>
        public event ColumnWidthChangedEventHandler ColumnWidthChanged;

        /// <summary>
        /// Occur when any column of the left list control is re-ordered.
        /// </summary>
        public event ColumnReorderedEventHandler ColumnReordered;

        /// <summary>
        /// Occur when any column header of the left list control is right clicked.
        /// </summary>
        public event MouseEventHandler ColumnHeaderRightClick;

        /// <summary>
        /// Occur when any column header of the left list control is clicked.
        /// </summary>
        public event ColumnClickEventHandler ColumnClick;

        /// <summary>
        /// Occur when the gear icon is clicked.
        /// </summary>
        public event EventHandler GearClick;

        /// <summary>
        /// Occur when search text has changed.
        /// </summary>
        public event EventHandler SearchTextChanged;

        /// <summary>
        /// Occur when source item has changed.
        /// </summary>
        public event EventHandler ItemSelected;

        /// <summary>
        /// Occur when any item has been expanded.
        /// </summary>
        public event EventHandler Expand;

        /// <summary>
        /// A hide request event, it is raised when user Esc to close the view.
        /// </summary>
        public event EventHandler HideRequest;

        /// <summary>
        /// Add item to the left list view.
        /// </summary>
        public abstract ITreeListViewItem AddItem(string text, int imageindex, object context);

        /// <summary>
        /// Inform left list view that updating is about to begun.
        /// </summary>
        public abstract void BeginUpdate();

        /// <summary>
        /// Clear the left list view.
        /// </summary>
        public abstract void Clear();

        #region IfiwForm Members

        /// <summary>
        /// Close the form wrapper.
        /// </summary>
        public abstract void CloseForm();

        /// <summary>
        /// Dispose the form wrapper.
        /// </summary>
        public abstract void DisposeForm();

        /// <summary>
        /// Inform left list view updating completed.
        /// </summary>
        public abstract void EndUpdate();

        /// <summary>
        /// Fire ContextMenuOpening event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="args">Event argument.</param>
        protected virtual void OnContextMenuOpening(object sender, CancelEventArgs args)
        {
            // Handlers may set args.Cancel to stop the menu; the caller reads it after this
            // returns.
            ContextMenuOpening?.Invoke(sender, args);
        }

        /// <summary>
        /// Fire ColumnWidthChanged event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="args">Event argument.</param>
        protected virtual void OnColumnWidthChanged(object sender, ColumnWidthChangedEventArgs args)
        {
            // The sender is passed through unchanged, so handlers see the inner control rather
            // than this view.
            ColumnWidthChanged?.Invoke(sender, args);
        }

        /// <summary>
        /// Fire GearClick event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="args">Event argument.</param>
        protected virtual void OnGearClick(object sender, EventArgs args)
        {
            GearClick?.Invoke(sender, args);
        }

        /// <summary>
        /// Fire ColumnHeaderRightClick event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="args">Event argument.</param>
        protected virtual void OnColumnHeaderRightClick(object sender, MouseEventArgs args)
        {
            ColumnHeaderRightClick?.Invoke(sender, args);
        }

        /// <summary>
        /// Fire ColumnClick event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="args">Event argument.</param>
        protected virtual void OnColumnClick(object sender, ColumnClickEventArgs args)
        {
            // Implementations may pass a WSColumnClickEventArgs here; handlers can downcast to
            // read Sortable and SortOrder.
            ColumnClick?.Invoke(sender, args);
        }

        /// <summary>
        /// Fire SearchTextChanged event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="args">Event argument.</param>
        protected virtual void OnSearchTextChanged(object sender, EventArgs args)
        {
            SearchTextChanged?.Invoke(sender, args);
        }

        /// <summary>
        /// Fire ItemSelected event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="args">Event argument.</param>
        protected virtual void OnItemSelected(object sender, EventArgs args)
        {
            ItemSelected?.Invoke(sender, args);
        }

        /// <summary>
        /// Fire Expand event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="args">Event argument.</param>
        protected virtual void OnExpand(object sender, EventArgs args)
        {
            Expand?.Invoke(sender, args);
        }

        /// <summary>
        /// Fire HideRequest event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="args">Event argument.</param>
        protected virtual void OnHideRequest(object sender, EventArgs args)
        {
            // Hiding is left to subscribers; with none attached, Esc does nothing.
            HideRequest?.Invoke(sender, args);
        }

        #endregion

        /// <summary>
        /// Call the SetFocus API of QuickAccess view.
        /// </summary>
        public abstract void SetFocus();

        /// <summary>
        /// Set the accesible name of the left TreeListView.
        /// </summary>
        /// <param name="name">Name.</param>
        public abstract void SetListTreeViewAccessName(string name);

        /// <summary>
        /// Passes accessibility information to Microsoft Active Accessibility. 
        /// </summary>
        public abstract void AccessibilityNotifyClients(AccessibleEvents accEvent, int childID);

        /// <summary>
        /// Sort the content of the left TreeListView.
        /// </summary>
        /// <param name="column">Column index.</param>
        /// <param name="order">Sort order.</param>
        public abstract void Sort(int column, SortOrder order);

        /// <summary>
        /// Get or set the Visible State of the view.
        /// </summary>
        public abstract bool Visible { get; set; }

        /// <summary>
        /// Get or set the Location of the view.
        /// </summary>
        public abstract Point Location { get; set; }

        /// <summary>
        /// Get or set the Size of the view.
        /// </summary>
        public abstract Size Size { get; set; }

        /// <summary>
        /// Get the active state of the view.
        /// </summary>
        public abstract bool Active { get; }

        /// <summary>
        /// Get or set the font used in the left TreeListView.
        /// </summary>
        public abstract Font Font { get; set; }

        /// <summary>
        /// Get of set a new comparer for sorting left TreeListView.
        /// </summary>
        public abstract IComparer Comparer { get; set; }

        /// <summary>
        /// Get the image list of the left TreeListView.
        /// </summary>
        public abstract ImageList ImageList { get; }

        /// <summary>
        /// Get or set the serach string used to navigate left TreeListView.
        /// </summary>
        public abstract string SearchText { get; set; }

        /// <summary>
        /// Get the selected ITreeListViewItem from left TreeListView.
        /// </summary>
        public abstract ITreeListViewItem SelectedItem { get; }

        /// <summary>
        /// Get all ITreeListViewItem of left TreeListView.
        /// </summary>
        public abstract ITreeListViewItem[] Items { get; }

        /// <summary>
        /// Get ColumnHeaderCollection object of left TreeListView.
        /// </summary>
        public abstract ListView.ColumnHeaderCollection Columns { get; }

        /// <summary>
        /// Remove an ITreeListViewItem from left TreeListView.
        /// </summary>
        /// <param name="item">ITreeListItem to remove.</param>
        public abstract void Remove(ITreeListViewItem item);

        /// <summary>Show the view.</summary>
        /// <returns>Dialog result, according to Form.DialogResult property.</returns>
        public abstract DialogResult ShowForm();

        /// <summary>Show the view.</summary>
        /// <param name="owner">The top level window certain view will bind to.</param>
        /// <returns>Dialog result, according to Form.DialogResult property.</returns>
        public abstract DialogResult ShowForm(IWin32Window owner);

        /// <summary>
        /// Show or hide the progress bar on the view.
        /// </summary>
        /// <param name="show">If true, progress bar will be shown, other wise, it will be hidden.</param>
        /// <param name="message">Message displayed besides the progress bar.</param>
        public abstract void ShowProgress(bool show, string message);

        #endregion
    }
}
