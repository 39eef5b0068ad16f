/*
 * Watches one named options file in two configuration folders, one under roaming application data
 * and one under local application data. It raises OnOptionsFileChanged when the file is changed,
 * created, deleted or renamed in either folder. Both FileSystemWatcher instances are set up the
 * same way and share one handler, which signals subscribers from a background task after a
 * one-second pause. Instances are obtained through the replaceable CreateInstance delegate, and
 * Dispose releases both watchers.
 */
using System;
using System.IO;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
namespace daldaTia.iwObjects
{
    public class WOptionsFileWatcher: IWOptionsFileWatcher, IDisposable
    {

        private readonly FileSystemWatcher m_oAppDataFileSystemWatcher = new FileSystemWatcher();
        private readonly FileSystemWatcher m_oLocalAppDataFileSystemWatcher = new FileSystemWatcher();
        /// <summary>
        /// Defaults to constructing a real watcher. Because callers obtain instances through this
        /// delegate, it can be swapped for another factory.
        /// </summary>
        public static Func<string, IWOptionsFileWatcher> CreateInstance {
            get;
            set;
        } = (filter) => { return new WOptionsFileWatcher(filter); };

        public WOptionsFileWatcher()
        {
            // The parameterless constructor watches the default options file name.
            InitializeFileWatchers("imWorkOptions.xml");
        }

        public WOptionsFileWatcher(string filter)
        {
            if (String.IsNullOrEmpty(filter))
            {
                // An empty filter is rejected as well, since FileSystemWatcher treats an empty
                // filter as matching every file.
                throw new ArgumentNullException("filter");
            }
            InitializeFileWatchers(filter);
        }

        void InitializeFileWatchers(string filter)
        {
            // Setting Path throws if the folder does not exist, which is why GetConfigDir creates
            // it first. Events start only once EnableRaisingEvents is set, after the handlers are
            // attached.
            m_oAppDataFileSystemWatcher.Path = GetConfigDir(false);
            m_oAppDataFileSystemWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName
                                               | NotifyFilters.LastWrite;
            m_oAppDataFileSystemWatcher.Filter = filter;
            m_oAppDataFileSystemWatcher.Changed += new FileSystemEventHandler(File_Changed);
            m_oAppDataFileSystemWatcher.Created += new FileSystemEventHandler(File_Changed);
            m_oAppDataFileSystemWatcher.Deleted += new FileSystemEventHandler(File_Changed);
            m_oAppDataFileSystemWatcher.Renamed += new RenamedEventHandler(File_Changed);
            m_oAppDataFileSystemWatcher.EnableRaisingEvents = true;

            m_oLocalAppDataFileSystemWatcher.Path = GetConfigDir(true);
            m_oLocalAppDataFileSystemWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName
                                               | NotifyFilters.LastWrite;
            m_oLocalAppDataFileSystemWatcher.Filter = filter;
            m_oLocalAppDataFileSystemWatcher.Changed += new FileSystemEventHandler(File_Changed);
            m_oLocalAppDataFileSystemWatcher.Created += new FileSystemEventHandler(File_Changed);
            m_oLocalAppDataFileSystemWatcher.Deleted += new FileSystemEventHandler(File_Changed);
            m_oLocalAppDataFileSystemWatcher.Renamed += new RenamedEventHandler(File_Changed);
            m_oLocalAppDataFileSystemWatcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Gets the application configuration directory .
        /// </summary>
        /// <param name="bLocalAppData">Gets the local app data directory if set to <c>true</c>.</param>
        /// <returns>Returns the application config directory.</returns>
        static string GetConfigDir(bool bLocalAppData)
        {
            // Yields a path with a trailing backslash, such as <AppData>\daldaTia\Work\Configs\.
            string sConfigDir = bLocalAppData ?
                Path.Combine(IWorkEnvironment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"daldaTia\",
                @"Work\",  @"Configs\") :
                Path.Combine(IWorkEnvironment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"daldaTia\",
                @"Work\",  @"Configs\");
            
                // A failure to create the folder is only logged, so setting a watcher's Path to
                // the missing folder will then throw from the constructor.
                EnsurePathExists(sConfigDir);
            

            return sConfigDir;
        }

        /// <summary>
        /// Ensures the path exists.
        /// </summary>
        /// <param name="sPath">The s path.</param>
        static void EnsurePathExists(string sPath)
        {
            if (!Directory.Exists(sPath))
            {
                try
                {
                    Directory.CreateDirectory(sPath);
                }
                catch (Exception oException)
                {
                    WProdCloudLog.PublishException(ExceptionType.Error,
                                      oException, oException.Message);
                }
            }
        }

        private void File_Changed(object sender, System.IO.FileSystemEventArgs e)
        {
            // Each raised event is handled separately, so one save that fires several events, or
            // that touches both folders, produces several notifications. The one-second wait runs
            // off the watcher thread, and the event is raised with a null sender.
            IWorkTask.Run_Async(() =>
            {
                IWorkThread.Sleep(1000);
                OnOptionsFileChanged?.Invoke(null, new EventArgs());
            });
        }

        public event EventHandler OnOptionsFileChanged;

        /// <summary>
        /// Guards against disposing the watchers more than once.
        /// </summary>
        private bool bDisposed;
        
        public virtual void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only the disposing path releases the watchers; a call with disposing false does
            // nothing.
            if (disposing && !bDisposed)
            {
                m_oAppDataFileSystemWatcher?.Dispose();
                m_oLocalAppDataFileSystemWatcher?.Dispose();
                bDisposed = true;
            }
        }
    } // class WOptionsFileWatcher
} // namespace daldaTia.iwObjects
