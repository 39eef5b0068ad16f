using System.Runtime.InteropServices;

#pragma warning disable

namespace Microsoft.Office.Interop.Outlook
{
	/// <summary>
	/// Embedded interop types of Outlook's mail item and what its sender is read through; only the
	/// members this library calls are declared. The Guid and DispIds follow Outlook's type library.
	/// </summary>
	[Guid("00063034-0000-0000-C000-000000000046")]
	[TypeIdentifier]
	[ComImport]
	public interface MailItem
	{
		[DispId(26)]
		string MessageClass { [DispId(26)] get; [DispId(26)] set; }

		[DispId(61442)]
		void Save();

		[DispId(55)]
		string Subject { [DispId(55)] get; [DispId(55)] set; }

		[DispId(113)]
		string ConversationIndex { [DispId(113)] get; }

		[DispId(63508)]
		Recipients Recipients { [DispId(63508)] get; }

		[DispId(62722)]
		bool Sent { [DispId(62722)] get; }

		[DispId(64209)]
		Account SendUsingAccount { [DispId(64209)] get; [DispId(64209)] set; }

		[DispId(64141)]
		string SenderEmailType { [DispId(64141)] get; }

		[DispId(3125)]
		string SenderEmailAddress { [DispId(3125)] get; }

		[DispId(64266)]
		AddressEntry Sender { [DispId(64266)] get; [DispId(64266)] set; }
	}

	[Guid("000630C4-0000-0000-C000-000000000046")]
	[TypeIdentifier]
	[ComImport]
	public interface Account
	{
		[DispId(64090)]
		string SmtpAddress { [DispId(64090)] get; }
	}

	[Guid("000630C3-0000-0000-C000-000000000046")]
	[TypeIdentifier]
	[ComImport]
	public interface ExchangeUser
	{
		[DispId(64252)]
		string PrimarySmtpAddress { [DispId(64252)] get; }
	}

	[Guid("0006302D-0000-0000-C000-000000000046")]
	[TypeIdentifier]
	[ComImport]
	public interface PropertyAccessor
	{
		[DispId(64034)]
		object GetProperty([In, MarshalAs(UnmanagedType.BStr)] string SchemaName);
	}

	[TypeIdentifier("00062FFF-0000-0000-C000-000000000046", "Microsoft.Office.Interop.Outlook.OlAddressEntryUserType")]
	public enum OlAddressEntryUserType
	{
		olExchangeUserAddressEntry = 0,
		olExchangeDistributionListAddressEntry = 1,
		olExchangePublicFolderAddressEntry = 2,
		olExchangeAgentAddressEntry = 3,
		olExchangeOrganizationAddressEntry = 4,
		olExchangeRemoteUserAddressEntry = 5,
		olOutlookContactAddressEntry = 10,
		olOutlookDistributionListAddressEntry = 11,
		olLdapAddressEntry = 20,
		olSmtpAddressEntry = 30,
		olOtherAddressEntry = 40
	}

	[TypeIdentifier("00062FFF-0000-0000-C000-000000000046", "Microsoft.Office.Interop.Outlook.OlDefaultFolders")]
	public enum OlDefaultFolders
	{
		olFolderDeletedItems = 3,
		olFolderOutbox = 4,
		olFolderSentMail = 5,
		olFolderInbox = 6,
		olFolderCalendar = 9,
		olFolderContacts = 10,
		olFolderJournal = 11,
		olFolderNotes = 12,
		olFolderTasks = 13,
		olFolderDrafts = 16,
		olFolderConflicts = 19,
		olFolderSyncIssues = 20,
		olFolderLocalFailures = 21,
		olFolderServerFailures = 22,
		olFolderJunk = 23,
		olFolderRssFeeds = 25,
		olFolderToDo = 28,
		olFolderManagedEmail = 29,
		olFolderSuggestedContacts = 30
	}
}
