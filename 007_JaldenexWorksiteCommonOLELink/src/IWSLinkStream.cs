/*
 * COM-visible contract for a single settable text value, which WSCompoundDocument saves and
 * reloads alongside its links.
 */
using System;
using System.Runtime.InteropServices;

namespace Jaldenex.Worksite.Common.OLELink
{

	[Guid("8E2A5468-5EDC-40e7-87E7-0FEACC64EF1B")]
	[ComVisible(true)]
    // ReSharper disable InconsistentNaming
    public interface IWSLinkStream
    // ReSharper restore InconsistentNaming
    {
        string Stream { get; set; }
    }
}
