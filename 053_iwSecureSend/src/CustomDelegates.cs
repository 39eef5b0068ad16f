/*
 * Declares callback signatures for sharing, expiration, attachment-menu, link and file-label
 * events, each passing the sender and, for per-item actions, a string id.
 */
using System;

namespace iwSecureSend
{
	public delegate void AllowSharingCheckedChangedEvent(object sender);
	/// <summary>
	/// The handler writes its text for the picked date into daysString, which the caller reads
	/// back.
	/// </summary>
	public delegate void NeedDaysStringEvent(object sender, DateTime dateTimePicked, ref string daysString);
	public delegate void RemoveAttachmentMenuEvent(object sender, string id);
	public delegate void CopyLinkMenuEvent(object sender, string id);
	public delegate void TryAgainLinkEvent(object sender, string id);
	public delegate void FileLabelClickedEvent(object sender, string id);
	public delegate void ExpirationDateChangedEvent(object sender);
	public delegate void ExpirationDurationIndexChangedEvent(object sender);
}
