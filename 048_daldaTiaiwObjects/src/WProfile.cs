/*
 * Stores profile attribute values in a hashtable keyed by attribute ID, holding one value per ID,
 * with a later set replacing the earlier value. An instance either wraps a supplied table directly
 * or copies the non-empty values of a filing profile. Enumeration yields the table's key-value
 * entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using daldaTia.IWInterfaces;
using daldaTia.Work.Tools;

namespace daldaTia.iwObjects
{
    [Serializable]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("1e2e37dc-ad18-4b74-8a58-47bbf7c6a688"), ProgId("daldaTia.iwObjects.WProfile")]
    public class WProfile : IWEnumerableProfile
    {
        private readonly Hashtable ht = new Hashtable();

        public WProfile()
        {
        }
        /// <summary>
        /// Uses the given table itself rather than a copy, so later changes through either
        /// reference are shared; a null argument keeps the empty table.
        /// </summary>
        private WProfile(Hashtable htInitial)
        {
            if (htInitial != null)
            {
                ht = htInitial;
            }
        }

        private WProfile(IWFilingProfile profile)
        {
            if (profile != null)
            {
                foreach (KeyValuePair<WSProfileAttributeID, object> attribute in profile)
                {
                    // Skips null values and values whose text form is empty.
                    if (attribute.Value != null && !string.IsNullOrEmpty(attribute.Value.ToString()))
                        SetAttributeByID(attribute.Key, attribute.Value);
                }
            }
        }

        public static IWProfile Create(Hashtable htSource)
        {
            return new WProfile(htSource);
        }

        public static IWEnumerableProfile Create(IWFilingProfile profile)
        {
            return new WProfile(profile);
        }

        public void SetAttributeByID(WSProfileAttributeID attributeID, object value)
        {
            if (ht.ContainsKey(attributeID))
            {
                ht.Remove(attributeID);
            }

            ht.Add(attributeID, value);
        }

        /// <summary>
        /// Returns null for a missing ID, and also for an ID stored with a null value.
        /// </summary>
        public object GetAttributeValueByID(WSProfileAttributeID attributeID)
        {
            object val = null;

            if (ht.ContainsKey(attributeID))
            {
                val = ht[attributeID];
            }

            return val;
        }

        public IEnumerator GetEnumerator()
        {
            return ht.GetEnumerator();
        }
    }
}
