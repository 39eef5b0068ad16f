/*
 * Implements a COM-visible add-in command that shows the updates-information pane inside a host
 * control. Execute raises the pre-execute event and takes the UserControl stored in ContextItems
 * under "ParentControl". It then reuses an IWUpdatesInfoControl already among that control's
 * children, or creates, docks and adds a new one. It returns 0 on success and -1 when no host
 * control is found or an exception occurs.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using daldaTia.iwObjects;
using daldaTia.IWInterfaces;
using Com.daldaTia.iwAddinObjects;
using daldaTia.Utilities;

namespace Com.daldaTia.iwAddinExtension
{
    [Guid("90AC3A48-C4B1-40F0-A680-B5E14F554038")]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinUpdatesInfo")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [DefaultMember("Name")]
    public class WAddinUpdatesInfo : WAddinBaseCommand
    {
        #region Constructor

        public WAddinUpdatesInfo()
        {
            Name = "Com.daldaTia.iwAddinExtension.WAddinUpdatesInfo";
        }

        #endregion

        #region IWCommand Implementation
        /// <summary>
        /// Returns the current button enabled state
        /// </summary>
        public override bool Enabled => true; // keep default true

        /// <summary>
        /// Returns the current button visibility state
        /// </summary>
        public override bool Visible => true; // keep default true

        public override long Execute()
        {
            Log.TraceEnter();

            long ret = 0;

            try
            {
                object data = null;
                IWEnumCallbackStatusType status = IWEnumCallbackStatusType.IWCallbackStatusContinue;
                Fire_PreExecute(ref data, ref status);

                // get UpdatesInfo pane
                UserControl parent = null;
                // A missing entry and an object that is not a UserControl both leave parent null,
                // which cancels the command with -1.
                object obj = ContextItems.ObjectByName("ParentControl");
                if (obj != null)
                {
                    parent = obj as UserControl;
                }

                if (parent == null)
                {
                    CommandExecuteStatus = IWCommandExecuteStatus.IW_STATUS_COMMAND_EXECUTE_CANCEL;
                    Log.Debug($@"missing content : {(ContextItems == null ? "context item is null" : "host control object has not been set")}");
                    Log.TraceExit();
                    return -1;
                }

                // A second Execute on the same host finds the pane added by the first instead of
                // adding another.
                GetOrCreateUpdatesInfoPane(parent);
            }
            catch (Exception ex)
            {
                // Exceptions, including any thrown by PreExecute handlers or by pane creation, are
                // published and turn the result into -1 without changing CommandExecuteStatus.
                WProdCloudLog.PublishException(ExceptionType.LEGACY, ex);
                ret = -1;
            }

            Log.TraceExit($@"return: {ret}");
            return ret;
        }

        #endregion

        #region private method

        //
        // get or create instance of IWUpdatesInfoControl
        //
        private static IWUpdatesInfoControl GetOrCreateUpdatesInfoPane(UserControl host)
        {
            IWUpdatesInfoControl updatesInfoControlInstance = null;

            // try to find instance of IWUpdatesInfoControl among the child controls
            foreach (Control moreControl in host.Controls)
            {
                // Only direct children are searched, and the first one that implements the
                // interface is used.
                updatesInfoControlInstance = moreControl as IWUpdatesInfoControl;
                if (updatesInfoControlInstance != null)
                {
                    break;
                }
            }

            if (updatesInfoControlInstance == null)
            {
                // Layout is suspended while the new pane is docked, named and added, then resumed
                // and forced so the pane fills the host at once.
                host.SuspendLayout();

                updatesInfoControlInstance = WUpdatesInfoControl.CreateInstance();
                (updatesInfoControlInstance as UserControl).Dock = DockStyle.Fill;
                (updatesInfoControlInstance as UserControl).Name = @"wUpdatesInfoControl1";
                host.Controls.Add(updatesInfoControlInstance.AsControl());

                host.ResumeLayout();
                host.PerformLayout();
            }

            return updatesInfoControlInstance;
        }
        #endregion
    }
}
