/*
 * Read-only COM view of a filed email's profile. It carries document-style fields such as number,
 * version, class and security; email fields such as From, To, CC, subject, and sent and received
 * dates; and conversation data. Every property is get-only, so through this interface a change can
 * only go through SetAttributeByID.
 */
using System;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    [ComVisible(true), GuidAttribute("693DDD5D-532B-446A-99B7-0C683E8FDCA9")]
    public interface IWEmail:IWObject
	{
		string Author{ get; }
		Int64 ConversationCount{get; }
		string CC {get; }
		string Class {get; }
		string ConversationID {get; }
		string ConversationName {get; }
		DateTime CreateDate {get; }
		string Custom1 {get; }
		string Custom2 {get; }
		string DefaultSecurity {get; }
		string DocType {get; }
		Int64 DocNum {get; }
		DateTime EditDate {get; }
		string DocExtension {get; }
		string From { get; }
		bool HasAttachment { get; }
		bool InUse { get; }
		bool IsCheckedOut { get; }
		bool IsHiPaa { get; }
		string IWL { get; }
		string LastUser { get; }
		string Description { get; }
		string Operator { get; }
		DateTime ReceiveDate { get; }
		DateTime SentDate { get; }
		Int64 Size { get; }
		string Subject { get; }
		string To { get; }
		string Type { get; }
		Int64 VersionNumber { get; }
		IWWorkspace Workspace { get; }
		WSTypes WSType { get; }
		/// <summary>
		/// Same signatures as the pair on IWDocument, keyed by WSProfileAttributeID.
		/// </summary>
		void SetAttributeByID(WSProfileAttributeID  Attribute, System.Object pVal);
		System.Object GetAttributeValueByID(WSProfileAttributeID  Attribute);
	}
}
