using daldaTia.Utilities;
using Microsoft.Graph;
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace SolleNix.Extension.CoAuthor
{
    public partial class OutlookGraphConnectorCmd
    {
        /// <summary>
        /// The Graph (REST) id of the item of mailbox sMailboxID whose MAPI entry id (hex, as
        /// Outlook gives it) is sMAPIEntryID, through Graph's translateExchangeIds. Empty when not
        /// connected or when the id can't be translated (logged).
        /// </summary>
        private string GetFolderByEntryIdAsyncEx(string sMailboxID, string sMAPIEntryID)
        {
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod());
            string graphId = string.Empty;
            if (GraphClient == null)
            {
                return graphId;
            }

            try
            {
                byte[] entryId = new byte[sMAPIEntryID.Length / 2];
                for (int i = 0; i < entryId.Length; i++)
                {
                    entryId[i] = Convert.ToByte(sMAPIEntryID.Substring(i * 2, 2), 16);
                }
                // Graph's text form of a binary id: URL-safe Base64, its '=' padding as a count.
                string inputId = AddPadding(Convert.ToBase64String(entryId).Replace('+', '-').Replace('/', '_'));

                var results = Task.Run(() => GraphClient.Users[sMailboxID].TranslateExchangeIds(new[] { inputId }, ExchangeIdFormat.RestId, ExchangeIdFormat.EntryId).Request().PostAsync()).GetAwaiter().GetResult();
                ConvertIdResult result = results.FirstOrDefault();
                if (string.IsNullOrEmpty(result?.TargetId))
                {
                    IWorkLogger.Error($"{sMAPIEntryID} of {sMailboxID} not translated: {result?.ErrorDetails?.Message}");
                }
                else
                {
                    graphId = result.TargetId;
                }
            }
            catch (Exception ex)
            {
                IWorkLogger.Error(ex);
            }

            return graphId;
        }
    }
}
