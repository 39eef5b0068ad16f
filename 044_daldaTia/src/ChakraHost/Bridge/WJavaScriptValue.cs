using ChakraHost.Hosting;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ChakraHost.Bridge
{
    /// <summary>
    /// A host object handed to a script. The script host keeps it (CachedScriptValues) while the
    /// script runs; the script reaches the object's public members.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class WJavaScriptValue
    {
        protected WJavaScriptValue(object target)
        {
            Target = target;
        }

        public object Target { get; }

        public virtual JavaScriptValue ToJsValue()
        {
            return JavaScriptValue.FromObject(Target);
        }
    }

    /// <summary>The Work document (profile) of a script entry point.</summary>
    public class WJavaScriptIWDocument : WJavaScriptValue
    {
        protected WJavaScriptIWDocument(daldaTia.IWInterfaces.IWDocument document) : base(document)
        {
        }

        public static WJavaScriptIWDocument CreateInstance(daldaTia.IWInterfaces.IWDocument document)
        {
            return new WJavaScriptIWDocument(document);
        }
    }

    /// <summary>The host application's document (e.g. a Word document) of a script entry point.</summary>
    public class WJavaScriptDocument : WJavaScriptValue
    {
        protected WJavaScriptDocument(object officeDocument) : base(officeDocument)
        {
        }

        public static WJavaScriptDocument CreateInstance(object officeDocument)
        {
            return new WJavaScriptDocument(officeDocument);
        }
    }

    /// <summary>The arguments a script host hands to the script function of an entry point, in order.</summary>
    public interface IWJavaScriptParameters
    {
        void Add(JavaScriptValue value);
    }

    public class WJavaScriptParameters : List<JavaScriptValue>, IWJavaScriptParameters
    {
    }
}
