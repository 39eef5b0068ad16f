/*
 * Only FileOpened is settable. The read-only members name a file to close, open, or
 * download-and-open, plus close-source and reopen flags, alongside DetectConflict returning an
 * IWDetectDriveConflict.
 */
using System.Runtime.InteropServices;
using daldaTia.IWInterfaces;

namespace Com.daldaTia.IWAddinInterfaces
{
	[ComVisible(true), Guid("2A1925E0-63D3-4B53-9BAF-1F8C2BF42E38")]
	public interface IWAddinDetectConflictWithDrive : IWAddinBaseInterface3
	{
		IWAddinFile FileOpened
		{
			get;
			set;
		}

		bool CloseSource
		{
			get;
		}

		bool CloseAndReopen
		{
			get;
		}

		IWIntegratedDocument ExistingOpenedFile
		{
			get;
		}

		string TargetFile2Close
		{
			get;
		}

		string TargetFile2Open
		{
			get;
		}

		IWDocument TargetFile2DownloadAndOpen
		{
			get;
		}

		IWDetectDriveConflict DetectConflict();
	}
}
