/*
 * COM-visible holder for a read-write WAddinBackstageViewActionParams value under a fixed
 * interface Guid.
 */
using System.Runtime.InteropServices;

namespace Com.daldaTia.IWAddinInterfaces
{
	[ComVisible(true), Guid("0A3F721A-28EB-4344-93C0-0C1CCA33F53D")]
	public interface IWAddinBackstageViewAction
	{
		WAddinBackstageViewActionParams ActionParams
		{
			get;
			set;
		}
	}
}
