using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.iwCommands
{
    /// <summary>
    /// Connects on demand: to the server handed in (daldaTiaServer), else to the preferred server,
    /// through WBaseCommand.SnapConnect, and hands back the connected server.
    /// </summary>
    public class WSnapConnectCmd : WBaseCommand, IWRequestServer
    {
        public WSnapConnectCmd()
        {
            Name = "daldaTia.iwCommands.WSnapConnectCmd";
        }

        public IWDaldaTiaServer daldaTiaServer { get; set; }

        public override long Execute()
        {
            base.Execute();
            IWDaldaTiaServer server = daldaTiaServer ?? WServerMgr.Instance.PreferredServer;
            if (server == null)
            {
                CommandExecuteStatus = IWCommandExecuteStatus.iwNotConnected;
                return -1;
            }
            long ret = SnapConnect(ref server);
            if (ret == 1)
            {
                if (CommandExecuteStatus != IWCommandExecuteStatus.iwCanceled)
                    CommandExecuteStatus = IWCommandExecuteStatus.iwNotConnected;
                return 1;
            }
            daldaTiaServer = server;
            CommandExecuteStatus = ret == 0 && server != null && server.Connected ? IWCommandExecuteStatus.iwSucceeded : IWCommandExecuteStatus.iwFailed;
            Log.Debug("snap connect to " + server?.Url + ": " + CommandExecuteStatus);
            return CommandExecuteStatus == IWCommandExecuteStatus.iwSucceeded ? 0 : -1;
        }
    }
}
