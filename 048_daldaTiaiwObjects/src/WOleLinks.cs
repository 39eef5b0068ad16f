/*
 * Holds a list of OLE links, each grouping the instances that point at the same source file.
 * AddLinkInstance is the main entry point. It reuses the link that already holds the ID; failing
 * that, it attaches a new instance to the link whose SourceFullName equals the instance's file
 * name; failing that, it creates a new WOleLink. Sort orders links by file name through
 * WOleLinkSorter. FindConflicts reports Work or Daldatia links that resolve to the same object
 * under different names.
 */
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace daldaTia.iwObjects
{
    public class WOleLinks : IWOleLinks, IEnumerable<IWOleLink>
    {
        private List<IWOleLink> Links { get; set; }

        private WOleLinks()
        {
            // initialize in private constructor to speed up iteration.
            this.Links = new List<IWOleLink>();
        }

        public static IWOleLinks CreateInstance()
        {
            return new WOleLinks();
        }

        /// <summary>
        /// Copies the array's references into a new list; a null or empty array gives an empty
        /// collection.
        /// </summary>
        public static IWOleLinks CreateInstance(IWOleLink[] links)
        {
            WOleLinks newInstance = new WOleLinks();
            if (links != null && links.Length > 0)
            {
                newInstance.Links.AddRange(links);
            }

            return newInstance;
        }

        public int Count
        {
            get { return this.Links.Count; }
        }

        public IWOleLink this[int index]
        {
            get { return this.Links[index]; }
        }

        public void Sort()
        {
            this.Links.Sort(new WOleLinkSorter());
        }

        public IWOleLink[] ToArray()
        {
            return this.Links.ToArray();
        }

        // Required method.
        public System.Collections.Generic.IEnumerator<IWOleLink> GetEnumerator()
        {
            return this.Links.GetEnumerator();
        }

        // Implementation for the GetEnumerator method.
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.Links.GetEnumerator();
        }

        /// <summary>
        /// Enables every feature flag for the new instance.
        /// </summary>
        public IWOleLink AddLinkInstance(string linkId)
        {
            return AddLinkInstance(linkId, EnumOleLinkInstanceFeatures.All);
        }

        /// <summary>
        /// Example: adding the same ID twice returns the same link the second time, with no new
        /// instance. Two different IDs whose ActualFileName is the same file become two instances
        /// of one link. Both lookups ignore case.
        /// </summary>
        public IWOleLink AddLinkInstance(string linkId, EnumOleLinkInstanceFeatures e)
        {
            Log.TraceEnter(string.Format("linkId: {0}, enabled_features: {1}", linkId, e));
            IWOleLink link = Links.Find(s => s.LinkInstances.Contains(linkId));
            if (link != null)
            {
                Log.TraceExit("ignored, reason: exists in the instance collection");
                return link;
            }

            IWOleLinkInstance instance = WOleLinkInstance.CreateInstance(linkId, e);
            link = Links.Find(s => s.SourceFullName.Equals(instance.ActualFileName, StringComparison.OrdinalIgnoreCase));
            if (link != null)
            {
                link.LinkInstances.Add(instance);
                Log.TraceExit("link source object exists, added to the instance collection");
                return link;
            }

            // The new link's SourceFullName is the instance's ActualFileName, so later IDs for the
            // same file join it through the lookup above.
            link = WOleLink.CreateInstance(instance);
            Links.Add(link);
            Log.TraceExit("created new link source object");
            return link;
        }

        /// <summary>
        /// Counts instances across all links, so a link with three instances adds three.
        /// </summary>
        public int InstanceCount()
        {
            int ret = 0;
            this.Links.ForEach(s => ret += s.LinkInstances.Count);
            return ret;
        }

        /// <summary>
        /// A conflict means two Work or Daldatia links whose source objects have the same ID but
        /// different source names. Every member of each conflicting group is returned.
        /// </summary>
        public bool FindConflicts(out IWOleLink[] conflicts)
        {
            // When the method returns false, conflicts is an empty array, never null.
            conflicts = Array.Empty<IWOleLink>();
            if ((Links == null) || (Links.Count < 2))
            {
                return false;
            }

            // Indexes already placed in a conflict group. They are skipped as both outer and inner
            // candidates, so each link appears in conflicts once.
            List<int> list = new List<int>();
            // The outer loop stops before the last index because the inner loop already pairs it
            // with earlier links.
            for (int i = 0; i < Links.Count - 1; i++)
            {
                IWOleLink l = Links[i];
                if (list.Contains(i))
                {
                    continue;
                }

                if (l.LinkType != EnumOleLinkType.Work &&
                    l.LinkType != EnumOleLinkType.Daldatia)
                {
                    continue;
                }

                IWObject wdoc = l.LinkSourceObject;
                if (wdoc == null)
                {
                    continue;
                }

                bool dupFound = false;
                for (int j = i + 1; j < Links.Count; j++)
                {
                    IWOleLink l2 = Links[j];
                    if (list.Contains(j))
                    {
                        continue;
                    }
                    if (l2.LinkType != EnumOleLinkType.Work &&
                        l2.LinkType != EnumOleLinkType.Daldatia)
                    {
                        continue;
                    }
                    IWObject wdoc2 = l2.LinkSourceObject;
                    if (wdoc2 == null)
                    {
                        continue;
                    }

                    // Names equal apart from case are not a conflict. Example: links 0 and 2 share
                    // an object ID under the names X.docx and Y.docx, and link 1 is Unknown. The
                    // pass for 0 adds 2, then 0, so list is [2, 0] and conflicts follow that
                    // order.
                    if (wdoc2.HasSameID(wdoc) &&
                        !l2.SourceFullName.Equals(l.SourceFullName, StringComparison.OrdinalIgnoreCase))
                    {
                        dupFound = true;
                        list.Add(j);
                    }
                }
                if (dupFound)
                {
                    list.Add(i);
                }
            }

            bool ret = list.Count > 0;
            if (ret)
            {
                List<IWOleLink> linkList = new List<IWOleLink>();
                foreach (int n in list)
                {
                    linkList.Add(Links[n]);
                }
                conflicts = linkList.ToArray();
            }
            return ret;
        }
    }
}
