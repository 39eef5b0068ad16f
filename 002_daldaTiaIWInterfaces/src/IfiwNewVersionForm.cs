using System.Collections;
using System.Drawing; // to set form controls

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// Contract for the new version and profile dialog; results are read back after it closes.
    /// </summary>
    public interface IfiwNewVersionForm : IfiwForm
    {
        string DocID { get; set; }
        bool LocalMode { get; set; }
        /// <summary>
        /// Read only: the form's output parameters serialized as a JSON string.
        /// </summary>
        string OutputParamsAsJSON { get; }

        /// <summary>
        /// Read only integer for the action the user chose; what each value means is set by the
        /// implementing form.
        /// </summary>
        int FormSelectedAction { get; }

        // Use for update profile, passes the filtering criteria from the contained
        // workpane, viewpane, or drawer to the form so that the doctype dropdown is 
        // limited to only valid values.  This is a list of Ints.
        ArrayList DocumentTypeFilters { get; set; }

        int SelectedType { get; set; }

        string StartingProfile { get; set; }
    }
}
