using System.Runtime.InteropServices;

// Desktop callbacks
namespace daldaTia.IWInterfaces
{
    // <comment>Specifies if objects are inserted only as links or as attachments or 
    // if the action is not restricted.</comment>
    public enum OpenFormCallerType
    {
        /// <summary>
        /// Explicit values keep the numbers fixed for any code that stores or passes them as
        /// integers.
        /// </summary>
        General = 0,
        InsertAttachment = 1
    }

    /// <summary>
    /// Visible to COM, so native code can bind to this selection callback.
    /// </summary>
    [ComVisible(true)]
    public delegate void OnObjectsSelectedHandler(object sender, WCommandSelectionEventArgs e);
}
