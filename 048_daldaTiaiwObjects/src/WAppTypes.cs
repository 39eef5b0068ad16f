/*
 * Searches a list of application types by extension or ID, comparing case-insensitively. The
 * single-item lookups return the first match or null. The batch methods split a comma-separated
 * list and call ItemByApp_Extension once per piece, then either collect the matches or join their
 * IDs into a string. FindAppTypesByExtension instead scans the whole list and returns every exact
 * match.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using daldaTia.IWInterfaces;

namespace daldaTia.iwObjects
{
    [DefaultMember("Name")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("B0B6E0FA-EFAE-420F-AB18-21E34FA80C5F")]
    [ProgId(("daldaTia.iwObjects.WAppTypes"))]
    public class WAppTypes : IWAppTypes
    {
        /// <summary>
        /// The list every lookup scans; when it is null or empty the single lookups return null and
        /// FindAppTypesByExtension returns an empty array.
        /// </summary>
        public List<WAppType> data { get; set; }

        #region Public Methods

        /// <summary>
        /// Trims whitespace, then all leading dots, before comparing; for example " ..PDF " becomes
        /// "PDF" and matches an entry whose App_Extension is "pdf".
        /// </summary>
        public IWAppType ItemByApp_Extension(String ext)
        {
            if (string.IsNullOrEmpty(ext))
                return null;

            ext = ext.Trim();
            if (ext.StartsWith("."))
                ext = ext.TrimStart('.');

            List<WAppType> datas = this.data;
            if (datas == null || datas.Count == 0)
                return null;

            WAppType iwType = null;
            WAppType result = null;

            for (int i = 0; i < this.data.Count; i++)
            {
                iwType = datas[i];
                // Null entries in the list are skipped rather than dereferenced.
                if (iwType != null)
                {
                    if (String.Compare(iwType.App_Extension, ext, true) == 0)
                    {
                        result = iwType;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Trims the ID and returns the first entry whose ID matches ignoring case, or null.
        /// </summary>
        public IWAppType ItemByApp_ID(String ID)
        {
            if (String.IsNullOrEmpty(ID))
                return null;

            ID = ID.Trim();

            List<WAppType> datas = this.data;
            if (datas == null || datas.Count == 0)
                return null;


            WAppType iwType = null;
            WAppType result = null;

            for (int i = 0; i < this.data.Count; i++)
            {
                iwType = datas[i];
                if (iwType != null)
                {
                    if (String.Compare(iwType.ID, ID, true) == 0)
                    {
                        result = iwType;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns null for null or empty input, otherwise an array with one entry per piece that
        /// matched, in input order; "pdf,xyz" with only pdf known yields one element.
        /// </summary>
        public IWAppType[] GetAppTypesByExtensions(String commaSeparated)
        {
            if(string.IsNullOrEmpty(commaSeparated)) 
                return null;

            List<IWAppType> result = new List<IWAppType>();

            String[] exts = commaSeparated.Split(',');
            if (exts != null && exts.Length > 0)
            {
                foreach (string ext in exts)
                {
                    IWAppType appType = this.ItemByApp_Extension(ext);
                    if (appType != null)
                        result.Add(appType);
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Unlike ItemByApp_Extension, the argument is not trimmed or stripped of dots, so ".pdf"
        /// will not match a stored "pdf"; a null entry gives a null App_Extension, which never
        /// equals the non-empty argument.
        /// </summary>
        public IWAppType[] FindAppTypesByExtension(String extension)
        {
            List<IWAppType> result = new List<IWAppType>();

            if (!string.IsNullOrEmpty(extension))
            {
                if (data != null)
                {
                    foreach (IWAppType type in data)
                    {
                        if (String.Compare(type?.App_Extension, extension, true, CultureInfo.InvariantCulture) == 0)
                        {
                            result.Add(type);
                        }
                    }
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Pieces that match contribute their ID, and pieces that do not contribute themselves with
        /// leading dots removed and upper-cased; with pdf mapped to ID "A", "pdf,.xyz" yields
        /// "A,XYZ".
        /// </summary>
        public string GetCommaSeparatedTypeIDsByExtensions(String commaSeparated)
        {
            if (string.IsNullOrEmpty(commaSeparated))
                return null;

            string result = string.Empty;

            String[] exts = commaSeparated.Split(',');
            if (exts != null && exts.Length > 0)
            {
                foreach (string ext in exts)
                {
                    IWAppType appType = this.ItemByApp_Extension(ext);
                    if (appType != null)
                    {
                        if (string.IsNullOrEmpty(result))
                            result = appType.ID;
                        else
                            result = result + "," + appType.ID;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(result))
                            result = ext.TrimStart('.').ToUpperInvariant();
                        else
                            result = result + "," + ext.TrimStart('.').ToUpperInvariant();
                    }
                }
            }

            return result;
        }
        #endregion
    }
}
