/*
 * One occurrence of an OLE link, identified by a lower-cased link ID and a set of enabled feature
 * flags. The file name is derived lazily from the ID by FileUtil.JustFileOfLink and then cached.
 * WOleLinks matches this file name against link source names to group instances under one
 * WOleLink. Objects are built only through CreateInstance, which Clone also uses.
 */
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using System;

namespace daldaTia.iwObjects
{
    public class WOleLinkInstance : IWOleLinkInstance
    {
        #region Private members

        private string _cachedActualFileName;

        private string _nativeLinkId;

        private EnumOleLinkInstanceFeatures _enabledFeatures;

        #endregion

        #region constructors

        private WOleLinkInstance()
        {
            _cachedActualFileName = null;
            _nativeLinkId = null;
            _enabledFeatures = EnumOleLinkInstanceFeatures.None;
        }

        /// <summary>
        /// Throws on a null or empty ID. The ID is stored lower-cased, so LinkId does not return
        /// the caller's original casing.
        /// </summary>
        public static IWOleLinkInstance CreateInstance(string linkId, EnumOleLinkInstanceFeatures e)
        {
            if (string.IsNullOrEmpty(linkId))
            {
                throw new ArgumentNullException("linkId");
            }

            var instance = new WOleLinkInstance()
            {
                _enabledFeatures = e
            };
            instance.SetLinkSource(linkId);
            return instance;
        }

        #endregion

        #region Public member functions

        public string LinkId
        {
            get { return _nativeLinkId; }
        }

        public string ActualFileName
        {
            get { return InternalGetFileName; }
        }

        /// <summary>
        /// True when any of the given flags is enabled, not necessarily all of them. Example: with
        /// flags A and B enabled, a query for B|C returns true because B overlaps.
        /// </summary>
        public bool IsFeatureEnabled(EnumOleLinkInstanceFeatures e)
        {
            return ((_enabledFeatures & e) != EnumOleLinkInstanceFeatures.None);
        }

        public IWOleLinkInstance Clone()
        {
            return CreateInstance(_nativeLinkId, _enabledFeatures);
        }

        #endregion

        #region private members

        /// <summary>
        /// Clearing the cache makes the next ActualFileName read recompute the name from the new
        /// ID.
        /// </summary>
        private void SetLinkSource(string sValue)
        {
            // work::// or file:// or file path
            _nativeLinkId = sValue.ToLowerInvariant();
            _cachedActualFileName = null;
        }

        private string InternalGetFileName
        {
            get
            {
                // An empty result is not kept, so it is recomputed on each read.
                if (string.IsNullOrEmpty(_cachedActualFileName))
                {
                    _cachedActualFileName = FileUtil.JustFileOfLink(LinkId);
                }

                return _cachedActualFileName;
            }
        }

        #endregion
    }
}
