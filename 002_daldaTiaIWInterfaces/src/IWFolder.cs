using System;
using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// COM-visible folder contract. The GUID and member order form the binding that existing COM
    /// callers rely on.
    /// </summary>
    [ComVisible(true)]
    [Guid("172AF184-55E1-44B8-8817-C0BF3FDD316D")]
    public interface IWFolder : IWObject
    {
        #region Top Group

        DateTime ActivityDate { get; set; }
        string DefaultSecurity { get; set; }
        DateTime EditDate { get; set; }
        bool Is_External_as_normal { get; set; }

        #endregion 

        #region Middle Group

        string Folder_Type { get; set; }
        bool Has_SubFolders { get; set; }
        bool Has_Documents { get; set; }
        bool Is_Container_Saved_Search { get; set; }
        bool Is_Content_Saved_Search { get; set; }
        bool Is_Hidden { get; set; }
        string Owner { get; set; }
        string Owner_Description { get; set; }
        string Parent_ID { get; set; }
        /// <summary>
        /// Navigates to the parent folder object, while Parent_ID above holds only its identifier.
        /// </summary>
        IWFolder Parent { get; }
        string SubType { get; }
        string View_Type { get; }
        #endregion

        #region Last Group

        /// <summary>
        /// Property that associates the workspace type to a 
        /// given instance of IWFolder
        /// </summary>
        WSTypes WSType { get; set; }

        /// <summary>
        /// This property returns the folder name
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// This property returns the folder description
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// This property returns the user email address
        /// </summary>
        string FullEmail { get; set; }

        /// <summary>
        /// The following property allows a user 
        /// navigate back to it's parent workspace
        /// </summary>
        IWWorkspace Workspace { get; }

        /// <summary>
        /// This collection will hold all the subfolders of 
        /// your current workspace.
        /// </summary>
        IWObjects SubFolders { get; }

        /// <summary>
        /// This collection will hold all the contents of 
        /// your current workspace.
        /// </summary>
        IWObjects Contents { get; }

        /// <summary>
        /// This property returns a string that corresponds to an HttpLink
        /// for the current folder
        /// </summary>
        string HttpLink { get; }

        #endregion Last Group

        //Methods 
        void SetAttributeByID(WSProfileAttributeID Attribute, object pVal);
        /// <summary>
        /// Returns object because the value's type varies with the attribute ID. Callers must cast
        /// according to the attribute.
        /// </summary>
        object GetAttributeValueByID(WSProfileAttributeID Attribute);
        //Object
        IWAdditionalProperties AdditionalProperties { get; set; }
        /// <summary>
        /// Profile snapshot of this folder. Pair it with ApplyProfile to write the changes back.
        /// </summary>
        IWProfile GetProfile();
        void ApplyProfile(IWProfile profile);
    }
}
