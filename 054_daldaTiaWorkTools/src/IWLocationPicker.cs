/*
 * Declares a folder-location picker's options, such as start location, allowed selection types and
 * hiding read-only locations, and its results: the chosen locations and action.
 */
namespace daldaTia.Work.Tools
{
	public interface IWLocationPicker : IWPicker
    {
		string Caption { get; set; }
		bool MultipleSelection { get; set; }
		string StartingLocation { get; set; }
        WPickerData.WAllowedLocationSelectionTypes AllowedLocationSelectionTypes { get; set; }
        bool ProgressivePageLoading { get; set; }
		bool HideReadOnlyLocations { get; set; }
		void SetAction(WPickerData.WAction wAction);
		void SetActions(WPickerData.WActions wActions, bool compactView);

	    WPickerData.WObjects SelectedLocations { get; }
		WPickerData.WAction SelectedAction { get; }
	}
}
