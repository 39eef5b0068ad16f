/*
 * Defines the COM-visible command that creates a new OneNote section. The constructor sets its
 * name, its localized title and texts, and the shell icons for the "one" extension. Execute hands
 * ".ONE" to the shared Execute in NewOneNoteCmdImpl, which validates the folder, creates the file
 * and opens it.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.InteropServices;


namespace SolleNix.Extension.CoAuthor
{
    [ComVisible(true), Guid("7EF00FB4-89EE-4407-92DF-B0A6B45A82F3"), ProgId("CalleRel.NewOneNoteSectionCmd")]
    [ClassInterface(ClassInterfaceType.None)]
    [ExcludeFromCodeCoverage]
    public class NewOneNoteSectionCmd : NewOneNoteCmdImpl
    {
        #region " Constructor "
        public NewOneNoteSectionCmd()
        {
            // common initialization
            ResourceInitializer.InitializeLocale();

            // set command properties
            Name = "CalleRel.NewOneNoteSectionCmd";
            Title = LocalizableResources.IDS_NEWONENOTESECTIONCMD;
            MenuText = LocalizableResources.IDS_NEWONENOTESECTIONCMD;
            HelpText = LocalizableResources.IDS_NEWONENOTESECTIONCMD_HELP_TEXT;
            SmallIconObject = IWorkFileOp.GetShellIcon("one", true);
            LargeIconObject = IWorkFileOp.GetShellIcon("one", false);
        }
        #endregion " Constructor "

        #region " Methods"
        public override void Execute()
        {
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod());
            // The value already has a leading dot, so the base method uses it unchanged.
            Execute(".ONE");
            IWorkLogger.CallReturn();
        }
        #endregion " Methods "
    }
}
