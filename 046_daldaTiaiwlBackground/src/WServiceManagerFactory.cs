/*
 * Holds a replaceable delegate that builds the web client service manager.
 */
using System;

namespace daldaTia.iwlBackground
{
	/// <summary>
	/// Concrete Factory Class 
	/// </summary>
	public static class WServiceManagerFactory
	{
		public static Func<WServiceManager> CreateWebClientServiceManager { get; set; } = () => new WWebClientServiceManager();
	}
}
