/*
 * Implements a setTimeout-style native callback that adds references to the callback and callee,
 * waits on a task delay, calls the callback, and then releases both references.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using ChakraHost.Hosting;
using System.Diagnostics.CodeAnalysis;

namespace ChakraHost.Bridge
{
    [ExcludeFromCodeCoverage]
    internal static class SetTimeout
    {
        public static JavaScriptValue SetTimeoutJavaScriptNativeFunction(JavaScriptValue callee, bool isConstructCall, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] JavaScriptValue[] arguments, ushort argumentCount, IntPtr callbackData)
        {
            var callbackValue = arguments[1];
            var timeoutValue = argumentCount > 2 ? arguments[2].ConvertToNumber().ToDouble() : 0;
            // A missing, zero or sub-millisecond timeout becomes 1; for example, 0 gives 1, and
            // 250.7 is truncated to 250 by the int cast below.
            var timeout = Math.Max(timeoutValue, 1);
            uint rc;
            Native.JsAddRef(callbackValue, out rc);
            Native.JsAddRef(callee, out rc);

            // This call is not awaited, so the callback returns true at once while the delay runs.
            ExecuteAsync((int)timeout, callbackValue, callee);
            return JavaScriptValue.True;
        }

        private static async Task ExecuteAsync(int delay, JavaScriptValue callbackValue, JavaScriptValue callee)
        {
            await Task.Delay(delay);
            callbackValue.CallFunction(callee);
            uint rc;
            Native.JsRelease(callbackValue, out rc);
            Native.JsRelease(callee, out rc);
        }
    }
}
