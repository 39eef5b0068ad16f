/*
 * Describes a shortcut that points at another item. It inherits all document behaviour from
 * WDocument and adds Target* properties for the linked item's database, number, IDs, name and
 * types.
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
    [Guid("0C4D1A70-0E33-416D-9E0D-7D46591199A0")]
    [ProgId("daldaTia.iwObjects.WDocumentShortcut")]
    public class WDocumentShortcut : WDocument, IWDocumentShortcut
    {
        public WDocumentShortcut()
            : base()
        {
            // This runs after the base constructor, so it replaces any WSType the base may have
            // set.
            WSType = WSTypes.wsShortcut;
        }

        #region IWDocumentShortcut Members

        public string TargetDatabase { get; set; }
        public long TargetDocument_Number { get; set; }
        public string TargetDoc_Type { get; set; }
        public string TargetID { get; set; }
        public string TargetName { get; set; }
        public string TargetType { get; set; }
        public WSTypes TargetWSType { get; set; }

        #endregion
    }
}
