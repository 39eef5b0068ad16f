// The JavaScript runtime (JsRT, Chakra) the bridge was written for is Windows-only. This is the
// part of its hosting API the bridge calls, handed on to the Jint interpreter (NuGet "Jint").
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Jint;
using Jint.Native;
using Jint.Runtime;
using Jint.Runtime.Interop;

namespace ChakraHost.Hosting
{
    /// <summary>A native function the script calls: arguments[0] is `this`.</summary>
    public delegate JavaScriptValue JavaScriptNativeFunction(JavaScriptValue callee, [MarshalAs(UnmanagedType.U1)] bool isConstructCall, JavaScriptValue[] arguments, ushort argumentCount, IntPtr callbackData);

    public enum JavaScriptErrorCode : uint
    {
        NoError = 0,
        InvalidArgument = 0x10001,
        NoCurrentContext = 0x10003,
    }

    /// <summary>
    /// The script context the bridge's native functions run in: the Jint engine, the exception
    /// a native function set, and the strings handed out as pointers (freed on Dispose).
    /// </summary>
    public sealed class JavaScriptContext : IDisposable
    {
        [ThreadStatic]
        private static JavaScriptContext current;
        private readonly List<GCHandle> pinned = new List<GCHandle>();

        public JavaScriptContext(Engine engine)
        {
            Engine = engine ?? throw new ArgumentNullException(nameof(engine));
        }

        /// <summary>The context of this thread; set by the script host while it runs a script.</summary>
        public static JavaScriptContext Current
        {
            get { return current; }
            set { current = value; }
        }

        public Engine Engine { get; }

        internal JavaScriptValue? Exception { get; set; }

        /// <summary>Runs a script in this context; a script error is thrown as Jint's JavaScriptException.</summary>
        public JavaScriptValue RunScript(string script)
        {
            return new JavaScriptValue(Engine.Evaluate(script));
        }

        internal IntPtr Pin(string s)
        {
            GCHandle h = GCHandle.Alloc(s, GCHandleType.Pinned);
            pinned.Add(h);
            return h.AddrOfPinnedObject();
        }

        public void Dispose()
        {
            pinned.ForEach(h => h.Free());
            pinned.Clear();
        }
    }

    public struct JavaScriptPropertyId
    {
        public JavaScriptPropertyId(string name) { Name = name; }
        public static JavaScriptPropertyId FromString(string name) { return new JavaScriptPropertyId(name); }
        public string Name { get; }
    }

    /// <summary>A script value.</summary>
    public struct JavaScriptValue
    {
        public JavaScriptValue(JsValue value) { Value = value ?? JsValue.Undefined; }

        public JsValue Value { get; }

        public static JavaScriptValue Undefined => new JavaScriptValue(JsValue.Undefined);
        public static JavaScriptValue True => new JavaScriptValue(JsBoolean.True);

        public static JavaScriptValue FromString(string value) { return new JavaScriptValue(new JsString(value)); }
        public static JavaScriptValue GlobalObject => new JavaScriptValue(Context.Engine.Global);
        public static JavaScriptValue CreateObject() { return new JavaScriptValue(new JsObject(Context.Engine)); }

        /// <summary>A host object the script reaches through its public members.</summary>
        public static JavaScriptValue FromObject(object value) { return new JavaScriptValue(JsValue.FromObject(Context.Engine, value)); }

        /// <summary>A script function calling the native one; an exception the native function set is thrown into the script.</summary>
        public static JavaScriptValue CreateFunction(JavaScriptNativeFunction function, IntPtr callbackData)
        {
            JavaScriptContext context = Context;
            JavaScriptValue callee = Undefined;
            callee = new JavaScriptValue(new ClrFunction(context.Engine, string.Empty, (self, args) =>
            {
                var all = new JavaScriptValue[args.Length + 1];
                all[0] = new JavaScriptValue(self);
                for (int i = 0; i < args.Length; i++) all[i + 1] = new JavaScriptValue(args[i]);
                JavaScriptValue result = function(callee, false, all, (ushort)all.Length, callbackData);
                if (context.Exception != null)
                {
                    JsValue error = context.Exception.Value.Value;
                    context.Exception = null;
                    throw new JavaScriptException(error);
                }
                return result.Value;
            }));
            return callee;
        }

        public bool IsFunction => Value is Jint.Native.Function.Function;

