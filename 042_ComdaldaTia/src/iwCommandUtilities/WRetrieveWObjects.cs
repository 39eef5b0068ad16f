using System;
using System.Collections;

using daldaTia.Utilities;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;

namespace Com.daldaTia.iwCommandUtilities
{
    /// <summary>
    /// Provides helper methods to get SelectedWObjects or SelectedWObject from context.
    /// Or provides methods to get user selected workspace or other workobject randomly. 
    /// </summary>
    public class WRetrieveWObjects
    {
        // this could be multiple WObject context
        public static Func<IWContextItems, IWObjects, IWObjects> GetSeledWObjects { get; set; }
            = new Func<IWContextItems, IWObjects, IWObjects>((wContextItems, selectedObjects) =>
            {
                // The default context name also enables the single-object fallback below.
                return GetWObjectsFromContextItems(wContextItems, selectedObjects, "daldaTia.SelectedWObjects");
            });

		public static Func<IWContextItems, IWObjects, string, IWObjects> GetWObjectsFromContextItems { get; set; }
			= new Func<IWContextItems, IWObjects, string, IWObjects>((IWContextItems wContextItems, IWObjects selectedObjects, string contextItemName) =>
			{
				Log.TraceEnter(0);
				if (wContextItems == null)
				{
					Log.TraceExit(0);
					return null;
				}

				// Results are appended to the caller's collection when one is passed; a null one
				// is created lazily by AddToWObjects.
				IWObjects SelectedWObjects = selectedObjects;

				bool bDefaultSelectedWObjIfNoSelecteds = false;
                if (string.IsNullOrEmpty(contextItemName))
					contextItemName = "daldaTia.SelectedWObjects";
                // Only the default name, compared ignoring case, falls back to the single selected
                // object when the collection is absent.
                if (string.Compare(contextItemName, "daldaTia.SelectedWObjects", true) == 0)
					bDefaultSelectedWObjIfNoSelecteds = true;


                object obj = wContextItems.ObjectByName(contextItemName);
                // A whole collection in the context replaces the caller's collection instead of
                // merging into it.
                if (obj is IWObjects) // it is possileble use context_name_we_want as contextItemName not SelectedWObjects
                    SelectedWObjects = obj as IWObjects;
                else
                {
                    IWObject _wObject = obj as IWObject;
                    if (_wObject != null) // it is possileble use context_name_we_want as contextItemName not SelectedWObjects
                    {
                        AddToWObjects(ref SelectedWObjects, _wObject);
                    }
                    else if (obj == null && bDefaultSelectedWObjIfNoSelecteds)
                    {
                        IWObject _wSelectedObj = wContextItems.ObjectByName("daldaTia.SelectedWObject") as IWObject;
                        if (_wSelectedObj != null)
                        {
                            AddToWObjects(ref SelectedWObjects, _wSelectedObj);
                        }

                        // Returns null rather than an empty collection when neither context item
                        // yields an object.
                        if (SelectedWObjects == null || SelectedWObjects.Count == 0)
                        {
                            Log.TraceExit($"missing context item: {"daldaTia.SelectedWObjects"}.", 0);
                            return null;
                        }
                    }
                }



                // Runs on every path; when the context item is an ArrayList or ID string, its
                // entries are appended as objects or partial documents.
                SelectedWObjects = GetWObjectsFromIDArraies(SelectedWObjects, obj);

				Log.TraceExit(0);

				return SelectedWObjects;
			});



		/// <summary>
		/// Get user selected iWObject from the context items.
		/// </summary>
		public static Func<IWContextItems, IWObject> GetSeledWObject { get; set; }
			= new Func<IWContextItems, IWObject>((contextItems) =>
			{
				return contextItems?.ObjectByName("daldaTia.SelectedWObject") as IWObject;
			});

