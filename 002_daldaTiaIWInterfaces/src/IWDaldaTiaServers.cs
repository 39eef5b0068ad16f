/*
 * Declares a COM-visible collection of IWDaldaTiaServer entries, read by string ID, by int index
 * or by enumeration. Add or AppendWObjects grows it from another collection, and Clear empties it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Collections;

namespace daldaTia.IWInterfaces
{
    [ComVisible(true)]
    [Guid("983D2CC9-5620-4DE3-B045-188DA21A65D5")]
    public interface IWDaldaTiaServers : IEnumerable
    {
        IWDaldaTiaServer ItemByID(string id);
        IWDaldaTiaServer Item(int index);
        int Count { get; }
        void Add(IWDaldaTiaServer server);
        void AppendWObjects(IWDaldaTiaServers colObjects);
        void Clear();
    }
}
