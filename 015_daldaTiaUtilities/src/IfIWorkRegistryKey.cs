/*
 * Mirrors RegistryKey, but every subkey it opens or creates comes back as another disposable
 * IfIWorkRegistryKey. A caller walking a path therefore has a separate object to dispose at each
 * level.
 */
using System;
using Microsoft.Win32;
using System.Security.AccessControl;

namespace daldaTia.Utilities
{
    public interface IfIWorkRegistryKey : IDisposable
    {
        /// <summary>
        /// Key has a setter, so the wrapped RegistryKey can be replaced after construction.
        /// </summary>
        RegistryKey Key { get; set; }
        /// <summary>
        /// RegistryKey.OpenSubKey returns null when the subkey is missing, and it opens the key
        /// read-only unless writable is true.
        /// </summary>
        IfIWorkRegistryKey OpenSubKey(string name);
        IfIWorkRegistryKey OpenSubKey(string name, bool writable);
        IfIWorkRegistryKey OpenSubKey(string name, RegistryKeyPermissionCheck permissionCheck, RegistryRights rights);
        string[] GetValueNames();
        object GetValue(string name);
        object GetValue(string name, object defaultValue);
        IfIWorkRegistryKey CreateSubKey(string subkey);
        IfIWorkRegistryKey CreateSubKey(string subkey, RegistryKeyPermissionCheck permissionCheck);
        void SetValue(string name, object value);
        void SetValue(string name, object value, RegistryValueKind valueKind);
        void DeleteSubKey(string subkey);
        /// <summary>
        /// The bool overloads choose whether a missing subkey or value throws or is silently
        /// ignored.
        /// </summary>
        void DeleteSubKey(string subkey, bool throwOnMissingSubKey);
        void DeleteSubKeyTree(string subkey);
        void DeleteSubKeyTree(string subkey, bool throwOnMissingSubKey);
        void DeleteValue(string name);
        void DeleteValue(string name, bool throwOnMissingValue);
        string[] GetSubKeyNames();
        void Close();
    }
}
