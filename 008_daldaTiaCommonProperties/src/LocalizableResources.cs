/*
 * Exposes a set of localized text entries as read-only static string properties, each of which
 * looks up one named entry through ResourceManager.GetString under resourceCulture every time it
 * is read. Because the properties are static, ResourceManager and resourceCulture must be static
 * as well, so every caller shares one lookup source and one culture setting. No value is cached
 * here: a change to resourceCulture shows up on the next read of any property, while strings
 * already returned stay as they were. Each property name matches the literal key it passes, but
 * only the literal decides which entry comes back.
 */
namespace daldaTia.Common.Properties {
    public partial class LocalizableResources {
        
        /// <summary>
        /// Reading this property calls ResourceManager.GetString with the literal
        /// "IDS_MUST_SAVE_PRESENTATION" and the current resourceCulture. There is no setter, so the
        /// returned text can only change if the resource entry for that key is edited or the
        /// property is read under a different culture.
        /// </summary>
        public static string IDS_MUST_SAVE_PRESENTATION {
            get {
                // When ResourceManager is a System.Resources.ResourceManager, a key with no entry
                // in any culture of the fallback chain makes GetString return null rather than
                // throw. A caller that formats, concatenates or measures this value should
                // therefore allow for null.
                return ResourceManager.GetString("IDS_MUST_SAVE_PRESENTATION", resourceCulture);
            }
        }
        
        /// <summary>
        /// The literal must match the resource entry's key exactly, including where words run
        /// together without underscores, as they do here. Inserting an underscore into the literal
        /// would look up a different key that may not exist, and the getter would return null
        /// instead of text.
        /// </summary>
        public static string IDS_MUSTSAVEDOCUMENTIMPORT {
            get {
                return ResourceManager.GetString("IDS_MUSTSAVEDOCUMENTIMPORT", resourceCulture);
            }
        }
        
        /// <summary>
        /// Each getter is a single expression with no branching, so it can only fail in ways
        /// ResourceManager itself fails. For example, the standard ResourceManager throws
        /// MissingManifestResourceException when no resource set at all can be found for the
        /// culture or any of its fallbacks.
        /// </summary>
        public static string IDS_NETWORK_OFF {
            get {
                return ResourceManager.GetString("IDS_NETWORK_OFF", resourceCulture);
            }
        }
        
        /// <summary>
        /// IDS_NEWDOC and IDS_NEWDOCUMENT, the next property, are two unrelated keys that share a
        /// prefix. GetString matches the whole key, so neither one ever returns the other's text,
        /// and removing one entry leaves the other property unaffected.
        /// </summary>
        public static string IDS_NEWDOC {
            get {
                return ResourceManager.GetString("IDS_NEWDOC", resourceCulture);
            }
        }
        
        /// <summary>
        /// The standard ResourceManager matches keys case-sensitively unless its IgnoreCase flag is
        /// set. For example, "IDS_NEWDOCUMENT" and "IDS_NewDocument" would name two different
        /// entries, so the casing in every literal here is significant.
        /// </summary>
        public static string IDS_NEWDOCUMENT {
            get {
                return ResourceManager.GetString("IDS_NEWDOCUMENT", resourceCulture);
            }
        }
        
        /// <summary>
        /// resourceCulture is shared and read at call time. Two threads reading properties while a
        /// third changes resourceCulture can therefore get text in two different languages. Code
        /// that needs a consistent set of strings should read them all after the culture has been
        /// set.
        /// </summary>
        public static string IDS_NEWVERSION {
            get {
                return ResourceManager.GetString("IDS_NEWVERSION", resourceCulture);
            }
        }
        
        /// <summary>
        /// With a System.Resources.ResourceManager, a null resourceCulture makes the lookup use the
        /// calling thread's CurrentUICulture. The text returned then depends on the thread doing
        /// the read rather than on one shared setting.
        /// </summary>
        public static string IDS_NO {
            get {
                return ResourceManager.GetString("IDS_NO", resourceCulture);
            }
        }
        
        /// <summary>
        /// IDS_NO_ACTIVE_DOCUMENT and its _MERGE, _PRINT and _SAVE variants below are four separate
        /// keys. Nothing here derives one from another, so a caller picks a variant by naming the
        /// matching property, and each can be missing or present on its own.
        /// </summary>
        public static string IDS_NO_ACTIVE_DOCUMENT {
            get {
                return ResourceManager.GetString("IDS_NO_ACTIVE_DOCUMENT", resourceCulture);
            }
        }
        
        public static string IDS_NO_ACTIVE_DOCUMENT_MERGE {
            get {
                return ResourceManager.GetString("IDS_NO_ACTIVE_DOCUMENT_MERGE", resourceCulture);
            }
        }
        
        public static string IDS_NO_ACTIVE_DOCUMENT_PRINT {
            get {
                return ResourceManager.GetString("IDS_NO_ACTIVE_DOCUMENT_PRINT", resourceCulture);
            }
        }
        
        public static string IDS_NO_ACTIVE_DOCUMENT_SAVE {
            get {
                return ResourceManager.GetString("IDS_NO_ACTIVE_DOCUMENT_SAVE", resourceCulture);
            }
        }
        
        public static string IDS_NO_AVAILABLE_DOCUMENT {
            get {
                return ResourceManager.GetString("IDS_NO_AVAILABLE_DOCUMENT", resourceCulture);
            }
        }
        
        public static string IDS_NO_HELP_FILE {
            get {
                return ResourceManager.GetString("IDS_NO_HELP_FILE", resourceCulture);
            }
        }
        
