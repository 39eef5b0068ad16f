/*
 * An embedded Outlook recipient interface that declares only the address, address entry, resolved
 * flag and type members this program uses. Each accessor repeats its property's DispId, and
 * strings and interfaces are marshalled explicitly.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Expando;

namespace Microsoft.Office.Interop.Outlook
{
	[Guid("00063045-0000-0000-C000-000000000046")]
	[TypeIdentifier]
	[ComImport]
	public interface Recipient
	{
		[DispId(12291)]
		string Address
		{
			[DispId(12291)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(121)]
		AddressEntry AddressEntry
		{
			[DispId(121)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
			[DispId(121)]
			[param: In]
			[param: MarshalAs(UnmanagedType.Interface)]
			set;
		}

		[DispId(100)]
		bool Resolved
		{
			[DispId(100)]
			get;
		}

		[DispId(3093)]
		int Type
		{
			[DispId(3093)]
			get;
			[param: In]
			[DispId(3093)]
			set;
        }
	}
}
