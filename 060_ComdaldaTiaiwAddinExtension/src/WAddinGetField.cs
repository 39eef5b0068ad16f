/*
 * Command that is enabled only when an active add-in file is set and the host application name
 * contains "word", regardless of case, and otherwise defers to the base class. Executing it only
 * runs the base Execute and reports success.
 */
using System;
using System.Runtime.InteropServices;
using Com.daldaTia.iwAddinObjects;
using daldaTia.IWInterfaces;
using Com.daldaTia.IWAddinInterfaces;
using daldaTia.Utilities;
using EnumCommandExecuteStatus = daldaTia.IWInterfaces.IWCommandExecuteStatus;
using EnumCommandType = daldaTia.IWInterfaces.IWCommandType;
using EnumSelectionType = daldaTia.IWInterfaces.IWEnumSelectionType;
using EnumConnectionMode = daldaTia.IWInterfaces.IWEnumConnectionMode;
using EnumBrowseObjectType = daldaTia.IWInterfaces.IWEnumBrowseObjectType;
using EnumAttemptFileOperation = daldaTia.IWInterfaces.IWEnumAttemptFileOperation;

namespace Com.daldaTia.iwAddinExtension
{
    [Guid("A87808E9-909A-4262-9D38-78F784CE9CA6")]
    [ProgId("com.daldaTia.iwAddinExtension.WAddinGetField")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class WAddinGetField : WAddinBaseCommand, IWAddinFileHandler
    {
        #region Constructors 
        public WAddinGetField()
        {
        }
        #endregion
        #region WBaseCommand Overrides
        /// <summary>
        /// Ignores the return value of base.Execute, sets the status to success and returns 0.
        /// </summary>
        public override long Execute()
        {
            Log.TraceEnter();
            base.Execute();
            CommandExecuteStatus = EnumCommandExecuteStatus.EWCESUCCESS;
            Log.TraceExit(String.Format("succeeded"));
            return 0;
        }
        public override bool Enabled
        {
            get
            {
                // The checks run in this order: missing file, empty name, then the substring test.
                // A name such as "WINWORD" passes because it is lower-cased first.
                if (ActiveFile == null)
                    return false;
                if (string.IsNullOrEmpty(ApplicationName))
                    return false;
                if (!ApplicationName.ToLowerInvariant().Contains("word"))
                {
                    return false;
                }

                return base.Enabled;
            }
        }
        #endregion
        #region IWAddinFileHandler Interface
        /// <summary>
        /// Set by the caller. Enabled reads it to decide availability.
        /// </summary>
        public IWAddinFile ActiveFile { get; set; }
        public IWEnumAttemptFileOperation AttemptFileOperation { get; set; }
        #endregion
    }
}
