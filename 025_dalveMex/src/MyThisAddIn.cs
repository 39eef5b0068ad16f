/*
 * Holds the factory that every caller uses to get a MAPIExMessage. Assigning another delegate
 * replaces it for the whole process.
 */
using System;
using daldaTia.iwObjects;
using Interop.MIVONOR;

namespace dalveMex
{
    public static class MyThisAddIn
    {
        /// <summary>
        /// The cast throws InvalidCastException if the loader returns a different type.
        /// </summary>
        public static Func<MAPIExMessage> CreateMAPIExMessage { get; set; } = () => (MAPIExMessage)MAPILoader.New_MAPIExMessage();
    }
}
