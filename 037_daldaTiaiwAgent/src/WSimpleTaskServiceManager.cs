using System;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// Runs one-off background tasks: the auto login on agent startup, and the purge of a local file
    /// asked for over the simple task pipe. Each task runs on its own after its delay.
    /// </summary>
    public class WSimpleTaskServiceManager : WServiceManager
    {
        private WIPCServer Server { get; set; }

        public WSimpleTaskServiceManager()
        {
            Name = "simple task service manager";
            Server = new WIPCServer("daldaTia Work simple task service pipe");
            Server.ReceivedMessage += Server_ReceivedMessage;
        }

        protected void Server_ReceivedMessage(WIPCMessageBase message)
        {
            if (message is WIPCBackgroundPurgeRequest purge)
            {
                RunTask(WAgentBackgroundTaskFactory.CreatePurgeLocalFileTask(purge.FileName, purge.DelayInSeconds));
            }
            else
            {
                Log.Error($"received un-supported message: {message.TypeFullName}");
            }
        }

        protected virtual void RunTask(IWAgentBackgroundRunOnceTask task)
        {
            StaticMethods.Task_Run_Async(() =>
            {
                try
                {
                    if (task.DelayInSeconds > 0)
                    {
                        IWorkThread.Sleep(task.DelayInSeconds * 1000);
                    }
                    Log.Debug("run background task: " + task.Name);
                    task.Execute();
                }
                catch (Exception e)
                {
                    WProdCloudLog.PublishException(ExceptionType.Loose, e, task.Name);
                }
            });
        }

        public override bool Start()
        {
            Log.TraceEnter();
            if (!Running && Server.Start())
            {
                Running = true;
                RunTask(WAgentBackgroundTaskFactory.CreateAutoLoginOnStartupTask());
            }
            Log.TraceExit(Running.ToString());
            return Running;
        }

        public override bool Stop()
        {
            Log.TraceEnter();
            if (Running)
            {
                Running = !Server.Stop();
            }
            Log.TraceExit((!Running).ToString());
            return !Running;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Server != null)
            {
                Server.Dispose();
                Server = null;
            }
            base.Dispose(disposing);
        }
    }
}
