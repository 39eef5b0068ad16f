using System;
using System.Linq;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;

namespace daldaTia.iwAgent
{
	/// <summary>
	/// Arguments for service message notification.
	/// </summary>
	public class WServiceEventArgs : EventArgs
	{
		/// <summary>
		/// Timestamp of the received message.
		/// </summary>
		public DateTime Timestamp { get; set; }

		/// <summary>
		/// ID of the received message.
		/// </summary>
		public string MessageId { get; set; }

		/// <summary>
		/// Build message ID from WIPC message.
		/// </summary>
		/// <param name="message">WIPC message instance.</param>
		/// <returns>Build message ID.</returns>
		public static string IdFromMessage(WIPCActivity message)
		{
			// The ID is built from the sender process and the activity type, so every message of
			// one activity from one process shares an ID; this shared ID is how a result finds and
			// removes its request.
			return $"{message.SenderProcId}.{message.ActivityType}";
		}

		/// <summary>
		/// Build message ID from WIPC message.
		/// </summary>
		/// <param name="message">WIPC message instance.</param>
		/// <returns>Build message ID.</returns>
		public static string IdFromMessage(WIPCNonIntegratedRequest message)
		{
			// The "NonIntegrated" suffix keeps these IDs apart from activity-type IDs that use the
			// same process id.
			return $"{message.OpenProcId}.NonIntegrated";
		}
	}

	/// <summary>
	/// Arguments for service request notification.
	/// </summary>
	public class WServiceRequestEventArgs : WServiceEventArgs
	{
		/// <summary>
		/// Activity type.
		/// </summary>
		public WIPCActivityType ActivityType { get; set; }

		/// <summary>
		/// Message text.
		/// </summary>
		public string Message { get; set; }
	}

	/// <summary>
	/// Arguments for service counting notification.
	/// </summary>
	public class WServiceCountingEventArgs : WServiceEventArgs
	{
		/// <summary>
		/// Current progress of the counting.
		/// </summary>
		public int CurrentCount { get; set; }

		/// <summary>
		/// Total progress of the counting.
		/// </summary>
		public int TotalCount { get; set; }
	}

	/// <summary>
	/// Detail of operation result.
	/// </summary>
	public class WServiceResultDetail
	{
		/// <summary>
		/// URL triggered when clicking the item.
		/// </summary>
		public string Url { get; set; }

		/// <summary>
		/// Alternate text of the item.
		/// </summary>
		public string AltText { get; set; }

		/// <summary>
		/// Tooltip text of the item.
		/// </summary>
		public string Tooltip { get; set; }
	}

	/// <summary>
	/// Arguments for service result notification.
	/// </summary>
	public class WServiceResultEventArgs : WServiceEventArgs
	{
		/// <summary>
		/// Activity type.
		/// </summary>
		public WIPCActivityType ActivityType { get; set; }

		/// <summary>
		/// Message text.
		/// </summary>
		public string Message { get; set; }

		/// <summary>
		/// Color code of result.
		/// </summary>
		public WServiceResultColorCode ColorCode { get; set; }

		/// <summary>
		/// Details of the result.
		/// </summary>
		public WServiceResultDetail[] Details { get; set; }
	}

	/// <summary>
	/// Detail of synchronous checkin request result.
	/// </summary>
	public partial class WSyncCheckinDetail
	{
		/// <summary>
		/// File path.
		/// </summary>
		public string FilePath { get; set; }

		/// <summary>
		/// Displayed text.
		/// </summary>
		public string Text { get; set; }

		/// <summary>
		/// The main IWL.
		/// </summary>
		public string IWLBase { get; set; }

		/// <summary>
		/// Tooltip text.
		/// </summary>
		public string Tooltip { get; set; }

		/// <summary>
		/// Whether is disabled or not.
		/// </summary>
		public bool Disabled { get; set; }
	}

	/// <summary>
	/// Detail of synchronous checkin upload became outdated result.
	/// </summary>
	public class WSyncCheckinUploadDetail : WSyncCheckinDetail
	{
		/// <summary>
		/// The IWL if meet out-dated checkin issue.
		/// </summary>
		public string OpenIWL { get; set; }

		/// <summary>
		/// The IWL to checkin.
		/// </summary>
		public string CheckinIWL { get; set; }

		/// <summary>
		/// The IWL to unlock.
		/// </summary>
		public string UnlockIWL { get; set; }
	}

	/// <summary>
	/// Detail of synchronous checkin checkout overdue result.
	/// </summary>
	public partial class WSyncCheckinCheckoutOverdueDetail : WSyncCheckinDetail
	{
		/// <summary>
		/// Checkedout duration.
		/// </summary>
		public double CheckedoutDuration { get; set; }
	}
}
