using System;
using System.Windows.Forms;

namespace Com.daldaTia.iwAddinExtension
{
    public class CustomLabel : Label
    {
        #region Constructor
        public CustomLabel()
            : base()
        {
            // Selectable plus TabStop lets keyboard users tab onto the label so a screen reader
            // can read it; plain labels are skipped.
            SetStyle(ControlStyles.Selectable, true);
            TabStop = true;
        }
        #endregion

        #region Properties
        // if the label has shortcut key then lable can be set to
        // TabStop false. If no shortcut key them set the TabStop to true
        // so that KeyboardNavigation can work
        public bool AutoTabbing { get; set; }
        #endregion

        #region Events
        public event EventHandler TabbingOut;
        #endregion

        #region Methods
        // This method need to be called if the control needs to visible in reader mode
        public void DisableEnhancedAccessibility()
        {
            SetStyle(ControlStyles.Selectable, false);
            TabStop = false;
        }

        /// WndProc is overriden to listen to the WM_SETFOCUS message ( 0x0007 )
        /// When the control is a tab stop and AutoTabbing is set, the TabbingOut
        /// event is fired to the application
        protected override void WndProc(ref Message m)
        {
            // 0x0007 is WM_SETFOCUS; the event is raised before the base handler processes the
            // focus change.
            if (m.Msg == 0x0007 && TabStop && AutoTabbing)
            {
                TabbingOut?.Invoke(this,new EventArgs());
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// Notifies accessibility clients with child ID 0, meaning the label itself.
        /// </summary>
        public void AccessibilityNotifyClients(AccessibleEvents accEvent)
        {
            base.AccessibilityNotifyClients(accEvent, 0);
        }
        #endregion
    }
}
