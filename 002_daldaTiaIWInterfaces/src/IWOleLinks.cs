/*
 * Declares an int-indexed, enumerable set of IWOleLink that adds instances by link ID, counts
 * instances apart from Count, sorts, copies to an array and returns conflicts through an out
 * array.
 */
using System.Collections.Generic;

namespace daldaTia.IWInterfaces
{
    public interface IWOleLinks : IEnumerable<IWOleLink>
    {
        int Count { get; }

        IWOleLink this[int index] { get; }

        IWOleLink AddLinkInstance(string linkId);

        IWOleLink AddLinkInstance(string linkId, EnumOleLinkInstanceFeatures e);

        int InstanceCount();

        void Sort();

        IWOleLink[] ToArray();

        bool FindConflicts(out IWOleLink[] conflicts);
    }
}
