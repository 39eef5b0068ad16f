using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using daldaTia.iwObjects;

namespace daldaTia.iwAgent
{
    /// <summary>
    /// Keeps the activity blocks in progress, one a message id, each with its control.
    /// </summary>
    public class RequestViewManager : IRequestViewManager
    {
        public static Func<IRequestViewManager> CreateInstance { get; set; } = () => new RequestViewManager();

        private readonly List<KeyValuePair<WServiceEventArgs, IViewUserControlRequest>> _blocks = new List<KeyValuePair<WServiceEventArgs, IViewUserControlRequest>>();

        public WServiceEventArgs[] Messages => _blocks.Select(b => b.Key).ToArray();

        public IViewUserControlRequest Add(WServiceRequestEventArgs e)
        {
            var control = new UserControlRequest();
            control.SetMessage(e.Message);
            control.SetImage(e.ActivityType);
            _blocks.Add(new KeyValuePair<WServiceEventArgs, IViewUserControlRequest>(e, control));
            return control;
        }

        public void Update(WServiceCountingEventArgs e)
        {
            foreach (var block in _blocks.Where(b => b.Key.MessageId == e.MessageId))
            {
                block.Value.SetCounter($"{e.CurrentCount} / {e.TotalCount}");
            }
        }

        public void Clear()
        {
            _blocks.Clear();
        }

        public object[] RemoveMessages(WServiceEventArgs[] messages)
        {
            var ids = new HashSet<string>(messages.Select(m => m.MessageId));
            var removed = _blocks.Where(b => ids.Contains(b.Key.MessageId)).ToList();
            _blocks.RemoveAll(b => ids.Contains(b.Key.MessageId));
            return removed.Select(b => b.Value.Object).ToArray();
        }
    }

    /// <summary>
    /// Keeps the result blocks (ended or failed activities), each with its control.
    /// </summary>
    public class ResultViewManager : IResultViewManager
    {
        public static Func<IResultViewManager> CreateInstance { get; set; } = () => new ResultViewManager();

        private readonly List<KeyValuePair<WServiceResultEventArgs, IViewUserControlResult>> _blocks = new List<KeyValuePair<WServiceResultEventArgs, IViewUserControlResult>>();

        public WServiceEventArgs[] Messages => _blocks.Select(b => (WServiceEventArgs)b.Key).ToArray();

        public IViewUserControlResult Add(WServiceResultEventArgs e)
        {
            var control = UserControlResult.CreateInstance();
            // the control clears itself on load, then raises ViewLoad: it is filled then
            control.ViewLoad += (s, a) => control.DataBinding(e);
            _blocks.Add(new KeyValuePair<WServiceResultEventArgs, IViewUserControlResult>(e, control));
            return control;
        }

        public void Clear()
        {
            _blocks.Clear();
        }

        /// <summary>
        /// Removes the blocks of the given messages (the very ones); cFailures counts the failure
        /// blocks among them.
        /// </summary>
        public object[] RemoveMessages(WServiceEventArgs[] messages, out int cFailures)
        {
            var removed = _blocks.Where(b => messages.Contains(b.Key)).ToList();
            _blocks.RemoveAll(b => messages.Contains(b.Key));
            cFailures = removed.Count(b => b.Key.ColorCode == WServiceResultColorCode.Failure);
            return removed.Select(b => b.Value.Object).ToArray();
        }
    }

    /// <summary>
    /// Keeps one sync check-in block a kind (upload, unlock overdue, open overdue, close reminder):
    /// a listing with files fills (or refreshes) its block, a listing without files removes it.
    /// </summary>
    public class SyncCheckinViewManager : ISyncCheckinViewManager
    {
        public static Func<ISyncCheckinViewManager> CreateInstance { get; set; } = () => new SyncCheckinViewManager();

        private readonly Dictionary<SyncCheckinPresenterTypes, IViewUserControlSyncCheckin> _blocks = new Dictionary<SyncCheckinPresenterTypes, IViewUserControlSyncCheckin>();
        private readonly Dictionary<SyncCheckinPresenterTypes, WSyncCheckinDetails> _latest = new Dictionary<SyncCheckinPresenterTypes, WSyncCheckinDetails>();

