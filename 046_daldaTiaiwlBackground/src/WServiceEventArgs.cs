/*
 * Event argument types for service manager notifications: a shared Message, plus error details,
 * result details or the requested activity type, depending on the subclass.
 */
using System;
using daldaTia.iwObjects;

namespace daldaTia.iwlBackground
{
	public class WServiceEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class WServiceErrorEventArgs : WServiceEventArgs
	{
		public WIPCActivityErrorDetail[] Details { get; set; }
	}

	public class WServiceInfoEventArgs : WServiceEventArgs
	{
		public WIPCActivityResultDetail[] Details { get; set; }
	}

	public class WServiceRequestEventArgs : WServiceEventArgs
	{
		public WIPCActivityType ActivityType { get; set; }
	}
}
