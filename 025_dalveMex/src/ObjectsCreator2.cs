/*
 * Holds a replaceable factory for MAPIExSession objects. The default builds the session through
 * MAPIObjects.New with the loader's session constructor.
 */
using System;
using daldaTia.iwObjects;
using Interop.MIVONOR;

namespace dalveMex
{
    public static class ObjectsCreator2
    {
        public static Func<MAPIExSession> CreateMAPISession { get; set; } = () => (MAPIExSession)MAPIObjects.New("Session", MAPILoader.New_MAPIExSession);
    }
}
