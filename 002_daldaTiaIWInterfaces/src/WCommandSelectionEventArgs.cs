using System;
using System.Collections;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// Command Selection Event information.
    /// </summary>
    public class WCommandSelectionEventArgs : EventArgs
    {
        /// <summary>
        /// Command Selection Event information
        /// </summary>
        public WCommandSelectionEventArgs()
        {
        }

        /// <summary>
        /// Constructor of the <see cref="WCommandSelectionEventArgs"/> class that accepts a collection of non-daldaTia objects
        /// </summary>
        /// <param name="command">Command</param>
        /// <param name="objUI">User Interface</param>
        /// <param name="objSelections">Selections</param>
        /// <param name="CallbackStatus">Callback status</param>
        public WCommandSelectionEventArgs(IWCommand command, Object objUI, ArrayList objSelections, IWEnumCallbackStatusType CallbackStatus)
        {
            // This overload fills only SelectedObjects, so SelectedWObjects stays null; handlers
            // must check which collection was supplied.
            WCommand = command;
            UI = objUI;
            SelectedObjects = objSelections;
            CommandCallbackStatus = CallbackStatus;
        }

        /// <summary>
        /// Constructor of the <see cref="WCommandSelectionEventArgs"/> class that accepts a collection of daldaTia objects
        /// </summary>
        /// <param name="command">Command</param>
        /// <param name="objUI">User Interface</param>
        /// <param name="objSelections">Selections</param>
        /// <param name="CallbackStatus">Callback status</param>
        public WCommandSelectionEventArgs(IWCommand command, Object objUI, IWObjects objSelections, IWEnumCallbackStatusType CallbackStatus)
        {
            // This overload fills only SelectedWObjects, so SelectedObjects stays null.
            WCommand = command;
            UI = objUI;
            SelectedWObjects = objSelections;
            CommandCallbackStatus = CallbackStatus;
        }

        #region Public Properties

        /// <summary>
        /// Seleced command
        /// </summary>
        public IWCommand WCommand { get; set; }

        /// <summary>
        /// Call back status, host has set the value, Add-in can set a value to adjust the host's behavior
        /// </summary>
        public IWEnumCallbackStatusType CommandCallbackStatus { get; set; }

        /// <summary>
        /// User interface object
        /// </summary>
        public Object UI { get; set; }

        /// <summary>
        /// Collection of ArrayList
        /// </summary>
        public ArrayList SelectedObjects { get; set; }

        /// <summary>
        /// Collection of daldaTia objects
        /// </summary>
        public IWObjects SelectedWObjects { get; set; }
        #endregion
    }
}
