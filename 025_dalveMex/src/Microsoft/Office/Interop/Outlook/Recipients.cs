/*
 * The Outlook recipients collection as an embedded COM type. It has a count, a default indexer,
 * and IEnumerable so callers can use foreach over the items.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Expando;

#pragma warning disable

namespace Microsoft.Office.Interop.Outlook
{
	[Guid("0006303B-0000-0000-C000-000000000046")]
	[TypeIdentifier]
	[ComImport]
	public interface Recipients : IEnumerable
	{
		[DispId(80)]
		int Count { [DispId(80)] get; }

        /// <summary>
        /// DispId 0 makes this the default member; the index object is marshalled as a VARIANT.
        /// </summary>
        [DispId(0)]
        Recipient this[[In, MarshalAs(UnmanagedType.Struct)] object Index]
        {
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
	}


}
