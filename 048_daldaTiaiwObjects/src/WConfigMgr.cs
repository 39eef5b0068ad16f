using daldaTia.IWInterfaces;
using daldaTia.iwObjects.Properties;
using daldaTia.Utilities;
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Xml;

namespace daldaTia.iwObjects
{
    /// <summary>
    /// This class reads and configures the various options from a configuration XML file.
    /// It exposes an interface, which can be used by daldaTia Work Web application to retrieve the configuration read.
    /// </summary>
    
    [ComVisible(true)]
    [Guid("0C66BAEA-9BD7-4341-B4D2-2A86C8876BED")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("daldaTia.iwObjects.WConfigMgr")]
    public class WConfigMgr : IWConfigMgr
    {
        private WProductInfo _wsProductInfo;
        private WOptions _wsOptions;
        private WEvents _wsEvents;
        ResourceManager rm = Resources.ResourceManager;
        private String _applicationName;
        public WConfigMgr()
        {
           
        }

        public String ApplicationName
        {
            get { return _applicationName; }
            set { this._applicationName = value; }
        }
        public void RetrieveConfigInformation(string configFileName)
        {
            if (String.IsNullOrEmpty(configFileName))
            {
                return;
            }

            if (!File.Exists(configFileName))
            {
                return;
            }
            Log.Debug("RetrieveConfigInformation filename:" + configFileName);
            var document = new XmlDocument();
            // Setting the resolver to null stops the loader from fetching external DTDs or
            // entities referenced by the file.
            document.XmlResolver = null;
            try
            {
                // Parse failures are logged and end the load, leaving any earlier settings
                // untouched.
                document.Load(configFileName);
            }
            catch (Exception exception)
            {
                Log.PublishException(ExceptionType.T_iWSFramework, exception, "RetrieveConfigInformation");
                return;
            }
            RetrieveConfigInformation(document);
        }
        public void RetrieveConfigInformation(XmlDocument configDocument)
        {
            if (configDocument == null)
            {
                return;
            }

            // Each section is read only once per instance; any failure in a later section is
            // swallowed, so sections already read stay set.
            try
            {
                GetProductConfigInfo(configDocument);
                GetOptionSettings(configDocument);
                GetEventsSettings(configDocument);

            }
            catch (Exception)
            {
            }
        }
        /**
           * Configures the product version info class.
           * @param configDocument {@link nwebStaticObjects.WConfigMgr#RetrieveConfigInformation(String)} function posts the xml document.
           */
        private void GetProductConfigInfo(XmlDocument configDocument)
        {
            // Product info is filled once; later calls keep the first values even when another
            // file is loaded.
            if (_wsProductInfo != null)
            {
                return;
            }
            var xPath = "configuration/productInfo";
            XmlElement argNode = null;

            try
            {
                argNode = (XmlElement)configDocument.SelectSingleNode(xPath);
            }
            catch (Exception)
            {
            }

            if (argNode == null)
            {
                return;
            }

            // The object is created as soon as the element exists, so an element without
            // recognised attributes still yields empty product info.
            _wsProductInfo = new WProductInfo();
            XmlAttributeCollection attributes = argNode.Attributes;
            if (attributes == null)
            {
                return;
            }
            // Attribute names are matched ignoring case; a repeated name keeps the last value.
            for (int i = 0; i < attributes.Count; i++)
            {
                XmlAttribute xmlAttribute1 = attributes[i];
                if (String.Compare(xmlAttribute1.Name, "company", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    _wsProductInfo.CompanyName = xmlAttribute1.Value;
                }

                if (String.Compare(xmlAttribute1.Name, "suitename", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    _wsProductInfo.SuiteName = xmlAttribute1.Value;
                }
                if (String.Compare(xmlAttribute1.Name, "suiteVersion", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    _wsProductInfo.SuiteVersion = xmlAttribute1.Value;
                }
                if (String.Compare(xmlAttribute1.Name, "productName", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    _wsProductInfo.ProductName = xmlAttribute1.Value;
                }
                if (String.Compare(xmlAttribute1.Name, "productVersion", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    _wsProductInfo.ProductVersion = xmlAttribute1.Value;
                }
            }
        }

        public IWProductInfo GetProductInfo()
        {
            return _wsProductInfo;
        }

        /// <summary>
        /// Gets the option settings from the configuration xml file.
        /// </summary>
        /// <param name="configDocument">An xml document posted by i.Work Web Object initializer</param>
        private void GetOptionSettings(XmlDocument configDocument)
        {
            if (_wsOptions != null)
            {
                return;
            }

            var xPath = "configuration/ws_options";
            XmlElement argNode = null;

            try
            {
                argNode = (XmlElement)configDocument.SelectSingleNode(xPath);
            }
            catch (Exception)
            {

            }

            if (argNode == null)
            {
                return;
            }

            // The options object exists once the ws_options element exists, even when it has no
            // ws_option children.
            _wsOptions = new WOptions();

            xPath = "configuration/ws_options" + "/" + "ws_option";
            var xmlNodeListWsOptions = configDocument.SelectNodes(xPath);
            if (xmlNodeListWsOptions == null || xmlNodeListWsOptions.Count <= 0)
            {
                return;
            }

            for (int i = 0; i < xmlNodeListWsOptions.Count; i++)
            {
                var iWsOption = new WOption();
                XmlNode xmlNodeDescription = xmlNodeListWsOptions.Item(i);
                XmlAttributeCollection attributes = xmlNodeDescription.Attributes;
                XmlNodeList nodeList;
                if (attributes == null)
                {
                    continue;
                }
                for (int j = 0; j < attributes.Count; j++)
                {
                    XmlAttribute xmlAttribute1 = attributes[j];
                    if (String.Compare(xmlAttribute1.Name, "Name", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        iWsOption.Name = xmlAttribute1.Value;
                    }
                    if (String.Compare(xmlAttribute1.Name, "applyToAll", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        // Only "true" in any case turns this on; other values, including "1",
                        // leave it false.
                        iWsOption.ApplyToAll = String.Compare(xmlAttribute1.Value, "true", StringComparison.OrdinalIgnoreCase) == 0;
                    }
                }
                nodeList = xmlNodeDescription.ChildNodes;
                if (nodeList != null && nodeList.Count > 0)
                {
                    var optionKeys = new WOptionKeys();
                    for (int j = 0; j < nodeList.Count; j++)
                    {
                        var node = nodeList.Item(j);
                        if (node == null)
                        {
                            // A null item ends the scan of the remaining children.
                            break;
                        }
                        XmlAttributeCollection attributeCollection = node.Attributes;
                        // Text and comment children carry no attributes and are skipped, so only
                        // element children become settings.
                        if (attributeCollection == null)
                        {
                            continue;
                        }

                        var contextItem = new WContextItem();
                        for (var k = 0; k < attributeCollection.Count; k++)
                        {
                            if (String.Compare(attributeCollection[k].Name, "name", StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                contextItem.Name = attributeCollection[k].Value;
                            }

                            if (String.Compare(attributeCollection[k].Name, "value", StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                contextItem.Object = attributeCollection[k].Value;
                            }
                        }

                        // Inner XML of a setting overrides its value attribute; for example a
                        // child element inside the setting wins over value="x".
                        if (!String.IsNullOrEmpty(node.InnerXml))
                        {
                            contextItem.Object = node.InnerXml;
                        }

                        optionKeys.Add(contextItem);
                    }
                    iWsOption.OptionNameValueCollection = optionKeys;
                }

                _wsOptions.Add(iWsOption);
            }

        }

        public IWOptions GetWSOptions()
        {
            return _wsOptions;
        }
        private void GetEventsSettings(XmlDocument configDocument)
        {
            if (_wsEvents != null)
            {
                return;
            }

            var xPath = "configuration/ws_commands";
            XmlElement argNode = null;

            try
            {
                argNode = (XmlElement)configDocument.SelectSingleNode(xPath);

            }
            catch (Exception)
            {
            }

            if (argNode == null)
            {
                return;
            }

            XmlAttributeCollection attributes = argNode.Attributes;

            string globalAssemblyName = null;
            // If assemblyName appears more than once, the last loadable value becomes the default.
            for (int i = 0; i < attributes.Count; i++)
            {
                XmlAttribute xmlAttribute = attributes[i];
                if (String.Compare(xmlAttribute.Name, "assemblyName", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // Assembly.Load throws when the assembly cannot be found; the exception ends
                    // the whole events section through the caller's catch.
                    Assembly wsAssembly = Assembly.Load(xmlAttribute.Value);
                    if (wsAssembly != null)
                    {
                        globalAssemblyName = xmlAttribute.Value;
                    }
                }
            }

            // The events object is created before commands are read, so an empty ws_commands still
            // yields an empty collection.
            _wsEvents = new WEvents();
            xPath = "configuration/ws_commands" + "/" + "ws_command";
            var xmlNodeListComdSpecs = configDocument.SelectNodes(xPath);
            if (xmlNodeListComdSpecs == null || xmlNodeListComdSpecs.Count <= 0)
            {
                return;
            }

            for (var i = 0; i < xmlNodeListComdSpecs.Count; i++)
            {
                var wsEvent = new WEvent();
                XmlAttributeCollection commAttributes = xmlNodeListComdSpecs.Item(i).Attributes;

                for (var j = 0; j < commAttributes.Count; j++)
                {
                    XmlAttribute xmlAttribute = commAttributes[j];
                    // Empty attribute values are ignored so they cannot overwrite a value or clear
                    // the default assembly.
                    if (String.Compare(xmlAttribute.Name, "idWs", StringComparison.OrdinalIgnoreCase) == 0
                        && xmlAttribute.Value != "")
                    {
                        wsEvent.EventId = xmlAttribute.Value;
                    }
                    else if (String.Compare(xmlAttribute.Name, "onAction", StringComparison.OrdinalIgnoreCase) == 0
                         && xmlAttribute.Value != "")
                    {
                        wsEvent.OnAction = xmlAttribute.Value;
                    }
                    else if (String.Compare(xmlAttribute.Name, "assemblyName", StringComparison.OrdinalIgnoreCase) == 0
                         && xmlAttribute.Value != "")
                    {
                        wsEvent.AssemblyName = xmlAttribute.Value;
                    }
                }

                // Commands without an id are dropped; commands without their own assembly use the
                // default from ws_commands, which may be null.
                if (wsEvent.EventId != null)
                {
                    if (wsEvent.AssemblyName == null)
                    {
                        wsEvent.AssemblyName = globalAssemblyName;
                    }

                    _wsEvents.Add(wsEvent);
                }
            }
        }

        public IWEvents GetWSEvents()
        {
            return _wsEvents;
        }
    }

    /// <summary>
    ///  This is an internal class. A Configuration Option has a collection of iw_contextItem objects.
    /// So to store all the name value pairs read form the XML file, one needs a structure which can contain a name and an object
    /// A contextItem can be created in a IW Work Web Application and given to register to IW Work Web framework api.
    /// </summary>
    [ComVisible(true)]
    [Guid("87B40334-F8BD-4B6D-A663-0381399EA653")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("daldaTia.iwObjects.WContextItem")]
    [DefaultMember("Name")]
    [Serializable]
    public sealed class WContextItem : IWContextItem
    {
        public WContextItem()
        { }

        public WContextItem(string name, object obj)
        {
            Name = name;
            Object = obj;
        }
        /// <summary>
        /// Name of the context item. 
        /// This is the key and the object is the value.
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        ///  the value of the context item. 
        ///  this can be any object that a Work Web developer want to store in the context object.
        ///  this might be a database connection object or anything.
        /// </summary>
        public object Object { get; set; }

        /// <summary>
        /// This options is used to set the cache option for the context item
        /// </summary>
        public IWEnumCacheOption EnumCachingOption { get; set; }

        /// <summary>
        /// It allows to associate a string with the context item. A string can be a customer id or the WD document number.
        /// A Work Web application use this to put the context item in a protected context. Protected means only the caller can
        /// remove, modify or edit the context item.
        /// </summary>
        public string Key { get; set; }
    }

    /// <summary>
    /// This is a class implementation of the Iw_ContextItems interface.
    /// It is a collection of all the objects which can be used to Work Web Object initilizer 
    /// cache objects to be used by the calling application.
    /// All the property/method descriptions are present in the IW_ContextItems interfaces.
    /// </summary>
    [ComVisible(true)]
    [Guid("B02506DC-A2EB-4565-978C-09C329098122")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("daldaTia.iwObjects.WContextItems")]
    [Serializable]
    public sealed class WContextItems : IWContextItems, IEnumerable
    {
        /// <summary>
        /// represent the caller for the context item
        /// </summary>
        [field: NonSerialized]
        public event ContextItemBeforeRemoveCallbackHandler ContextItemBeforeRemove;
        [field: NonSerialized]
        public event ContextItemRemovedCallbackHandler ContextItemRemoved;

        private ArrayList m_aObjectList;
        private Hashtable m_aObjectHash;
        private bool m_HiddenCacheExisted;
        private bool m_RemoveByOwnerCacheExisted;
        private string m_Creator;

        /// <summary>
        /// Constructor
        /// </summary>
        public WContextItems()
        {
            m_aObjectList = new ArrayList();
            m_aObjectHash = new Hashtable();
            m_HiddenCacheExisted = false;
            m_RemoveByOwnerCacheExisted = false;
        }

        /// <summary>
        /// Initilizes the Context Object Type
        /// </summary>
        /// <param name="type"></param>
        public WContextItems(string type)
        {
            m_aObjectList = new ArrayList();
            m_aObjectHash = new Hashtable();
            m_HiddenCacheExisted = false;
            m_RemoveByOwnerCacheExisted = false;
            m_Creator = type;
        }

        /// <summary>
        /// Find Context item by index
        /// </summary>
        /// <param name="index">context item index</param>
        /// <returns>IWContentItem object</returns>
        public IWContextItem ItemByIndex(int index)
        {
            return ItemByIndex( null, index);
        }

        public IWContextItem ItemByIndex(string key, int index)
        {
            if (index < 0 || index >= m_aObjectList.Count)
            {
                return null;
            }

            var ctxItem = m_aObjectList[index] as WContextItem;

            if (ctxItem != null)
            {
                // Index access also respects context protection: the caller's key must equal the
                // item's Key and the combined entry must still exist in the hash.
                if (ctxItem.EnumCachingOption == IWEnumCacheOption.CachePersistentByContext && ctxItem.Key != key)
                {
                    return null;
                }

                if (ctxItem.EnumCachingOption == IWEnumCacheOption.CachePersistentByContext
                    && !m_aObjectHash.ContainsKey(GetHashKey(key, ctxItem.Name)))
                {
                    return null;
                }
            }

            return ctxItem;
        }

        /// <summary>
        /// Find context item in the context collection by name
        /// </summary>
        /// <param name="name">context item name</param>
        /// <returns>IWContextItem object</returns>
        public IWContextItem ItemByName(string name)
        {
            return ItemByName(null, name);
        }

        public IWContextItem ItemByName(string key, string name)
        {
            if (String.IsNullOrWhiteSpace(name))
            {
                return null;
            }

            IWContextItem contextItem = null;
            bool fromProtectedElement = false;
            string unifiedKeyName = name.Trim().ToLowerInvariant();
            // A non-blank key is tried first against the combined "key.name" entry; only when that
            // is absent does the lookup fall back to the plain lowercased name.
            if (!String.IsNullOrWhiteSpace(key) && m_aObjectHash.ContainsKey(GetHashKey(key, unifiedKeyName)))
            {
                fromProtectedElement = true;
                contextItem = (IWContextItem)m_aObjectHash[GetHashKey(key, unifiedKeyName)];
            }
            else if (m_aObjectHash.Contains(unifiedKeyName))
            {
                contextItem = (WContextItem)m_aObjectHash[unifiedKeyName];
            }

            if (contextItem != null)
            {
                // Can only get a context item whose option 
                // is cachePersistentByContext if it belongs to the caller
                if (!(contextItem.EnumCachingOption == IWEnumCacheOption.CachePersistentByContext) && fromProtectedElement)
                {
                    return null;
                }
                // Fail to find the cachePersistentByContext if it doesn't belong to the caller
                else if (contextItem.EnumCachingOption == IWEnumCacheOption.CachePersistentByContext && !fromProtectedElement)
                {
                    return null;
                }
                else
                {
                    return contextItem;
                }
            }

            return null;
        }

        /// <summary>
        /// Find the object which is in the collection as the wrapper of the item for the name
        /// </summary>
        /// <param name="name">context item name</param>
        /// <returns>stored context item object</returns>
        public Object ObjectByName(string key, string name)
        {
            IWContextItem contextItem = ItemByName(key, name);
            if (contextItem != null)
            {
                return contextItem.Object;
            }

            return null;
        }

        public Object ObjectByName(string name)
        {
            IWContextItem contextItem = ItemByName(null, name);
            if (contextItem != null)
            {
                return contextItem.Object;
            }

            return null;
        }

        /// <summary>
        /// Find the object which is in the collection as the wrapper of the item for the index
        /// </summary>
        /// <param name="index">context item index</param>
        /// <returns>stored context item object</returns>
        public Object ObjectByIndex(int index)
        {
            IWContextItem contextItem = ItemByIndex(null, index);
            if (contextItem != null)
            {
                return contextItem.Object;
            }

            return null;
        }

        /// <summary>
        /// Add a new item to the context object
        /// </summary>
        /// <param name="sName">IGX_Context object name</param>
        /// <param name="cachingObject">IGX_Context object</param>
        public void Add(String sName, Object cachingObject)
        {
            AddProtectedObject(null, sName, cachingObject, IWEnumCacheOption.CacheOneTime);
        }

        /// <summary>
        /// Add a new context item to the context object
        /// </summary>
        /// <param name="key">key associated with the context item</param>
        /// <param name="name">name of the context item object</param>
        /// <param name="contextItemObject">context item to store</param>
        /// <param name="cacheContextItemOption">option of the cache</param>
        public void AddProtectedObject(string key, String name,
            object contextItemObject, IWEnumCacheOption cacheContextItemOption)
        {
            // A null object or an empty name is ignored silently, so nothing is added and no
            // exception is raised.
            if (contextItemObject == null || String.IsNullOrEmpty(name))
            {
                return;
            }

            // Any option other than one-time caching needs a key, because the key is what later
            // allows the owner or context to read or remove the entry.
            if (cacheContextItemOption != IWEnumCacheOption.CacheOneTime && String.IsNullOrEmpty(key))
            {
                throw new Exception(Resources.E_TYPE_IS_REQUIRED);
            }

            var unifiedkeyName = name.Trim().ToLowerInvariant();
            // Set caching context item with the 'protected context'
            if (cacheContextItemOption == IWEnumCacheOption.CachePersistentByContext)
            { 
                // Context-protected entries are stored under "key.name" so the same name can exist
                // once per context and once unprotected; for example key "A" and name " Title "
                // give "a.title".
                unifiedkeyName = GetHashKey(key, unifiedkeyName);
            }

            // An existing entry under the same hash key is first handed to the replace step; if
            // that step refuses or a listener cancels, the new value is dropped and the old one
            // stays.
            if (m_aObjectHash.ContainsKey(unifiedkeyName)
                && !ReplaceContextItemByName(key, unifiedkeyName, cacheContextItemOption))
            {
                return;
            }

            if (cacheContextItemOption == IWEnumCacheOption.CachePersistentByContext && !m_HiddenCacheExisted)
            {
                m_HiddenCacheExisted = true;
            }

            if (cacheContextItemOption == IWEnumCacheOption.CachePersistentByOwner && !m_RemoveByOwnerCacheExisted)
            {
                m_RemoveByOwnerCacheExisted = true;
            }

            var ctxItem = new WContextItem();
            ctxItem.Name = name;
            ctxItem.Object = contextItemObject;
            ctxItem.EnumCachingOption = cacheContextItemOption;
            ctxItem.Key = key;
            m_aObjectList.Add(ctxItem);
            m_aObjectHash.Add(unifiedkeyName, ctxItem);
        }

        #region Helpers
        /// <summary>
        /// Append a IWContextItem object to the existing collection of the WContextItems object.
        /// Addtional context item cannot be appended.
        /// </summary>
        /// <param name="contextCol">the IW_ContextItems collection object which holds a bunch of 
        /// caching objects</param>
        public void Append(IWContextItems contextCol)
        {
            if (contextCol != null && contextCol.Count > 0)
            {
                for (int i = 0; i < contextCol.Count; i++)
                {
                    IWContextItem ctxItem = contextCol.ItemByIndex(i);
                    if (ctxItem == null)
                    {
                        continue;
                    }
                    // Each item is re-added with its own key and option, so protection carries
                    // over; items with null objects or empty names are skipped by the add.
                    AddProtectedObject(ctxItem.Key, ctxItem.Name, 
                        ctxItem.Object, ctxItem.EnumCachingOption);
                }
            }
        }

        /// <summary>
        /// Replace all of the context items with the speified collection.
        /// All of the context items in this collection including owner context items
        /// will be replaced. This method should be used only by iWeb internally to update
        /// the context item collection.
        /// </summary>
        /// <param name="contextCol">the IW_ContextItems collection object which will replace the current one</param>
        public void Replace(IWContextItems contextCol)
        {
            // Replacing with itself is skipped, since clearing first would empty the source before
            // it is appended back.
            if (!Equals(contextCol))
            {
                // Clear only acts for the creator key, so when the creator is unset or differs,
                // Append adds onto the existing items.
                Clear(m_Creator);
                Append(contextCol);
            }
        }

        /// <summary>
        /// Remove a cached objet from the context object collection by its name 
        /// </summary>
        /// <param name="sName">name of the cached context object</param>
        public bool RemoveByName(string name)
        {
            return RemoveByName(null, name);
        }

        /// <summary>
        /// This method is used by an object to remove the object he cached. 
        /// This requires the key to protect the object he cached from malicious removing from anonymous objects.
        /// </summary>
        /// <param name="key">key associated with the context item</param>
        /// <param name="name">name of the context item object</param>
        /// <returns>true, if removes context item object; false, if not</returns>
        public bool RemoveProtectedObjectByName(string key, string name)
        {
            if (String.IsNullOrWhiteSpace(key))
            {
                return false;
            }

            return RemoveByName(key, name);
        }

        public bool RemoveByName(string key, string name)
        {
            if (String.IsNullOrWhiteSpace(name))
            {
                return false;
            }

            string combinedKey = null;
            WContextItem ctxItem = null;
            string unifiedKeyName = name.Trim().ToLowerInvariant();
            // The keyed branch only yields a removal target when the entry is context-protected
            // and its stored name matches ignoring case; otherwise removal fails rather than
            // falling back to the plain name.
            if (!String.IsNullOrWhiteSpace(key) && m_aObjectHash.ContainsKey(GetHashKey(key, unifiedKeyName)))
            {
                ctxItem = m_aObjectHash[GetHashKey(key, unifiedKeyName)] as WContextItem;
                if (ctxItem.EnumCachingOption == IWEnumCacheOption.CachePersistentByContext
                    && String.Compare(ctxItem.Name, name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    combinedKey = GetHashKey(key, unifiedKeyName);
                }
            }
            else if (m_aObjectHash.ContainsKey(unifiedKeyName))
            {
                ctxItem = (WContextItem)m_aObjectHash[unifiedKeyName];
                combinedKey = unifiedKeyName;
            }

            if (String.IsNullOrWhiteSpace(combinedKey))
            {
                return false;
            }
            return RemoveContextItemObject(combinedKey, key, name);
        }

        private bool RemoveContextItemObject(string combinedKey, string key, string name)
        {
            bool Canceled = false;

            // The stored item is fetched again by the combined key rather than trusted from the
            // caller, so a stale or foreign item reference cannot remove whatever now sits under
            // that key.
            WContextItem ctxItem = (WContextItem)m_aObjectHash[combinedKey];
            if (ctxItem == null)
            {
                return false;
            }

            if (ctxItem.EnumCachingOption == IWEnumCacheOption.CachePersistentByContext)
            {
                // A context-protected entry is only removed when the caller's key rebuilds exactly
                // the stored combined key; for example key "Doc1" and name "Title" must give
                // "doc1.title".
                if (String.IsNullOrWhiteSpace(key) || !combinedKey.Equals(GetHashKey(key, name)))
                {
                    return false;
                }
            }
            if (ctxItem.EnumCachingOption == IWEnumCacheOption.CachePersistentByOwner)
            {
                // An owner-protected entry keeps its plain name as hash key, so ownership is
                // checked against the stored Key instead; an empty key never matches.
                if (String.IsNullOrEmpty(key) || ctxItem.Key != key)
                {
                    return false;
                }
            }

            var unifiedKeyName = name.Trim().ToLowerInvariant();
            if (String.Compare(ctxItem.Name, unifiedKeyName, StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }

            // Listeners may cancel through the ref flag; when they do, nothing is removed but the
            // method still returns true.
            FireBeforeRemoveNotification(name, ctxItem.Object, IWEnumRemoveContextItemReason.CtxReasonRemoveCtxItemObject, ref Canceled);
            if (!Canceled)
            {
                // The hash and the list are both updated so that index lookups and name lookups
                // keep seeing the same set of items.
                m_aObjectHash.Remove(combinedKey);
                m_aObjectList.Remove(ctxItem);

                // The removed notification is raised before the stored object is cleared, so
                // listeners still receive the value that left the collection.
                FireRemovedNotification(name, ctxItem.Object, IWEnumRemoveContextItemReason.CtxReasonRemoveCtxContextCollection);
                ctxItem.Object = null;
                ctxItem = null;
            }

            return true;
        }

        /// <summary>
        /// Remove a cached objet from the context object collection by its value 
        /// </summary>
        /// <param name="element">value of the cached context object</param>
        public bool RemoveByObject(object element)
        {
            return RemoveObjectByObject(null, element);
        }

        /// <summary>
        /// This method is used by an object to remove the object he cached. 
        /// This requires the key to protect the object he cached from malicious removing from anonymous objects.
        /// </summary>
        /// <param name="key">key associated with the context item</param>
        /// <param name="element">context item object</param>
        /// <returns>true, if removes context item object; false, if not</returns>
        public bool RemoveProtectedObjectByObject(string key, object element)
        {
            if (String.IsNullOrWhiteSpace(key))
            {
                return false;
            }

            return RemoveObjectByObject(key, element);
        }

        private bool RemoveObjectByObject(string key, object element)
        {
            if (element == null)
            {
                return false;
            }

            bool Canceled = false;

            IWContextItem ctxItem = element as IWContextItem;
            if (ctxItem != null && ctxItem.Name != null)
            {
                if (m_aObjectList.Contains(element))
                {
                    string combinedKey = String.Empty;
                    // For context-protected items the combined key is tried first, and the plain
                    // lowercased name is used when no such combined entry exists.
                    if (ctxItem.EnumCachingOption == IWEnumCacheOption.CachePersistentByContext)
                    {
                        combinedKey = GetHashKey(ctxItem.Key, ctxItem.Name);
                        if (!m_aObjectHash.ContainsKey(combinedKey))
                        {
                            combinedKey = ctxItem.Name.ToLowerInvariant();
                        }
                    }
                    else
                    {
                        combinedKey = ctxItem.Name.ToLowerInvariant();
                    }

                    // The result reflects whether removal was attempted successfully; a listener
                    // cancel still reports true.
                    Canceled = RemoveContextItemObject(combinedKey, key, ctxItem.Name);
                }
            }
            else
            {
                for (int i = 0; i < m_aObjectList.Count; i++)
                {
                    ctxItem = (IWContextItem)m_aObjectList[i];
                    // Objects are matched by reference, and only the first match the caller's key
                    // may remove is taken.
                    if (ctxItem.Object == element)
                    {
                        // Owner and context protected entries are skipped unless the caller's key
                        // equals the stored Key, so the search continues to a later match.
                        if (ctxItem.EnumCachingOption == IWEnumCacheOption.CachePersistentByOwner && ctxItem.Key != key)
                        {
                            continue;
                        }
                        if (ctxItem.EnumCachingOption == IWEnumCacheOption.CachePersistentByContext && ctxItem.Key != key)
                        {
                            continue;
                        }

                        string combinedKey = ctxItem.Name.ToLowerInvariant();
                        if (ctxItem.EnumCachingOption == IWEnumCacheOption.CachePersistentByContext)
                        {
                            combinedKey = GetHashKey(ctxItem.Key, ctxItem.Name);
                        }
                        if (m_aObjectHash.ContainsKey(combinedKey))
                        {
                            Canceled = RemoveContextItemObject(combinedKey, ctxItem.Key, ctxItem.Name);
                            break;
                        }    
                    }
                }
            }

            return Canceled;
        }

        /// <summary>
        /// Remove a cached objet from the context object collection by its index
        /// </summary>
        /// <param name="index">index of the cached context object </param>
        /// <returns></returns>
        public bool RemoveByIndex(int index)
        {
            return RemoveObjectByIndex(null, index);
        }

        /// <summary>
        /// This method is used by an object to remove the object he cached. 
        /// This requires the key to protect the object he cached from malicious removing from anonymous objects.
        /// </summary>
        /// <param name="key">key associated with the context item</param>
        /// <param name="name">index of the context item object</param>
        /// <returns>true, if removes context item object; false, if not</returns>
        public bool RemoveProtectedObjectByIndex(string key, int index)
        {
            if (String.IsNullOrEmpty(key))
            {
                return false;
            }

            return RemoveObjectByIndex(key, index);
        }

        /// <summary>
        /// Check to see if the context object is created by the system
        /// </summary>
        /// <param name="type">name of the system check</param>
        /// <returns>true, if created by the specified context; false, if not</returns>
        public bool IsIWContextOwner(string type)
        {
            // The comparison ignores case, so "Work Web" and "work web" name the same owner.
            return String.Compare(m_Creator, type, true) == 0;
        }

        /// <summary>
        /// Clear all context items
        /// </summary>
        /// <param name="ownerKey">key of the context owner</param>
        public void Clear(String ownerKey)
        {
            // Only the creator can clear; a null creator matches a null owner key.
            if (m_Creator != ownerKey)
            {
                return;
            }
            m_aObjectList.Clear();
            m_aObjectHash.Clear();
            m_HiddenCacheExisted = false;
            m_RemoveByOwnerCacheExisted = false;
        }

        /// <summary>
        /// Set the protection key, when the key is set, no more key will allowed to change to prevent malicious attacks
        /// FYI, the key could be 'Total Manager'/'Work Web'/'DeskSite Manager' or any other identifier
        /// </summary>
        public string ProtectionKey
        {
            set
            {
                // The creator can be set once; later assignments are ignored, including when it
                // was given in the constructor.
                if (m_Creator == null)
                {
                    m_Creator = value;
                }
            }
        }

        /// <summary>
        /// Get the count of the objects in the context object collection.
        /// </summary>
        public int Count
        {
            get
            {
                return m_aObjectList.Count;
            }
        }

        private bool RemoveObjectByIndex(string key, int index)
        {
            if (index >= m_aObjectList.Count || index < 0)
            {
                return false;
            }

            var ctxItem = (IWContextItem)m_aObjectList[index];
            if (ctxItem == null)
            {
                return false;
            }
            // Protected entries at this index are refused unless the caller's key matches, and
            // then no other index is tried.
            if (ctxItem.EnumCachingOption == IWEnumCacheOption.CachePersistentByOwner && ctxItem.Key != key)
            {
                return false;
            }
            if (ctxItem.EnumCachingOption == IWEnumCacheOption.CachePersistentByContext && ctxItem.Key != key)
            {
                return false;
            }

            string combinedKey = ctxItem.Name.ToLowerInvariant();
            if (ctxItem.EnumCachingOption == IWEnumCacheOption.CachePersistentByContext)
            {
                combinedKey = GetHashKey(ctxItem.Key, ctxItem.Name);
            }
            if (!m_aObjectHash.ContainsKey(combinedKey))
            {
                return false;
            }

            return RemoveContextItemObject(combinedKey, ctxItem.Key, ctxItem.Name);
        }

        private bool ReplaceContextItemByName(string key, string combinedKey, IWEnumCacheOption enumContextOpt)
        {
            // Returning true when no entry exists lets the add go ahead as a plain insert.
            if (m_aObjectHash.ContainsKey(combinedKey.ToLowerInvariant()))
            {
                var ctxItem = (IWContextItem)m_aObjectHash[combinedKey];
                // Owner-protected entries can only be replaced by the same key; context-protected
                // entries are already keyed per context, so no extra check is needed.
                if (ctxItem.EnumCachingOption == IWEnumCacheOption.CachePersistentByOwner
                    && key != ctxItem.Key)
                {
                    return false;
                }

                var obj = ctxItem.Object;
                bool Canceled = false;
                // Replacement raises the same cancellable notification as removal, with a replace
                // reason, so listeners can keep the old value.
                FireBeforeRemoveNotification(ctxItem.Name, obj, IWEnumRemoveContextItemReason.CtxReasonReplaceCtxItem, ref Canceled);

                if (!Canceled)
                {
                    m_aObjectList.Remove(ctxItem);
                    m_aObjectHash.Remove(combinedKey.ToLowerInvariant());

                    FireRemovedNotification(ctxItem.Name, obj, IWEnumRemoveContextItemReason.CtxReasonRemoveCtxContextCollection);

                    return true;
                }

                return false;
            }
            else
            {
                return true;
            }
        }

        private void FireBeforeRemoveNotification(String name, 
            Object _object, IWEnumRemoveContextItemReason reason, ref Boolean Canceled)
        {
            // Without a subscriber Canceled stays false and removal proceeds.
            if (ContextItemBeforeRemove != null)
            {
                var callback = new ContextItemBeforeRemoveCallback(name, _object, reason);
                ContextItemBeforeRemove(this, callback);
                Canceled = callback.Cancel;
            }
        }

        private void FireRemovedNotification(String name,
             Object _object, IWEnumRemoveContextItemReason reason)
        {
            if (ContextItemRemoved != null)
            {
                var callback = new ContextItemRemovedCallback(name, _object, reason);
                ContextItemRemoved(this, callback);
            }
        }

        /// <summary>
        /// A blank key gives just the trimmed, lowercased name, and a blank name gives "key."
        /// alone; both parts are lowercased so lookups ignore case and surrounding spaces.
        /// </summary>
        private string GetHashKey(string key, string name)
        {
            string combinedKey = null;
            if (!String.IsNullOrWhiteSpace(key))
            {
                combinedKey = key.Trim().ToLowerInvariant() + ".";
            }

            if (!String.IsNullOrWhiteSpace(name))
            {
                combinedKey += name.Trim().ToLowerInvariant();
            }

            return combinedKey;
        }
        #endregion

        public IEnumerator GetEnumerator()
        {
            return m_aObjectList.GetEnumerator();
        }
    }

    [ComVisible(true)]
    [Guid("38347C98-FB2C-4B9B-ADCD-EEF1712B3B5C")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("daldaTia.iwObjects.WCustomAttributes")]
    [DefaultMember("Count")]
    [Serializable]
    public class WCustomAttributes : IWCustomAttributes, IEnumerable
    {
        readonly ArrayList m_list = new ArrayList();

        public int Count { get { return m_list.Count; } }
        public void AddItem(IWCustomAttribute data)
        {
            m_list.Add(data);
        }

        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public IEnumerator GetEnumerator()
        {
            return m_list.GetEnumerator();
        }

        public IWCustomAttribute ItemByIndex(int index)
        {
            // A negative index is not guarded here and fails on the list access.
            if (m_list.Count > index)
            {
                return (IWCustomAttribute)m_list[index];
            }

            return null;
        }


        public IWCustomAttribute ItemByName(string id)
        {
            foreach (IWCustomAttribute att in m_list)
            {
                // Names are compared exactly with case, and the first match wins.
                if (att.Name == id)
                {
                    return att;
                }
            }

            return null;
        }
    }

    //CustomAttribute definition
    [ComVisible(true)]
    [Guid("3D3C39CA-8F48-4F63-8645-4D6B6EC290DD")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("daldaTia.iwObjects.WCustomAttribute")]
    [DefaultMember("Name")]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [Serializable]
    public class WCustomAttribute : IWCustomAttribute
    {
        bool m_bEnable = true;
        string m_strID;
        string m_strDescription;
        IWCustomAttribute m_parent;
        WCustomAttributType m_wstype;

        public string Description
        {
            get { return m_strDescription; }
            set { m_strDescription = value; }
        }

        public bool Enabled
        {
            get { return m_bEnable; }
            set { m_bEnable = value; }
        }

        public string Name
        {
            get { return m_strID; }
            set { m_strID = value; }
        }
        public WCustomAttributType WSType
        {
            get { return m_wstype; }
            set { m_wstype = value; }
        }
        public IWCustomAttribute Parent
        {
            get { return m_parent; }
            set { m_parent = value; }
        }
    }
}
