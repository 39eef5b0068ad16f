/*
 * Wraps a remoting ObjectHandle, such as the one Activator.CreateInstanceFrom returns, so the
 * created object is obtained only when Unwrap is called. ObjectHandle is a public settable
 * property, so the handle can be replaced after construction.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Remoting;

namespace daldaTia.Utilities
{
    [ExcludeFromCodeCoverage]
    public class IWorkObjectHandle : IfIWorkObjectHandle
    {
        public ObjectHandle ObjectHandle { get; set; }

        public IWorkObjectHandle( ObjectHandle o )
        {
            this.ObjectHandle = o;
        }

        public ObjectHandle Object
        {
            get
            {
                return this.ObjectHandle;
            }
        }

        public object Unwrap()
        {
            return ObjectHandle.Unwrap();
        }

        public static readonly System.Func<ObjectHandle, IfIWorkObjectHandle> CreateInstance = ( o ) => new IWorkObjectHandle( o );
    }
}
