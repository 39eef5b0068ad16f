/*
 * Declares a Windows Forms property picker over WSProfileAttributeID arrays for default, allowed
 * and selected entries, with a sort key and SortOrder. It is shown at a Point relative to a
 * Control and raises added, removed and sorting events.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace daldaTia.IWInterfaces
{
    public interface IWPropertiesChooser
    {
        event EventHandler<WPropertiesSelectionChangedEventArgs> PropertyRemoved;
        event EventHandler<WPropertiesSelectionChangedEventArgs> PropertyAdded;
        event EventHandler<WPropertySortingEventArgs> Sorting;

        WSProfileAttributeID[] DefaultProperties { get; set; }
        WSProfileAttributeID[] AllowedProperties { get; set; }
        WSProfileAttributeID[] SelectedProperties { get; set; }

        WSProfileAttributeID SortBy { get; set; }
        SortOrder SortOrder { get; set; }

        void Show(Control control, Point position);
    }
}
