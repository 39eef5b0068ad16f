using System;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
	/// <summary>
	/// Interface for IWDocument interface
	/// </summary>
	[ComVisible(true)]
	[GuidAttribute("F43DAF2B-8B56-4EF1-ACD9-17D247606304")]
	public interface IWDocument:IWObject
	{
		/// <summary>
		/// Gets or sets the Author property of the document profile
		/// </summary>
		string Author{get; set;}

		/// <summary>
		/// Gets or sets the class property of the document profile
		/// </summary>
		string Class{get; set;}

		/// <summary>
		/// Gets or sets the subclass property of the document profile
		/// </summary>
		string SubClass{get; set;}

		/// <summary>
		/// Gets or sets the Activity_Date the document profile. This is the date of the last activity
		/// performed on document (uncheckout, checkin, import etc)
		/// </summary>
		DateTime Activity_Date{get; set;}

		/// <summary>
		/// Gets or sets the create date property of the document profile
		/// </summary>
		DateTime CreateDate {get; set;}

		/// <summary>
		/// Gets or sets the last edit date of the document profile
		/// </summary>
		DateTime EditDate{get; set;}

		/// <summary>
		/// Gets the file creation date of the document profile
		/// </summary>
		DateTime FileCreateDate{get;}

		/// <summary>
		/// Gets or sets the file modify date of the document profile
		/// </summary>
		DateTime FileModifyDate{get; set;}

		/// <summary>
		/// Gets or sets the profile edit date of the document profile
		/// </summary>
		DateTime EditProfileTime {get; set;}

		/// <summary>
		/// Gets or sets the Custom1 property of the document profile
		/// </summary>
		string Custom1{get; set;}

		/// <summary>
		/// Gets or sets the Custom2 property of the document profile
		/// </summary>
		string Custom2{get; set;}

		/// <summary>
		/// Gets or sets the default security of the document
		/// This is not the document security
		/// </summary>
		string DefaultSecurity{get; set;}

		/// <summary>
		/// Gets or sets the security ACLs of the document
		/// </summary>
		IWACLs documentSecurity{get;set;}
		/// <summary>
		/// Gets or sets the description property of the document profile 
		/// </summary>
		string Description{get; set;}
		
		/// <summary>
		/// Gets or sets the number of the document profile
		/// </summary>
		long DocNum{get; set;}
		
		/// <summary>
		/// Gets or sets the file extension of the document
		/// </summary>
		string DocExtension{get; set;}

		/// <summary>
		/// Gets or sets the HasAttachment property of the document profile
		/// </summary>
		bool HasAttachment{get; set;}

		/// <summary>
		/// Gets or sets the hash property of the document.This defines the checksum of the document locally
		/// </summary>
		string Hash{get; set;}

		/// <summary>
		/// Gets or sets if the document should be indexed
		/// </summary>
		bool Indexable{get; set;}

		/// <summary>
		/// Gets or sets if the document is in use
		/// </summary>
		bool InUse{get; set;}

		/// <summary>
		/// Gets or sets the personal number of the user who has checked out the document
		/// </summary>
		string in_use_by{get; set;}

		/// <summary>
		/// Gets or sets if the document is checked out or not
		/// </summary>
		bool IsCheckedOut{get; set;}

		/// <summary>
		/// Gets or sets if the document is archived or not
		/// </summary>
		bool Is_Archived{get; set;}

		/// <summary>
		/// Gets or sets if the document is declared as a record or not
		/// </summary>
		bool Is_Declared{get;set;}

		/// <summary>
		/// Gets or sets if the document is marked as classified or not
		/// </summary>
		bool IsHiPaa{get; set;}

		/// <summary>
		/// Gets or sets the IsLatest property of the document profile
		/// </summary>
		int IsLatest{get; set;}

		/// <summary>
		/// Gets or sets if the document is latest based on activity date
		/// </summary>
		bool IsMostRecentActivity{get; set;}

		/// <summary>
		/// Gets or sets the IWL property of the document profile
		/// </summary>
		string IWL{get; set;}

		/// <summary>
		/// Gets or sets the last user of the document who has checked in or unlocked the document
		/// the first time
		/// </summary>
		string LastUser{get; set;}

		/// <summary>
		/// Gets or sets latest version number of the document
		/// </summary>
		string Latest{get; set;}

		/// <summary>
		/// Gets or sets the operator property of the document profile
		/// </summary>
		string Operator{get; set;}

		/// <summary>
		/// Gets or sets the size of the document
		/// </summary>
		long Size{get;set;}

		/// <summary>
		/// Gets or sets if the document has content or just a profile in the local NRLT
		/// </summary>
		string content_type{get; set;}

		/// <summary>
		/// Gets or sets the application that created the document
		/// </summary>
		string Type{get; set;}

		/// <summary>
		/// Gets or sets the type of the native appplication that created the document
		/// </summary>
		string NativeType{get; set;}

		/// <summary>
		/// Gets or sets the native type index for the document
		/// This is the index in the internal list of application that we have in IWInterop
		/// </summary>
		int NativeTypeIndex{get; set;}


		/// <summary>
		/// Gets or sets the document version of the document
		/// </summary>
		long VersionNumber{get; set;}

		/// <summary>
		/// Gets or sets the VIRTUALID attribute of the document
		/// </summary>
		string VirtualID{get; set;}

		/// <summary>
		/// Gets the type of the virtual document - this is a helper attribute and not to be confused with
		/// virtual document profiles
		/// </summary>
		IWEnumVirtualDocumentType VirtualDocumentType{get;}

		/// <summary>
		/// Gets if the document is an online virtual document
		/// </summary>
		bool IsOnlineVirtual{get;}

		/// <summary>
		/// Gets if the document is an offline virtual document
		/// </summary>
		bool IsOfflineVirtual{get;}

		/// <summary>
		/// Gets the parent workspace of the document
		/// </summary>
		IWWorkspace Workspace{get;}


		/// <summary>
		/// Gets or sets the parent workspace of the document
		/// This is only the doc number when the doc is created from a search hit and the caller
		/// has not loaded the parent workspace as well
		/// </summary>
		string workspace_id{get; set;}


		/// <summary>
		/// Gets or sets the parent workspace of the document
		/// This is only the doc name when the doc is created from a search hit and the caller
		/// has not loaded the parent workspace as well
		/// </summary>
		string workspace_name{get; set;}


		/// <summary>
		/// Gets or sets the type of the workspace that contains this document.This is used to determine
		/// if the document belongs to a Contract or Transaction or serach or other workspaces
		/// </summary>
		WSTypes WSType{get; set;}
		
		
		/// <summary>
		/// Gets or sets the additional attributes that are present in the document profile, but is not
		/// part of the interop defined properties
		/// </summary>
		IWAdditionalProperties AdditionalProperties{get; set;}

		/// <summary>
		/// Gets or sets the operations for the document holding the permitted
		/// operations per the ACL
		/// </summary>
		IWOptionKeys Operations {get; set;}

		/// <summary>
		/// Gets or sets if the document is a virtual document
		/// Virtual documents are documents that are not checked in yet
		/// </summary>
		bool IsVirtual{get; set;}

		/// <summary>
		/// Gets or sets the file path of the documenet for a virtual document
		/// </summary>
		string FilePath {get; set;}

		/// <summary>
		/// Gets or sets the Parent_ID attribute for the search hit document looked up
		/// As daldaTia email monitor does not populate work_parent, this is used to
		/// uniquely identify the email document in the work_parent_key
		/// 
		/// It is not the parent that holds this document
		/// </summary>
		string Parent_ID{get; set;}

		/// <summary>
		/// Gets or sets the checked out path for the document
		/// </summary>
		string checkout_path{get; set;}

		/// <summary>
		/// Gets or sets the checked out location of the document
		/// </summary>
		string checkout_location{get; set;}

		/// <summary>
		/// Gets or sets the checked out due date of the document
		/// </summary>
		DateTime checkout_due_date{get; set;}

		/// <summary>
		/// Gets or sets the checked out date of the document
		/// </summary>
		DateTime checkout_date{get; set;}

		/// <summary>
		/// Gets or sets checked out comments of the document
		/// </summary>
		string checkout_comments{get; set;}


        ///<summary>
        ///Sets track change
        ///</summary>
        bool Track_Change
        { 
            // Write-only on purpose; callers can switch tracking on or off, and ResetTrackChanges
            // clears what was tracked.
            set;
        }

		/// <summary>
		/// Gets or sets a list of required profile attributes when checking in the document
		/// </summary>
		WSProfileAttributeID[] RequiredFields {get; set;}

		/// <summary>
		/// Gets or sets the document type
		/// This is used to determine if the document is on the local NRLT (offline) or in the workspace
		/// server (online) or not loaded fully (partial document)
		/// </summary>
		IWEnumDocumentType DocumentType{get; set;}

		/// <summary>
		/// Gets the web link of the document
		/// </summary>
		string HttpLink{get;}

		/// <summary>
		/// Gets if the document is checked out by the current user
		/// </summary>
		bool IsDocumentCheckedOutByMe{get;}

		/// <summary>
		/// Gets if the document is checked out by the current user on this device
		/// </summary>
		bool IsDocumentCheckedOutByMeAtThisDevice{get;}

		/// <summary>
		/// Gets if the document is checked out to the current location
		/// </summary>
		bool IsCheckedout2CurrentLocation{get;}

		/// <summary>
		/// Resets the track changes flag.This is used internally by the API only
		/// </summary>
		void ResetTrackChanges();

		/// <summary>
		/// Sets an attribute by the attribute ID
		/// </summary>
		/// <param name="Attribute">Attribute to set</param>
		/// <param name="pVal">Value to set</param>
		void SetAttributeByID(WSProfileAttributeID  Attribute, System.Object pVal);

		/// <summary>
		/// Gets the value of an attribute by the attribute ID
		/// </summary>
		/// <param name="Attribute">Attribute to get value for</param>
		/// <returns>Value of the attribute</returns>
		System.Object GetAttributeValueByID(WSProfileAttributeID  Attribute);

		/// <summary>
		/// Gets if a profile attribute has changed since the last version by the attribute ID
		/// </summary>
		/// <param name="Attribute">Attribute to check</param>
		/// <returns>Returns true if method succeeds, false otherwise</returns>
		bool IsAttributeValueChanged(WSProfileAttributeID  Attribute);

		/// <summary>
		/// Gets if the file operation is allowed for the document based on the security of the document
		/// </summary>
		/// <param name="op">File operation</param>
		/// <returns>Returns true is the operation is allowed, false otherwise</returns>
		bool IsOperationAllowed(IWEnumFileOperation op);

		/// <summary>
		/// Gets if the file operation is allowed for the document based on the security on the document
		/// </summary>
		/// <param name="op">File operation</param>
		/// <param name="skipDeclaredCheck">Flag to check if a declared record is checked out or not</param>
		/// <returns>Returns true if the operation is allowed, false otherwise</returns>
		bool IsOperationAllowed(IWEnumFileOperation op, bool skipDeclaredCheck);

		/// <summary>
		/// Clones the document profile
		/// This does not clone the content of the document
		/// </summary>
		/// <param name="wDoc">Document profile to clone</param>
		void Clone(IWDocument wDoc);

		/// <summary>
		/// Clones the document profile
		/// This does not clone the content of the document
		/// </summary>
		/// <returns>Returns the new document profile clone</returns>
		IWDocument Clone();

		/// <summary>
		/// Takes a document offline
		/// </summary>
		/// <returns>Returns true if method suceeds, false otherwise</returns>
		bool MakeOffline();

		/// <summary>
		/// Gets if the document has workspace links or not
		/// </summary>
		bool HasWorkSiteLink{get;}

		/// <summary>
		/// Gets if the document is a compound file or not
		/// A compound file is a document containing other documents addressed as FOLDER.xxx
		/// </summary>
		bool IsCompoundFile{get;}

		/// <summary>
		/// Gets or sets if there is a new checkout path
		/// </summary>
		string New_CheckoutPath{get;set;}

		/// <summary>
		/// Inherit the document profile from another document profile
		/// </summary>
		/// <param name="wDoc">Document that contains the profile attributes to inherit</param>
		void InheritiMangeLink(IWDocument wDoc);

		/// <summary>
		/// Gets if the document has missed required attributes during check-in
		/// </summary>
		bool MissedRequiredFields{get;}

		/// <summary>
		/// Updates the property of the document profile by a profile
		/// </summary>
		/// <param name="wDoc">Document profile that gets the attribute values for updating</param>
		void UpdatePropertyByProfile(IWDocument wDoc);

		/// <summary>
		/// Updates the application file type
		/// Example: For a .docx document it will be updated to IWEnumFileFilterType.Winword
		/// </summary>
		/// <param name="wDoc">Document profile that has the application file type enumeration to use</param>
		void UpdateEnumFileType(IWDocument wDoc);

		/// <summary>
		/// Sets the document as a WorkSite OLE link document
		/// </summary>
		bool SetAsWorkOleLinkDocument();

		/// <summary>
		/// Sets the document as a normal document
		/// </summary>
		bool SetAsNormalDocument();
	}

}
