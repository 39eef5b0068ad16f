/*
 * Open form with multi-select and multi-version-select flags and a caller type.
 */
using System;

namespace daldaTia.IWInterfaces
{
    public interface IfiwFileOpenForm : IfiwForm
    {
        Boolean Multiselect { get; set; }
        Boolean MultiVersionSelect { get; set; }
        OpenFormCallerType OpenCaller { get; set; }
    }
}
