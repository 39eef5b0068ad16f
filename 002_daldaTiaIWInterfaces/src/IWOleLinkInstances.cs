/*
 * Declares a generic collection of IWOleLinkInstance items whose indexer takes a string, with
 * Contains by link ID, Add, Clear and Clone.
 */
using System.Collections.Generic;

namespace daldaTia.IWInterfaces
{
    public interface IWOleLinkInstances : IEnumerable<IWOleLinkInstance>
    {
        int Count { get; }

        IWOleLinkInstance this[string index] { get;  }

        bool Contains(string linkId);

        void Add(IWOleLinkInstance item);

        void Clear();

        IWOleLinkInstances Clone();
    }
}
