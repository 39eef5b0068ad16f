using System;
using Microsoft.Win32;

namespace mibeRex
{
  /// <summary>
  /// A registry key behind an interface (shape of daldaTia.Utilities' IfIWorkRegistryKey);
  /// WRegistryKey wraps a RegistryKey with it. Dispose closes the key.
  /// </summary>
  public interface IWRegistryKey : IDisposable
  {
    RegistryKey Key { get; set; }
    IWRegistryKey OpenSubKey(string name);
    IWRegistryKey OpenSubKey(string name, bool writable);
    string[] GetValueNames();
    object GetValue(string name);
    object GetValue(string name, object defaultValue);
    IWRegistryKey CreateSubKey(string subkey);
    void SetValue(string name, object value);
    void DeleteSubKey(string subkey);
    void DeleteSubKey(string subkey, bool throwOnMissingSubKey);
    void DeleteSubKeyTree(string subkey);
    void DeleteSubKeyTree(string subkey, bool throwOnMissingSubKey);
    void DeleteValue(string name);
    void DeleteValue(string name, bool throwOnMissingValue);
    string[] GetSubKeyNames();
    void Close();
  }
}
