using System;
using System.Collections.Generic;
using Com.daldaTia.IWAddinInterfaces;
using Com.daldaTia.WorkOfficeAddIn;
using Com.daldaTia.iwAddinExtension;
using daldaTia.Common.Properties;
using daldaTia.IWInterfaces;
using Xunit;

namespace Tests.P010
{
    /// <summary>
    /// The commands manager started as an add-in starts it (on the stand-in Word application, with
    /// the extensibility object that reports each command it runs): a ribbon id is looked up in
    /// the embedded iwOfficeAddinsConfig.xml and its command runs; the automation API goes
    /// through the same manager.
    /// </summary>
    public class CommandsManagerTests
    {
        private const string MailMergeId = "daldaTia.GroupWorkSiteMailMerge";

        private static CommandsManager StartManager(Microsoft.Office.Interop.Word.ApplicationClass word, List<IWCommand> ran)
        {
            var extensibility = new WAddinCommandExtensibility();
            extensibility.CommandPreExecute += (sender, e) => ran.Add(e.WCommand);
            var manager = new CommandsManager();
            manager.Initialize(word, "Word", "16.0", extensibility, "Tests.P010");
            return manager;
        }

        [Fact]
        public void RibbonId_RunsTheCommandTheConfigNames()
        {
            var ran = new List<IWCommand>();
            CommandsManager manager = StartManager(new Microsoft.Office.Interop.Word.ApplicationClass { Visible = true }, ran);

            IWAddinBaseInterface3 command = manager.GetCommandByID(MailMergeId);
            Assert.IsType<WAddinMailMerge>(command);
            Assert.Same(command, manager.GetCommandByID(MailMergeId));
            Assert.Null(manager.GetCommandByID("daldaTia.NoSuchCommand"));

            var op = IWEnumAttemptFileOperation.fopNone;
            manager.OnCommandAction(MailMergeId, false, ref op, out _, out _);
            manager.OnCommandAction("daldaTia.NoSuchCommand", false, ref op, out _, out _);

            Assert.Equal(new IWCommand[] { command }, ran);
        }

        // The automation API reads the ribbon labels from the manager and runs a command through
        // it, after its gate: while the host window is hidden every control counts as disabled.
        [Fact]
        public void AutomationApi_GoesThroughTheManager()
        {
            var ran = new List<IWCommand>();
            var word = new Microsoft.Office.Interop.Word.ApplicationClass { Visible = true };
            CommandsManager manager = StartManager(word, ran);
            var automation = new WrapCommandsManager(manager);

            Assert.Contains("|Open:Open|SaveAs:Save|", automation.GetRibbonButtons());

            word.Visible = false;
            Assert.Throws<InvalidOperationException>(() => automation.InsertField(MailMergeId));
            Assert.Empty(ran);

            word.Visible = true;
            automation.InsertField(MailMergeId);
            Assert.Equal(new IWCommand[] { manager.GetCommandByID(MailMergeId) }, ran);
        }

        // The ribbon's label control of the manage-document group gets its own label, not the
        // manage-document button's, whose id is a prefix of it.
        [Fact]
        public void RibbonLabel_OfALongerIdIsItsOwn()
        {
            CommandsManager manager = StartManager(new Microsoft.Office.Interop.Word.ApplicationClass { Visible = true }, new List<IWCommand>());

            Assert.Equal(LocalizableResources.LABEL_MANAGEDOC_LABEL, manager.GetWControlLabel("daldaTia.ManageDocument.Label"));
            Assert.Equal(LocalizableResources.LABEL_MANAGEDOC, manager.GetWControlLabel("daldaTia.ManageDocument"));
        }

        // An extension that answers Cancel before a command runs stops it; once it lets the
        // command go on, the command runs (Work Offline: its status says it ran).
        [Fact]
        public void ExtensionCancel_StopsTheCommand()
        {
            const string WorkOfflineId = "daldaTia.EnableWorkOffline";
            var status = IWEnumCallbackStatusType.WICallbackStatusCancel;
            var extensibility = new WAddinCommandExtensibility();
            extensibility.CommandPreExecute += (sender, e) => e.CommandCallbackStatus = status;
            var manager = new CommandsManager();
            manager.Initialize(new Microsoft.Office.Interop.Word.ApplicationClass { Visible = true }, "Word", "16.0", extensibility, "Tests.P010");
            IWAddinBaseInterface3 command = manager.GetCommandByID(WorkOfflineId);
            var op = IWEnumAttemptFileOperation.fopNone;

            manager.OnCommandAction(WorkOfflineId, false, ref op, out _, out _);
            Assert.NotEqual(IWCommandExecuteStatus.iwCmdExecuteStatusClosePaneOnSucceeded, command.CommandExecuteStatus);

            status = IWEnumCallbackStatusType.WICallbackStatusContinue;
            manager.OnCommandAction(WorkOfflineId, false, ref op, out _, out _);
            Assert.Equal(IWCommandExecuteStatus.iwCmdExecuteStatusClosePaneOnSucceeded, command.CommandExecuteStatus);
        }
    }
}
