using System;

namespace daldaTia.iwAgent
{
	/// <summary>
	/// Factory creating service manager instances.
	/// </summary>
	public static class WServiceManagerFactory
	{
		/// <summary>
		/// Create delegate instance of status report service manager construction function.
		/// </summary>
		public static Func<WServiceManager> CreateStatusReportServiceManager { get; set; } = () => new WStatusReportServiceManager();

		/// <summary>
		/// Create delegate instance of auto-update service manager construction function.
		/// </summary>
		public static Func<WServiceManager> CreateAutoupdateServiceManager { get; set; } = () => new WAutoupdateServiceManager();

		/// <summary>
		/// Create delegate instance of sync-checkin service manager construction function.
		/// </summary>
		public static Func<WServiceManager> CreateSyncCheckinServiceManager { get; set; } = () => new WSyncCheckinServiceManager();
	}
}
