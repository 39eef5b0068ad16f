/*
 * Declares a backlog of IWEmailProfile arrays keyed by server. Arrays are added, removed, selected
 * by server, database and count, and have their retry counts updated. Exists checks a single
 * document ID, and Remove has a second overload that takes an int retryCount.
 */
namespace daldaTia.IWInterfaces
{
    public interface IWMailboxSyncBacklog
    {
        int Count { get; }

        bool Add(string server, IWEmailProfile[] candidates);

        bool Remove(string server, IWEmailProfile[] candidates);

        void Remove(int retryCount);

        IWEmailProfile[] Select(string server, string database, int count);
       
        bool UpdateRetryCount(string server, IWEmailProfile[] candidates);

        bool Exists(string server, string database, string documentId);
    }
}
