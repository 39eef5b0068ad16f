/*
 * Tracks accumulated time per document from caller-supplied tick values, and raises CostTick when
 * the current thread removes a character or mouse-button-press message from its queue. Instance
 * creates one shared object and installs a WH_GETMESSAGE hook on the calling thread. The hook only
 * signals activity; callers feed tick values to UpdateCost, which adds the gaps between
 * consecutive calls for the same document. Dispose removes the hook and clears the shared
 * instance, so the next Instance call builds a fresh one.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace daldaTia.iwObjects {
    public class WCostRecovery : daldaTia.IWInterfaces.IWCostRecovery, IDisposable {

        private WCostRecovery() {
        }

        public event System.EventHandler CostTick;

        /// <summary>
        /// Documents never passed to UpdateCost, or already removed, report a cost of 0.
        /// </summary>
        public long GetCost(object document) {
            long cost = 0;
            if(_costBookKeeper.ContainsKey(document)) {
                cost = _costBookKeeper[document].Duration;
            }
            return cost;
        }

        public bool Remove(object document) {
            return _costBookKeeper.Remove(document);
        }

        /// <summary>
        /// The first call for a document only records its ticks, with zero cost. Later calls add
        /// the gap since the previous call when that gap is below Interval. With Interval 60000,
        /// calls with 1000 and then 5000 give 4000. A following call with 70000 adds nothing
        /// because the 65000 gap is too large, but it still becomes the new baseline.
        /// </summary>
        public long UpdateCost(object document, long ticks) {
            if(ticks < 0) {
                throw new System.ArgumentException("Negative value invalid", "ticks");
            }

            if(!_costBookKeeper.ContainsKey(document)) {
                CostInfo info = new CostInfo { Duration = 0, LastTicks = ticks };

                _costBookKeeper[document] = info;//add document with cost 0
            }
            else {
                CostInfo info = _costBookKeeper[document];
                // A stored value of 0 counts as no baseline, so a gap measured from it is not
                // added.
                if(info.LastTicks > 0 && ((ticks - info.LastTicks) < Interval)) {
                    //only accumulate cost if lastHookTicks is valid
                    info.Duration = info.Duration + (ticks - info.LastTicks);
                }
                info.LastTicks = ticks;

                _costBookKeeper[document] = info;
            }
            return _costBookKeeper[document].Duration;
        }

        protected virtual void Dispose(bool disposing) {
            if(!disposedValue) {
                if(disposing) {
                    _costBookKeeper.Clear();
                    _costBookKeeper = null;
                }
                if(_hHook != IntPtr.Zero) {
                    NativeMethods.UnhookWindowsHookEx(_hHook);
                    _hHook = IntPtr.Zero;
                }
                // Clearing the shared reference lets Instance create and hook a new object after
                // disposal.
                _instance = null;

                disposedValue = true;
            }
        }

        /// <summary>
        /// The finalizer still removes the native hook but leaves the dictionary alone.
        /// </summary>
        ~WCostRecovery() {
            Dispose(false);
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The hook is installed only when the shared object is first created, and it watches the
        /// thread that made this first call.
        /// </summary>
        public static WCostRecovery Instance() {
            if(_instance == null) {
                _instance = new WCostRecovery();

                // Keeping the delegate in a field holds it alive for as long as native code may
                // call it through the hook.
                _instance.HookProcedure = new NativeMethods.HookProc(_instance.GetMsgProc);

                _instance._hHook = NativeMethods.SetWindowsHookEx(NativeMethods.WH_GETMESSAGE,
                                    _instance.HookProcedure, IntPtr.Zero,
                                    NativeMethods.GetCurrentThreadId());
            }
            return _instance;
        }

        /// <summary>
        /// Longest gap, in the same units as the ticks passed to UpdateCost, that still counts
        /// toward cost.
        /// </summary>
        public int Interval {
            get; set;
        } = 60000;

        protected void OnCostTick(object sender, EventArgs args) {
            if(CostTick != null) {
                CostTick(this, new EventArgs());
            }
        }

        /// <summary>
        /// Every path ends by calling the next hook, so other hooks in the chain still see the
        /// message.
        /// </summary>
        private int GetMsgProc(int nCode, System.IntPtr wParam, System.IntPtr lParam) {
            //if code is less than zero, pass control to its original procedure 
            if(nCode < 0)
                return NativeMethods.CallNextHookEx(_hHook, nCode, wParam, lParam);

            // A wParam of 1 marks a message that is being removed from the queue, so each input
            // message is counted once rather than on every peek.
            if(wParam.ToInt32() == 1) {
                NativeMethods.MSG msgdata = (NativeMethods.MSG)System.Runtime.InteropServices.Marshal.PtrToStructure(lParam, typeof(NativeMethods.MSG));

                if(msgdata.message == NativeMethods.WM_CHAR || msgdata.message == NativeMethods.WM_LBUTTONDOWN || msgdata.message == NativeMethods.WM_RBUTTONDOWN) {
                    //take care!!!, might cause performance issue
                    OnCostTick(this, new EventArgs());
                }
            }
            //if code is not activated , pass control to the next procedure
            //in the chain of hooks procedures

            return NativeMethods.CallNextHookEx(_hHook, nCode, wParam, lParam);
        }

        #region Private fields

        private IntPtr _hHook = System.IntPtr.Zero;

        private class CostInfo {
            public long Duration {
                get; set;
            }

            public long LastTicks {
                get; set;
            }
        }

        private Dictionary<object, CostInfo> _costBookKeeper = new Dictionary<object, CostInfo>();

        // To detect redundant calls
        private bool disposedValue = false;
        #endregion

        NativeMethods.HookProc HookProcedure;

        private static WCostRecovery _instance;

        // Interop calls
        internal static class NativeMethods {
            public delegate int HookProc(int nCode, System.IntPtr wParam, IntPtr lParam);

            public const uint WM_CHAR = 258;
            public const uint WM_LBUTTONDOWN = 513;
            public const uint WM_RBUTTONDOWN = 516;

            //WH_GETMESSAGE monitors the messages posted to the message queue. 
            public const int WH_GETMESSAGE = 3;

            [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
            public static extern IntPtr SetWindowsHookEx(
                int idHook,
                HookProc lpfn,
                IntPtr hInstance,
                int threadId
            );

            [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
            public static extern bool UnhookWindowsHookEx(IntPtr idHook);

            [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
            public static extern int CallNextHookEx(IntPtr idHook, int nCode,
            IntPtr wParam, IntPtr lParam
            );

            [DllImport("kernel32")]
            public static extern int GetCurrentThreadId();

            [StructLayout(LayoutKind.Sequential)]
            public struct MSG {
                public IntPtr hwnd;
                public uint message;
                public IntPtr wParam;
                public IntPtr lParam;
                public uint time;
                public POINT pt;
            }
            [StructLayout(LayoutKind.Sequential)]
            public struct POINT {
                public int X;
                public int Y;
            }
        }
    }
}
