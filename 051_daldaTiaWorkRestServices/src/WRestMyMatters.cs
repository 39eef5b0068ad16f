/*
 * Fetches the immediate children of the library's my-matters folder and replaces each base-typed
 * child with MattersCategory or MattersWorkspaceShortcut, according to its wstype. Get reads the
 * children as MattersObject, re-serializes each one and parses it again as the chosen subtype. Any
 * other wstype is logged and removed from Items, while TotalCount is left as the server sent it.
 * MattersObject keeps unknown members in ExtensionData, so the second parse sees the full child.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using daldaTia.Utilities;

namespace daldaTia.Work.RestServices
{
    /// <summary>
    /// Acquire the my matters folder and list its immediate children
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class WRestMyMatters : WRestApiBase
    {
        private const string OPERATION = "libraries/{0}/my-matters/children";

        public WRestMyMatters(string library)
        {
            // The library name is inserted unescaped; "lib" gives
            // "libraries/lib/my-matters/children".
            Operation = string.Format(OPERATION, library);
        }

        private string Operation { get; set; }

        public GetData Get()
        {
            Log.TraceEnter();
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            var data = Get<GetData>(Operation, Query);
            // A null reply, or a reply with no data array, skips conversion and is returned
            // unchanged.
            if (data?.Items != null)
            {
                var newItems = new List<MattersObject>();
                foreach (var item in data.Items)
                {
                    // The string must include the members MattersObject does not declare. They
                    // come from ExtensionData, so without IExtensibleDataObject on the base the
                    // subtype fields would stay at their defaults.
                    string jsonString = WRestJsonConvert.ToJsonString(item);
                    MattersObject newItem = null;
                    // Only two wstype values are recognised here, compared without regard to case.
                    // A document or folder shortcut child, which the favorites call accepts, is
                    // dropped by this one.
                    if (string.Compare(item.WSType, "folder", true) == 0)
                    {
                        Log.Debug("convert MattersObject to MattersCategory, id: " + item.Id);
                        newItem = WRestJsonConvert.FromJsonString<MattersCategory>(jsonString);
                    }
                    else if (string.Compare(item.WSType, "workspace_shortcut", true) == 0)
                    {
                        Log.Debug("convert MattersObject to MattersWorkspaceShortcut, id: " + item.Id);
                        newItem = WRestJsonConvert.FromJsonString<MattersWorkspaceShortcut>(jsonString);
                    }
                    // Null here means no branch matched, including a null WSType, since
                    // string.Compare returns non-zero for null against a literal.
                    if (newItem != null)
                    {
                        newItems.Add(newItem);
                    }
                    else
                    {
                        // Callers see the removal only as a shorter array. With children of types
                        // folder, workspace_shortcut and document_shortcut, Items ends with two
                        // entries while TotalCount stays at the server's value.
                        Log.Error("failed to convert MattersObject, id: " + item.Id + ", wstype: " + item.WSType);
                    }
                }

                // Replaces the array on the returned object, in the order the server listed the
                // kept children.
                data.Items = newItems.ToArray();
            }

            stopwatch.Stop();
            // The elapsed time includes the per-child conversion, not only the request.
            Log.Debug(string.Format("operation: {0}, query: {1}, performance: {2} ms", Operation, Query,
                stopwatch.ElapsedMilliseconds));
            // data may be null here; the null-conditional keeps the trace call from throwing.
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
            /// Typed as the base class so every child deserializes, whatever its wstype, before Get
            /// narrows it.
            /// </summary>
            [DataMember(Name = "data")]
            public MattersObject[] Items { get; set; }

            /// <summary>
            /// pagination: number of matching documents returned in the result to this query.
            /// </summary>
            [DataMember(Name = "total_count")]
            public int TotalCount { get; set; }
        }

        /// <summary>
        /// The two KnownType entries match the two subtypes Get can produce, so an Items array
        /// holding them can be serialized through the base type.
        /// </summary>
        [DataContract]
        [KnownType(typeof(MattersCategory))]
        [KnownType(typeof(MattersWorkspaceShortcut))]
        public class MattersObject : IExtensibleDataObject
        {
            private ExtensionDataObject _extensionDataObject;
            /// <summary>
            /// Holds the members of each child that MattersObject does not declare; it is not
            /// marked as a data member and is filled by the serializer.
            /// </summary>
            public ExtensionDataObject ExtensionData
            {
                get { return _extensionDataObject; }
                set { _extensionDataObject = value; }
            }

            /// <summary>
            /// Get chooses the subtype from this value alone.
            /// </summary>
            [DataMember(Name = "wstype")]
            public string WSType { get; protected set; }

            [DataMember(Name = "database")]
            public string Database { get; protected set; }

            [DataMember(Name = "default_security")]
            public string DefaultSecurity { get; protected set; }

            [DataMember(Name = "edit_date")]
            public string EditDate { get; protected set; }

            [DataMember(Name = "id")]
            public string Id { get; protected set; }

            [DataMember(Name = "name")]
            public string Name { get; protected set; }
        }

        [DataContract]
        public class MattersCategory : MattersObject
        {
            [DataMember(Name = "effective_security")]
            public string EffectiveSecurity { get; protected set; }

            [DataMember(Name = "folder_type")]
            public string FolderType { get; protected set; }

            [DataMember(Name = "category_type")]
            public string CategoryType { get; protected set; }

            /// <summary>
            /// Missing boolean members deserialize as false, so a false value cannot be told apart
            /// from an absent one.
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

            [DataMember(Name = "subclass")]
            public string SubClass { get; protected set; }

            /// <summary>
            /// sub_class and subclass are separate JSON members, mapped to Sub_Class and SubClass;
            /// each is filled only from its own spelling.
            /// </summary>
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

        /// <summary>
        /// Read only when wstype is workspace_shortcut; its own Id is the shortcut's, while Target
        /// identifies the workspace it leads to.
        /// </summary>
        [DataContract]
        public class MattersWorkspaceShortcut : MattersObject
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
            public MattersWorkspaceTarget Target { get; protected set; }
        }

        /// <summary>
        /// Identifies the target workspace by database, id, subtype and wstype; the name and
        /// location stay on MattersWorkspaceShortcut.
        /// </summary>
        [DataContract]
        public class MattersWorkspaceTarget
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
