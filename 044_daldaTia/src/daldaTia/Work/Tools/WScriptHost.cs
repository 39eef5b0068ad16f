using System;
using System.Linq;
using System.Reflection;
using ChakraHost.Bridge;
using ChakraHost.Hosting;
using Com.daldaTia.IWAddinInterfaces;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using daldaTia.Work.Emulator;
using daldaTia.Work.Model;
using daldaTia.Work.Utilities;

namespace daldaTia.Work.Tools
{
    /// <summary>
    /// Base of the hosts' script extensions: on an add-in event a host runs the scripts of its
    /// category, calling in each the global function named after the entry point with the values
    /// the host hands over in PreScriptRun. A failing script is logged; the next one still runs.
    /// </summary>
    public abstract class WScriptHost : IWScriptHost
    {
        /// <summary>The run in progress; null outside ReadAndExecute.</summary>
        protected WScriptContext CurrentContext { get; private set; }

        public abstract void ListenTo(IWAddinCommandEventsExtension iwExt);

        public abstract void ListenTo(IWCommand iwCommand);

        protected abstract void PreScriptRun(EventArgs e, IWJavaScriptParameters jsParams);

        protected abstract void PostScriptRun();

        protected void ReadAndExecute(string category, string entryPoint, EventArgs e)
        {
            foreach (string script in WScriptRepository.ReadScripts(category))
            {
                try
                {
                    using (CurrentContext = new WScriptContext())
                    {
                        WScriptEnvironment.Install();
                        CurrentContext.Context.RunScript(script);

                        JavaScriptValue function = JavaScriptValue.GlobalObject.GetProperty(JavaScriptPropertyId.FromString(entryPoint));
                        if (!function.IsFunction)
                        {
                            continue;
                        }

                        var jsParams = new WJavaScriptParameters();
                        PreScriptRun(e, jsParams);
                        function.CallFunction(new[] { JavaScriptValue.Undefined }.Concat(jsParams).ToArray());
                        PostScriptRun();
                    }
                }
                catch (Exception ex)
                {
                    Log.PublishException(ExceptionType.exGeneral, ex, string.Format("{0}::{1} {2}/{3}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, category, entryPoint));
                }
                finally
                {
                    CurrentContext = null;
                }
            }
        }
    }
}
