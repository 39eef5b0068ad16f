/*
 * Translates between the document model and the REST contract objects, in both directions. The
 * public From overloads build upload profiles from an IWDocument, and each upload type has its own
 * overload. They share private helpers: one copies trustees into the profile, one adds checkout
 * and lock fields when keepLocked is set, one fills the common doc profile fields, and one builds
 * the audit record. The ToW methods go the other way and wrap response contracts as interface
 * objects; most of them give null for null input. The string mappers throw on values they do not
 * recognise.
 */
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using static daldaTia.Work.RestServices.WRestRequestContracts;
using static daldaTia.Work.RestServices.WRestResponseContracts;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.RegularExpressions;
using WorkRestContractRequest = daldaTia.Work.RestServices.WRestRequestContracts;
using WorkRestContractResponse = daldaTia.Work.RestServices.WRestResponseContracts;
using WorkRestDocumentSecurity = daldaTia.Work.RestServices.WRestDocumentSecurity;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// Convert iw-restful-service response objects to iwObject rest contracts
    /// </summary>
    public static class WRestConvert
    {
        /// <summary>
        /// Maps three attribute IDs to REST field names, for example wsSize to "docsize"; any other
        /// ID throws NotImplementedException, so callers may pass only wsName, wsSize or wsType.
        /// </summary>
        public static string From(WSProfileAttributeID input)
        {
            string output = string.Empty;

            switch (input)
            {
                case WSProfileAttributeID.wsName:
                    output = "description";
                    break;

                case WSProfileAttributeID.wsSize:
                    output = "docsize";
                    break;

                case WSProfileAttributeID.wsType:
                    output = "type";
                    break;

                default:
                    throw new NotImplementedException("ConvertProfileAttributeID");
            }

            return output;
        }

        /// <summary>
        /// Not used for files imported from disk
        /// (use From(IWDocument wDoc, out NewDocumentUploadProfile profile) instead)
        /// </summary>
        /// <param name="wDoc"></param>
        /// <param name="profile"></param>
        public static void From(
            IWDocument wDoc,
            bool keepLocked,
            out CompactReplaceOriginalUploadProfile profile)
        {
            // A null document gives a null profile instead of an exception; every public From
            // overload that builds a profile follows this rule.
            if(wDoc == null)
            {
                profile = null;
                return;
            }

            profile = new CompactReplaceOriginalUploadProfile();
            // Runs the shared helper first, which sets trustees, WarningsFlag and, when keepLocked
            // is true, the checkout fields, before the compact doc profile is attached.
            From(wDoc, keepLocked, profile);

            // For Name, the name attribute is used first and imProfilename only when the name is
            // null; an empty name is kept, because ?? tests only for null. If both are null, Name
            // is null.
            profile.DocProfile = new CompactDocProfile()
            {
                Extension = wDoc.DocExtension,
                Name = (wDoc.GetAttributeValueByID(WSProfileAttributeID.wsName) ?? wDoc.GetAttributeValueByID(WSProfileAttributeID.imProfilename))?.ToString(),
                Type = wDoc.Type,
                Content_Type = wDoc.content_type
            };

            // Comment is assigned only when the attribute exists, so a missing comment leaves the
            // property at its default.
            if(wDoc.GetAttributeValueByID(WSProfileAttributeID.wsComment) != null)
            {
                profile.DocProfile.Comment = wDoc.GetAttributeValueByID(WSProfileAttributeID.wsComment).ToString();
            }
        }

        /// <summary>
        /// Not used for files imported from disk
        /// (use From(IWDocument wDoc, out NewVersionUploadProfile profile) instead)
        /// </summary>
        /// <param name="wDoc"></param>
        public static void From(
            IWDocument wDoc,
            string auditComments,
            bool keepLocked,
            out CompactNewVersionUploadProfile profile)
        {
            if(wDoc == null)
            {
                profile = null;
                return;
            }

            profile = new CompactNewVersionUploadProfile();
            From(wDoc, keepLocked, profile);

            // Here Comment is set inside the initializer, so a missing attribute gives null.
            profile.DocProfile = new CompactDocProfile()
            {
                Extension = wDoc.DocExtension,
                Name = (wDoc.GetAttributeValueByID(WSProfileAttributeID.wsName) ?? wDoc.GetAttributeValueByID(WSProfileAttributeID.imProfilename))?.ToString(),
                Type = wDoc.Type,
                Comment = wDoc.GetAttributeValueByID(WSProfileAttributeID.wsComment)?.ToString(),
                Content_Type = wDoc.content_type
            };

            DocAudit docAudit;
            // An audit record exists only when auditComments is non-empty; otherwise profile.Audit
            // is never assigned.
            From(auditComments, out docAudit);
            if(docAudit != null)
            {
                // Code 7 marks a new-version upload; the new-document overload uses 6.
                docAudit.ActivityCode = 7; // NewVersionUpload

                profile.Audit = docAudit;
            }
        }

        public static void From(
            IWDocument wDoc,
            out ReplaceOriginalUploadProfile profile)
        {
            if(wDoc == null)
            {
                profile = null;
                return;
            }

            profile = new ReplaceOriginalUploadProfile();
            // This overload calls the helper without keepLocked, so the profile gets trustees and
            // WarningsFlag but no checkout or lock fields.
            From(wDoc, profile);

            DocProfileAsReplaceOriginal docProfile;
            // The replace-original doc profile adds edit dates, document number, version, id,
            // indexable flag and IWL to the common fields.
            From(wDoc, out docProfile);
            profile.DocProfile = docProfile;
        }

        /// <summary>
        /// Not used for files imported from disk
        /// (use From(IWDocument wDoc, out NewDocumentUploadProfile profile) instead)
        /// </summary>
        /// <param name="wDoc"></param>
        /// <param name="profile"></param>
        public static void From(
            IWDocument wDoc,
            string auditComments,
            bool keepLocked,
            out NewDocumentUploadProfile profile)
        {
            if(wDoc == null)
            {
                profile = null;
                return;
            }

            profile = new NewDocumentUploadProfile();
            // Trustees and, when keepLocked is true, checkout fields are filled before the doc
            // profile and reserved number are added.
            From(wDoc, keepLocked, profile);

            DocProfileAsNewDocument docProfile;
            From(wDoc, out docProfile);
            profile.DocProfile = docProfile;

            if(!string.IsNullOrEmpty(wDoc.VirtualID))
            {
                // Takes the digits that follow the first '!' in the virtual ID. For example,
                // "abc!1234" gives two groups, the last is "1234", and ReservedDocNumber becomes
                // 1234. Only the first match counts, and Convert.ToInt64 throws OverflowException
                // if the digit run exceeds the long range.
                var match = Regex.Match(wDoc.VirtualID, @"!([0-9]+)");
                if(match.Success)
                {
                    profile.ReservedDocNumber = Convert.ToInt64(
                        match.Groups[match.Groups.Count - 1].Value);
                }
            }

            DocAudit docAudit;
            From(auditComments, out docAudit);
            if(docAudit != null)
            {
                // Code 6 marks a new-document upload, unlike 7 used by the new-version overloads.
                docAudit.ActivityCode = 6; // NewDocumentUpload

                profile.Audit = docAudit;
            }
        }

        public static void From(
            IWDocument wDoc,
            string auditComments,
            bool keepLocked,
            out NewVersionUploadProfile profile)
        {
            if(wDoc == null)
            {
                profile = null;
                return;
            }

            profile = new NewVersionUploadProfile();
            // Same order as the new-document overload: security and lock fields first, then the
            // doc profile, then an optional audit.
            From(wDoc, keepLocked, profile);

            DocProfileAsNewVersion docProfile;
            From(wDoc, out docProfile);
            profile.DocProfile = docProfile;

            DocAudit docAudit;
            From(auditComments, out docAudit);
            if(docAudit != null)
            {
                docAudit.ActivityCode = 7; // NewVersionUpload

                profile.Audit = docAudit;
            }
        }

        public static void From(
            IWDocument wDoc,
            out EmailUploadProfile profile)
        {
            if(wDoc == null)
            {
                profile = null;
                return;
            }

            profile = new EmailUploadProfile();
            // Email profiles skip the keepLocked path, so no checkout fields are set.
            From(wDoc, profile);

            // string.Compare treats a null DefaultSecurity as unequal rather than throwing, so
            // such documents skip this block.
            if(string.Compare(
                    wDoc.DefaultSecurity,
                    "private",
                    StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                // When security is private and the FileAsPrivate property exists, any trustees the
                // shared helper copied are replaced by empty arrays, so the email is uploaded with
                // no user or group trustees. A null AdditionalProperties skips this.
                if(wDoc.AdditionalProperties?.ItemByName("FileAsPrivate") != null)
                {
                    profile.UserTrustees = new DocSecurity[0];
                    profile.GroupTrustees = new DocSecurity[0];
                }
            }

            DocProfileAsEmail docProfile;
            From(wDoc, out docProfile);
            profile.DocProfile = docProfile;
        }

        /// <summary>
        /// Returns null for null or empty comments. Otherwise it records the upper-cased current
        /// process name and the machine name. ActivityCode is left for the caller to set.
        /// </summary>
        static void From(
            string auditComments,
            out DocAudit docAudit)
        {
            docAudit = null;
            if(!string.IsNullOrEmpty(auditComments))
            {
                docAudit = new DocAudit()
                {
                    Application = Process.GetCurrentProcess().ProcessName.ToUpperInvariant(),
                    Location = Environment.MachineName,
                    Comments = auditComments
                };
            }
        }

        static void From(
            IWDocument wDoc,
            out DocProfileAsReplaceOriginal docProfile)
        {
            // Common fields are filled first, then the replace-original extras.
            docProfile = new DocProfileAsReplaceOriginal();
            From(wDoc, docProfile);

            // From<string> keeps an empty attribute as "", whereas the other doc profile builders
            // use the string helper, which turns "" into null for Custom31.
            docProfile.Custom31 = From<string>(wDoc, WSProfileAttributeID.wsCustom31);
            docProfile.EditDate = wDoc.EditDate;
            docProfile.EditProfileDate = wDoc.EditProfileTime;
            docProfile.DocumentNumber = wDoc.DocNum;
            docProfile.Version = wDoc.VersionNumber;
            docProfile.Id = wDoc.ID;
            // Indexable is passed through Convert.ChangeType to object and stays null when the
            // attribute is absent.
            docProfile.Indexable = From<object>(wDoc, WSProfileAttributeID.wsIndID);
            docProfile.Iwl = wDoc.IWL;
        }

        static void From(
            IWDocument wDoc,
            out DocProfileAsNewDocument docProfile)
        {
            docProfile = new DocProfileAsNewDocument();
            From(wDoc, docProfile);

            // The string helper makes Custom31 null when the attribute is missing or empty.
            docProfile.Custom31 = From(wDoc, WSProfileAttributeID.wsCustom31);
        }

        static void From(
            IWDocument wDoc,
            out DocProfileAsNewVersion docProfile)
        {
            docProfile = new DocProfileAsNewVersion();
            From(wDoc, docProfile);

            docProfile.Custom31 = From(wDoc, WSProfileAttributeID.wsCustom31);
        }

        static void From(
            IWDocument wDoc,
            out DocProfileAsEmail docProfile)
        {
            docProfile = new DocProfileAsEmail();
            From(wDoc, docProfile);

            docProfile.Custom31 = From(wDoc, WSProfileAttributeID.wsCustom31);
            // HasAttachment keeps whatever value the attribute holds, with null when it is absent.
            docProfile.HasAttachment = From<object>(wDoc, WSProfileAttributeID.wsHasAttachments);
            docProfile.MsgId = From(wDoc, WSProfileAttributeID.wsInternetMessageId);
            // SentDate goes through From<DateTime>, so a missing delivery time gives
            // DateTime.MinValue rather than null, and a value that cannot convert throws.
            docProfile.SentDate = From<DateTime>(wDoc, WSProfileAttributeID.wsMessageDeliveryTime);
        }

        /// <summary>
        /// Fills the fields common to every doc profile. Text fields use the string helper, which
        /// turns empty into null. Typed fields use From&lt;T&gt;, which gives default(T) when the
        /// attribute is absent. Dates and size come straight from document properties.
        /// </summary>
        static void From(
            IWDocument wDoc,
            DocProfileBase docProfile)
        {
            docProfile.Author = From(wDoc, WSProfileAttributeID.wsAuthor);
            docProfile.Class = From(wDoc, WSProfileAttributeID.wsClass);
            docProfile.Comment = From<string>(wDoc, WSProfileAttributeID.wsComment);
            docProfile.CreateDate = wDoc.CreateDate;
            docProfile.Custom1 = From(wDoc, WSProfileAttributeID.wsCustom1);
            docProfile.Custom2 = From(wDoc, WSProfileAttributeID.wsCustom2);
            docProfile.Custom3 = From(wDoc, WSProfileAttributeID.wsCustom3);
            docProfile.Custom4 = From(wDoc, WSProfileAttributeID.wsCustom4);
            docProfile.Custom5 = From(wDoc, WSProfileAttributeID.wsCustom5);
            docProfile.Custom6 = From(wDoc, WSProfileAttributeID.wsCustom6);
            docProfile.Custom7 = From(wDoc, WSProfileAttributeID.wsCustom7);
            docProfile.Custom8 = From(wDoc, WSProfileAttributeID.wsCustom8);
            docProfile.Custom9 = From(wDoc, WSProfileAttributeID.wsCustom9);
            docProfile.Custom10 = From(wDoc, WSProfileAttributeID.wsCustom10);
            docProfile.Custom11 = From(wDoc, WSProfileAttributeID.wsCustom11);
            docProfile.Custom12 = From(wDoc, WSProfileAttributeID.wsCustom12);
            docProfile.Custom13 = From(wDoc, WSProfileAttributeID.wsCustom13);
            docProfile.Custom14 = From(wDoc, WSProfileAttributeID.wsCustom14);
            docProfile.Custom15 = From(wDoc, WSProfileAttributeID.wsCustom15);
            docProfile.Custom16 = From(wDoc, WSProfileAttributeID.wsCustom16);
            // Custom17 to Custom20 and Custom25 to Custom28 keep their raw values, while Custom21
            // to Custom24 are converted to DateTime and become DateTime.MinValue when missing.
            docProfile.Custom17 = From<object>(wDoc, WSProfileAttributeID.wsCustom17);
            docProfile.Custom18 = From<object>(wDoc, WSProfileAttributeID.wsCustom18);
            docProfile.Custom19 = From<object>(wDoc, WSProfileAttributeID.wsCustom19);
            docProfile.Custom20 = From<object>(wDoc, WSProfileAttributeID.wsCustom20);
            docProfile.Custom21 = From<DateTime>(wDoc, WSProfileAttributeID.wsCustom21);
            docProfile.Custom22 = From<DateTime>(wDoc, WSProfileAttributeID.wsCustom22);
            docProfile.Custom23 = From<DateTime>(wDoc, WSProfileAttributeID.wsCustom23);
            docProfile.Custom24 = From<DateTime>(wDoc, WSProfileAttributeID.wsCustom24);
            docProfile.Custom25 = From<object>(wDoc, WSProfileAttributeID.wsCustom25);
            docProfile.Custom26 = From<object>(wDoc, WSProfileAttributeID.wsCustom26);
            docProfile.Custom27 = From<object>(wDoc, WSProfileAttributeID.wsCustom27);
            docProfile.Custom28 = From<object>(wDoc, WSProfileAttributeID.wsCustom28);
            docProfile.Custom29 = From(wDoc, WSProfileAttributeID.wsCustom29);
            docProfile.Custom30 = From(wDoc, WSProfileAttributeID.wsCustom30);
            docProfile.Database = From(wDoc, WSProfileAttributeID.wsDatabase);
            docProfile.DefaultSecurity = From<string>(wDoc, WSProfileAttributeID.wsDefaultSecurity);
            // Unlike the compact profiles, an empty name here also falls back to imProfilename,
            // because the string helper maps "" to null.
            docProfile.Name = From(wDoc, WSProfileAttributeID.wsName) ?? From(wDoc, WSProfileAttributeID.imProfilename);
            docProfile.Extension = From<string>(wDoc, WSProfileAttributeID.wsDocExtension);
            docProfile.FileCreateDate = wDoc.FileCreateDate;
            docProfile.FileEditDate = wDoc.FileModifyDate;
            docProfile.ContentType = wDoc.content_type;
            docProfile.Operator = From(wDoc, WSProfileAttributeID.wsOperator);
            docProfile.Size = wDoc.Size;
            docProfile.Subclass = From(wDoc, WSProfileAttributeID.wsSubclass);
            docProfile.Type = From(wDoc, WSProfileAttributeID.wsType);
        }

        /// <summary>
        /// A missing attribute gives default(T), for example null for string or DateTime.MinValue
        /// for DateTime. Any other value is converted with Convert.ChangeType, which throws when it
        /// cannot convert, for example FormatException for a non-date string asked for as DateTime.
        /// </summary>
        static T From<T>(IWDocument wDoc, WSProfileAttributeID attrId)
        {
            object val = wDoc.GetAttributeValueByID(attrId);
            if(val != null)
            {
                return (T)Convert.ChangeType(val, typeof(T));
            }
            return default(T);
        }

        /// <summary>
        /// Treats a missing attribute and an empty string alike and returns null for both. For
        /// example, an attribute whose value is "" yields null.
        /// </summary>
        static string From(
            IWDocument wDoc,
            WSProfileAttributeID attrId)
        {
            string val = wDoc.GetAttributeValueByID(attrId)?.ToString();
            if(!string.IsNullOrEmpty(val))
            {
                return val;
            }

            return null;
        }

        static void From(
            IWDocument wDoc,
            UploadProfileBase profile)
        {
            // Sets WarningsFlag to true on every profile that passes through here, whatever its
            // security.
            profile.WarningsFlag = true;
            // Count >= 0 holds for any non-null list, so an empty list also enters; it then
            // produces no arrays, because of the count checks below.
            if(wDoc.documentSecurity != null &&
                wDoc.documentSecurity.Count >= 0)
            {
                var usrTrustees = new List<DocSecurity>();
                var groupTrustees = new List<DocSecurity>();
                foreach(IWACL trustee in wDoc.documentSecurity)
                {
                    // Trustee types are compared without regard to case, and entries that are
                    // neither user nor group are dropped.
                    if(trustee.type.Equals("user", StringComparison.OrdinalIgnoreCase))
                    {
                        usrTrustees.Add(new DocSecurity()
                        {
                            Id = trustee.id,
                            AccessLevel = trustee.access_level
                        });
                    }
                    else if(trustee.type.Equals("group", StringComparison.OrdinalIgnoreCase))
                    {
                        groupTrustees.Add(new DocSecurity()
                        {
                            Id = trustee.id,
                            AccessLevel = trustee.access_level
                        });
                    }
                }

                // Arrays are assigned only when there is at least one entry of that kind, so empty
                // groups leave the properties unset.
                if(usrTrustees.Count > 0)
                {
                    profile.UserTrustees = usrTrustees.ToArray();
                }

                if (groupTrustees.Count > 0)
                {
                    profile.GroupTrustees = groupTrustees.ToArray();
                }
            }
        }

        /// <summary>
        /// Adds lock and checkout fields on top of the trustee copy. It does nothing more unless
        /// keepLocked is true and a checkout path or file path exists.
        /// </summary>
        static void From(
            IWDocument wDoc,
            bool keepLocked,
            UploadProfileBase profile)
        {
            From(wDoc, profile);
            if(keepLocked)
            {
                if(!string.IsNullOrEmpty(wDoc.checkout_path) ||
                    !string.IsNullOrEmpty(wDoc.FilePath))
                {
                    profile.KeepLocked = true;
                    if(!string.IsNullOrEmpty(wDoc.checkout_path))
                    {
                        // checkout_path takes priority over FilePath. For a temp file, every
                        // ".tmp" in the path is replaced with "." plus the extension; for example,
                        // "a.tmp" with DocExtension "docx" becomes "a.docx".
                        if(FileUtil.IsTempFile(wDoc.checkout_path))
                        {
                            string newCheckoutPath = wDoc.checkout_path.Replace(".tmp", "." + wDoc.DocExtension);
                            profile.CheckoutPath = newCheckoutPath;
                        }
                        else
                        {
                            profile.CheckoutPath = wDoc.checkout_path;
                        }
                    }
                    else if(FileUtil.IsTempFile(wDoc.FilePath))
                    {
                        string newCheckoutPath = wDoc.FilePath.Replace(".tmp", "." + wDoc.DocExtension);
                        profile.CheckoutPath = newCheckoutPath;
                    }
                    else
                    {
                        profile.CheckoutPath = wDoc.FilePath;
                    }

                    // An empty checkout location falls back to this machine's name.
                    if(!string.IsNullOrEmpty(wDoc.checkout_location))
                    {
                        profile.CheckoutLocation = wDoc.checkout_location;
                    }
                    else
                    {
                        profile.CheckoutLocation = Environment.MachineName;
                    }
                    // Due date and checkout date are copied as they stand, whatever their values.
                    profile.CheckoutDueDate = wDoc.checkout_due_date;
                    profile.CheckoutDate = wDoc.checkout_date;

                    // Checkout comments are set only when non-empty.
                    if(!string.IsNullOrEmpty(wDoc.checkout_comments))
                    {
                        profile.CheckoutComments = wDoc.checkout_comments;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the user detail fields one by one into a new WUser and returns null for null
        /// input.
        /// </summary>
        public static IWUser ToWUser(
            UserDetails input)
        {
            IWUser output = null;
            if(input != null)
            {
                output = new WUser()
                {
                    distinguished_name = input.DistinguishedName,
                    email = input.Email,
                    full_name = input.FullName,
                    id = input.Id,
                    is_external = input.IsExternal,
                    location = input.Location,
                    phone = input.Phone,
                    preferred_database = input.PreferredDatabase,
                    sync_id = input.SyncId,
                    user_domain = input.UserDomain,
                    user_id = input.UserId,
                    user_nos = input.UserNos
                };
            }

            return output;
        }

        /// <summary>
        /// Same copy as the UserDetails overload, plus share_jwt, which only the "me" details
        /// carry.
        /// </summary>
        public static IWUser ToWUser(
            UserMeDetails input)
        {
            IWUser output = null;
            if(input != null)
            {
                output = new WUser()
                {
                    distinguished_name = input.DistinguishedName,
                    email = input.Email,
                    full_name = input.FullName,
                    id = input.Id,
                    is_external = input.IsExternal,
                    location = input.Location,
                    phone = input.Phone,
                    preferred_database = input.PreferredDatabase,
                    sync_id = input.SyncId,
                    user_domain = input.UserDomain,
                    user_id = input.UserId,
                    user_nos = input.UserNos,
                    share_jwt = input.ShareJwt
                };
            }

            return output;
        }

        /// <summary>
        /// Compares without regard to case. "public" maps to public access, "private" to
        /// wsDefaultAccess and "view" to view access; any other text throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static WSecurityType ToWSecurityType(
            string input)
        {
            if(input.Equals("public", StringComparison.InvariantCultureIgnoreCase))
            {
                return WSecurityType.wsPublicAccess;
            }
            else if(input.Equals("private", StringComparison.InvariantCultureIgnoreCase))
            {
                return WSecurityType.wsDefaultAccess;
            }
            else if(input.Equals("view", StringComparison.InvariantCultureIgnoreCase))
            {
                return WSecurityType.wsViewAccess;
            }

            throw new ArgumentOutOfRangeException(
                string.Format("not supported default security value {0}", input));
        }

        /// <summary>
        /// Access is cast straight to WSAccessRights, so the numeric value carries over unchanged;
        /// null input yields null.
        /// </summary>
        public static IWACL ToWAcl(
            WorkRestDocumentSecurity.DocSecurity input)
        {
            IWACL output = null;
            if(input != null)
            {
                output = new WACL()
                {
                    id = input.Id,
                    type = input.Type,
                    access_level = input.AccessLevel,
                    name = input.Name,
                    sid = input.Sid,
                    access = (WSAccessRights)input.Access
                };
            }

            return output;
        }

        /// <summary>
        /// Builds the document from the profile and the server URL through the WDocument
        /// constructor; null input yields null.
        /// </summary>
        public static IWDocument ToWDocument(
            WorkRestContractResponse.DocProfile input,
            string serverUrl)
        {
            IWDocument output = null;
            if (input != null)
            {
                output = new WDocument(input, serverUrl);
            }

            return output;
        }

        public static IWCheckoutInfo ToWCheckoutInfo(
            WorkRestContractResponse.CheckoutInfo input)
        {
            // Checkout info that lacks a path or a location is treated as no checkout and gives
            // null.
            if (input == null ||
                string.IsNullOrEmpty(input.CheckoutPath) ||
                string.IsNullOrEmpty(input.CheckoutLocation))
            {
                return null;
            }

            return new WCheckoutInfo()
            {
                alias = input.Alias,
                app_name = input.AppName,
                author = input.Author,
                checkout_comment = input.CheckoutComment,
                checkout_date = input.CheckoutDate,
                checkout_description = input.CheckoutDescription,
                checkout_due_date = input.CheckoutDueDate,
                checkout_location = input.CheckoutLocation,
                checkout_path = input.CheckoutPath,
                checkout_portable = input.CheckoutPortable.ToString(),
                database = input.Database,
                document_number = input.DocumentNumber,
                version = input.Version,
                in_use_by = input.InUseBy,
                in_use_by_description = input.InUseByDescription
            };
        }

        public static WSTypes ToWSTypes(
            string input)
        {
            // Null, empty or whitespace input maps to wsUnKnown instead of throwing.
            if(string.IsNullOrWhiteSpace(input))
            {
                return WSTypes.wsUnKnown;
            }
            else if(input.Equals("document", StringComparison.InvariantCultureIgnoreCase))
            {
                return WSTypes.wsDocument;
            }
            else if(input.Equals("email", StringComparison.InvariantCultureIgnoreCase))
            {
                return WSTypes.wsEmail;
            }

            // Any text other than blank, "document" or "email" throws ArgumentOutOfRangeException.
            throw new ArgumentOutOfRangeException(
                string.Format("not supported worksite type value {0}", input));
        }

        public static IWFolder ToWFolder(
            WorkRestContractResponse.FolderNode input)
        {
            IWFolder output = null;
            if (input != null)
            {
                // The folder node is serialized to JSON and the WFolder is built from that string,
                // with null as the second argument; null input yields null.
                output = new WFolder(WJsonConvert.ToJsonString(input), null);
            }

            return output;
        }

    }
}
