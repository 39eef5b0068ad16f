/*
 * Opens messages from a MAPI session by message and store entry ids and wraps them, keeping one
 * opened store cached between calls. OpenMessage goes through GetMapiMessage to GetStore, which
 * reuses the cached store while the store id matches and otherwise detaches it and opens the new
 * one. Dispose or the finalizer detaches whatever store is left.
 */
using Interop.MIVONOR;
using daldaTia.IWInterfaces;
using dalveMex;
using System;

namespace seldeRel
{
    public class MapiMessageRetriever : IDisposable
    {
        #region Private Members
        private readonly IMAPIExSession m_oMXSession;
        /// <summary>
        /// Holds at most one store at a time; it is detached when replaced or on dispose.
        /// </summary>
        private IMAPIExStore oCachedStore;
        private bool bDisposed;
        #endregion

        #region Constructor
        protected MapiMessageRetriever(IMAPIExSession oMXSession)
        {
            m_oMXSession = oMXSession;
        }
        #endregion

        #region Destructor
        ~MapiMessageRetriever()
        {
            oCachedStore?.SafeDetach();
        }
        #endregion

        #region Public Members
        public static MapiMessageRetriever GetInstance(IMAPIExSession oMXSession)
        {
            return new MapiMessageRetriever(oMXSession);
        }
        private MAPIExMessage GetMapiMessage(string sEntryID, string sStoreID)
        {
            MAPIExMessage oMapiExMessage = null;
            try
            {
                // Any exception from opening the store or the message is swallowed, so the caller
                // gets null; a null store also yields null.
                oMapiExMessage = GetStore(sStoreID)?.OpenMessage(sEntryID);
            }
            catch { }

            return oMapiExMessage;
        }       
        public MapiMessageWrapper OpenMessage(string sEntryID, string sStoreID)
        {
            MAPIExMessage oMapiExMessage = GetMapiMessage(sEntryID, sStoreID);
            // Null covers both a missing store and a failed open, so callers cannot tell them
            // apart.
            if (oMapiExMessage == null)
                return null;
            return MapiMessageWrapper.GetInstance(oMapiExMessage);
        }
        /// <summary>
        /// Gets the store that matches the entry id provided and caches it, the previous cached store (if there) is detached.
        /// </summary>
        /// <param name="sStoreID">The entry id for the store to open.</param>
        private IMAPIExStore GetStore(string sStoreID)
        {
            // Example: ids A, A, B opens A once, reuses it, then detaches A and opens B.
            if (oCachedStore == null || oCachedStore.EntryId != sStoreID)
            {
                oCachedStore?.SafeDetach();
                // With a null session the cache becomes null, so the next call tries to open the
                // store again.
                oCachedStore = m_oMXSession?.OpenStore(sStoreID);
            }
            return oCachedStore;
        }
        #endregion

        #region Dispose Logic
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool bDisposing)
        {
            // Runs once; the finalizer does not come through here, as it detaches the store
            // directly.
            if (!bDisposed && bDisposing)
            {
                try
                {
                    oCachedStore?.SafeDetach();
                }
                catch { }
                bDisposed = true;
            }
        }
        #endregion
    }
}