		/// <summary>
		/// Retrieve user selected valid objects according to object selection type
		/// eg, If IWObjectSelectionType.iwWorkspaceTypes = 1, Note object is not valid one.
		/// </summary>
		/// <param name="wContextItems"> context items passed from dms command engine </param>
		/// <param name="contextName">the context item name which object selection type is limited for</param>
		/// <param name="objectSelType">object selection type </param>
		/// <returns></returns>
		public static Func<IWContextItems, string, IWEnumObjectSelectionType, IWEnumSelectionType, IWObjects> GetFilteredWObjects { get; set; }
			= new Func<IWContextItems, string, IWEnumObjectSelectionType, IWEnumSelectionType, IWObjects>((wContextItems, contextName, objectSelType, selectType) =>
			{
				// Returns before tracing, so a null context leaves no enter/exit pair in the log.
				if (wContextItems == null)
					return null;

				Log.TraceEnter(0);
				object obj = null;                              // context item
				IWObjects wSelectedWObjs = null;                // return value

                if (string.IsNullOrEmpty(contextName))
                    contextName = "daldaTia.SelectedWObjects";

				// Assignment inside the test keeps the raw context item for the fallbacks below.
				if ((obj = wContextItems.ObjectByName(contextName)) != null)
				{
					// From IWObjects
					if (obj is IWObjects)
					{
						// For single selection only the first element is examined, so a
						// non-matching first element yields nothing from this collection.
						foreach (IWObject wObj in obj as IWObjects)
						{
							wSelectedWObjs = FilteredWObjects(wSelectedWObjs, wObj, objectSelType);

							// Limit one object
							if (selectType == IWEnumSelectionType.iwSingleSelection)
								break;
						}
					}


					// From object/IWObject or object/IWObjects when SelectedWObject
					if (wSelectedWObjs == null || wSelectedWObjs.Count <= 0)
					{
						wSelectedWObjs = FilteredWObjects(wSelectedWObjs, obj, objectSelType);
						if (wSelectedWObjs == null || wSelectedWObjs.Count <= 0)
						{
							ArrayList wObjects = obj as ArrayList;
							if (wObjects != null)
								foreach (var _obj in wObjects)
								{
									wSelectedWObjs = FilteredWObjects(wSelectedWObjs, _obj, objectSelType);

									// Limit one object
									if (selectType == IWEnumSelectionType.iwSingleSelection)
										break;
								}
						}
					}
				}

				Log.TraceExit(0);
				return wSelectedWObjs;
			});




		/// <summary>
		/// Filter a object by an object selection type.
		/// object selection type restricts the object to some types.
		/// e.g, Workspace type will convert a folder object to its workspace
		/// </summary>
		protected static Func<IWObjects, object, IWEnumObjectSelectionType, IWObjects> FilteredWObjects { get; set; }
			= new Func<IWObjects, object, IWEnumObjectSelectionType, IWObjects>((IWObjects wSelectedWObjs, object wSelObj, IWEnumObjectSelectionType objectType) =>
			{
				IWObject wTypedObject = null;

				if (wSelObj is IWObject)
					wTypedObject = GetMatchingTypeObject(wSelObj as IWObject, objectType);
				else if (wSelObj is string)
					wTypedObject = GetWObjectFromString(wSelObj, objectType);

				// Unmatched objects leave the collection unchanged, and it stays null if nothing
				// matched yet.
				if (wTypedObject == null)
					return wSelectedWObjs;

				if (wSelectedWObjs == null)
					wSelectedWObjs = new WObjects();
				wSelectedWObjs.AddItem(wTypedObject);

				return wSelectedWObjs;
			});


		/// <summary>
		/// Get matching type object according the object selection type
		/// If there is not matching, will take the object less aggressively, 
		/// e.g. if a folder does not match workspace type, it will take the folder's workspace. If still not match it will return null.
		/// </summary>
		/// <param name="wObj"></param>
		/// <param name="objectType"></param>
		/// <returns></returns>
		protected static Func<IWObject, IWEnumObjectSelectionType, IWObject> GetMatchingTypeObject { get; set; }
			= new Func<IWObject, IWEnumObjectSelectionType, IWObject>((wObj, objectType) =>
			{
				Log.TraceEnter(0);
				// No selection type means no filtering; the object is returned as is, including
				// null.
				if (wObj == null || objectType == IWEnumObjectSelectionType.iwUnknownType)
				{
					Log.TraceExit("status: IWEnumCallbackStatusType.iwUnknownType", 0);
					return wObj;
				}

				IWObject SelectionWObject = null;

				// Types without a case here return null, dropping the object.
				switch (objectType)
				{
					// Currently, this is one file or document object with or without version info
					case IWEnumObjectSelectionType.iwDocumentType:
						if (wObj is IWDocument)
							SelectionWObject = wObj;
						break;
					// Workspace type is less restrictive, if the object is a folder, take its workspace then.
					case IWEnumObjectSelectionType.iwWorkspaceType:
						if (wObj is IWWorkspace)
							SelectionWObject = wObj;
						else if (wObj is IWFolder)
							SelectionWObject = (wObj as IWFolder).Workspace;
						break;
					case IWEnumObjectSelectionType.iwFolderType:
						if (wObj is IWFolder)
							SelectionWObject = wObj;
						break;
					case IWEnumObjectSelectionType.iwNoteType:
						if (wObj is IWEmail)
							SelectionWObject = wObj;
						break;
				}

				Log.TraceExit(0);

				return SelectionWObject;
			});


