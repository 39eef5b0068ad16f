/*
 * Combines the workspace search view and form contracts with list-style members: visibility,
 * focus, layout, font, an IComparer for ordering, an image list, progress display, batched updates
 * and column events.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;


namespace daldaTia.IWInterfaces
{
    public interface IfiwWorkspaceSearchForm : IWWorkspaceSearchView, IfiwForm
    {
        bool Visible { get; set; }
        void SetFocus(); 

        Point Location { get; set; }
        Size Size { get; set; }
        
        bool Active { get; }
        Font Font { get; set; }
        IComparer Comparer { get; set; }
        ImageList ImageList { get; }

        void ShowProgress(bool show, string message);
        
        void BeginUpdate();
        
        void EndUpdate();

        /// <summary>
        /// ContextMenuOpening uses CancelEventHandler, so a handler can set Cancel on the event
        /// arguments it receives.
        /// </summary>
        event CancelEventHandler ContextMenuOpening;
        event ColumnWidthChangedEventHandler ColumnWidthChanged;
        event ColumnReorderedEventHandler ColumnReordered;
        event MouseEventHandler ColumnHeaderRightClick;
        event ColumnClickEventHandler ColumnClick;
        event EventHandler GearClick;
    }
}
