/*
 * Bridges COM connection-point events from a folder to .NET ItemAdd handlers. The constructor
 * keeps only a weak reference to the source's connection-point container, and the first add looks
 * up the connection point. Each added handler gets its own sink helper, advised with its own
 * cookie. Removing the last handler releases the connection point, so a later add looks it up
 * again. Every list or connection-point change happens under a lock on this instance, and Dispose
 * or the finalizer unadvises whatever is left.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Runtime.InteropServices.ComTypes;
namespace Interop.MIVONOR
{
    internal sealed partial class _IMAPIExFolderEvents_EventProvider : _IMAPIExFolderEvents_Event, IDisposable
    {
        /// <summary>
        /// Weak, so this provider does not keep the COM source alive on its own.
        /// </summary>
        private WeakReference m_wkConnectionPointContainer;
        /// <summary>
        /// Holds one sink helper per added handler, in add order. It is null before the first add
        /// and again after the last remove or UnadviseAll.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// Called under the lock only when no connection point is held. It finds the connection
        /// point for the Guid built below and starts an empty sink list.
        /// </summary>
        private void Init()
        {
            IConnectionPoint pCP = null;
            Guid g= new Guid(new byte[] { 0x83, 0x78, 0x6b, 0xdb, 0x5e, 0xfb, 0x87, 0x48, 0x9a, 0x1b, 0x26, 0x7e,
				 0x9d, 0x1d, 0xf4, 0x6c });
			((IConnectionPointContainer)this.m_wkConnectionPointContainer.Target).FindConnectionPoint(ref g, out pCP); 
			this.m_ConnectionPoint = pCP;
            this.m_aEventSinkHelpers = new ArrayList();   
        }

		public event _IMAPIExFolderEvents_ItemAddEventHandler ItemAdd
		{
		add
		{
			// lockTaken lets the finally block release the monitor only if Enter actually acquired
			// it.
			bool lockTaken = false;
			try
			{
				System.Threading.Monitor.Enter(this, ref lockTaken);
				if (this.m_ConnectionPoint == null)
				{
					this.Init();
				}
				_IMAPIExFolderEvents_SinkHelper sinkHelper = new _IMAPIExFolderEvents_SinkHelper();
				int pdwCookie = 0;
				// Advise registers the sink with the COM source and yields a cookie, which remove
				// and UnadviseAll later pass to Unadvise.
				this.m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
				sinkHelper.m_dwCookie = pdwCookie;
				sinkHelper.m_ItemAddDelegate = value;
				this.m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(this);
				}
			}
		}
        
        remove
		{
			bool lockTaken = false;
			try
			{
				System.Threading.Monitor.Enter(this, ref lockTaken);
                 // When no sink list exists, because nothing was added or all sinks were released,
                 // removing does nothing; an unknown handler also leaves everything unchanged.
                 if (this.m_aEventSinkHelpers != null)
                 {
                      int count = this.m_aEventSinkHelpers.Count;
                      int index = 0;
                      if (0 < count)
                      {
                                do
                          {
                             _IMAPIExFolderEvents_SinkHelper helper = (_IMAPIExFolderEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                             // Delegates compare by value, so the first helper holding an equal
                             // handler is removed. A handler added twice needs two removes.
                             if ((helper.m_ItemAddDelegate != null) && helper.m_ItemAddDelegate.Equals(value))
                             {
                                  this.m_aEventSinkHelpers.RemoveAt(index);
                                  this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                  // count was read before RemoveAt, so a count of 1 means the list
                                  // is now empty. For example, after two adds count is 2 and the
                                  // connection point stays. On the second remove count is 1, so
                                  // the connection point is released and the next add calls Init
                                  // again.
                                  if (count <= 1)
                                  {
                                      Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                      this.m_ConnectionPoint = null;
                                      this.m_aEventSinkHelpers = null;
                                  }
                                 break;
                              }
                              index++;
                          }
                                 while (index < count);
             }
         }
     }
				finally
			{
				if (lockTaken)
				{
					System.Threading.Monitor.Exit(this);
				}
			}
		}
		}

       
        public _IMAPIExFolderEvents_EventProvider(object RCWofSource) 
        {
            this.m_wkConnectionPointContainer = new WeakReference((IConnectionPointContainer) RCWofSource,false); 
        }
        /// <summary>
        /// The finalizer is suppressed because UnadviseAll has already released the connection
        /// point.
        /// </summary>
        public void Dispose() { this.UnadviseAll(); GC.SuppressFinalize(this); }

        ~_IMAPIExFolderEvents_EventProvider() { this.UnadviseAll(); }

        /// <summary>Disconnects every sink still advised and releases the connection point.</summary>
        private void UnadviseAll()
        {
            bool lockTaken = false;
            // Any exception from Unadvise or the release is swallowed, so Dispose and the
            // finalizer never throw from here. A failure partway leaves the fields as they were at
            // that point.
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (this.m_ConnectionPoint != null)
                {
                    // Each cookie from add is handed back to Unadvise before the connection point
                    // itself is released.
                    foreach (_IMAPIExFolderEvents_SinkHelper helper in this.m_aEventSinkHelpers)
                        this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    this.m_ConnectionPoint = null;
                    this.m_aEventSinkHelpers = null;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (lockTaken)
                    System.Threading.Monitor.Exit(this);
            }
        }
    }
}
