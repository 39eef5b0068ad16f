/*
 * Plain property bags that describe how open, save and version dialogs should behave; they hold no
 * logic beyond defaults. The base class carries the settings shared by all dialogs, and an
 * intermediate save class adds the save-specific fields. The open, save and version classes derive
 * from these. Each constructor sets UIMode to true, and the base also sets ShowServerList to true.
 * Every other property starts at its type default, so the ArrayList filters are null until
 * assigned and the index properties start at 0.
 */
using System.Windows.Forms;
using System.Collections;
using System.Xml.Schema;


using System.IO.Compression;

using daldaTia.Utilities;
using daldaTia.Work.RestServices;

using System.Xml.XPath;
using System.Collections.Concurrent;

using daldaTia.IWInterfaces;

namespace daldaTia.iwObjects
{
    public class WBaseFormProperties : IWBaseFormProperties
    {
        /// <summary>
        /// Runs before every derived constructor, so ShowServerList starts true for all classes
        /// here.
        /// </summary>
        public WBaseFormProperties()
        {
            UIMode = true;
            ShowServerList= true;
        }

        /// <summary>
        /// ArrayList is untyped, so nothing here checks the kind of element stored.
        /// </summary>
        public ArrayList Actions
        {
            get;
            set;
        }

        public string Caption
        {
            get;
            set;
        }

        public IWEnumObjectSelectionType SelectableWObjectType
        {
            get;
            set;
        }

        public daldaTia.IWInterfaces.IWEnumSelectionType SelectionType
        {
            get;
            set;
        }

        public bool ShowServerList
        {
            get;
            set;
        }

        public string StartingLocation
        {
            get;
            set;
        }

        public IWObject StartObject
        {
            get;
            set;
        }

        public bool UIMode
        {
            get;
            set;
        }
    }
    public class WOpenFormProperties : WBaseFormProperties, IWOpenFormProperties
    {
        public WOpenFormProperties()
        {
            UIMode = true;
        }

        public ArrayList DocumentTypeFilters
        {
            get;
            set;
        }

        public int SelectedFilterIndex
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Adds the save-dialog fields inherited by both the save and the version properties below.
    /// </summary>
    public class WIWBaseSaveFormProperties : WBaseFormProperties, IWBaseSaveFormProperties
    {
        public string Comments
        {
            get;
            set;
        }

        public ArrayList SaveTypeFilters
        {
            get;
            set;
        }

        public int TypeFilterIndex
        {
            get;
            set;
        }

        /// <summary>
        /// Stays null unless a caller assigns a document.
        /// </summary>
        public daldaTia.IWInterfaces.IWDocument PreSaveDocProfile
        {
            get;
            set;
        }

        public string FolderType
        {
            get;
            set;
        }
    }

    public class WSaveFormProperties : WIWBaseSaveFormProperties, IWSaveFormProperties
    {
        public WSaveFormProperties()
        {
            this.UIMode = true;
        }

        public string LocalFileName
        {
            get;
            set;
        }

        public string NewButton
        {
            get;
            set;
        }

        public string SaveFileName
        {
            get;
            set;
        }
    }

    public class WVersionFormProperties : WIWBaseSaveFormProperties, IWVersionFormProperties
    {
        public WVersionFormProperties()
        {
            UIMode = true;
        }

        public string DocID
        {
            get;
            set;
        }
    }
}
