/*
 * Base for wrapper objects that keep the server connection for their derived types. Both shortcut
 * flags report false, and each derived type decides IsOK and ObjectID.
 */
using daldaTia.IWInterfaces;
using SolleNix.Extension.CoAuthor;

namespace Com.daldaTia.iwCommandUtilities
{
    public abstract class IWorkObject : IfIWorkObject
    {
        /// <summary>
        /// Shared by derived types for every server call. It stays null when an object is built
        /// through the protected parameterless constructor.
        /// </summary>
        protected IWDaldaTiaServer Server { get; set; }

        protected IWorkObject() { }
        public IWorkObject(IWDaldaTiaServer s)
        {
            Server = s;
        }

        public       bool   IsContentShortcut { get { return false; } }
        public       bool   IsFolderShortcut  { get { return false; } }
        public       object Object            { get { throw new System.NotImplementedException(); } }
        public abstract bool      IsOK       { get; }
        public abstract string    ObjectID   { get; }
    }
}
