using ChakraHost.Bridge;
using ChakraHost.Hosting;

namespace daldaTia.Work.Emulator
{
    /// <summary>
    /// The globals a script finds, as in a browser: console.log, setTimeout, and the host's
    /// log.debug/info/warn/error/fatal and messageBox.show(text, caption).
    /// </summary>
    public static class WScriptEnvironment
    {
        public static void Install()
        {
            JavaScriptValue global = JavaScriptValue.GlobalObject;

            JavaScriptValue console = JavaScriptValue.CreateObject();
            Define(console, "log", Console.log);
            global.SetProperty(JavaScriptPropertyId.FromString("console"), console, true);

            Define(global, "setTimeout", SetTimeout.SetTimeoutJavaScriptNativeFunction);

            JavaScriptValue log = JavaScriptValue.CreateObject();
            Define(log, "debug", WJavaScriptLog.Debug);
            Define(log, "info", WJavaScriptLog.Info);
            Define(log, "warn", WJavaScriptLog.Warn);
            Define(log, "error", WJavaScriptLog.Error);
            Define(log, "fatal", WJavaScriptLog.Fatal);
            global.SetProperty(JavaScriptPropertyId.FromString("log"), log, true);

            JavaScriptValue messageBox = JavaScriptValue.CreateObject();
            Define(messageBox, "show", WJavaScriptMessageBox.Show);
            global.SetProperty(JavaScriptPropertyId.FromString("messageBox"), messageBox, true);
        }

        private static void Define(JavaScriptValue obj, string name, JavaScriptNativeFunction function)
        {
            obj.SetProperty(JavaScriptPropertyId.FromString(name), JavaScriptValue.CreateFunction(function, System.IntPtr.Zero), true);
        }
    }
}
