using System;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.iwCommands
{
    /// <summary>
    /// Detects whether the local copy of a document ("daldaTia.SelectedWObject", its original in
    /// "daldaTia.OriginalDocument") conflicts with the document on the server: the server's
    /// document (ServerDocument, else fetched) is checked out by someone else, or has changed
    /// since the local copy was taken. Out: "daldaTia.ConflictResolution" (NoConflict, else
    /// DecideLater) and "daldaTia.ConflictReason"; an unreachable server gives status
    /// IWCommandStatus_ServerOffline and -1.
    /// </summary>
    public class WConflictResolutionCmd : WBaseCommand
    {
        public WConflictResolutionCmd()
        {
            Name = "daldaTia.iwCommands.WConflictResolutionCmd";
        }

        /// <summary>The server's current document; fetched by Execute when not handed in.</summary>
        public IWDocument ServerDocument { get; set; }

        public override long Execute()
        {
            base.Execute();
            ContextItems.RemoveByName("daldaTia.ConflictResolution");
            ContextItems.RemoveByName("daldaTia.ConflictReason");
            var local = (ContextItems.ObjectByName("daldaTia.OriginalDocument") ?? ContextItems.ObjectByName("daldaTia.SelectedWObject")) as IWDocument;
            if (local == null || local.IsVirtual)
            {
                Put(IEnumConflictResolution.NoConflict, string.Empty);
                CommandExecuteStatus = IWCommandExecuteStatus.iwSucceeded;
                return 0;
            }
            IWDaldaTiaServer server = WServerMgr.Instance.GetServerByID(local.ID) ?? local.Server;
            if (server == null || server.LastReachableStatus == IWServerReachableStatus.NotReachable)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.IWCommandStatus_ServerOffline;
                return -1;
            }
            try
            {
                IWDocument current = (ServerDocument != null && !ReferenceEquals(ServerDocument, local) ? ServerDocument : null)
                                     ?? server.RestAgency?.DocumentAgent.GetDocument(local, true, true);
                if (current == null)
                {
                    Put(IEnumConflictResolution.CannotDetect, "the document is not on the server");
                    CommandExecuteStatus = IWCommandExecuteStatus.iwSucceeded;
                    return 0;
                }
                ServerDocument = current;
                string reason = string.Empty;
                if (current.IsCheckedOut && !current.IsDocumentCheckedOutByMe)
                    reason = "checked out by " + current.in_use_by;
                else if (current.VersionNumber != local.VersionNumber && current.IsLatest != 0 && local.VersionNumber > 0 && current.VersionNumber > local.VersionNumber)
                    reason = "a newer version " + current.VersionNumber + " is on the server";
                else if (local.EditDate != DateTime.MinValue && current.EditDate > local.EditDate.AddSeconds(1))
                    reason = "changed on the server since " + local.EditDate;
                Put(reason.Length == 0 ? IEnumConflictResolution.NoConflict : IEnumConflictResolution.DecideLater, reason);
                CommandExecuteStatus = IWCommandExecuteStatus.iwSucceeded;
                return 0;
            }
            catch (Exception ex)
            {
                Log.PublishException(ExceptionType.cCouldNotExecuteCmd, ex, Name);
                CommandExecuteStatus = IWCommandExecuteStatus.iwFailed;
                return -1;
            }
        }

        private void Put(IEnumConflictResolution resolution, string reason)
        {
            ContextItems.Add("daldaTia.ConflictResolution", resolution);
            ContextItems.Add("daldaTia.ConflictReason", reason);
        }
    }
}
