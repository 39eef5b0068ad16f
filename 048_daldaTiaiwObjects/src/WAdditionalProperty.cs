using System;
using System.Reflection;
using System.Runtime.InteropServices;
using daldaTia.IWInterfaces;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// returns the default implementation of the iWObjects.AdditionalProperty's method and properties
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("FEF05B78-B919-47D4-8984-65CE336DA0F5")]
    [ProgId("daldaTia.iwObjects.WAdditionalProperty")]
    [DefaultMember("Name")]
    public class WAdditionalProperty : IWAdditionalProperty
    {
        #region IWAdditionalProperty Members

        /// <summary>
        /// returns the name of the additional property
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// returns the value of the additional property
        /// </summary>
        public string Value { get; set; }

        #endregion
    }
}
