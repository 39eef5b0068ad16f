/*
 * Wraps a Microsoft.Win32 RegistryKey behind IWRegistryKey and forwards reads, writes, deletes and
 * enumeration to the held key. Subkeys that are opened or created come back wrapped through the
 * settable static CreateInstance factory. OpenBaseKey gives a settable entry point for root keys,
 * so callers can substitute other implementations.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using Microsoft.Win32;

namespace mibeRex
{
  [ExcludeFromCodeCoverage]
  public class WRegistryKey : IWRegistryKey, IDisposable
  {
    private bool disposedValue;
    public RegistryKey Key { get; set; }

    public WRegistryKey(RegistryKey key)
    {
      Key = key;
    }

    public IWRegistryKey OpenSubKey(string name)
    {
      return OpenSubKey(name, false);
    }

    public IWRegistryKey OpenSubKey(string name, bool writable)
    {
      RegistryKey key = Key.OpenSubKey(name, writable);
      // RegistryKey.OpenSubKey returns null for a missing subkey, so null is passed up instead of
      // a wrapper.
      if (key != null)
      {
        return CreateInstance(key);
      }

      return null;
    }

    public string[] GetValueNames() => Key.GetValueNames();

    public object GetValue(string name) => Key.GetValue(name);

    public object GetValue(string name, object defaultValue) => Key.GetValue(name, defaultValue);

    public IWRegistryKey CreateSubKey(string subkey)
    {
      RegistryKey key = Key.CreateSubKey(subkey);
      if (key != null)
      {
        return CreateInstance(key);
      }
      return null;
    }

    public void SetValue(string name, object value) => Key.SetValue(name, value);

    /// <summary>
    /// These single-argument delete overloads pass true, so a missing subkey or value throws.
    /// </summary>
    public void DeleteSubKey(string subkey) => DeleteSubKey(subkey, true);

    public void DeleteSubKey(string subkey, bool throwOnMissingSubKey) => Key.DeleteSubKey(subkey, throwOnMissingSubKey);

    public void DeleteSubKeyTree(string subkey) => DeleteSubKeyTree(subkey, true);

    public void DeleteSubKeyTree(string subkey, bool throwOnMissingSubKey) => Key.DeleteSubKeyTree(subkey, throwOnMissingSubKey);

    public void DeleteValue(string name) => DeleteValue(name, true);

    public void DeleteValue(string name, bool throwOnMissingValue) => Key.DeleteValue(name, throwOnMissingValue);

    public string[] GetSubKeyNames() => Key.GetSubKeyNames();

    public void Close() => Key.Close();

    /// <summary>
    /// OpenSubKey and CreateSubKey build their results through this factory, so replacing it
    /// changes what every wrapped subkey is.
    /// </summary>
    public static Func<RegistryKey, IWRegistryKey> CreateInstance { get; set; } = key => new WRegistryKey(key);

    public static Func<RegistryHive, RegistryView, IWRegistryKey> OpenBaseKey { get; set; } = (hKey, view) => new WRegistryKey(RegistryKey.OpenBaseKey(hKey, view));

    protected virtual void Dispose(bool disposing)
    {
      // The disposedValue flag makes repeated calls do nothing, and Key is disposed only on the
      // Dispose() path.
      if (!disposedValue)
      {
        if (disposing)
        {
          Key.Dispose();
        }

        disposedValue = true;
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  }
}
