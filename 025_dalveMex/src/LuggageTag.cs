/*
 * Reads, writes and resolves bracketed subject tags that name a firm, a database alias, a client
 * and matter, and a folder ID. Parse scans a subject right to left, takes the rightmost bracket
 * span starting with the current or old firm ID, splits its dotted inner text, and maps the alias
 * back to a database through ConfigFileReader.DatabaseMappings. The static Get overloads fill a
 * tag from a filing location or tag items, and ToString renders it in the configured format.
 * TryGetFolderObject and TryGetFolderID then query the database's server for the folder, recording
 * LastErrorCode.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Collections.Generic;

using Interop.MIVONOR;

using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace dalveMex
{
    public class LuggageTag
    {
        #region Properties
        
        /// <summary>
        /// Database name exactly as it appears inside tag text; Parse stores the alias found in the
        /// subject, the Get overloads store the mapped alias from GetMaskedDatabaseName, and
        /// ToString writes this value, not DatabaseName.
        /// </summary>
        public string MaskedDatabaseName { get; protected set; } = string.Empty;
        /// <summary>
        /// Defaults keep every string non-null so ToString can call methods on them; FileAsPrivate
        /// -1 means neither FID nor FIDX was parsed, and ToString treats it like 0.
        /// </summary>
        public LuggageTag()
        {
            FirmId = string.Empty;
            DatabaseName = string.Empty;
            FolderId = string.Empty;
            Client = string.Empty;
            Matter = string.Empty;
            FileAsPrivate = -1;
            IsDefaultEmailFolder = false;
            TagFormat = LuggageTagFormat.FIDOnly;
        }
        
        /// <summary>
        /// Firm ID written at the start of the tag; Parse keeps whichever of the current or old ID
        /// matched.
        /// </summary>
        public string FirmId
        {
            get;
            set;
        }

        /// <summary>
        /// Server-side database name; after Parse it is the mapping key resolved from the alias, or
        /// the uppercased alias when no mapping matches.
        /// </summary>
        public virtual string DatabaseName
        {
            get;
            set;
        }

        /// <summary>
        /// Numeric folder ID as text; GetMoniker only builds a moniker when it is all digits.
        /// </summary>
        public virtual string FolderId
        {
            get;
            set;
        }
        
        public string Client
        {
            get;
            set;
        }
        
        public string Matter
        {
            get;
            set;
        }
        
        /// <summary>
        /// 1 for an FIDX (private) tag, 0 for FID, -1 when unset; only the value 1 makes ToString
        /// write FIDX.
        /// </summary>
        public virtual int FileAsPrivate
        {
            get;
            set;
        }

        /// <summary>
        /// When true, ToString may drop the FID from a ClientMatterOnly tag; set by the
        /// client-matter branches of TryParseInnerTag and by the Get overloads.
        /// </summary>
        protected bool IsDefaultEmailFolder
        {
            get;
            set;
        }

        /// <summary>
        /// Parse sets this from config and then overwrites it with the form TryParseInnerTag
        /// recognizes; ToString itself reads the configured format, not this property.
        /// </summary>
        public virtual LuggageTagFormat TagFormat
        {
            get;
            set;
        }

        /// <summary>
        /// Last return code from the REST calls in TryGetFolderByID or TryGetFolderByClientMatter;
        /// left unchanged when the server is missing, disconnected or unreachable.
        /// </summary>
        public virtual int LastErrorCode
        {
            get;
            private set;
        }

        /// <summary>
        /// Normalized representation of a LuggageTag.
        /// This form is used when accessing the tag repository (cache and manager).
        /// * uses correct FirmId!
        /// * uses normalized database name.
        /// </summary>
        public string NormalizedTag
        {
            // Renders the tag, then swaps the old firm ID for the current one and the masked
            // database name for DatabaseName, so tags written under either ID or alias give the
            // same key. string.Replace throws on an empty search value, so with an empty
            // MaskedDatabaseName the catch logs and the text keeps only the firm ID swap.
            get
            {
                string returnValue = ToString();
                try
                {
                    returnValue = returnValue.Replace(ConfigFileReader.OldFirmID, ConfigFileReader.FirmID);
                    returnValue = returnValue.Replace(MaskedDatabaseName, DatabaseName);
                }
                catch (Exception e)
                {
                    Log.Error(e.ToString());
                }
                return returnValue;
            }
        }
        #endregion
        /// <summary>
        /// Returns luggage tag's associated folder object
        /// </summary>
        public virtual bool TryGetFolderObject(out IWFolder oFolder)
        {
            // A tag with no folder ID is looked up by workspace search on client and matter;
            // otherwise by its numeric ID.
            bool returnValue;
            if (string.IsNullOrEmpty(FolderId))
            {
                returnValue = TryGetFolderByClientMatter(out oFolder);
            }
            else
            {
                returnValue = TryGetFolderByID(out oFolder);
            }

            return returnValue;
        }

        /// <summary>
        /// Needs a moniker, so an empty DatabaseName or an empty or non-numeric FolderId returns
        /// false without touching the server.
        /// </summary>
        protected bool TryGetFolderByID(out IWFolder oFolder)
        {
            oFolder = null;
            string sMoniker = GetMoniker();
            if (sMoniker != null && !String.IsNullOrEmpty(sMoniker))
            {
                bool bIsRecordServer;
                // The server is found by DatabaseName, the real name, not the alias written in the
                // tag.
                IWDaldaTiaServer oServer = ConnectionMgr.GetServerByDatabase(DatabaseName, out bIsRecordServer);
                if ((oServer != null) && oServer.Connected && oServer.IsReachable)
                {
                    // Null-conditional chain: a server without a REST agency or folder agent
                    // yields a null folder and LastErrorCode 0.
                    IWRestFolderAgent oRestFolderAgent = oServer.RestAgency?.FolderAgent;
                    oFolder = oRestFolderAgent?.GetFolder(DatabaseName, sMoniker);
                    LastErrorCode = oRestFolderAgent?.LastReturnCode ?? 0;
                }
            }

            return oFolder != null;
        }

        /// <summary>
        /// Builds "DATABASE!ID", e.g. DatabaseName DB1 and FolderId 42 give DB1!42; returns null if
        /// either part is empty or FolderId has any non-digit, as in "42a".
        /// </summary>
        public string GetMoniker()
        {
            string sMoniker = null;
            if (!string.IsNullOrEmpty(DatabaseName) && !string.IsNullOrEmpty(FolderId) && s_oIsNumericRegEx.IsMatch(FolderId))
            {
                sMoniker = DatabaseName + "!" + FolderId;
            }
            return sMoniker;
        }

        /// <summary>
        /// This method gets folder object from client matter tag in luggage tag.
        /// </summary>
        protected bool TryGetFolderByClientMatter(out IWFolder oFolder)
        {
            // Whatever the search call leaves in sRequestID is passed by ref on into the folder
            // call.
            string sRequestID = string.Empty;
            oFolder = null;
            if (!string.IsNullOrEmpty(this.DatabaseName) && !string.IsNullOrEmpty(this.Client) && !string.IsNullOrEmpty(this.Matter))
            {
                bool bIsRecordServer;
                IWDaldaTiaServer oServer = ConnectionMgr.GetServerByDatabase(DatabaseName, out bIsRecordServer);
                if ((oServer != null) && oServer.Connected && oServer.IsReachable)
                {
                    IiClientV2 oRests = oServer?.RestService;
                    if (oRests != null)
                    {
                        // Client and matter become search values for the first two configured key
                        // attributes.
                        IWWorkspaceSearchParameters oSearchParameters = GetWorkspaceSearchParameters();
                        IWObjects objects;
                        int totalHits = 0;
                        // A return of 0 from WorkspaceSearch is taken as success; only the first
                        // hit is used, and its default email folder becomes the result.
                        if ((0 == oRests.WorkspaceSearch(oSearchParameters, this.DatabaseName, out objects, out totalHits,
                            ref sRequestID)) &&
                            objects != null && objects.Count > 0)
                        {
                            IWWorkspace oWorkspace = objects.Item(0) as IWWorkspace;
                            if (oWorkspace != null)
                            {
                                oRests.GetDefaultEmailFolderFromWorkspace(oWorkspace, out oFolder, ref sRequestID);
                            }
                        }
                        // Recorded after every search attempt, whether or not a folder was found.
                        LastErrorCode = oRests.LastErrorCode;
                    }
                }
            }

            return oFolder != null;
        }

        /// <summary>
        /// Fills FolderId from the server only for a ClientMatterOnly tag that has a database but
        /// no folder ID; any exception is swallowed and the result just reports whether FolderId is
        /// now non-empty.
        /// </summary>
        public virtual bool TryGetFolderID()
        {
            try
            {
                if (string.IsNullOrEmpty(FolderId) && TagFormat == LuggageTagFormat.ClientMatterOnly &&
                    !string.IsNullOrEmpty(DatabaseName))
                {
                    FolderId = GetFolderIDFromServer();
                }
            }
            catch { }
            return !string.IsNullOrEmpty(FolderId);
        }

        /// <summary>
        /// Returns an empty string when the workspace or its default email folder can't be found,
        /// else the folder's numeric ID.
        /// </summary>
        protected string GetFolderIDFromServer()
        {
            IWFolder oFolder;
            if (!TryGetFolderByClientMatter(out oFolder))
            {
                return string.Empty;
            }
            return oFolder == null ? null : oFolder.GetNumericID();
        }

        /// <summary>
        /// The configured key-format attributes must list client first and matter second; with
        /// fewer than two entries the search parameters stay empty.
        /// </summary>
        protected IWWorkspaceSearchParameters GetWorkspaceSearchParameters()
        {
            IWWorkspaceSearchParameters properties = new WWorkspaceSearchParameters();
            WSProfileAttributeID[] configKeyFormat = ConfigFileReader.GetAttributeIDsForConfigKeyFormat();

            if (configKeyFormat.Length > 1)
            {
                // assuming that attributes are sorted in asc order as per their attribute numbers.
                properties.Add(ConvertToSearchAttributeID(configKeyFormat[0]), Client);
                properties.Add(ConvertToSearchAttributeID(configKeyFormat[1]), Matter);
            }
            return properties;
        }

        /// <summary>
        /// Maps profile attributes UDFCHAR1 to UDFCHAR18 onto the matching search attribute; any
        /// other value falls back to UDFCHAR1.
        /// </summary>
        private WWorkspaceSearchAttributeID ConvertToSearchAttributeID(WSProfileAttributeID attrID)
        {
            switch (attrID)
            {
                case WSProfileAttributeID.WSA_MATTER_UDFCHAR1:
                    return WWorkspaceSearchAttributeID.WSAP_MATTER_UDFCHAR1;
                case WSProfileAttributeID.WSA_MATTER_UDFCHAR2:
                    return WWorkspaceSearchAttributeID.WSAP_MATTER_UDFCHAR2;
                case WSProfileAttributeID.WSA_MATTER_UDFCHAR3:
                    return WWorkspaceSearchAttributeID.WSAP_MATTER_UDFCHAR3;
                case WSProfileAttributeID.WSA_MATTER_UDFCHAR4:
                    return WWorkspaceSearchAttributeID.WSAP_MATTER_UDFCHAR4;
                case WSProfileAttributeID.WSA_MATTER_UDFCHAR5:
                    return WWorkspaceSearchAttributeID.WSAP_MATTER_UDFCHAR5;
                case WSProfileAttributeID.WSA_MATTER_UDFCHAR6:
                    return WWorkspaceSearchAttributeID.WSAP_MATTER_UDFCHAR6;
                case WSProfileAttributeID.WSA_MATTER_UDFCHAR7:
                    return WWorkspaceSearchAttributeID.WSAP_MATTER_UDFCHAR7;
                case WSProfileAttributeID.WSA_MATTER_UDFCHAR8:
                    return WWorkspaceSearchAttributeID.WSAP_MATTER_UDFCHAR8;
                case WSProfileAttributeID.WSA_MATTER_UDFCHAR9:
                    return WWorkspaceSearchAttributeID.WSAP_MATTER_UDFCHAR9;
                case WSProfileAttributeID.WSA_MATTER_UDFCHAR10:
                    return WWorkspaceSearchAttributeID.WSAP_MATTER_UDFCHAR10;
                case WSProfileAttributeID.WSA_MATTER_UDFCHAR11:
                    return WWorkspaceSearchAttributeID.WSAP_MATTER_UDFCHAR11;
                case WSProfileAttributeID.WSA_MATTER_UDFCHAR12:
                    return WWorkspaceSearchAttributeID.WSAP_MATTER_UDFCHAR12;
                case WSProfileAttributeID.WSA_MATTER_UDFCHAR13:
                    return WWorkspaceSearchAttributeID.WSAP_MATTER_UDFCHAR13;
                case WSProfileAttributeID.WSA_MATTER_UDFCHAR14:
                    return WWorkspaceSearchAttributeID.WSAP_MATTER_UDFCHAR14;
                case WSProfileAttributeID.WSA_MATTER_UDFCHAR15:
                    return WWorkspaceSearchAttributeID.WSAP_MATTER_UDFCHAR15;
                case WSProfileAttributeID.WSA_MATTER_UDFCHAR16:
                    return WWorkspaceSearchAttributeID.WSAP_MATTER_UDFCHAR16;
                case WSProfileAttributeID.WSA_MATTER_UDFCHAR17:
                    return WWorkspaceSearchAttributeID.WSAP_MATTER_UDFCHAR17;
                case WSProfileAttributeID.WSA_MATTER_UDFCHAR18:
                    return WWorkspaceSearchAttributeID.WSAP_MATTER_UDFCHAR18;
                default:
                    return WWorkspaceSearchAttributeID.WSAP_MATTER_UDFCHAR1;
            }
        }

        /// <summary>
        /// Parses luggage tag from email subject and initializes tag properties.
        /// </summary>
        public bool Parse(string Subject)
        {
            // Only the first candidate that passes IsValidTag is tried; if its firm ID or inner
            // text fails, the loop stops rather than trying brackets further left.
            bool returnValue = false;

            if (!string.IsNullOrEmpty(Subject))
            {
                try
                {
                    // Candidates come back right to left, so the last tag in the subject wins.
                    string[] candidates = ExtractLuggageTagCandidates(Subject);
                    foreach (string sCandidate in candidates)
                    {
                        if (IsValidTag(sCandidate))
                        {
                            string sFirmID = GetFirmID(sCandidate);
                            if (string.IsNullOrEmpty(sFirmID))
                            {
                                break;
                            }

                            // Default from config; TryParseInnerTag overwrites it with the form it
                            // actually finds.
                            TagFormat = (LuggageTagFormat)ConfigFileReader.LuggageTagFormat;
                            // Skips '[', the firm ID and '-', then drops trailing ']'; e.g. with
                            // firm ID ABC, "[ABC-DB.FID12]" gives "DB.FID12".
                            string sInnerTag = sCandidate.Substring(sFirmID.Length + 2).TrimEnd(']');
                            if (!TryParseInnerTag(sInnerTag))
                            {
                                break;
                            }

                            FirmId = sFirmID;

                            // Masked Database Name is what we found in Luggage Tag
                            // Databse Name is name resolved from mapping updated database alias in config.
                            MaskedDatabaseName = this.DatabaseName;
                            DatabaseName = GetDatabaseNameFromAlias(this.DatabaseName);

                            returnValue = !string.IsNullOrEmpty(DatabaseName);

                            break;
                        }
                    }
                }
                catch (Exception ee)
                {
                    // Any exception counts as a failed parse; the subject is logged at info level
                    // alongside the published exception.
                    returnValue = false;
                    Log.Info("Subject: " + Subject);
                    WProdCloudLog.PublishException(ExceptionType.DEFECT, ee, "LuggageTag.Parse");
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Scans backward: each ']' seen raises a depth counter and each '[' lowers it, and when
        /// depth returns to zero the span from that '[' to the outermost ']' is kept. Nested
        /// brackets yield only the outer span, and a lone ']' or '[' adds nothing. E.g. "x [A] y [B
        /// [C] D]" yields "[B [C] D]" then "[A]".
        /// </summary>
        protected string[] ExtractLuggageTagCandidates(string sValue)
        {
            int nTagEndIndex = 0, nOpenSquareBracketsCount = 0, i = sValue.Length - 1;
            List<string> alReturnValue = new List<string>();
            while (i > 0)
            {
                int nTagStartIndex = sValue.LastIndexOf('[', i);
                int nNextTagEndIndex = sValue.LastIndexOf(']', i);

                if (nOpenSquareBracketsCount == 0)
                {
                    nTagEndIndex = nNextTagEndIndex;
                }

                if ((nTagStartIndex != -1) && (nTagStartIndex < nTagEndIndex) &&
                    ((nNextTagEndIndex == -1) || (nNextTagEndIndex < nTagStartIndex)))
                {
                    if (nOpenSquareBracketsCount > 0)
                    {
                        --nOpenSquareBracketsCount;
                    }

                    if (nOpenSquareBracketsCount == 0)
                    {
                        alReturnValue.Add(sValue.Substring(nTagStartIndex, nTagEndIndex - nTagStartIndex + 1));
                        // Sets the end to this '[' itself; the next pass at depth zero replaces it
                        // with the next ']' found.
                        nTagEndIndex = sValue.LastIndexOf('[', nTagStartIndex);
                    }

                    i = nTagStartIndex - 1;
                    continue;
                }

                if (nNextTagEndIndex == -1)
                {
                    break;
                }
                ++nOpenSquareBracketsCount;
                i = nNextTagEndIndex - 1;
            }
            return alReturnValue.ToArray();
        }

        /// <summary>
        /// Requires at least one character between the '-' and the closing ']': with firm ID ABC,
        /// "[ABC-]" (length 6, not above 3+3) fails and "[ABC-X]" passes.
        /// </summary>
        protected bool IsValidTag(string sValue)
        {
            return ((sValue.StartsWith("[" + ConfigFileReader.FirmID + "-") && sValue.EndsWith("]") && (sValue.Length > ConfigFileReader.FirmID.Length + 3)) ||
                (sValue.StartsWith("[" + ConfigFileReader.OldFirmID + "-") && sValue.EndsWith("]") && (sValue.Length > ConfigFileReader.OldFirmID.Length + 3)));
        }

        /// <summary>
        /// The current firm ID is checked before the old one; an empty result makes Parse stop.
        /// </summary>
        private string GetFirmID(string sValue)
        {
            if(sValue.StartsWith("[" + ConfigFileReader.FirmID + "-"))
            { return ConfigFileReader.FirmID; }
            else if(sValue.StartsWith("[" + ConfigFileReader.OldFirmID + "-"))
            { return ConfigFileReader.OldFirmID; }
            return "";
        }

        /// <summary>
        /// Splits on every dot, so the column count picks the form. DatabaseName is set from column
        /// 0 before any other check, so it keeps that value even when parsing fails.
        /// </summary>
        protected bool TryParseInnerTag(string sInnerTag)
        {
            bool returnValue = false;
            // FID only tag: Database.FID12345
            // Client, Matter Tag: Database.Client.Matter
            // Client, Matter with FID Tag: Database.Client.Matter.FID12345
            // Client, Matter with FID Tag with Dots in Matter: Database.Client.This.Is.A.Matter.FID12345
            string[] innerTagColumns = sInnerTag.Split('.');
            if (innerTagColumns.Length > 1)
            {
                DatabaseName = innerTagColumns[0];
                if (!String.IsNullOrEmpty(DatabaseName))
                {
                    switch (innerTagColumns.Length)
                    {
                        case 2:
                            int nFolderID;
                            bool bTagHasIdxPrefix;
                            if (TryParseFID(innerTagColumns[1], out nFolderID, out bTagHasIdxPrefix))
                            {
                                FolderId = nFolderID.ToString();
                                this.FileAsPrivate = bTagHasIdxPrefix ? 1 : 0;
                                returnValue = !String.IsNullOrEmpty(FolderId);
                                this.TagFormat = LuggageTagFormat.FIDOnly;
                            }
                            break;
                        // With exactly three columns the last is always the matter, even text such
                        // as FID12.
                        case 3:
                            Client = innerTagColumns[1];
                            Matter = innerTagColumns[2];
                            returnValue = !String.IsNullOrEmpty(Client) && !String.IsNullOrEmpty(Matter);
                            IsDefaultEmailFolder = true;
                            TagFormat = LuggageTagFormat.ClientMatterOnly;
                            break;
                        default:
                            {
                                int nParsedFolderID;
                                bool bParsedTagHasIdxPrefix;
                                // E.g. "DB.C1.A.B.FID42": five columns, Client C1, Matter "A.B"
                                // (columns 2 to 3), FolderId 42, ClientMatterWithFID.
                                if (innerTagColumns.Length > 3 && TryParseFID(innerTagColumns[innerTagColumns.Length - 1], out nParsedFolderID, out bParsedTagHasIdxPrefix))
                                {
                                    FolderId = nParsedFolderID.ToString();
                                    this.FileAsPrivate = bParsedTagHasIdxPrefix ? 1 : 0;
                                    Client = innerTagColumns[1];
                                    Matter = string.Join(".", innerTagColumns, 2, innerTagColumns.Length - 3);
                                    returnValue = !String.IsNullOrEmpty(Client) && !String.IsNullOrEmpty(Matter) && !String.IsNullOrEmpty(FolderId);
                                    this.TagFormat = LuggageTagFormat.ClientMatterWithFID;
                                }
                                else if (innerTagColumns.Length > 3 && 
                                    !innerTagColumns[innerTagColumns.Length - 1].Contains("FID"))
                                {
                                    // A last column without FID is part of the matter, so
                                    // "DB.C1.A.B" gives Matter "A.B"; a last column that contains
                                    // FID but does not parse, such as FIDabc, leaves the result
                                    // false.
                                    Client = innerTagColumns[1];
                                    Matter = string.Join(".", innerTagColumns, 2, innerTagColumns.Length - 2);
                                    returnValue = !String.IsNullOrEmpty(Client) && !String.IsNullOrEmpty(Matter);
                                    IsDefaultEmailFolder = true;
                                    this.TagFormat = LuggageTagFormat.ClientMatterOnly;
                                }
                            }
                            break;
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// FIDX must be tested before FID because FID is its prefix: "FIDX77" gives 77 and private,
        /// "FID77" gives 77 and not private, anything else returns false.
        /// </summary>
        private bool TryParseFID(string sValue, out int nFolderID, out bool bFileAsPrivate)
        {
            bool bReturnValue = false;
            nFolderID = 0;
            bFileAsPrivate = false;
            if (sValue.StartsWith("FIDX"))
            {
                bFileAsPrivate = true;
                bReturnValue = int.TryParse(sValue.Substring(4), out nFolderID);
            }
            else
            {
                bFileAsPrivate = false;
                if (sValue.StartsWith("FID"))
                {
                    bReturnValue = int.TryParse(sValue.Substring(3), out nFolderID);
                }
            }
            return bReturnValue;
        }

        /// <summary>
        /// Parses into a fresh tag and hands it out only on success, so a failed parse never
        /// exposes partly filled fields.
        /// </summary>
        public static bool TryParse(string sValue, out LuggageTag tag)
        {
            LuggageTag oTag = new LuggageTag();
            tag = oTag.Parse(sValue) ? oTag : null;
            return tag != null;
        }

        /// <summary>
        /// Removes tags with the current firm ID from a subject and returns the rest trimmed; null
        /// or empty input gives an empty string and a subject without the firm ID comes back
        /// unchanged. Only the current FirmID is looked for here, not OldFirmID.
        /// </summary>
        public static string ExtractDuplicateLuggageTags(string sSubject)
        {
            string sReturnValue;
            string sOriginalSubject = sSubject;
            string sParsedSubject = "";
            try
            {
                if (!String.IsNullOrEmpty(sOriginalSubject))
                {
                    // No IWFIRMID in string, do not process.
                    if (!sOriginalSubject.Contains(ConfigFileReader.FirmID))
                    {
                        sParsedSubject = sSubject;
                    }
                    else
                    {
                        // Extract string between two "[] "brackets.
                        string[] separator = { @"[" };
                        // Splitting on '[' drops the brackets; untagged pieces get them back
                        // below.
                        string[] aChars = sOriginalSubject.Split(separator, StringSplitOptions.RemoveEmptyEntries);

                        if (null == aChars)
                        {
                            sParsedSubject = sSubject;
                        }
                        else
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append(sParsedSubject);
                            // Keep subject parts without IWFIRMID; from tagged parts keep only the text after the closing bracket.
                            foreach (string sPart in aChars)
                            {
                                // A piece without the firm ID gets one '[' back per ']' it
                                // contains, e.g. "[EXT] note" becomes piece "EXT] note" and is
                                // rebuilt as "[EXT] note"; a piece with no ']' loses its '['
                                // altogether.
                                if (!sPart.Contains(ConfigFileReader.FirmID + "-"))
                                {
                                    if (sPart.IndexOf("]", StringComparison.InvariantCulture) >= 0)
                                    {
                                        int closeBracketCount = sPart.Split(']').Length - 1;
                                        sb.Append('[', closeBracketCount);
                                    }
                                    sb.Append(sPart);
                                }
                                else
                                {
                                    // For a tagged piece only text after its first ']' survives,
                                    // e.g. "[ABC-DB.FID1] Re: hi" leaves " Re: hi", trimmed to
                                    // "Re: hi"; a tagged piece with no ']' is dropped.
                                    int closeBracketIndex =
                                        sPart.IndexOf("]", StringComparison.InvariantCulture);
                                    if (closeBracketIndex >= 0 && closeBracketIndex < sPart.Length)
                                    {
                                        string subject = sPart.Substring(closeBracketIndex + 1);
                                        sb.Append(subject);
                                    }
                                }
                            }
                            sParsedSubject = sb.ToString().Trim();
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                // On any exception the caller gets an empty subject, not the original.
                sParsedSubject = string.Empty;
                WProdCloudLog.PublishException(ExceptionType.DEFECT, ee, "LuggageTag.ExtractDuplicateLuggageTags");
            }
            sReturnValue = sParsedSubject;
            return sReturnValue;
        }

        /// <summary>
        /// Builds a tag for filing into the given location's folder and never returns null: with no
        /// folder it returns the constructor defaults, and an exception part way returns whatever
        /// fields were already filled.
        /// </summary>
        public static LuggageTag Get(LocationInfo filingLocation, bool bIsPrivate)
        {
            Log.TraceEnter(EnterLogProperty.DoNotLogStackFrame);
            LuggageTag returnValue = new LuggageTag();
            try
            {
                IWFolder location = filingLocation.Folder;
                if (location == null)
                {
                    Log.Error("Invalid parameter - folder");
                }
                else
                {
                    returnValue.FirmId = ConfigFileReader.FirmID;
                    // FolderId is the numeric object ID taken from the folder's moniker ID.
                    returnValue.FolderId = EMMUtilities.ObjectIDFromMoniker(location.ID).ToString();
                    returnValue.FileAsPrivate = bIsPrivate ? 1 : 0;
                    ILuggageTagAttributes attributes = LuggageTagAttributes.GetInstance(filingLocation);
                    returnValue.Client = attributes.GetClient();
                    returnValue.Matter = attributes.GetMatter();
                    // DatabaseName keeps the real name uppercased; MaskedDatabaseName is the
                    // configured alias that ToString writes.
                    returnValue.DatabaseName = location.Database.ToUpperInvariant();
                    returnValue.MaskedDatabaseName = GetMaskedDatabaseName(location.Database.ToUpperInvariant());
                    returnValue.TagFormat = (LuggageTagFormat)ConfigFileReader.LuggageTagFormat;
                    returnValue.IsDefaultEmailFolder = EMMUtilities.IsDefaultEmailFolder(location.Name, location.Database);
                }
            }
            catch (Exception ee)
            {
                WProdCloudLog.PublishException(ExceptionType.DEFECT, ee, "LuggageTag.Get");
            }
            Log.TraceExit(EnterLogProperty.DoNotLogStackFrame);
            return returnValue;
        }

        /// <summary>
        /// Same as the location overload, but takes folder and database from tag items; the
        /// database comes from TagItems.Database or, when that is empty, from the part of the
        /// moniker before its last '!'.
        /// </summary>
        public static LuggageTag Get(TagItems oTagItems, bool bIsPrivate)
        {
            Log.TraceEnter(EnterLogProperty.DoNotLogStackFrame);
            LuggageTag returnValue = new LuggageTag();
            try
            {
                string sFolderMoniker = oTagItems.ObjID;
                string sFolderId = EMMUtilities.ObjectIDFromMoniker(sFolderMoniker).ToString();

                returnValue.FirmId = ConfigFileReader.FirmID;
                returnValue.FolderId = sFolderId;
                returnValue.FileAsPrivate = bIsPrivate ? 1 : 0;
                ILuggageTagAttributes attributes = LuggageTagAttributes.GetInstance(oTagItems);
                returnValue.Client = attributes.GetClient();
                returnValue.Matter = attributes.GetMatter();
                string databaseName = GetDatabaseName(oTagItems)?.ToUpperInvariant();
                returnValue.DatabaseName = databaseName;
                returnValue.MaskedDatabaseName = GetMaskedDatabaseName(databaseName);
                returnValue.TagFormat = (LuggageTagFormat)ConfigFileReader.LuggageTagFormat;
                returnValue.IsDefaultEmailFolder = EMMUtilities.IsDefaultEmailFolder(oTagItems.FolderName, oTagItems.Database);
            }
            catch (Exception ee)
            {
                WProdCloudLog.PublishException(ExceptionType.DEFECT, ee, "LuggageTag.Get");
            }
            Log.TraceExit(EnterLogProperty.DoNotLogStackFrame);
            return returnValue;
        }

        private static string GetDatabaseName(TagItems oTagItems)
        {
            if (string.IsNullOrEmpty(oTagItems.Database))
            {
                return GetDatabaseFromMoniker(oTagItems.Moniker);
            }
            return oTagItems.Database;
        }

        /// <summary>
        /// method to get database name from Filing Location.
        /// </summary>
        private static string GetDatabaseFromMoniker(string sMoniker)
        {
            // Database name is substring from beginning to last occurance of '!'
            if (!string.IsNullOrEmpty(sMoniker))
            {
                // E.g. "DB1!123" gives "DB1"; with no '!', or a '!' only at position 0, the result
                // is null.
                int nLength = sMoniker.LastIndexOf('!');
                if (nLength > 0)
                {
                    return sMoniker.Substring(0, nLength);
                }
            }
            return null;
        }

        /// <summary>
        /// Writes "[FirmId-MASKEDDB", then ".Client.Matter" unless the configured format is
        /// FIDOnly, then ".FID&lt;id&gt;" or ".FIDX&lt;id&gt;", then ']'. The format comes from
        /// config, not this tag's TagFormat. E.g. firm ABC, alias DB, Client C1, Matter M1,
        /// FolderId 42, not private, format ClientMatterWithFID gives "[ABC-DB.C1.M1.FID42]".
        /// Returns an empty string if anything throws.
        /// </summary>
        public override string ToString()
        {
            string returnValue = string.Empty;
            try
            {
                LuggageTagFormat eTagFormat = (LuggageTagFormat)ConfigFileReader.LuggageTagFormat;
                System.Text.StringBuilder sb = new System.Text.StringBuilder(
                    string.Format("[{0}-{1}", FirmId, this.MaskedDatabaseName.ToUpperInvariant()));

                // Trims the stored Client and Matter in place, so calling ToString changes those
                // properties.
                Client = Client?.Trim();
                Matter = Matter?.Trim();

                bool bIsClientMatterAvailable = !string.IsNullOrEmpty(Client) && !string.IsNullOrEmpty(Matter);
                // append Client Matter. irrespective of the tag needs to be added or not.
                if (eTagFormat != LuggageTagFormat.FIDOnly && bIsClientMatterAvailable)
                {
                    sb.Append(string.Format(".{0}.{1}", Client, Matter));
                }

                // The FID is left out only when a 'Client Matter' tag names the default email folder
                // (not private, client without dots, matter NOT ended with "FID" or "FIDXXXX").
                if (!(bIsClientMatterAvailable && !Client.Contains(".") && 
                    (eTagFormat == LuggageTagFormat.ClientMatterOnly) && IsDefaultEmailFolder &&
                    (FileAsPrivate != 1) && !regexEndsWithFID.IsMatch(Matter)))
                {
                    // The matter check keeps tags readable by TryParseInnerTag: without the FID, a
                    // matter such as "X.FID9" would make "DB.C.X.FID9" parse back as folder 9.
                    // FileAsPrivate -1 gets the FID prefix, like 0.
                    string folderPrefix = (1 == FileAsPrivate) ? "FIDX" : "FID";
                    // returnValue is still empty here, so this adds only the prefix and folder ID.
                    sb.Append(string.Format("{0}.{1}{2}", returnValue, folderPrefix, FolderId.ToString()));
                }
                sb.Append(']');
                returnValue = sb.ToString();
            }
            catch (Exception ee)
            {
                WProdCloudLog.PublishException(ExceptionType.DEFECT, ee, "LuggageTag.ToString");
            }
            return returnValue;
        }

        /// <summary>
        /// Expects a non-null name. Looks up the uppercased name in DatabaseMappings; a mapped
        /// value loses a leading "FirmID-", e.g. with firm ID ABC a value "ABC-DB2" gives "DB2". An
        /// unmapped name comes back uppercased.
        /// </summary>
        private static string GetMaskedDatabaseName(string sDatabaseName)
        {
            Log.TraceEnter(EnterLogProperty.DoNotLogStackFrame);
            string sReturnValue = sDatabaseName.ToUpperInvariant();
            sDatabaseName = sDatabaseName.ToUpperInvariant();

            if (ConfigFileReader.DatabaseMappings.ContainsKey(sDatabaseName))
            {
                sReturnValue = ConfigFileReader.DatabaseMappings[sDatabaseName].ToString();
                string sFirmAndDash = ConfigFileReader.FirmID + "-";
                if (sReturnValue.StartsWith(sFirmAndDash, StringComparison.InvariantCulture))
                {
                    sReturnValue = sReturnValue.Remove(0, sFirmAndDash.Length);
                }
            }
            Log.TraceExit(EnterLogProperty.DoNotLogStackFrame);
            return sReturnValue.ToUpperInvariant();
        }

        /// <summary>
        /// Reverse lookup: returns the first mapping key whose value equals the alias ignoring
        /// case, as stored; with no match the uppercased alias is returned. If several keys share
        /// the alias, the one enumerated first wins.
        /// </summary>
        private static string GetDatabaseNameFromAlias(string databaseAlias)
        {
            Log.TraceEnter(EnterLogProperty.DoNotLogStackFrame);
            string dbName = databaseAlias.ToUpperInvariant();
            // find db name from alias.
            foreach (KeyValuePair<string, string> kvp in ConfigFileReader.DatabaseMappings)
            {
                if (string.Compare(kvp.Value, databaseAlias, true, CultureInfo.InvariantCulture) == 0)
                {
                    dbName = kvp.Key;
                    break;
                }
            }
            Log.TraceExit(EnterLogProperty.DoNotLogStackFrame);
            return dbName;
        }

        /// <summary>
        /// Matches a matter ending in ".FID" or ".FIDX" plus digits, as in "A.FIDX9"; used by
        /// ToString to decide whether the FID must stay.
        /// </summary>
        private static Regex regexEndsWithFID = new System.Text.RegularExpressions.Regex(@"\.(FID|FIDX)\d+$", RegexOptions.Compiled);
        /// <summary>
        /// One or more digits and nothing else; GetMoniker uses it to accept FolderId.
        /// </summary>
        private static Regex s_oIsNumericRegEx = new System.Text.RegularExpressions.Regex("^[0-9]+$", RegexOptions.Compiled);
    }
}
