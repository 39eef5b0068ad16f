using daldaTia.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace daldaTia.iwAgent
{
	/// <summary>
	/// Interface of notification manager.
	/// </summary>
	public class WNotificationManager : IWNotificationManager
	{
		/// <summary>
		/// Create notification manager instance.
		/// </summary>
		public static Func<IWViewManager, IWNotificationManager> CreateInstance { get; set; } = (v) => new WNotificationManager(v);

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="v">View manager object.</param>
		public WNotificationManager(IWViewManager v)
		{
			// The view is used on every display path, so a null view is rejected up front.
			if (null == v)
			{
				throw new ArgumentNullException("v", "null IViewAgentForm object");
			}

			View = v;
				
			//
			RequestBlockManager = RequestViewManager.CreateInstance();
			ResultBlockManager = ResultViewManager.CreateInstance();
			SyncCheckinBlockManager = SyncCheckinViewManager.CreateInstance();
			MessageBoxBlockManager = MessageBoxViewManager.CreateInstance();
			//
			NotificationCount = 0;
			LastThresholdCheckTime = DateTime.MinValue;
			//
			MessageBoxBlockManager.RemoveNotification += MessageBoxBlockManager_RemoveNotification;
		}

		/// <summary>
		/// Closing a prompt removes its control from the view, so it disappears from the
		/// all-notifications view as well.
		/// </summary>
		private void MessageBoxBlockManager_RemoveNotification(object sender, RemoveNotificationEventArgs e)
		{
			View.RemoveNotifications(new object[] { e.NotificationControl });
		}

		#region Properties.

		/// <summary>
		/// Check interval of notification storage threshold：4 hours.
		/// </summary>
		private const int THRESHOLD_CHECK_INTERVAL = 4;

		/// <summary>
		/// Request message manager.
		/// </summary>
		protected IRequestViewManager RequestBlockManager { get; set; }

		/// <summary>
		/// Result message manager.
		/// </summary>
		protected IResultViewManager ResultBlockManager { get; set; }

		/// <summary>
		/// Synchronous checkin message manager.
		/// </summary>
		protected ISyncCheckinViewManager SyncCheckinBlockManager { get; set; }

		/// <summary>
		/// Messagebox/prompt message manager.
		/// </summary>
		protected IMessageBoxViewManager MessageBoxBlockManager { get; set; }

		/// <summary>
		/// View object, see IWViewManager.
		/// </summary>
		protected IWViewManager View { get; set; }

		/// <summary>
		/// Notification count currently.
		/// </summary>
		protected int NotificationCount { get; set; }

		/// <summary>
		/// When to perform threshold check last last.
		/// </summary>
		protected DateTime LastThresholdCheckTime { get; set; }

		#endregion Properties. 

		#region Functions.

		/// <summary>
		/// Clear all notification views.
		/// </summary>
		private void ClearNotifications()
		{
			RequestBlockManager.Clear();
			ResultBlockManager.Clear();
			SyncCheckinBlockManager.Clear();
			MessageBoxBlockManager.Clear();
			//
			NotificationCount = 0;
			// The block managers are cleared before the view so that none of them keeps a control
			// the view has already dropped.
			View.ClearNotifications();
		}

		/// <summary>
		/// Clear all message views.
		/// </summary>
		public void ClearAllNotifications()
		{
			ClearNotifications();
		}

		#endregion Functions.

		#region Display.
		/// <summary>
		/// Display a request.
		/// </summary>
		/// <param name="e">Request event arguments.</param>
		public void DisplayMessage(WServiceEventArgs e, out bool isFailure)
		{
			var shouldMakeMessageVisible = true;
			var lastNotificationCount = NotificationCount;

			isFailure = false;
			if (e is WServiceRequestEventArgs)
			{
				NotificationCount++;
				View.DisplayRequest(RequestBlockManager.Add(e as WServiceRequestEventArgs));
			}
			else if (e is WServiceCountingEventArgs)
			{
				// Progress updates an existing request control in place and adds no notification,
				// so the count stays unchanged.
				RequestBlockManager.Update(e as WServiceCountingEventArgs);
			}
			else if (e is WServiceResultEventArgs)
			{
				NotificationCount++;
				var result = e as WServiceResultEventArgs;
				if (result.ColorCode == WServiceResultColorCode.Failure)
				{
					isFailure = true;
				}
				View.DisplayResult(ResultBlockManager.Add(result));
				//
				var messagesRemoved = RequestBlockManager.RemoveMessages(new WServiceEventArgs[] { e });
				if (null != messagesRemoved
					&& messagesRemoved.Any())
				{
					NotificationCount -= messagesRemoved.Length;
					View.RemoveNotifications(messagesRemoved);
				}
			}
			else if (e is WSyncCheckinEventArgs)
			{
				var syncCheckin = e as WSyncCheckinEventArgs;
				IViewUserControlSyncCheckin[] controlsRemoved;
				IViewUserControlSyncCheckin[] controlsAdded = SyncCheckinBlockManager.Update(syncCheckin, out controlsRemoved);
				shouldMakeMessageVisible = false;
				//
				if (null != controlsAdded
					&& controlsAdded.Any())
				{
					NotificationCount += controlsAdded.Length;
					shouldMakeMessageVisible = true;
					// New sync-checkin controls are shown as failures, like prompts below.
					isFailure = true;
					foreach (var control in controlsAdded)
					{
						View.DisplaySyncCheckin(control);
					}
				}
				if (null != controlsRemoved
					&& controlsRemoved.Any())
				{
					NotificationCount -= controlsRemoved.Length;
					View.RemoveNotifications(controlsRemoved);
				}
			}
			else if (e is WMessageBoxEventArgs)
			{
				NotificationCount++;
				isFailure = true;
				View.DisplayMessageBox(MessageBoxBlockManager.Add(e as WMessageBoxEventArgs));
			}
			else if (e is WRestartEventArgs)
			{
				// A restart request changes no notification and goes straight on to the visibility
				// step.
				View.Restart(false);
			}
			else
			{
				// Any other argument type is rejected before the count or the view is touched.
				throw new ArgumentOutOfRangeException("e", "not supported WServiceEventArgs type");
			}
			
			// return if no new notification is added
			if (!shouldMakeMessageVisible)
			{
				// hide if all notifications are closed by clicking notification close button
				if (lastNotificationCount > 0
					&& NotificationCount == 0)
				{
					View.Hide();
				}
				return;
			}

			RemoveMessagesIfReachThreshold();
			
			// display if there is new notification added
			View.MakeMessageVisible(isFailure);
		}

		#endregion Display.

		#region Notification removing.

		/// <summary>
		/// Remove messages when threshold (notification number and age) is met.
		/// </summary>
		protected virtual void RemoveMessagesIfReachThreshold()
		{
			// skip threshold check
			if ((DateTime.Now - LastThresholdCheckTime).TotalHours < THRESHOLD_CHECK_INTERVAL)
			{
				return;
			}
			LastThresholdCheckTime = DateTime.Now;
			//
			RemoveNotificationsIfReachThreshold();
		}

		/// <summary>
		/// Remove notifications in request and result blocks if necessary.
		/// 1) limit notifications in all notifications view to WAgentOptions.Instance.NotificationCountThreshold.
		/// 2) remove notifications earlier than WAgentOptions.Instance.NotificationAgeThreshold.
		/// </summary>
		protected virtual void RemoveNotificationsIfReachThreshold()
		{
			// get all message id's from request and result blocks
			var messages = new List<WServiceEventArgs>();
			var requestMessages = RequestBlockManager.Messages;
			if (null != requestMessages)
			{
				messages.AddRange(requestMessages);
			}
			var resultMessages = ResultBlockManager.Messages;
			if (null != resultMessages)
			{
				messages.AddRange(resultMessages);
			}
			// exit if there is no message
			if (!messages.Any())
			{
				return;
			}
			// sort messages from new to old
			messages.Sort(new DescMessageComparer());
			
			// add notifications if reach count threshold
			var messagesToRemove = new List<WServiceEventArgs>();
			if (messages.Count > WAgentOptions.Instance.NotificationCountThreshold)
			{
				Log.Debug($"exceeded notification count threshold: {messages.Count} [{WAgentOptions.Instance.NotificationCountThreshold}]");
				// After the descending sort, indexes from the threshold onward are the oldest;
				// with 12 messages and a threshold of 10, indexes 10 and 11 are removed.
				for (var i = WAgentOptions.Instance.NotificationCountThreshold; i < messages.Count; i++)
				{
					messagesToRemove.Add(messages[i]);
				}
			}

			// add notifications if reach age threshold
			var agedTime = DateTime.Now.AddDays(-WAgentOptions.Instance.NotificationAgeThreshold);
			// Only the newest min(count, threshold) messages are scanned, since any beyond the
			// count threshold are already queued for removal; with 3 messages and a threshold of
			// 50 the scan starts at index 2.
			var maxRecentIndex = Math.Min(messages.Count, WAgentOptions.Instance.NotificationCountThreshold) - 1;
			// Messages run newest to oldest, so walking back from the oldest kept message stops at
			// the first one newer than the age limit; every message before it is newer as well.
			for (var i = maxRecentIndex; i >= 0; i--)
			{
				if (messages[i].Timestamp > agedTime)
				{
					break;
				}
				Log.Debug($"exceeded notification age threshold: {messages[i].MessageId}, {messages[i].Timestamp} [{agedTime}]");
				messagesToRemove.Add(messages[i]);
			}

			// exit if there is no message to remove
			if (!messagesToRemove.Any())
			{
				return;
			}
			// add controls to remove
			var controlsToRemove = new List<Object>();
			var requestControls = RequestBlockManager.RemoveMessages(messagesToRemove.ToArray());
			if (null != requestControls)
			{
				controlsToRemove.AddRange(requestControls);
			}
			var resultControls = ResultBlockManager.RemoveMessages(messagesToRemove.ToArray(), out int failureControlCount);
			if (null != resultControls)
			{
				controlsToRemove.AddRange(resultControls);
			}
			Log.Debug($"remove {controlsToRemove.Count} notifications from all-notifcations view, including {failureControlCount} attentions");
			// remove notifications from view
			NotificationCount = NotificationCount - controlsToRemove.Count + failureControlCount;
			View.RemoveNotifications(controlsToRemove.ToArray());
		}

		/// <summary>
		/// Comparer to sort message from new to old.
		/// </summary>
		public class DescMessageComparer : IComparer<WServiceEventArgs>
		{
			/// <summary>
			/// Compare messages.
			/// </summary>
			/// <param name="x">Left message.</param>
			/// <param name="y">Right message.</param>
			/// <returns>
			/// 0 x == y 
			/// -1 x &gt; y
			///  1 x &lt; y
			/// </returns>
			public int Compare(WServiceEventArgs x, WServiceEventArgs y)
			{
				// The arguments are swapped against the default order, so a later timestamp sorts
				// first.
				return Comparer<DateTime>.Default.Compare(y.Timestamp, x.Timestamp);
			}
		}
		#endregion Notification removing.
	}
}
