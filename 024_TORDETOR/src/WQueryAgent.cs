/*
 * Provides one entry point to the query handlers built over a SQLiteConnection. The constructor
 * wraps the given connection through ConnectionHandler.GetInstance and stores the result in
 * m_oConnectionHandler. Each property creates its handler from that same connection handler the
 * first time it is read, then returns the cached handler on later reads. A handler that is never
 * read is never created, and each agent keeps its own set of handlers.
 */
using daldaTia.IWInterfaces;
using System.Data.SQLite;

namespace TORDETOR
{
    public class WQueryAgent : WQueryAgentBase
    {
        private IFilingRequests m_oFilingRequestHandler;
        private ILocationsQueryHandler m_oLocationsQueryHandler;
        private IFilingTasksQueryHandler m_oFilingTasksHandler;
        private ILinkFolders m_oLinkFolderHanlder;
        private IFolderInfo m_oFolderInfo;
        private ITrackerJobs m_oTrackerJobs;
        private IDatabaseInfo m_oDatabaseInfo;

        /// <summary>
        /// Protected, so instances come from GetInstance or a subclass. m_oConnectionHandler is set
        /// here and must be set before any property is read, because every handler is built from
        /// it.
        /// </summary>
        protected WQueryAgent(SQLiteConnection connection)
        {
            m_oConnectionHandler = ConnectionHandler.GetInstance(connection);
        }

        /// <summary>
        /// Each call constructs a new agent, so handlers cached by one agent are not reused by an
        /// agent from a later call.
        /// </summary>
        public static WQueryAgent GetInstance(SQLiteConnection connection)
        {
            return new WQueryAgent(connection);
        }

        public IFilingRequests FilingRequests
        {
            get
            {
                // Lazy creation: the first read builds the handler and later reads return that
                // same object. The other properties below follow this pattern, each with its own
                // field.
                if (m_oFilingRequestHandler == null)
                {
                    m_oFilingRequestHandler = HandlerFilingRequests.GetInstance(m_oConnectionHandler);
                }
                return m_oFilingRequestHandler;
            }
        }

        /// <summary>
        /// Virtual, like FilingTasks and DatabaseInfo, so a subclass can supply a different
        /// handler. FilingRequests, LinkFolders, FolderInfo and TrackerJobs cannot be overridden.
        /// </summary>
        public virtual ILocationsQueryHandler Locations
        {
            get
            {
                if (m_oLocationsQueryHandler == null)
                {
                    m_oLocationsQueryHandler = HandlerLocations.GetInstance(m_oConnectionHandler);
                }
                return m_oLocationsQueryHandler;
            }
        }

        public virtual IFilingTasksQueryHandler FilingTasks
        {
            get
            {
                if (m_oFilingTasksHandler == null)
                {
                    m_oFilingTasksHandler = HandlerFilingTasks.GetInstance(m_oConnectionHandler);
                }
                return m_oFilingTasksHandler;
            }
        }

        public ILinkFolders LinkFolders
        {
            get
            {
                if (m_oLinkFolderHanlder == null)
                {
                    m_oLinkFolderHanlder = HandleLinkFolders.GetInstance(m_oConnectionHandler);
                }
                return m_oLinkFolderHanlder;
            }
        }

        public IFolderInfo FolderInfo
        {
            get
            {
                if (m_oFolderInfo == null)
                {
                    m_oFolderInfo = HandleFolderInfo.GetInstance(m_oConnectionHandler);
                }
                return m_oFolderInfo;
            }
        }

        public ITrackerJobs TrackerJobs
        {
            get 
            {
                if (m_oTrackerJobs == null)
                {
                    m_oTrackerJobs = HandlerTrackJobs.GetInstance(m_oConnectionHandler);
                }
                return m_oTrackerJobs; 
            }
        }

        public virtual IDatabaseInfo DatabaseInfo
        {
            get
            {
                if (m_oDatabaseInfo == null)
                {
                    m_oDatabaseInfo = HandlerDatabaseInfo.GetInstance(m_oConnectionHandler);
                }
                return m_oDatabaseInfo;
            }
        }
    }
}
