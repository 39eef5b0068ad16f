/*
 * An embedded Outlook address-entry interface that declares only the members this program calls.
 * TypeIdentifier and ComImport let it stand in for the Outlook type with the same GUID. Each
 * member binds through the DispId it carries.
 */
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Expando;

namespace Microsoft.Office.Interop.Outlook
{
	[Guid("0006304B-0000-0000-C000-000000000046")]
	[TypeIdentifier]
	[ComImport]
	public interface AddressEntry
	{
		[DispId(12290)]
		string Type
		{
			[DispId(12290)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(12290)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}
		
		/// <summary>
		/// The result is marshalled as a COM interface pointer.
		/// </summary>
		[DispId(64241)]
		[return: MarshalAs(UnmanagedType.Interface)]
		ExchangeUser GetExchangeUser();

		[DispId(64242)]
        OlAddressEntryUserType AddressEntryUserType
        {
            [DispId(64242)]
            get;
        }

		[DispId(64253)]
		PropertyAccessor PropertyAccessor
		{
			[DispId(64253)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

	}
}
