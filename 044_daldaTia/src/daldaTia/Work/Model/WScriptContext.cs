using System;
using System.Collections.Generic;
using ChakraHost.Bridge;
using ChakraHost.Hosting;
using Jint;

namespace daldaTia.Work.Model
{
    /// <summary>
    /// One script run: its script context (current on this thread until disposed) and the host
    /// values handed to the script, kept until the run ends.
    /// </summary>
    public sealed class WScriptContext : IDisposable
    {
        private readonly JavaScriptContext previous;

        public WScriptContext()
        {
            Context = new JavaScriptContext(new Engine());
            previous = JavaScriptContext.Current;
            JavaScriptContext.Current = Context;
        }

        public JavaScriptContext Context { get; }

        public Stack<WJavaScriptValue> CachedScriptValues { get; } = new Stack<WJavaScriptValue>();

        public void Dispose()
        {
            CachedScriptValues.Clear();
            JavaScriptContext.Current = previous;
            Context.Dispose();
        }
    }
}
