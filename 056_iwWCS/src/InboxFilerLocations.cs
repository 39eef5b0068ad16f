using System;
using System.Collections.Generic;
using dalveMex;
using Interop.MIVONOR;
using daldaTia.IWInterfaces;

namespace iwWCS
{
    /// <summary>
    /// Filing targets for one message, taken from its subject luggage tag and its monikers.
    /// </summary>
    public class InboxFilerLocations
    {
        private string[] m_sArrMonikers;
        private LuggageTag m_oLuggageTag;
        public virtual int LastStatusCode { get; private set; }
        public InboxFilerLocations(LuggageTag oLuggageTag, string[] sArrMonikers)
        {
            m_oLuggageTag = oLuggageTag;
            m_sArrMonikers = sArrMonikers;
        }
        public static bool TryGetFilingLocations(MAPIExMessage oMessage, HashSet<string> folderAddressList, out InboxFilerLocations locations)
        {
            locations = null;
            string subject = oMessage?.Subject ?? ""; //allow other checks to occur if oMessage is Null
            LuggageTag oLuggageTag;
            // The luggage tag is kept even when monikers are also found; both feed the result.
            bool locationsFound = LuggageTag.TryParse(subject, out oLuggageTag); //This is first priority for processing per existing WCS/Outlook
            string[] sArrLocations;
            // The bitwise or makes the moniker search run even when a tag was already found.
            locationsFound |= TryGetCandidateFilingLocations(folderAddressList, oMessage, out sArrLocations); //check to see if we still have another destination 
            if (locationsFound)
                locations = new InboxFilerLocations(oLuggageTag, sArrLocations);
            return null != locations;
        }
        protected static bool TryGetCandidateFilingLocations(HashSet<string> folderAddressList, MAPIExMessage MXMessage, out string[] sArrMonikers)
        {
            // Header monikers are read only when no folder address produced one.
            return TryGetMonikersFromFolderAddresses(folderAddressList, out sArrMonikers) || TryGetMonikersFromXHeader(MXMessage, out sArrMonikers);
        }
        protected static bool TryGetMonikersFromFolderAddresses(HashSet<string> folderAddressList, out string[] sArrMonikers)
        {
            List<string> arrMonikers = new List<string>();
            if (folderAddressList != null && folderAddressList.Count > 0) //If we have a FolderAddress
            {
                foreach (string folderAddress in folderAddressList)
                {
                    FolderAddress oFolderAddress;
                    // Addresses that do not parse are skipped rather than failing the whole list.
                    if (FolderAddress.TryParse(folderAddress, out oFolderAddress)
                        && !string.IsNullOrEmpty(oFolderAddress.FolderID)) //Convert FolderAdresse(s) to moniker(s)
                        arrMonikers.Add(oFolderAddress.FolderID);
                }
            }
            sArrMonikers = arrMonikers.ToArray();
            return sArrMonikers.Length > 0;
        }
        protected static bool TryGetMonikersFromXHeader(MAPIExMessage MXMessage, out string[] sArrMonikers)
        {
            List<string> arrMonikers = new List<string>();
            if (null != MXMessage)
            {
                string[] sArrLocations = seldeRel.EmailPropertiesUtils.FilingLocationBuilder.GetFilingLocations(MXMessage);
                if (sArrLocations != null && sArrLocations.Length > 0) //If using Filing Locations XHeader
                {
                    foreach (string sMoniker in sArrLocations) //Add any used monikers - this is deprecolated but blindly supported for now
                    {
                        // Header values that are not valid monikers are ignored.
                        if (!string.IsNullOrEmpty(sMoniker) && Moniker.IsMoniker(sMoniker))
                            arrMonikers.Add(sMoniker);
                    }
                }
            }
            sArrMonikers = arrMonikers.ToArray();
            return sArrMonikers.Length > 0;
        }

