/*
 * COM-visible record of one event: its ID, the action to run, and an assembly name.
 */
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
	[ComVisible(true),GuidAttribute("A001CF9F-82AB-491E-90B6-F6CA50CC3664")]
	public interface IWEvent
	{
		string EventId{ get; set; }
		string OnAction { get; set; }
		string AssemblyName { get; set; }
	}
}
