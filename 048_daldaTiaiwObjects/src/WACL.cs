/*
 * Holds one access-control entry as plain settable properties exposed to COM. It copies an entry
 * either into an existing instance or into a new one, and WACLs stores and returns these objects.
 */
using System;
using System.Runtime.InteropServices;

namespace daldaTia.iwObjects {
    /// <summary>
    /// This works as an implementation of IWACL.
    /// Objects of this class are returned as Items of IWACLs objects.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), Guid("2121D8AA-0488-4815-8CF4-20F9AAE9AF30"), ComVisible(true), ProgId("daldaTia.iwObjects.WACL"), Serializable]
    public class WACL : IWInterfaces.IWACL {
        public WACL() {
            // New entries start with SpecialFleetingPersistent access until a caller or Clone
            // overwrites it.
            access = IWInterfaces.WSAccessRights.SpecialFleetingPersistent;
        }

        public IWInterfaces.WSAccessRights access { get; set; }

        public string access_level { get; set; }

        public string id { get; set; }

        public string name { get; set; }

        public string sid { get; set; }

        public string type { get; set; }

        /// <summary>
        /// Overwrites every property of this instance with the source's values; a null source
        /// leaves this instance unchanged.
        /// </summary>
        public void Clone(IWInterfaces.IWACL acl) {
            if(acl == null)
                return;

            this.access = acl.access;
            this.access_level = acl.access_level;
            this.id = acl.id;
            this.name = acl.name;
            this.sid = acl.sid;
            this.type = acl.type;
        }

        /// <summary>
        /// Returns a new WACL carrying the same six property values, so later setter calls on
        /// either object leave the other as it was.
        /// </summary>
        public IWInterfaces.IWACL Clone() {
            WACL acl = new WACL();

            acl.access = this.access;
            acl.access_level = this.access_level;
            acl.id = this.id;
            acl.name = this.name;
            acl.sid = this.sid;
            acl.type = this.type;

            return acl;
        }
    }
}
