using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using SolleNix.Extension.CoAuthor;
using Xunit;

namespace Tests.P059
{
    /// <summary>
    /// How the co-authoring commands run one another: the called-from flag in the shared context
    /// items, and the background check-in that queues documents onto one form.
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

        class QueueForm : IfCoAuthorBackgroundCheckinForm
        {
            public readonly List<CoAuthorBackgroundOperation> Queued = new List<CoAuthorBackgroundOperation>();
            public readonly ManualResetEventSlim Close = new ManualResetEventSlim();
            public Form Object => null;
            public void AddDocument(IfOneDriveDocument odDoc, CoAuthorBackgroundOperation op) { lock (Queued) Queued.Add(op); }
            public DialogResult ShowDialog() { Close.Wait(); return DialogResult.OK; }
        }

        [Fact]
        public void ASecondBackgroundCheckin_RightAfterTheFirst_IsQueuedOntoTheSameForm()
        {
            var forms = new List<QueueForm>();
            var previous = CoAuthorBackgroundCheckinForm.CreateInstance;
            // The form takes a moment to build, as a real window does.
            CoAuthorBackgroundCheckinForm.CreateInstance = () => { Thread.Sleep(300); var f = new QueueForm(); lock (forms) forms.Add(f); return f; };
            try
            {
                Task first = CoAuthorBackgroundCheckin.Checkin(null, true);
                Task second = CoAuthorBackgroundCheckin.Checkin(null, false);
                Assert.True(second.Wait(5000));
                Thread.Sleep(500);
                lock (forms)
                {
                    Assert.Single(forms);
                    Assert.Equal(new[] { CoAuthorBackgroundOperation.NewVersion, CoAuthorBackgroundOperation.NoNewVersion }, forms[0].Queued.ToArray());
                }
                forms[0].Close.Set();
                Assert.True(first.Wait(5000));
            }
            finally
            {
                lock (forms) forms.ForEach(f => f.Close.Set());
                CoAuthorBackgroundCheckinForm.CreateInstance = previous;
            }
        }
    }
}
