/*
 * Declares a dictionary-like set of property values keyed by property name, with Add and Remove
 * returning a bool, TryGetValue lookup, a Lock call alongside IsReadOnly, and a Contract.
 */
using System.Collections.Generic;

namespace daldaTia.Work.Tools
{
	public interface IWPropertySet : IEnumerable<KeyValuePair<WPropertyName.PropertyNameBase, WPropertyValue>>
    {
		int Count { get; }
        bool IsReadOnly { get; }
        bool Add(WPropertyName.PropertyNameBase name, WPropertyValue value);
        bool Remove(WPropertyName.PropertyNameBase name);
        bool Contains(WPropertyName.PropertyNameBase name);
        void Clear();
        void Lock(bool makePropertySetReadOnly);

        WPropertyValue this[WPropertyName.PropertyNameBase name] { get; set; }

        bool TryGetValue(WPropertyName.PropertyNameBase name, out WPropertyValue value);

		WPropertySetContract.ContractBase Contract { get; }
    }
}
