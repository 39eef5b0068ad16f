/*
 * Fetches the immediate children of the library's my-favorites folder and turns each loosely typed
 * child into the class that matches its wstype. Get first deserializes every child as the base
 * FavoritesObject. It then re-serializes each child to JSON and parses it again as
 * FavoritesCategory, FavoritesFolderShortcut, FavoritesDocumentShortcut or
 * FavoritesWorkspaceShortcut. Children with any other wstype, or whose conversion yields null, are
 * logged and left out, while TotalCount is passed through as received. The target classes describe
 * what each shortcut points at.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
    /// <summary>
    /// Acquire the my favorites folder and list its immediate children
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class WRestMyFavorites : WRestApiBase
    {
        private const string OPERATION = "libraries/{0}/my-favorites/children";

        public WRestMyFavorites(string library)
        {
            // Only the library name goes into the path, inserted unescaped, so "lib" yields
            // "libraries/lib/my-favorites/children".
            Operation = string.Format(OPERATION, library);
        }

        private string Operation { get; set; }

        public GetData Get()
        {
            Log.TraceEnter();
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            // Query comes from the base class and is passed unchanged; a null result skips all
            // conversion and is returned as null.
            var data = Get<GetData>(Operation, Query);
            // Both the reply and its data array are checked, so a reply without a data member is
            // returned as is, with Items null.
            if (data?.Items != null)
            {
                // Converted children collect here in server order, so the final array keeps the
                // relative order of the children that are kept.
                var newItems = new List<FavoritesObject>();
                foreach (var item in data.Items)
                {
                    // Under data-contract serialization, the members FavoritesObject does not
                    // declare are kept in ExtensionData and written back out here. The string
                    // therefore still carries the subtype fields that are parsed below.
                    string jsonString = WRestJsonConvert.ToJsonString(item);
                    FavoritesObject newItem = null;
                    // Matching ignores case, so "Folder" and "FOLDER" both pick FavoritesCategory.
                    // A null WSType compares unequal to every literal and falls through with
                    // newItem still null.
                    if (string.Compare(item.WSType, "folder", true) == 0)
                    {
                        Log.Debug("convert FavoritesObject to FavoritesCategory, id: " + item.Id);
                        newItem = WRestJsonConvert.FromJsonString<FavoritesCategory>(jsonString);
                    }
                    else if (string.Compare(item.WSType, "folder_shortcut", true) == 0)
                    {
                        Log.Debug("convert FavoritesObject to FavoritesFolderShortcut, id: " + item.Id);
                        newItem = WRestJsonConvert.FromJsonString<FavoritesFolderShortcut>(jsonString);
                    }
                    else if (string.Compare(item.WSType, "document_shortcut", true) == 0)
                    {
                        Log.Debug("convert FavoritesObject to FavoritesDocumentShortcut, id: " + item.Id);
                        newItem = WRestJsonConvert.FromJsonString<FavoritesDocumentShortcut>(jsonString);
                    }
                    else if (string.Compare(item.WSType, "workspace_shortcut", true) == 0)
                    {
                        Log.Debug("convert FavoritesObject to FavoritesWorkspaceShortcut, id: " + item.Id);
                        newItem = WRestJsonConvert.FromJsonString<FavoritesWorkspaceShortcut>(jsonString);
                    }
                    // A child is kept only when one branch produced an object. For example,
                    // children of type folder, document_shortcut and an unrecognised type give two
                    // items, while TotalCount still reports what the server sent.
                    if (newItem != null)
                    {
                        newItems.Add(newItem);
                    }
                    else
                    {
                        // The unconverted child is dropped rather than kept as a base object, so a
                        // converted Items array holds only subtype instances.
                        Log.Error("failed to convert FavoritesObject, id: " + item.Id + ", wstype: " + item.WSType);
                    }
                }

                // Items is replaced wholesale on the returned object, which needs its public
                // setter; the child properties have only protected setters.
                data.Items = newItems.ToArray();
            }

            stopwatch.Stop();
            // The elapsed time covers the request plus the conversion loop, since the stopwatch
            // stops only after the loop.
            Log.Debug(string.Format("operation: {0}, query: {1}, performance: {2} ms", Operation, Query,
                stopwatch.ElapsedMilliseconds));
            // With a null reply the null-conditional leaves the count empty, so the trace reads
            // "total count: " instead of throwing.
            Log.TraceExit(string.Format("total count: {0}", data?.TotalCount));
            return data;
        }

        /// <summary>
        /// This structure has been created as the response of the GET method includes total_count which has to be handled outside the data element
        /// </summary>
        [DataContract]
        public class GetData
        {
            /// <summary>
            /// Declared as the base type so that any child deserializes; Get later swaps the array
            /// for one holding only the matched subtypes.
            /// </summary>
            [DataMember(Name = "data")]
            public FavoritesObject[] Items { get; set; }

            /// <summary>
            /// pagination: number of matching documents returned in the result to this query.
            /// </summary>
            [DataMember(Name = "total_count")]
            public int TotalCount { get; set; }
        }

        /// <summary>
        /// The KnownType list names the four subtypes Get converts to, letting the serializer
        /// accept them where the base type is declared, as in Items.
        /// </summary>
        [DataContract]
        [KnownType(typeof(FavoritesCategory))]
        [KnownType(typeof(FavoritesFolderShortcut))]
        [KnownType(typeof(FavoritesDocumentShortcut))]
        [KnownType(typeof(FavoritesWorkspaceShortcut))]
        public class FavoritesObject : IExtensibleDataObject
        {
            private ExtensionDataObject _extensionDataObject;
            /// <summary>
            /// Backing for IExtensibleDataObject; it carries unmatched JSON members from the base
            /// parse to the subtype parse in Get and is not itself a data member.
            /// </summary>
            public ExtensionDataObject ExtensionData
            {
                get { return _extensionDataObject; }
                set { _extensionDataObject = value; }
            }

            /// <summary>
            /// Get switches on this value, compared without regard to case, to choose the subtype.
            /// </summary>
            [DataMember(Name = "wstype")]
            public string WSType { get; protected set; }

            [DataMember(Name = "database")]
            public string Database { get; protected set; }

            [DataMember(Name = "default_security")]
            public string DefaultSecurity { get; protected set; }

            [DataMember(Name = "edit_date")]
            public string EditDate { get; protected set; }

            /// <summary>
            /// Get uses this only in log lines, so a missing id just logs as empty.
            /// </summary>
            [DataMember(Name = "id")]
            public string Id { get; protected set; }

            [DataMember(Name = "name")]
            public string Name { get; protected set; }
        }

        // folder
        [DataContract]
        public class FavoritesCategory : FavoritesObject
        {
            [DataMember(Name = "effective_security")]
            public string EffectiveSecurity { get; protected set; }

            [DataMember(Name = "folder_type")]
            public string FolderType { get; protected set; }

            [DataMember(Name = "category_type")]
            public string CategoryType { get; protected set; }

            /// <summary>
            /// Boolean members absent from the reply deserialize as false, so false here can also
            /// mean the member was missing.
            /// </summary>
            [DataMember(Name = "has_subfolders")]
            public bool HasSubfolders { get; protected set; }

            [DataMember(Name = "has_documents")]
            public bool HasDocuments { get; protected set; }

            [DataMember(Name = "is_container_saved_search")]
            public bool IsContainerSavedSearch { get; protected set; }

            [DataMember(Name = "is_content_saved_search")]
            public bool IsContentSavedSearch { get; protected set; }

            [DataMember(Name = "is_external")]
            public bool Is_External { get; protected set; }

            [DataMember(Name = "is_external_as_normal")]
            public bool IsExternalAsNormal { get; protected set; }

            [DataMember(Name = "is_hidden")]
            public bool IsHidden { get; protected set; }

            [DataMember(Name = "description")]
            public string Description { get; protected set; }

            [DataMember(Name = "author")]
            public string Author { get; protected set; }

            [DataMember(Name = "owner")]
            public string Owner { get; protected set; }

            [DataMember(Name = "author_description")]
            public string AuthorDescription { get; protected set; }

            [DataMember(Name = "owner_description")]
            public string OwnerDescription { get; protected set; }

            [DataMember(Name = "class")]
            public string Class { get; protected set; }

            /// <summary>
            /// SubClass and Sub_Class map two distinct members, subclass and sub_class. Each is
            /// filled only from its own spelling, and the two may differ.
            /// </summary>
            [DataMember(Name = "subclass")]
            public string SubClass { get; protected set; }

            [DataMember(Name = "sub_class")]
            public string Sub_Class { get; protected set; }

            [DataMember(Name = "sub_class_description")]
            public string SubClassDescription { get; protected set; }

            [DataMember(Name = "parent_id")]
            public string ParentId { get; protected set; }

            [DataMember(Name = "subtype")]
            public string SubType { get; protected set; }

            [DataMember(Name = "view_type")]
            public string ViewType { get; protected set; }

            [DataMember(Name = "workspace_id")]
            public string WorkspaceId { get; protected set; }

            [DataMember(Name = "workspace_name")]
            public string WorkspaceName { get; protected set; }
        }

        [DataContract]
        public class FavoritesFolderShortcut : FavoritesObject
        {
            /// <summary>
            /// Folder shortcuts share several member names with FavoritesCategory but are a
            /// separate class, so a folder_shortcut child is never read as a category.
            /// </summary>
            [DataMember(Name = "is_external_as_normal")]
            public bool IsExternalAsNormal { get; protected set; }

            [DataMember(Name = "folder_type")]
            public string FolderType { get; protected set; }

            [DataMember(Name = "has_subfolders")]
            public bool HasSubfolders { get; protected set; }

            [DataMember(Name = "is_container_saved_search")]
            public bool IsContainerSavedSearch { get; protected set; }

            [DataMember(Name = "is_content_saved_search")]
            public bool IsContentSavedSearch { get; protected set; }

            [DataMember(Name = "is_hidden")]
            public bool IsHidden { get; protected set; }

            [DataMember(Name = "description")]
            public string Description { get; protected set; }

            [DataMember(Name = "author")]
            public string Author { get; protected set; }

            [DataMember(Name = "owner")]
            public string Owner { get; protected set; }

            [DataMember(Name = "author_description")]
            public string AuthorDescription { get; protected set; }

            [DataMember(Name = "owner_description")]
            public string OwnerDescription { get; protected set; }

            [DataMember(Name = "parent_id")]
            public string ParentId { get; protected set; }

            [DataMember(Name = "subtype")]
            public string SubType { get; protected set; }

            [DataMember(Name = "view_type")]
            public string ViewType { get; protected set; }

            /// <summary>
            /// Describes the folder the shortcut points to; its wstype and id belong to the target,
            /// not to the shortcut itself.
            /// </summary>
            [DataMember(Name = "target")]
            public FavoritesFolderTarget Target { get; protected set; }
        }

        [DataContract]
        public class FavoritesFolderTarget
        {
            [DataMember(Name = "database")]
            public string Database { get; protected set; }

            [DataMember(Name = "folder_type")]
            public string FolderType { get; protected set; }

            [DataMember(Name = "id")]
            public string Id { get; protected set; }

            [DataMember(Name = "subtype")]
            public string SubType { get; protected set; }

            [DataMember(Name = "wstype")]
            public string WSType { get; protected set; }
        }

        [DataContract]
        public class FavoritesDocumentShortcut : FavoritesObject
        {
            [DataMember(Name = "document_number")]
            public long DocumentNumber { get; protected set; }

            [DataMember(Name = "shortcut_id")]
            public string ShortcutId { get; protected set; }

            [DataMember(Name = "iwl")]
            public string Iwl { get; protected set; }

            [DataMember(Name = "version")]
            public long Version { get; protected set; }

            /// <summary>
            /// Target describes the referenced document, kept apart from the shortcut's own Id and
            /// ShortcutId.
            /// </summary>
            [DataMember(Name = "target")]
            public FavoritesDocumentTarget Target { get; protected set; }

        }

        [DataContract]
        public class FavoritesDocumentTarget
        {
            [DataMember(Name = "database")]
            public string Database { get; protected set; }

            [DataMember(Name = "doc_type")]
            public string DocType { get; protected set; }

            [DataMember(Name = "document_number")]
            public long DocumentNumber { get; protected set; }

            [DataMember(Name = "id")]
            public string Id { get; protected set; }

            [DataMember(Name = "name")]
            public string Name { get; protected set; }

            [DataMember(Name = "type")]
            public string Type { get; protected set; }

            [DataMember(Name = "wstype")]
            public string WSType { get; protected set; }
        }

        /// <summary>
        /// This class declares the same member set as MattersWorkspaceShortcut in the my-matters
        /// call, but the two are distinct types and do not convert into each other.
        /// </summary>
        [DataContract]
        public class FavoritesWorkspaceShortcut : FavoritesObject
        {
            [DataMember(Name = "has_subfolders")]
            public bool HasSubfolders { get; protected set; }

            [DataMember(Name = "is_container_saved_search")]
            public bool IsContainerSavedSearch { get; protected set; }

            [DataMember(Name = "is_content_saved_search")]
            public bool IsContentSavedSearch { get; protected set; }

            [DataMember(Name = "is_external")]
            public bool IsExternal { get; protected set; }

            [DataMember(Name = "is_external_as_normal")]
            public bool IsExternalAsNormal { get; protected set; }

            [DataMember(Name = "is_hidden")]
            public bool IsHidden { get; protected set; }

            [DataMember(Name = "owner")]
            public string Owner { get; protected set; }

            [DataMember(Name = "owner_description")]
            public string OwnerDescription { get; protected set; }

            [DataMember(Name = "parent_id")]
            public string ParentId { get; protected set; }

            [DataMember(Name = "iwl")]
            public string Iwl { get; protected set; }

            [DataMember(Name = "location")]
            public string Location { get; protected set; }

            [DataMember(Name = "description")]
            public string Description { get; protected set; }

            [DataMember(Name = "target")]
            public FavoritesWorkspaceTarget Target { get; protected set; }
        }

        /// <summary>
        /// Identifies the target workspace only by database, id, subtype and wstype; the name and
        /// location stay on the shortcut.
        /// </summary>
        [DataContract]
        public class FavoritesWorkspaceTarget
        {
            [DataMember(Name = "database")]
            public string Database { get; protected set; }

            [DataMember(Name = "id")]
            public string Id { get; protected set; }

            [DataMember(Name = "subtype")]
            public string SubType { get; protected set; }

            [DataMember(Name = "wstype")]
            public string WSType { get; protected set; }
        }
    }
}
