/*
 * Declares the new-version dialog, seeded with an original document ID and starting profile JSON,
 * and yielding the new version's object.
 */
namespace daldaTia.Work.Tools
{
	public interface IWNewVersionPicker : IWPicker
    {
		string Caption { get; set; }
        WPickerData.WSaveTypeFilters TypeFilters { get; set; }
        uint SelectedTypeFilterIndex { get; set; }
		bool OfflineMode { get; set; }
		string OriginalDocumentID { get; set; }
        string StartingProfileAsJson { get; set; }

        WPickerData.WObject NewVersionDocument { get; }
	}
}
