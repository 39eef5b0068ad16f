/*
 * Serves as the base for objects whose profile attributes live in the m_Fields hashtable keyed by
 * attribute ID. SetAttributeByID normalizes incoming values before storing them: ages become
 * Int64, save flags become bool and dates become DateTime. GetAttributeValueByID reads values
 * back, falling back to the owner properties. GetProfile exports a detached copy with database and
 * owner details added, and ApplyProfile imports the copyable ranges of another profile through
 * SetAttributeByID.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

using daldaTia.IWInterfaces;
using daldaTia.Utilities;

namespace daldaTia.iwObjects
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("5b89f704-8b50-4ec6-b5d9-22107ec21139"), ProgId("daldaTia.iwObjects.WObjectBase")]
    public abstract class WProfiledContainer : WObjectBase
    {
        /// <summary>
        /// A derived class must assign this before calling SetAttributeByID or
        /// GetAttributeValueByID, which use it without a null check; GetProfile tolerates null.
        /// </summary>
        protected Hashtable m_Fields;

        public IWProfile GetProfile()
        {
            // Hashtable.Clone is shallow: the returned profile gets its own table, so keys added
            // to it leave m_Fields unchanged, but reference values are shared. The three calls
            // below write into that copy, overriding any values stored under those IDs.
            IWProfile profile = WProfile.Create(m_Fields?.Clone() as Hashtable);
            profile.SetAttributeByID(WSProfileAttributeID.WSProfileAttrIDDatabase, Database);
            profile.SetAttributeByID(WSProfileAttributeID.WSProfileAttrIDOwner, Owner);
            profile.SetAttributeByID(WSProfileAttributeID.WSProfileAttrIDOwnerDescription, Owner_Description);

            return profile;
        }

        /// <summary>
        /// Relies on enum declaration order: an ID is copyable when it falls in either inclusive
        /// range, description through creation time or activity type through editor.
        /// </summary>
        private bool IsCopyableProperty(WSProfileAttributeID attributeID)
        {
            if ((attributeID >= WSProfileAttributeID.WSProfileAttrIDDescription && attributeID <= WSProfileAttributeID.WSProfileAttrIDCreationTime)
                || (attributeID >= WSProfileAttributeID.WSProfileAttrIDActivityType && attributeID <= WSProfileAttributeID.WSProfileAttrIDEditor))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Applies only profiles that are IEnumerable and yield DictionaryEntry items, as WProfile
        /// does; any other profile is ignored. Each copied value passes through SetAttributeByID
        /// and its conversions.
        /// </summary>
        public void ApplyProfile(IWProfile profile)
        {
            var attributes = profile as IEnumerable;

            if (attributes != null)
            {
                foreach (DictionaryEntry entry in attributes)
                {
                    if (IsCopyableProperty((WSProfileAttributeID)entry.Key))
                    {
                        SetAttributeByID((WSProfileAttributeID)entry.Key, entry.Value);
                    }
                }

                // When the source has a last-modify date, its last-modify time is also set, and
                // likewise the creation time when it has a creation date, even if that time value
                // is null.
                if (profile.GetAttributeValueByID(WSProfileAttributeID.WSProfileAttrIDLastModifyDate) != null)
                {
                    SetAttributeByID(WSProfileAttributeID.WSProfileAttrIDLastModifyTime, profile.GetAttributeValueByID(WSProfileAttributeID.WSProfileAttrIDLastModifyTime));
                }

                if (profile.GetAttributeValueByID(WSProfileAttributeID.WSProfileAttrIDCreationDate) != null)
                {
                    SetAttributeByID(WSProfileAttributeID.WSProfileAttrIDCreationTime, profile.GetAttributeValueByID(WSProfileAttributeID.WSProfileAttrIDCreationTime));
                }
            }
        }

        public virtual string Owner { get; set; }
        public virtual string Owner_Description { get; set; }

        public void SetAttributeByID(WSProfileAttributeID Attribute, object pVal)
        {
            // Date attributes are the IDs listed here plus every ID between creation local date
            // and original modified local date in enum order.
            bool isDateTime = false;

            if (Attribute == WSProfileAttributeID.WSProfileAttrIDCreationDate ||
                Attribute == WSProfileAttributeID.WSProfileAttrIDProfileCheckedOut ||
                Attribute == WSProfileAttributeID.WSProfileAttrIDProfileLastModifiedDate ||
                Attribute == WSProfileAttributeID.WSProfileAttrIDAccessLocalDate ||
                Attribute == WSProfileAttributeID.WSProfileAttrIDVersionLocalDate ||
                Attribute == WSProfileAttributeID.WSProfileAttrIDDocumentLocalDate ||
                Attribute == WSProfileAttributeID.WSProfileAttrIDDocumentLocalDate ||
                Attribute == WSProfileAttributeID.WSProfileAttrIDLastModifyDate ||
                Attribute == WSProfileAttributeID.WSProfileAttrIDActivityDate ||
                Attribute == WSProfileAttributeID.WSProfileAttrIDReceivedDate ||
                (Attribute >= WSProfileAttributeID.WSProfileAttrIDCreationLocalDate &&
                Attribute <= WSProfileAttributeID.WSProfileAttrIDOriginalModLocalDate))
            {
                isDateTime = true;
            }

            // Age IDs given a value that is not already Int64 are parsed from its text; for
            // example, "12" is stored as 12L. Text that does not parse falls through and is stored
            // unchanged by the later branch.
            if (pVal != null)
            {
                if (Attribute == WSProfileAttributeID.WSProfileAttrIDAge 
                    || Attribute == WSProfileAttributeID.WSProfileAttrIDAuthorAge
                    || Attribute == WSProfileAttributeID.WSProfileAttrIDDocumentAge
                    || Attribute == WSProfileAttributeID.WSProfileAttrIDVersionAge)
                {
                    if (!(pVal is Int64))
                    {
                        Int64 temp;
                        if (Int64.TryParse(pVal.ToString(), out temp))
                        {
                            if (m_Fields.ContainsKey(Attribute))
                            {
                                m_Fields[Attribute] = temp;
                            }
                            else
                            {
                                m_Fields.Add(Attribute, temp);
                            }

                            return;
                        }
                    }
                }
            }

            // The save flags follow the same pattern: "True" or "false" text is stored as a bool,
            // and any other text falls through unchanged.
            if (pVal != null)
            {
                if (Attribute == WSProfileAttributeID.WSProfileAttrIDDocWillSave
                    || Attribute == WSProfileAttributeID.WSProfileAttrIDDocWillSaveAlways
                    || Attribute == WSProfileAttributeID.WSProfileAttrIDDocWillSaveAs
                    || Attribute == WSProfileAttributeID.WSProfileAttrIDDocWillSaveAsAlways)
                {
                    if (!(pVal is bool))
                    {
                        bool temp;
                        if (bool.TryParse(pVal.ToString(), out temp))
                        {
                            if (m_Fields.ContainsKey(Attribute))
                            {
                                m_Fields[Attribute] = temp;
                            }
                            else
                            {
                                m_Fields.Add(Attribute, temp);
                            }

                            return;
                        }
                    }
                }
            }

            // Tries a direct DateTime conversion first, then converts the value to Int64 and
            // passes it to MiscUtility.FromUnixTime, and stores new DateTime(0) when both fail, as
            // for "abc".
            if (isDateTime && pVal != null)
            {
                DateTime dt;

                try
                {
                    dt = (DateTime)Convert.ChangeType(pVal, typeof(DateTime));
                }
                catch
                {
                    try
                    {
                        dt = MiscUtility.FromUnixTime((Int64)Convert.ChangeType(pVal, typeof(Int64)));
                    }
                    catch
                    {
                        dt = new DateTime(0);
                    }
                }

                if (m_Fields.ContainsKey(Attribute))
                {
                    m_Fields[Attribute] = dt;
                }
                else
                {
                    m_Fields.Add(Attribute, dt);
                }
            }
            else
            {
                // A null value overwrites an existing entry with null but never adds a new key.
                if (m_Fields.ContainsKey(Attribute))
                    m_Fields[Attribute] = pVal;
                else
                {
                    if (pVal != null)
                        m_Fields.Add(Attribute, pVal);
                }
            }
        }

        /// <summary>
        /// A stored entry takes precedence even when its value is null. Only absent owner IDs fall
        /// back to the Owner and Owner_Description properties; any other absent ID returns null.
        /// </summary>
        public object GetAttributeValueByID(WSProfileAttributeID Attribute)
        {
            if (m_Fields.ContainsKey(Attribute))
            {
                return m_Fields[Attribute];
            }

            switch (Attribute)
            {
                case WSProfileAttributeID.WSProfileAttrIDOwner:
                    return Owner;
                case WSProfileAttributeID.WSProfileAttrIDOwnerDescription:
                    return Owner_Description;
                default:
                    return null;
            }
        }
    }
}
