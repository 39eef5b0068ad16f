/*
 * Wraps RegistryKey behind an interface so registry access can be replaced. IWorkRegistry hands
 * out wrappers around the root hives. Each open or create call on a wrapper returns a new wrapper
 * made through CreateInstance, or null when the framework returns no key. The one-argument
 * overloads of OpenSubKey, DeleteSubKey, DeleteSubKeyTree and DeleteValue fill in default flags
 * and forward to the fuller overload.
 */
using System;
using Microsoft.Win32;
using System.Diagnostics.CodeAnalysis;
using System.Security.AccessControl;

namespace daldaTia.Work.ADFS
{
    [ExcludeFromCodeCoverage]
    public static class IWorkRegistry
    {
        /// <summary>
        /// Each call makes a new wrapper around the shared hive key. Disposing that wrapper
        /// disposes the hive key it holds.
        /// </summary>
        public static Func<IfIWorkRegistryKey> CurrentUser { get; set; } = () => { return IWorkRegistryKey.CreateInstance(Registry.CurrentUser); };
        public static Func<IfIWorkRegistryKey> LocalMachine { get; set; } = () => { return IWorkRegistryKey.CreateInstance(Registry.LocalMachine); };
        public static Func<IfIWorkRegistryKey> ClassesRoot { get; set; } = () => { return IWorkRegistryKey.CreateInstance(Registry.ClassesRoot); };
    }

    [ExcludeFromCodeCoverage]
    public class IWorkRegistryKey : IfIWorkRegistryKey, IDisposable
    {
        /// <summary>
        /// Public and settable, so callers can reach or replace the underlying key. Every member
        /// forwards to whatever key is held at call time.
        /// </summary>
        public RegistryKey Key { get; set; }

        public IWorkRegistryKey(RegistryKey key)
        {
            this.Key = key;
        }

        /// <summary>
        /// Disposes Key through the disposing branch, then calls GC.SuppressFinalize on this
        /// wrapper.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                Key.Dispose();
            }
        }

        public IfIWorkRegistryKey OpenSubKey(string name)
        {
            // Opens read-only. Write access requires the two-argument overload with writable set
            // to true.
            return OpenSubKey(name, false);
        }

        public IfIWorkRegistryKey OpenSubKey(string name, bool writable)
        {
            // RegistryKey.OpenSubKey returns null when the subkey is missing. That null is passed
            // back to the caller as is, and no wrapper is made.
            RegistryKey key = Key.OpenSubKey(name, writable);
            if (key != null)
            {
                return IWorkRegistryKey.CreateInstance(key);
            }
            return null;
        }

        public IfIWorkRegistryKey OpenSubKey(string name, RegistryKeyPermissionCheck permissionCheck, RegistryRights rights)
        {
            RegistryKey key = Key.OpenSubKey(name, permissionCheck, rights);
            if (key != null)
            {
                return IWorkRegistryKey.CreateInstance(key);
            }
            return null;
        }

        public string[] GetValueNames()
        {
            return Key.GetValueNames();
        }

        public object GetValue(string name)
        {
            // Returns null when the value name does not exist. The overload below returns
            // defaultValue instead.
            return Key.GetValue(name);
        }

        public object GetValue(string name, object defaultValue)
        {
            return Key.GetValue(name, defaultValue);
        }

        public IfIWorkRegistryKey CreateSubKey(string subkey)
        {
            // A new wrapper is returned only when the framework gives back a key, so callers must
            // handle null.
            RegistryKey key = Key.CreateSubKey(subkey);
            if (key != null)
            {
                return IWorkRegistryKey.CreateInstance(key);
            }
            return null;
        }

        public IfIWorkRegistryKey CreateSubKey(string subkey, RegistryKeyPermissionCheck permissionCheck)
        {
            RegistryKey key = Key.CreateSubKey(subkey, permissionCheck);
            if (key != null)
            {
                return IWorkRegistryKey.CreateInstance(key);
            }
            return null;
        }

        public void SetValue(string name, object value)
        {
            Key.SetValue(name, value);
        }

        public void SetValue(string name, object value, RegistryValueKind valueKind)
        {
            Key.SetValue(name, value, valueKind);
        }

        public void DeleteSubKey(string subkey)
        {
            // true makes a missing subkey throw, matching RegistryKey's own single-argument
            // behaviour.
            DeleteSubKey(subkey, true);
        }

        public void DeleteSubKey(string subkey, bool throwOnMissingSubKey)
        {
            Key.DeleteSubKey(subkey, throwOnMissingSubKey);
        }

        public void DeleteSubKeyTree(string subkey)
        {
            DeleteSubKeyTree(subkey, true);
        }

        public void DeleteSubKeyTree(string subkey, bool throwOnMissingSubKey)
        {
            Key.DeleteSubKeyTree(subkey, throwOnMissingSubKey);
        }

        public void DeleteValue(string name)
        {
            DeleteValue(name, true);
        }

        public void DeleteValue(string name, bool throwOnMissingValue)
        {
            Key.DeleteValue(name, throwOnMissingValue);
        }

        public string[] GetSubKeyNames()
        {
            return Key.GetSubKeyNames();
        }

        public void Close()
        {
            Key.Close();
        }

        public static Func<RegistryKey, IfIWorkRegistryKey> CreateInstance { get; set; } = (key) => { return new IWorkRegistryKey(key); };
    }
}
