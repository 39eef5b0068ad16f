using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using daldaTia.IWInterfaces;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// Definition of the WDatabase class which inherits the IWDatabase class to support V1 Implementation
    /// We have justifed the exception from code coverage since this class will be replaced by v2 object model, entirely.
    /// </summary>
    [ComVisible(true)]
    [Guid("2FD150F7-86A0-400D-81AB-1B1AC8865384")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("daldaTia.iwObjects.WDatabase")]
    [ExcludeFromCodeCoverage]
    public class WDatabase : IWDatabase
    {
        /// <summary>
        /// returns the property ID of the Database Object
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// returns the property Type od teh database object
        /// </summary>
        public IEnumDBType Type { get; set; }
    }
}
