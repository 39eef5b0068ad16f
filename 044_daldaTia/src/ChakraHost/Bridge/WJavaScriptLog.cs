/*
 * Exposes five native callbacks that forward one script string to the matching level of the host's
 * Log utility. Each callback checks the argument count, converts its single argument to a string
 * and logs it. A wrong count instead sets a pending script error built from an
 * ArgumentOutOfRangeException and returns that error value, so the script sees a thrown exception.
 */
using ChakraHost.Hosting;
using daldaTia.Utilities;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace ChakraHost.Bridge
{
    [ExcludeFromCodeCoverage]
    public class WJavaScriptLog
    {
        /// <summary>
        /// The signature matches the engine's native function shape, and arguments is marshalled as
        /// an array whose length is argumentCount.
        /// </summary>
        public static JavaScriptValue Debug(JavaScriptValue callee, [MarshalAs(UnmanagedType.U1)] bool isConstructCall, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] JavaScriptValue[] arguments, ushort argumentCount, IntPtr callbackData)
        {
            // The count includes the this value at index 0, so 2 means exactly one script
            // argument, and any other count, higher or lower, takes the error path.
            if (argumentCount != 2) return WJavaScriptException.SetJsException(new ArgumentOutOfRangeException("too many arguments"));
            // Debug also passes 0 as a second argument to Log.Debug, which the other levels do not
            // take.
            Log.Debug(arguments[1].ConvertToString().ToString(), 0);
            return JavaScriptValue.Undefined;
        }

        public static JavaScriptValue Info(JavaScriptValue callee, [MarshalAs(UnmanagedType.U1)] bool isConstructCall, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] JavaScriptValue[] arguments, ushort argumentCount, IntPtr callbackData)
        {
            if (argumentCount != 2) return WJavaScriptException.SetJsException(new ArgumentOutOfRangeException("too many arguments"));
            Log.Info(arguments[1].ConvertToString().ToString());
            return JavaScriptValue.Undefined;
        }

        public static JavaScriptValue Error(JavaScriptValue callee, [MarshalAs(UnmanagedType.U1)] bool isConstructCall, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] JavaScriptValue[] arguments, ushort argumentCount, IntPtr callbackData)
        {
            if (argumentCount != 2) return WJavaScriptException.SetJsException(new ArgumentOutOfRangeException("too many arguments"));
            Log.Error(arguments[1].ConvertToString().ToString());
            return JavaScriptValue.Undefined;
        }

        public static JavaScriptValue Warn(JavaScriptValue callee, [MarshalAs(UnmanagedType.U1)] bool isConstructCall, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] JavaScriptValue[] arguments, ushort argumentCount, IntPtr callbackData)
        {
            if (argumentCount != 2) return WJavaScriptException.SetJsException(new ArgumentOutOfRangeException("too many arguments"));
            Log.Warn(arguments[1].ConvertToString().ToString());
            return JavaScriptValue.Undefined;
        }

        public static JavaScriptValue Fatal(JavaScriptValue callee, [MarshalAs(UnmanagedType.U1)] bool isConstructCall, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] JavaScriptValue[] arguments, ushort argumentCount, IntPtr callbackData)
        {
            if (argumentCount != 2) return WJavaScriptException.SetJsException(new ArgumentOutOfRangeException("too many arguments"));
            Log.Fatal(arguments[1].ConvertToString().ToString());
            return JavaScriptValue.Undefined;
        }
    }
}
