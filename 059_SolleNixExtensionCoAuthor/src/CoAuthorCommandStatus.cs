// The command status values the hosting client reads from a command's Status: 0 enabled, 1
// disabled (CoAuthorCommandImpl starts every command at 1).
namespace SolleNix.Extension.CoAuthor
{
    public enum IWORK_COMMAND_STATUS
    {
        IWORK_COMMAND_STATUS_ENABLED = 0,
        IWORK_COMMAND_STATUS_DISABLED = 1
    }

    /// <summary>The same values as the host names them: supported but not enabled is disabled.</summary>
    public enum CMDSTATUS
    {
        CMDSTATUS_ENABLED = IWORK_COMMAND_STATUS.IWORK_COMMAND_STATUS_ENABLED,
        CMDSTATUS_SUPPORTED = IWORK_COMMAND_STATUS.IWORK_COMMAND_STATUS_DISABLED
    }

    /// <summary>The same values for the managed commands, which keep Status as an int.</summary>
    public static class IWORK_MGDCMD_STATUS
    {
        public const int IWORK_MGDCMD_STATUS_ENABLED = (int)IWORK_COMMAND_STATUS.IWORK_COMMAND_STATUS_ENABLED;
        public const int IWORK_MGDCMD_STATUS_DISABLED = (int)IWORK_COMMAND_STATUS.IWORK_COMMAND_STATUS_DISABLED;
    }

    /// <summary>The same values under the names the new OneNote commands use.</summary>
    public static class WorkCommandStatus
    {
        public const int Enabled = IWORK_MGDCMD_STATUS.IWORK_MGDCMD_STATUS_ENABLED;
        public const int Disabled = IWORK_MGDCMD_STATUS.IWORK_MGDCMD_STATUS_DISABLED;
    }
}
