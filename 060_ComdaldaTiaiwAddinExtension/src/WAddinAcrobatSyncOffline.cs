/*
 * Runs the sync offline command inside a form built here, giving it an Acrobat application wrapper
 * and a fill-docked control to draw into. The form is sized from a window location in the context
 * items, or else from the screen's working area. It is closed early when the wrapper raises Open,
 * and it is created and disposed within each Execute.
 */
using System.Reflection;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using daldaTia.IWInterfaces;
using iwForms;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using static daldaTia.Utilities.Log;
using daldaTia.Common.Properties;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwAddinObjects;
using System.Drawing;

namespace Com.daldaTia.iwAddinExtension
{
    [Guid("44197D4B-AA6B-49FF-8CEF-DFE12290D569")]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinAcrobatSyncOffline")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [DefaultMember("Name")]
    public class WAddinAcrobatSyncOffline : WAddinBaseCommand
    {
        IfiwSyncOfflineForm form;
        public WAddinAcrobatSyncOffline()
        {
            Name = "Com.daldaTia.iwAddinExtension.WAddinAcrobatSyncOffline";
        }
        /// <summary>
        /// Settable factory for the inner command; the default creates WAddinSyncOffline.
        /// </summary>
        public static Func<IWAddinBaseInterface> CreateWAddinSyncOfflineInstance { get; set; } =
            ()=> { return new WAddinSyncOffline(); };

        public override long Execute()
        {
            Log.TraceEnter();

            UserControl ctrl = new UserControl();
            ctrl.Dock = System.Windows.Forms.DockStyle.Fill;

            // Any form left from an earlier run is disposed before a new one is created.
            form?.DisposeForm();

            form = iwForms.iwSyncOfflineForm.CreateInstance(ctrl);

            // Read as left, top, right, bottom: {100, 50, 900, 650} gives an 800 by 600 form at
            // 100, 50.
            int[] iPos = ContextItems.ObjectByName("daldaTia.Window.Location") as int[];

            form.Text = LocalizableResources.AppMode_Mobile;
            if (iPos == null)
            {
                // With no location, the client area is 3/5 of the working area wide and half as
                // high, for example 1152 by 520 on a 1920 by 1040 area.
                form.ClientSize = new System.Drawing.Size(System.Windows.Forms.SystemInformation.WorkingArea.Width * 3 / 5,
                System.Windows.Forms.SystemInformation.WorkingArea.Height / 2);
            }
            else
            {
                form.Size = new Size(iPos[2] - iPos[0], iPos[3] - iPos[1]);
                form.Location = new Point(iPos[0], iPos[1]);
            }

            // Create the Mobile advanced settings IWAddinBaseInterface and set its properties for execution
            IWAddinBaseInterface syncOffline = CreateWAddinSyncOfflineInstance();
            WAddinAcrobatApp acrobatApp = new WAddinAcrobatApp();
            acrobatApp.Open += new System.EventHandler(OnAppDocumentOpen);

            syncOffline.ApplicationName = this.ApplicationName;
            syncOffline.ApplicationObject = acrobatApp;
            syncOffline.ContextItems = this.ContextItems;
            // The inner command finds its host control under ParentControl.
            this.ContextItems.Add("ParentControl", ctrl);

            // The inner command runs before the form is shown; its result sets DialogResult to OK
            // for IWCMDRC_OK and to Cancel otherwise.
            form.DialogResult = (syncOffline.Execute() == IWConstants.IWCMDRC_OK ? System.Windows.Forms.DialogResult.OK : System.Windows.Forms.DialogResult.Cancel);

            form.ShowForm();
            // Unsubscribe the events
            acrobatApp.Open -= new System.EventHandler(OnAppDocumentOpen);

            // The Open handler is detached once ShowForm returns, then the form is disposed and
            // cleared so OnAppDocumentOpen ignores later events.
            form.DisposeForm();
            form = null;

            Log.TraceExit();
            return 0;
        }
        void OnAppDocumentOpen(object sender, EventArgs e)
        {
            // Closes the form when the wrapper reports a document open, unless the form is gone or
            // already disposed.
            if(this.form != null && !form.IsDisposed)
            {
                form.CloseForm();
            }
        }
    }   
}
