/*
 * Handles a backstage-view action that saves the current document into a chosen workspace or
 * folder. Execute accepts only the act-on-object action type. With no target object it falls back
 * to the inherited save. Otherwise SaveToFolder puts destination keys into the shared
 * ContextItems, sets the save mode, runs the inherited Execute and then removes those keys again.
 * Any exception in this path is logged and returned as -1.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.iwAddinObjects;
using Com.daldaTia.iwCommandUtilities;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using daldaTia.Utilities;

namespace Com.daldaTia.iwAddinExtension
{
    [ComVisible(true), 
        Guid("A7D16F3C-E742-45C7-92D9-7A54FA2616E0"), 
        ProgId("Com.daldaTia.iwAddinExtension.WAddinSaveFileTo"),
        ClassInterface(ClassInterfaceType.None),
        DefaultMember("Name")]
    public class WAddinSaveFileTo : WAddinSaveFileMgr, IWAddinBackstageViewAction
    {
        // Exposed variables
        private WAddinBackstageViewActionParams m_params;

        /// <summary>
        /// Starts with the display action, an empty action id, an unknown type and no target
        /// object. Execute therefore rejects the command until a caller assigns ActionParams with
        /// the act-on-object type.
        /// </summary>
        public WAddinSaveFileTo()
        {
            m_params.ActionType = IWEnumBackstageViewActions.ecmIMRestBackstageViewAction_Display;
            m_params.ActionId = string.Empty;
            m_params.WSType = WSTypes.unknown;
            m_params.WObject = null;
        }

        #region IWAddinBackstageViewAction Members  

       public WAddinBackstageViewActionParams ActionParams
        {
           get
            {
                return m_params;
            }
            set
            {
                m_params = value;
            }
        }

        public override long Execute()
        {            
            try
            {
                // Only the act-on-object action is handled here. For example, the constructor's
                // display default throws, and the catch below turns that into a return of -1.
                if (m_params.ActionType != IWEnumBackstageViewActions.ecmIMRestBackstageViewAction_ActOnObject)
                    throw new ArgumentOutOfRangeException(string.Format("action {0} not supported", m_params.ActionType));

                
                // With no target object, the inherited save runs without any destination context
                // items.
                if (m_params.WObject == null)
                {
                    if (m_params.ActionType != IWEnumBackstageViewActions.ecmIMRestBackstageViewAction_ActOnObject)
                        throw new ArgumentOutOfRangeException(string.Format("action {0} not supported", m_params.ActionType));

                    return base.Execute();
                }
                
                return SaveToFolder(m_params.WObject);
            }
            catch (Exception e)
            {
                WProdCloudLog.PublishException(ExceptionType.DebugException, e);

                return -1;
            }
        }

        #endregion

        /// <summary>
        /// Save the selected file to the specified folder location
        /// </summary>
        /// <param name="imanFolder"></param>
        /// <returns>0 for success</returns>
        private long SaveToFolder(object imanFolder)
        {
            Log.TraceEnter();        
            
            // A target that is not an IWObject also falls back to the plain inherited save.
            IWObject obj = imanFolder as IWObject;
            if (imanFolder == null || obj == null)
            {
                return base.Execute();
            }

            // Workspaces add both a parent ID and a local folder path. A portable workspace uses a
            // fixed parent value instead of its own ID.
            if (imanFolder is IWWorkspace)
            {
                if (WPortableManager.IsPortableWorkspace(imanFolder as IWWorkspace))
                {
                    ContextItems.Add("daldaTia.SelectedParentID", "Recent Matters");
                }
                else
                {
                    // This is the WID for the destination where user wants to save the document                   
                    ContextItems.Add("daldaTia.SelectedParentID", obj.ID);
                }

                ContextItems.Add("daldaTia.FolderLocalPath", WWorkspaceProfileManager.FormWorkspacePath(imanFolder as IWWorkspace));
            }
            else if (imanFolder is IWFolder)
            {
                // Parent is a favorite container - pass the container itself as start object
                if ((imanFolder as IWFolder).WSType == WSTypes.Favorites)
                {
                    ContextItems.Add("daldaTia.StartObject", obj);
                }
                else
                {
                    // Other folders pass only their ID, under a different key from the favorites
                    // case.
                    ContextItems.Add("DestinationObject", obj.ID);
                }
            }

            // The save is a new document with a read-write lock, set before base.Execute runs. An
            // object that is neither a workspace nor a folder adds no destination keys but still
            // saves with these settings.
            FileSaveDisposition = IWEnumSaveDisposition.ecmNewDocument;
            FileLockOption = IWEnumFileLockOption.ecmReadWriteLock;

            long rt;
            try
            {
                rt = base.Execute();
            }
            finally
            {
                // remove context item that were added in this command alone
                ContextItems.RemoveByName("daldaTia.SelectedParentID");
                // These removals run whether base.Execute returns or throws, so the next run's
                // Add calls start without these items.
                ContextItems.RemoveByName("daldaTia.FolderLocalPath");
                ContextItems.RemoveByName("DestinationObject");
                ContextItems.RemoveByName("daldaTia.StartObject");
            }

            // This line is reached only when base.Execute returns. If it throws, the exception
            // passes through the finally block and up to Execute's catch.
            Log.TraceExit(string.Format("return : {0} for {1}", rt, obj.ID));
            return rt;
        }
    }
}
