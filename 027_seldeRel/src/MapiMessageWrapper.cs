using daldaTia.iwObjects;
using daldaTia.Utilities;
using dalveMex;
using System;
using System.Collections.Generic;

namespace seldeRel
{
	/// <summary>
	/// This class wraps access to MAPIExMessage and other methods to interface with the actual message itself.
	/// </summary>
	public class MapiMessageWrapper
	{
		#region Private Data members

		/// <summary>
		/// The message this wrapper reads and writes; it is set once at construction and never
		/// replaced.
		/// </summary>
		readonly Interop.MIVONOR.MAPIExMessage m_oMessage;
		#endregion

		#region Constructor

		/// <summary>
		/// Protected so that instances come from GetInstance, while subclasses can still override
		/// the virtual members.
		/// </summary>
		protected MapiMessageWrapper(Interop.MIVONOR.MAPIExMessage message)
		{
			m_oMessage = message;
		}
		#endregion

		#region Creation Method

		/// <summary>
		/// Performs no null check, so a null message yields a wrapper whose first member access
		/// throws.
		/// </summary>
		public static MapiMessageWrapper GetInstance(Interop.MIVONOR.MAPIExMessage message)
		{
			return new MapiMessageWrapper(message);
		}

		/// <summary>
		/// This method creates an instance of MapiMessageWrapper
		/// for a given MAPIXSTORE and EntryId
		/// </summary>
		/// <param name="oMXStore"></param>
		/// <param name="sEntryID"></param>
		/// <returns>Returns null if the messgage cannot be opened / not found.</returns>
		public static MapiMessageWrapper GetInstance(Interop.MIVONOR.IMAPIExStore oMXStore, string sEntryID)
		{
			// Stays null when the entry ID is empty, the store is null, or OpenMessage throws; all
			// three cases return null below.
			Interop.MIVONOR.MAPIExMessage oMessage = null;

			try
			{
				if (!string.IsNullOrEmpty(sEntryID))
				{
					oMessage = oMXStore?.OpenMessage(sEntryID);
				}
			}
			catch (Exception e)
			{
				WProdCloudLog.PublishException(ExceptionType.exception_failure, e, $"{nameof(MapiMessageWrapper)}.{nameof(GetInstance)}");
			}

			if (oMessage == null)
			{
				return null;
			}

			return new MapiMessageWrapper(oMessage);
		}

		#endregion

		#region Private Methods

		void SetFilingOriginalClass()
		{
			// The class is captured only once, so a second Mark call cannot overwrite the
			// pre-filing class with a WorkSite class.
			if (string.IsNullOrEmpty(m_oMessage.FilingOriginalClass))
			{
				m_oMessage.FilingOriginalClass = m_oMessage.MessageClass;
			}
		}

		void SetMessageClass(string sMessageClass)
		{
			try
			{
				// Unsupported classes and S/MIME content keep their class. Any failure is
				// swallowed so the status fields are still written.
				if (EMMUtilities.IsMessageClassSupported(m_oMessage.MessageClass) &&
					!m_oMessage.IsContentTypeSMIME())
				{
					m_oMessage.MessageClass = sMessageClass;
				}
			}
			catch
			{
			}
		}

		void SetFilingOriginalIcon()
		{
			// -1000 is the value meaning no original icon has been saved yet; RevertFilingIcon
			// restores only when the value differs from it.
			if (m_oMessage.FilingOriginalIcon == -1000)
			{
				m_oMessage.FilingOriginalIcon = m_oMessage.IconIndex;
			}
		}

		void ClearIconIndex()
		{
			// Skips the write when the index is already -1, which avoids a needless property
			// change.
			if (m_oMessage.IconIndex != -1)
			{
				m_oMessage.IconIndex = -1;
			}
		}

