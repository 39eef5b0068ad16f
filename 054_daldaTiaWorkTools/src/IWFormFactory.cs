namespace daldaTia.Work.Tools
{
    using daldaTia.IWInterfaces;

    /// <summary>
    /// Each picker consumes authToken, so get a fresh token for every picker.
    /// </summary>
    public interface IWFormFactory
    {
		// Creates single use, always checked out form under the hood, a token is consumed
		IWFilePicker CreateFilePicker(string url, string authToken);
	    /// <summary>
	    /// These overloads have the same single-use rule.
	    /// </summary>
	    IWLocationPicker CreateLocationPicker(string url, string authToken);
        IWNewProfilePicker CreateNewProfilePicker(string url, string authToken);
        IWNewVersionPicker CreateNewVersionPicker(string url, string authToken);

		// Creates single use, always checked out form under the hood, a token is consumed
		IWFilePicker CreateFilePicker(string url, string authToken, IWFormServerList servers);
		/// <summary>
		/// The servers list lets one picker browse several servers.
		/// </summary>
		IWLocationPicker CreateLocationPicker(string url, string authToken, IWFormServerList servers);
		IWNewProfilePicker CreateNewProfilePicker(string url, string authToken, IWFormServerList servers);
	}
}
