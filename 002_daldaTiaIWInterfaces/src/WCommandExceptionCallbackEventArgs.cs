using System;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// Command exception callback event information.
    /// </summary>
    public class WCommandExceptionCallbackEventArgs : EventArgs
    {
        /// <summary>
        /// Command exception callback event information.
        /// </summary>
        public WCommandExceptionCallbackEventArgs()
        {
        }

        /// <summary>
        /// Constructor of the <see cref="WCommandExceptionCallbackEventArgs"/> class
        /// </summary>
        /// <param name="command">Command</param>
        /// <param name="e">Exception thrown</param>
        /// <param name="objUI">User Interface</param>
        /// <param name="CallbackStatus">Callback status</param>
        public WCommandExceptionCallbackEventArgs(IWCommand command, Exception e, Object objUI, IWEnumCallbackStatusType CallbackStatus)
        {
            // Error may be null when built this way; handlers should not assume an exception is
            // present.
            WCommand = command;
            UI = objUI;
            CommandCallbackStatus = CallbackStatus;
            Error = e;
        }

        #region Public Properties

        /// <summary>
        /// Command
        /// </summary>
        public IWCommand WCommand { get; set; }

        /// <summary>
        /// Callback status
        /// </summary>
        public IWEnumCallbackStatusType CommandCallbackStatus { get; set; }

        /// <summary>
        /// user interface obj
        /// </summary>
        public Object UI { get; set; }

        /// <summary>
        /// The exception thrown.
        /// </summary>
        public Exception Error { get; set; }
        #endregion
    }
}
