/*
 * Counts OLE links per EnumOleLinkType in a dictionary that is created on the first Increase, so
 * an unused instance returns zero from every query. The indexer, Any and the three totals all read
 * that dictionary. TotalDaldatiaLinks adds Work, Daldatia and Natives, TotalWorkLinks adds only
 * Work and Daldatia, and Total adds every type.
 */
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using System.Collections.Generic;

namespace daldaTia.iwObjects
{
    public class WOleLinkCounts : IWOleLinkCounts
    {
        /// <summary>
        /// Null until the first Increase; every reader checks for null and treats it as empty.
        /// </summary>
        private Dictionary<EnumOleLinkType, int> Cache { get; set; }

        public static IWOleLinkCounts CreateInstance()
        {
            return new WOleLinkCounts();
        }

        /// <summary>
        /// Returns the count after incrementing. Example: three calls with Work return 1, 2 and 3.
        /// </summary>
        public int Increase(EnumOleLinkType linkType)
        {
            if (Cache == null)
            {
                Cache = new Dictionary<EnumOleLinkType, int>();
            }

            int ret = 1;
            if (Cache.ContainsKey(linkType))
            {
                ret = Cache[linkType] + 1;
                Cache[linkType] = ret;
            }
            else
            {
                Cache.Add(linkType, 1);
            }

            return ret;
        }

        /// <summary>
        /// Returns 0 for a type that was never increased, so callers need not check for it first.
        /// </summary>
        public int this[EnumOleLinkType linkType]
        {
            get
            {
                if (Cache?.ContainsKey(linkType) == true)
                {
                    return Cache[linkType];
                }

                return 0;
            }
        }

        public bool Any(EnumOleLinkType linkType)
        {
            return this[linkType] > 0;
        }

        /// <summary>
        /// Sums across all types, including Unknown and any others that the two narrower totals
        /// skip.
        /// </summary>
        public int Total()
        {
            int ret = 0;
            if (Cache != null)
            {
                foreach (int n in Cache.Values)
                {
                    ret += n;
                }
            }
            return ret;
        }

        /// <summary>
        /// Natives are counted together with Work and Daldatia.
        /// </summary>
        public int TotalDaldatiaLinks()
        {
            if (Cache == null)
            {
                return 0;
            }

            // Example: counts of Work 2, Daldatia 1, Natives 3 and Unknown 4 give 6 here, 3 from
            // TotalWorkLinks and 10 from Total.
            int ret = 0;
            foreach (EnumOleLinkType linkType in Cache.Keys)
            {
                switch (linkType)
                {
                    case EnumOleLinkType.Work:
                    case EnumOleLinkType.Daldatia:
                    case EnumOleLinkType.Natives:
                        ret += Cache[linkType];
                        break;
                    default:
                        break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Unlike TotalDaldatiaLinks, this total leaves out Natives.
        /// </summary>
        public int TotalWorkLinks()
        {
            if (Cache == null)
            {
                return 0;
            }

            int ret = 0;
            foreach (EnumOleLinkType linkType in Cache.Keys)
            {
                switch (linkType)
                {
                    case EnumOleLinkType.Work:
                    case EnumOleLinkType.Daldatia:
                        ret += Cache[linkType];
                        break;
                    default:
                        break;
                }
            }
            return ret;
        }
    }
}