		/// <summary>
		/// Get iWObject from a string
		/// This string may be url(not supported now), folder id, workspace id, or document id
		/// </summary>
		/// <param name="objSels">string to convert to iWObject</param>
		/// <param name="objectSelType"></param>
		/// <returns></returns>
		protected static Func<object, IWEnumObjectSelectionType, IWObject> GetWObjectFromString { get; set; }
			= new Func<object, IWEnumObjectSelectionType, IWObject>((objSels, objectSelType) =>
			{
				IWObject SelectedObject = null;

				string objSel = objSels as string;
				if (string.IsNullOrEmpty(objSel))
					return null;

				// Document
				if (objSel.LastIndexOf(".") > 0)
				{
					SelectedObject = WDocumentManager.GetPartialDocumentInfoFromID(objSel);
					return GetMatchingTypeObject(SelectedObject, objectSelType);
				}

				string strDB = string.Empty;
				int iDBDelimiterPos = objSel.IndexOf("!");
				// The database prefix must be non-empty: an ID starting with "!" or lacking "!"
				// yields null.
				if (iDBDelimiterPos > 0)
					strDB = objSel.Substring(0, iDBDelimiterPos);


				if (string.IsNullOrEmpty(strDB))
					return null;

				// Only folder and workspace types build an object from the ID; other types return
				// null.
				if (objectSelType == IWEnumObjectSelectionType.iwFolderType)
					SelectedObject = new WFolder() { Database = strDB, ID = objSel };
				else if (objectSelType == IWEnumObjectSelectionType.iwWorkspaceType)
					SelectedObject = new WWorkspace() { Database = strDB, ID = objSel };

				return SelectedObject;
			});

		#region Utils
		private static readonly Func<IWObjects, object, IWObjects> GetWObjectsFromIDArraies =
			new Func<IWObjects, object, IWObjects>((retSelectedObjects, objSelectedObjects) =>
			{
				ArrayList idArray = objSelectedObjects as ArrayList;
				if (idArray != null)
				{
					foreach (var wObjSelected in idArray)
					{
						IWObject _wObject = wObjSelected as IWObject;
						if (_wObject != null)
						{
							AddToWObjects(ref retSelectedObjects, _wObject);
						}
						else if (wObjSelected is string)
						{
							// Plain string entries are wrapped as partial documents with no type
							// check.
							AddToWObjects(ref retSelectedObjects, new WPartialDocument(wObjSelected as string, null, null));
						}
					}
				}
				else
				{
					string idString = objSelectedObjects as string;
					// The null check is also covered by IsNullOrEmpty; empty strings add nothing.
					if (idString != null && !string.IsNullOrEmpty(idString))
					{
						AddToWObjects(ref retSelectedObjects, new WPartialDocument(idString, null, null));
					}
				}

				return retSelectedObjects;
			});

		/// <summary>
		/// Passed by ref so the caller's collection variable receives the lazily created instance;
		/// null objects are skipped.
		/// </summary>
		private static void AddToWObjects(ref IWObjects retSelectedObjects, IWObject wObj)
		{
			if (wObj == null)
				return;

			if (retSelectedObjects == null)
				retSelectedObjects = new WObjects();
			retSelectedObjects.AddItem(wObj);
		}
		#endregion
	}
}
