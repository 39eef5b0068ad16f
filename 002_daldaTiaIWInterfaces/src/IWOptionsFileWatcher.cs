using System;

namespace daldaTia.IWInterfaces
{
    // Raise an event when global options file is updated.
    public interface IWOptionsFileWatcher
    {
        /// <summary>
        /// Raised when the global options file changes, so options read earlier may be out of date.
        /// </summary>
        event EventHandler OnOptionsFileChanged;
    }
}
