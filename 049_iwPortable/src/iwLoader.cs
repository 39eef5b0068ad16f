using System.Collections.Generic;

namespace iwPortable
{
    /// <summary>
    /// Base of the cache loaders: the file extensions a scan skips, and a stop flag that a scan
    /// checks between folders and between files, set from another thread by RequestStop.
    /// </summary>
    public abstract class iwLoader
    {
        // Temporary files, and the profile, comment and context files kept beside a document when
        // its side streams cannot be written.
        protected static readonly HashSet<string> excludedExtensions = new HashSet<string> { ".tmp", ".prf", ".mhc", ".ctx" };
        private volatile bool _stopRequested;

        public bool StopRequested
        {
            get { return _stopRequested; }
        }

        public void RequestStop()
        {
            _stopRequested = true;
        }
    }
}
