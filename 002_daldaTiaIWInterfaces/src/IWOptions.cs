/*
 * Declares a COM-visible, enumerable collection of IWOption entries addressed by index or name.
 * Add accepts either a built option or its name, ApplyToAll flag and IWOptionKeys.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Collections;

namespace daldaTia.IWInterfaces
{
    [ComVisible(true)]
    [Guid("25749B24-CCBA-4615-9A11-93EAAC888147")]
    public interface IWOptions : IEnumerable
    {
        IWOption ItemByIndex(int index);
        IWOption ItemByName(string name);

        void Add(IWOption oWSOption);
        void Add(string Name, bool ApplyToAll, IWOptionKeys keys);
        void RemoveByName(string name);
        void RemoveByIndex(int index);
        void Clear();
        int Count { get; }

    }
}
