/*
 * Exposes the Windows Forms open-forms list and message pumping as replaceable delegates;
 * GetOpenForms wraps Application.OpenForms in a new IWorkFormCollection on each call.
 */
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

namespace daldaTia.Utilities
{
    [ExcludeFromCodeCoverage]
    public static class IWorkApplication
    {
        public static System.Func<IfIWorkFormCollection> GetOpenForms { get; set; } = () => new IWorkFormCollection( Application.OpenForms );

        public static System.Action DoEvents { get; set; } = () => Application.DoEvents();
    }
}
