/*
 * Declares only the name of Outlook's folder interface, as an embedded COM type matched by its
 * GUID. The name's getter and setter bind through the same DispId.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Expando;

namespace Microsoft.Office.Interop.Outlook
{
    [Guid("00063006-0000-0000-C000-000000000046")]
	[TypeIdentifier]
	[ComImport]
	public interface MAPIFolder
	{
		[DispId(12289)]
		string Name
		{
			[DispId(12289)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(12289)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}
	}
}
