/*
 * Wraps a Win32 RegistryKey behind IfIWorkRegistryKey and owns it: Dispose and Close release the
 * underlying key. Opening or creating a subkey returns a new wrapper around the child key, or null
 * when the runtime returns null, so each child must be disposed separately from its parent. The
 * shorter overloads pass defaults: OpenSubKey opens read-only, and DeleteSubKey, DeleteSubKeyTree
 * and DeleteValue throw when the target is missing.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security.AccessControl;
using Microsoft.Win32;

namespace daldaTia.Utilities
{
    [ExcludeFromCodeCoverage]
    public class IWorkRegistryKey : IfIWorkRegistryKey, IDisposable
    {
        public IWorkRegistryKey( RegistryKey key )
        {
            this.Key = key;
        }

        public void Dispose()
        {
            Dispose( true );
            GC.SuppressFinalize( this );
        }

        /// <summary>
        /// With disposing true the wrapped key is disposed; with false nothing happens, since the
        /// class has no finalizer and holds no native handle of its own.
        /// </summary>
        protected virtual void Dispose( bool disposing )
        {
            if( disposing )
            {
                Key.Dispose();
            }
        }

        /// <summary>
        /// Public and settable, so the wrapped key can be read or replaced directly; Dispose and
        /// Close act on whichever key is set at the time.
        /// </summary>
        public RegistryKey Key { get; set; }

        public static readonly System.Func<RegistryKey, IfIWorkRegistryKey> CreateInstance = ( key ) => new IWorkRegistryKey( key );

        /// <summary>
        /// OpenBaseKey opens a hive in a chosen registry view, so the 32-bit or 64-bit view can be
        /// selected whatever the process's own bitness.
        /// </summary>
        public static System.Func<RegistryHive, RegistryView, IfIWorkRegistryKey> OpenBaseKey { get; set; } = ( hKey, view ) => new IWorkRegistryKey( RegistryKey.OpenBaseKey( hKey, view ) );

        public IfIWorkRegistryKey OpenSubKey( string name )
        {
            return OpenSubKey( name, false );
        }

        public IfIWorkRegistryKey OpenSubKey( string name, bool writable )
        {
            // Key.OpenSubKey returns null when the subkey does not exist, and that null passes
            // through as the result.
            RegistryKey k = Key.OpenSubKey( name, writable );
            return  k != null ? IWorkRegistryKey.CreateInstance( k ) : null;
        }

        public IfIWorkRegistryKey OpenSubKey( string name, RegistryKeyPermissionCheck permissionCheck, RegistryRights rights )
        {
            // The permission check and rights set the access that the returned key is opened with.
            RegistryKey k = Key.OpenSubKey( name, permissionCheck, rights );
            return k != null ? IWorkRegistryKey.CreateInstance( k ) : null;
        }

        public string[] GetValueNames()
        {
            return Key.GetValueNames();
        }

        /// <summary>
        /// Returns null when no value with this name exists.
        /// </summary>
        public object GetValue( string name )
        {
            return Key.GetValue( name );
        }

        public object GetValue( string name, object defaultValue )
        {
            // defaultValue is returned instead when the name is missing.
            return Key.GetValue( name, defaultValue );
        }

        public IfIWorkRegistryKey CreateSubKey( string subkey )
        {
            // CreateSubKey opens the subkey if it already exists and creates it otherwise; either
            // way the key is opened for writing.
            RegistryKey k = Key.CreateSubKey( subkey );
            return k != null ? IWorkRegistryKey.CreateInstance( k ) : null;
        }

        public IfIWorkRegistryKey CreateSubKey( string subkey, RegistryKeyPermissionCheck permissionCheck )
        {
            RegistryKey k = Key.CreateSubKey( subkey, permissionCheck );
            return k != null ? IWorkRegistryKey.CreateInstance( k ) : null;
        }

        public void SetValue( string name, object value )
        {
            // The registry type of the stored value is inferred from the .NET type of value.
            Key.SetValue( name, value );
        }

        public void SetValue( string name, object value, RegistryValueKind valueKind )
        {
            Key.SetValue( name, value, valueKind );
        }

        public void DeleteSubKey( string subkey )
        {
            DeleteSubKey( subkey, true );
        }

        public void DeleteSubKey( string subkey, bool throwOnMissingSubKey )
        {
            Key.DeleteSubKey( subkey, throwOnMissingSubKey );
        }

        public void DeleteSubKeyTree( string subkey )
        {
            DeleteSubKeyTree( subkey, true );
        }

        public void DeleteSubKeyTree( string subkey, bool throwOnMissingSubKey )
        {
            // Removes the subkey together with all of its child keys and values.
            Key.DeleteSubKeyTree( subkey, throwOnMissingSubKey );
        }

        public void DeleteValue( string name )
        {
            DeleteValue( name, true );
        }

        public void DeleteValue( string name, bool throwOnMissingValue )
        {
            Key.DeleteValue( name, throwOnMissingValue );
        }

        public string[] GetSubKeyNames()
        {
            return Key.GetSubKeyNames();
        }

        public void Close()
        {
            Key.Close();
        }
    }
}
