using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using System.Text;

namespace Jaldenex.Worksite.Common.OLELink
{
	/// <summary>
	/// Ordered list of links; ToString renders them as the link elements stored in the document.
	/// </summary>
	internal class WSLinks : IWSLinks
	{
		private readonly List<IWSLink> _links = new List<IWSLink>();

		#region IWSLinks Members

		// ReSharper disable InconsistentNaming
		public override string ToString()
		// ReSharper restore InconsistentNaming
		{
			var sb = new StringBuilder();
			string linkElementFormat = "<link location='{0}' id='{1}' version='{2}'/>";
			// With no links this returns the type name, so callers must check Count first, as
			// Close does.
			if (_links.Count == 0)
			{
				return base.ToString();
			}
			foreach (IWSLink link in _links)
			{
				// Values are escaped for the attribute. Example: version true gives version='Y'.
				sb.Append(String.Format(linkElementFormat, SecurityElement.Escape(link.Location), SecurityElement.Escape(link.ID), link.Version ? "Y" : "N"));
			}
			return sb.ToString();
		}

		// ReSharper disable InconsistentNaming

		[SuppressMessage("Microsoft.Performance", "CA1820:TestForEmptyStringsUsingStringLength")]
		public IWSLink Add(string location, string id, bool version)
		// ReSharper restore InconsistentNaming
		{
			var link = new WSLink(location, id, version);
			_links.Add(link);
			return (link);
		}

		public int Count => _links.Count;

        // ReSharper disable InconsistentNaming
        public void Clear()
		// ReSharper restore InconsistentNaming
		{
			_links.Clear();
		}
		// ReSharper disable InconsistentNaming
		public IWSLink ItemByIndex(int index)
		// ReSharper restore InconsistentNaming
		{
			return _links[index];
		}
		// ReSharper disable InconsistentNaming
		public void RemoveAt(int index)
		// ReSharper restore InconsistentNaming
		{
			_links.RemoveAt(index);
		}

		public IEnumerator GetEnumerator()
		{
			return _links.GetEnumerator();
		}

		#endregion
	}
}
