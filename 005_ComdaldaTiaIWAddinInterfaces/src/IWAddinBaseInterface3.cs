/*
 * Adds a settable IWIntegratedApplication to the base add-in contract, parallel to
 * IWAddinBaseInterface2.
 */
using System.Runtime.InteropServices;
using daldaTia.IWInterfaces;

namespace Com.daldaTia.IWAddinInterfaces
{
	[ComVisible(true), Guid("EF5416B9-C45E-4B6E-91F2-97EEC11410B8")]
	public interface IWAddinBaseInterface3 : IWAddinBaseInterface
	{
		IWIntegratedApplication IntegratedApplication
		{
			get;
			set;
		}
	}
}
