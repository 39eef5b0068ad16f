using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Collections;

namespace Com.Jaldenex.Worksite.Controls {

    /// <summary>
    /// Provides connection point logic for sources whose events correspond to the COM interface '_DAutoDocPreviewEvents'.
    /// </summary>
    internal sealed partial class _DAutoDocPreviewEvents_EventProvider : _DAutoDocPreviewEvents_Event, IDisposable {

        /// <summary>
        /// Held weakly so the provider does not keep the control alive; once the control is
        /// collected, Target is null and Init cannot find the connection point.
        /// </summary>
        private WeakReference m_wkConnectionPointContainer;
        private ArrayList m_aEventSinkHelpers;
        private IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Initializes an instance of the connection point logic for connectable objects exposing events corresponding 
        /// to the COM interface _DAutoDocPreviewEvents. 
        /// </summary>
        /// <param name="rObject">Reference to the COM object we want to sink events from.</param>
        public _DAutoDocPreviewEvents_EventProvider(Object rObject) {
            // The cast throws InvalidCastException unless rObject implements
            // IConnectionPointContainer, so only connectable objects are accepted.
            m_wkConnectionPointContainer = new WeakReference(
                (IConnectionPointContainer)rObject
            );
        }
        /// <summary>
        /// Locates a connection point corresponding to the '_DAutoDocPreviewEvents' interface.
        /// </summary>
        private void Init() {
            IConnectionPoint rConnectionPoint = null;
            // Id of the _DAutoDocPreviewEvents interface; the container looks up its connection
            // point by this id.
            Guid rEventsGuid = new Guid(new byte[] { 10, 177, 140, 15, 232, 142, 18, 70, 138, 138, 88, 37, 0, 254, 142, 69 });
            ((IConnectionPointContainer)(m_wkConnectionPointContainer.Target)).FindConnectionPoint(
                ref rEventsGuid,
                out rConnectionPoint
            );
            m_ConnectionPoint = rConnectionPoint;
            m_aEventSinkHelpers = new ArrayList();
        }

        /// <summary>
        /// Resolves any dependencies on referenced objects to help garbage collection.
        /// </summary>
        public void Dispose() {
            Finalize();
            GC.SuppressFinalize(this);
        }
    }
}
