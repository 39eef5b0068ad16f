/*
 * Parses object IDs of the form "database!docnum.version" into partial WorkSite objects and
 * collects a command's selected objects. A context item may be a collection, a single object, an
 * ArrayList of objects or ID strings, or one ID string. ID strings go through the same parser,
 * which yields a WDocument when a document number is present and a WObject otherwise.
 */
using System;
using System.Collections;
using IWINTERFACENAMESPACE = daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace Com.daldaTia.iwCommandUtilities
{
    public class WIDManager
    {
        public WIDManager() { }
        /// <summary>
        /// Fills in a passed object from its own ID and, when the ID carries both a document and a
        /// version number, replaces the caller's reference with a document holding the parsed
        /// values.
        /// </summary>
        public static void GetPartialObjectInfoFromID(ref IWINTERFACENAMESPACE.IWObject wObj)
        {
            if (null == wObj || string.IsNullOrEmpty(wObj.ID))
                return;

            Log.TraceEnter();
            string objId = wObj.ID;
            string database = wObj.Database;
            long versionNum = 0;
            long docNum = 0;
            // The '!' must come after at least one character, so an ID beginning with '!' or
            // without one leaves the database as the object's own value.
            int seperatorIndex = objId.IndexOf('!');
            if (seperatorIndex > 0)
            {
                database = objId.Substring(0, seperatorIndex);
                // The dot is searched from the '!' onward, so a dot inside the database part is
                // ignored, and at least one character must follow it. For example, "DB!123.4"
                // gives separator 2 and dot 6, version text "4", and document text of Substring(3,
                // 3), which is "123".
                int secondSeperatorIndex = objId.IndexOf('.', seperatorIndex);
                if (secondSeperatorIndex > 0 && objId.Length > secondSeperatorIndex + 1)
                {
                    string versionText = objId.Substring(secondSeperatorIndex + 1);
                    if (FileUtil.IsNumeric(versionText))
                    {
                        versionNum = (long)Convert.ChangeType(versionText, typeof(long));
                    }
                    string docNumText = objId.Substring(seperatorIndex + 1, secondSeperatorIndex - seperatorIndex - 1);
                    if (FileUtil.IsNumeric(docNumText))
                    {
                        docNum = (long)Convert.ChangeType(docNumText, typeof(long));
                    }
                }
            }
            // Database is filled only when the object has none. A version or document number of
            // zero leaves the reference unchanged.
            if (!string.IsNullOrEmpty(database))
            {
                if (string.IsNullOrEmpty(wObj.Database)) { wObj.Database = database; }

                if (docNum > 0 && versionNum > 0)
                {
                    var wDoc = wObj as IWINTERFACENAMESPACE.IWDocument;
                    // A non-document object is replaced by a new WDocument that gets only these
                    // four values; nothing else from the original object is carried over.
                    if (!(wObj is IWINTERFACENAMESPACE.IWDocument) && wDoc == null) wDoc = new WDocument();
                    wDoc.Database = database;
                    wDoc.ID = objId;
                    wDoc.VersionNumber = versionNum;
                    wDoc.DocNum = docNum;
                    wObj = wDoc;
                }
            }
            Log.TraceExit();
            return;
        }
        /// <summary>
        /// String form of the same parser. Without a non-empty database it returns null. A document
        /// number of zero, as in "DB!abc" or "DB!123" without a dot, gives a WObject. Otherwise it
        /// gives a WDocument, whose VersionNumber may be 0 when the version text is not numeric.
        /// </summary>
        public static IWINTERFACENAMESPACE.IWObject GetPartialObjectInfoFromID(string docID)
        {
            if (string.IsNullOrEmpty(docID))
                return null;

            Log.TraceEnter();
            IWINTERFACENAMESPACE.IWObject iWObject = null;
            string database = string.Empty;
            long versionNum = 0;
            long docNum = 0;
            int seperatorIndex = docID.IndexOf('!');
            if (seperatorIndex > 0)
            {
                database = docID.Substring(0, seperatorIndex);
                int secondSeperatorIndex = docID.IndexOf('.', seperatorIndex);
                if (secondSeperatorIndex > 0 && docID.Length > secondSeperatorIndex + 1)
                {
                    string versionText = docID.Substring(secondSeperatorIndex + 1);
                    if (FileUtil.IsNumeric(versionText))
                    {
                        versionNum = (long)Convert.ChangeType(versionText, typeof(long));
                    }
                    string docNumText = docID.Substring(seperatorIndex + 1, secondSeperatorIndex - seperatorIndex - 1);
                    if (FileUtil.IsNumeric(docNumText))
                    {
                        docNum = (long)Convert.ChangeType(docNumText, typeof(long));
                    }
                }
            }
            if (!string.IsNullOrEmpty(database))
            {
                if (0 == docNum)
                    iWObject = new WObject(database, docID);
                else
                {
                    iWObject = new WDocument()
                    {
                        Database = database,
                        ID = docID,
                        VersionNumber = versionNum,
                        DocNum = docNum
                    };
                }
            }
            Log.TraceExit();
            return iWObject;
        }

        /// <summary>
        /// Looks up a named context item on the command and normalizes it to an IWObjects
        /// collection. It returns null when the item is absent or yields no objects.
        /// </summary>
        public static IWINTERFACENAMESPACE.IWObjects GetSelectedObjects(IWINTERFACENAMESPACE.IWCommand wCmd, string sContextItems)
        {
            Log.TraceEnter();
            // Throws with the parameter name "IWContextItems" whether the command or the item name
            // is the bad argument.
            if (wCmd == null || string.IsNullOrEmpty(sContextItems))
                throw new ArgumentNullException("IWContextItems");

            object ctxObject = wCmd.ContextItems?.ObjectByName(sContextItems);
            if (ctxObject == null)
            {
                Log.TraceExit(string.Format("missing context item: {0}.", sContextItems));
                return null;
            }

            IWINTERFACENAMESPACE.IWObjects wDocuments = ctxObject as IWINTERFACENAMESPACE.IWObjects;
            if (wDocuments != null)
            {
                Log.TraceExit();
                return wDocuments;
            }

            IWINTERFACENAMESPACE.IWObject wDocument = ctxObject as IWINTERFACENAMESPACE.IWObject;
            if (wDocument != null)
            {
                wDocuments = new WObjects();
                wDocuments.AddItem(wDocument);
            }

            if (wDocuments == null)
            {
                ArrayList list = ctxObject as ArrayList;
                if (list != null)
                {
                    // IWObject entries are added as they are, string entries are parsed as IDs,
                    // and every other entry type is skipped.
                    foreach (object item in list)
                    {
                        if (item is IWINTERFACENAMESPACE.IWObject)
                        {
                            if (null == wDocuments) wDocuments = new WObjects();
                            wDocuments.AddItem(item as IWINTERFACENAMESPACE.IWObject);
                        }
                        else if (item is string)
                        {
                            //string item, serializable
                            AddObjectFromID(ref wDocuments, item as string);
                        }
                    }
                }
                else
                {
                    string strWSObjects = ctxObject as string;
                    if (!string.IsNullOrEmpty(strWSObjects))
                    {//serializable string.
                        AddObjectFromID(ref wDocuments, strWSObjects);
                    }
                }
            }
            Log.TraceExit();
            return wDocuments;
        }

        /// <summary>
        /// Creates the collection lazily, so a list whose IDs all fail to parse leaves it null.
        /// </summary>
        private static void AddObjectFromID(ref IWINTERFACENAMESPACE.IWObjects wObjs, string id)
        {
            IWINTERFACENAMESPACE.IWObject wObj = GetPartialObjectInfoFromID(id);
            if (wObj != null)
            {
                if (wObjs == null) wObjs = new WObjects();
                wObjs.AddItem(wObj);
            }
        }
    }
}
