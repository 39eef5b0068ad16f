/*
 * Builds a flat, one-field-per-attribute snapshot of a single document profile for offline use. It
 * combines values read from an IWDocument with file-system facts about the local copy at a given
 * path and about its folder. The parameterless constructor keeps the defaults declared below,
 * while the three-argument constructor overwrites them in one pass. Profile attributes are fetched
 * by ID and passed through small parse helpers that report failure, so a missing, empty or
 * unparsable value leaves the field as it was instead of throwing. Description fields are read
 * only after their matching custom value has been set, so the order of the blocks in the
 * constructor matters.
 */
using System;
using System.IO;
using System.Net;
using daldaTia.IWInterfaces;

namespace iwPortable
{
    public class iwPortableDocument
    {
        /// <summary>
        /// These date defaults are taken from DateTime.Now when the object is created; the filling
        /// constructor replaces this one with the file's last access time.
        /// </summary>
        public DateTime activity_date = DateTime.Now;
        public string author = string.Empty;
        /// <summary>
        /// Starts as null and stays null when the comment attribute is missing or its text is
        /// empty.
        /// </summary>
        public string comment;
        public string custom1;
        public string custom2;
        public string custom3;
        public string custom4;
        public string custom5;
        public string custom6;
        public string custom7;
        public string custom8;
        public string custom9;
        public string custom10;
        public string custom11;
        public string custom12;
        public string custom13;
        public string custom14;
        public string custom15;
        public string custom16;
        /// <summary>
        /// custom17 to custom28 are nullable so that null can mean the attribute was absent or
        /// failed to parse as a long, a date or a bool.
        /// </summary>
        public long? custom17;
        public long? custom18;
        public long? custom19;
        public long? custom20;
        public DateTime? custom21;
        public DateTime? custom22;
        public DateTime? custom23;
        public DateTime? custom24;
        public bool? custom25;
        public bool? custom26;
        public bool? custom27;
        public bool? custom28;
        public string custom29;
        public string custom30;
        /// <summary>
        /// Descriptions are filled only for custom1 to custom12, custom29 and custom30, and only
        /// when the matching value is not null; once filled, a missing description becomes an empty
        /// string rather than null.
        /// </summary>
        public string author_description;
        public string operator_description;
        public string custom1_description;
        public string custom2_description;
        public string custom3_description;
        public string custom4_description;
        public string custom5_description;
        public string custom6_description;
        public string custom7_description;
        public string custom8_description;
        public string custom9_description;
        public string custom10_description;
        public string custom11_description;
        public string custom12_description;
        public string custom29_description;
        public string custom30_description;
        public string @class = string.Empty;
        public DateTime create_date = DateTime.Now;
        public string database = string.Empty;
        /// <summary>
        /// Stays 0 when the parameterless constructor is used.
        /// </summary>
        public long document_number;
        public string default_security = string.Empty;
        public DateTime edit_date = DateTime.Now;
        public DateTime edit_profile_date = DateTime.Now;
        public string @extension = string.Empty;
        public DateTime file_create_date = DateTime.Now;
        public DateTime file_edit_date = DateTime.Now;
        public string id = string.Empty;
        public string iwl = string.Empty;
        public string last_user = string.Empty;
        public string name = string.Empty;
        public string @operator = string.Empty;
        public string subclass = string.Empty;
        public long size;
        public string type = string.Empty;
        public string in_use_by = string.Empty;
        /// <summary>
        /// Stored as text so that a trailing plus can mark a personal virtual document.
        /// </summary>
        public string version = "0";
        public string workspace_id = string.Empty;
        public string workspace_name = string.Empty;
        public bool has_attachment;
        public bool in_use;
        public bool is_checked_out;
        public bool is_hipaa;
        public bool is_most_recent_activity = true;
        /// <summary>
        /// Fixed type tag that no constructor changes.
        /// </summary>
        public string wstype = "document";

        /// <summary>
        /// Leaves every field at its declared default: empty strings, "0" for version, the
        /// construction time for dates and null for the optional values.
        /// </summary>
        public iwPortableDocument()
        {
        }

