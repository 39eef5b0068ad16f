// Base of the add-in commands (WAddin*): a daldaTia.iwObjects WBaseCommand that also carries the Office host the
// command runs in (IWAddinBaseInterface2/3) and the connection state of the preferred server.
using System.Runtime.InteropServices;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using Com.daldaTia.IWAddinInterfaces;

namespace Com.daldaTia.iwAddinObjects
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class WAddinBaseCommand : WBaseCommand, IWAddinBaseInterface2, IWAddinBaseInterface3
    {
        public virtual string ApplicationName { get; set; }

        public virtual object ApplicationObject { get; set; }

        public virtual string ImageName { get; set; }

        public virtual IWOfficeApplication OfficeApplication { get; set; }

        public virtual IWIntegratedApplication IntegratedApplication { get; set; }

        /// <summary>
        /// The active file of a command that handles files (the one its handler interface gives), else null.
        /// </summary>
        public IWAddinFile ActiveFile => (this as IWAddinFileHandler)?.ActiveFile ?? (this as IWAddinFilesHandler)?.ActiveFile;

        /// <summary>
        /// Connection state of the preferred server; not connected when there is none.
        /// </summary>
        public virtual IWEnumConnectionMode ConnectionMode
        {
            get
            {
                var server = WServerMgr.Instance.PreferredServer;
                return server == null ? IWEnumConnectionMode.iwNotConnected : server.IsConnected;
            }
        }
    }
}
