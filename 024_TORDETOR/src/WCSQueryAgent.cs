/*
 * Gives access to the WCS table handlers over one SQLite connection. The connection is wrapped in
 * a connection handler, and each handler property creates its handler on first read and caches it.
 * The marking-requests handler receives the connection handler, while the backlog and catch-up
 * handlers receive its underlying connection.
 */
using System.Data.SQLite;
using daldaTia.IWInterfaces;

namespace TORDETOR
{
    public class WCSQueryAgent : WQueryAgentBase
    {
        private IMarkingRequestsQueryHandler m_oMarkingRequestsHandler = null;
        private IWMailboxSyncBacklog m_oWMailboxSyncBacklogHandler = null;
        private IWMailboxSyncCatchUp m_oWMailboxSyncCatchUpHandler = null;
        /// <summary>
        /// Private so instances come from GetInstance, which returns a new agent on every call.
        /// </summary>
        private WCSQueryAgent(SQLiteConnection connection) : base()
        {
            m_oConnectionHandler = ConnectionHandler.GetInstance(connection);
        }

        public static WCSQueryAgent GetInstance(SQLiteConnection connection)
        {
            return new WCSQueryAgent(connection);
        }

        /// <summary>
        /// Created on first read and reused by later reads of this agent.
        /// </summary>
        public IMarkingRequestsQueryHandler MarkingRequests
        {
            get {
                if (m_oMarkingRequestsHandler == null) {
                    m_oMarkingRequestsHandler = HandlerMarkingRequests.GetInstance(m_oConnectionHandler);
                }
                return m_oMarkingRequestsHandler;
            }
        }

        public IWMailboxSyncBacklog WMailboxSyncBackLog
        {
            get
            {
                if (m_oWMailboxSyncBacklogHandler == null)
                {
                    m_oWMailboxSyncBacklogHandler = MailboxSyncBacklog.Create(m_oConnectionHandler.Connection);
                }
                return m_oWMailboxSyncBacklogHandler;
            }
        }

        /// <summary>
        /// Lazily creates the MailboxSyncCatchup handler, which opens and closes the shared
        /// connection around each of its operations.
        /// </summary>
        public IWMailboxSyncCatchUp WMailboxSyncCatchup
        {
            get
            {
                if (m_oWMailboxSyncCatchUpHandler == null)
                {
                    m_oWMailboxSyncCatchUpHandler = MailboxSyncCatchup.Create(m_oConnectionHandler.Connection);
                }
                return m_oWMailboxSyncCatchUpHandler;
            }
        }
    }
}
