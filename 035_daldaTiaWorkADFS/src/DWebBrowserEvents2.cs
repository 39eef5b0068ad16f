using System;
using System.Runtime.InteropServices;

namespace daldaTia.Work.ADFS
{
        /// <summary>
        /// COM event sink interface for the IE browser control; the DispIds must match the
        /// control's event dispatch IDs for the events to be delivered.
        /// </summary>
        [ComImport, TypeLibType(TypeLibTypeFlags.FHidden), Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
        public interface DWebBrowserEvents2
        {
            // Fired before navigate occurs in the given object (window or frameset element). The processing
            // of this event can allow for cancellation of the event. The URL of the resource to be fetched
            // is indicated. This event is fired once per download.
            [DispId(250)]
            void BeforeNavigate2([In, MarshalAs(UnmanagedType.IDispatch)] object pDisp, [In] ref object URL, [In] ref object flags, [In] ref object targetFrameName, [In] ref object postData, [In] ref object headers, [In, Out] ref bool cancel);

            // Indicates an object could not be downloaded.
            [DispId(271)]
            void NavigateError([In, MarshalAs(UnmanagedType.IDispatch)] object pDisp, [In] ref object URL, [In] ref object frame, [In] ref object statusCode, [In, Out] ref bool cancel);
        }
}
