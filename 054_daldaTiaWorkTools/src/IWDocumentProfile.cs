namespace daldaTia.Work.Tools
{
	using IWS = daldaTia.IWInterfaces;

	/// <summary>
	/// Server-side metadata of one document; several members stay empty for a document that is not
	/// saved yet.
	/// </summary>
	public interface IWDocumentProfile
	{
		// Populated only for existing documents
		string DocumentID { get; }

		IWS.WSAccessRights EffectiveRights { get; }

		// Populated only for existing documents
		string IWL { get; }

		string WorkspaceID { get; }

		string WorkspaceName { get; }

		/// <summary>
		/// Returns object; callers cast according to the attribute requested.
		/// </summary>
		object GetAttributeValueByID(IWS.WSProfileAttributeID attrID);

		/// <summary>
		/// These int forms can overflow for large numbers; DocumentNumberLong and
		/// DocumentVersionLong hold the full value.
		/// </summary>
		int DocumentNumber { get; }

		int DocumentVersion { get; }

		string DocumentLibrary { get; }

		// Populated only for existing documents
		string UserTrustees { get; }

		// Populated only for existing documents
		string GroupTrustees { get; }

		// Populated only for existing documents
		string ProfileAsJson { get; }

		/// <summary>
		/// Sets an attribute on this profile object.
		/// </summary>
		void SetAttributeValueByID(IWS.WSProfileAttributeID attrID, object value);

		long DocumentNumberLong { get; }
		long DocumentVersionLong { get; }
	}
}
