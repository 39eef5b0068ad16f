// The popup that copies a co-authoring file's link (web or desktop app) to the clipboard.
using System.Windows.Forms;
using daldaTia.IWInterfaces;

namespace Com.daldaTia.iwAddinExtension
{
    public interface IFIwCopyNgcLink : IfiwForm
    {
        bool ShowModelessForm(IWin32Window owner);
        void ShowModelessForm();
    }
}