        public IViewUserControlSyncCheckin[] Update(WSyncCheckinEventArgs e, out IViewUserControlSyncCheckin[] emptyViews)
        {
            var updated = new List<IViewUserControlSyncCheckin>();
            var emptied = new List<IViewUserControlSyncCheckin>();
            Update(SyncCheckinPresenterTypes.Upload, e.UploadDetails, e.UploadDetails?.Items?.Length ?? 0, updated, emptied);
            Update(SyncCheckinPresenterTypes.UnlockOverdue, e.UnlockOverdueDetails, e.UnlockOverdueDetails?.Items?.Length ?? 0, updated, emptied);
            Update(SyncCheckinPresenterTypes.OpenOverdue, e.OpenOverdueDetails, e.OpenOverdueDetails?.Items?.Length ?? 0, updated, emptied);
            Update(SyncCheckinPresenterTypes.DocCloseReminder, e.DocCloseReminderDetails, e.DocCloseReminderDetails?.Items?.Length ?? 0, updated, emptied);
            emptyViews = emptied.ToArray();
            return updated.ToArray();
        }

        private void Update(SyncCheckinPresenterTypes type, WSyncCheckinDetails details, int count,
            List<IViewUserControlSyncCheckin> updated, List<IViewUserControlSyncCheckin> emptied)
        {
            _blocks.TryGetValue(type, out var block);
            _latest[type] = details;
            if (count == 0)
            {
                if (block != null)
                {
                    _blocks.Remove(type);
                    emptied.Add(block);
                }
                return;
            }
            if (block == null)
            {
                // a new block clears itself on load, then raises ViewLoad: it is filled then
                block = UserControlSyncCheckin.CreateInstance(type);
                var created = block;
                created.ViewLoad += (s, a) => created.DataBinding(_latest[type]);
                _blocks[type] = block;
                updated.Add(block);
            }
            else if (block.DataBinding(details))
            {
                updated.Add(block);
            }
        }

        public IViewUserControlSyncCheckin[] Clear()
        {
            var all = _blocks.Values.ToArray();
            _blocks.Clear();
            return all;
        }
    }

    /// <summary>
    /// Keeps the prompts of the status list. OK runs the prompt's link; OK or Cancel then
    /// removes the prompt.
    /// </summary>
    public class MessageBoxViewManager : IMessageBoxViewManager
    {
        public static Func<IMessageBoxViewManager> CreateInstance { get; set; } = () => new MessageBoxViewManager();

        private readonly List<KeyValuePair<WServiceEventArgs, IViewUserControlMessageBox>> _blocks = new List<KeyValuePair<WServiceEventArgs, IViewUserControlMessageBox>>();

        public event RemoveViewNotificationEventHandler RemoveNotification;

        public WServiceEventArgs[] Messages => _blocks.Select(b => b.Key).ToArray();

        public IViewUserControlMessageBox Add(WMessageBoxEventArgs e)
        {
            var control = new UserControlMessageBox();
            control.SetMessage(e.Message);
            switch ((MessageBoxButtons)e.Buttons)
            {
                case MessageBoxButtons.OK: control.HideCancel(); break;
                case MessageBoxButtons.YesNo: control.ShowYesNoButtons(); break;
                case MessageBoxButtons.RetryCancel: control.ShowRetryCancelButtons(); break;
            }
            control.ButtonOKClicked += (s, a) =>
            {
                if (!string.IsNullOrEmpty(e.IWLOnOK))
                {
                    new IWLink(e.IWLOnOK).Start();
                }
                Remove(e);
            };
            control.ButtonCancelClicked += (s, a) => Remove(e);
            _blocks.Add(new KeyValuePair<WServiceEventArgs, IViewUserControlMessageBox>(e, control));
            return control;
        }

        private void Remove(WServiceEventArgs e)
        {
            foreach (var control in RemoveMessages(new[] { e }))
            {
                RemoveNotification?.Invoke(this, new RemoveNotificationEventArgs { NotificationControl = control });
            }
        }

        public void Clear()
        {
            _blocks.Clear();
        }

        public object[] RemoveMessages(WServiceEventArgs[] messages)
        {
            var removed = _blocks.Where(b => messages.Contains(b.Key)).ToList();
            _blocks.RemoveAll(b => messages.Contains(b.Key));
            return removed.Select(b => b.Value.Object).ToArray();
        }
    }
}
