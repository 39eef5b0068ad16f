/*
 * Fills the same kind of autocomplete list box as the registry-backed worker, but from a user
 * lookup on the library passed to the constructor. Load, Add and Save do nothing, and Add always
 * reports success, so nothing is kept between calls. Each fill clears the box, asks the library
 * for users matching the pattern, and lists those that have an email, ordered by email.
 */
using daldaTia.Utilities;
using System;
using System.Collections.Generic;

namespace SolleNix.Extension.CoAuthor
{
    public class CoAuthorAutocompleteOnline : IfCoAuthorAutoCompleteWorker
    {
        public CoAuthorAutocompleteOnline (IfIWorkLibrary o) 
        {
            Library = o;
        }

        public IfIWorkLibrary Library { get; set; } = null;

        public void Load () 
        {
        }

        public bool Add (string key, string value) 
        {
            return true;
        }

        public void Save ()
        {
        }

        public void FillinAutocompleteBox(object boxObject, string pattern) {
            IfIWorkListBox list = boxObject as IfIWorkListBox;
            if (list == null) 
            {
                throw new ArgumentOutOfRangeException ("boxObject", "box object type is not IfIWorkListBox");
            }

            list.ClearItems ();

            SortedList<string, OneDriveUser> match;
            this.GetMatches (pattern, out match);
            foreach (var item in match) 
            {
                list.AddItem (item.Value);
            }
        }

        /// <summary>
        /// Virtual so a derived worker can supply matches another way. A null Library, or a null or
        /// empty lookup result, leaves the box empty, and users with a blank email are skipped.
        /// </summary>
        protected virtual void GetMatches (string pattern, out SortedList<string, OneDriveUser> matches)
        {
            matches = new SortedList<string, OneDriveUser> ();

            IfIWorkUser[] users = Library?.LookupUser (pattern);
            if (users == null || users.Length == 0) 
            {
                return;
            }

            foreach (var user in users) 
            {
                string email = user.Email;
                if (string.IsNullOrWhiteSpace (email)) 
                {
                    continue;
                }

                matches.Add (email, new OneDriveUser 
                    { 
                        DisplayName = user.FullName,
                        Email = email
                    });
            }
        }

        /// <summary>
        /// Settable factory that takes the library to search.
        /// </summary>
        public static Func<IfIWorkLibrary, IfCoAuthorAutoCompleteWorker> CreateInstance { get; set; } = 
            (IfIWorkLibrary o) => {
                return new CoAuthorAutocompleteOnline (o);
            };
    }
}
