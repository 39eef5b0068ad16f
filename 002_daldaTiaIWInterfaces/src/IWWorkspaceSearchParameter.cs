/*
 * COM-visible search criterion: a fixed attribute ID with a settable value string.
 */
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    [ComVisible(true)]
    [Guid("0881F0FC-5060-4588-964C-EA065ECBACA7")]
    public interface IWWorkspaceSearchParameter
    {
        WWorkspaceSearchAttributeID Attribute { get; }        
        string Value { get; set; }
    }
}
