/*
 * A vertical list of item controls held in a table layout. Items are docked to the top when added
 * and are found or removed by their Name. Up and Down arrows move focus from item to item.
 */
using System.Windows.Forms;

namespace iwSecureSend
{
    public partial class LocalizableSecureSendItemListControl : UserControl
    {
        public LocalizableSecureSendItemListControl() : base()
        {
            daldaTia.Utilities.FormUtils.InitializeComponent(Properties.Resources.Culture, () => InitializeComponent());

            // This requires the resource layout to define at least two row styles; otherwise
            // RemoveAt throws.
            this.tableLayoutPanelSecureSend.RowStyles.RemoveAt(1);
        }

        public int Count
        {
            get
            {
                return this.tableLayoutPanelSecureSend.Controls.Count;
            }
        }

        public void AddControl(Control control)
        {
            this.tableLayoutPanelSecureSend.Controls.Add(control);
            control.Dock = DockStyle.Top;
        }

        public void RemoveControl(string id)
        {
            // The key is matched against child Names. RemoveByKey removes the first match and does
            // nothing if none is found.
            this.tableLayoutPanelSecureSend.Controls.RemoveByKey(id);
        }

        public Control[] GetControlsWithID(string id)
        {
            // Passing false limits the search to direct children of the table.
            return this.tableLayoutPanelSecureSend.Controls.Find(id, false);
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if ((keyData == Keys.Down) ||(keyData == Keys.Up))
            {
                bool selected = this.SelectNextControl(this.ActiveControl, (keyData == Keys.Down),true,true, false);
                // After moving to another item, focus steps backward in tab order from the first
                // grandchild of the newly active item.
                if (selected && (this.ActiveControl.Controls.Count > 0) && this.ActiveControl.Controls[0].Controls.Count > 0 )
                {
                    this.SelectNextControl(this.ActiveControl.Controls[0].Controls[0], false, true , true, false);
                }
                // Up and Down are always consumed here, even when focus did not move.
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
