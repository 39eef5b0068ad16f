/*
 * Event data for document events. It carries a file and options fixed at construction, plus public
 * writable fields for a callback status and context items.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using daldaTia.IWInterfaces;

namespace Com.daldaTia.IWAddinInterfaces
{
    [ComVisible(true)]
    [Guid("1C7FF63D-9981-48C7-B318-52177BE36CF8")]
    [ClassInterface(ClassInterfaceType.None)]
    [Serializable()]
    [ExcludeFromCodeCoverage]
    public class WorkSiteDocumentCallback : EventArgs
    {
        readonly object _file;
        /// <summary>
        /// Public mutable fields despite the underscore names. They start as
        /// default(IWEnumCallbackStatusType) and null because the constructor leaves them unset.
        /// </summary>
        public IWEnumCallbackStatusType _commandOpCallback;
        public IWContextItems _wContextItems;
        readonly IWOptions _wOptions;

        public WorkSiteDocumentCallback(object File, IWOptions wsOptions)
        {
            _file = File;
            _wOptions = wsOptions;
        }
        public object File
        {
            get
            {
                return _file;
            }
        }

        public IWOptions Options
        {
            get
            {
                return _wOptions;
            }
        }
    }
}
