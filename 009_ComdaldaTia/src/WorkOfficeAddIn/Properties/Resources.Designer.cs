namespace Com.daldaTia.WorkOfficeAddIn.Properties
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((Resources.resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Com.daldaTia.WorkOfficeAddIn.Properties.Resources", typeof(Resources).Assembly);
                    Resources.resourceMan = temp;
                }
                return Resources.resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return Resources.resourceCulture;
            }
            set
            {
                Resources.resourceCulture = value;
            }
        }

        public static global::System.Drawing.Icon about32
        {
            get
            {
                object obj = ResourceManager.GetObject("about32", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Bitmap blank
        {
            get
            {
                object obj = ResourceManager.GetObject("blank", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        public static global::System.Drawing.Icon blank_record
        {
            get
            {
                object obj = ResourceManager.GetObject("blank_record", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon blank_shortcut
        {
            get
            {
                object obj = ResourceManager.GetObject("blank_shortcut", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon Browse
        {
            get
            {
                object obj = ResourceManager.GetObject("Browse", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon browse_color
        {
            get
            {
                object obj = ResourceManager.GetObject("browse_color", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon browse_gray
        {
            get
            {
                object obj = ResourceManager.GetObject("browse_gray", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon category
        {
            get
            {
                object obj = ResourceManager.GetObject("category", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
     
        public static global::System.Drawing.Icon Checkedout
        {
            get
            {
                object obj = ResourceManager.GetObject("Checkedout", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon CheckedoutDocuments
        {
            get
            {
                object obj = ResourceManager.GetObject("CheckedoutDocuments", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon Checkin
        {
            get
            {
                object obj = ResourceManager.GetObject("Checkin", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon Client
        {
            get
            {
                object obj = ResourceManager.GetObject("Client", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon combine32
        {
            get
            {
                object obj = ResourceManager.GetObject("combine32", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon compare32
        {
            get
            {
                object obj = ResourceManager.GetObject("compare32", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon Connect
        {
            get
            {
                object obj = ResourceManager.GetObject("Connect", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon Connect32
        {
            get
            {
                object obj = ResourceManager.GetObject("Connect32", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon Disconnect
        {
            get
            {
                object obj = ResourceManager.GetObject("Disconnect", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon Disconnect32
        {
            get
            {
                object obj = ResourceManager.GetObject("Disconnect32", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon doc
        {
            get
            {
                object obj = ResourceManager.GetObject("doc", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon doc_checkedout
        {
            get
            {
                object obj = ResourceManager.GetObject("doc_checkedout", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon doc_prop32
        {
            get
            {
                object obj = ResourceManager.GetObject("doc_prop32", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon doc_record
        {
            get
            {
                object obj = ResourceManager.GetObject("doc_record", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon DOC_shortcut
        {
            get
            {
                object obj = ResourceManager.GetObject("DOC_shortcut", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon documents_color
        {
            get
            {
                object obj = ResourceManager.GetObject("documents_color", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon documents_gray
        {
            get
            {
                object obj = ResourceManager.GetObject("documents_gray", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon DocumentWorklist
        {
            get
            {
                object obj = ResourceManager.GetObject("DocumentWorklist", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon emailWS_32
        {
            get
            {
                object obj = ResourceManager.GetObject("emailWS_32", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon extract
        {
            get
            {
                object obj = ResourceManager.GetObject("extract", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon favorites_color
        {
            get
            {
                object obj = ResourceManager.GetObject("favorites_color", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon favorites_gray
        {
            get
            {
                object obj = ResourceManager.GetObject("favorites_gray", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon FavoritesCategory
        {
            get
            {
                object obj = ResourceManager.GetObject("FavoritesCategory", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon folder_color
        {
            get
            {
                object obj = ResourceManager.GetObject("folder_color", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon folder_gray
        {
            get
            {
                object obj = ResourceManager.GetObject("folder_gray", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon folder_open_gray
        {
            get
            {
                object obj = ResourceManager.GetObject("folder_open_gray", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon folder_save_gray
        {
            get
            {
                object obj = ResourceManager.GetObject("folder_save_gray", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon folder_shortcut
        {
            get
            {
                object obj = ResourceManager.GetObject("folder_shortcut", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon FolderShortcut
        {
            get
            {
                object obj = ResourceManager.GetObject("FolderShortcut", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon green_checkmark
        {
            get
            {
                object obj = ResourceManager.GetObject("green_checkmark", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon help
        {
            get
            {
                object obj = ResourceManager.GetObject("help", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon History
        {
            get
            {
                object obj = ResourceManager.GetObject("History", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon hyperlink
        {
            get
            {
                object obj = ResourceManager.GetObject("hyperlink", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon daldaTia_file_links
        {
            get
            {
                object obj = ResourceManager.GetObject("daldaTia_file_links", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon daldaTia_MM
        {
            get
            {
                object obj = ResourceManager.GetObject("daldaTia_MM", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon insert_field
        {
            get
            {
                object obj = ResourceManager.GetObject("insert_field", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon insert_footer_32
        {
            get
            {
                object obj = ResourceManager.GetObject("insert_footer_32", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon insert_icon_32
        {
            get
            {
                object obj = ResourceManager.GetObject("insert_icon_32", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon insert_img32
        {
            get
            {
                object obj = ResourceManager.GetObject("insert_img32", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon insert_obj1_32
        {
            get
            {
                object obj = ResourceManager.GetObject("insert_obj1_32", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon insert_obj2_32
        {
            get
            {
                object obj = ResourceManager.GetObject("insert_obj2_32", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon insert_text32
        {
            get
            {
                object obj = ResourceManager.GetObject("insert_text32", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon inviteUser
        {
            get
            {
                object obj = ResourceManager.GetObject("inviteUser", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon link
        {
            get
            {
                object obj = ResourceManager.GetObject("link", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon link_send32
        {
            get
            {
                object obj = ResourceManager.GetObject("link_send32", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon link_swap_32
        {
            get
            {
                object obj = ResourceManager.GetObject("link_swap_32", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon link_ws32
        {
            get
            {
                object obj = ResourceManager.GetObject("link_ws32", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon linkEdit
        {
            get
            {
                object obj = ResourceManager.GetObject("linkEdit", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon linkimport
        {
            get
            {
                object obj = ResourceManager.GetObject("linkimport", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon linkreplace
        {
            get
            {
                object obj = ResourceManager.GetObject("linkreplace", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon LinkSiteFolderShortcut
        {
            get
            {
                object obj = ResourceManager.GetObject("LinkSiteFolderShortcut", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon M_M_daldatia
        {
            get
            {
                object obj = ResourceManager.GetObject("M_M_daldatia", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon matters_color
        {
            get
            {
                object obj = ResourceManager.GetObject("matters_color", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon matters_gray
        {
            get
            {
                object obj = ResourceManager.GetObject("matters_gray", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon matters_shortcut
        {
            get
            {
                object obj = ResourceManager.GetObject("matters_shortcut", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon MatterWorklist
        {
            get
            {
                object obj = ResourceManager.GetObject("MatterWorklist", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon merge_32
        {
            get
            {
                object obj = ResourceManager.GetObject("merge_32", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon mpp
        {
            get
            {
                object obj = ResourceManager.GetObject("mpp", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon mpp_checkedout
        {
            get
            {
                object obj = ResourceManager.GetObject("mpp_checkedout", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon mpp_record
        {
            get
            {
                object obj = ResourceManager.GetObject("mpp_record", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon MPP_shortcut
        {
            get
            {
                object obj = ResourceManager.GetObject("MPP_shortcut", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon MyFavorites
        {
            get
            {
                object obj = ResourceManager.GetObject("MyFavorites", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon MyMatters
        {
            get
            {
                object obj = ResourceManager.GetObject("MyMatters", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon New_version32
        {
            get
            {
                object obj = ResourceManager.GetObject("New_version32", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon open_local32
        {
            get
            {
                object obj = ResourceManager.GetObject("open_local32", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon openWS32
        {
            get
            {
                object obj = ResourceManager.GetObject("openWS32", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon pdf
        {
            get
            {
                object obj = ResourceManager.GetObject("pdf", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon pdf_checkedout
        {
            get
            {
                object obj = ResourceManager.GetObject("pdf_checkedout", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon pdf_record
        {
            get
            {
                object obj = ResourceManager.GetObject("pdf_record", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon PDF_shortcut
        {
            get
            {
                object obj = ResourceManager.GetObject("PDF_shortcut", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon PDFSaveAs32
        {
            get
            {
                object obj = ResourceManager.GetObject("PDFSaveAs32", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon ppt
        {
            get
            {
                object obj = ResourceManager.GetObject("ppt", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon ppt_checkedout
        {
            get
            {
                object obj = ResourceManager.GetObject("ppt_checkedout", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon ppt_record
        {
            get
            {
                object obj = ResourceManager.GetObject("ppt_record", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon PPT_shortcut
        {
            get
            {
                object obj = ResourceManager.GetObject("PPT_shortcut", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon rdOff
        {
            get
            {
                object obj = ResourceManager.GetObject("rdOff", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon rdSelected
        {
            get
            {
                object obj = ResourceManager.GetObject("rdSelected", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon rdUnselected
        {
            get
            {
                object obj = ResourceManager.GetObject("rdUnselected", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon Reachable
        {
            get
            {
                object obj = ResourceManager.GetObject("Reachable", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon Rec_daldatia
        {
            get
            {
                object obj = ResourceManager.GetObject("Rec_daldatia", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon recentClients
        {
            get
            {
                object obj = ResourceManager.GetObject("recentClients", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon recentDocuments
        {
            get
            {
                object obj = ResourceManager.GetObject("recentDocuments", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon RecentFolders
        {
            get
            {
                object obj = ResourceManager.GetObject("RecentFolders", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon recentMatters
        {
            get
            {
                object obj = ResourceManager.GetObject("recentMatters", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon register32
        {
            get
            {
                object obj = ResourceManager.GetObject("register32", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon Reload
        {
            get
            {
                object obj = ResourceManager.GetObject("Reload", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon rtf_record
        {
            get
            {
                object obj = ResourceManager.GetObject("rtf_record", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon Save_and_Sync
        {
            get
            {
                object obj = ResourceManager.GetObject("Save_and_Sync", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon save_local32
        {
            get
            {
                object obj = ResourceManager.GetObject("save_local32", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon SaveAs_New_Version
        {
            get
            {
                object obj = ResourceManager.GetObject("SaveAs_New_Version", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon Search_Folder
        {
            get
            {
                object obj = ResourceManager.GetObject("Search_Folder", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon search_folder_shortcut
        {
            get
            {
                object obj = ResourceManager.GetObject("search_folder_shortcut", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon SearchFolderShortcut
        {
            get
            {
                object obj = ResourceManager.GetObject("SearchFolderShortcut", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon Server_Blue
        {
            get
            {
                object obj = ResourceManager.GetObject("Server_Blue", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon Server_Connect
        {
            get
            {
                object obj = ResourceManager.GetObject("Server_Connect", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon sharedDocList
        {
            get
            {
                object obj = ResourceManager.GetObject("sharedDocList", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon switch1_32
        {
            get
            {
                object obj = ResourceManager.GetObject("switch1_32", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon sync_doc
        {
            get
            {
                object obj = ResourceManager.GetObject("sync_doc", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon text_record
        {
            get
            {
                object obj = ResourceManager.GetObject("text_record", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon timeline
        {
            get
            {
                object obj = ResourceManager.GetObject("timeline", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon Unlock
        {
            get
            {
                object obj = ResourceManager.GetObject("Unlock", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon versions
        {
            get
            {
                object obj = ResourceManager.GetObject("versions", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon vsd
        {
            get
            {
                object obj = ResourceManager.GetObject("vsd", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon vsd_checkedout
        {
            get
            {
                object obj = ResourceManager.GetObject("vsd_checkedout", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon vsd_record
        {
            get
            {
                object obj = ResourceManager.GetObject("vsd_record", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon VSD_shortcut
        {
            get
            {
                object obj = ResourceManager.GetObject("VSD_shortcut", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon WhereUsed
        {
            get
            {
                object obj = ResourceManager.GetObject("WhereUsed", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon WorkSite
        {
            get
            {
                object obj = ResourceManager.GetObject("WorkSite", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon Workspace
        {
            get
            {
                object obj = ResourceManager.GetObject("Workspace", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon WorkspaceShortcut
        {
            get
            {
                object obj = ResourceManager.GetObject("WorkspaceShortcut", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon WSopts32
        {
            get
            {
                object obj = ResourceManager.GetObject("WSopts32", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon WSSaveAs32
        {
            get
            {
                object obj = ResourceManager.GetObject("WSSaveAs32", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon xls
        {
            get
            {
                object obj = ResourceManager.GetObject("xls", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon xls_checkedout
        {
            get
            {
                object obj = ResourceManager.GetObject("xls_checkedout", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon xls_record
        {
            get
            {
                object obj = ResourceManager.GetObject("xls_record", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        public static global::System.Drawing.Icon XLS_shortcut
        {
            get
            {
                object obj = ResourceManager.GetObject("XLS_shortcut", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
    }
}
