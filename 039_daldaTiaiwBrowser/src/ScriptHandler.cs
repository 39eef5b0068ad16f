/*
 * Passes strings given to imSendMessage on to DragDropEvent subscribers. Logger sends Debug
 * through Fatal text to the application log at the matching level, and imCapabilities exposes the
 * drag-and-drop flags. It also holds the window handle and browser control given at construction.
 */
using daldaTia.Utilities;
using System;

namespace daldaTia.iwBrowser
{
    public class ScriptHandler
    {
        public event EventHandler DragDropEvent;
        public IntPtr ExplorerHandle { get; set; }
        private WDotNetBrowserControl m_oDotNetBrowser { get; set; }
        public ScriptingLogger Logger { get; private set; } = new ScriptingLogger();
        public Capabilities imCapabilities { get; private set; } = new Capabilities();

        public ScriptHandler(IntPtr hExplorerHandle, WDotNetBrowserControl oDotNetBrowser)
        {
            ExplorerHandle = hExplorerHandle;
            m_oDotNetBrowser = oDotNetBrowser;
        }

        public void imSendMessage(string sVal1)
        {
            try
            {
                if ((DragDropEvent != null))
                {
                    // The message string is passed as the event sender with null event arguments,
                    // so handlers read it from the sender parameter.
                    DragDropEvent(sVal1, null);
                }
            }
            catch (Exception ex)
            {
                // Exceptions thrown by handlers are logged as critical and not passed back to the
                // caller.
                Log.PublishException(ExceptionType.Critical, ex, "imSendMessage");
            }
        }

        public class ScriptingLogger
        {
            public void Debug(string value)
            {
                Log.Debug(value);
            }

            public void Info(string value)
            {
                Log.Info(value);
            }

            public void Warn(string value)
            {
                Log.Warn(value);
            }

            public void Error(string value)
            {
                Log.Error(value);
            }

            public void Fatal(string value)
            {
                Log.Fatal(value);
            }
        }
    }
}
