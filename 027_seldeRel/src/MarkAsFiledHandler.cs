using daldaTia.iwObjects;
using daldaTia.Utilities;
using System;
using System.Collections.Generic;

namespace seldeRel
{
	/// <summary>
	/// This class contains methods to perform Mark As Filed related activities.
	/// </summary>
	public static class MarkAsFiledHandler
	{
		#region Public Static Methods

		/// <summary>
		/// This method will perform Mark As Filed on an MAPIExMessage instance.
		/// </summary>
		/// <param name="mxMessage"></param>
		/// <param name="itemObj"></param>
		/// <param name="listLocInfo"></param>
		public static void MarkMessageAsFiled(Interop.MIVONOR.MAPIExMessage mxMessage, dalveMex.ItemFiledInfo itemObj, List<dalveMex.LocationInfo> listLocInfo)
		{
			try
			{
				if (mxMessage != null)
				{
					var wrapper = MapiMessageWrapper.GetInstance(mxMessage);
					wrapper.MarkAsFiled(itemObj, listLocInfo);
				}
			}
			catch (Exception e)
			{
				// The supplied listLocInfo may be null; in that case GetNewLocation throws, and
				// the exception is logged here.
				WProdCloudLog.PublishException(ExceptionType.exception_processing, e, "ExplorerWrapper::SetMessageClassUsingMAPI");
			}
		}
		/// <summary>
		/// New method to mark a message as Filed 
		/// </summary>
		/// <param name="mxMessage"></param>
		/// <param name="sDocId"></param>
		/// <param name="sLocationMoniker"></param>
		/// <param name="sFolderPath"></param>
		public static void MarkMessageAsFiled(Interop.MIVONOR.MAPIExMessage mxMessage, string sDocId, string sLocationMoniker, string sFolderPath)
		{
			try
			{
				// A message without a doc ID or folder path is silently not marked. Checking
				// sDocId here also keeps MarkAsFiled from throwing.
				if (mxMessage != null && !string.IsNullOrEmpty(sDocId) && !string.IsNullOrEmpty(sFolderPath))
				{
					var wrapper = MapiMessageWrapper.GetInstance(mxMessage);
					wrapper.MarkAsFiled(sDocId, sLocationMoniker, sFolderPath);
				}
			}
			catch (Exception e)
			{
				WProdCloudLog.PublishException(ExceptionType.exception_processing, e, "MarkMessageAsFiled Error: " + e.Message);
			}
		}

		public static void MarkMessageAsFiled(Interop.MIVONOR.MAPIExMessage mxMessage)
		{
			try
			{
				if (mxMessage != null)
				{
					var wrapper = MapiMessageWrapper.GetInstance(mxMessage);
					wrapper.MarkAsFiled();
				}
			}
			catch (Exception e)
			{
				WProdCloudLog.PublishException(ExceptionType.exception_failure, e, "MessageMessageAsFiled Error: " + e.Message);
			}
		}

		public static bool MarkMessageAsFiled(Interop.MIVONOR.MAPIExMessage message, dalveMex.ItemFiledInfo itemObj, string sLocationMoniker)
		{
			try
			{
				if (message != null && itemObj != null)
				{
					var wrapper = MapiMessageWrapper.GetInstance(message);
					// Returns the wrapper's result; false covers null arguments as well as logged
					// exceptions.
					return wrapper.MarkAsFiled(itemObj, sLocationMoniker);
				}
			}
			catch (Exception e)
			{
				WProdCloudLog.PublishException(ExceptionType.exception_failure, e, string.Empty);
			}
			return false;
		}
		#endregion
	}
}
