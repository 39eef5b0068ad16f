/*
 * Holds one application type record as a COM-visible property bag; WAppTypes and WAppTypesEx find
 * records by App_Extension or ID, ignoring case.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using daldaTia.IWInterfaces;

namespace daldaTia.iwObjects
{
    [Serializable]
    [ExcludeFromCodeCoverage]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("CFEED531-8081-43F1-BF43-68825BE7FF7E")]
    [ProgId("daldaTia.iwObjects.WAppType")]
    public class WAppType : IWAppType
    {
        // default constructor
        public WAppType() { }

        #region Public Properties

        /// <summary>
        /// Matches WAppTypes.ItemByApp_Extension only when stored without leading dots, because
        /// that method strips dots from the query alone.
        /// </summary>
        public virtual string App_Extension {get; set;}

        public bool Auto_Detect { get; set; }

        public string Database { get; set; }

        public string Description { get; set; }

        public string DMS_Extension { get; set; }

        public bool Hipaa { get; set; }

        public virtual string ID { get; set; }

        public bool Indexable { get; set; }
        #endregion
    }
}
