using System;
using System.Drawing;
using System.Windows.Forms;

namespace daldaTia.IWInterfaces
{
    //  This is for the reusable similar components in WorkApp (e.g. Explorer 
    //  add-in) and WBrowse. It may not be a good idea for us to check whether
    //  the interface is compatible with explorer add-in and WBrowse at build
    //  time by copying the whole infomation of this file to the interface project.
    //  There will be subtle changes cost several working days. On the other hand
    //  we are not sure whether to change to add-in and WBrowse and even WActiveX
    //  about WorkSpace Search.
    public interface IWWorkspaceSearchPresenter : IDisposable
    {
        /// <summary>
        /// Presenter for workspace search; it shows results in a view and reports the selection.
        /// </summary>
        void ShowView(bool bShow);
        /// <summary>
        /// Databases is passed as one string.
        /// </summary>
        void Search(IiClientV2 RestClient, String Databases, IWWorkspaceSearchParameters SearchParams);

        /// <summary>
        /// After this is raised, read SelectedWObject and SelectedLocation.
        /// </summary>
        event EventHandler ObjectSelected;
        /// <summary>
        /// Raised when the view asks to be hidden; the host decides how.
        /// </summary>
        event EventHandler HideRequest;

        void SetViewLocation(Point location);

        Size ViewSize { get; set; }
        Font ViewFont { get; set; }
        bool Visible { get; }
        Boolean ViewActive { get; }
        IWin32Window ViewOwner { get; set; }

        IWObject SelectedWObject { get; }
        string SelectedLocation { get; }

        void SetFocus();
    }
}
