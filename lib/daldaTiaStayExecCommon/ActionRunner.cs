using System;
using System.Threading.Tasks;

namespace daldaTiaStayExecCommon
{
    /// <summary>
    /// Runs work on its own thread, logging what it throws.
    /// </summary>
    public static class ActionRunner
    {
        public static Task Run_Async(Action action)
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Log.PublishException(ExceptionType.Error, e, "ActionRunner.Run_Async");
                }
            }, TaskCreationOptions.LongRunning);
        }
    }
}
