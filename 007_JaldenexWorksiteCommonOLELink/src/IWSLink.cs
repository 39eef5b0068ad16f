/*
 * COM-visible contract for one link: a location, an id and a version flag, each settable.
 */
using System;
using System.Runtime.InteropServices;

namespace Jaldenex.Worksite.Common.OLELink
{
	[Guid("221BF794-A058-4b31-AA6E-0040438953F4")]
	[ComVisible(true)]
	public interface IWSLink
	{
		string Location { get; set; }

		string ID { get; set; }

		bool Version { get; set; }
	}
}
