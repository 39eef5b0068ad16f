/*
 * Adds a settable IWOfficeApplication to the base add-in contract; sibling of
 * IWAddinBaseInterface3.
 */
using System.Runtime.InteropServices;
using daldaTia.IWInterfaces;

namespace Com.daldaTia.IWAddinInterfaces
{
	[ComVisible(true), Guid("F422D0F5-FC25-4C5F-89B7-B2B6E1AF9BF7")]
	public interface IWAddinBaseInterface2 : IWAddinBaseInterface
	{
		IWOfficeApplication OfficeApplication
		{
			get;
			set;
		}
	}
}
