using System;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using dalveMex;
using Interop.MIVONOR;

namespace iwWCS
{
    /// <summary>
    /// What the filer creates through replaceable factories (unit tests swap them): the MAPI
    /// session, the WCS database wrapper and the server manager.
    /// </summary>
    public static class ObjectsCreator
    {
        public static Func<MAPIExSession> CreateMAPISession = () => (MAPIExSession)MAPIObjects.New("Session", MAPILoader.New_MAPIExSession);

        public static Func<IEFSWrapper> CreateEFSWrapper = () => new iwovEFSWrapper();

        public static Func<IWServerMgr> GetServerManager = () => WServerMgr.InstanceEx;
    }
}
