/*
 * Browse form configuration and results. Callers set the mode, filters, actions, buttons, allowed
 * selection types and a start object. They then read the selection back, mostly as JSON strings.
 */
using System.Collections;

namespace daldaTia.IWInterfaces
{
    public interface IfbaseBrowseForm
    {
        bool LocalMode { get; set; }
        ArrayList DocumentTypeFilters { get; set; }
        string SelectedType { get; set; }
        ArrayList Actions { get; set; }
        ArrayList Buttons { get; set; }

        /// <summary>
        /// library is optional and defaults to null, so callers can give only a type and an ID.
        /// </summary>
        void SetStartObject(iwFormWstype ws_type, string id, string library = null);
        string BrowseStartingLocation { get; set; }
        ArrayList AllowedSelectionTypes { get; set; }

        // AllowedSelectionTypes or Multi-Select (Maximum 200 objects)
        int FormSelectedAction { get; }

        //edit V2
        string SelectedObjectsAsJson { get; }
        string ParentID { get; }

        //for dynamic form listing
        string OutputParamsAsJson { get; }

        //save V2
        string ReturnedProfile { get; }

        //not used
        IWObjects SelectedWObjects { get; }

        //not used
        IWObject ParentObject { get; }
    }
}
