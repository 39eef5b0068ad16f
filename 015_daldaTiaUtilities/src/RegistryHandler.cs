/*
 * Wraps Microsoft.Win32 registry reads and writes so callers get a default value or an empty list
 * instead of an exception in most cases. Overloads that take only a key name use
 * HKEY_CURRENT_USER. Hive-based overloads without a view use the 64-bit view. Only the
 * RegistryKey-root string read and the string write log failures through Log; the other methods
 * swallow errors silently.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;

namespace daldaTia.Utilities
{
    public static class RegistryHandler
    {
        public static string GetStringValue(RegistryKey RegistryRoot, string rootKeyName, string valueName, string defaultValue)
        {
            // The default is returned when the key is missing, when the value is missing or when
            // any exception is thrown.
            string retVal = defaultValue;

            try
            {
                using (RegistryKey k = RegistryRoot.OpenSubKey(rootKeyName))
                {
                    if (k != null)
                    {
                        object o = k.GetValue(valueName);
                        if (o != null)
                        {
                            // ToString turns any value kind into text, so a DWORD of 5 comes back
                            // as "5".
                            retVal = o.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("Registry read error: " + rootKeyName + @"\" + valueName, ex);
            }
            return retVal;
        }

        public static string GetStringValue(string rootKeyName, string valueName, string defaultValue)
        {
            return GetStringValue(Registry.CurrentUser, rootKeyName, valueName, defaultValue);
        }

        public static string GetStringValue(RegistryHive hive, string sKeyName, string sValueName, string sDefaultValue)
        {
            // Registry64 makes a 32-bit process on 64-bit Windows read the 64-bit view instead of
            // the redirected WOW6432Node keys.
            return GetStringValue(hive, RegistryView.Registry64, sKeyName, sValueName, sDefaultValue);
        }

        public static string GetStringValue(RegistryHive hive, RegistryView view, string sKeyName, string sValueName, string sDefaultValue)
        {
            string retVal = sDefaultValue;

            try
            {
                // If the hive cannot be opened, the exception lands in the empty catch and the
                // default is returned without logging.
                using (RegistryKey localKey = RegistryKey.OpenBaseKey(hive, view))
                using (RegistryKey rkVersion = localKey?.OpenSubKey(sKeyName))
                {
                    if (rkVersion != null)
                    {
                        object oVersion = rkVersion.GetValue(sValueName);
                        if (oVersion != null)
                        {
                            retVal = oVersion.ToString();
                        }
                        rkVersion.Close();
                    }
                }
            }
            catch { }

            return retVal;
        }

        public static void SetStringValue(string rootKeyName, string valueName, string value)
        {
            try
            {
                // CreateSubKey opens the key, or creates it along with any missing parent keys,
                // with write access. The string is stored as a REG_SZ value.
                using (RegistryKey k = Registry.CurrentUser.CreateSubKey(rootKeyName, RegistryKeyPermissionCheck.ReadWriteSubTree))
                {
                    if (k != null)
                    {
                        k.SetValue(valueName, value);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("Registry write error: " + rootKeyName + @"\" + valueName, ex);
            }
        }

        public static List<string> GetValueNames(RegistryHive hive, string Path)
        {
            return GetValueNames(hive, RegistryView.Registry64, Path);
        }

        public static List<string> GetValueNames(RegistryHive hive, RegistryView view, string Path)
        {
            try
            {
                using (RegistryKey localKey = RegistryKey.OpenBaseKey(hive, view))
                using (RegistryKey regRule = localKey?.OpenSubKey(Path, false))
                {
                    if (regRule != null)
                    {
                        // A missing key skips this and falls through to an empty list.
                        return new List<string>(regRule.GetValueNames());
                    }
                }
            }
            catch { }

            return new List<string>();
        }

        public static List<string> GetSubKeyNames(RegistryHive hive, string path)
        {
            return GetSubKeyNames(hive, RegistryView.Registry64, path);
        }

        public static List<string> GetSubKeyNames(RegistryHive hive, RegistryView view, string path)
        {
            try
            {
                using (RegistryKey localKey = RegistryKey.OpenBaseKey(hive, view))
                using (RegistryKey regRule = localKey?.OpenSubKey(path, false))
                {
                    // For a missing key, regRule is null, so the List constructor gets null and
                    // throws. The catch turns that into the empty list below.
                    return new List<string>(regRule?.GetSubKeyNames());
                }
            }
            catch { }

            return new List<string>();
        }

        public static int GetDWORDValue(string rootKeyName, string valueName, int nDefaultValue)
        {
            return GetDWORDValue(Registry.CurrentUser, rootKeyName, valueName, nDefaultValue);
        }

        public static int GetDWORDValue(RegistryKey hkKey, string strKeyLocation, string strKeyValueName, int nDefaultValue)
        {
            // If hkKey is null, rk is null and the default is returned. Only GetValue is inside
            // the try, so errors from opening the key reach the caller.
            using (RegistryKey rk = hkKey?.OpenSubKey(strKeyLocation, false))
            {
                object oValue = null;
                try
                {
                    oValue = rk?.GetValue(strKeyValueName);
                }
                catch { }

                // The direct cast requires a value stored as a DWORD. Any other stored kind fails
                // the cast outside the try.
                return oValue != null ? ((int)oValue) : nDefaultValue;
            }
        }

        public static void SetDWORDValue(string strKeyLocation, string strKeyValueName, int intValue)
        {
            SetDWORDValue(Registry.CurrentUser, strKeyLocation, strKeyValueName, intValue);
        }

        public static void SetDWORDValue(RegistryKey hkKey, string strKeyLocation, string strKeyValueName, int intValue)
        {
            // The key is created if it is missing. Only SetValue failures are swallowed.
            using (RegistryKey rk = hkKey?.CreateSubKey(strKeyLocation))
            {
                try
                {
                    // Writing with RegistryValueKind.DWord explicitly lets GetDWORDValue's int
                    // cast read the value back.
                    rk?.SetValue(strKeyValueName, intValue, RegistryValueKind.DWord);
                }
                catch { }
            }
        }
    }
}
