/*
 * Extends WFolder for a shortcut that points at another folder or workspace. Construction from
 * JSON first fills the ordinary folder fields, then copies the "target" object into the Target
 * properties. Resolve turns those properties into a minimal WFolder and caches it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Newtonsoft.Json.Linq;

using daldaTia.IWInterfaces;

namespace daldaTia.iwObjects
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("78A48EF7-EBAD-4D88-9B15-3B3B2B747527")]
    [ComVisible(true)]
    [Serializable]
    [ExcludeFromCodeCoverage]
    [ProgId("daldaTia.iwObjects.WFolderShortcut")]
    public class WFolderShortcut : WFolder, IWFolderShortcut
    {
        private WFolder _targetFolder;
        public WFolderShortcut()
        {
            InitializeMembers();
        }
        public WFolderShortcut(string json, string url = null)
        {
            InitializeMembers();
            CreateFolderShortcutObjectFromJToken(json, url);
        }

        /// <summary>
        /// Runs after WFolder's parameterless constructor has applied folder defaults, so it
        /// changes WSType to the shortcut type. A parsed "wstype" can later replace it again.
        /// </summary>
        private void InitializeMembers() {
            WSType = WSTypes.wsTypeFolderShortcut;
            _targetFolder = null;
            _util = new InternalUtil();
        }

        #region IWFolderShortcut Members

        /// <summary>
        /// The first result is cached, so later changes to the Target properties do not affect an
        /// already resolved folder. Returns null while TargetID is empty.
        /// </summary>
        public IWFolder Resolve()
        {
            if (_targetFolder != null)
            {
                return _targetFolder;
            }
            else if (!string.IsNullOrEmpty(TargetID))
            {
                // The new folder carries only the five target values. Setting Database also
                // creates its parent WWorkspace with that database.
                _targetFolder = new WFolder()
                {
                    ID = TargetID,
                    Database = TargetDatabase,
                    WSType = TargetWStype,
                    Folder_Type = TargetFolder_Type,
                    SubType = TargetSubType
                };
                return _targetFolder;
            }
            return null;
        }

        public string TargetDatabase { get; set; }

        public string TargetFolder_Type { get; set; }

        public string TargetID { get; set; }

        public string TargetSubType { get; set; }

        public WSTypes TargetWStype { get; set; }

        #endregion

        /// <summary>
        /// When parsing fails, root is null and no Target fields are set.
        /// </summary>
        internal void CreateFolderShortcutObjectFromJToken(string json, string url = null)
        {
            var root = CreateFolderObjectFromJToken(json, url);
            if(root == null)
                return;

            var target = root["target"];
            if (target != null)
            {
                TargetDatabase = target.SelectToken("database")?.ToString();
                TargetFolder_Type = target.SelectToken("folder_type")?.ToString();
                if (target.SelectToken("id") != null)
                {
                    TargetID = target.SelectToken("id").ToString();
                }
                TargetSubType = target.SelectToken("subtype")?.ToString();
                var strWSType = target.SelectToken("wstype")?.ToString();
                // A missing or unlisted type, such as "folder_shortcut", leaves TargetWStype
                // unchanged.
                if (strWSType == TYPE_FOLDER) TargetWStype = WSTypes.wsTypeFolder;
                else if (strWSType == TYPE_WORKSPACE) TargetWStype = WSTypes.wsTypeWorkspace;
                else if (strWSType == TYPE_TAB) TargetWStype = WSTypes.wsTypeTab;
                else if (strWSType == TYPE_DOCUMENT_SEARCH_FOLDER) TargetWStype = WSTypes.wsTypeSearchFolder;
            }
        }
    }
}
