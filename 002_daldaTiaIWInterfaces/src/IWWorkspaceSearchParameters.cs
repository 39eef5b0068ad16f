/*
 * COM-visible set of search criteria. Add pairs an attribute with a value and returns the new
 * entry, and Contains tests by attribute.
 */
using System.Collections;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    [ComVisible(true)]
    [Guid("9F774C28-7E52-4D3A-A638-95648B8D1392")]
    public interface IWWorkspaceSearchParameters : IEnumerable
    {
        IWWorkspaceSearchParameter Add(WWorkspaceSearchAttributeID AttributeToAdd, string ValueToAdd);

        void Clear();

        bool Contains(WWorkspaceSearchAttributeID AttributeToTestFor);
    }
}