        public JavaScriptValue GetProperty(JavaScriptPropertyId id) { return new JavaScriptValue(Value.AsObject().Get(id.Name)); }

        public void SetProperty(JavaScriptPropertyId id, JavaScriptValue value, bool useStrictRules) { Value.AsObject().Set(id.Name, value.Value, useStrictRules); }

        public static JavaScriptValue CreateError(JavaScriptValue message)
        {
            return new JavaScriptValue(Context.Engine.Intrinsics.Error.Construct(new[] { message.Value }, JsValue.Undefined));
        }

        public JavaScriptValue ConvertToString() { return new JavaScriptValue(new JsString(TypeConverter.ToString(Value))); }
        public JavaScriptValue ConvertToNumber() { return new JavaScriptValue(new JsNumber(TypeConverter.ToNumber(Value))); }
        public double ToDouble() { return TypeConverter.ToNumber(Value); }
        public override string ToString() { return TypeConverter.ToString(Value); }

        /// <summary>Calls this function; the first argument is `this`, the rest the arguments.</summary>
        public JavaScriptValue CallFunction(params JavaScriptValue[] arguments)
        {
            JsValue self = arguments.Length > 0 ? arguments[0].Value : JsValue.Undefined;
            var args = new JsValue[Math.Max(arguments.Length - 1, 0)];
            for (int i = 1; i < arguments.Length; i++) args[i - 1] = arguments[i].Value;
            return new JavaScriptValue(Context.Engine.Call(Value, self, args));
        }

        internal static JavaScriptContext Context => JavaScriptContext.Current ?? throw new InvalidOperationException("no current script context");
    }

    /// <summary>The JsRT calls the bridge makes.</summary>
    public static class Native
    {
        // Values are kept alive by the managed engine: references need no counting.
        public static JavaScriptErrorCode JsAddRef(JavaScriptValue value, out uint count) { count = 1; return JavaScriptErrorCode.NoError; }
        public static JavaScriptErrorCode JsRelease(JavaScriptValue value, out uint count) { count = 0; return JavaScriptErrorCode.NoError; }

        public static JavaScriptErrorCode JsSetException(JavaScriptValue exception)
        {
            if (JavaScriptContext.Current == null) return JavaScriptErrorCode.NoCurrentContext;
            JavaScriptContext.Current.Exception = exception;
            return JavaScriptErrorCode.NoError;
        }

        public static JavaScriptErrorCode JsGetAndClearException(out JavaScriptValue exception)
        {
            exception = JavaScriptValue.Undefined;
            JavaScriptContext c = JavaScriptContext.Current;
            if (c == null) return JavaScriptErrorCode.NoCurrentContext;
            if (c.Exception == null) return JavaScriptErrorCode.InvalidArgument;
            exception = c.Exception.Value;
            c.Exception = null;
            return JavaScriptErrorCode.NoError;
        }

        public static JavaScriptErrorCode JsGetPropertyIdFromName(string name, out JavaScriptPropertyId propertyId)
        {
            propertyId = new JavaScriptPropertyId(name);
            return name == null ? JavaScriptErrorCode.InvalidArgument : JavaScriptErrorCode.NoError;
        }

        public static JavaScriptErrorCode JsGetProperty(JavaScriptValue obj, JavaScriptPropertyId propertyId, out JavaScriptValue value)
        {
            value = JavaScriptValue.Undefined;
            if (!obj.Value.IsObject()) return JavaScriptErrorCode.InvalidArgument;
            value = new JavaScriptValue(obj.Value.AsObject().Get(propertyId.Name));
            return JavaScriptErrorCode.NoError;
        }

        /// <summary>The UTF-16 characters of a string value; valid until the context is disposed.</summary>
        public static JavaScriptErrorCode JsStringToPointer(JavaScriptValue value, out IntPtr stringValue, out UIntPtr stringLength)
        {
            stringValue = IntPtr.Zero;
            stringLength = UIntPtr.Zero;
            if (!value.Value.IsString()) return JavaScriptErrorCode.InvalidArgument;
            if (JavaScriptContext.Current == null) return JavaScriptErrorCode.NoCurrentContext;
            string s = value.Value.AsString();
            stringValue = JavaScriptContext.Current.Pin(s);
            stringLength = new UIntPtr((uint)s.Length);
            return JavaScriptErrorCode.NoError;
        }
    }
}