		/// <summary>
		/// This method takes a LocationInfo list and returns a string array of the filing locations container
		/// the monikers of the locations
		/// </summary>
		/// <param name="listLocInfo"></param>
		/// <returns></returns>
		static string[] GetNewLocation(List<dalveMex.LocationInfo> listLocInfo)
		{
			// Null entries in the list become null monikers rather than being skipped, so the
			// array length always equals the list count.
			List<string> monikers = new List<string>();

			foreach (dalveMex.LocationInfo loc in listLocInfo)
			{
				monikers.Add(loc?.Moniker);
			}
			return monikers.ToArray();
		}
		#endregion

		#region Public Instance Methods

		public virtual string GetFilingStatus()
		{
			return m_oMessage.FilingStatus;
		}
		public virtual int GetFilingStatusCode()
		{
			return m_oMessage.FilingStatusCode;
		}

		/// <summary>
		/// Retrieves the current message class of the MAPIExMessage instance
		/// </summary>
		public virtual string MessageClass
		{
			get
			{
				return m_oMessage.MessageClass;
			}
		}

		/// <summary>
		/// Retrieves the EntryID of the MAPIExMessage instance
		/// </summary>
		public virtual string EntryID
		{
			get
			{
				return m_oMessage.EntryId;
			}
		}

		/// <summary>
		/// Save any changes made to the message back to the service.
		/// </summary>
		public void SaveChanges()
		{
			m_oMessage.SaveChanges();
		}

		/// <summary>
		/// Sets the properties of the message to indicate "Queued"
		/// </summary>
		/// <param name="listLocInfo">The filing locations to add to the message.</param>
		/// <returns>Returns true for success, false for failure.</returns>
		public virtual bool MarkAsQueued(List<dalveMex.LocationInfo> listLocInfo)
		{
			return MarkAsQueued(GetNewLocation(listLocInfo));
		}

		public virtual bool MarkAsQueued(string[] sArrFilingLocations)
		{
			// Any exception in the body leaves this false. Properties set before the failure are
			// not rolled back and are not saved.
			bool returnVal = false;
			try
			{
				// The original class and icon must be captured before they are overwritten,
				// because the revert methods rely on them.
				SetFilingOriginalClass();
				SetMessageClass("IPM.Note.WorkSite.Ems.Queued");

				m_oMessage.FilingStatus = dalveMex.FilingStatus.Queued();
				m_oMessage.FilingStatusCode = 1; // 1: means Queued
				m_oMessage.FilingDatabaseGUID = dalveMex.iwovEFSWrapper.DatabaseGUID;

				SetFilingOriginalIcon();
				ClearIconIndex();
				m_oMessage.AddFilingLocations(sArrFilingLocations);
				SaveChanges();
				returnVal = true;
			}
			catch { }
			return returnVal;
		}

		public virtual bool MarkAsQueued(string sFilingLocations)
		{
			return MarkAsQueued(SplitMonikers(sFilingLocations));
		}

		/// <summary>
		/// Accepts comma or semicolon separators and drops empty pieces. For example, "a;;b," gives
		/// ["a","b"], and null gives an empty array.
		/// </summary>
		private static string[] SplitMonikers(string sMonikerString)
		{
			if (string.IsNullOrEmpty(sMonikerString))
				return Array.Empty<string>();
			return sMonikerString.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
		}

		public virtual bool MarkAsFiled()
		{
			var locationsArray = m_oMessage.GetFilingLocations();
			// The locations are rejoined with commas so the overload below can split them again
			// with SplitMonikers.
			var sLoc = (locationsArray?.Length > 0) ? string.Join(",", locationsArray) : "";
			return MarkAsFiled(m_oMessage.FilingDocumentID, sLoc, m_oMessage.FilingFolder);
		}

