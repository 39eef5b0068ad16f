/*
 * A list of link instances, looked up by link ID regardless of case. Add stores a clone of each
 * item. Clone copies only the list, so the copy shares its instance objects with the original.
 */
using daldaTia.IWInterfaces;
using System;
using System.Collections;
using System.Collections.Generic;

namespace daldaTia.iwObjects
{
    public class WOleLinkInstances : IWOleLinkInstances, IEnumerable<IWOleLinkInstance>
    {
        #region constructors

        private List<IWOleLinkInstance> Instances { get; set; }

        private WOleLinkInstances()
        {
            // initialize this private member always.
            this.Instances = new List<IWOleLinkInstance>();
        }

        public static IWOleLinkInstances CreateInstance()
        {
            return new WOleLinkInstances();
        }

        #endregion

        public void Clear()
        {
            this.Instances.Clear();
        }

        public int Count
        {
            get { return Instances.Count; }
        }

        public IWOleLinkInstance this[string index]
        {
            get
            {
                // Returns the first case-insensitive match, or null when there is none; Contains
                // relies on that null.
                return Instances.Find(s => s.LinkId.Equals(index, StringComparison.OrdinalIgnoreCase));
            }
        }

        public bool Contains(string linkId)
        {
            return (this[linkId] != null);
        }

        public void Add(IWOleLinkInstance item)
        {
            // Duplicate IDs are not checked here; WOleLinks.AddLinkInstance calls Contains before
            // it adds.
            this.Instances.Add(item.Clone());
        }

        public IWOleLinkInstances Clone()
        {
            var newInstance = new WOleLinkInstances();
            if (this.Instances.Count > 0)
            {
                newInstance.Instances.AddRange(this.Instances.ToArray());
            }
            return newInstance;
        }
        // Required method.
        public IEnumerator<IWOleLinkInstance> GetEnumerator()
        {
            return this.Instances.GetEnumerator();
        }

        // Implementation for the GetEnumerator method.
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.Instances.GetEnumerator();
        }
    }
}
