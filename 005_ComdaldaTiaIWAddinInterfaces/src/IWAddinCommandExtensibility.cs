/*
 * Dual COM interface giving the connection mode, context items and an IWAddinTestAutomation object
 * looked up by string key.
 */
using System.Runtime.InteropServices;
using daldaTia.IWInterfaces;

namespace Com.daldaTia.IWAddinInterfaces
{
	[ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IWAddinCommandExtensibility
	{
        IWEnumConnectionMode ConnectionMode { get; }

        IWAddinTestAutomation TestAutomation(string key);

		IWContextItems ContextItems { get; }
	}
}
