using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// Handler for the callback raised before a context item is removed.
    /// </summary>
    [ComVisible(true)]
    public delegate void ContextItemBeforeRemoveCallbackHandler(object sender, ContextItemBeforeRemoveCallback e);

    /// <summary>
    /// Handler for the callback raised after a context item is removed.
    /// </summary>
    [ComVisible(true)]
    public delegate void ContextItemRemovedCallbackHandler(object sender, ContextItemRemovedCallback e);

    /// <summary>
    /// Event args for ContextItemBeforeRemoveCallback
    /// </summary>
    [ExcludeFromCodeCoverage]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("34D42F3E-FED1-4548-BE88-E718A56A02FC")]
    public class ContextItemBeforeRemoveCallback : EventArgs
    {
        /// <summary>
        /// Fields are set once in the constructor; only the cancel flag is writable afterwards.
        /// </summary>
        private string _name;
        private object _objValue;
        private IWEnumRemoveContextItemReason _reason;
        /// <summary>
        /// Defaults to false, so removal goes ahead unless a handler sets Cancel.
        /// </summary>
        private bool _cancel;

        /// <summary>
        /// Constructor
        /// </summary>
        public ContextItemBeforeRemoveCallback(string name, object value, IWEnumRemoveContextItemReason reason)
        {
            _name = name;
            _objValue = value;
            _reason = reason;
        }

        /// <summary>
        /// Name of the context item
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// value of the context item
        /// </summary>
        public object Value
        {
            get
            {
                return _objValue;
            }
        }

        /// <summary>
        /// Reason for removal
        /// </summary>
        public IWEnumRemoveContextItemReason Reason
        {
            get
            {
                return _reason;
            }
        }

        /// <summary>
        /// Value determines whether the remove operation is cancelled or not
        /// </summary>
        public bool Cancel
        {
            get
            {
                return _cancel;
            }
            // Handlers share one args object, so a later handler can reset a cancel set by an
            // earlier one; the raiser reads the final value.
            set
            {
                _cancel = value;
            }
        }
    }


    /// <summary>
    /// Event args for ContextItemRemovedCallback
    /// </summary>
    [ExcludeFromCodeCoverage]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("FF85627C-C7A8-4416-8401-39FB4A0F6000")]
    public class ContextItemRemovedCallback : EventArgs
    {
        /// <summary>
        /// No Cancel member here: this is raised after removal, when it can no longer be stopped.
        /// </summary>
        private string _name;
        private object _objValue;
        private IWEnumRemoveContextItemReason _reason;

        /// <summary>
        /// Constructor
        /// </summary>
        public ContextItemRemovedCallback(string name, object value, IWEnumRemoveContextItemReason reason)
        {
            _name = name;
            _objValue = value;
            _reason = reason;
        }

        /// <summary>
        /// Name of the context item
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// Value of the context item
        /// </summary>
        public object Value
        {
            get
            {
                return _objValue;
            }
        }

        /// <summary>
        /// Reason why an item is removed
        /// </summary>
        public IWEnumRemoveContextItemReason Reason
        {
            get
            {
                return _reason;
            }
        }
    }
}
