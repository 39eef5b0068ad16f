using System.Runtime.Serialization;

namespace daldaTia.iwlBackground
{
	/// <summary>
	/// The JSON body of the REST SDK file requests (api/file/resume-monitor, api/file/save-sync):
	/// {"path": "the local file", "open_process_name": "the program that has it open"}.
	/// </summary>
	[DataContract]
	public class WorkRestSdkFileRequestData
	{
		[DataMember(Name = "path")]
		public string FilePath { get; set; }

		[DataMember(Name = "open_process_name")]
		public string OpenProcessName { get; set; }
	}
}
