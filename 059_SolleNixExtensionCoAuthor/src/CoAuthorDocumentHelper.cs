// Helpers the co-authoring commands import with "using static": the command status values as the
// history command names them (this part's Status: 0 enabled, 1 disabled).
namespace SolleNix.Extension.CoAuthor
{
    public static class CoAuthorDocumentHelper
    {
        public enum Commandstatus
        {
            Available = IWORK_COMMAND_STATUS.IWORK_COMMAND_STATUS_ENABLED,
            InvisibleOrDisabled = IWORK_COMMAND_STATUS.IWORK_COMMAND_STATUS_DISABLED
        }
    }
}