        /// <summary>
        /// filepath must name an existing file, because FileInfo.Length throws
        /// FileNotFoundException otherwise; di supplies the workspace fields and wDoc supplies the
        /// profile values.
        /// </summary>
        public iwPortableDocument(IWDocument wDoc, string filepath, DirectoryInfo di)
        {
            var fi = new FileInfo(filepath);
            create_date = wDoc.CreateDate;
            // All three edit dates come from the local file's last write time rather than from the
            // profile, so changes made to the local copy show up in them.
            edit_date = fi.LastWriteTime;
            edit_profile_date = fi.LastWriteTime;
            name = wDoc.Description;
            document_number = wDoc.DocNum;

            // Appends a plus for personal virtual documents: version number 3 with
            // nVirtualDocPersonal gives "3+", and any other type gives "3".
            version = wDoc.VersionNumber + (wDoc.VirtualDocumentType == IWEnumVirtualDocumentType.nVirtualDocPersonal
                         ? "+"
                         : "");
            database = wDoc.Database;
            file_create_date = fi.CreationTime;
            file_edit_date = fi.LastWriteTime;
            // id and workspace_id are URL-encoded full paths behind an "offline!" prefix, so each
            // path maps to its own id; for example C:\a b.doc becomes offline!C%3A%5Ca+b.doc.
            id = "offline!" + WebUtility.UrlEncode(fi.FullName);
            size = fi.Length;
            workspace_id = "offline!" + WebUtility.UrlEncode(di.FullName);
            workspace_name = di.Name;
            // FileInfo.Extension includes the dot, so ".docx" is stored as "docx", and a file with
            // no extension gives an empty string.
            extension = TrimExtension(fi.Extension);
            type = wDoc.Type;
            author = wDoc.Author;
            @operator = wDoc.Operator;
            @class = wDoc.Class;
            subclass = wDoc.SubClass;
            last_user = wDoc.LastUser;
            default_security = wDoc.DefaultSecurity;
            iwl = wDoc.IWL;
            // activity_date comes from the file's last access time, not from the profile.
            activity_date = fi.LastAccessTime;
            is_checked_out = wDoc.IsCheckedOut;
            in_use = wDoc.InUse;
            in_use_by = wDoc.in_use_by;

            // outdata is reused by every string lookup; its value is only used when the helper
            // returns true.
            string outdata;
            // Each lookup keeps the field's current value, which is null here, when the attribute
            // is null or its text is empty.
            author_description = TryGetAttributeAsString(wDoc.GetAttributeValueByID(WSProfileAttributeID.nAuthorDesc),
                out outdata)
                ? outdata
                : author_description;
            operator_description = TryGetAttributeAsString(
                wDoc.GetAttributeValueByID(WSProfileAttributeID.nOperatorDesc), out outdata)
                ? outdata
                : operator_description;
            comment = TryGetAttributeAsString(wDoc.GetAttributeValueByID(WSProfileAttributeID.nComment), out outdata)
                ? outdata
                : comment;
            // custom1 and custom2 are copied straight from wDoc properties and skip the empty-text
            // check the other custom strings get, so they can hold empty strings where the others
            // would stay null.
            custom1 = wDoc.Custom1;
            custom2 = wDoc.Custom2;
            custom3 = TryGetAttributeAsString(wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom3), out outdata)
                ? outdata
                : custom3;
            custom4 = TryGetAttributeAsString(wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom4), out outdata)
                ? outdata
                : custom4;
            custom5 = TryGetAttributeAsString(wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom5), out outdata)
                ? outdata
                : custom5;
            custom6 = TryGetAttributeAsString(wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom6), out outdata)
                ? outdata
                : custom6;
            custom7 = TryGetAttributeAsString(wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom7), out outdata)
                ? outdata
                : custom7;
            custom8 = TryGetAttributeAsString(wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom8), out outdata)
                ? outdata
                : custom8;
            custom9 = TryGetAttributeAsString(wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom9), out outdata)
                ? outdata
                : custom9;
            custom10 = TryGetAttributeAsString(wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom10), out outdata)
                ? outdata
                : custom10;
            custom11 = TryGetAttributeAsString(wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom11), out outdata)
                ? outdata
                : custom11;
            custom12 = TryGetAttributeAsString(wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom12), out outdata)
                ? outdata
                : custom12;
            custom13 = TryGetAttributeAsString(wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom13), out outdata)
                ? outdata
                : custom13;
            custom14 = TryGetAttributeAsString(wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom14), out outdata)
                ? outdata
                : custom14;
            custom15 = TryGetAttributeAsString(wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom15), out outdata)
                ? outdata
                : custom15;
            custom16 = TryGetAttributeAsString(wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom16), out outdata)
                ? outdata
                : custom16;
            // These checks must run after the custom values above are assigned; a null custom
            // value skips its description, which then stays null.
            if (custom1 != null)
                custom1_description = GetAttributeAsString(
                    wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom1Description));
            if (custom2 != null)
                custom2_description = GetAttributeAsString(
                    wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom2Description));
            if (custom3 != null)
                custom3_description = GetAttributeAsString(
                    wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom3Description));
            if (custom4 != null)
                custom4_description = GetAttributeAsString(
                    wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom4Description));
            if (custom5 != null)
                custom5_description = GetAttributeAsString(
                    wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom5Description));
            if (custom6 != null)
                custom6_description = GetAttributeAsString(
                    wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom6Description));
            if (custom7 != null)
                custom7_description = GetAttributeAsString(
                    wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom7Description));
            if (custom8 != null)
                custom8_description = GetAttributeAsString(
                    wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom8Description));
            if (custom9 != null)
                custom9_description = GetAttributeAsString(
                    wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom9Description));
            if (custom10 != null)
                custom10_description = GetAttributeAsString(
                    wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom10Description));
            if (custom11 != null)
                custom11_description = GetAttributeAsString(
                    wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom11Description));
            if (custom12 != null)
                custom12_description = GetAttributeAsString(
                    wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom12Description));

            // Text that does not parse as a whole number, such as "12.5" or "abc", or a number
            // outside the long range, leaves the field null; "42" gives 42.
            long outdataint;
            custom17 = GetAttributeAsLong(wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom17), out outdataint)
                ? outdataint
                : custom17;
            custom18 = GetAttributeAsLong(wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom18), out outdataint)
                ? outdataint
                : custom18;
            custom19 = GetAttributeAsLong(wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom19), out outdataint)
                ? outdataint
                : custom19;
            custom20 = GetAttributeAsLong(wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom20), out outdataint)
                ? outdataint
                : custom20;

            DateTime outdataDate;
            // Dates are parsed with DateTime.TryParse under the current culture, so the same text
            // can give a different date, or fail, on machines with other culture settings.
            custom21 = GetAttributeAsDate(wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom21), out outdataDate)
                ? outdataDate
                : custom21;
            custom22 = GetAttributeAsDate(wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom22), out outdataDate)
                ? outdataDate
                : custom22;
            custom23 = GetAttributeAsDate(wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom23), out outdataDate)
                ? outdataDate
                : custom23;
            custom24 = GetAttributeAsDate(wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom24), out outdataDate)
                ? outdataDate
                : custom24;

            bool outdatabool;
            // bool.TryParse accepts only "True" or "False" in any letter case; values like "1" or
            // "yes" leave the field null.
            custom25 = GetAttributeAsBool(wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom25), out outdatabool)
                ? outdatabool
                : custom25;
            custom26 = GetAttributeAsBool(wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom26), out outdatabool)
                ? outdatabool
                : custom26;
            custom27 = GetAttributeAsBool(wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom27), out outdatabool)
                ? outdatabool
                : custom27;
            custom28 = GetAttributeAsBool(wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom28), out outdatabool)
                ? outdatabool
                : custom28;

            // custom29 and custom30 are read as strings, like custom3 to custom16, and get their
            // descriptions below.
            custom29 = TryGetAttributeAsString(wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom29),
                out outdata)
                ? outdata
                : custom29;
            custom30 = TryGetAttributeAsString(wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom30),
                out outdata)
                ? outdata
                : custom30;

            if (custom29 != null)
                custom29_description = GetAttributeAsString(
                    wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom29Description));
            if (custom30 != null)
                custom30_description = GetAttributeAsString(
                    wDoc.GetAttributeValueByID(WSProfileAttributeID.nCustom30Description));
        }

        /// <summary>
        /// Turns any attribute value into text with ToString and maps null to an empty string, so
        /// callers never receive null.
        /// </summary>
        private string GetAttributeAsString(object value)
        {
            if (value == null) return string.Empty;
            return value.ToString();
        }

        /// <summary>
        /// Returns true only for a non-null value with non-empty text; outvalue is always set, and
        /// is an empty string when the input is null.
        /// </summary>
        private bool TryGetAttributeAsString(object value, out string outvalue)
        {
            outvalue = GetAttributeAsString(value);
            return (value != null && !string.IsNullOrEmpty(outvalue));
        }

        /// <summary>
        /// Converts through the text form, so a boxed number and its string form parse the same
        /// way; null becomes an empty string, which fails and leaves outvalue at 0.
        /// </summary>
        private bool GetAttributeAsLong(object value, out long outvalue)
        {
            var str = GetAttributeAsString(value);
            return long.TryParse(str, out outvalue);
        }

        /// <summary>
        /// Uses the same text-based route as the long helper; on failure outvalue is
        /// DateTime.MinValue.
        /// </summary>
        private bool GetAttributeAsDate(object value, out DateTime outvalue)
        {
            var str = GetAttributeAsString(value);
            return DateTime.TryParse(str, out outvalue);
        }

        private bool GetAttributeAsBool(object value, out bool outvalue)
        {
            var str = GetAttributeAsString(value);
            return bool.TryParse(str, out outvalue);
        }

        /// <summary>
        /// Removes all leading dots, so ".docx" and "..docx" both give "docx".
        /// </summary>
        private string TrimExtension(string ext)
        {
            return ext.TrimStart('.');
        }
    }
}
