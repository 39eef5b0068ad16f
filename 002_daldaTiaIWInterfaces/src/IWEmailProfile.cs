using System;
using System.Runtime.InteropServices;


namespace daldaTia.IWInterfaces
{
#pragma warning disable CS0618 // Type or member is obsolete

	/// <summary>
	/// Interface for the email profile 
	/// This email profile is returned by the email filing workflow client API (no UI)
	/// </summary>
    [ComVisible(true), GuidAttribute("2202201F-4B22-4348-9939-F8F7254A2592")]
    public interface IWEmailProfile:IWDocument, IWObject
	{
		/// <summary>
		/// Gets the message id of the email profile 
		/// </summary>
		System.String MsgId {get;}

		/// <summary>
		/// Gets the message subject 
		/// </summary>
		System.String Subject{get;}

		/// <summary>
		/// Gets the sent date of the message 
		/// </summary>
		System.DateTime SentDate{get;}

		/// <summary>
		/// Gets the received date of the message 
		/// </summary>
		System.DateTime ReceivedDate{get;}

		/// <summary>
		/// Gets the From email addresses of the email 
		/// This array contains 1 element
		/// </summary>
		daldaTia.IWInterfaces.IWEmailAddress[] From{get;}

		/// <summary>
		/// Gets the To email addresses of the email 
		/// This array contains ALL the TO email addresses of the email
		/// </summary>
		daldaTia.IWInterfaces.IWEmailAddress[] To{get;}

		/// <summary>
		/// Gets the CC email addresses of the message 
		/// This array contains ALL the CC email addresses of the email
		/// </summary>
		daldaTia.IWInterfaces.IWEmailAddress[] CC{get;}

		/// <summary>
		/// Gets the attachments of the email 
		/// </summary>
		daldaTia.IWInterfaces.IWEmailAttachment[] Attachments{get;}
	}
#pragma warning restore CS0618 // Type or member is obsolete
}
