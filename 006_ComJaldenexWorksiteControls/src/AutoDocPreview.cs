using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Com.Jaldenex.Worksite.Controls {
	/// <summary>
	/// The coclass interface of AutoDocPreview: what "new AutoDocPreview()" creates (AutoDocPreviewClass).
	/// </summary>
	[ComImport]
	[Guid("506BEA8C-A755-485A-B485-2D15619D858A")]
	[CoClass(typeof(AutoDocPreviewClass))]
	public interface AutoDocPreview : _DAutoDocPreview, _DAutoDocPreviewEvents_Event {
	}

	/// <summary>
	/// The control's event (source) interface; the control raises no event the callers handle.
	/// </summary>
	[ComImport]
	[Guid("0F8CB10A-8EE8-4612-8A8A-582500FE8E45")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	public interface _DAutoDocPreviewEvents {
	}

	/// <summary>
	/// The managed event side of _DAutoDocPreviewEvents, served by _DAutoDocPreviewEvents_EventProvider.
	/// </summary>
	[ComEventInterface(typeof(_DAutoDocPreviewEvents), typeof(_DAutoDocPreviewEvents_EventProvider))]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	public interface _DAutoDocPreviewEvents_Event {
	}

	internal sealed partial class _DAutoDocPreviewEvents_EventProvider {
		/// <summary>
		/// Detaches every sink helper still advised on the connection point and releases it.
		/// </summary>
		public void Finalize() {
			lock (this) {
				if (m_ConnectionPoint == null) {
					return;
				}
				foreach (_DAutoDocPreviewEvents_SinkHelper sink in m_aEventSinkHelpers) {
					m_ConnectionPoint.Unadvise(sink.m_dwCookie);
				}
				m_aEventSinkHelpers.Clear();
				Marshal.ReleaseComObject(m_ConnectionPoint);
				m_ConnectionPoint = null;
			}
		}
	}
}
