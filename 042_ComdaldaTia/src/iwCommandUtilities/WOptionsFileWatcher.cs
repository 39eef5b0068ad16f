namespace Com.daldaTia.iwCommandUtilities
{
    using System;
    using System.IO;

    using global::daldaTia.IWInterfaces;
    using global::daldaTia.Utilities;

    /// <summary>
    /// This class watches changes made to IWork options file.
    /// </summary>
    public class WOptionsFileWatcher : IDisposable
    {
        #region Delegates

        /// <summary>
        /// Delegate function to be called when IWork Options file is changed.
        /// </summary>
        /// <param name="source">The source from which the event is raised.</param>
        /// <param name="e">Arguments for the event.</param>
        public delegate void OptionsFileChangedHandler(object source, EventArgs e);

        #endregion

        #region Events.

        /// <summary>
        /// Occurs when IWork Options file has changed.
        /// </summary>
        public event OptionsFileChangedHandler OnOptionsFileChanged;

        #endregion

        /// <summary>
        /// One watcher is needed per profile folder because a FileSystemWatcher watches only one
        /// directory; the options file may live under the roaming or the local profile.
        /// </summary>
        private readonly FileSystemWatcher m_oAppDataFileSystemWatcher = new FileSystemWatcher();
        private readonly FileSystemWatcher m_oLocalAppDataFileSystemWatcher = new FileSystemWatcher();
        private bool bDisposed;

        /// <summary>
        /// Initializes a new instance of the WOptionsFileWatcher class.
        /// </summary>
        public WOptionsFileWatcher()
        {
            // The watchers start raising events from inside the constructor, so a change can
            // happen before any handler is subscribed; such a change then goes unreported.
            this.InitializeFileWatchers();
        }

        /// <summary>
        /// Initialize the file watchers to watch 'Roaming' and 'Local' user config folder location.
        /// </summary>
        private void InitializeFileWatchers()
        {
            // Watch for changes in the daldaTia user configs folder for roaming profile
            this.m_oAppDataFileSystemWatcher.Path = GetConfigDir(bLocalAppData: false);

            // Watch for changes in LastWrite times and renaming, changes and deletion of file.
            this.m_oAppDataFileSystemWatcher.NotifyFilter = NotifyFilters.FileName
                                                            | NotifyFilters.DirectoryName
                                                            | NotifyFilters.LastWrite;

            // With Filter set to the options file name, the DirectoryName flag only matters for an
            // entry with that same name.
            this.m_oAppDataFileSystemWatcher.Filter = "imWorkOptions.xml";

            this.m_oAppDataFileSystemWatcher.Changed += this.File_Changed;
            this.m_oAppDataFileSystemWatcher.Created += this.File_Changed;
            this.m_oAppDataFileSystemWatcher.Deleted += this.File_Changed;
            // Renamed uses RenamedEventArgs, which derives from FileSystemEventArgs, so one
            // handler serves all four events.
            this.m_oAppDataFileSystemWatcher.Renamed += this.File_Changed;

            // Path must already exist when raising is enabled, otherwise FileSystemWatcher throws;
            // GetConfigDir tries to create it first.
            this.m_oAppDataFileSystemWatcher.EnableRaisingEvents = true;

            // Watch for changes in the daldaTia user configs folder for local profile
            this.m_oLocalAppDataFileSystemWatcher.Path = GetConfigDir(bLocalAppData: true);

            // Watch for changes in LastWrite times and renaming, changes and deletion of file.
            this.m_oLocalAppDataFileSystemWatcher.NotifyFilter = NotifyFilters.FileName
                                                                 | NotifyFilters.DirectoryName
                                                                 | NotifyFilters.LastWrite;

            this.m_oLocalAppDataFileSystemWatcher.Filter = "imWorkOptions.xml";

            this.m_oLocalAppDataFileSystemWatcher.Changed += this.File_Changed;
            this.m_oLocalAppDataFileSystemWatcher.Created += this.File_Changed;
            this.m_oLocalAppDataFileSystemWatcher.Deleted += this.File_Changed;
            this.m_oLocalAppDataFileSystemWatcher.Renamed += this.File_Changed;

            this.m_oLocalAppDataFileSystemWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Get the config directory location, depending on roaming or local profile.
        /// </summary>
        /// <param name="bLocalAppData">set to true if its local profile</param>
        /// <returns>The config directory path.</returns>
        private static string GetConfigDir(bool bLocalAppData)
        {
            // Both roots share the same relative path; the trailing separators leave the result
            // ending in a backslash, e.g. "...\\daldaTia\\Work\\Configs\\".
            string directory = bLocalAppData
                                   ? Path.Combine(IWorkEnvironment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "daldaTia\\", "Work\\", "Configs\\")
                                   : Path.Combine(IWorkEnvironment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "daldaTia\\", "Work\\", "Configs\\");
            EnsurePathExists(directory);
            return directory;
        }

        /// <summary>
        /// This function ensures if the path exists. If not, it creates the directory
        /// </summary>
        /// <param name="sPath">Path to the directory</param>
        private static void EnsurePathExists(string sPath)
        {
            if (!Directory.Exists(sPath))
            {
                try
                {
                    // A failure here is only logged, so the caller still receives the path and the
                    // watcher setup may throw later if the folder is missing.
                    Directory.CreateDirectory(sPath);
                }
                catch (Exception ex)
                {
                    Log.PublishException(ExceptionType.ERROR_DESKTOP_INTEGRATION, ex, ex.Message);
                }
            }
        }

        /// <summary>
        /// This function is called when there's a change in the options file.
        /// Raises an event declared for consumers.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Arguments for the Event.</param>
        private void File_Changed(object sender, FileSystemEventArgs e)
        {
            // The sender is passed as null and the file event details are dropped; subscribers
            // only learn that one of the two files changed, and one save may raise several events.
            this.OnOptionsFileChanged?.Invoke(null, new EventArgs());
        }

        #region IDisposable methods

        /// <summary>
        /// This function performs tasks like releasing memory specific to the instance.
        /// </summary>
        public virtual void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Function which gets called to Dispose the COM object and release other resources held by it.
        /// </summary>
        /// <param name="disposing">
        /// True when called from Dispose.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls harmless; no finalizer is declared, so the
            // false path does nothing.
            if (disposing && !this.bDisposed)
            {
                this.m_oAppDataFileSystemWatcher?.Dispose();

                this.m_oLocalAppDataFileSystemWatcher?.Dispose();

                this.bDisposed = true;
            }
        }

        #endregion
    }
}
