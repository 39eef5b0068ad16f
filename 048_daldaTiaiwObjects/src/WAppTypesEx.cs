/*
 * Wraps another IWAppTypes and, for single-extension lookups it cannot answer, asks the REST
 * client for the type and remembers the answer in a private list. ID lookups also consult that
 * list, while the batch and find methods only delegate to the wrapped collection.
 */
using System;
using System.Collections.Generic;
using daldaTia.IWInterfaces;

namespace daldaTia.iwObjects
{
    public class WAppTypesEx : IWAppTypes
    {
        private IWAppTypes AppTypes { get; set; }

        private IiClientV2 RestClient { get; set; }

        /// <summary>
        /// Grows by one entry per extension fetched over REST; entries are never removed.
        /// </summary>
        private List<IWAppType> mAppTypes = new List<IWAppType>();

        public WAppTypesEx(IWAppTypes appTypes, IiClientV2 restClient)
        {
            this.AppTypes = appTypes ?? throw new ArgumentNullException(nameof(appTypes));
            this.RestClient = restClient ?? throw new ArgumentNullException(nameof(restClient));
        }

        public IWAppType ItemByApp_Extension(string ext)
        {
            IWAppType item = this.AppTypes.ItemByApp_Extension(ext)
                ?? this.mAppTypes.Find((IWAppType x) => (string.Compare(x.App_Extension, ext, true) == 0));
            if (item == null)
            {
                string where = string.Empty;
                // The return code is discarded; success is judged only by whether outObj is an
                // IWAppTypes that contains the extension, and nothing is cached otherwise.
                _ = this.RestClient.GetAppTypes(null, out object outObj, 0, 0, ref where, ext);
                IWAppTypes iwAppTypes = outObj as IWAppTypes;
                item = iwAppTypes?.ItemByApp_Extension(ext);
                if (item != null)
                {
                    this.mAppTypes.Add(item);
                }
            }

            return item;
        }

        public IWAppType ItemByApp_ID(string ID)
        {
            // The cached list is compared with exact, case-sensitive equality, unlike the wrapped
            // lookup.
            return this.AppTypes.ItemByApp_ID(ID)
                ?? this.mAppTypes.Find((IWAppType x) => (x.ID == ID));
        }

        public IWAppType[] GetAppTypesByExtensions(string commaSeparated)
        {
            return this.AppTypes.GetAppTypesByExtensions(commaSeparated);
        }

        public string GetCommaSeparatedTypeIDsByExtensions(string commaSeparated)
        {
            return this.AppTypes.GetCommaSeparatedTypeIDsByExtensions(commaSeparated);
        }

        public IWAppType[] FindAppTypesByExtension(string extension)
        {
            return this.AppTypes.FindAppTypesByExtension(extension);
        }
    }
}
