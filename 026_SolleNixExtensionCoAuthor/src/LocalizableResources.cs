using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace SolleNix.Extension.CoAuthor
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [DebuggerNonUserCode]
    public class LocalizableResources
    {
        internal LocalizableResources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager
        {
            get
            {
                if (LocalizableResources.resourceMan == null)
                {
                    LocalizableResources.resourceMan = new ResourceManager("SolleNix.Extension.CoAuthor.LocalizableResources", typeof(LocalizableResources).Assembly);
                }
                return LocalizableResources.resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture
        {
            get
            {
                return LocalizableResources.resourceCulture;
            }
            set
            {
                LocalizableResources.resourceCulture = value;
            }
        }

        public static string IDS_CAPTION_LATEST_VERSION
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_CAPTION_LATEST_VERSION", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_CAPTION_SELECTED_VERSION
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_CAPTION_SELECTED_VERSION", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_CHECKBOX_CHECKED
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_CHECKBOX_CHECKED", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_CHECKBOX_UNCHECKED
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_CHECKBOX_UNCHECKED", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_COAUTHOR_VERSIONHISTORY
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_COAUTHOR_VERSIONHISTORY", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_COAUTHORCHECKIN_COMMENT
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_COAUTHORCHECKIN_COMMENT", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_COAUTHORCHECKINCMD
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_COAUTHORCHECKINCMD", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_COAUTHORCHECKINCMD_HELP_TEXT
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_COAUTHORCHECKINCMD_HELP_TEXT", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_COAUTHORCHECKOUT_COMMENT
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_COAUTHORCHECKOUT_COMMENT", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_COAUTHORCHECKOUTCMD
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_COAUTHORCHECKOUTCMD", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_COAUTHORCHECKOUTCMD_HELP_TEXT
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_COAUTHORCHECKOUTCMD_HELP_TEXT", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_COAUTHORED_ON
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_COAUTHORED_ON", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_COAUTHORHISTORYCMD
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_COAUTHORHISTORYCMD", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_COAUTHORHISTORYCMD_HELP_TEXT
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_COAUTHORHISTORYCMD_HELP_TEXT", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_COAUTHOROPENCMD
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_COAUTHOROPENCMD", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_COAUTHOROPENCMD_HELP_TEXT
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_COAUTHOROPENCMD_HELP_TEXT", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_COAUTHORREQUESTACCESSCMD
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_COAUTHORREQUESTACCESSCMD", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_COAUTHORREQUESTACCESSCMD_HELP_TEXT
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_COAUTHORREQUESTACCESSCMD_HELP_TEXT", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_COAUTHORSHARECMD
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_COAUTHORSHARECMD", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_COAUTHORSHARECMD_HELP_TEXT
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_COAUTHORSHARECMD_HELP_TEXT", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_COAUTHORSYNC_COMMENT
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_COAUTHORSYNC_COMMENT", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_COAUTHORSYNCCMD
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_COAUTHORSYNCCMD", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_COAUTHORSYNCCMD_HELP_TEXT
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_COAUTHORSYNCCMD_HELP_TEXT", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_COAUTHORUNLOCKCMD
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_COAUTHORUNLOCKCMD", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_COAUTHORUNLOCKCMD_HELP_TEXT
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_COAUTHORUNLOCKCMD_HELP_TEXT", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_COAUTHORWORKLISTCMD
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_COAUTHORWORKLISTCMD", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_COAUTHORWORKLISTCMD_HELP_TEXT
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_COAUTHORWORKLISTCMD_HELP_TEXT", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_COMMENT_COAUTHOR_OPEN
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_COMMENT_COAUTHOR_OPEN", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_CUEBANNER_MESSAGE
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_CUEBANNER_MESSAGE", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_CUEBANNER_PEOPLE
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_CUEBANNER_PEOPLE", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_CUEBANNER_PEOPLE_NEWPROFESSIONAL
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_CUEBANNER_PEOPLE_NEWPROFESSIONAL", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_DOC_NUM
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_DOC_NUM", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_DOC_SIZE
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_DOC_SIZE", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_DOC_VERSION
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_DOC_VERSION", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_EDITBY
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_EDITBY", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_EDITORS_MESSAGE_MANY
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_EDITORS_MESSAGE_MANY", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_EDITORS_MESSAGE_ONE
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_EDITORS_MESSAGE_ONE", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_ERROR_CHECKIN_ONLINEFILE_INUSE
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_ERROR_CHECKIN_ONLINEFILE_INUSE", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_ERROR_CHECKOUT
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_ERROR_CHECKOUT", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_ERROR_COAUTHOR_MULTIVERSIONS
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_ERROR_COAUTHOR_MULTIVERSIONS", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_ERROR_COAUTHOROPEN
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_ERROR_COAUTHOROPEN", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_ERROR_DELETE_ONEDRIVEFILE
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_ERROR_DELETE_ONEDRIVEFILE", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_ERROR_DELETE_VERSION
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_ERROR_DELETE_VERSION", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_ERROR_DMSCHECKIN
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_ERROR_DMSCHECKIN", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_ERROR_DUPLICATEDENTRY
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_ERROR_DUPLICATEDENTRY", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_ERROR_EXISTONONEDRIVE
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_ERROR_EXISTONONEDRIVE", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_ERROR_INVALIDINVITEENTRY
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_ERROR_INVALIDINVITEENTRY", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_ERROR_INVALIDONEDRIVEUSER
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_ERROR_INVALIDONEDRIVEUSER", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_ERROR_LOCALFILEMISSING
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_ERROR_LOCALFILEMISSING", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_ERROR_NOPERMISSION
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_ERROR_NOPERMISSION", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_ERROR_NOTCHECKEDOUTBYME
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_ERROR_NOTCHECKEDOUTBYME", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_ERROR_NOTSUPPORTEDFILETYPE
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_ERROR_NOTSUPPORTEDFILETYPE", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_ERROR_NOTSYNCYET
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_ERROR_NOTSYNCYET", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_ERROR_ONEDRIVEBASEURL
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_ERROR_ONEDRIVEBASEURL", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_ERROR_ONEDRIVEDOCUMENT
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_ERROR_ONEDRIVEDOCUMENT", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_ERROR_ONEDRIVESETUP
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_ERROR_ONEDRIVESETUP", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_ERROR_ONENOTE_FILENOTEXIST
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_ERROR_ONENOTE_FILENOTEXIST", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_ERROR_ONENOTE_FILESHARESETUP
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_ERROR_ONENOTE_FILESHARESETUP", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_ERROR_ONLINEFILE_NOTEXIST
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_ERROR_ONLINEFILE_NOTEXIST", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_ERROR_OPEN_UNCOAUTHORED_DOC
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_ERROR_OPEN_UNCOAUTHORED_DOC", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_ERROR_SHARECMD_NOT_ALLOWED
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_ERROR_SHARECMD_NOT_ALLOWED", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_ERROR_SHAREROLLBACK
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_ERROR_SHAREROLLBACK", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_ERROR_SHARING
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_ERROR_SHARING", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_ERROR_STOP_COAUTHORING
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_ERROR_STOP_COAUTHORING", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_ERROR_SYNCFAILED
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_ERROR_SYNCFAILED", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_ERROR_TYPENOTSUPPORTED
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_ERROR_TYPENOTSUPPORTED", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_ERROR_UNLOCK
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_ERROR_UNLOCK", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_ERROR_UNSHARING
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_ERROR_UNSHARING", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_ERROR_UPLOAD
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_ERROR_UPLOAD", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_FORMCAPTION_COAUTHOR_WORKLIST
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_FORMCAPTION_COAUTHOR_WORKLIST", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_FORMCAPTION_REVISIONHISTORY
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_FORMCAPTION_REVISIONHISTORY", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_FORMCAPTION_USERLOOKUP
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_FORMCAPTION_USERLOOKUP", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_ITEM_COUNT
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_ITEM_COUNT", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_ITEM_POSITION
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_ITEM_POSITION", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_LOCATED_IN
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_LOCATED_IN", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_MENUITEM_CHANGEPERMISSION
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_MENUITEM_CHANGEPERMISSION", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_MODIFIED_AT
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_MODIFIED_AT", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_MODIFIED_BY
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_MODIFIED_BY", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_NEWONENOTEPACKAGECMD
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_NEWONENOTEPACKAGECMD", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_NEWONENOTEPACKAGECMD_HELP_TEXT
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_NEWONENOTEPACKAGECMD_HELP_TEXT", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_NEWONENOTESECTIONCMD
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_NEWONENOTESECTIONCMD", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_NEWONENOTESECTIONCMD_HELP_TEXT
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_NEWONENOTESECTIONCMD_HELP_TEXT", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_NODE_COLLAPSED
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_NODE_COLLAPSED", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_NODE_EXPANDED
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_NODE_EXPANDED", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_NODE_LEVEL
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_NODE_LEVEL", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_NOTIFY_EMPTYWORKLIST
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_NOTIFY_EMPTYWORKLIST", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_ONPREMLOGIN_CAPTION
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_ONPREMLOGIN_CAPTION", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_ONPREMLOGIN_MESSAGE
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_ONPREMLOGIN_MESSAGE", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_PERMISSION_OWNER
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_PERMISSION_OWNER", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_PERMISSION_READ
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_PERMISSION_READ", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_PERMISSION_WRITE
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_PERMISSION_WRITE", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_PRODUCT
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_PRODUCT", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_PROGRESS_CHECKINDOCUMENT
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_PROGRESS_CHECKINDOCUMENT", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_PROGRESS_DOWNLOAD_REVISION
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_PROGRESS_DOWNLOAD_REVISION", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_PROGRESS_FILEINUSE
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_PROGRESS_FILEINUSE", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_PROGRESS_NOTIFYEMAIL
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_PROGRESS_NOTIFYEMAIL", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_PROGRESS_ONENOTECHECKOUT
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_PROGRESS_ONENOTECHECKOUT", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_PROGRESS_ONENOTEOPEN
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_PROGRESS_ONENOTEOPEN", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_PROGRESS_OPENDOCUMENT
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_PROGRESS_OPENDOCUMENT", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_PROGRESS_SEARCHWORKLIST
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_PROGRESS_SEARCHWORKLIST", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_PROGRESS_SHARINGTO
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_PROGRESS_SHARINGTO", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_PROGRESS_SYNCDOCUMENT
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_PROGRESS_SYNCDOCUMENT", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_PROGRESS_UNLOCKDOCUMENT
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_PROGRESS_UNLOCKDOCUMENT", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_PROGRESS_WAITDOCUMENT
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_PROGRESS_WAITDOCUMENT", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_QUESTION_CANCELCOAUTHORING
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_QUESTION_CANCELCOAUTHORING", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_QUESTION_CHECKIN_VERSIONHISTORY
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_QUESTION_CHECKIN_VERSIONHISTORY", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_QUESTION_COAUTHOR_LATEST
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_QUESTION_COAUTHOR_LATEST", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_QUESTION_COAUTHORINGSYNC
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_QUESTION_COAUTHORINGSYNC", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_QUESTION_DELETEREVISION
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_QUESTION_DELETEREVISION", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_QUESTION_EDITREQUESTACCESS
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_QUESTION_EDITREQUESTACCESS", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_QUESTION_EDITREQUESTACCESS_STARTCOAUTHORING1
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_QUESTION_EDITREQUESTACCESS_STARTCOAUTHORING1", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_QUESTION_FINISHCOAUTHORING
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_QUESTION_FINISHCOAUTHORING", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_QUESTION_INSECUREDSHARING
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_QUESTION_INSECUREDSHARING", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_QUESTION_INSECUREDSHARINGS
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_QUESTION_INSECUREDSHARINGS", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_QUESTION_OPENCOAUTHOREDVERSION
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_QUESTION_OPENCOAUTHOREDVERSION", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_QUESTION_OPENEXCELONLINE
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_QUESTION_OPENEXCELONLINE", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_QUESTION_START_COAUTHORING
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_QUESTION_START_COAUTHORING", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_QUESTION_SYNC_FILEINUSE
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_QUESTION_SYNC_FILEINUSE", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_QUESTION_VIEWREQUESTACCESS
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_QUESTION_VIEWREQUESTACCESS", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_QUESTION_VIEWREQUESTACCESS_STARTCOAUTHORING
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_QUESTION_VIEWREQUESTACCESS_STARTCOAUTHORING", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_REVISION
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_REVISION", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_SHAREDTO
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_SHAREDTO", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_SORTING_ORDER_FIELD
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_SORTING_ORDER_FIELD", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_TOGGLE_SORTING_ORDER
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_TOGGLE_SORTING_ORDER", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_VIEWERS_MESSAGE_MANY
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_VIEWERS_MESSAGE_MANY", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_VIEWERS_MESSAGE_ONE
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_VIEWERS_MESSAGE_ONE", LocalizableResources.resourceCulture);
            }
        }

        public static string IDS_WARNING_VIEWREQUESTONLY
        {
            get
            {
                return LocalizableResources.ResourceManager.GetString("IDS_WARNING_VIEWREQUESTONLY", LocalizableResources.resourceCulture);
            }
        }

        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;
    }
}
