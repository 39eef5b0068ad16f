using System;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
	/// <summary>
	/// IWDriveDocument based on:
	/// File path (no profile)
	/// DocId (no profile)
	/// DocId with a profile
	/// </summary>
	[ComVisible(true)]
	[Guid("6FC930A5-A6C8-4C50-B41A-7488773FB152")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IWDriveDocumentFactory
	{
		/// <summary>
		/// Creates a document from a local path alone, without loading its profile.
		/// </summary>
		IWDriveDocument CreateDocumentByFilePath(string path);
		/// <summary>
		/// Creates a document from an id alone, without loading its profile.
		/// </summary>
		IWDriveDocument CreateDocumentById(string docId);
		/// <summary>
		/// The profile object passed in is carried along with the document.
		/// </summary>
		IWDriveDocument CreateDocumentById(IWObject wObj); // for document with profile
	}
}
