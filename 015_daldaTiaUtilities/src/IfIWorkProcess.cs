/*
 * Mirrors Process for inspecting a process, waiting on it and killing it, and returns its main
 * module as a wrapped object.
 */
using System;
using System.Diagnostics;

namespace daldaTia.Utilities
{
    public interface IfIWorkProcess
    {
        Process Object { get; }
        IfIWorkProcessModule MainModule { get; }
        int Id { get; }
        IntPtr MainWindowHandle { get; }
        string MainWindowTitle { get; }
        /// <summary>
        /// Process caches values such as MainWindowHandle and HasExited, and Refresh discards that
        /// cache.
        /// </summary>
        void Refresh();
        string ProcessName { get; }
        bool HasExited { get; }
        void Kill();
        IntPtr Handle { get; }
        int SessionId { get; }
        void WaitForExit();
        int HandleCount { get; }
        DateTime StartTime { get; }
        string TryGetProcessFileName();
    }
}
