using SolleNix.Extension.CoAuthor;
using Xunit;

namespace Tests.P059
{
    /// <summary>
    /// How the co-authoring commands run one another: the called-from flag in the shared context
    /// items.
    /// </summary>
    public class CoAuthorCommandTests
    {
        class HostContext : Com.daldaTia.iwCommandUtilities.IWorkContextItems, Com.Jaldenex.Worksite.iManExt.ContextItems { }

        class Caller : CoAuthorCommandImpl
        {
            public override void Update() { }
            public override void Execute() { }
        }

        public class Called : IfIWorkManagedCommand
        {
            public static bool SawFlag;
            public void Execute(IfIWorkContextItems ctx, IfWorkOptions options)
            {
                SawFlag = ctx.Item("IManExt.CalledFromICommand") != null;
                ctx.Set("IManExt.ICommandHandled", true);
            }
        }

        [Fact]
        public void ACalledCommand_SeesTheCalledFromFlag_AndTheCallersContextKeepsItsOwnState()
        {
            var ctx = new HostContext();
            Assert.Equal(1, new Caller().ExecuteManagedCommand(typeof(Called), ctx));
            Assert.True(Called.SawFlag);
            Assert.Null(ctx.Item("IManExt.CalledFromICommand"));

            ctx.Add("IManExt.CalledFromICommand", true);
            Called.SawFlag = false;
            Assert.Equal(1, new Caller().ExecuteManagedCommand(typeof(Called), ctx));
            Assert.True(Called.SawFlag);
            Assert.NotNull(ctx.Item("IManExt.CalledFromICommand"));
        }
    }
}
