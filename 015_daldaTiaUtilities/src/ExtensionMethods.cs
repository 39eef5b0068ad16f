using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace daldaTia.Utilities
{
    /// <summary>
    /// Conversions of registry/option values and facts about an assembly's file.
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// True when the value converts: a bool, "true"/"false", or a number (non-zero is true).
        /// Otherwise result is false and so is the return value.
        /// </summary>
        public static bool ToBoolean(this object value, out bool result)
        {
            result = false;
            if (value == null)
                return false;
            if (value is bool b)
            {
                result = b;
                return true;
            }

            string text = Convert.ToString(value, CultureInfo.InvariantCulture).Trim();
            if (bool.TryParse(text, out result))
                return true;

            if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out long number))
            {
                result = number != 0;
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when the value is an integer number; result is 0 otherwise.
        /// </summary>
        public static bool ToInteger(this object value, out int result)
        {
            result = 0;
            if (value == null)
                return false;
            if (value is int i)
            {
                result = i;
                return true;
            }
            return int.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
        }

        /// <summary>
        /// The full path of the assembly's file (its code base, so a shadow copy still names the original).
        /// </summary>
        public static string GetFullPath(this Assembly assembly)
        {
            string codeBase = assembly.CodeBase;
            if (!string.IsNullOrEmpty(codeBase) && Uri.TryCreate(codeBase, UriKind.Absolute, out Uri uri) && uri.IsFile)
                return Path.GetFullPath(uri.LocalPath);
            return assembly.Location;
        }

        public static string GetDirectoryName(this Assembly assembly)
        {
            return Path.GetDirectoryName(assembly.GetFullPath());
        }

        /// <summary>
        /// The file version of the assembly's file, e.g. "10.3.0.12".
        /// </summary>
        public static string GetFileVersion(this Assembly assembly)
        {
            return FileVersionInfo.GetVersionInfo(assembly.GetFullPath()).FileVersion;
        }
    }
}
