namespace daldaTia.Work.Tools
{
    /// <summary>
    /// The common base class from which all Notify Plug-ins derive.
    /// </summary>
    public abstract class PlugInBase
    {
        #region Public methods
        /// <summary>
        /// Called by the host client when the Plug-In is loaded,
        /// or when the host client detects that its configuration has been updated.
        /// Throwing an exception from this method will force the host client to unload it.
        /// </summary>
        /// <param name="host">The interface through which to request services of the host client.</param>
        /// <returns>Returns true if initialization succeeds, returns false to be unloaded.</returns>
        public abstract bool Initialize(IPlugInHost host);

        #endregion // Public methods

        #region Public properties

        /// <summary>
        /// The id of this PlugIn. This is logged with the 
        /// audit trail.
        /// </summary>
        public string PlugInId
        {
            // Only the class and its subclasses can assign the id, so a derived add-in sets it
            // itself, typically during Initialize.
            get;
            protected set;
        }

        /// <summary>
        /// An interface to write a log to the agnostic logging 
        /// facility guaranteed to be working.
        /// </summary>
        public IPlugInHostLog WLog
        {
            // The setter is public, so the host or any other caller can replace the log after
            // construction.
            get;
            set;
        }

        #endregion // Public properties

        #region Protected members

        /// <summary>
        /// Reference to the Host interface for this plugin.
        /// </summary>
        protected IPlugInHost PlugInHost
        {
            // Nothing here assigns this; a derived class has to store the host passed to
            // Initialize if it needs it later.
            get;
            set;
        }

        #endregion // Protected Members
    }
}