        public static string IDS_NO_ITEMS {
            get {
                return ResourceManager.GetString("IDS_NO_ITEMS", resourceCulture);
            }
        }
        
        /// <summary>
        /// Culture fallback is applied to each key separately. If resourceCulture is fr-CA and only
        /// the neutral resources hold "IDS_NO_OP_MISSING_LINK_SOURCE", the standard ResourceManager
        /// tries fr-CA, then fr, then the neutral set, and returns the neutral text.
        /// </summary>
        public static string IDS_NO_OP_MISSING_LINK_SOURCE {
            get {
                return ResourceManager.GetString("IDS_NO_OP_MISSING_LINK_SOURCE", resourceCulture);
            }
        }
        
        public static string IDS_NO_SAVE_NOT_EXIST {
            get {
                return ResourceManager.GetString("IDS_NO_SAVE_NOT_EXIST", resourceCulture);
            }
        }
        
        public static string IDS_NO_SESSIONS {
            get {
                return ResourceManager.GetString("IDS_NO_SESSIONS", resourceCulture);
            }
        }
        
        public static string IDS_NO_SWITCHINGMODE_SUPPORT {
            get {
                return ResourceManager.GetString("IDS_NO_SWITCHINGMODE_SUPPORT", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key resembles IDS_NO_ACTIVE_DOCUMENT, but it has no underscores and a longer tail,
        /// and GetString treats the two as wholly distinct. Adding or dropping underscores in
        /// either literal changes which entry is read.
        /// </summary>
        public static string IDS_NOACTIVEDOCUMENTTOIMPORTLINKS {
            get {
                return ResourceManager.GetString("IDS_NOACTIVEDOCUMENTTOIMPORTLINKS", resourceCulture);
            }
        }
        
        public static string IDS_NODOCUMENTDISPLAYLINKS {
            get {
                return ResourceManager.GetString("IDS_NODOCUMENTDISPLAYLINKS", resourceCulture);
            }
        }
        
        /// <summary>
        /// The literal spells daldaTia in capitals inside "IDS_NODALDATIALINKS". Because the lookup
        /// compares case, the literal must keep exactly that casing to find its entry, whatever
        /// casing the name uses elsewhere.
        /// </summary>
        public static string IDS_NODALDATIALINKS {
            get {
                return ResourceManager.GetString("IDS_NODALDATIALINKS", resourceCulture);
            }
        }
        
        public static string IDS_NOLINKSTOIMPORT {
            get {
                return ResourceManager.GetString("IDS_NOLINKSTOIMPORT", resourceCulture);
            }
        }
        
        /// <summary>
        /// The four IDS_NONINTEGRATED_ keys (FAILED, PAUSE, REQUEST and SUCCEEDED) are independent
        /// lookups. This class imposes no order on reading them and keeps no state between reads,
        /// so any subset can be read in any order.
        /// </summary>
        public static string IDS_NONINTEGRATED_FAILED {
            get {
                return ResourceManager.GetString("IDS_NONINTEGRATED_FAILED", resourceCulture);
            }
        }
        
        public static string IDS_NONINTEGRATED_PAUSE {
            get {
                return ResourceManager.GetString("IDS_NONINTEGRATED_PAUSE", resourceCulture);
            }
        }
        
        public static string IDS_NONINTEGRATED_REQUEST {
            get {
                return ResourceManager.GetString("IDS_NONINTEGRATED_REQUEST", resourceCulture);
            }
        }
        
        public static string IDS_NONINTEGRATED_SUCCEEDED {
            get {
                return ResourceManager.GetString("IDS_NONINTEGRATED_SUCCEEDED", resourceCulture);
            }
        }
        
        public static string IDS_NOT_AVAILABLE_IN_CURRENT_APP {
            get {
                return ResourceManager.GetString("IDS_NOT_AVAILABLE_IN_CURRENT_APP", resourceCulture);
            }
        }
        
        public static string IDS_NOT_AVAILABLE_INSIDE_OTHERAPP {
            get {
                return ResourceManager.GetString("IDS_NOT_AVAILABLE_INSIDE_OTHERAPP", resourceCulture);
            }
        }
        
        /// <summary>
        /// Every read makes a fresh GetString call. A caller that reads this property inside a loop
        /// makes one lookup per pass, and hoisting the read out of the loop gives the same text as
        /// long as resourceCulture does not change inside the loop.
        /// </summary>
        public static string IDS_NOT_CHECKED_IN {
            get {
                return ResourceManager.GetString("IDS_NOT_CHECKED_IN", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key and the _ONLINE key below differ only in their last word, and their getters are
        /// otherwise identical. When a getter is copied to add a new entry, both the property name
        /// and the literal must be edited, or two properties will read the same key.
        /// </summary>
        public static string IDS_NOT_WORKSITE_PROFILE_OFFLINE {
            get {
                return ResourceManager.GetString("IDS_NOT_WORKSITE_PROFILE_OFFLINE", resourceCulture);
            }
        }
        
        public static string IDS_NOT_WORKSITE_PROFILE_ONLINE {
            get {
                return ResourceManager.GetString("IDS_NOT_WORKSITE_PROFILE_ONLINE", resourceCulture);
            }
        }
        
        public static string IDS_NOTAPICTURE {
            get {
                return ResourceManager.GetString("IDS_NOTAPICTURE", resourceCulture);
            }
        }
        
        public static string IDS_NOTVALID_FORMAT {
            get {
                return ResourceManager.GetString("IDS_NOTVALID_FORMAT", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key and the next two mix upper- and lower-case letters after the IDS_ prefix. Since
        /// matching is case-sensitive, the literal must reproduce that mix exactly. Changing it to
        /// all capitals would make the property return null unless the resource key were changed to
        /// match.
        /// </summary>
        public static string IDS_Office2PDF_HelpText {
            get {
                return ResourceManager.GetString("IDS_Office2PDF_HelpText", resourceCulture);
            }
        }
        
        public static string IDS_Office2PDF_Menu {
            get {
                return ResourceManager.GetString("IDS_Office2PDF_Menu", resourceCulture);
            }
        }
        
        public static string IDS_Office2PDF_Title {
            get {
                return ResourceManager.GetString("IDS_Office2PDF_Title", resourceCulture);
            }
        }
        
        public static string IDS_OFFLINE_FILING_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_OFFLINE_FILING_MESSAGE", resourceCulture);
            }
        }
        
        public static string IDS_OFFLINE_FILING_TITLE {
            get {
                return ResourceManager.GetString("IDS_OFFLINE_FILING_TITLE", resourceCulture);
            }
        }
        
        public static string IDS_OK {
            get {
                return ResourceManager.GetString("IDS_OK", resourceCulture);
            }
        }
        
        public static string IDS_OLELINKSONLYINDALDATIADOCUMENTS {
            get {
                return ResourceManager.GetString("IDS_OLELINKSONLYINDALDATIADOCUMENTS", resourceCulture);
            }
        }
        
        public static string IDS_OPEN {
            get {
                return ResourceManager.GetString("IDS_OPEN", resourceCulture);
            }
        }
        
        /// <summary>
        /// The numbered keys IDS_OPEN_CMD1 through IDS_OPEN_CMD9 each have their own property, and
        /// there is no indexer. Code that needs entry n must either switch over the properties or
        /// call ResourceManager.GetString with "IDS_OPEN_CMD" + n. For n = 4 that builds
        /// "IDS_OPEN_CMD4", the same key this class uses.
        /// </summary>
        public static string IDS_OPEN_CMD1 {
            get {
                return ResourceManager.GetString("IDS_OPEN_CMD1", resourceCulture);
            }
        }
        
        public static string IDS_OPEN_CMD2 {
            get {
                return ResourceManager.GetString("IDS_OPEN_CMD2", resourceCulture);
            }
        }
        
        public static string IDS_OPEN_CMD3 {
            get {
                return ResourceManager.GetString("IDS_OPEN_CMD3", resourceCulture);
            }
        }
        
        public static string IDS_OPEN_CMD4 {
            get {
                return ResourceManager.GetString("IDS_OPEN_CMD4", resourceCulture);
            }
        }
        
        public static string IDS_OPEN_CMD5 {
            get {
                return ResourceManager.GetString("IDS_OPEN_CMD5", resourceCulture);
            }
        }
        
        public static string IDS_OPEN_CMD6 {
            get {
                return ResourceManager.GetString("IDS_OPEN_CMD6", resourceCulture);
            }
        }
        
        public static string IDS_OPEN_CMD7 {
            get {
                return ResourceManager.GetString("IDS_OPEN_CMD7", resourceCulture);
            }
        }
        
        public static string IDS_OPEN_CMD8 {
            get {
                return ResourceManager.GetString("IDS_OPEN_CMD8", resourceCulture);
            }
        }
        
        /// <summary>
        /// IDS_OPEN_CMD9 is the last numbered key exposed here. A key built for n = 10,
        /// "IDS_OPEN_CMD10", has no property in this class, and a direct lookup with it returns
        /// only whatever entry, if any, exists under that exact key.
        /// </summary>
        public static string IDS_OPEN_CMD9 {
            get {
                return ResourceManager.GetString("IDS_OPEN_CMD9", resourceCulture);
            }
        }
        
        public static string IDS_OPEN_COMMAND_FAILED {
            get {
                return ResourceManager.GetString("IDS_OPEN_COMMAND_FAILED", resourceCulture);
            }
        }
        
        public static string IDS_OPEN_LOCAL_FILE {
            get {
                return ResourceManager.GetString("IDS_OPEN_LOCAL_FILE", resourceCulture);
            }
        }
        
        public static string IDS_OPENED {
            get {
                return ResourceManager.GetString("IDS_OPENED", resourceCulture);
            }
        }
        
        /// <summary>
        /// The getter only returns text and decides nothing itself. Whether an operation is
        /// actually disabled is settled by whoever reads this string, not by this property.
        /// </summary>
        public static string IDS_OPERATION_DISABLED {
            get {
                return ResourceManager.GetString("IDS_OPERATION_DISABLED", resourceCulture);
            }
        }
        
        public static string IDS_PASSIVEMODE {
            get {
                return ResourceManager.GetString("IDS_PASSIVEMODE", resourceCulture);
            }
        }
        
        /// <summary>
        /// IDS_PORTABLE, IDS_PORTABLE_NEWDOCS, IDS_PORTABLE_NEWDOCS_DESCRIPTION,
        /// IDS_PORTABLE_NEWVER and IDS_PORTABLE_SESSION are five separate entries. The shared
        /// prefix is only a naming convention, so deleting one of these entries from the resources
        /// affects only its own property.
        /// </summary>
        public static string IDS_PORTABLE {
            get {
                return ResourceManager.GetString("IDS_PORTABLE", resourceCulture);
            }
        }
        
        public static string IDS_PORTABLE_NEWDOCS {
            get {
                return ResourceManager.GetString("IDS_PORTABLE_NEWDOCS", resourceCulture);
            }
        }
        
        public static string IDS_PORTABLE_NEWDOCS_DESCRIPTION {
            get {
                return ResourceManager.GetString("IDS_PORTABLE_NEWDOCS_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string IDS_PORTABLE_NEWVER {
            get {
                return ResourceManager.GetString("IDS_PORTABLE_NEWVER", resourceCulture);
            }
        }
        
        public static string IDS_PORTABLE_SESSION {
            get {
                return ResourceManager.GetString("IDS_PORTABLE_SESSION", resourceCulture);
            }
        }
        
        public static string IDS_POSSIBLEUNLOCK {
            get {
                return ResourceManager.GetString("IDS_POSSIBLEUNLOCK", resourceCulture);
            }
        }
        
        public static string IDS_PPT_MERGE_NOCHANGE {
            get {
                return ResourceManager.GetString("IDS_PPT_MERGE_NOCHANGE", resourceCulture);
            }
        }
        
        public static string IDS_PPT_OPEN_WRONG_FILETYPE {
            get {
                return ResourceManager.GetString("IDS_PPT_OPEN_WRONG_FILETYPE", resourceCulture);
            }
        }
        
        public static string IDS_PRESENTATION {
            get {
                return ResourceManager.GetString("IDS_PRESENTATION", resourceCulture);
            }
        }
        
        public static string IDS_PRFFILE_NOT_EXIST {
            get {
                return ResourceManager.GetString("IDS_PRFFILE_NOT_EXIST", resourceCulture);
            }
        }
        
        public static string IDS_PRINT_SESSION_DISCONNECTED {
            get {
                return ResourceManager.GetString("IDS_PRINT_SESSION_DISCONNECTED", resourceCulture);
            }
        }
        
        public static string IDS_PROJECT {
            get {
                return ResourceManager.GetString("IDS_PROJECT", resourceCulture);
            }
        }
        
        public static string IDS_PROPERTIES_DIALOG_TITLE {
            get {
                return ResourceManager.GetString("IDS_PROPERTIES_DIALOG_TITLE", resourceCulture);
            }
        }
        
        public static string IDS_PROTECTED_VIEW {
            get {
                return ResourceManager.GetString("IDS_PROTECTED_VIEW", resourceCulture);
            }
        }
        
        public static string IDS_PROTECTEDVIEW_COMMAND {
            get {
                return ResourceManager.GetString("IDS_PROTECTEDVIEW_COMMAND", resourceCulture);
            }
        }
        
        public static string IDS_PROTECTEDVIEW_SAVE {
            get {
                return ResourceManager.GetString("IDS_PROTECTEDVIEW_SAVE", resourceCulture);
            }
        }
        
        /// <summary>
        /// IDS_READ_ONLY and IDS_READONLY, the next property, differ by one underscore and are two
        /// independent keys. Each returns whatever its own entry holds, so using the wrong property
        /// reads a different entry without any error being raised.
        /// </summary>
        public static string IDS_READ_ONLY {
            get {
                return ResourceManager.GetString("IDS_READ_ONLY", resourceCulture);
            }
        }
        
        public static string IDS_READONLY {
            get {
                return ResourceManager.GetString("IDS_READONLY", resourceCulture);
            }
        }
        
        public static string IDS_RECOVERY_NOT_ON {
            get {
                return ResourceManager.GetString("IDS_RECOVERY_NOT_ON", resourceCulture);
            }
        }
        
        public static string IDS_REFRESH {
            get {
                return ResourceManager.GetString("IDS_REFRESH", resourceCulture);
            }
        }
        
        public static string IDS_REGISTER_UNREGISTER {
            get {
                return ResourceManager.GetString("IDS_REGISTER_UNREGISTER", resourceCulture);
            }
        }
        
        public static string IDS_REPLACELINKCAPTION {
            get {
                return ResourceManager.GetString("IDS_REPLACELINKCAPTION", resourceCulture);
            }
        }
        
        public static string IDS_RESOLVE_CONFLICT {
            get {
                return ResourceManager.GetString("IDS_RESOLVE_CONFLICT", resourceCulture);
            }
        }
        
        /// <summary>
        /// The trailing _1 is part of the literal key, not an index into IDS_RESOLVE_CONFLICT.
        /// GetString matches the full string, so this property and the one above return their own
        /// separate entries.
        /// </summary>
        public static string IDS_RESOLVE_CONFLICT_1 {
            get {
                return ResourceManager.GetString("IDS_RESOLVE_CONFLICT_1", resourceCulture);
            }
        }
        
        public static string IDS_RESTART_APP {
            get {
                return ResourceManager.GetString("IDS_RESTART_APP", resourceCulture);
            }
        }
        
        /// <summary>
        /// The lookup uses this literal character for character. Renaming the property does not
        /// change the lookup, but editing the literal means the resource entry's key must be edited
        /// to match, or the property will return null.
        /// </summary>
        public static string IDS_RETRIVING_UPDATE_SETTINGS {
            get {
                return ResourceManager.GetString("IDS_RETRIVING_UPDATE_SETTINGS", resourceCulture);
            }
        }
        
        public static string IDS_RETRY {
            get {
                return ResourceManager.GetString("IDS_RETRY", resourceCulture);
            }
        }
        
        /// <summary>
        /// The unnumbered IDS_SAVE_ATTACHMENT_COMMENT is followed by keys ending in 2 and 3, not 1.
        /// Code that builds these keys from a number must treat the first one as a special case:
        /// "IDS_SAVE_ATTACHMENT_COMMENT" + 1 would name a key that no property here reads.
        /// </summary>
        public static string IDS_SAVE_ATTACHMENT_COMMENT {
            get {
                return ResourceManager.GetString("IDS_SAVE_ATTACHMENT_COMMENT", resourceCulture);
            }
        }
        
        public static string IDS_SAVE_ATTACHMENT_COMMENT2 {
            get {
                return ResourceManager.GetString("IDS_SAVE_ATTACHMENT_COMMENT2", resourceCulture);
            }
        }
        
        public static string IDS_SAVE_ATTACHMENT_COMMENT3 {
            get {
                return ResourceManager.GetString("IDS_SAVE_ATTACHMENT_COMMENT3", resourceCulture);
            }
        }
        
        public static string IDS_SAVE_DIALOG_TITLE {
            get {
                return ResourceManager.GetString("IDS_SAVE_DIALOG_TITLE", resourceCulture);
            }
        }
        
        public static string IDS_SAVE_IN_DALDATIA_FOR_FIELD {
            get {
                return ResourceManager.GetString("IDS_SAVE_IN_DALDATIA_FOR_FIELD", resourceCulture);
            }
        }
        
        public static string IDS_SAVE_OPERATION_FAILURE {
            get {
                return ResourceManager.GetString("IDS_SAVE_OPERATION_FAILURE", resourceCulture);
            }
        }
        
        public static string IDS_SAVEAS_COMMAND_FAILED {
            get {
                return ResourceManager.GetString("IDS_SAVEAS_COMMAND_FAILED", resourceCulture);
            }
        }
        
        public static string IDS_SAVEAS_EXISTING_MSG {
            get {
                return ResourceManager.GetString("IDS_SAVEAS_EXISTING_MSG", resourceCulture);
            }
        }
        
        public static string IDS_SAVEAS_NEW_VER_DLG_TITLE {
            get {
                return ResourceManager.GetString("IDS_SAVEAS_NEW_VER_DLG_TITLE", resourceCulture);
            }
        }
        
        public static string IDS_SAVEAS_PDF_2010 {
            get {
                return ResourceManager.GetString("IDS_SAVEAS_PDF_2010", resourceCulture);
            }
        }
        
        public static string IDS_SAVEASCOPY_FAILED {
            get {
                return ResourceManager.GetString("IDS_SAVEASCOPY_FAILED", resourceCulture);
            }
        }
        
        public static string IDS_SAVEASWITH_MULTIPLESHEETS {
            get {
                return ResourceManager.GetString("IDS_SAVEASWITH_MULTIPLESHEETS", resourceCulture);
            }
        }
        
        public static string IDS_SAVING {
            get {
                return ResourceManager.GetString("IDS_SAVING", resourceCulture);
            }
        }
        
        /// <summary>
        /// IDS_SECURE_SEND and IDS_SECURE_SEND_OFF below are two separate lookups. Nothing in this
        /// class links them or switches between them, so each caller has to choose which one to
        /// read.
        /// </summary>
        public static string IDS_SECURE_SEND {
            get {
                return ResourceManager.GetString("IDS_SECURE_SEND", resourceCulture);
            }
        }
        
        public static string IDS_SECURE_SEND_OFF {
            get {
                return ResourceManager.GetString("IDS_SECURE_SEND_OFF", resourceCulture);
            }
        }
        
        public static string IDS_SELECT {
            get {
                return ResourceManager.GetString("IDS_SELECT", resourceCulture);
            }
        }
        
        public static string IDS_SELECT_CMD {
            get {
                return ResourceManager.GetString("IDS_SELECT_CMD", resourceCulture);
            }
        }
        
        public static string IDS_SELECT_FILE {
            get {
                return ResourceManager.GetString("IDS_SELECT_FILE", resourceCulture);
            }
        }
        
        public static string IDS_SELECT_FOLDER {
            get {
                return ResourceManager.GetString("IDS_SELECT_FOLDER", resourceCulture);
            }
        }
        
        public static string IDS_SELECT_FOR_NEW_VER {
            get {
                return ResourceManager.GetString("IDS_SELECT_FOR_NEW_VER", resourceCulture);
            }
        }
        
        public static string IDS_SELECT_OLE_SOURCE {
            get {
                return ResourceManager.GetString("IDS_SELECT_OLE_SOURCE", resourceCulture);
            }
        }
        
        /// <summary>
        /// The caption keys in this group are irregular: one splits its words with underscores
        /// before CAPTION, while IDS_SELECTDATASOURCECAPTION and IDS_SELECTHEADERSOURCECAPTION run
        /// everything together. The literal for each must be copied exactly rather than rebuilt
        /// from a common pattern.
        /// </summary>
        public static string IDS_SELECTCONNECTIONMODE_CAPTION {
            get {
                return ResourceManager.GetString("IDS_SELECTCONNECTIONMODE_CAPTION", resourceCulture);
            }
        }
        
        public static string IDS_SELECTDATASOURCECAPTION {
            get {
                return ResourceManager.GetString("IDS_SELECTDATASOURCECAPTION", resourceCulture);
            }
        }
        
        public static string IDS_SELECTDOCUMENTFORNEWVERSION {
            get {
                return ResourceManager.GetString("IDS_SELECTDOCUMENTFORNEWVERSION", resourceCulture);
            }
        }
        
        public static string IDS_SELECTFILE_CMD {
            get {
                return ResourceManager.GetString("IDS_SELECTFILE_CMD", resourceCulture);
            }
        }
        
        public static string IDS_SELECTHEADERSOURCECAPTION {
            get {
                return ResourceManager.GetString("IDS_SELECTHEADERSOURCECAPTION", resourceCulture);
            }
        }
        
        public static string IDS_SELECTIONINDOCUMENT {
            get {
                return ResourceManager.GetString("IDS_SELECTIONINDOCUMENT", resourceCulture);
            }
        }
        
        public static string IDS_SENDLINK_DOCUMENTNOTUPLOADED {
            get {
                return ResourceManager.GetString("IDS_SENDLINK_DOCUMENTNOTUPLOADED", resourceCulture);
            }
        }
        
        public static string IDS_SERVER_FILING_REQUEST_MESSAGE {
            get {
                return ResourceManager.GetString("IDS_SERVER_FILING_REQUEST_MESSAGE", resourceCulture);
            }
        }
        
        /// <summary>
        /// IDS_SERVER_NOT_REACHABLE and IDS_SERVER_UNREACHABLE, the next property, are distinct
        /// keys with distinct entries. A caller that swaps one property for the other gets the
        /// other entry's text, with no warning from this class.
        /// </summary>
        public static string IDS_SERVER_NOT_REACHABLE {
            get {
                return ResourceManager.GetString("IDS_SERVER_NOT_REACHABLE", resourceCulture);
            }
        }
        
        public static string IDS_SERVER_UNREACHABLE {
            get {
                return ResourceManager.GetString("IDS_SERVER_UNREACHABLE", resourceCulture);
            }
        }
        
        public static string IDS_SHOULD_OPEN_READ_ONLY {
            get {
                return ResourceManager.GetString("IDS_SHOULD_OPEN_READ_ONLY", resourceCulture);
            }
        }
        
        public static string IDS_SMART_CAPTION {
            get {
                return ResourceManager.GetString("IDS_SMART_CAPTION", resourceCulture);
            }
        }
        
        public static string IDS_SMARTDOCUMENT_COMMENT {
            get {
                return ResourceManager.GetString("IDS_SMARTDOCUMENT_COMMENT", resourceCulture);
            }
        }
        
        /// <summary>
        /// The three IDS_SUB_FILTER_ keys are read separately on each access. A list that shows all
        /// three labels reads them one at a time, and if the culture changes between those reads,
        /// the labels can come back in mixed languages.
        /// </summary>
        public static string IDS_SUB_FILTER_ALL_RECENT_DOCS {
            get {
                return ResourceManager.GetString("IDS_SUB_FILTER_ALL_RECENT_DOCS", resourceCulture);
            }
        }
        
        public static string IDS_SUB_FILTER_MYCHECKEDOUT {
            get {
                return ResourceManager.GetString("IDS_SUB_FILTER_MYCHECKEDOUT", resourceCulture);
            }
        }
        
        public static string IDS_SUB_FILTER_MYMATTERS {
            get {
                return ResourceManager.GetString("IDS_SUB_FILTER_MYMATTERS", resourceCulture);
            }
        }
        
        public static string IDS_SWITCH_CONNECT_MODE {
            get {
                return ResourceManager.GetString("IDS_SWITCH_CONNECT_MODE", resourceCulture);
            }
        }
        
        /// <summary>
        /// Each of the four IDS_SYNC_CHECKIN_ keys (DOCCLOSEREMINDER, OPENOVERDUE, UNLOCKOVERDUE
        /// and UPLOAD) has a _SINGLE twin. These getters take no count, so choosing between the
        /// plain text and the _SINGLE text is up to the caller.
        /// </summary>
        public static string IDS_SYNC_CHECKIN_DOCCLOSEREMINDER {
            get {
                return ResourceManager.GetString("IDS_SYNC_CHECKIN_DOCCLOSEREMINDER", resourceCulture);
            }
        }
        
        public static string IDS_SYNC_CHECKIN_DOCCLOSEREMINDER_SINGLE {
            get {
                return ResourceManager.GetString("IDS_SYNC_CHECKIN_DOCCLOSEREMINDER_SINGLE", resourceCulture);
            }
        }
        
        public static string IDS_SYNC_CHECKIN_OPENOVERDUE {
            get {
                return ResourceManager.GetString("IDS_SYNC_CHECKIN_OPENOVERDUE", resourceCulture);
            }
        }
        
        public static string IDS_SYNC_CHECKIN_OPENOVERDUE_SINGLE {
            get {
                return ResourceManager.GetString("IDS_SYNC_CHECKIN_OPENOVERDUE_SINGLE", resourceCulture);
            }
        }
        
        public static string IDS_SYNC_CHECKIN_UNLOCKOVERDUE {
            get {
                return ResourceManager.GetString("IDS_SYNC_CHECKIN_UNLOCKOVERDUE", resourceCulture);
            }
        }
        
        public static string IDS_SYNC_CHECKIN_UNLOCKOVERDUE_SINGLE {
            get {
                return ResourceManager.GetString("IDS_SYNC_CHECKIN_UNLOCKOVERDUE_SINGLE", resourceCulture);
            }
        }
        
        public static string IDS_SYNC_CHECKIN_UPLOAD {
            get {
                return ResourceManager.GetString("IDS_SYNC_CHECKIN_UPLOAD", resourceCulture);
            }
        }
        
        public static string IDS_SYNC_CHECKIN_UPLOAD_SINGLE {
            get {
                return ResourceManager.GetString("IDS_SYNC_CHECKIN_UPLOAD_SINGLE", resourceCulture);
            }
        }
        
        /// <summary>
        /// IDS_SYNCOFFLINE_ has no underscore between SYNC and OFFLINE, unlike the
        /// IDS_SYNC_CHECKIN_ keys above. The two groups therefore cannot share a key prefix if
        /// someone builds keys as strings.
        /// </summary>
        public static string IDS_SYNCOFFLINE_NONE {
            get {
                return ResourceManager.GetString("IDS_SYNCOFFLINE_NONE", resourceCulture);
            }
        }
        
        public static string IDS_SYNCOFFLINE_WARNING {
            get {
                return ResourceManager.GetString("IDS_SYNCOFFLINE_WARNING", resourceCulture);
            }
        }
        
        public static string IDS_SYSMENU_REFRESH {
            get {
                return ResourceManager.GetString("IDS_SYSMENU_REFRESH", resourceCulture);
            }
        }
        
        public static string IDS_THIS_VERSION {
            get {
                return ResourceManager.GetString("IDS_THIS_VERSION", resourceCulture);
            }
        }
        
        public static string IDS_TITLE_NEWVERSION {
            get {
                return ResourceManager.GetString("IDS_TITLE_NEWVERSION", resourceCulture);
            }
        }
        
        public static string IDS_TITLE_SELECT_FILE {
            get {
                return ResourceManager.GetString("IDS_TITLE_SELECT_FILE", resourceCulture);
            }
        }
        
        /// <summary>
        /// The three IDS_UNDO_CHECKOUT_ keys (INUSE, NON_EXIST and OTHERUSER) mix joined and
        /// underscored suffixes. Each literal has to be copied exactly, because a suffix rebuilt by
        /// some other convention would name a key that may not exist.
        /// </summary>
        public static string IDS_UNDO_CHECKOUT_INUSE {
            get {
                return ResourceManager.GetString("IDS_UNDO_CHECKOUT_INUSE", resourceCulture);
            }
        }
        
        public static string IDS_UNDO_CHECKOUT_NON_EXIST {
            get {
                return ResourceManager.GetString("IDS_UNDO_CHECKOUT_NON_EXIST", resourceCulture);
            }
        }
        
        public static string IDS_UNDO_CHECKOUT_OTHERUSER {
            get {
                return ResourceManager.GetString("IDS_UNDO_CHECKOUT_OTHERUSER", resourceCulture);
            }
        }
        
        public static string IDS_UNKNOWN_INTEGRATED_APPLICATION {
            get {
                return ResourceManager.GetString("IDS_UNKNOWN_INTEGRATED_APPLICATION", resourceCulture);
            }
        }
        
        public static string IDS_UNKNOWN_SERVER_MSG {
            get {
                return ResourceManager.GetString("IDS_UNKNOWN_SERVER_MSG", resourceCulture);
            }
        }
        
        public static string IDS_UNLOCK {
            get {
                return ResourceManager.GetString("IDS_UNLOCK", resourceCulture);
            }
        }
        
        public static string IDS_UNTITLED {
            get {
                return ResourceManager.GetString("IDS_UNTITLED", resourceCulture);
            }
        }
        
        public static string IDS_UPDATE_FAILED {
            get {
                return ResourceManager.GetString("IDS_UPDATE_FAILED", resourceCulture);
            }
        }
        
        public static string IDS_UPDATE_FILENAME {
            get {
                return ResourceManager.GetString("IDS_UPDATE_FILENAME", resourceCulture);
            }
        }
        
        public static string IDS_UPDATE_LINK_FAILED_FILECLOSED {
            get {
                return ResourceManager.GetString("IDS_UPDATE_LINK_FAILED_FILECLOSED", resourceCulture);
            }
        }
        
        public static string IDS_UPDATES_AVAILABLE {
            get {
                return ResourceManager.GetString("IDS_UPDATES_AVAILABLE", resourceCulture);
            }
        }
        
        public static string IDS_UPGRADE_CLASS_LINKS {
            get {
                return ResourceManager.GetString("IDS_UPGRADE_CLASS_LINKS", resourceCulture);
            }
        }
        
        public static string IDS_UPGRADE_LABEL {
            get {
                return ResourceManager.GetString("IDS_UPGRADE_LABEL", resourceCulture);
            }
        }
        
        /// <summary>
        /// Long keys are looked up just like short ones; key length makes no difference to the
        /// lookup. Only an exact match of this whole literal returns the entry's text.
        /// </summary>
        public static string IDS_USE_BACKSPACE_OR_DELETE_KEY_TO_REMOVE_SELECTION {
            get {
                return ResourceManager.GetString("IDS_USE_BACKSPACE_OR_DELETE_KEY_TO_REMOVE_SELECTION", resourceCulture);
            }
        }
        
        public static string IDS_USE_LOCAL {
            get {
                return ResourceManager.GetString("IDS_USE_LOCAL", resourceCulture);
            }
        }
        
        public static string IDS_USER {
            get {
                return ResourceManager.GetString("IDS_USER", resourceCulture);
            }
        }
        
        public static string IDS_VERSION {
            get {
                return ResourceManager.GetString("IDS_VERSION", resourceCulture);
            }
        }
        
        public static string IDS_VERSION_CREATED_FROM {
            get {
                return ResourceManager.GetString("IDS_VERSION_CREATED_FROM", resourceCulture);
            }
        }
        
        public static string IDS_VERSION_DIALOG_TITLE {
            get {
                return ResourceManager.GetString("IDS_VERSION_DIALOG_TITLE", resourceCulture);
            }
        }
        
        public static string IDS_VERSIONTYPE_DIFFERENT {
            get {
                return ResourceManager.GetString("IDS_VERSIONTYPE_DIFFERENT", resourceCulture);
            }
        }
        
        public static string IDS_WARNOFLATESTFORMAT {
            get {
                return ResourceManager.GetString("IDS_WARNOFLATESTFORMAT", resourceCulture);
            }
        }
        
        public static string IDS_WD_UPDATE_LINK_FAILED_FILEINUSE {
            get {
                return ResourceManager.GetString("IDS_WD_UPDATE_LINK_FAILED_FILEINUSE", resourceCulture);
            }
        }
        
        public static string IDS_WINDOW_TITLE {
            get {
                return ResourceManager.GetString("IDS_WINDOW_TITLE", resourceCulture);
            }
        }
        
        public static string IDS_WORKAGENT {
            get {
                return ResourceManager.GetString("IDS_WORKAGENT", resourceCulture);
            }
        }
        
        /// <summary>
        /// IDS_WORKAGENT_ATTENTION and IDS_WORKAGENT_ATTENTIONS, the next property, differ only by
        /// a trailing S. GetString compares the whole key, so each returns its own entry and
        /// neither falls back to the other when it is missing.
        /// </summary>
        public static string IDS_WORKAGENT_ATTENTION {
            get {
                return ResourceManager.GetString("IDS_WORKAGENT_ATTENTION", resourceCulture);
            }
        }
        
        public static string IDS_WORKAGENT_ATTENTIONS {
            get {
                return ResourceManager.GetString("IDS_WORKAGENT_ATTENTIONS", resourceCulture);
            }
        }
        
        public static string IDS_WORKBOOK {
            get {
                return ResourceManager.GetString("IDS_WORKBOOK", resourceCulture);
            }
        }
        
        public static string IDS_WORKSHEETIN {
            get {
                return ResourceManager.GetString("IDS_WORKSHEETIN", resourceCulture);
            }
        }
        
        public static string IDS_YES {
            get {
                return ResourceManager.GetString("IDS_YES", resourceCulture);
            }
        }
        
        /// <summary>
        /// Unlike the IDS_ keys, this key starts with a lower-case letter. The property name uses
        /// the same mixed case, so the name and the case-sensitive literal stay identical.
        /// </summary>
        public static string daldaTiaLabel {
            get {
                return ResourceManager.GetString("daldaTiaLabel", resourceCulture);
            }
        }
        
        /// <summary>
        /// IN_ASCENDING, IN_DESCENDING and INDIVIDUAL do not use the IDS_ prefix. The prefix has no
        /// effect on lookup, so these are read in exactly the same way as every other entry here.
        /// </summary>
        public static string IN_ASCENDING {
            get {
                return ResourceManager.GetString("IN_ASCENDING", resourceCulture);
            }
        }
        
        public static string IN_DESCENDING {
            get {
                return ResourceManager.GetString("IN_DESCENDING", resourceCulture);
            }
        }
        
        public static string INDIVIDUAL {
            get {
                return ResourceManager.GetString("INDIVIDUAL", resourceCulture);
            }
        }
        
        /// <summary>
        /// InProgress uses Pascal case rather than capitals with underscores. With case-sensitive
        /// matching, "INPROGRESS" would be a different key, so the literal has to keep this exact
        /// form.
        /// </summary>
        public static string InProgress {
            get {
                return ResourceManager.GetString("InProgress", resourceCulture);
            }
        }
        
        public static string INSERT_FOOTER_MSG_OVERRIDE {
            get {
                return ResourceManager.GetString("INSERT_FOOTER_MSG_OVERRIDE", resourceCulture);
            }
        }
        
        /// <summary>
        /// There are nine Jaldenex_ entries. Each follows the same pattern as the rest of the
        /// class: the prefix is only part of the key string, and the getter adds no behaviour
        /// beyond the one GetString call.
        /// </summary>
        public static string Jaldenex_AboutWorkSiteIntegration {
            get {
                return ResourceManager.GetString("Jaldenex_AboutWorkSiteIntegration", resourceCulture);
            }
        }
        
        public static string Jaldenex_EditWorkSiteLinks {
            get {
                return ResourceManager.GetString("Jaldenex_EditWorkSiteLinks", resourceCulture);
            }
        }
        
        public static string Jaldenex_ImportLinks {
            get {
                return ResourceManager.GetString("Jaldenex_ImportLinks", resourceCulture);
            }
        }
        
        /// <summary>
        /// Jaldenex_Insert_ keys also appear with Object appended in the next property. Because
        /// matching is on the whole string, the shorter key never matches the longer entry, and the
        /// two properties can return different text.
        /// </summary>
        public static string Jaldenex_Insert_WorkSite {
            get {
                return ResourceManager.GetString("Jaldenex_Insert_WorkSite", resourceCulture);
            }
        }
        
        public static string Jaldenex_Insert_WorkSiteObject {
            get {
                return ResourceManager.GetString("Jaldenex_Insert_WorkSiteObject", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key joins Insert to the next word with no underscore, unlike the Jaldenex_Insert_
        /// keys above. The lookup depends on that exact spelling, so its literal cannot be rebuilt
        /// from the other two.
        /// </summary>
        public static string Jaldenex_InsertLinkAsIcon {
            get {
                return ResourceManager.GetString("Jaldenex_InsertLinkAsIcon", resourceCulture);
            }
        }
        
        public static string Jaldenex_LoginWorkSite {
            get {
                return ResourceManager.GetString("Jaldenex_LoginWorkSite", resourceCulture);
            }
        }
        
        public static string Jaldenex_ReplaceLinks {
            get {
                return ResourceManager.GetString("Jaldenex_ReplaceLinks", resourceCulture);
            }
        }
        
        public static string Jaldenex_SearchWorkspace {
            get {
                return ResourceManager.GetString("Jaldenex_SearchWorkspace", resourceCulture);
            }
        }

        /// <summary>
        /// This property comes after the Jaldenex_ entries, outside the alphabetical run of IDS_
        /// keys. Its position in the class has no effect on lookup, which depends only on the
        /// literal key and resourceCulture at the moment of the read.
        /// </summary>
        public static string IDS_WORK_OFFLINE {
            get {
                return ResourceManager.GetString("IDS_WORK_OFFLINE", resourceCulture);
            }
        }
    }
}