        public virtual bool IsServerConnectedAndReachable()
        {
            // The luggage tag database is tried only when no moniker reaches a connected server.
            if (IsServerConnectedAndReachable(m_sArrMonikers))  //if we have a valid server 
                return true;
            return IsServerConnectedAndReachableByDatabase(m_oLuggageTag?.DatabaseName); //Fallback to using luggage tag is available and no moniker is available
        }
        protected static bool IsServerConnectedAndReachable(string[] sArrMonikers)
        {
            // The first moniker whose server is connected and reachable is enough.
            if (sArrMonikers != null && sArrMonikers.Length > 0)
                //CheckServer for each moniker until we pass on the first one (or we run out of chances)
                foreach(string sMoniker in sArrMonikers)
                {
                    if (IsServerConnectedAndReachableByMoniker(sMoniker))
                        return true;
                }
            return false;
        }
        protected static bool IsServerConnectedAndReachable(IWDaldaTiaServer server, string sDatabase)
        {
            bool bRet = false;
            if (null != server && !string.IsNullOrEmpty(sDatabase))
            {
                // A reachable but disconnected server gets one silent reconnect attempt before the
                // check.
                if (server.IsReachable && !server.Connected) //try to silently reconenct if needed
                    ConnectionMgr.SnapConnectToServer(server, true);
                // Still disconnected: asks the work agent to open a session, but this call returns
                // false now.
                if (!server.Connected)
                    Scheduler.Instance.PostErrorInWorkAgent(
                       sDatabase); //If not connected try opening a session via workagent (WorkAgent is supposed to try to reconenct in 5 seconds).

                bRet = server.Connected && server.IsReachable;
            }
            return bRet;
        }
        protected static bool IsServerConnectedAndReachableByDatabase(string sDatabase)
        {
            bool matterScopeServer;
            IWDaldaTiaServer server = string.IsNullOrEmpty(sDatabase) ? null : ConnectionMgr.GetServerByDatabase(sDatabase, out matterScopeServer);
            return null != server && IsServerConnectedAndReachable(server, sDatabase);
        }
        protected static bool IsServerConnectedAndReachableByMoniker(string sMoniker)
        {
            IWDaldaTiaServer server;
            Moniker oMoniker;
            if (!string.IsNullOrEmpty(sMoniker))
            {
                server = ConnectionMgr.GetServerByID(sMoniker); //Obtain the server for the match or NULL
                // Server lookup and moniker parse must both succeed before the database is
                // checked.
                if(null != server && Moniker.TryParse(sMoniker, out oMoniker))//only when all items match expectations
                    return IsServerConnectedAndReachable(server, oMoniker.Database);
            }
            return false;
        }

        /// <summary>
        /// Gets FolderObjects from monikers in XHeaders and folderAddress and LuggageTag
        /// </summary>
        /// <returns></returns>
        public virtual List<IWFolder> GetFolderObjects()
        {
            // follow the original order of processing
            List<IWFolder> arrFolders = GetFoldersFromMonikers();
            IWFolder oFolder;
            if (TryGetFolderFromLuggageTag(out oFolder) && !arrFolders.ContainsFolder(oFolder))
                arrFolders.Add(oFolder);
            return arrFolders;
        }
        protected List<IWFolder> GetFoldersFromMonikers()
        {
            List<IWFolder> arrFolders = new List<IWFolder>();
            // Starts at 504 so that no monikers leaves a timeout status.
            LastStatusCode = System.Net.HttpStatusCode.GatewayTimeout.GetHashCode();
            if (null != m_sArrMonikers && m_sArrMonikers.Length > 0)
            {
                foreach (string sMoniker in m_sArrMonikers)
                {
                    IWFolder oFolder;
                    int nStatusCode;
                    if (TryGetFolderFromMoniker(sMoniker, out oFolder, out nStatusCode))
                        arrFolders.Add(oFolder);
                    // Overwritten on each moniker, so only the last attempt's status survives.
                    LastStatusCode = nStatusCode;
                }
            }
            return arrFolders;
        }
        protected bool TryGetFolderFromLuggageTag(out IWFolder folder)
        {
            folder = null;
            if (null != m_oLuggageTag)
            {
                m_oLuggageTag.TryGetFolderObject(out folder);
                // When a tag is present its error code replaces any status from the monikers.
                LastStatusCode = m_oLuggageTag.LastErrorCode;
            }
            return null != folder;
        }
        protected static bool TryGetFolderFromMoniker(string sMoniker, out IWFolder oFolder, out int nHttpStatusCode)
        {
            oFolder = null;
            nHttpStatusCode = System.Net.HttpStatusCode.GatewayTimeout.GetHashCode();
            Moniker oMoniker;
            if (!string.IsNullOrEmpty(sMoniker)
                && Moniker.TryParse(sMoniker, out oMoniker) )
            {
                IWDaldaTiaServer oServer = ConnectionMgr.GetServerByID(sMoniker); //should not return a match if one does not exist for this moniker
                if (null !=  oServer && oServer.Connected && oServer.IsReachable)
                {
                    var f = oServer.RestAgency.FolderAgent;
                    oFolder = f?.GetFolder(oMoniker.Database, sMoniker);
                    // 200 on success, the agent's return code when the lookup failed, -1 when
                    // there is no folder agent.
                    nHttpStatusCode = null != oFolder ? 200 //http success 
                        : null != f ? f.LastReturnCode
                        : -1;
                }
            }
            return null != oFolder;
        }
    }
}
