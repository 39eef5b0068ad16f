using daldaTia.iwObjects;
using daldaTia.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;

namespace seldeRel
{
	/// <summary>
	/// This class contains abstract static methods to perform a MarkMessageAsError DocPane call.
	/// </summary>
	public static class MarkAsErrorHandler
	{
		#region Static Methods

		/// <summary>
		/// This method marks an MAPIExMessage with the EntryId as error
		/// </summary>
		/// <param name="mxMessage"></param>
		/// <param name="listLocInfo"></param>
		/// <returns></returns>
		public static bool MarkMessageAsError(Interop.MIVONOR.MAPIExMessage mxMessage, List<dalveMex.LocationInfo> listLocInfo)
		{
			// The result reports only whether a wrapper existed. It stays true even if MarkAsError
			// throws.
			var result = false;
			// GetInstance never returns null for this overload, so the check below is always true.
			var message = MapiMessageWrapper.GetInstance(mxMessage);
			if (message != null)
			{
				try
				{
					message.MarkAsError(listLocInfo);
				}
				catch { }
				result = true;
			}

			return result;
		}

		public static bool MarkMessageAsError(Interop.MIVONOR.MAPIExMessage mxMessage)
		{
			return MarkMessageAsError(mxMessage, "");
		}

		public static bool MarkMessageAsError(Interop.MIVONOR.MAPIExMessage mxMessage, string sFilingLocations)
		{
			var result = false;
			var message = MapiMessageWrapper.GetInstance(mxMessage);
			if (message != null)
			{
				try
				{
					message.MarkAsError(sFilingLocations);
				}
				catch { }
				result = true;
			}

			return result;
		}

		/// <summary>
		/// This method Marks a list of ItemFilingInfo as error. This method is called when filing of the message fails.
		/// </summary>
		/// <param name="oMXSession"></param>
		/// <param name="sStoreID"></param>
		/// <param name="arrEMails"></param>
		/// <param name="sLocations"></param>
		/// <param name="sError"></param>
		/// <returns></returns>
		public static bool MarkEMailAsError(Interop.MIVONOR.IMAPIExSession oMXSession, string sStoreID, ArrayList arrEMails, string sLocations, string sError)
		{
			Interop.MIVONOR.IMAPIExStore oMXStore = null;
			var bRetVal = false;

			try
			{
				// A null session leaves the store null, and then every GetInstance call below
				// returns null.
				oMXStore = oMXSession?.OpenStore(sStoreID);

				foreach (dalveMex.ItemFilingInfo message in arrEMails)
				{
					var wrapper = MapiMessageWrapper.GetInstance(oMXStore, message.m_strEntryid);
					if (wrapper != null)
					{
						try
						{
							// Messages already in the Error class are skipped, so their existing
							// error text is kept.
							if (wrapper.MessageClass != "IPM.Note.WorkSite.Ems.Error")
							{
								wrapper.MarkAsError(sLocations, sError);
							}
						}
						catch
						{
						}
						finally
						{
							wrapper.SafeDetach();
						}
						// Set for any message that opened, whether or not marking succeeded. It is
						// false only when no message could be opened.
						bRetVal = true;
					}
				}
			}
			catch (Exception e)
			{
				WProdCloudLog.PublishException(ExceptionType.exception_failure, e, $"{nameof(MarkAsErrorHandler)}.{nameof(MarkEMailAsError)}");
			}
			finally
			{
				// Runs on every path, including when opening the store threw.
				oMXStore?.Detach();
			}

			return bRetVal;
		}
		#endregion
	}
}
