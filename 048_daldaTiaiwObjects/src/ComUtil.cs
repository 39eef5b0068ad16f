using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace daldaTia.Utilities
{
    /// <summary>
    /// Releases the runtime callable wrapper of a COM object handed by a host (Office, Acrobat) as
    /// soon as the caller is done with it; anything else, or null, is left alone. Checkpoints mark
    /// the host objects an event handler holds while it runs (in any order); popping one that was
    /// not pushed shows in the log.
    /// </summary>
    public static class ComUtil
    {
        [System.ThreadStatic]
        private static List<object> _checkpoints;

        public static void ComRelease(object o)
        {
            if (o != null && Marshal.IsComObject(o))
            {
                Marshal.ReleaseComObject(o);
            }
        }

        public static void PushCheckpoint(object o)
        {
            (_checkpoints ?? (_checkpoints = new List<object>())).Add(o);
        }

        public static void PopCheckpoint(object o)
        {
            if (_checkpoints == null || !_checkpoints.Remove(o))
            {
                Log.Warn("COM checkpoint popped without a push: " + o?.GetType().Name);
            }
        }
    }
}
