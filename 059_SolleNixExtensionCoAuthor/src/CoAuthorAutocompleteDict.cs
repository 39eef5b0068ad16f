/*
 * Keeps a per-user table of co-author emails and display names in memory and uses it to fill an
 * autocomplete list box. The table is read from and written back to one registry key under the
 * current user. Load merges the stored entries into LookupTable, and Add inserts new pairs keyed
 * by lowercased email. Save replaces the whole key with at most 100 entries. FillinAutocompleteBox
 * clears the box and lists the entries whose email or name starts with the typed text, ordered by
 * name.
 */
using daldaTia.Utilities;
using System;
using System.Collections.Generic;

namespace SolleNix.Extension.CoAuthor
{
    public class CoAuthorAutocompleteDict : IfCoAuthorAutoCompleteWorker
    {
        public CoAuthorAutocompleteDict ()
        {
            LookupTable = new Dictionary<string, string> ();
        }

        /// <summary>
        /// Keyed by lowercased email, with the display name as value; Load and Add both lowercase
        /// before the duplicate check, so emails that differ only in case collapse to the first one
        /// stored.
        /// </summary>
        public Dictionary<string, string> LookupTable { get; set; }

        public void Load ()
        {
            string path = @"software\jaldenex\worksite\8.0\lanlebex\autocompleteex\coauthoring";
            using (IfIWorkRegistryKey key = IWorkRegistry.CurrentUser.Invoke().OpenSubKey (path, false)) 
            {
                if (key == null)
                {
                    return; 
                }

                var values = key.GetValueNames ();
                if (values == null || values.Length == 0) {
                    return;
                }

                // Each value name in the key is an email and its data is the display name; entries
                // already in the table win, and data that is missing, not a string or empty is
                // dropped.
                foreach (var email in key.GetValueNames()) {
                    string lowerEmail = email.ToLowerInvariant ();

                    if (LookupTable.ContainsKey (lowerEmail))
                    {
                        continue;
                    }

                    string displayName = (key.GetValue (lowerEmail, "") as string) ?? "";
                    if (!string.IsNullOrEmpty (displayName))
                    {
                        LookupTable.Add (lowerEmail, displayName);
                    }
                }
            }
        }

        public bool Add (string key, string value) 
        {
            // Null and empty count alike as missing for either argument, and both raise
            // ArgumentNullException.
            if (string.IsNullOrEmpty (key)) 
            {
                throw new ArgumentNullException ("key");
            }
            if (string.IsNullOrEmpty (value)) 
            {
                throw new ArgumentNullException ("value");
            }

            // Lowercasing here matches Load, so after adding "A@x" a later Add of "a@x" returns
            // false and leaves the first value in place.
            string lowerEmail = key.ToLowerInvariant ();

            // Duplicate items are not allowed
            if (LookupTable.ContainsKey(lowerEmail))
            {
                return false;
            }

            LookupTable.Add (lowerEmail, value);
            return true;
        }

        public void Save ()
        {
            string path = @"software\jaldenex\worksite\8.0\lanlebex\autocompleteex\coauthoring";

            // Clean previous records in the registry database
            IWorkRegistry.CurrentUser.Invoke().DeleteSubKey (path, false);
            // Because the key was deleted first, entries past the cap are gone from the registry
            // rather than left over from an earlier save.
            using (IfIWorkRegistryKey key = IWorkRegistry.CurrentUser.Invoke().CreateSubKey (path)) 
            {
                // Limit number of the history records to 100
                int count = 0;
                // The entries kept are the first ones in the dictionary's enumeration order; the
                // counter stops the loop right after the hundredth write.
                foreach (var email in LookupTable.Keys)
                {
                    key.SetValue (email, LookupTable[email]);
                    if (++count == 100)
                    {
                        break;
                    }
                }
            }
        }

        public void FillinAutocompleteBox(object boxObject, string pattern) {
            IfIWorkListBox list = boxObject as IfIWorkListBox;
            if (list == null) 
            {
                throw new ArgumentOutOfRangeException ("boxObject", "box object type is not IfIWorkListBox");
            }

            // Old items are removed first so the box shows only results for this pattern; a box
            // that is not an IfIWorkListBox is refused before anything changes.
            list.ClearItems ();

            SortedList<string, OneDriveUser> match;
            this.GetMatches (pattern, out match);
            foreach (var item in match) 
            {
                list.AddItem (item.Value);
            }
        }

        /// <summary>
        /// Get matched result in the lookup table
        /// </summary>
        /// <param name="pattern">the string that are used to match the item in the lookup table</param>
        /// <param name="matches">the matched result sorted alphabetically in ascending order of the name records</param>
        protected void GetMatches (string pattern, out SortedList<string, OneDriveUser> matches)
        {
            // Results are keyed by display name, so when two emails share a name only the first
            // one met is listed. Example: with pattern "jo", "john@x"/"Smith" matches on email and
            // "ann@x"/"Joan" matches on name.
            matches = new SortedList<string, OneDriveUser> ();

            foreach (string email in LookupTable.Keys)
            {
                string name = LookupTable [email];
                if (IsMatch (email, pattern) || IsMatch (name, pattern)) 
                {
                    // The matched result is sorted alphabetically in ascending order of the name records
                    if (!matches.ContainsKey(name)) 
                    {
                        matches.Add (name, new OneDriveUser 
                            { 
                                DisplayName = name,
                                Email = email
                            });
                    }
                }
            }
        }

        protected bool IsMatch (string key, string pattern)
        {
            // Case-insensitive ordinal prefix test; an empty pattern matches every entry.
            return key.StartsWith (pattern, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Settable so another factory can be swapped in; the default returns a fresh, empty table
        /// that still needs Load.
        /// </summary>
        public static Func<IfCoAuthorAutoCompleteWorker> CreateInstance { get; set; } = 
            () => {
                return new CoAuthorAutocompleteDict ();
            };
    }
}
