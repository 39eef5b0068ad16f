using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using mibeRex;

namespace jalvoTra
{
    /// <summary>
    /// Extended Process implementation
    /// </summary>
    public interface IWProcess : IDisposable
    {
        /// <summary>
        /// Gets the module that was used to start this process.
        /// </summary>
        /// <value>The module that was used to start this process.</value>
        IWProcessModule MainModule
        { get; }

        int Id
        { get; }

        int SessionId
        { get; }

        /// <summary>
        /// Gets the window handle of the main window of the associated process.
        /// </summary>
        /// <value>The window handle of the main window of the associated process.</value>
        IntPtr MainWindowHandle
        { get; }

        /// <summary>
        /// Gets the caption of the main window of the associated process.
        /// </summary>
        /// <value>The caption of the main window of the associated process.</value>
        string MainWindowTitle
        { get; }

        /// <summary>
        /// Refreshes the information about the process by reloading the properties that have been cached.
        /// </summary>
        void Refresh();

        /// <summary>
        /// Gets the name of the associated process.
        /// </summary>
        string ProcessName
        { get; }

        void Kill();

        bool WaitForExit(int milliseconds);

        void WaitForExit();

        /// <summary>
        /// Gets the time that the associated process exited.
        /// </summary>
        DateTime ExitTime { get; }

        int ExitCode { get; }
    }

    public interface IWProcessModule
    {
        string FileName
        { get; }
    }

    /// <summary>
    /// Object exposes the underlying ProcessStartInfo for starting the process.
    /// </summary>
    public interface IWProcessStartInfo
    {
        string Arguments
        {
            get;
            set;
        }

        bool UseShellExecute
        {
            get;
            set;
        }

        string FileName
        {
            get;
            set;
        }

        string Verb
        {
            get;
            set;
        }

        ProcessStartInfo Object
        {
            get;
        }
    }
}