		/// <summary>
		/// Set the DocID/Version for an item being filed.
		/// </summary>
		/// <param name="sDocId">This is the DocId + Version string returned on a successful filing.</param>
		/// <param name="sLocationMoniker">A un-URL-encoded moniker that is the result of a GetFilingLocations() call.</param>
		/// <returns></returns>
		public virtual bool MarkAsFiled(string sDocId, string sLocationMoniker, string sFolderPath)
		{
			bool returnVal = false;

			// Throws before the try, so callers get an exception here instead of a false return.
			if (string.IsNullOrEmpty(sDocId))
			{
				throw new ArgumentNullException();
			}
			try
			{
				SetFilingOriginalClass();
				SetMessageClass(m_oMessage.GetFiledMessageClassFromVerb());

				m_oMessage.FilingDate = DateTime.UtcNow;
				m_oMessage.FilingStatus = dalveMex.FilingStatus.Filed();
				m_oMessage.FilingDocumentID = sDocId;
				m_oMessage.FilingStatusCode = 2; // 2 :Filed

				m_oMessage.AddFilingLocations(SplitMonikers(sLocationMoniker));
				m_oMessage.SetFolderPath(sFolderPath);

				// These calls as we've seen in the past tend to fail in Exchange mode. (Wrapped in a try/catch)
				SetFilingOriginalIcon();    // MAPIEx_CRASH!!
				ClearIconIndex(); //MAPIEx_CRASH!!

				SaveChanges();
				returnVal = true;
			}
			catch { }
			return returnVal;
		}

		/// <summary>
		/// Sets the properties of the message to indicate "Filed"
		/// </summary>
		/// <param name="itemObj"></param>
		/// <param name="listLocInfo"></param>
		/// <returns></returns>
		public virtual bool MarkAsFiled(dalveMex.ItemFiledInfo itemObj, List<dalveMex.LocationInfo> listLocInfo)
		{
			bool returnVal = false;

			try
			{
				SetFilingOriginalClass();
				SetMessageClass(itemObj.m_messageclass);

				m_oMessage.FilingDate = DateTime.UtcNow;
				m_oMessage.FilingStatus = dalveMex.FilingStatus.Filed();
				m_oMessage.FilingDocumentID = itemObj.m_docid;
				m_oMessage.FilingStatusCode = itemObj.m_filingStatusCode; //  Filed

				SetFilingOriginalIcon();
				if (listLocInfo != null)
					m_oMessage.AddFilingLocations(GetNewLocation(listLocInfo));

				// The folder path of the first location wins; itemObj.m_filingfolder is used only
				// when the list is null, empty, or starts with null.
				var FilingFolder = listLocInfo != null && listLocInfo.Count > 0 && listLocInfo[0] != null ? listLocInfo[0].FolderPath : itemObj.m_filingfolder;
				m_oMessage.SetFolderPath(FilingFolder);
				ClearIconIndex();

				SaveChanges();
				returnVal = true;
			}
			catch { }
			return returnVal;
		}

		/// <summary>
		/// Sets the properties of the message to indicate "Filed"
		/// </summary>
		/// <param name="itemInfo"></param>
		/// <param name="sLocationMoniker"></param>
		/// <returns></returns>
		public virtual bool MarkAsFiled(dalveMex.ItemFiledInfo itemInfo, string sLocationMoniker)
		{
			Log.TraceEnter();
			bool returnVal;
			try
			{
				SetFilingOriginalClass();
				// In this overload the icon is captured before the class change, while the other
				// Mark methods capture it after.
				SetFilingOriginalIcon();
				SetMessageClass(m_oMessage.GetFiledMessageClassFromVerb());

				m_oMessage.FilingDate = itemInfo.m_filingDate;
				m_oMessage.FilingStatus = dalveMex.FilingStatus.Filed();
				m_oMessage.FilingStatusCode = 2; //  Filed
				m_oMessage.FilingDocumentID = itemInfo.m_docid;

				if (!string.IsNullOrEmpty(sLocationMoniker))
					m_oMessage.AddFilingLocations(new string[] { sLocationMoniker });

				m_oMessage.SetFolderPath(itemInfo.m_filingfolder);

				ClearIconIndex();

				// This is a FUNCTION NOT METHOD!! Do not confuse with SaveChanges() method
				// Save changes persists changes across network. 
				m_oMessage.SaveChanges();
				returnVal = true;
				Log.Info(string.Format("Marked as Filed: {0}", m_oMessage.Subject));
			}
			catch (Exception e)
			{
				Log.Fatal(e.ToString());
				returnVal = false;
			}
			Log.TraceExit();
			return returnVal;
		}

