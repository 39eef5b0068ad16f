/*
 * COM-visible string collection with index access, a count, add, clear and an Empty flag. Its
 * non-generic enumeration yields objects that callers cast to string.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    [ComVisible(true)]
    [Guid("A57A3D09-6286-4A61-A5B8-A999730EB944")]
    public interface IWStrings : IEnumerable
    {
        string ItemByIndex(int index);
        int Count { get; }
        void AddItem(string doc);
        Boolean Empty { get; }
        void Clear();
    }
}
