using System;

namespace SolleNix.Extension.CoAuthor
{

    /// <summary>
    /// ClientObject - wrapper.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public class SharePointClientObject : IfSharePointClientObject
    {

        /// <summary>
        /// CSOM client object.
        /// </summary>
        private Microsoft.SharePoint.Client.ClientObject ClientObject { get; set; }

        /// <summary>
        /// Constructor (encapsulation).
        /// </summary>
        /// <param name="o">CSOM client object.</param>
        public SharePointClientObject(Microsoft.SharePoint.Client.ClientObject o)
        {
            // Stores the client object without a null check; any CSOM object type can be wrapped.
            this.ClientObject = o;
        }

        /// <summary>
        /// CSOM client object.
        /// </summary>
        public Microsoft.SharePoint.Client.ClientObject Object
        {
            get
            {
                // Returns the live object, so load calls against it change what these checks
                // report.
                return this.ClientObject;
            }
        }

        /// <summary>
        /// Determines whether the specified object property has been instantiated; that is, whether the property and its value have been initialized and retrieved from the server in a
        /// previous request.
        /// </summary>
        /// <param name="propertyName">Property name</param>
        /// <returns>True/false.</returns>
        public bool IsObjectPropertyInstantiated(string propertyName)
        {
            // Lets callers check before reading an object property, since reading an unloaded one
            // throws.
            return this.ClientObject.IsObjectPropertyInstantiated(propertyName);
        }

        /// <summary>
        /// Determines whether the specified property has been asigned or initialized; that is, whether the property and its value have been initialized and retrieved from the server in a
        /// previous request.
        /// </summary>
        /// <param name="propertyName">Property name</param>
        /// <returns>True/false.</returns>
        public bool IsPropertyAvailable(string propertyName)
        {
            // Lets callers check before reading a scalar property, since reading an unloaded one
            // throws.
            return this.ClientObject.IsPropertyAvailable(propertyName);
        }

        /// <summary>
        /// Gets a value that indicates whether the server object is null, or None for XML method result wrappers.
        /// </summary>
        public Nullable<bool> ServerObjectIsNull
        {
            get
            {
                // Null until a request has run; true means the server had no object behind this
                // proxy.
                return this.ClientObject.ServerObjectIsNull;
            }
        }

        /// <summary>
        /// Constructor wrapper.
        /// </summary>
        public static Func<Microsoft.SharePoint.Client.ClientObject, IfSharePointClientObject> CreateInstance { get; set; } = (o) => { return new SharePointClientObject(o); };

    }

}
