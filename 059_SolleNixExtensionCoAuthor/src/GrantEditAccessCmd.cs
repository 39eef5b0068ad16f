/*
 * Holds two COM-visible commands that grant edit or view access. They differ only in the flag each
 * passes to the inherited Execute(bool): false for edit and true for view. The COM entry point
 * stores the context, calls Update to compute the status, and runs the parameterless Execute only
 * when that status is enabled. Each constructor initializes the locale before setting the command
 * name.
 */
using daldaTia.Utilities;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SolleNix.Extension.CoAuthor
{
	[ComVisible(true)]
	[Guid("BA094658-4ADC-4932-ADA7-7C25A02CAF79")]
	[ProgId("CalleRel.GrantEditAccessCmd")]
	[ClassInterface(ClassInterfaceType.None)]
	public class GrantEditAccessCmd : GrantAccessCmdImpl, IfCoAuthorGrantEditAccessCmd
	{

		public GrantEditAccessCmd() : base()
		{
			ResourceInitializer.InitializeLocale();

			Name = "CalleRel.GrantEditAccessCmd";
		}


		public override void Execute()
		{

			IWorkLogger.CallEnter(System.Reflection.MethodBase.GetCurrentMethod());

			// A false read-only flag requests edit access.
			Execute(bReadOnly: false);

			IWorkLogger.CallReturn();
		}


		public void Execute(IfIWorkContextItems ctx, IfWorkOptions options)
		{
			IWorkLogger.CallEnter(System.Reflection.MethodBase.GetCurrentMethod());

			IWorkConfigure.TurnOffClassic(options);

			WContext = ctx;

			// The context is assigned before Update, so the status reflects the current selection.
			Update();  // must call this to check status by IW

			IWorkLogger.Debug("updated command status: {0}", Status);

			// Any other status skips the work, and only the enter and return calls are logged.
			if (Status == IWORK_MGDCMD_STATUS.IWORK_MGDCMD_STATUS_ENABLED)
				Execute();

			IWorkLogger.CallReturn();
		}


	}


    [ComVisible(true)]
    [Guid("3FD1C865-C6DC-46B1-ACA8-C7882692397F")]
    [ProgId("CalleRel.GrantViewAccessCmd")]
    [ClassInterface(ClassInterfaceType.None)]
    public class GrantViewAccessCmd : GrantAccessCmdImpl, IfCoAuthorGrantViewAccessCmd
    {

        public GrantViewAccessCmd() : base()
        {
			ResourceInitializer.InitializeLocale();

			Name = "CalleRel.GrantViewAccessCmd";
		}

        public override void Execute()
        {
            IWorkLogger.CallEnter(System.Reflection.MethodBase.GetCurrentMethod());
            // A true flag requests view-only access.
            Execute(true);
            IWorkLogger.CallReturn();
        }


        public void Execute(IfIWorkContextItems ctx, IfWorkOptions options)
        {
            IWorkLogger.CallEnter(System.Reflection.MethodBase.GetCurrentMethod());

            IWorkConfigure.TurnOffClassic(options);

            WContext = ctx;

            // Same order as the edit command: the context is set first, then the status is
            // computed.
            Update();  // must call this to check status by IW

            IWorkLogger.Debug("updated command status: {0}", Status);

            if (Status == IWORK_MGDCMD_STATUS.IWORK_MGDCMD_STATUS_ENABLED)
                Execute();

            IWorkLogger.CallReturn();
        }


    }

}
