/*
 * Listens on a named IPC pipe for status report messages and turns each one into a notification
 * argument object handed to InvokeDisplayMessage. The constructor creates the server and
 * subscribes to it, and Start and Stop switch listening on and off. Server_ReceivedMessage picks a
 * private OnReceivedMessage overload by the message's runtime type. Each overload copies the sent
 * time, an ID from IdFromMessage and the payload into the matching WServiceEventArgs subclass.
 * Dispose disposes the server once and then defers to the base class.
 */
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace daldaTia.iwAgent
{
	/// <summary>
	/// Status report service manager.
	/// </summary>
	public class WStatusReportServiceManager : WServiceManager
	{
		/// <summary>
		/// Whether is disposed or not.
		/// </summary>
		private bool disposedValue;

		/// <summary>
		/// IPC server receiving status report messages.
		/// </summary>
		private WIPCServer Server { get; set; }

		#region Constructors.

		/// <summary>
		/// Constructor.
		/// </summary>
		public WStatusReportServiceManager()
		{
			Name = "status report service manager";
			// The server is created here and subscribed to before Start can run, so Start, Stop
			// and Dispose may use it without a null check.
			Server = new WIPCServer("daldaTia Work status report service pipe");
			Server.ReceivedMessage += new WIPCServer.DelegateMessage(Server_ReceivedMessage);
		}

		#endregion Constructors.

		#region Dispose.
		/// <summary>
		/// Interface of the dispose mode.
		/// </summary>
		/// <param name="disposing">Dispose or not.</param>
		protected override void Dispose(bool disposing)
		{
			// The flag makes repeated Dispose calls dispose the server only once, while the base
			// Dispose still runs on every call.
			if (!disposedValue)
			{
				if (disposing)
				{
					// managed resources
					Server.Dispose();
				}

				disposedValue = true;
			}
			base.Dispose(disposing);
		}
		
		#endregion Dispose.

		#region Inner services.

		/// <summary>
		/// Received message event on listening information.
		/// </summary>
		/// <param name="message">The right object is the received message.</param>
		protected void Server_ReceivedMessage(WIPCMessageBase message)
		{
			// A null message throws instead of being logged, unlike an unknown type.
			if (null == message)
			{
				throw new ArgumentNullException("message");
			}
			//
			if (message is WIPCActivityBegin)
			{
				// Each branch casts to the concrete type so that the compiler binds the call to
				// the matching private overload rather than this method.
				OnReceivedMessage(message as WIPCActivityBegin);
			}
			else if (message is WIPCActivityCounting)
			{
				OnReceivedMessage(message as WIPCActivityCounting);
			}
			else if (message is WIPCActivityEnd)
			{
				OnReceivedMessage(message as WIPCActivityEnd);
			}
			else if (message is WIPCActivityError)
			{
				OnReceivedMessage(message as WIPCActivityError);
			}
			else if (message is WIPCPromptRequest)
			{
				OnReceivedMessage(message as WIPCPromptRequest);
			}
			else if (message is WIPCRestartRequest)
			{
				OnReceivedMessage(message as WIPCRestartRequest);
			}
			else
			{
				// Unsupported types are only logged and dropped, so the handler does not throw for
				// them.
				Log.Error($"received un-supported message: {message.TypeFullName}");
			}
		}

		/// <summary>
		/// Handle activity begin event.
		/// </summary>
		/// <param name="message">Message instance.</param>
		private void OnReceivedMessage(WIPCActivityBegin message)
		{
			// Begin messages become request notifications; later counting and end or error
			// messages for the activity are matched to them through MessageId.
			InvokeDisplayMessage(new WServiceRequestEventArgs
			{
				Timestamp = message.SentTime,
				MessageId = WServiceEventArgs.IdFromMessage(message),
				Message = message.Description,
				ActivityType = message.ActivityType
			});
		}

		/// <summary>
		/// Handle activity counting event.
		/// </summary>
		/// <param name="message">Message instance.</param>
		private void OnReceivedMessage(WIPCActivityCounting message)
		{
			InvokeDisplayMessage(new WServiceCountingEventArgs
			{
				Timestamp = message.SentTime,
				MessageId = WServiceEventArgs.IdFromMessage(message),
				CurrentCount = message.CurrentCount,
				TotalCount = message.TotalCount
			});
		}

		/// <summary>
		/// Handle activity end event.
		/// </summary>
		/// <param name="message">Message instance.</param>
		private void OnReceivedMessage(WIPCActivityEnd message)
		{
			// An end message always maps to the Success color code, while an error maps to
			// Failure.
			var resultMessage = new WServiceResultEventArgs
			{
				Timestamp = message.SentTime,
				MessageId = WServiceEventArgs.IdFromMessage(message),
				ActivityType = message.ActivityType,
				Message = message.ResultDescription,
				ColorCode = WServiceResultColorCode.Success
			};
			// When the message has no details, Details stays null rather than becoming an empty
			// array.
			if (null != message.ResultDetails)
			{
				var details = new List<WServiceResultDetail>();
				foreach (var iwDetail in message.ResultDetails)
				{
					var detail = new WServiceResultDetail
					{
						Url = iwDetail.ItemLink,
						AltText = iwDetail.ItemDescription
					};
					// The tooltip is the item description, then "#DocNum | " with the version
					// label and number if the document lookup finds the item, then the additional
					// info on its own line. For example, description "Report", document 12 version
					// 3 and info "x" give three lines; with no document found it is "Report" and
					// then "x".
					var builder = new StringBuilder();
					builder.AppendLine(iwDetail.ItemDescription);
					var doc = Com.daldaTia.iwCommandUtilities.WDocumentManager.GetPartialDocumentInfoFromID(iwDetail.ItemId);
					if (null != doc)
					{
						builder.AppendFormat("#{0} | {1}{2}", doc.DocNum, daldaTia.Common.Properties.LocalizableResources.IDS_VERSION, doc.VersionNumber);
					}
					if (!string.IsNullOrEmpty(iwDetail.ItemAdditionalInfo))
					{
						if (null != doc)
						{
							builder.AppendLine();
						}
						builder.Append(iwDetail.ItemAdditionalInfo);
					}
					// tooltip may contain hyperlink text which needs to get by control at displaying
					detail.Tooltip = builder.ToString().TrimStart('\r', '\n');
					details.Add(detail);
					
				}
				resultMessage.Details = details.ToArray();
			}
			InvokeDisplayMessage(resultMessage);
		}

		/// <summary>
		/// Handle activity error event.
		/// </summary>
		/// <param name="message">Message instance.</param>
		private void OnReceivedMessage(WIPCActivityError message)
		{
			// The Failure color code is what makes WNotificationManager report this result as a
			// failure.
			var resultMessage = new WServiceResultEventArgs
			{
				Timestamp = message.SentTime,
				MessageId = WServiceEventArgs.IdFromMessage(message),
				ActivityType = message.ActivityType,
				Message = message.ErrorDescription,
				ColorCode = WServiceResultColorCode.Failure
			};
			if (null != message.ErrorDetails)
			{
				var details = new List<WServiceResultDetail>();
				foreach (var iwDetail in message.ErrorDetails)
				{
					var detail = new WServiceResultDetail
					{
						Url = iwDetail.ItemLink,
						AltText = iwDetail.ItemDescription
					};
					var builder = new StringBuilder();
					builder.AppendLine(iwDetail.ItemDescription);
					var doc = Com.daldaTia.iwCommandUtilities.WDocumentManager.GetPartialDocumentInfoFromID(iwDetail.ItemId);
					if (null != doc)
					{
						builder.AppendFormat("#{0} | {1}{2}", doc.DocNum, daldaTia.Common.Properties.LocalizableResources.IDS_VERSION, doc.VersionNumber);
					}
					if (!string.IsNullOrEmpty(iwDetail.ItemAdditionalInfo))
					{
						if (null != doc)
						{
							builder.AppendLine();
						}
						builder.Append(iwDetail.ItemAdditionalInfo);
					}
					// The error text is set off by a blank line and a "* " prefix, after any
					// document and additional info lines.
					if (!string.IsNullOrEmpty(iwDetail.ErrorDescription))
					{
						builder.AppendLine();
						builder.AppendLine();
						builder.Append("* ");
						builder.Append(iwDetail.ErrorDescription);
					}
					detail.Tooltip = builder.ToString().TrimStart('\r', '\n');
					details.Add(detail);
				}
				resultMessage.Details = details.ToArray();
			}
			InvokeDisplayMessage(resultMessage);
		}

		/// <summary>
		/// Handle prompt request event.
		/// </summary>
		/// <param name="message">Message instance.</param>
		private void OnReceivedMessage(WIPCPromptRequest message)
		{
			// Prompt requests become message box notifications carrying the link used on OK and
			// the buttons to show.
			InvokeDisplayMessage(new WMessageBoxEventArgs
			{
				Timestamp = message.SentTime,
				MessageId = WServiceEventArgs.IdFromMessage(message),
				Message = message.MessageText,
				ActivityType = message.ActivityType,
				IWLOnOK = message.IWLOnOK,
				Buttons = message.Buttons
			});
		}


		/// <summary>
		/// Handle restart request event.
		/// </summary>
		/// <param name="message">Message instance.</param>
		private void OnReceivedMessage(WIPCRestartRequest message)
		{
			// Restart requests carry no text; the notification manager handles them by restarting
			// the view.
			InvokeDisplayMessage(new WRestartEventArgs
			{
				Timestamp = message.SentTime,
				MessageId = WServiceEventArgs.IdFromMessage(message),
				ActivityType = message.ActivityType
			});
		}
		#endregion Inner services.

		#region Service process.

		/// <summary>
		/// Start the service process.
		/// </summary>
		/// <returns>Whether is success or not.</returns>
		public override bool Start()
		{
			Log.TraceEnter();
			// Calling Start while already running returns true without starting the server again;
			// if Server.Start fails, Running stays false and false is returned.
			if (!Running)
			{
				if (Server.Start())
				{
					Running = true;
				}
			}
			Log.TraceExit(Running.ToString());
			return Running;
		}

		/// <summary>
		/// Stop the service process.
		/// </summary>
		/// <returns>Whether is success or not.</returns>
		public override bool Stop()
		{
			Log.TraceEnter();
			if (Running)
			{
				// Running is cleared only when Server.Stop reports success. The method returns
				// true when the service is stopped, including when it was never running.
				Running = !Server.Stop();
			}
			Log.TraceExit((!Running).ToString());
			return !Running;
		}
		#endregion Service process.
	}
}
