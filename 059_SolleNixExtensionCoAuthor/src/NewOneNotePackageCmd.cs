/*
 * Defines the COM-visible command that creates a new OneNote package. The constructor sets its
 * name, its localized title and texts, and the shell icons for the "onepkg" extension. Execute
 * hands ".ONEPKG" to the shared Execute in NewOneNoteCmdImpl, which validates the folder, creates
 * the file and opens it.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.InteropServices;


namespace SolleNix.Extension.CoAuthor
{
    [ComVisible(true), Guid("80633EFC-B19B-41EC-9196-5FA075BC9F5A"), ProgId("CalleRel.NewOneNotePackageCmd")]
    [ExcludeFromCodeCoverage]
    [ClassInterface(ClassInterfaceType.None)]
    public class NewOneNotePackageCmd : NewOneNoteCmdImpl
    {
        #region " Constructor "
        public NewOneNotePackageCmd()
        {
            // common initialization
            ResourceInitializer.InitializeLocale();

            // set command properties
            Name = "CalleRel.NewOneNotePackageCmd";
            Title = LocalizableResources.IDS_NEWONENOTEPACKAGECMD;
            MenuText = LocalizableResources.IDS_NEWONENOTEPACKAGECMD;
            HelpText = LocalizableResources.IDS_NEWONENOTEPACKAGECMD_HELP_TEXT;
            SmallIconObject = IWorkFileOp.GetShellIcon("onepkg", true);
            LargeIconObject = IWorkFileOp.GetShellIcon("onepkg", false);
        }
        #endregion " Constructor "

        #region " Methods"
        public override void Execute()
        {
            IWorkLogger.CallEnter(MethodBase.GetCurrentMethod());
            // The value already has a leading dot, so the base method uses it unchanged.
            Execute(".ONEPKG");
            IWorkLogger.CallReturn();
        }
        #endregion " Methods "
    }
}
