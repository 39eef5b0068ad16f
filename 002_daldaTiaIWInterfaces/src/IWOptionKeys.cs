/*
 * Declares a COM-visible name-value collection of IWContextItem entries, read by index or name,
 * where ValueByName returns an untyped object. It also supports add, remove by name or index,
 * clear and count.
 */
using System;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    [ComVisible(true)]
    [Guid("F6D45914-D7DD-48A4-87A5-1FA176A134C7")]
    public interface IWOptionKeys
    {
        IWContextItem ItemByIndex(int index);
        IWContextItem ItemByName(string name);
        object ValueByName(string name);

        void Add(string name, object Value);

        void Add(IWContextItem oWSOptionKey);
        void RemoveByName(string name);
        void RemoveByIndex(int index);
        void Clear();
        int Count { get; }
    }
}
