using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
using SolleNix.Extension.CoAuthor;
using Xunit;

namespace Tests.P059
{
    /// <summary>
    /// The new OneNote section/package commands offer themselves only on a folder ("DestinationObject")
    /// the user may create documents in.
    /// </summary>
    public class NewOneNoteCmdTests
    {
        /// <summary>The host's context items, as the client hands them to a command's Initialize.</summary>
        class HostContext : Com.daldaTia.iwCommandUtilities.IWorkContextItems, Com.Jaldenex.Worksite.iManExt.ContextItems { }

        static int StatusOn(object destination)
        {
            IWorkFileOp.GetShellIcon = (ext, small) => null; // no shell (icons by file type) under Mono
            var cmd = new NewOneNoteSectionCmd();
            var ctx = new HostContext();
            if (destination != null)
                ctx.Add("DestinationObject", destination);
            cmd.Initialize(ctx);
            cmd.Update();
            return cmd.Status;
        }

        [Fact]
        public void TheCommand_IsEnabledOnlyOnAFolderTheUserMayCreateIn()
        {
            Assert.Equal(WorkCommandStatus.Enabled, StatusOn(new WFolder { ID = "Active!1", EffectiveRights = WSAccessRights.read_write }));
            Assert.Equal(WorkCommandStatus.Disabled, StatusOn(new WFolder { ID = "Active!2", EffectiveRights = WSAccessRights.read }));
            Assert.Equal(WorkCommandStatus.Disabled, StatusOn(new WDocument { ID = "Active!3" }));
            Assert.Equal(WorkCommandStatus.Disabled, StatusOn(null));
        }
    }
}
