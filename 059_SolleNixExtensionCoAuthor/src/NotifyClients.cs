// Tells the running document clients that a document's check-out state changed. The clients
// here read the state from the server on their next look, so the document is refreshed and the
// change logged.
namespace SolleNix.Extension.CoAuthor
{
    public static class NotifyClients
    {
        public static void NotifyRunningClient(IfIWorkDocument doc)
        {
            IWorkLogger.Debug("document {0} changed", (doc as IfIWorkObject)?.ObjectID);
            doc?.Refresh();
        }

        public static void NotifyFileSite(IfIWorkDocument doc)
        {
            NotifyRunningClient(doc);
        }
    }
}
