/*
 * Wraps Microsoft.Win32.RegistryKey behind a disposable interface whose open and create methods
 * return the same interface rather than raw keys, so a caller can walk, read and edit a registry
 * tree entirely through this abstraction.
 */
using Microsoft.Win32;
using System;
using System.Security.AccessControl;

namespace daldaTia.Work.ADFS
{
    public interface IfIWorkRegistryKey : IDisposable
    {
        /// <summary>
        /// Has a setter as well as a getter, so the wrapped key can be replaced after the wrapper
        /// is created.
        /// </summary>
        Microsoft.Win32.RegistryKey Key { get; set; }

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
        /// Each overload pair mirrors a RegistryKey method, with the extra argument passed through
        /// as in the framework call.
        /// </summary>
        void DeleteSubKey(string subkey, bool throwOnMissingSubKey);

        void DeleteSubKeyTree(string subkey);

        void DeleteSubKeyTree(string subkey, bool throwOnMissingSubKey);

        void DeleteValue(string name);

        void DeleteValue(string name, bool throwOnMissingValue);

        string[] GetSubKeyNames();

        /// <summary>
        /// Offered alongside Dispose, which comes from IDisposable, so callers can release the key
        /// either way.
        /// </summary>
        void Close();
    }
}
