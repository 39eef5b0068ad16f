/*
 * Reads workspace location values from a Hashtable by fixed string keys and turns them into a
 * workspace WFolder. Every text property goes through GetProperty, so absent data reads as an
 * empty string rather than null. ToWFolder sets the folder's identity fields first. It then reads
 * Profile, which copies Client and Matter into the stored profile's custom attributes before the
 * folder applies that profile.
 */
using System.Collections;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;

namespace dalveMex
{
    public class HashTableParser : ILocation
    {
        private const string MONIKER = "Moniker";
        private const string WORKSPACE_NAME = "WorkspaceName";
        private const string FOLDER_NAME = "FolderName";
        private const string DATABASE = "Database";
        private const string FOLDER_PATH = "FolderPath";
        private const string CLIENT = "Client";
        private const string MATTER = "Matter";
        private const string CLIENT_DESCRIPTION = "ClientDescription";
        private const string MATTER_DESCRIPTION = "MatterDescription";

        /// <summary>
        /// The table may be null, and every lookup allows for that.
        /// </summary>
        private readonly Hashtable ht;
        
        public HashTableParser(Hashtable hashTable) => ht = hashTable;

        /// <summary>
        /// A null table, a missing key and a null value all give an empty string. Any other value
        /// is converted with ToString, so a stored number 7 reads as "7".
        /// </summary>
        private string GetProperty(string valueName) => ht?[valueName]?.ToString() ?? string.Empty;

        public string Moniker => GetProperty(MONIKER);

        public string WorkspaceName => GetProperty(WORKSPACE_NAME);

        public string Database => GetProperty(DATABASE);

        public string FolderName => GetProperty(FOLDER_NAME);

        public string FolderPath => GetProperty(FOLDER_PATH);

        public virtual string Client => GetProperty(CLIENT);
        public virtual string Matter => GetProperty(MATTER);
        public virtual string ClientDescription => GetProperty(CLIENT_DESCRIPTION);
        public virtual string MatterDescription => GetProperty(MATTER_DESCRIPTION);

        public virtual IWProfile Profile => GetProfile();
        /// <summary>
        /// Each read of Profile runs this again on the same stored object and changes it in place.
        /// Once Custom1 or Custom2 holds a value, it is not overwritten.
        /// </summary>
        private IWProfile GetProfile()
        {
            var iwprofile = ht?["Profile"] as IWProfile;
            if (iwprofile != null)
            {
                // Client goes into Custom1, and ClientDescription goes into the attribute whose ID
                // GetCustomDescription returns. This happens only when Custom1 is empty and Client
                // is not: with Custom1 empty and Client "C1", Custom1 becomes "C1".
                if (string.IsNullOrEmpty(iwprofile.GetAttributeValueByID(ConfigFileReader.Custom1)?.ToString()) &&
                    !string.IsNullOrEmpty(Client))
                {
                    iwprofile.SetAttributeByID(ConfigFileReader.Custom1, Client);
                    iwprofile.SetAttributeByID(ConfigFileReader.Custom1.GetCustomDescription(), ClientDescription);
                }

                // Matter and MatterDescription follow the same rule, using Custom2.
                if (string.IsNullOrEmpty(iwprofile.GetAttributeValueByID(ConfigFileReader.Custom2)?.ToString()) &&
                    !string.IsNullOrEmpty(Matter))
                {
                    iwprofile.SetAttributeByID(ConfigFileReader.Custom2, Matter);
                    iwprofile.SetAttributeByID(ConfigFileReader.Custom2.GetCustomDescription(), MatterDescription);
                }
            }

            // This is null when the "Profile" entry is absent or is not an IWProfile.
            return iwprofile;
        }
        
        //create a wfolder instance from the hashtable values
        public IWFolder ToWFolder()
        {
            var id = GetProperty(MONIKER);
            var db = GetProperty(DATABASE);
            var folder = new WFolder
                         {
                             ID = id,
                             Database = db,
                             WSType = WSTypes.wstWorkspace,
                             Name = FolderName,
                             Workspace_Name = WorkspaceName
                         };

            // Profile may be null here, because GetProfile returns null when no IWProfile is
            // stored.
            folder.ApplyProfile(Profile);

            return folder;
        }

        public IWFolder Folder => null;
    }
}
