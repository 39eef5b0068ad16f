/*
 * Defines the data types that are passed into and handed back from picker calls, most of them as
 * strings carried in ArrayLists or as JSON. WObject wraps a deserialized JSON object and finds
 * values by a case-insensitive search that descends into nested objects and arrays, and WObjects
 * builds a list of them from a JSON array. The open-type filter, save-type filter and action
 * classes parse "Description@Index|Types" or "Description@Number" strings, and their list classes
 * turn ArrayLists of such strings into typed lists and back through ToArrayList. The preset filter
 * lists number their entries from zero in insertion order, which is what each DefaultFilterIndex
 * refers to. The allowed-selection-type classes and WObjectPermissions build string lists and JSON
 * text from flags, string constants or arbitrary objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;

namespace daldaTia.Work.Tools
{
    /// <summary>
    /// Acts only as the enclosing scope for the nested data types below; it holds no fields and
    /// none of the nested types read or write anything on an instance of it.
    /// </summary>
    public class WPickerData
    {
        /// <summary>
        /// Creates an empty container; no nested type needs an instance of WPickerData, so they can
        /// all be created directly as WPickerData.WObject and so on.
        /// </summary>
        public WPickerData() { }

        /// <summary>
        /// WObject is basically a Dictionary<string,object>
        /// Use ProfileAsJson to get the JSON string of the object
        /// The initial data can be loaded from a JSON string
        /// </summary>
        public class WObject
        {
            /// <summary>
            /// Backing store for every lookup and for ProfileAsJson. It can be null, and both
            /// GetValueByName overloads and ProfileAsJson check for that. Values keep whatever
            /// shape the JSON serializer or the caller gave them: nested dictionaries and arrays
            /// are searched later, and other values are returned as they are.
            /// </summary>
            protected Dictionary<string, object> Properties { get; set; }

            /// <summary>
            /// Deserializes the JSON text into the property dictionary. The text must describe a
            /// JSON object at the top level, because the target type is a string-keyed dictionary.
            /// Unlike the dictionary constructor, no null check is made here, so any error comes
            /// from JavaScriptSerializer itself.
            /// </summary>
            public WObject(string profileAsJson)
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                this.Properties = serializer.Deserialize<Dictionary<string, object>>(profileAsJson);
            }

            /// <summary>
            /// Stores the caller's dictionary by reference rather than copying it, so later changes
            /// the caller makes to that dictionary show up in lookups and in ProfileAsJson. A null
            /// argument is rejected so that a WObject built this way always starts with a
            /// dictionary.
            /// </summary>
            public WObject(Dictionary<string, object> profileAsObject)
            {
                if (profileAsObject == null)
                    throw new ArgumentNullException("profileAsObject");

                this.Properties = profileAsObject;
            }

            /// <summary>
            /// Returns the value found for the name "id" anywhere in the object, as text. For
            /// {"name":"a","item":{"ID":42}} the top level has no id key, so the search reaches the
            /// nested object, matches "ID" regardless of case and returns 42, which becomes "42".
            /// The result is null when no id exists or when the matched value is itself null.
            /// </summary>
            public string ID
            {
                get
                {
                    object id = this["id"];
                    return id == null ? null : id.ToString();
                }
            }

            /// <summary>
            /// Serializes the whole current dictionary back to JSON, including nested dictionaries
            /// and arrays, so a WObject built from JSON can be passed on as JSON again. A null
            /// dictionary gives null rather than an empty JSON object.
            /// </summary>
            public string ProfileAsJson
            {
                get
                {
                    if (Properties != null)
                    {
                        JavaScriptSerializer serializer = new JavaScriptSerializer();
                        return serializer.Serialize(Properties);
                    }

                    return null;
                }
            }

            /// <summary>
            /// A read-only indexer with the same search rules as GetValueByName; there is no
            /// setter, so values can only change through the dictionary that was passed in.
            /// </summary>
            public object this[string name]
            {
                get { return GetValueByName(name); }
            }

            /// <summary>
            /// Public entry point. It starts the recursive search at the top-level dictionary.
            /// </summary>
            public object GetValueByName(string name)
            {
                return GetValueByName(name, Properties);
            }

            /// <summary>
            /// Searches one dictionary level fully before descending. The first pass checks every
            /// key at this level. Only if none match does the second pass recurse into child
            /// dictionaries and arrays, in the dictionary's enumeration order, returning the first
            /// non-null hit. A shallow key therefore wins over a deeper one. For
            /// {"a":{"id":1},"id":2} the result is 2, not 1. A null or empty dictionary ends that
            /// branch with null.
            /// </summary>
            protected object GetValueByName(string name, Dictionary<string, object> properties)
            {
                if (properties == null || properties.Count == 0)
                    return null;

                //Search for the name in the current properties first...
                foreach (KeyValuePair<string, object> pair in properties)
                {
                    // The case-insensitive comparison (third argument true) means "Id", "ID" and
                    // "id" all match the same key. The first key that matches in enumeration order
                    // is returned. If the matched value is null, null comes back, and a caller one
                    // level up treats that the same as not found and keeps looking in later
                    // siblings.
                    if (String.Compare(pair.Key, name, true) == 0)
                        return pair.Value;
                }

                //Not found in the current properties, move on to "children"
                //if there are any...
                foreach (KeyValuePair<string, object> pair in properties)
                {
                    // A nested JSON object is searched with the same two-pass rule. A null result
                    // here does not stop the loop: the next child is tried, so a name missing from
                    // one branch can still be found in a later one.
                    if (pair.Value is Dictionary<string, object>)
                    {
                        object value = GetValueByName(name, pair.Value as Dictionary<string, object>);
                        if (value != null)
                            return value;
                    }
                    else if (pair.Value is object[])
                    {
                        // Arrays have no keys of their own, so they are handed to the array
                        // overload, which looks inside their elements. The value passed on is
                        // never null, because the is-check above has already matched.
                        object value = GetValueByName(name, pair.Value as object[]);
                        if (value != null)
                            return value;
                    }
                }

                //Nothing found here...
                return null;
            }

            /// <summary>
            /// Visits array elements in order and returns the first non-null value found inside
            /// them. Only dictionary and nested-array elements are searched. Strings, numbers and
            /// other scalar elements are skipped, because a name can only be matched as a
            /// dictionary key. For [[{"id":7}]] the inner array is searched in turn and 7 is
            /// returned.
            /// </summary>
            protected object GetValueByName(string name, object[] properties)
            {
                foreach (object itemRoot in properties)
                {
                    if (itemRoot is Dictionary<string, object>)
                    {
                        object value = GetValueByName(name, itemRoot as Dictionary<string, object>);
                        if (value != null)
                            return value;
                    }
                    else if (itemRoot is object[])
                    {
                        object value = GetValueByName(name, itemRoot as object[]);
                        if (value != null)
                            return value;
                    }
                }

                // Reached when no element holds the name, or when the array is empty.
                return null;
            }
        }

        /// <summary>
        /// List<WPickerData.WObject> with an added constructor
        /// to init the list from a PickFolders/PickWorkspaces
        /// response string/profiles Json string. 
        /// </summary>
        public class WObjects : List<WObject>
        {
            /// <summary>
            /// Creates an empty list to be filled with Add.
            /// </summary>
            public WObjects() { }

            /// <summary>
            /// Null, empty or whitespace-only text leaves the list empty instead of throwing, so an
            /// empty response can be passed straight in.
            /// </summary>
            public WObjects(string profilesAsJson)
            {
                if (!String.IsNullOrWhiteSpace(profilesAsJson))
                {
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    // The top level must be a JSON array, because the text is deserialized as
                    // object[]. A single JSON object is not accepted here.
                    var items = serializer.Deserialize<object[]>(profilesAsJson);
                    // Each element is cast with "as", so an element that is not a JSON object
                    // becomes null, and the WObject constructor then throws ArgumentNullException.
                    // The exception ends construction, so a partly filled list is never returned.
                    foreach (var item in items)
                        Add(new WObject(item as Dictionary<string, object>));
                }
            }
        }

        /// <summary>
        /// Filter used when building OpenType calls to the 
        /// WPickOpenFileMethod...
        /// Each filter is made up of a description, a unique 
        /// filter index and a list of file types in addition to
        /// allowing syntactic sugar through the constructors
        /// and appropriate properties/functions.
        /// </summary>
        public class WOpenTypeFilter
        {
            public WOpenTypeFilter() { }

            /// <summary>
            /// Parses text in the form produced by ToString, for example "Text files@3|TXT, CSV",
            /// which yields Description "Text files", FilterIndex 3 and Types ["TXT","CSV"]. Null,
            /// empty or whitespace-only text is rejected before any splitting is done.
            /// </summary>
            public WOpenTypeFilter(string formattedFilterString)
            {
                if (String.IsNullOrWhiteSpace(formattedFilterString))
                    throw new ArgumentNullException("formattedFilterString");

                // Both separators are split in one call, so their order is not checked: "A|3@TXT"
                // also produces three parts. The only rule enforced is that the whole string has
                // exactly one '@' and one '|' between them.
                string[] items = formattedFilterString.Split(new char[] { '@', '|' });
                // Any other count is rejected. A description that itself contains '@' or '|' adds
                // parts and fails here, so such descriptions cannot survive a trip through
                // ToString and back.
                if (items.Length != 3)
                    throw new ArgumentOutOfRangeException("formattedFilterString");

                // Only the description is trimmed here. The index text goes to the conversion as
                // it is, and the type names are trimmed one by one in SetTypesValue.
                Description = items[0].Trim();
                // The index text must be a non-negative whole number that fits in a uint. Text
                // such as "x" makes Convert.ChangeType throw FormatException, and "-1" or a value
                // above 4294967295 throws OverflowException.
                FilterIndex = (uint)Convert.ChangeType(items[1], typeof(uint));
                // The third part is always split, even when it is empty. "All files@0|" therefore
                // gives Types as one empty string instead of null, so a filter created with null
                // types comes back from its own ToString text with a single empty entry.
                SetTypesValue(items[2].Split(new char[] { ',' }));
            }

            /// <summary>
            /// Builds a filter directly, for example with a resource description, a running index
            /// and a comma list from WConstants.OpenTypes. The description is required and trimmed.
            /// Null, empty or whitespace-only type text leaves Types null, which is how the preset
            /// lists build their first all-files entry.
            /// </summary>
            public WOpenTypeFilter(string description, uint index, string commaDelimitedTypesString)
            {
                if (String.IsNullOrWhiteSpace(description))
                    throw new ArgumentNullException("description");

                Description = description.Trim();
                FilterIndex = index;
                if (!String.IsNullOrWhiteSpace(commaDelimitedTypesString))
                    SetTypesValue(commaDelimitedTypesString.Split(new char[] { ',' }));
            }

            /// <summary>
            /// Public setters allow each value to be changed after construction. Values set this
            /// way skip the trimming and the empty-description check that the constructors apply.
            /// </summary>
            public string Description { get; set; }
            public uint FilterIndex { get; set; }
            public string[] Types { get; set; }

            /// <summary>
            /// Produces "Description@Index|Types", the exact form the string constructor parses.
            /// For Description "Docs", FilterIndex 2 and Types ["DOCX","DOC"] it returns
            /// "Docs@2|DOCX,DOC". Null Types gives an empty third part, so "Docs@2|".
            /// </summary>
            public override string ToString()
            {
                return
                    String.Format("{0}@{1}|{2}",
                     Description,
                     FilterIndex,
                     (Types == null ? "" : String.Join(",", Types)));
            }

            /// <summary>
            /// Copies the items into a new array with each one trimmed, so " XLA" and "XLA" end up
            /// the same. For "XLAM, XLA, XLL" the result is ["XLAM","XLA","XLL"]. String.Split
            /// always returns at least one element, so at both call sites the Any check is true and
            /// Types is always assigned.
            /// </summary>
            private void SetTypesValue(string[] items)
            {
                if (items.Any())
                {
                    Types = new string[items.Length];
                    for (int j = 0; j < items.Length; j++)
                        Types[j] = items[j].Trim();
                }
            }
        }

        /// <summary>
        /// A list of WOpenTypeFilter's with an added constructor
        /// to init the list from an ArrayList of Strings.
        /// Each of the Strings must match the following format:
        /// "{0}@{1}|{2}" => String.Format("{0}@{1}|{2}", Description, FilterIndex, String.Join(",", Types))
        /// </summary>
        public class WOpenTypeFilters : List<WOpenTypeFilter>
        {
            /// <summary>
            /// Creates an empty list to be filled with Add.
            /// </summary>
            public WOpenTypeFilters() { }

            /// <summary>
            /// Turns an ArrayList of "Description@Index|Types" strings into filters in list order.
            /// A null ArrayList is rejected as a whole. A null element fails on ToString, and a
            /// malformed element throws from the WOpenTypeFilter constructor, so the list is never
            /// returned half built.
            /// </summary>
            public WOpenTypeFilters(ArrayList formattedFilterStrings)
            {
                if (formattedFilterStrings == null)
                    throw new ArgumentNullException("formattedFilterStrings");

                // Each element's ToString is used, so elements need not be strings, as long as
                // their text has the filter format.
                foreach (object formattedString in formattedFilterStrings)
                    Add(new WOpenTypeFilter(formattedString.ToString()));
            }

            /// <summary>
            /// Inverse of the ArrayList constructor. Each filter becomes its ToString text, in list
            /// order, so the result can be passed back into that constructor.
            /// </summary>
            public ArrayList ToArrayList()
            {
                ArrayList list = new ArrayList();
                foreach (WOpenTypeFilter filter in this)
                    list.Add(filter.ToString());

                return list;
            }
        }

        /// <summary>
        /// Handy list of pre-defined OpenType filters for use
        /// by WPickOpenFile...
        /// 
        /// NOTE: Make sure to use the correct DefaultFilterIndex when 
        /// setting the FilterIndex to be passed to WPickOpenFile...
        /// </summary>
        public class WordOpenTypeFilters : WOpenTypeFilters
        {
            /// <summary>
            /// Builds a fixed list whose FilterIndex values run from 0 to 14 in insertion order,
            /// because filterIndex starts at 0 and is post-incremented on each Add. Entry 0 has no
            /// types and the rest take their comma lists from WConstants.OpenTypes. Inserting or
            /// reordering entries shifts every later index, including the one DefaultFilterIndex
            /// points at.
            /// </summary>
            public WordOpenTypeFilters()
            {
                uint filterIndex = 0;
                // The null type list leaves Types null on this entry, so its ToString ends in an
                // empty types part.
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_ALL, filterIndex++, null));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_WORD_ALL, filterIndex++, WConstants.OpenTypes.WORD_ALL));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_WORD_DOCUMENTS, filterIndex++, WConstants.OpenTypes.WORD_DOCUMENTS));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_WORD_MACROENABLED_DOCUMENTS, filterIndex++, WConstants.OpenTypes.WORD_MACROENABLED_DOCUMENTS));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_WORD_XML, filterIndex++, WConstants.OpenTypes.WORD_XML));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_WORD_97_2003_DOCUMENTS, filterIndex++, WConstants.OpenTypes.WORD_97_2003_DOCUMENTS));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_WORD_WEBPAGES, filterIndex++, WConstants.OpenTypes.WORD_WEBPAGES));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_WORD_ALL_TEMPLATES, filterIndex++, WConstants.OpenTypes.WORD_ALL_TEMPLATES));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_WORD_TEMPLATES, filterIndex++, WConstants.OpenTypes.WORD_TEMPLATES));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_WORD_MACROENABLED_TEMPLATES, filterIndex++, WConstants.OpenTypes.WORD_MACROENABLED_TEMPLATES));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_WORD_97_2003_TEMPLATES, filterIndex++, WConstants.OpenTypes.WORD_97_2003_TEMPLATES));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_WORD_RTF, filterIndex++, WConstants.OpenTypes.WORD_RTF));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_WORD_TEXT, filterIndex++, WConstants.OpenTypes.WORD_TEXT));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_WORD_OPENDOCUMENT, filterIndex++, WConstants.OpenTypes.WORD_OPENDOCUMENT));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_WORD_PDF, filterIndex++, WConstants.OpenTypes.WORD_PDF));
            }

            /// <summary>
            /// Index 1 is the second entry added above (OPENFILTERS_WORD_ALL), not the all-files
            /// entry at index 0. Any change to the insertion order must keep this value in step.
            /// </summary>
            public static uint DefaultFilterIndex { get { return 1; } }
        }

        /// <summary>
        /// Handy list of pre-defined OpenType filters for use
        /// by WPickOpenFile...
        /// 
        /// NOTE: Make sure to use the correct DefaultFilterIndex when 
        /// setting the FilterIndex to be passed to WPickOpenFile...
        /// </summary>
        public class ExcelOpenTypeFilters : WOpenTypeFilters
        {
            /// <summary>
            /// Seven entries, indexed 0 to 6 in insertion order. Entry 0 has no types, and entries
            /// 1 to 6 use the EXCEL_ lists from WConstants.OpenTypes.
            /// </summary>
            public ExcelOpenTypeFilters()
            {
                uint filterIndex = 0;
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_ALL, filterIndex++, null));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_EXCEL_ALL, filterIndex++, WConstants.OpenTypes.EXCEL_ALL));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_EXCEL_WORKBOOKS, filterIndex++, WConstants.OpenTypes.EXCEL_WORKBOOKS));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_EXCEL_XML, filterIndex++, WConstants.OpenTypes.EXCEL_XML));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_EXCEL_TEXT, filterIndex++, WConstants.OpenTypes.EXCEL_TEXT));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_EXCEL_TEMPLATES, filterIndex++, WConstants.OpenTypes.EXCEL_TEMPLATES));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_EXCEL_ADDINS, filterIndex++, WConstants.OpenTypes.EXCEL_ADDINS));
            }

            /// <summary>
            /// Points at index 1, the OPENFILTERS_EXCEL_ALL entry, the second one added.
            /// </summary>
            public static uint DefaultFilterIndex { get { return 1; } }
        }

        /// <summary>
        /// Handy list of pre-defined OpenType filters for use
        /// by WPickOpenFile...
        /// 
        /// NOTE: Make sure to use the correct DefaultFilterIndex when 
        /// setting the FilterIndex to be passed to WPickOpenFile...
        /// </summary>
        public class PowerPointOpenTypeFilters : WOpenTypeFilters
        {
            /// <summary>
            /// Seven entries, indexed 0 to 6. As in the other open lists, entry 0 is the type-less
            /// OPENFILTERS_ALL entry and the rest use the PPT_ constants.
            /// </summary>
            public PowerPointOpenTypeFilters()
            {
                uint filterIndex = 0;
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_ALL, filterIndex++, null));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_PPT_ALL, filterIndex++, WConstants.OpenTypes.PPT_ALL));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_PPT_PRESENTATIONS, filterIndex++, WConstants.OpenTypes.PPT_PRESENTATIONS));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_PPT_TEMPLATES, filterIndex++, WConstants.OpenTypes.PPT_TEMPLATES));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_PPT_OUTLINES, filterIndex++, WConstants.OpenTypes.PPT_OUTLINES));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_PPT_ADDINS, filterIndex++, WConstants.OpenTypes.PPT_ADDINS));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_PPT_OPENDOCUMENT, filterIndex++, WConstants.OpenTypes.PPT_OPENDOCUMENT));
            }

            /// <summary>
            /// Index 1 is the OPENFILTERS_PPT_ALL entry, the second one added.
            /// </summary>
            public static uint DefaultFilterIndex { get { return 1; } }
        }
        
        /// <summary>
        /// Handy list of pre-defined OpenType filters for use
        /// by WPickOpenFile...
        /// 
        /// NOTE: Make sure to use the correct DefaultFilterIndex when 
        /// setting the FilterIndex to be passed to WPickOpenFile...
        /// </summary>
        public class VisioOpenTypeFilters : WOpenTypeFilters
        {
            /// <summary>
            /// Seventeen entries, indexed 0 to 16 in insertion order. Entry 0 has no types, and
            /// each later entry takes one VIS_ comma list. Some descriptions and constants differ
            /// in name, for example OPENFILTERS_VIS_DRAWING uses VIS_DRAWINGS, so each pair is
            /// chosen here rather than derived by name.
            /// </summary>
            public VisioOpenTypeFilters()
            {
                uint filterIndex = 0;
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_ALL, filterIndex++, null));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_VIS_ALL, filterIndex++, WConstants.OpenTypes.VIS_ALL));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_VIS_DRAWING, filterIndex++, WConstants.OpenTypes.VIS_DRAWINGS));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_VIS_STENCIL, filterIndex++, WConstants.OpenTypes.VIS_STENCILS));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_VIS_TEMPLATES, filterIndex++, WConstants.OpenTypes.VIS_TEMPLATES));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_VIS_WORKSPACE, filterIndex++, WConstants.OpenTypes.VIS_WORKSPACE));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_VIS_WEB_DRAWING, filterIndex++, WConstants.OpenTypes.VIS_WEB_DRAWING));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_VIS_SCALABLE_VECTOR, filterIndex++, WConstants.OpenTypes.VIS_SCALABLE_VECTOR));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_VIS_AUTOCAD, filterIndex++, WConstants.OpenTypes.VIS_AUTOCAD));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_VIS_COMPRESSED_ENH_METAFILE, filterIndex++, WConstants.OpenTypes.VIS_COMPRESSED_ENH_METAFILE));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_VIS_ENHANCED_METAFILE, filterIndex++, WConstants.OpenTypes.VIS_ENHANCED_METAFILE));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_VIS_GIF, filterIndex++, WConstants.OpenTypes.VIS_GIF));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_VIS_JPEG, filterIndex++, WConstants.OpenTypes.VIS_JPG));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_VIS_PNG, filterIndex++, WConstants.OpenTypes.VIS_PNG));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_VIS_TIF, filterIndex++, WConstants.OpenTypes.VIS_TIF));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_VIS_BITMAP, filterIndex++, WConstants.OpenTypes.VIS_BMP));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_VIS_WIN_METAFILE, filterIndex++, WConstants.OpenTypes.VIS_WIN_METAFILE));
            }

            /// <summary>
            /// Index 1 is the OPENFILTERS_VIS_ALL entry, the second one added.
            /// </summary>
            public static uint DefaultFilterIndex { get { return 1; } }
        }

        /// <summary>
        /// Handy list of pre-defined OpenType filters for use
        /// by WPickOpenFile...
        /// 
        /// NOTE: Make sure to use the correct DefaultFilterIndex when 
        /// setting the FilterIndex to be passed to WPickOpenFile...
        /// </summary>
        public class ProjectOpenTypeFilters : WOpenTypeFilters
        {
            /// <summary>
            /// Nine entries, indexed 0 to 8. Entry 0 has no types. The resource names (PJ_) and the
            /// constant names (PROJ_) follow different patterns, so each pairing is set by hand
            /// here.
            /// </summary>
            public ProjectOpenTypeFilters()
            {
                uint filterIndex = 0;
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_ALL, filterIndex++, null));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_PJ_PROJECTS, filterIndex++, WConstants.OpenTypes.PROJ_MPP));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_PJ_TEMPLATES, filterIndex++, WConstants.OpenTypes.PROJ_TEMPLATES));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_PJ_WORKBOOK, filterIndex++, WConstants.OpenTypes.PROJ_XLSX));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_PJ_BINARY_WORKBOOK, filterIndex++, WConstants.OpenTypes.PROJ_XLSB));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_PJ_WORKBOOK2003, filterIndex++, WConstants.OpenTypes.PROJ_XLS));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_PJ_TEXT, filterIndex++, WConstants.OpenTypes.PROJ_TXT));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_PJ_CSV, filterIndex++, WConstants.OpenTypes.PROJ_CSV));
                Add(new WOpenTypeFilter(daldaTia.Work.Tools.Properties.Resources.OPENFILTERS_PJ_XML, filterIndex++, WConstants.OpenTypes.PROJ_XML));
            }

            /// <summary>
            /// Index 1 is the OPENFILTERS_PJ_PROJECTS entry, the second one added.
            /// </summary>
            public static uint DefaultFilterIndex { get { return 1; } }
        }

        /// <summary>
        /// Filter used when building SaveType calls to the 
        /// WPickSaveFileAs/WPickSaveAs Method...
        /// Each filter is made up of a description and a unique 
        /// filter index in addition to allowing syntactic sugar 
        /// through the constructors and appropriate 
        /// properties/functions.
        /// </summary>
        public class WSaveTypeFilter
        {
            public WSaveTypeFilter() { }

            /// <summary>
            /// Parses "Description@Index" text, for example "Web page@7", which gives Description
            /// "Web page" and FilterIndex 7. Null, empty or whitespace-only text is rejected.
            /// </summary>
            public WSaveTypeFilter(string formattedFilterString)
            {
                if (String.IsNullOrWhiteSpace(formattedFilterString))
                    throw new ArgumentNullException("formattedFilterString");

                // Only '@' separates the parts. A description containing '@' produces more than
                // two parts and is rejected below, while '|' is allowed in save descriptions.
                string[] items = formattedFilterString.Split(new char[] { '@' });
                if (items.Length != 2)
                    throw new ArgumentOutOfRangeException("formattedFilterString");

                Description = items[0].Trim();
                // Same conversion rules as the open filter: the index must fit in a uint,
                // otherwise FormatException or OverflowException is thrown.
                FilterIndex = (uint)Convert.ChangeType(items[1], typeof(uint));
            }

            /// <summary>
            /// The description is required and trimmed. The index is stored as given, with no check
            /// that it is unique within a list.
            /// </summary>
            public WSaveTypeFilter(string description, uint index)
            {
                if (String.IsNullOrWhiteSpace(description))
                    throw new ArgumentNullException("description");

                Description = description.Trim();
                FilterIndex = index;
            }

            public string Description { get; set; }
            public uint FilterIndex { get; set; }

            public override string ToString()
            {
                // Produces the "Description@Index" form that the string constructor parses, for
                // example "PDF@13".
                return String.Format("{0}@{1}", Description, FilterIndex);
            }
        }

        /// <summary>
        /// A list of WSaveTypeFilter's with an added constructor
        /// to init the list from an ArrayList of Strings.
        /// Each of the Strings must match the following format:
        /// {0}@{1} => String.Format("{0}@{1}", Description, FilterIndex)
        /// </summary>
        public class WSaveTypeFilters : List<WSaveTypeFilter>
        {
            /// <summary>
            /// Creates an empty list to be filled with Add.
            /// </summary>
            public WSaveTypeFilters() { }

            /// <summary>
            /// Parses each element's ToString text as a save filter, in order. A null ArrayList, a
            /// null element or a malformed string throws, and no partial list is returned.
            /// </summary>
            public WSaveTypeFilters(ArrayList formattedFilterStrings)
            {
                if (formattedFilterStrings == null)
                    throw new ArgumentNullException("formattedFilterStrings");

                foreach (object formattedString in formattedFilterStrings)
                    Add(new WSaveTypeFilter(formattedString.ToString()));
            }

            /// <summary>
            /// Inverse of the ArrayList constructor: each filter becomes its "Description@Index"
            /// text, in list order.
            /// </summary>
            public ArrayList ToArrayList()
            {
                ArrayList list = new ArrayList();
                foreach (WSaveTypeFilter filter in this)
                    list.Add(filter.ToString());

                return list;
            }
        }

        /// <summary>
        /// Handy list of pre-defined SaveType filters for use
        /// by WPickSaveFileAs/WPickSaveAs...
        /// </summary>
        public class WordSaveTypeFilters : WSaveTypeFilters
        {
            /// <summary>
            /// Fourteen entries, indexed 0 to 13 in insertion order. Save lists have no all-files
            /// entry, so index 0 is the first real format. Inserting an entry moves the index of
            /// every one after it.
            /// </summary>
            public WordSaveTypeFilters()
            {
                uint filterIndex = 0;
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_WORD_DOCUMENT, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_WORD_MACROENABLED_DOCUMENT, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_WORD_97_2003_DOCUMENT, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_WORD_TEMPLATE, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_WORD_MACROENABLED_TEMPLATE, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_WORD_97_2003_TEMPLATE, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_WORD_SINGLEFILE_WEBPAGE, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_WORD_WEBPAGE, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_WORD_FILTERED_WEBPAGE, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_WORD_RTF, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_WORD_PLAINTEXT, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_WORD_XML, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_WORD_2003_XML, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_WORD_PDF, filterIndex++));
            }

            /// <summary>
            /// Index 0 is the first entry added, SAVEFILTERS_WORD_DOCUMENT. Save lists use 0 where
            /// open lists use 1, because open lists reserve index 0 for the all-files entry.
            /// </summary>
            public static uint DefaultFilterIndex { get { return 0; } }
        }

        /// <summary>
        /// Handy list of pre-defined SaveType filters for use
        /// by WPickSaveFileAs/WPickSaveAs...
        /// </summary>
        public class ExcelSaveTypeFilters : WSaveTypeFilters
        {
            /// <summary>
            /// Twenty-three entries, indexed 0 to 22 in insertion order. The numbering depends only
            /// on the order of the Add calls below.
            /// </summary>
            public ExcelSaveTypeFilters()
            {
                uint filterIndex = 0;

                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_EXCEL_WORKBOOK, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_EXCEL_MACROENABLED_WORKBOOK, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_EXCEL_BINARY_WORKBOOK, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_EXCEL_97_2003_WORKBOOK, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_EXCEL_SINGLEFILE_WEBPAGE, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_EXCEL_WEBPAGE, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_EXCEL_TEMPLATE, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_EXCEL_MACROENABLED_TEMPLATE, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_EXCEL_97_2003_TEMPLATE, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_EXCEL_TEXT, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_EXCEL_UNICODETEXT, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_EXCEL_XML, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_EXCEL_95_WORKBOOK, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_EXCEL_CSV, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_EXCEL_FORMATTED_TEXT, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_EXCEL_MAC_TEXT, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_EXCEL_MSDOS_TEXT, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_EXCEL_MAC_CSV, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_EXCEL_MSDOC_CSV, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_EXCEL_DIF, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_EXCEL_SYLK, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_EXCEL_ADDIN, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_EXCEL_97_2003_ADDIN, filterIndex++));
            }

            /// <summary>
            /// Index 0 is SAVEFILTERS_EXCEL_WORKBOOK, the first entry added.
            /// </summary>
            public static uint DefaultFilterIndex { get { return 0; } }
        }

        /// <summary>
        /// Handy list of pre-defined SaveType filters for use
        /// by WPickSaveFileAs/WPickSaveAs...
        /// </summary>
        public class PowerPointSaveTypeFilters : WSaveTypeFilters
        {
            /// <summary>
            /// Seventeen entries, indexed 0 to 16 in insertion order.
            /// </summary>
            public PowerPointSaveTypeFilters()
            {
                uint filterIndex = 0;
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_PPT_PRESENTATION, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_PPT_MACROENABLED_PRESENTATION, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_PPT_97_2003_PRESENTATION, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_PPT_PDF, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_PPT_XPS, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_PPT_TEMPLATE, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_PPT_MACROENABLED_TEMPLATE, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_PPT_97_2003_TEMPLATE, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_PPT_OFFICE_THEME, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_PPT_SHOW, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_PPT_MACROENABLED_SHOW, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_PPT_97_2003_SHOW, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_PPT_MACROENABLED_ADDIN, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_PPT_ADDIN, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_PPT_XML, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_PPT_MPGE4, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_PPT_WMV, filterIndex++));
            }

            /// <summary>
            /// Index 0 is SAVEFILTERS_PPT_PRESENTATION, the first entry added.
            /// </summary>
            public static uint DefaultFilterIndex { get { return 0; } }
        }

        /// <summary>
        /// Handy list of pre-defined SaveType filters for use
        /// by WPickSaveFileAs/WPickSaveAs...
        /// </summary>
        public class VisioSaveTypeFilters : WSaveTypeFilters
        {
            /// <summary>
            /// Twelve entries, indexed 0 to 11 in insertion order.
            /// </summary>
            public VisioSaveTypeFilters()
            {
                uint filterIndex = 0;
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_VS_DRAWING, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_VS_STENCIL, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_VS_TEMPLATE, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_VS_MACROENABLEDDRAWING, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_VS_MACROENABLEDSTENCIL, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_VS_MACROENABLEDTEMPLATE, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_VS_20032010DRAWING, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_VS_2010WEBDRAWING, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_VS_20032010STENCIL, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_VS_20032010TEMPLATE, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_VS_PDF, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_VS_XPS, filterIndex++));
            }

            /// <summary>
            /// Index 0 is SAVEFILTERS_VS_DRAWING, the first entry added.
            /// </summary>
            public static uint DefaultFilterIndex { get { return 0; } }
        }

        /// <summary>
        /// Handy list of pre-defined SaveType filters for use
        /// by WPickSaveFileAs/WPickSaveAs...
        /// </summary>
        public class ProjectSaveTypeFilters : WSaveTypeFilters
        {
            /// <summary>
            /// Seven entries, indexed 0 to 6 in insertion order.
            /// </summary>
            public ProjectSaveTypeFilters()
            {
                uint filterIndex = 0;
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_PJ_PROJECT, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_PJ_PROJECT_2007, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_PJ_TEMPLATE, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_PJ_TEMPLATE_2007, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_PJ_PDF, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_PJ_XPS, filterIndex++));
                Add(new WSaveTypeFilter(daldaTia.Work.Tools.Properties.Resources.SAVEFILTERS_PJ_XLM, filterIndex++));
            }

            /// <summary>
            /// Index 0 is SAVEFILTERS_PJ_PROJECT, the first entry added.
            /// </summary>
            public static uint DefaultFilterIndex { get { return 0; } }
        }

        /// <summary>
        /// Action object handed back from some Method API's such as WPickFilingLocationRecent
        /// and WPickFilingLocationAdvanced... Each action is made up of a description and 
        /// a unique action ID in addition to allowing syntactic sugar through the constructors, 
        /// static methods and appropriate properties/functions.
        /// </summary>
        public class WAction
        {
            /// <summary>
            /// Private, so an action without a description can only be created inside this class.
            /// Outside code uses CreateInstance or the public two-argument constructor.
            /// </summary>
            private WAction() { }

            /// <summary>
            /// Parses "Description@ID" text such as "Open@2", which gives Description "Open" and ID
            /// 2. A static factory is used here because a public one-string constructor would set
            /// no ID.
            /// </summary>
            public static WAction CreateInstance(string formattedActionString)
            {
                WAction action = new WAction();
                if (String.IsNullOrWhiteSpace(formattedActionString))
                    throw new ArgumentNullException("formattedActionString");

                // Exactly one '@' is allowed. "Save@as@3" splits into three parts and is rejected
                // with ArgumentOutOfRangeException.
                string[] items = formattedActionString.Split(new char[] { '@' });
                if (items.Length != 2)
                    throw new ArgumentOutOfRangeException("formattedActionString");

                action.Description = items[0].Trim();
                // The ID must be a non-negative whole number that fits in a uint. Otherwise
                // Convert.ChangeType throws FormatException or OverflowException, and no action is
                // returned.
                action.ID = (uint)Convert.ChangeType(items[1], typeof(uint));

                return action;
            }

            /// <summary>
            /// The description is required and trimmed. The ID is taken as given, with no
            /// uniqueness check.
            /// </summary>
            public WAction(string description, uint id)
            {
                if (String.IsNullOrWhiteSpace(description))
                    throw new ArgumentNullException("description");

                Description = description.Trim();
                ID = id;
            }

            public string Description { get; set; }
            public uint ID { get; set; }

            /// <summary>
            /// Produces "Description@ID", the form CreateInstance accepts, so an action can be sent
            /// out through an ArrayList and parsed back.
            /// </summary>
            public override string ToString()
            {
                return String.Format("{0}@{1}", Description, ID);
            }
        }

        /// <summary>
        /// A list of WAction objects. Each of the Strings in the ArrayList 
        /// passed into the constructor of this class
        /// must match the following format:
        /// {0}@{1} => String.Format("{0}@{1}", Description, ID)
        /// </summary>
        public class WActions : List<WAction>
        {
            public WActions() { }

            /// <summary>
            /// Parses each element's ToString text with CreateInstance, in order. A null ArrayList,
            /// a null element or a malformed string throws, so either every action is parsed or no
            /// list is returned.
            /// </summary>
            public WActions(ArrayList actions)
            {
                if (actions == null)
                    throw new ArgumentNullException("actions");

                foreach (object action in actions)
                    Add(WAction.CreateInstance(action.ToString()));
            }

            /// <summary>
            /// Each action becomes its "Description@ID" text, in list order, ready to pass to the
            /// ArrayList constructor again.
            /// </summary>
            public ArrayList ToArrayList()
            {
                ArrayList list = new ArrayList();
                foreach (WAction action in this)
                    list.Add(action.ToString());

                return list;
            }

            /// <summary>
            /// Linear search that returns the first action whose ID matches. Duplicates after it
            /// are ignored, and null means no action has that ID.
            /// </summary>
            public WAction GetActionByID(uint actionID)
            {
                WAction returnValue = null;

                foreach (WAction action in this)
                    if (action.ID == actionID)
                    {
                        returnValue = action;
                        break;
                    }

                return returnValue;
            }

            /// <summary>
            /// Works directly on the raw ArrayList without building a WActions list first. Strings
            /// are parsed one at a time, and the loop stops at the first match.
            /// </summary>
            public static WAction GetActionByID(ArrayList actions, uint actionID)
            {
                if (actions == null)
                    throw new ArgumentNullException("actions");

                WAction returnValue = null;

                foreach (object actionString in actions)
                {
                    // Parsing happens before the ID test, so a malformed string placed before the
                    // match throws. Strings after the match are never parsed.
                    WAction action = WAction.CreateInstance(actionString.ToString());
                    if (action.ID == actionID)
                    {
                        returnValue = action;
                        break;
                    }
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Abstract base for selection type objects to hand into method API's such
        /// as the AllowableObjectTypes collection of WPickFilingPath/WPickFilingLocationRecent/
        /// WPickFilingLocationAdvanced.
        /// </summary>
        public abstract class WAllowedObjectSelectionTypes : IEnumerable<string>
        {
            /// <summary>
            /// Decides which incoming strings the ArrayList constructor keeps. It is called from
            /// the base constructor before the derived constructor body has run, which works
            /// because each override in this file compares only against constants.
            /// </summary>
            protected abstract bool IsTypeAllowed(string type);

            /// <summary>
            /// Holds the accepted type strings. It stays null only when the parameterless base
            /// constructor runs alone. Every derived constructor in this file either goes through
            /// the ArrayList constructor or assigns the list itself, so ToArrayList and enumeration
            /// have a list to read.
            /// </summary>
            protected List<string> AllowedTypes { get; set; }

            /// <summary>
            /// Leaves AllowedTypes unset, so a derived constructor that chains here must create the
            /// list itself, as the flag-based constructors below do.
            /// </summary>
            public WAllowedObjectSelectionTypes() { }

            /// <summary>
            /// Builds the list by filtering the given strings through IsTypeAllowed. Rejected
            /// strings are dropped without an error, accepted ones keep their original casing and
            /// order, and duplicates are kept. In WAllowedLocationSelectionTypes,
            /// ["Folder","email","tab"] becomes ["Folder","tab"].
            /// </summary>
            public WAllowedObjectSelectionTypes(ArrayList types)
            {
                if (types == null)
                    throw new ArgumentNullException("types");

                AllowedTypes = new List<string>();
                foreach (object type in types)
                {
                    // ToString lets non-string elements be compared by their text. A null element
                    // throws NullReferenceException here.
                    string srtType = type.ToString();
                    if (IsTypeAllowed(srtType))
                        AllowedTypes.Add(srtType);
                }
            }

            /// <summary>
            /// Copies the accepted types into a new ArrayList in stored order, so changing the
            /// returned list does not affect this object.
            /// </summary>
            public ArrayList ToArrayList()
            {
                ArrayList list = new ArrayList();
                foreach (string type in AllowedTypes)
                    list.Add(type);

                return list;
            }

            /// <summary>
            /// Enumerates the stored list directly, so a foreach over this object yields the same
            /// strings as ToArrayList.
            /// </summary>
            public IEnumerator<string> GetEnumerator()
            {
                return AllowedTypes.GetEnumerator();
            }

            /// <summary>
            /// The non-generic enumerator returns the same list enumerator, so both kinds of
            /// foreach see identical items.
            /// </summary>
            IEnumerator IEnumerable.GetEnumerator()
            {
                return AllowedTypes.GetEnumerator();
            }
        }

        /// <summary>
        /// Selection type object to hand into method API such as the AllowableObjectTypes collection 
        /// of WPickFilingPath/WPickFilingLocationRecent/WPickFilingLocationAdvanced.
        /// This class restricts the allowed types to file types including emails and shortcuts.
        /// </summary>
        public class WAllowedFileSelectionTypes : WAllowedObjectSelectionTypes
        {
            /// <summary>
            /// Keeps only the document, document_shortcut and email strings from the given list,
            /// compared without regard to case.
            /// </summary>
            public WAllowedFileSelectionTypes(ArrayList types)
                : base(types) { }

            /// <summary>
            /// Builds the list from flag bits instead of strings. A test passes only when every bit
            /// of the named enum member is set. The documents flag adds two strings, the document
            /// and its shortcut, and the emails flag adds one. With neither flag set the list is
            /// empty but not null.
            /// </summary>
            public WAllowedFileSelectionTypes(daldaTia.IWInterfaces.IWEnumObjectSelectionType selectionType)
            {
                AllowedTypes = new List<string>();
                if ((selectionType & daldaTia.IWInterfaces.IWEnumObjectSelectionType.IWEnumObjectSelectionTypeDocumentsAndShortcuts) == daldaTia.IWInterfaces.IWEnumObjectSelectionType.IWEnumObjectSelectionTypeDocumentsAndShortcuts)
                {
                    AllowedTypes.Add(WConstants.ObjectTypes.DOCUMENT);
                    AllowedTypes.Add(WConstants.ObjectTypes.DOCUMENT_SHORTCUT);
                }
                if ((selectionType & daldaTia.IWInterfaces.IWEnumObjectSelectionType.IWEnumObjectSelectionTypeEmails) == daldaTia.IWInterfaces.IWEnumObjectSelectionType.IWEnumObjectSelectionTypeEmails)
                    AllowedTypes.Add(WConstants.ObjectTypes.EMAIL);
            }

            /// <summary>
            /// Case-insensitive match against the three file-related ObjectTypes constants, so
            /// "Email" and "EMAIL" are both accepted.
            /// </summary>
            protected override bool IsTypeAllowed(string type)
            {
                if (String.Compare(WConstants.ObjectTypes.DOCUMENT, type, true) == 0 ||
                    String.Compare(WConstants.ObjectTypes.DOCUMENT_SHORTCUT, type, true) == 0 ||
                    String.Compare(WConstants.ObjectTypes.EMAIL, type, true) == 0)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Selection type object to hand into method API such as the AllowableObjectTypes collection 
        /// of WPickFilingPath/WPickFilingLocationRecent/WPickFilingLocationAdvanced.
        /// This class restricts the allowed types to location types including tabs, shortcut folders
        /// and shortcut workspaces.
        /// </summary>
        public class WAllowedLocationSelectionTypes : WAllowedObjectSelectionTypes
        {
            /// <summary>
            /// Keeps only workspace, workspace_shortcut, tab, folder and folder_shortcut strings,
            /// compared without regard to case.
            /// </summary>
            public WAllowedLocationSelectionTypes(ArrayList types)
                : base(types) { }

            /// <summary>
            /// Each flag adds its types in a fixed order: workspace pair, then tab, then folder
            /// pair. With all three flags set the list is workspace, workspace_shortcut, tab,
            /// folder, folder_shortcut. Flags are independent, so any combination gives the
            /// matching subset.
            /// </summary>
            public WAllowedLocationSelectionTypes(daldaTia.IWInterfaces.IWEnumObjectSelectionType selectionType) 
            {
                AllowedTypes = new List<string>();
                if ((selectionType & daldaTia.IWInterfaces.IWEnumObjectSelectionType.IWEnumObjectSelectionTypeWorkspacesAndShortcuts) == daldaTia.IWInterfaces.IWEnumObjectSelectionType.IWEnumObjectSelectionTypeWorkspacesAndShortcuts)
                {
                    AllowedTypes.Add(WConstants.ObjectTypes.WORKSPACE);
                    AllowedTypes.Add(WConstants.ObjectTypes.WORKSPACE_SHORTCUT);
                }
                if ((selectionType & daldaTia.IWInterfaces.IWEnumObjectSelectionType.IWEnumObjectSelectionTypeTabs) == daldaTia.IWInterfaces.IWEnumObjectSelectionType.IWEnumObjectSelectionTypeTabs)
                    AllowedTypes.Add(WConstants.ObjectTypes.TAB);
                if ((selectionType & daldaTia.IWInterfaces.IWEnumObjectSelectionType.IWEnumObjectSelectionTypeFoldersAndShortcuts) == daldaTia.IWInterfaces.IWEnumObjectSelectionType.IWEnumObjectSelectionTypeFoldersAndShortcuts)
                {
                    AllowedTypes.Add(WConstants.ObjectTypes.FOLDER);
                    AllowedTypes.Add(WConstants.ObjectTypes.FOLDER_SHORTCUT);
                }
            }

            /// <summary>
            /// Accepts exactly the five location-type constants, ignoring case. Document and email
            /// strings are rejected even though other subclasses allow them.
            /// </summary>
            protected override bool IsTypeAllowed(string type)
            {
                if (String.Compare(WConstants.ObjectTypes.WORKSPACE, type, true) == 0 ||
                    String.Compare(WConstants.ObjectTypes.WORKSPACE_SHORTCUT, type, true) == 0 ||
                    String.Compare(WConstants.ObjectTypes.TAB, type, true) == 0 ||
                    String.Compare(WConstants.ObjectTypes.FOLDER, type, true) == 0 ||
                    String.Compare(WConstants.ObjectTypes.FOLDER_SHORTCUT, type, true) == 0)
                    return true;

                return false;
            }
        }
        
        /// <summary>
        /// Selection type object to hand into method API such as the AllowableObjectTypes collection 
        /// of WPickFilingPath/WPickFilingLocationRecent/WPickFilingLocationAdvanced.
        /// This class restricts the allowed types to folders and shortcut folders.
        /// </summary>
        public class WAllowedSaveLocationSelectionTypes : WAllowedObjectSelectionTypes
        {
            /// <summary>
            /// Keeps only folder and folder_shortcut strings from the given list, ignoring case.
            /// </summary>
            public WAllowedSaveLocationSelectionTypes(ArrayList types)
                : base(types) { }

            /// <summary>
            /// Needs no input: the list is always the two folder types, in the order folder then
            /// folder_shortcut.
            /// </summary>
            public WAllowedSaveLocationSelectionTypes()
            {
                AllowedTypes = new List<string>();
                AllowedTypes.Add(WConstants.ObjectTypes.FOLDER);
                AllowedTypes.Add(WConstants.ObjectTypes.FOLDER_SHORTCUT);
            }

            /// <summary>
            /// Accepts only the two folder constants, so workspace and tab strings passed to the
            /// ArrayList constructor are dropped.
            /// </summary>
            protected override bool IsTypeAllowed(string type)
            {
                if (String.Compare(WConstants.ObjectTypes.FOLDER, type, true) == 0 ||
                    String.Compare(WConstants.ObjectTypes.FOLDER_SHORTCUT, type, true) == 0)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Constant values used in some method API's such as when 
        /// building a selection type object. Includes constant 
        /// values used when working with file types etc.
        /// </summary>
        public class WConstants
        {
            /// <summary>
            /// The constants are const members of nested classes and need no instance, so creating
            /// a WConstants object gives access to nothing extra.
            /// </summary>
            public WConstants() { }

            /// <summary>
            /// Lower-case type strings used by the selection-type classes. Their comparisons ignore
            /// case, so incoming strings do not have to match this casing.
            /// </summary>
            public class ObjectTypes
            {
                public const string DOCUMENT = "document";
                public const string DOCUMENT_SHORTCUT = "document_shortcut";
                public const string EMAIL = "email";
                public const string FOLDER = "folder";
                public const string FOLDER_SHORTCUT = "folder_shortcut";
                public const string TAB = "tab";
                public const string WORKSPACE = "workspace";
                public const string WORKSPACE_SHORTCUT = "workspace_shortcut";
            }

            /// <summary>
            /// Comma-separated type lists passed to the WOpenTypeFilter constructor. There they are
            /// split on commas and each item is trimmed, so spaces after commas, as in
            /// EXCEL_ADDINS, are removed and casing is kept as written.
            /// </summary>
            public class OpenTypes
            {
                public const string WORD_ALL = "WORDX,WORDXT,WORDXM,WORD,DOCM,DOTX,DOTM,DOT,HTM,HTML,RTF,MHT,MHTML,XML,ODT,PDF";
                public const string WORD_DOCUMENTS = "WORDX";
                public const string WORD_MACROENABLED_DOCUMENTS = "WORDXM,DOCM";
                public const string WORD_XML = "XML";
                public const string WORD_97_2003_DOCUMENTS = "WORD";
                public const string WORD_WEBPAGES = "HTM,HTML,MHT,MHTML";
                public const string WORD_ALL_TEMPLATES = "WORDXT,DOTX,DOTM,DOT";
                public const string WORD_TEMPLATES = "WORDXT,DOTX";
                public const string WORD_MACROENABLED_TEMPLATES = "DOTM";
                public const string WORD_97_2003_TEMPLATES = "DOT";
                public const string WORD_RTF = "RTF";
                public const string WORD_TEXT = "TEXT,ANSI,TXT";
                public const string WORD_OPENDOCUMENT = "ODT";
                public const string WORD_PDF = "ACROBAT";

                public const string EXCEL_ALL = "EXCEL,EXCELX,EXCELXT,XLSM,XLSB,XLAM,XLTX,XLTM,XLT,MHT,XLA,XLM,XLW,ODC,ODS";
                public const string EXCEL_WORKBOOKS = "EXCEL,EXCELX,EXCELXT,EXCELXM,XLSM,XLSB,XLAM,XLTX,XLTM,EXCEL,XLA,XLT,XLM,XLW";
                public const string EXCEL_XML = "XML";
                public const string EXCEL_TEXT = "PRN,TXT,ANSI,TEXT,CSV";
                public const string EXCEL_TEMPLATES = "EXCELXT,XLTX,XLTM,XLT";
                public const string EXCEL_ADDINS = "XLAM, XLA, XLL";

                public const string PPT_ALL = "PPTX,PPT,PPTM,PPSX,PPS,PPSM,POTX,POT,POTM,ODP,PPTXT";
                public const string PPT_PRESENTATIONS = "PPTX,PPT,PPTM,PPSX,PPS,PPSM";
                public const string PPT_TEMPLATES = "POTX,POT,POTM";
                public const string PPT_OUTLINES = "TXT,RTF,DOCX,DOCM,DOC,WPD";
                public const string PPT_ADDINS = "PPAM,PPA";
                public const string PPT_OPENDOCUMENT = "OPD";
                
                public const string VIS_ALL = "vsdx,vsdm,vsd,vdx,vssx,vssm,vss,vsx,vstx,vstm,vst,vtx,vsw,vdw";
                public const string VIS_DRAWINGS = "vsdx,vsdm,vsd,vdx";
                public const string VIS_STENCILS = "vssx,vssm,vss,vsx";
                public const string VIS_TEMPLATES = "vstx,vstm,vst,vtx";
                public const string VIS_WORKSPACE = "vsw";
                public const string VIS_WEB_DRAWING = "vdw";
                public const string VIS_SCALABLE_VECTOR = "svg,svgz";
                public const string VIS_AUTOCAD = "dwg,dxf";
                public const string VIS_COMPRESSED_ENH_METAFILE = "emz";
                public const string VIS_ENHANCED_METAFILE = "emf";
                public const string VIS_GIF = "gif";
                public const string VIS_JPG = "jpg,jpeg";
                public const string VIS_PNG = "png";
                public const string VIS_TIF = "tif,tiff";
                public const string VIS_BMP = "bmp,dib";
                public const string VIS_WIN_METAFILE = "wmf";

                public const string PROJ_MPP = "mpp";
                public const string PROJ_TEMPLATES = "mpt";
                public const string PROJ_XLSX = "xlsx";
                public const string PROJ_XLSB = "xlsb";
                public const string PROJ_XLS = "xls";
                public const string PROJ_TXT = "txt";
                public const string PROJ_CSV = "csv";
                public const string PROJ_XML = "XML";
            }

            /// <summary>
            /// Key names for JSON data handled by WObject.
            /// </summary>
            public class Json
            {
                /// <summary>
                /// Holds the same text as the literal that WObject.ID looks up. Since that lookup
                /// ignores case, a key spelled "ID" or "Id" also matches.
                /// </summary>
                public const string NAME_ID = "id";
            }
        }

        /// <summary>
        /// Carries user and group trustee data as JSON text. It can only be created through
        /// CreateInstance, and its two properties cannot be changed from outside afterwards.
        /// </summary>
        public class WObjectPermissions
        {
            /// <summary>
            /// Private, so both trustee strings are always set by CreateInstance and never left
            /// unset by outside code.
            /// </summary>
            private WObjectPermissions() { }

            /// <summary>
            /// Serializes any object graph to JSON. Null gives an empty string rather than the JSON
            /// text "null", so a consumer sees "" for an absent list. It reads no instance state
            /// even though it is an instance method.
            /// </summary>
            private string ToJsonString(object o)
            {
                if (o != null)
                {
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    return serializer.Serialize(o);
                }

                return String.Empty;
            }

            /// <summary>
            /// Converts the two inputs independently: CreateInstance(userList, null) gives a JSON
            /// array or object in UserTrustees and an empty string in GroupTrustees. Any object the
            /// JavaScriptSerializer can serialize is accepted.
            /// </summary>
            public static WObjectPermissions CreateInstance(object users, object groups)
            {
                WObjectPermissions permissions = new WObjectPermissions();

                permissions.UserTrustees = permissions.ToJsonString(users);
                permissions.GroupTrustees = permissions.ToJsonString(groups);

                return permissions;
            }
           
            /// <summary>
            /// Holds JSON text, not objects. Callers that need the values back must deserialize it
            /// again.
            /// </summary>
            public string UserTrustees { get; private set; }
            public string GroupTrustees { get; private set; }
        }
    }
}
