/*
 * COM-visible contract for an ordered link collection: links are added from three values, read or
 * removed by index, counted, cleared and enumerated.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Jaldenex.Worksite.Common.OLELink
{
	[Guid("C1B1A951-40D3-4064-ACE7-5C4EE6AD23E0")]
	[ComVisible(true)]
	public interface IWSLinks
	{
        // ReSharper disable InconsistentNaming
        IWSLink Add(string location, string id, bool version);

		int Count { get; }

        // ReSharper restore InconsistentNaming
        void Clear();

		IWSLink ItemByIndex(int index);

		void RemoveAt(int index);

		IEnumerator GetEnumerator();
	}
}
