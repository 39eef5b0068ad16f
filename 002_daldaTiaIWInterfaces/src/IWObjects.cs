/*
 * Declares a COM-visible, enumerable collection of IWObject items. It can be read by ID or index,
 * filtered by WSTypes into a new IWObjects, appended to, sorted and tested for membership. It also
 * exposes an untyped ArrayList as InternalList.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Collections;

namespace daldaTia.IWInterfaces
{
    [ComVisible(true)]
    [Guid("7271F5EB-4BAD-4FFE-B13E-F4E106C0F4B2")]
    public interface IWObjects : IEnumerable
    {
        IWObject ItemByID(string id);
        IWObject Item(int index);

        int Count { get; }

        ArrayList InternalList { get; }

        IWObjects Filter(WSTypes type);

        void AddItem(IWObject doc);
        void AppendWObjects(IWObjects colObjects);
        void DescendingSort();
        /// <summary>
        /// GetSubList returns nothing, and both arguments default to 0. Like all optional-parameter
        /// defaults, these values are compiled into each caller.
        /// </summary>
        void GetSubList(int index = 0, int nCount = 0);
        void Clear();
        bool DocumentExists(IWObject wObj);
        void Sort(IComparer comparer);
    }
}
