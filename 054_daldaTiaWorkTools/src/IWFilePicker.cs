/*
 * Declares the settings and results of a file picker dialog: callers set the caption, type
 * filters, actions, start location and loading modes, show it through IWPicker.ShowModal, then
 * read the selected documents, their parent ID and the chosen action.
 */
namespace daldaTia.Work.Tools
{
	using System.Windows.Forms;

	public interface IWFilePicker : IWPicker
	{
		string Caption { get; set; }
		bool MultipleSelection { get; set; }
		bool MultipleVersionSelection { get; set; }
        WPickerData.WOpenTypeFilters TypeFilters { get; set; }
        uint SelectedTypeFilterIndex { get; set; }

		void SetAction(WPickerData.WAction wAction);
		void SetActions(WPickerData.WActions wActions, bool compactView);

	    string StartingLocation { get; set; }
        WPickerData.WAllowedFileSelectionTypes AllowedFileSelectionTypes{ get; set; }
		bool OfflineMode { get; set; }
		bool ProgressivePageLoading { get; set; }
		string Locale { get; set; }

		WPickerData.WObjects SelectedDocuments { get; }
		string SelectedDocumentsParentID { get; }
		WPickerData.WAction SelectedAction { get; }
	}
}
