/*
 * Plain holder implementing IWSLink; the constructor copies its three arguments unchanged into the
 * settable properties.
 */
using System;

namespace Jaldenex.Worksite.Common.OLELink
{
	internal class WSLink : IWSLink
	{
		public WSLink(string location, string id, bool version)
		{
			Location = location;
			ID = id;
			Version = version;
		}

		public string Location { get; set; }

		public string ID { get; set; }

		public bool Version { get; set; }
	}
}
