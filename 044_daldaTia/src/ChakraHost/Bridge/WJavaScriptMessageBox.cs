/*
 * Native callback that shows a Windows Forms message box from script, with the first argument as
 * the text and the second as the caption.
 */
using ChakraHost.Hosting;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ChakraHost.Bridge
{
    [ExcludeFromCodeCoverage]
    public class WJavaScriptMessageBox
    {
        public static JavaScriptValue Show(JavaScriptValue callee, [MarshalAs(UnmanagedType.U1)] bool isConstructCall, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] JavaScriptValue[] arguments, ushort argumentCount, IntPtr callbackData)
        {
            // Three counts the this value plus two arguments, and any other count sets a pending
            // script error.
            if (argumentCount != 3) return WJavaScriptException.SetJsException(new ArgumentOutOfRangeException("expect 2 arguments"));
            MessageBox.Show(arguments[1].ConvertToString().ToString(), arguments[2].ConvertToString().ToString());
            return JavaScriptValue.Undefined;
        }
    }
}
