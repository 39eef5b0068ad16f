/*
 * Hosts a vertical list of notification controls, newest first, and shows an empty-list
 * placeholder whenever the list has no children. Each Display* method takes a view whose object
 * must be a UserControl and gives it a numbered name. It sets the list padding on the first
 * insert, moves the control to the top through InsertOnTop, and then refreshes the placeholder.
 * Requests are checked directly as UserControl; results, sync check-ins and message boxes are
 * checked through their Object property.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using daldaTia.Utilities;
using daldaTia.Common.Properties;

namespace daldaTia.iwAgent
{
    public class UserControlStatusReport : LocalizableUserControlStatusReport
    {
        /// <summary>
        /// Only Load is wired here; the placeholder image is assigned when the control loads.
        /// </summary>
        public UserControlStatusReport()
        {
            RegisterEventHandlers();
        }

        private bool disposedValue;
        /// <summary>
        /// Holds no resources of its own, so Dispose only sets the flag and defers to the base.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
            base.Dispose(disposing);
        }

        private void RegisterEventHandlers()
        {
            Load += UserControl_Load;
        }

        private void UserControl_Load(object sender, EventArgs e)
        {
            SetImages();
        }

        private void SetImages()
        {
            pictureBoxEmptyList.Image = LoadedImages.GetImage(LoadedImages.EWorkImages.EmptyList);
        }

        /// <summary>
        /// The placeholder is visible exactly when panelNotificationList has no child controls.
        /// </summary>
        private void ShowOrHideEmptyListPanel()
        {
            if (panelNotificationList.Controls.Count > 0)
            {
                panelEmptyList.Visible = false;
                return;
            }
            panelEmptyList.Visible = true;
        }

        /// <summary>
        /// Controls.Clear removes the notification controls without disposing them.
        /// </summary>
        public void ClearNotifications()
        {
            panelNotificationList.Controls.Clear();
            ShowOrHideEmptyListPanel();
        }

        /// <summary>
        /// A null or empty array does nothing. Entries that are not Controls are skipped, and
        /// layout is suspended so that several removals reflow once.
        /// </summary>
        public void RemoveNotifications(object[] controls)
        {
            if (controls == null || !controls.Any())
            {
                return;
            }

            this.SuspendLayout();
            foreach (var o in controls)
            {
                if (o is Control c)
                {
                    panelNotificationList.Controls.Remove(c);
                }
            }
            ShowOrHideEmptyListPanel();
            this.ResumeLayout();
            return;
        }

        public void DisplayRequest(IViewUserControlRequest req)
        {
            if (!(req is UserControl d))
            {
                throw new ArgumentOutOfRangeException(nameof(req), "expect UserControl object");
            }

            // Names use the current count plus one, so after a removal a later control can get a
            // name already in use; for example, with two items, removing one and adding another
            // names it ...2 again.
            d.Name = $"UserControlRequestUx{panelNotificationList.Controls.Count + 1}";
            AdjustPanelPadding(panelNotificationList, d);
            InsertOnTop(d);
            ShowOrHideEmptyListPanel();
        }

        /// <summary>
        /// Runs only while the left padding is 0, so the first control added fixes the padding for
        /// the list. It centers that control in panelList and uses the same value on top. For
        /// example, a width of 400, a control width of 360 and a margin of 3 give (400-360)/2-3 =
        /// 17.
        /// </summary>
        private void AdjustPanelPadding(FlowLayoutPanel panel, UserControl c)
        {
            if (panel.Padding.Left > 0)
            {
                return;
            }

            int leftpad = (panelList.Width - c.Width) / 2 - c.Margin.Left;
            panel.Padding = new Padding(leftpad, leftpad, 0, 0);
        }

        public void DisplayResult(IViewUserControlResult res)
        {
            if (!(res.Object is UserControl d))
            {
                throw new ArgumentOutOfRangeException(nameof(res), "expect UserControl object");
            }

            d.Name = $"UserControlResultUx{panelNotificationList.Controls.Count + 1}";
            AdjustPanelPadding(panelNotificationList, d);
            InsertOnTop(d);
            ShowOrHideEmptyListPanel();
        }

        /// <summary>
        /// The same sync-check-in control can be displayed again. If it is already at child index
        /// 0, nothing happens. If it is elsewhere, it is removed and reinserted at the top, keeping
        /// its name and padding. If it is new, it is named and padded first.
        /// </summary>
        public void DisplaySyncCheckin(IViewUserControlSyncCheckin sync)
        {
            if (!(sync.Object is UserControl d))
            {
                throw new ArgumentOutOfRangeException(nameof(sync), "expect UserControl object");
            }

            if (panelNotificationList.Controls.Contains(d))
            {
                if (panelNotificationList.Controls.GetChildIndex(d) == 0)
                {
                    // * the user control is already at top position
                    return;
                }
                else
                {
                    // * the sync-check-in control is in the list but has been moved hence need a fresh display
                    panelNotificationList.Controls.Remove(d);
                }
            }
            else
            {
                d.Name = $"UserControlSyncCheckin{panelNotificationList.Controls.Count + 1}";
                AdjustPanelPadding(panelNotificationList, d);
            }

            InsertOnTop(d);
            ShowOrHideEmptyListPanel();
        }

        public void DisplayMessageBox(IViewUserControlMessageBox msgbox)
        {
            if (!(msgbox.Object is UserControl d))
            {
                throw new ArgumentOutOfRangeException(nameof(msgbox), "expect UserControl object");
            }

            d.Name = $"UserControlMessageBox{panelNotificationList.Controls.Count + 1}";
            AdjustPanelPadding(panelNotificationList, d);
            InsertOnTop(d);
            ShowOrHideEmptyListPanel();
        }

        /// <summary>
        /// A new child is appended last. So the current child and tab indexes are recorded, the new
        /// control is moved to index 0, and each earlier control is put back at its old index plus
        /// one. For example, A(0), B(1) plus C becomes C(0), A(1), B(2). FlowLayoutPanel lays out
        /// in child-index order, so C appears first.
        /// </summary>
        private void InsertOnTop(UserControl newCtrl)
        {
            this.SuspendLayout();

            if (panelNotificationList.Controls.Count == 0)
            {
                panelNotificationList.Controls.Add(newCtrl);
                this.ResumeLayout();
                return;
            }

            // * adding the newest notification into the existing list and in the last position in child index
            // * additional code to get the correct child index after a new control is added
            var previousCtrlIndex = new System.Collections.Generic.Dictionary<Control, int>();
            var previousCtrlTabIndex = new System.Collections.Generic.Dictionary<Control, int>();
            foreach (var ctrl in panelNotificationList.Controls)
            {
                previousCtrlIndex.Add(ctrl as Control, panelNotificationList.Controls.GetChildIndex(ctrl as Control));
                previousCtrlTabIndex.Add(ctrl as Control, (ctrl as Control).TabIndex);
            }

            panelNotificationList.Controls.Add(newCtrl);

            panelNotificationList.Controls.SetChildIndex(newCtrl, 0);
            newCtrl.TabIndex = 0;
            foreach (var cidx in previousCtrlIndex)
            {
                panelNotificationList.Controls.SetChildIndex(cidx.Key, cidx.Value + 1);
            }
            foreach (var cti in previousCtrlTabIndex)
            {
                cti.Key.TabIndex = cti.Value + 1;
            }
            this.ResumeLayout();
        }
    }
}
