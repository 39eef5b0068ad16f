using System;
using System.Reflection;
using System.Runtime.InteropServices;

using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.IWAddinInterfaces;

namespace Com.daldaTia.iwAddinExtension
{
	/// <summary>
	/// Records a print of the active file's document in its history on the server: the entry kind
	/// is "daldaTia.AuditTrailType", the page count "daldaTia.AuditPrintedPages".
	/// </summary>
	[ComVisible(true)]
	[Guid("6B0E2C4F-7D3A-4E59-9C1B-2F8A5D3E7B14")]
	[ProgId("Com.daldaTia.iwAddinExtension.WAddinRecordFilePrint")]
	[ClassInterface(ClassInterfaceType.None)]
	[DefaultMember("Name")]
	public class WAddinRecordFilePrint : WAddinBaseCommand, IWAddinFileHandler
	{
		public WAddinRecordFilePrint()
			: base()
		{
			Name = "Com.daldaTia.iwAddinExtension.WAddinRecordFilePrint";
			CommandType = IWCommandType.kCommandTypeContextMenu;
			IsUIVisible = false;
		}

		public IWAddinFile ActiveFile { get; set; }

		public IWEnumAttemptFileOperation AttemptFileOperation { get; set; }

		public override long Execute()
		{
			Log.TraceEnter();
			base.Execute();

			// Only a document of the server has a history.
			IWDocument wDoc = ActiveFile?.WDocument;
			if (wDoc == null)
			{
				CommandExecuteStatus = IWCommandExecuteStatus.iwesAborted;
				Log.TraceExit("not a document of the server");
				return -1;
			}

			try
			{
				var history = new WDocumentHistory
				{
					activity_code = (IWDocumentHistoryType)ContextItems.ObjectByName("daldaTia.AuditTrailType"),
					application = ApplicationName,
					comments = string.Empty,
					pages_printed = ContextItems.ObjectByName("daldaTia.AuditPrintedPages") as int? ?? -1,
					duration = -1
				};
				IWDaldaTiaServer server = WServerMgr.Instance.GetServerByID(wDoc.ID) ?? wDoc.Server;
				bool bDone = server?.RestAgency?.DocumentAgent?.UpdateDocumentHistory(wDoc, history) ?? false;
				CommandExecuteStatus = bDone ? IWCommandExecuteStatus.iwSucceeded : IWCommandExecuteStatus.iwFailed;
				Log.TraceExit(bDone.ToString());
				return bDone ? 0 : -1;
			}
			catch (Exception ex)
			{
				WProdCloudLog.PublishException(ExceptionType.DebugException, ex, Name);
				CommandExecuteStatus = IWCommandExecuteStatus.iwFailed;
				Log.TraceExit();
				return -1;
			}
		}
	}
}
