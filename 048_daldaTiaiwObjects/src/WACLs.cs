/*
 * Keeps an ordered, untyped list of IWACL entries for COM callers, with lookup and removal by
 * position or by case-insensitive id. Add filters what it accepts, while AddRange and the Clone
 * overload taking a source append whatever they are given. The parameterless Clone routes through
 * Add, so an entry without an id that got in another way is dropped from the copy.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;

namespace daldaTia.iwObjects {
    /// <summary>
    /// This implements IWACLs
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), Guid("FB23AF50-3989-4E41-8288-5DFE4A7F20AE"), ComVisible(true), ProgId("daldaTia.iwObjects.WACLs"), Serializable]
    [DefaultMember("Name")]
    public class WACLs : IWInterfaces.IWACLs, IEnumerable {
        public WACLs() {
            _acls = new ArrayList();
        }

        public int Count => _acls.Count;

        public void Add(IWInterfaces.IWACL acl) {
            // Null entries and entries with a null or empty id are skipped silently, so Count does
            // not grow.
            if(acl != null && !string.IsNullOrEmpty(acl.id))
                _acls.Add(acl);
        }

        public void AddRange(IWInterfaces.IWACLs acls) {
            if(acls != null) {
                foreach(IWInterfaces.IWACL acl in acls) {
                    _acls.Add(acl);
                }
            }
        }

        public void Clear() {
            _acls.Clear();
        }

        public IEnumerator GetEnumerator() {
            return _acls.GetEnumerator();
        }

        /// <summary>
        /// Scans in insertion order and returns the first entry whose id matches ignoring case, or
        /// null when none matches or id is empty.
        /// </summary>
        public virtual IWInterfaces.IWACL ItemById(string id) {
            if(string.IsNullOrEmpty(id))
                return null;

            IWInterfaces.IWACL acl = null;
            IWInterfaces.IWACL found = null;
            for(int i = 0; i < _acls.Count; i++) {
                acl = (IWInterfaces.IWACL) _acls[i];
                if(acl != null && string.Compare(acl.id, id, true) == 0) {
                    found = acl;
                    break;
                }
            }
            return found;
        }

        public virtual IWInterfaces.IWACL ItemByIndex(int index) {
            // Valid indexes run from 0 to Count minus 1; an empty list rejects every index.
            if(index < 0 || index >= _acls.Count)
                throw new RangeException(RangeException.RangeErrors.IndexOutOfRange);
            return _acls[index] as IWInterfaces.IWACL;
        }

        public void RemoveById(string id) {
            if(string.IsNullOrEmpty(id))
                return;

            IWInterfaces.IWACL acl;
            // Only the first matching entry is removed; later entries with the same id stay.
            for(int i = 0; i < _acls.Count; i++) {
                acl = (IWInterfaces.IWACL) _acls[i];
                if(acl != null && string.Compare(acl.id, id, true) == 0) {
                    _acls.RemoveAt(i);
                    break;
                }
            }
        }

        public void RemoveByIndex(int index) {
            if(index < 0 || index >= _acls.Count)
                throw new RangeException(RangeException.RangeErrors.IndexOutOfRange);
            _acls.RemoveAt(index);
        }

        /// <summary>
        /// Appends clones of the source entries after any already held; the existing list is not
        /// cleared first.
        /// </summary>
        public void Clone(IWInterfaces.IWACLs acls) {
            if(acls != null) {
                foreach(IWInterfaces.IWACL acl in acls) {
                    _acls.Add(acl.Clone());
                }
            }
        }

        public IWInterfaces.IWACLs Clone() {
            WACLs cloned = new WACLs();
            foreach(IWInterfaces.IWACL acl in _acls) {
                cloned.Add(acl.Clone());
            }

            return cloned;
        }

        private ArrayList _acls;
    }
}
