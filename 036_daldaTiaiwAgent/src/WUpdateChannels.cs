/*
 * Models update channels and their products, builds them from an IPC update-available message, and
 * compares snapshots. Parse checks every channel and product and returns null on the first invalid
 * entry, discarding what it had built. The IsIdentical methods nest from the channel set to each
 * channel to each product. They compare strings without regard to case and treat any missing field
 * as not identical, so snapshots with gaps never compare equal. Clone makes deep copies down to
 * the product level.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using daldaTia.Utilities;
using daldaTia.iwObjects;

namespace daldaTia.iwAgent
{
    public class WUpdatedProductDetail
    {
        public string Description { get; set; }
        public string ID { get; set; }
        public bool UpToDate { get; set; }
        public bool Installed { get; set; }
        public bool Updated { get; set; }

        /// <summary>
        /// Copies all five fields into a new instance; the strings are shared, which is harmless
        /// because strings are immutable.
        /// </summary>
        public WUpdatedProductDetail Clone()
        {
            return new WUpdatedProductDetail
            {
                ID = ID,
                Description = Description,
                UpToDate = UpToDate,
                Installed = Installed,
                Updated = Updated
            };
        }

        /// <summary>
        /// False when other is null or either side lacks ID or Description, so a detail with an
        /// empty ID is not identical even to itself. ID and Description ignore case, and the three
        /// flags must match exactly; "ABC"/"Suite" against "abc"/"SUITE" with equal flags gives
        /// true.
        /// </summary>
        public bool IsIdentical (WUpdatedProductDetail other)
        {
            if (other == null)
            {
                return false;
            }

            if (String.IsNullOrEmpty(Description) || String.IsNullOrEmpty(other.Description))
            {
                return false;
            }

            if (String.IsNullOrEmpty(ID) || String.IsNullOrEmpty(other.ID))
            {
                return false;
            }

            if (String.Compare(ID, other.ID, ignoreCase: true) != 0)
            {
                return false;
            }

            if (String.Compare(Description, other.Description, ignoreCase: true) != 0)
            {
                return false;
            }

            if (UpToDate != other.UpToDate)
            {
                return false;
            }

            if (Installed != other.Installed)
            {
                return false;
            }

            if (Updated != other.Updated)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns Description, which may be null.
        /// </summary>
        public override string ToString()
        {
            return Description;
        }
    }

    public class WUpdateChannel
    {
        public string ID { get; set; }
        public string Description { get; set; }
        public string WhatIsNew { get; set; }
        public WUpdatedProductDetail[] Products { get; set; }
        public DateTime? UpdateDueDate { get; set; }

        /// <summary>
        /// Clones each product into a new array, so changing a product on the copy leaves the
        /// original untouched; a null Products stays null.
        /// </summary>
        public WUpdateChannel Clone ()
        {
            WUpdateChannel item = new WUpdateChannel();
            item.ID = ID;
            item.Description = Description;
            item.WhatIsNew = WhatIsNew;
            item.UpdateDueDate = UpdateDueDate;
            if (Products != null)
            {
                List<WUpdatedProductDetail> tmpList = new List<WUpdatedProductDetail>();
                foreach (WUpdatedProductDetail p in Products)
                {
                    tmpList.Add(p.Clone());
                }
                item.Products = tmpList.ToArray();
            }
            else
            {
                item.Products = null;
            }
            return item;
        }

        /// <summary>
        /// True when at least one product has UpToDate false. Null or empty Products gives false,
        /// and flags [true, false, true] give true.
        /// </summary>
        public bool IsUpdateAvailable
        {
            get
            {
                if (Products == null || !Products.Any())
                {
                    return false;
                }

                bool ret = false;
                foreach (WUpdatedProductDetail p in Products)
                {
                    if (!p.UpToDate)
                    {
                        ret = true;
                    }
                }

                return ret;
            }
        }

        /// <summary>
        /// Both sides need a non-empty ID, Description, WhatIsNew and product list. The strings
        /// then compare without regard to case, the product counts must be equal, and the due dates
        /// must agree.
        /// </summary>
        public bool IsIdentical(WUpdateChannel other)
        {
            if (other == null)
            {
                return false;
            }

            if (String.IsNullOrEmpty(ID) || String.IsNullOrEmpty(other.ID))
            {
                return false;
            }

            if (String.IsNullOrEmpty(Description) || String.IsNullOrEmpty(other.Description))
            {
                return false;
            }

            if (String.IsNullOrEmpty(WhatIsNew) || String.IsNullOrEmpty(other.WhatIsNew))
            {
                return false;
            }

            if (Products == null || !Products.Any() || other.Products == null || !other.Products.Any())
            {
                return false;
            }

            if (String.Compare(ID, other.ID, ignoreCase: true) != 0)
            {
                return false;
            }

            if (String.Compare(Description, other.Description, ignoreCase: true) != 0)
            {
                return false;
            }

            if (String.Compare(WhatIsNew, other.WhatIsNew, ignoreCase: true) != 0)
            {
                return false;
            }

            if (Products.Length != other.Products.Length)
            {
                return false;
            }

            // Both dates null passes and exactly one null fails. When both are set, the DateTime
            // values must be equal, and DateTime equality compares ticks without regard to Kind.
            if ((UpdateDueDate == null && other.UpdateDueDate != null) ||
        (UpdateDueDate != null && other.UpdateDueDate == null) ||
        (UpdateDueDate != null && other.UpdateDueDate != null && UpdateDueDate.Value != other.UpdateDueDate.GetValueOrDefault()))
            {
                return false;
            }

            // Matching runs one way only: each product of other must equal some product here. With
            // equal counts and duplicates, other [A, A] against this [A, B] still gives true.
            foreach (WUpdatedProductDetail p in other.Products)
            {
                bool found = false;
                foreach (WUpdatedProductDetail p2 in Products)
                {
                    if (p.IsIdentical(p2))
                    {
                        found = true;
                        break; // one match is enough
                    }
                }
                if (!found)
                {
                    return false;
                }
            }

            return true;
        }
    }
    
    /// <summary>
    /// A set of update channels with the chosen channel's ID and two settings flags; the result of
    /// Parse.
    /// </summary>
    public class WUpdateChannels
    {
        public String SelectedChannelID { get; set; }
        public WUpdateChannel[] Channels { get; set; }

        /// <summary>
        /// Looked up again on every read through GetChannelByID; null when the ID matches no
        /// channel or the list is empty.
        /// </summary>
        public WUpdateChannel SelectedChannel
        {
            get
            {
                return GetChannelByID(SelectedChannelID);
            }
        }

        public bool AutoDownload { get; set; }
        public bool DisableChannelSelection { get; set; }

        /// <summary>
        /// Linear scan in which the first case-insensitive match wins. String.Compare treats two
        /// nulls as equal, so a null id matches a channel whose ID is null.
        /// </summary>
        public WUpdateChannel GetChannelByID (string id)
        {
            if (Channels == null || !Channels.Any())
            {
                return null;
            }

            WUpdateChannel ch = null;
            foreach (WUpdateChannel _ch in Channels)
            {
                if (String.Compare(_ch.ID, id, ignoreCase: true) == 0)
                {
                    ch = _ch;
                    break;
                }
            }

            return ch;
        }

        /// <summary>
        /// Same scan as GetChannelByID, but on Description.
        /// </summary>
        public WUpdateChannel GetChannelByDescription(string description)
        {
            if (Channels == null || !Channels.Any())
            {
                return null;
            }

            WUpdateChannel ch = null;
            foreach (WUpdateChannel _ch in Channels)
            {
                if (String.Compare(_ch.Description, description, ignoreCase: true) == 0)
                {
                    ch = _ch;
                    break;
                }
            }

            return ch;
        }

        /// <summary>
        /// Needs a non-empty selected ID and channel list on both sides. The selected IDs must
        /// match without regard to case, both flags must agree, and the channel counts must be
        /// equal. Every channel of other must then be identical to some channel here.
        /// </summary>
        public bool IsIdentical (WUpdateChannels other)
        {
            if (other == null)
            {
                return false;
            }

            if (String.IsNullOrEmpty(SelectedChannelID) || String.IsNullOrEmpty(other.SelectedChannelID))
            {
                return false;
            }

            if (Channels == null || !Channels.Any() || other.Channels == null || !other.Channels.Any())
            {
                return false;
            }

            if (String.Compare(SelectedChannelID, other.SelectedChannelID, ignoreCase: true) != 0)
            {
                return false;
            }

            if (AutoDownload != other.AutoDownload)
            {
                return false;
            }

            if (DisableChannelSelection != other.DisableChannelSelection)
            {
                return false;
            }

            if (Channels.Length != other.Channels.Length)
            {
                return false;
            }

            // The same one-way matching as for products, so duplicate channels on one side can
            // still pass when the counts agree.
            foreach (WUpdateChannel ch in other.Channels)
            {
                bool found = false;
                foreach (WUpdateChannel ch2 in Channels)
                {
                    if (ch.IsIdentical(ch2))
                    {
                        found = true;
                        break;  // one match is enough. if it exists in our channels then there is not need to be updated information
                    }
                }
                if (!found)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Logs and returns null when the data or its channel list is missing or empty, or the
        /// selected channel is empty. It does the same when any channel lacks ID, Description,
        /// WhatIsNew or products, or any product lacks ID or Description. Otherwise every field is
        /// copied across unchanged.
        /// </summary>
        public static WUpdateChannels Parse (WIPCUpdateAvailableData data)
        {
            if (data == null || data.UpdateChannels == null || data.UpdateChannels.Channels == null || !data.UpdateChannels.Channels.Any())
            {
                Log.Error("empty channel list in update message, abort");
                return null;
            }

            if (String.IsNullOrEmpty(data.UpdateChannels.SelectedChannel))
            {
                Log.Error("missing selected channel in update message, abort");
                return null;
            }

            bool allOK = true;

            List<string> installedProductNames = new List<string>();
            List<WUpdateChannel> channels = new List<WUpdateChannel>(data.UpdateChannels.Channels.Length);
            foreach (WIPCUpdateChannel ch in data.UpdateChannels.Channels)
            {
                if (String.IsNullOrEmpty(ch.ID) || String.IsNullOrEmpty(ch.Description) || String.IsNullOrEmpty(ch.WhatIsNew) || ch.Products == null || !ch.Products.Any())
                {
                    Log.Error("invalid channel found in update message, abort");
                    allOK = false;
                    break;
                }

                WUpdateChannel channel = new WUpdateChannel();
                channel.ID = ch.ID;
                channel.Description = ch.Description;
                channel.WhatIsNew = ch.WhatIsNew;
                // The due date is copied as it stands; no conversion is done here.
                channel.UpdateDueDate = ch.UtcUpdateDueDateObject;

                List<WUpdatedProductDetail> products = new List<WUpdatedProductDetail>(ch.Products.Length);
                foreach (WIPCUpdatedProductDetail d in ch.Products)
                {
                    if (String.IsNullOrEmpty(d.ID) || String.IsNullOrEmpty(d.Description))
                    {
                        Log.Error("invalid product found in update message, abort");
                        allOK = false;
                        // This break only leaves the product loop; the allOK check below then
                        // leaves the channel loop.
                        break;
                    }

                    products.Add(new WUpdatedProductDetail
                    {
                        Description = d.Description,
                        ID = d.ID,
                        UpToDate = d.UpToDate,
                        Installed = d.Installed,
                        Updated = d.Updated
                    });

                    if ((ch.ID == data.UpdateChannels.SelectedChannel) && d.Installed)
                    {
                        installedProductNames.Add(d.Description);
                    }
                }
                if (!allOK)
                {
                    break;
                }

                channel.Products = products.ToArray();
                channels.Add(channel);
            }
            if (!allOK)
            {
                return null;
            }

            // SelectedChannelID is not checked against the parsed channels, so SelectedChannel can
            // still resolve to null.
            return new WUpdateChannels
            {
                SelectedChannelID = data.UpdateChannels.SelectedChannel,
                Channels = channels.ToArray(),
                AutoDownload = data.UpdateChannels.AutoDownload,
                DisableChannelSelection = data.UpdateChannels.DisableChannelSelection
            };
        }
    }
}
