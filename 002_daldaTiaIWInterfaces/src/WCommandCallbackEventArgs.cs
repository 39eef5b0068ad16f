using System;
using System.Collections;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// Command callback event information.
    /// </summary>
    public class WCommandCallbackEventArgs : EventArgs
    {
        /// <summary>
        /// Command callback event information.
        /// </summary>
        public WCommandCallbackEventArgs()
        {
        }

        /// <summary>
        /// Constructor of the <see cref="WCommandCallbackEventArgs"/> class
        /// </summary>
        /// <param name="command">Command</param>
        /// <param name="objUI">User Interface</param>
        /// <param name="CallbackStatus">Callback status</param>
        public WCommandCallbackEventArgs(IWCommand command, Object objUI, IWEnumCallbackStatusType CallbackStatus)
        {
            // TaskList stays null here; TaskCommand then returns null rather than throwing.
            WCommand = command;
            UI = objUI;
            CommandCallbackStatus = CallbackStatus;
        }

        /// <summary>
        /// Constructor of the <see cref="WCommandCallbackEventArgs"/> class
        /// </summary>
        /// <param name="command">Command</param>
        /// <param name="objUI">User Interface</param>
        /// <param name="CallbackStatus">Callback status</param>
        /// <param name="cmd">implicit operation command</param>
        public WCommandCallbackEventArgs(IWCommand command, Object objUI, IWEnumCallbackStatusType CallbackStatus, IWCommand cmd)
        {
            WCommand = command;
            UI = objUI;
            CommandCallbackStatus = CallbackStatus;
            // A null cmd is ignored by AddToTaskList, leaving TaskList null.
            AddToTaskList(cmd);
        }

        /// <summary>
        /// Constructor of the <see cref="WCommandCallbackEventArgs"/> class
        /// </summary>
        /// <param name="command">Command</param>
        /// <param name="objUI">User Interface</param>
        /// <param name="CallbackStatus">Callback status</param>
        /// <param name="cmdArrayList">Arraylist of implicit command to execute</param>
        public WCommandCallbackEventArgs(IWCommand command, Object objUI, IWEnumCallbackStatusType CallbackStatus, ArrayList cmdArrayList)
        {
            WCommand = command;
            UI = objUI;
            CommandCallbackStatus = CallbackStatus;
            // A null or empty list leaves TaskList null; otherwise its items are copied in order
            // after any existing entries.
            AddToTaskList(cmdArrayList);
        }

        /// <summary>
        /// Constructor of the <see cref="WCommandCallbackEventArgs"/> class
        /// </summary>
        /// <param name="command">Command</param>
        /// <param name="objUI">User Interface</param>
        /// <param name="CallbackStatus">Callback status</param>
        /// <param name="taskConfigFile">Task configuration file</param>
        public WCommandCallbackEventArgs(IWCommand command, Object objUI, IWEnumCallbackStatusType CallbackStatus, string taskConfigFile)
        {
            WCommand = command;
            UI = objUI;
            CommandCallbackStatus = CallbackStatus;
            // No task list is built; the tasks are expected to come from this configuration file
            // instead.
            TaskConfigFile = taskConfigFile;
        }

        #region Public Properties

        /// <summary>
        /// Command
        /// </summary>
        public IWCommand WCommand { get; set; }

        /// <summary>
        /// Callback status
        /// </summary>
        public IWEnumCallbackStatusType CommandCallbackStatus { get; set; }

        /// <summary>
        /// User interface object
        /// </summary>
        public Object UI { get; set; }

        /// <summary>
        /// Task command
        /// </summary>
        public IWCommand TaskCommand
        {
            // Reading returns only the first queued command, not the last one set.
            get
            {
                // Null and empty lists are treated the same, so callers never see an index error.
                if (TaskList == null || TaskList.Count == 0)
                {
                    return null;
                }
                else
                {
                    // Items that are not IWCommand (ArrayList accepts any object) come back as
                    // null here.
                    return TaskList[0] as IWCommand;
                }
            }
            // Setting appends instead of replacing: after setting A then B, the getter still
            // returns A and TaskList holds both.
            set
            {
                // Null assignments are dropped silently, so a set cannot clear the list.
                if (value == null)
                {
                    return;
                }
                if (TaskList == null)
                {
                    TaskList = new ArrayList();
                }
                TaskList.Add(value);
            }
        }

        /// <summary>
        /// Task list
        /// </summary>
        public ArrayList TaskList { get; protected set; }

        /// <summary>
        /// Task configuration file
        /// </summary>
        public string TaskConfigFile { get; set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// Adds an IWCommand to the tasklist
        /// </summary>
        /// <param name="wCommand">IWCommand to add</param>
        public void AddToTaskList(IWCommand wCommand)
        {
            // Nulls are skipped so the list holds only real entries; duplicates are not checked
            // and are added again.
            if (wCommand == null)
            {
                return;
            }

            if (TaskList == null)
            {
                TaskList = new ArrayList();
            }
            TaskList.Add(wCommand);
        }

        /// <summary>
        /// Adds an ArrayList of IWCommands to the tasklist
        /// </summary>
        /// <param name="cmdList">ArrayList of IWCommands to add</param>
        public void AddToTaskList(ArrayList cmdList)
        {
            // Returning early on empty keeps TaskList null when there is nothing to add, matching
            // the getter's null-or-empty check.
            if (cmdList == null || cmdList.Count == 0)
            {
                return;
            }

            if (TaskList == null)
            {
                TaskList = new ArrayList();
            }

            // AddRange copies the entries, so later changes to cmdList do not reach TaskList; null
            // entries inside cmdList are kept.
            TaskList.AddRange(cmdList);
        }

        #endregion
    }
}
