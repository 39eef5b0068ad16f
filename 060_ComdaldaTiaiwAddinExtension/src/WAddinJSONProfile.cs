using Com.daldaTia.iwCommandUtilities;
using Com.daldaTia.IWAddinInterfaces;
using daldaTia.IWInterfaces;

namespace Com.daldaTia.iwAddinExtension
{
	/// <summary>
	/// This implementation converts the passed in doc profile to an daldaTia.IWInterfaces.IWDocument
	/// </summary>
    public class WAddinJSONProfile : IWAddinJSONProfile
    {
        /// <summary>
        /// converion method used internally by iw command library
        /// </summary>
        /// <param name="profile"></param>
        /// <returns></returns>
        public IWDocument GetIWDocumentFromJSON(string profile)
        {
            // The profile string is handed to the profile manager with no further arguments.
            // Parsing errors propagate to the caller.
            return WDocProfileManager.CreateDocumentObjectFromJToken(profile, null, null);
        }

    }

}
