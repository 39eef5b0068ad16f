/*
 * Declares a filing profile as attribute ID and value pairs that can be enumerated and read or
 * written one attribute at a time.
 */
namespace daldaTia.Work.Tools
{
	using System.Collections.Generic;

	using IWS = daldaTia.IWInterfaces;

	public interface IWFilingProfile : IEnumerable<KeyValuePair<IWS.WSProfileAttributeID, object>>
	{
		void SetAttributeValueByID(IWS.WSProfileAttributeID AttributeID, object oValue);

		object GetAttributeValueByID(IWS.WSProfileAttributeID AttributeID);
	}
}
