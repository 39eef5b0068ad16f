using System.Threading.Tasks;

namespace TORDETOR
{
/// <summary>
/// Holds one mail folder queued for a copy or move to a server folder; string members start empty
/// rather than null.
/// </summary>
public class CFolderInfo
{
	// Outlook folder EntryId may be null or not null
	public string	m_sOutlookFolderEntryID { get; set; } = string.Empty;
	public string	m_sStoreEntryID		{ get; set; } = string.Empty;
	// Work folder ID may be null or not null
	public string	m_sWorkFolderID		{ get; set; } = string.Empty;
	// Task Status for Copy/Move
	public int		m_nTaskStatus		{ get; set; }
	// whether to copy or to move, default is to copy i.e. m_bCopy true
	public bool		m_bCopy				{ get; set; } = true;
	// Request ID
	public int		m_nRequestID		{ get; set; }
	// Total Items Count in this folder
	public int		m_nItemsCount		{ get; set; }
	// Outlook Folder Name
	public string	m_sOutlookFolderName { get; set; } = string.Empty;
}

/// <summary>
/// Pairs a mail folder, identified by its store and entry ids, with a server folder; the server sid
/// is a long and starts at zero.
/// </summary>
public class CLinkFolder
{
  // server sid for the folder
  public long   m_iServerSid { get; set; }
  // outlook folder entry id 
  public string m_strFolderEntryID { get; set; } = string.Empty;
  // outlook store entry id
  public string m_strStoreEntryID { get; set; } = string.Empty;
  // outlook folder display name
  public string m_strFolderName { get; set; } = string.Empty;
  // solleNix database
  public string m_strDatabase { get; set; } = string.Empty;
  // solleNix folder id
  public string m_strFolderID { get; set; } = string.Empty;
}
}
