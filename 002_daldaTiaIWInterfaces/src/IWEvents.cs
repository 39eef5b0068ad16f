/*
 * Enumerable COM collection of IWEvent entries, reachable by index or event ID, with add, clear,
 * count, and removal by ID, object or index.
 */
using System.Collections;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    [ComVisible(true),GuidAttribute("CBB5A7AA-39F8-45BD-97AB-0708701B608D")]
    public interface IWEvents:IEnumerable
    {
		IWEvent ItemByIndex(int index);
		IWEvent ItemByEventId(string EventId);
		void Add(IWEvent wsEvent);
		void RemoveByEventId(string EventId);
		void RemoveByObject(object WSEvent);
		void RemoveByIndex(int index);
        void Clear();
		int Count { get; }
    }
}
