/*
 * Bridges errors between the host and the script engine. One method takes the engine's pending
 * exception and returns its message as text. The other turns a .NET exception into a script Error
 * and sets it as pending.
 */
using ChakraHost.Hosting;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace ChakraHost.Bridge
{
    [ExcludeFromCodeCoverage]
    public class WJavaScriptException
    {
        public static string GetAndClearException()
        {
            JavaScriptValue execption;

            // Each native step returns an error code, and any failure returns a fixed description
            // instead of throwing, so callers always get a string.
            if (Native.JsGetAndClearException(out execption) != JavaScriptErrorCode.NoError)
                return "failed to get and clear exception";

            JavaScriptPropertyId messageId;
            if (Native.JsGetPropertyIdFromName("message", out messageId) != JavaScriptErrorCode.NoError)
                return "failed to get error message id";

            JavaScriptValue messageValue;
            if (Native.JsGetProperty(execption, messageId, out messageValue) != JavaScriptErrorCode.NoError)
                return "failed to get error message";

            IntPtr valueString;
            UIntPtr valueLength;
            if (Native.JsStringToPointer(messageValue, out valueString, out valueLength) != JavaScriptErrorCode.NoError)
                return "failed to convert error message";

            return Marshal.PtrToStringUni(valueString);
        }

        public static JavaScriptValue SetJsException(Exception ex)
        {
            var jsex = JavaScriptValue.CreateError(JavaScriptValue.FromString(ex.Message));
            Native.JsSetException(jsex);
            return jsex;
        }
    }
}
