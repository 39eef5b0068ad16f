/*
 * Native callback that writes a script call's arguments to the trace listeners as one
 * space-separated line.
 */
using System;
using System.Diagnostics;

using ChakraHost.Hosting;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace ChakraHost.Bridge
{
    [ExcludeFromCodeCoverage]
    public sealed class Console
    {
        public static JavaScriptValue log(JavaScriptValue callee, [MarshalAs(UnmanagedType.U1)] bool isConstructCall, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] JavaScriptValue[] arguments, ushort argumentCount, IntPtr callbackData)
        {
            // Index 0 holds the this value, so output starts at 1; with no real arguments only an
            // empty line is written.
            for (ushort i = 1; i < argumentCount; ++i)
            {
                if (i > 1)
                {
                    Trace.Write(" ");
                }
                Trace.Write(arguments[i].ConvertToString().ToString());
            }
            Trace.WriteLine("");
            return JavaScriptValue.Undefined;
        }
    }
}
