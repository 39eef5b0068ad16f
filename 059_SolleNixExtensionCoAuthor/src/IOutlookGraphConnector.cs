namespace IWInterfaces
{
    /// <summary>
    /// The Graph connector as the Outlook side uses it (CalleRel.OutlookGraphConnectorCmd): sign in
    /// to Microsoft Graph, hand out the token, and look up the Graph id of a mailbox item.
    /// </summary>
    public interface IOutlookGraphConnector
    {
        bool AuthRequired { get; }

        void Connect(bool force = false);

        bool ConnectEx();

        string GetAuthToken();

        string GetGraphID(string sMailboxID, string sMAPIEntryID);
    }
}
