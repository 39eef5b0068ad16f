/*
 * Exposes a restart button's clicks through the ButtonRestartClicked event. The original sender
 * and arguments are passed on, so subscribers see the button itself. The load handler does
 * nothing, and disposal only records a flag before deferring to the base control.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace daldaTia.iwAgent
{
    [ExcludeFromCodeCoverage]
    public class UserControlRestartAfterUpdate : LocalizableUserControlRestartAfterUpdate
    {
        private bool disposedValue = false;        // To detect redundant calls

        /// <summary>
        /// constructor
        /// </summary>
        public UserControlRestartAfterUpdate()
        {
            RegisterEventHandlers();
        }

        public event EventHandler ButtonRestartClicked = null;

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
            buttonRestart.Click += ButtonRestart_Click;
        }

        private void ButtonRestart_Click(object sender, EventArgs e)
        {
            // The null-conditional call makes a click with no subscribers a no-op.
            ButtonRestartClicked?.Invoke(sender, e);
        }

        private void UserControl_Load(object sender, EventArgs e)
        {
        }
    }
}