		/// <summary>
		/// Sets the properties of the message to indicate "Error"
		/// </summary>
		/// <param name="listLocInfo"></param>
		public virtual void MarkAsError(List<dalveMex.LocationInfo> listLocInfo)
		{
			MarkAsError(GetNewLocation(listLocInfo), "");
		}

		/// <summary>
		/// Sets the properties of the message to indicate "Error"
		/// </summary>
		/// <param name="sArrFilingLocations"></param>
		/// <param name="sErrorMessage">If null or empty, a default message will be provided.</param>
		public virtual void MarkAsError(string[] sArrFilingLocations, string sErrorMessage)
		{
			try
			{
				Log.Info(string.Format("seldeRel::MarkAsError: Marked as Error {0}: EntryID: {1}", m_oMessage.Subject, m_oMessage.EntryId));
				SetFilingOriginalClass();
				SetMessageClass("IPM.Note.WorkSite.Ems.Error");
				// A caller-supplied message is stored in place of the standard Error status text.
				m_oMessage.FilingStatus = (string.IsNullOrEmpty(sErrorMessage) ? dalveMex.FilingStatus.Error() : sErrorMessage);
				m_oMessage.FilingStatusCode = -1; //  Error
				SetFilingOriginalIcon();
				m_oMessage.AddFilingLocations(sArrFilingLocations);
				ClearIconIndex();

				SaveChanges();
			}
			catch (Exception e)
			{
				WProdCloudLog.PublishException(ExceptionType.exception_failure, e, e.Message);
			}
		}

		public virtual void MarkAsError(string sFilingLocation, string sErrorMessage)
		{
			MarkAsError(SplitMonikers(sFilingLocation), sErrorMessage);
		}

		public virtual void MarkAsError(string sFilingLocation)
		{
			MarkAsError(SplitMonikers(sFilingLocation), "");
		}

		void RevertMessageClass()
		{
			// Revert the end message class
			if (EMMUtilities.IsMessageClassSupported(m_oMessage.MessageClass))
			{
				// S/MIME messages are restored to a fixed S/MIME class chosen by signature, not to
				// the stored original class.
				if (m_oMessage.IsOriginallySMIME() || m_oMessage.IsContentTypeSMIME())
				{
					m_oMessage.MessageClass = m_oMessage.IsSigned() ? "IPM.Note.SMIME.MultipartSigned" : "IPM.Note.SMIME";
				}
				else
				{
					var originalMsgClass = m_oMessage.FilingOriginalClass;

					if (!string.IsNullOrEmpty(originalMsgClass) && m_oMessage.MessageClass != originalMsgClass)
						m_oMessage.MessageClass = originalMsgClass;
				}
			}
		}

		void RevertFilingIcon()
		{
			// Revert the icon
			int originalIcon = m_oMessage.FilingOriginalIcon;
			// No icon is restored unless an original was saved by a Mark call.
			if (originalIcon != -1000)
				m_oMessage.IconIndex = originalIcon;
		}

		void RevertFilingStatus(string sOriginalFilingStatus)
		{
			//Revert the filing status
			m_oMessage.FilingStatus = string.IsNullOrEmpty(sOriginalFilingStatus) ? dalveMex.FilingStatus.NotFiled() : sOriginalFilingStatus;
		}

		public virtual void RevertMessageIcon(string sOriginalFilingStatus)
		{
			try
			{
				RevertMessageClass();
				RevertFilingIcon();
				RevertFilingStatus(sOriginalFilingStatus);

				SaveChanges();
			}
			catch { }
		}

		public virtual void SafeDetach()
		{
			try
			{
				m_oMessage.Detach();
			}
			catch
			{ }
		}
		#endregion
	}
}
