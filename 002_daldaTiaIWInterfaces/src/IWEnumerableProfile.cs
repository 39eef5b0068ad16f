using System.Collections;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// A profile whose attributes can also be enumerated (as DictionaryEntry items, attribute ID
    /// to value), e.g. to copy a stored filing profile onto a document.
    /// </summary>
    [ComVisible(true)]
    public interface IWEnumerableProfile : IWProfile, IEnumerable
    {
    }
}
