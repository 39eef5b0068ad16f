using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using daldaTia.Work.RestServices;

namespace daldaTia.iwObjects
{
	/// <summary>
    /// Class for WCustomDocumentProperty
    /// </summary>
    public class WCustomDocumentProperty : IWCustomDocumentProperty
	{
		/// <summary>
        /// Return the ID of the attribute.
        /// </summary>
		public WSProfileAttributeID AttributeID
		{
			get; set;
		}

		/// <summary>
        /// Return the name of the attribute.
        /// </summary>
		public string PropertyName
		{
			get; set;
		}

		/// <summary>
        /// Return the value of the attribute
        /// </summary>
		public object PropertyValue
		{
			// Untyped. The value's type is not checked against AttributeID.
			get; set;
		}
	}
}
