/*
 * COM-visible contract pairing a database identifier string with its IEnumDBType type, both
 * read-write.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
	[ComVisible(true)]
	[GuidAttribute("1F3542DA-87F6-477A-A5B4-F17A5B34491C")]
	public interface IWDatabase
	{
		string ID { get; set;}
		IEnumDBType Type { get; set;}
	}
}
