/*
 * Holds an untyped ArrayList of values that starts empty.
 */
using System.Collections;
using daldaTia.IWInterfaces;

namespace dalveMex
{
    internal class CRoleField
    {
        public ArrayList values = new ArrayList();
        public CRoleField()
        {}
    }
}
