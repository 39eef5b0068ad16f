/*
 * Declares a COM-visible attribute store keyed by WSProfileAttributeID, which sets and reads
 * values as untyped objects.
 */
using System;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    [ComVisible(true)]
    [Guid("ffd7b93c-f47a-4910-b153-ab2901f3024a")]
    public interface IWProfile
    {
        void SetAttributeByID(WSProfileAttributeID attributeID, object value);
        object GetAttributeValueByID(WSProfileAttributeID attributeID);
    }
}
