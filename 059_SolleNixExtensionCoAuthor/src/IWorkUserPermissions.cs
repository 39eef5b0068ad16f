/*
 * Keeps per-user access lists and two blanket flags, and answers read and write checks from them.
 * Add files an email under one right, and IsReadAllowed and IsWriteAllowed test those lists in a
 * fixed order. A Denied entry always wins, whatever other lists or flags apply. Every email match
 * ignores case, so adding and checking "A@x" and "a@x" refer to the same user. Clear resets
 * everything to the state the constructor creates.
 */
using daldaTia.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolleNix.Extension.CoAuthor
{
    /// <summary>
    /// Testable helper for daldaTia standard user rights: Write Permission, Deny All, Read Only, Read Write, Full Control, View Permission, Public Permission
    /// </summary>
    public class IWorkUserPermissions : IfIWorkUserPermissions
    {
        /// <summary>
        /// One list per right; Add never takes a user out of another list, so the same email can
        /// sit in several lists at once.
        /// </summary>
        protected List<string> _deniedAllUsers;
        protected List<string> _readOnlyUsers;
        protected List<string> _readWriteUsers;
        protected List<string> _fullControlUsers;

        public IWorkUserPermissions()
        {
            _deniedAllUsers = new List<string>();
            _readOnlyUsers = new List<string>();
            _readWriteUsers = new List<string>();
            _fullControlUsers = new List<string>();
            PublicPermission = false;
            ViewPermission = false;
        }

        #region interface members

        public bool PublicPermission { get; set; }
        public bool ViewPermission { get; set; }
        #endregion

        #region interface methods

        public void Clear()
        {
            _deniedAllUsers.Clear();
            _readOnlyUsers.Clear();
            _readWriteUsers.Clear();
            _fullControlUsers.Clear();
            PublicPermission = false;
            ViewPermission = false;
        }
        /// <summary>
        /// Checks run in order: a denied user gets false even when ViewPermission or
        /// PublicPermission is set. After that, either flag grants read to everyone, and otherwise
        /// membership in any of the read-only, read-write or full-control lists grants it. Example:
        /// a user in both readOnly and denied gets false.
        /// </summary>
        public bool IsReadAllowed(string userEmail)
        {
            if (_deniedAllUsers.Contains<string>(userEmail, StringComparer.OrdinalIgnoreCase))
                return false;
            if (ViewPermission || PublicPermission)
                return true;
            if (_readOnlyUsers.Contains<string>(userEmail, StringComparer.OrdinalIgnoreCase))
                return true;
            if (_readWriteUsers.Contains<string>(userEmail, StringComparer.OrdinalIgnoreCase))
                return true;
            if (_fullControlUsers.Contains<string>(userEmail, StringComparer.OrdinalIgnoreCase))
                return true;
            return false;
        }

        /// <summary>
        /// Write needs PublicPermission or membership in read-write or full-control. ViewPermission
        /// and the read-only list do not grant write, and a denied entry still overrides
        /// everything.
        /// </summary>
        public bool IsWriteAllowed(string userEmail)
        {
            if (_deniedAllUsers.Contains<string>(userEmail, StringComparer.OrdinalIgnoreCase))
                return false;
            if (PublicPermission)
                return true;
            if (_readWriteUsers.Contains<string>(userEmail, StringComparer.OrdinalIgnoreCase))
                return true;
            if (_fullControlUsers.Contains<string>(userEmail, StringComparer.OrdinalIgnoreCase))
                return true;
            return false;
        }

        /// <summary>
        /// Adds the email to the list for the given right unless a case-insensitive match is
        /// already there, so repeated calls leave no duplicates.
        /// </summary>
        public void Add(string userEmail, IWorkAccessRight right)
        {
            switch (right)
            {
                case IWorkAccessRight.ReadOnly:
                    if (!_readOnlyUsers.Contains<string>(userEmail, StringComparer.OrdinalIgnoreCase))
                        _readOnlyUsers.Add(userEmail);
                    break;
                case IWorkAccessRight.Denied:
                    if (!_deniedAllUsers.Contains<string>(userEmail, StringComparer.OrdinalIgnoreCase))
                        _deniedAllUsers.Add(userEmail);
                    break;
                case IWorkAccessRight.FullControl:
                    if (!_fullControlUsers.Contains<string>(userEmail, StringComparer.OrdinalIgnoreCase))
                        _fullControlUsers.Add(userEmail);
                    break;
                case IWorkAccessRight.ReadWrite:
                    if (!_readWriteUsers.Contains<string>(userEmail, StringComparer.OrdinalIgnoreCase))
                        _readWriteUsers.Add(userEmail);
                    break;
                default:
                    // Any other enum value, including a value cast from an undefined number,
                    // throws instead of being ignored.
                    throw new ArgumentOutOfRangeException(nameof(right));
            }
        }
        #endregion interface methods

        #region interface functions
        /// <summary>
        /// Factory that can be reassigned; by default it returns a new, empty permission set with
        /// both flags false.
        /// </summary>
        public static Func<IfIWorkUserPermissions> CreateInstance { get; set; } = () => new IWorkUserPermissions();

        #endregion
    }

}
