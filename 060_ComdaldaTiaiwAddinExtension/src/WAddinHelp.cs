/*
 * Help menu command whose name, text, label and tips live in private fields filled from localized
 * resources. Execute runs a WHelpCmd with a new context collection that holds this command's items
 * plus the help file name. Any exception during that run is shown as a warning box. The private
 * helpers compose a help path of the form assembly directory, "help", two-letter language, then
 * the file name.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

using Com.daldaTia.iwAddinObjects;
using daldaTia.IWInterfaces;
using daldaTia.iwCommands;
using daldaTia.iwObjects;
using daldaTia.Common.Properties;

using EnumCommandExecuteStatus = daldaTia.IWInterfaces.IWCommandExecuteStatus;
using EnumCommandType = daldaTia.IWInterfaces.IWCommandType;
using EnumSelectionType = daldaTia.IWInterfaces.IWEnumSelectionType;
using EnumConnectionMode = daldaTia.IWInterfaces.IWEnumConnectionMode;
using EnumBrowseObjectType = daldaTia.IWInterfaces.IWEnumBrowseObjectType;
using EnumAttemptFileOperation = daldaTia.IWInterfaces.IWEnumAttemptFileOperation;

namespace Com.daldaTia.iwAddinExtension
{
    [ExcludeFromCodeCoverage]
    [Guid("50baf6a3-d055-4e22-ac5b-b35394313a98")]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinHelp")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class WAddinHelp : WAddinBaseCommand
    {

        #region Private Data Members

        private string _name;
        private string _description;
        private string _label;
        private string _menuText;
        private string _screentip;
        private string _supertip;
        private bool _isUIVisible;
        private IWCommandType _commandType;

        /// <summary>
        /// Name of the subfolder under the assembly directory that holds the language folders.
        /// </summary>
        private const string HELP_FILE_DIRECTORY = "help";

        #endregion
        
        #region Constructors
        public WAddinHelp()
        {
            //
            //Set command default values 
            //
            _name = "Com.daldaTia.iwAddinExtension.WAddinHelp";
            _menuText = LocalizableResources.Jaldenex_WorkSiteHelp;
            _commandType = EnumCommandType.EWCT_DYNAMIC_MENU_COMMAND_PROVIDER;
            _isUIVisible = true;
            _label = LocalizableResources.LABEL_HELP;
            _screentip = "";
            _supertip = LocalizableResources.SUPERTIP_WSHELP;
            // The description starts as the supertip text until a caller sets it.
            _description = _supertip;
        }
        #endregion

        #region IWCommand Interface

        /// <summary>
        /// Get Name .
        /// </summary>
        public override string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Get Command Type. 
        /// </summary>
        public override IWCommandType CommandType
        {
            get { return _commandType; }
            set { _commandType = value; }
        }

        /// <summary>
        /// Executes command .
        /// </summary>
        public override long Execute()
        {
            string path = string.Empty; //full path of helpfile 
            try
            {
                var cmd = new WHelpCmd();

                // A separate collection, so the help file name below is added to it and not to
                // this command's ContextItems.
                var cmdContexts = new WContextItems();
                cmdContexts.Append(ContextItems);
                cmd.Options = Options;
                cmd.Initialize(cmdContexts);

                // Added after Initialize, into the same collection object that Initialize
                // received.
                cmdContexts.Add("daldaTia.HelpFileName", HelpFile);

                cmd.Execute();

            }
            catch
            {
                // Any exception from building or running the help command is shown as a warning
                // instead of propagating to the host.
                iwMessageBox.Show(string.Format(LocalizableResources.IDS_NO_HELP_FILE, path), LocalizableResources._WORKSITE,
                                  MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            return -1;
        }

        /// <summary>
        /// Get Description. 
        /// </summary>
        public override string Description
        {
            get { return _description; }
            set { _description = value; }
        }
       

        /// <summary>
        /// Get IsUIVisible .
        /// </summary>
        public override bool IsUIVisible
        {
            get { return _isUIVisible; }
            set { _isUIVisible = value; }
        }
        
        /// <summary>
        /// Get Label .
        /// </summary>
        public override string Label
        {
            get { return _label; }
            set { _label = value; }
        }
        
        public override string Screentip
        {
            get { return _screentip; }
            set { _screentip = value; }
        }

        /// <summary>
        /// Get Supertip .
        /// </summary>
        public override string Supertip
        {
            get { return _supertip; }
            set { _supertip = value; }
        }


        #endregion

        #region Private Methods

            /// <summary>
            /// Full path to the help file.
            /// </summary>
            /// <param name="fileName">the name of the help file</param>
            /// <returns>string of the full filepath of the help file</returns>
        private string FullPathToHelpFile(string fileName)
        {
            // An empty or whitespace name gives an empty string. For example, "guide.chm" with
            // culture en-US and the assembly in C:\App gives C:\App\help\en\guide.chm.
            string fullPathToHelpFile = string.Empty;
            if (!string.IsNullOrWhiteSpace(fileName))
            {
                var codeBasePath = PathOfExecutingAssembly();
                var language = CurrentLanguage();
                fullPathToHelpFile = Path.Combine(codeBasePath, HELP_FILE_DIRECTORY, language, fileName);
            }
    
            return fullPathToHelpFile;
        }

        /// <summary>
        /// Path to the executing assembly
        /// </summary>
        /// <returns>path to the executing assembly</returns>
        private string PathOfExecutingAssembly()
        {
            // CodeBase is a file URI. Unescaping turns sequences such as %20 back into spaces
            // before the directory part is taken.
            var locationUri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
            return Path.GetDirectoryName(Uri.UnescapeDataString(locationUri.Path));
        }

        /// <summary>
        /// The current language culture
        /// </summary>
        /// <returns>the thread's current language culture</returns>
        private string CurrentLanguage()
        {
            // Uses the formatting culture (CurrentCulture), not CurrentUICulture. For example,
            // de-DE gives "de".
            return Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName;
        }

        #endregion     

    }
}
