/*
 * Wraps a server user record, exposing its e-mail, full name and id. The wrapper is OK only while
 * a user record is present.
 */
using daldaTia.IWInterfaces;
using SolleNix.Extension.CoAuthor;
using System;

namespace Com.daldaTia.iwCommandUtilities
{
    public class IWorkUser : IWorkObject, IfIWorkUser
    {
        // Pass IWDaldaTiaServer to avoid NullReferenceException in receiver
        public static Func<IWUser, IWDaldaTiaServer, IfIWorkUser> CreateInstance = (u, s) => { return new IWorkUser(u, s); };

        private IWUser _user;

        private IWorkUser() { }
        public IWorkUser(IWUser u, IWDaldaTiaServer s) : base(s) { _user = u; }

        /// <summary>
        /// These accessors read _user directly, so calling them when IsOK is false throws
        /// NullReferenceException.
        /// </summary>
        public string Email      { get { return _user.email; } }
        public string FullName   { get { return _user.full_name; } }
        public string ID         { get { return _user.id; } }
        public object UserObject { get { throw new NotImplementedException(); } }
        public override bool   IsOK   { get { return _user != null; } }
        public override string ObjectID { get { throw new System.NotImplementedException(); } }
    }
}
