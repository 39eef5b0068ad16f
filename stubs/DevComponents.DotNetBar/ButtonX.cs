// Stand-in for DevComponents DotNetBar's ButtonX: a WinForms Button that can carry sub items and
// show them in a drop-down menu, opened by a click anywhere (AutoExpandOnClick) or, for a split
// button, by a click on its right SubItemsExpandWidth pixels; other clicks raise Click.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class ButtonX : Button
    {
        private int lastMouseDownX = -1;

        public ButtonX()
        {
            SubItems = new SubItemsCollection();
        }

        public SubItemsCollection SubItems { get; }

        public bool AutoExpandOnClick { get; set; }

        public bool SplitButton { get; set; }

        public int SubItemsExpandWidth { get; set; }

        public eButtonColor ColorTable { get; set; }

        public eHotTrackingStyle HotTrackingStyle { get; set; }

        public eDotNetBarStyle Style { get; set; }

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            lastMouseDownX = mevent.X;
            base.OnMouseDown(mevent);
        }

        protected override void OnClick(EventArgs e)
        {
            bool onExpandPart = SplitButton && lastMouseDownX >= Width - SubItemsExpandWidth;
            lastMouseDownX = -1;
            if (SubItems.Count > 0 && (AutoExpandOnClick || onExpandPart))
            {
                ShowSubItems();
            }
            else
            {
                base.OnClick(e);
            }
        }

        /// <summary>Shows the sub items below the button; picking one raises its Click.</summary>
        private void ShowSubItems()
        {
            var menu = new ContextMenuStrip();
            foreach (BaseItem item in SubItems)
            {
                if (item.BeginGroup && menu.Items.Count > 0)
                {
                    menu.Items.Add(new ToolStripSeparator());
                }
                BaseItem picked = item;
                var menuItem = new ToolStripMenuItem(item.Text);
                menuItem.Name = item.Name;
                menuItem.Checked = (item as ButtonItem)?.Checked ?? false;
                menuItem.Click += (sender, args) => picked.RaiseClick();
                menu.Items.Add(menuItem);
            }
            menu.Closed += (sender, args) => BeginInvoke(new MethodInvoker(menu.Dispose));
            menu.Show(this, new Point(0, Height));
        }
    }
}
