using daldaTia.Common.Properties;
using daldaTia.Utilities;
using dalveMex;
using System;
using System.Collections;
using System.Collections.Generic;

namespace seldeRel
{

	/// <summary>
	/// This class contains methods to perform Mark As Queued DocPane call.
	/// </summary>
	public class MarkAsQueuedHandler
	{
		#region Public Properties

		/// <summary>
		/// Indicates whether the user has cancelled Mark As Queued operation or not.
		/// </summary>	
		public bool UserCancelled { get; private set; }

		/// <summary>
		/// Entry IDs queued by this handler instance, used to avoid marking the same message twice.
		/// </summary>
		readonly protected List<string> lstMarkedAsQueued = new List<string>();
		readonly protected List<dalveMex.ItemFilingInfo> m_listItemsMarked = new List<dalveMex.ItemFilingInfo>();
		#endregion

		#region Constructor

		public MarkAsQueuedHandler() { }

		/// <summary>
		/// Returns a copy, so callers cannot change the handler's internal list.
		/// </summary>
		public List<dalveMex.ItemFilingInfo> MarkedItemsList => new List<dalveMex.ItemFilingInfo>(m_listItemsMarked);
		#endregion

		#region Public Static Methods

		/// <summary>
		/// This method determines whether Mark As Queued should be performed or not.
		/// </summary>
		/// <param name="IsExchangeOnlineMode"></param>
		/// <returns></returns>
		public static bool ShouldMarkAsQueuedBeforeFiling(bool IsExchangeOnlineMode)
		{
			// A setting of 0 always queues, and 1 queues only when not in Exchange Online mode.
			// Any other value never queues.
			return ConfigFileReader.MarkAsQueuedBeforeFiling == 0 ||
				(ConfigFileReader.MarkAsQueuedBeforeFiling == 1 && !IsExchangeOnlineMode);
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// This method marks a message as Queued.
		/// </summary>
		/// <param name="oMessage"></param>
		/// <param name="listLocInfo"></param>
		/// <returns></returns>
		public bool MarkMessageAsQueued(Interop.MIVONOR.MAPIExMessage oMessage, List<dalveMex.LocationInfo> listLocInfo)
		{
			bool isSuccessFullyMarked = false;

			try
			{
				// Messages already carrying the Queued class are skipped, even if another handler
				// queued them.
				if (oMessage != null && !lstMarkedAsQueued.Contains(oMessage.EntryId) && oMessage.MessageClass != "IPM.Note.WorkSite.Ems.Queued")
				{
					var message = MapiMessageWrapper.GetInstance(oMessage);
					isSuccessFullyMarked = message.MarkAsQueued(listLocInfo);
					if (isSuccessFullyMarked)
						lstMarkedAsQueued.Add(message.EntryID);
				}
			}
			catch { }
			return isSuccessFullyMarked;
		}

		/// <summary>
		/// This method marks an ArrayList (list) of Items as Queued.
		/// </summary>
		/// <param name="parentWnd"></param>
		/// <param name="oMXSession"></param>
		/// <param name="arEntryIDs"></param>
		/// <param name="listLocInfo"></param>
		/// <returns></returns>
		public bool MarkMessagesAsQueued(IntPtr parentWnd, Interop.MIVONOR.IMAPIExSession oMXSession, ArrayList arEntryIDs, List<dalveMex.LocationInfo> listLocInfo)
		{
			var isSuccess = true;
			try
			{
				using (var progressWindow = ProgressDialog.GetInstance().Show(parentWnd, LocalizableResources.txtFilingProgressQueuing, dalveMex.FilingProgress_Images.STATUS_Queuing))
				{
					using (var messageRetriever = MapiMessageRetriever.GetInstance(oMXSession))
					{
						// Counts only items that were not already marked, so the progress total
						// can exceed the final count when items are skipped.
						int progressCount = 1;
						int totalItemsToMarkAsQueued = arEntryIDs.Count;
						foreach (dalveMex.ItemFilingInfo itemInfo in arEntryIDs)
						{
							if (!lstMarkedAsQueued.Contains(itemInfo.m_strEntryid))
							{
								MapiMessageWrapper wrapper = null;
								try
								{ 
									wrapper = messageRetriever.OpenMessage(itemInfo.m_strEntryid, itemInfo.m_strStoreId);
									if (wrapper != null)
									{
										// The status is saved before marking so RevertMessageIcon
										// can restore it later if the operation is cancelled.
										itemInfo.OriginalFilingStatus = wrapper.GetFilingStatus();
										if (wrapper.MarkAsQueued(listLocInfo))
										{
											m_listItemsMarked.Add(itemInfo);
											lstMarkedAsQueued.Add(itemInfo.m_strEntryid);
										}
									}
								}
								catch (System.Exception ex)
								{
									// Something caused the Internal MAPIE code to throw an Exception
									// this most commonly is seen when the MAPI Read receipt has
									// the attachment removed and thus cannot update the Attachments collection for
									// MarkAsQueued call. This is ok to continue and ignore (since this is NOT  
									// an expected part of the Queued process.
									// 0x80070005 - processing cannot continue
									if (ex.HResult == unchecked((int)0x80070005))
									{
										isSuccess = false;
										break; // There is no need to continue processing
									}
								}
								finally
								{
									wrapper?.SafeDetach();
								}

								progressWindow.UpdateProgressDialog(progressCount, totalItemsToMarkAsQueued);
								// Closing the dialog counts as a cancel; items already marked stay
								// in m_listItemsMarked so they can be reverted.
								if (progressWindow.IsClosed)
								{
									Log.Info("Cancelled, restore message class... : ");
									isSuccess = false;
									break;
								}
								progressCount++;
							}
						}
					}
				}
			}

			catch { }

			return isSuccess;
		}
		#endregion
	}
}
