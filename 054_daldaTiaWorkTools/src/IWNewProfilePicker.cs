/*
 * Declares the dialog for profiling a new document: callers seed it with type filters, a start
 * location, a starting profile as JSON and an original document ID, then read the save location,
 * new document, its permissions, chosen action and file name.
 */
namespace daldaTia.Work.Tools
{
	public interface IWNewProfilePicker : IWPicker
    {
		string Caption { get; set; }
        WPickerData.WSaveTypeFilters TypeFilters { get; set; }
        uint SelectedTypeFilterIndex { get; set; }
		void SetAction(WPickerData.WAction wAction);
		void SetActions(WPickerData.WActions wActions, bool compactView);

		string FileNameWithoutExtension { set; }
        string StartingLocation { get; set; }
        string StartingProfileAsJson { get; set; }
        string OriginalDocumentID { get; set; }
		bool OfflineMode { get; set; }
		bool ProgressivePageLoading { get; set; }
        WPickerData.WAllowedSaveLocationSelectionTypes AllowedSaveLocationSelectionTypes { get; set; }

        WPickerData.WObject SaveLocation { get; }
		WPickerData.WObject NewDocument { get; }
		WPickerData.WObjectPermissions NewDocumentPermissions { get; }
		WPickerData.WAction SelectedAction { get; }
		string FileName { get; }
	}
}
