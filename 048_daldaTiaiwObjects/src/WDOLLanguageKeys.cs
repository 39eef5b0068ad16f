/*
 * A COM-visible IWDOLLanguageKeys implementation that keeps no state. Every query returns null or
 * empty strings, so callers always see no language keys and no default key.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using daldaTia.IWInterfaces;

namespace daldaTia.iwObjects
{
    [Serializable]
    [ExcludeFromCodeCoverage]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("674DA474-A682-4478-88E7-57A4BBE6F02B")]
    public class WDOLLanguageKeys : IWDOLLanguageKeys
    {
        public void GetAllValues(out object idolTypes, out object idolCaptions, out string defaultType)
        {
            string noIdol = null;
            defaultType = null;
            idolTypes = idolCaptions = noIdol;
        }

        public string GetDefaultKey()
        {
            return "";
        }

        public string GetLastSelectedKey(out string caption)
        {
            caption = "";
            return "";
        }

        /// <summary>
        /// The argument is ignored, so a later GetLastSelectedKey call still returns empty strings.
        /// </summary>
        public void SetSelectedKey(string langKey)
        {
            // do nothing
        }
    }
}
