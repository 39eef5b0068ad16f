// Stands in for the plug-in host's picker factory; the embedded web picker forms are not here, so each request throws NotSupportedException.
using System;
using daldaTia.IWInterfaces;

namespace daldaTia.Work.Tools
{
    /// <summary>
    /// Object factory of the plug-in host (WPlugInHost.FormFactory): builds the embedded web pickers
    /// a plug-in asks for. The pickers are web pages in an embedded browser, and no picker form
    /// is part of this build, so each request reports that instead of returning a form.
    /// </summary>
    public class WObjectFactory : IWFormFactory
    {
        public IWFilePicker CreateFilePicker(string url, string authToken) { return CreateFilePicker(url, authToken, null); }
        public IWLocationPicker CreateLocationPicker(string url, string authToken) { return CreateLocationPicker(url, authToken, null); }
        public IWNewProfilePicker CreateNewProfilePicker(string url, string authToken) { return CreateNewProfilePicker(url, authToken, null); }
        public IWNewVersionPicker CreateNewVersionPicker(string url, string authToken) { throw NoPicker(nameof(IWNewVersionPicker)); }
        public IWFilePicker CreateFilePicker(string url, string authToken, IWFormServerList servers) { throw NoPicker(nameof(IWFilePicker)); }
        public IWLocationPicker CreateLocationPicker(string url, string authToken, IWFormServerList servers) { throw NoPicker(nameof(IWLocationPicker)); }
        public IWNewProfilePicker CreateNewProfilePicker(string url, string authToken, IWFormServerList servers) { throw NoPicker(nameof(IWNewProfilePicker)); }

        private static Exception NoPicker(string picker)
        {
            return new NotSupportedException(picker + ": the embedded web picker forms are not part of this build");
        }
    }
}
