using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace daldaTia.Work.FileUpload
{
    /// <summary>
    /// The uploads of one uploader, in the order they were added, found by their file.
    /// </summary>
    public interface IUploadTasks : IReadOnlyCollection<IUploadTask>
    {
        IUploadTask Find(string id);
        TaskStatus Status { get; }
    }

    public class UploadTasks : IUploadTasks
    {
        private readonly List<IUploadTask> tasks = new List<IUploadTask>();
        private readonly object sync = new object();

        public int Count { get { lock (sync) return tasks.Count; } }

        /// <summary>
        /// Running while any upload has not ended; then Faulted when one failed, else done.
        /// </summary>
        public TaskStatus Status
        {
            get
            {
                var all = this.ToList();
                if (all.Any(t => t.Status != TaskStatus.RanToCompletion && t.Status != TaskStatus.Faulted && t.Status != TaskStatus.Canceled))
                {
                    return TaskStatus.Running;
                }
                return all.Any(t => t.Status != TaskStatus.RanToCompletion) ? TaskStatus.Faulted : TaskStatus.RanToCompletion;
            }
        }

        public T Add<T>(string parentId, string file) where T : UploadTask, new()
        {
            var task = new T { ParentID = parentId, File = file };
            lock (sync)
            {
                tasks.RemoveAll(t => t.File == file);
                tasks.Add(task);
            }
            return task;
        }

        public IUploadTask Find(string id)
        {
            lock (sync) return tasks.FirstOrDefault(t => t.File == id);
        }

        public void RemoveTask(string id)
        {
            lock (sync) tasks.RemoveAll(t => t.File == id);
        }

        public void RemoveAll()
        {
            lock (sync) tasks.Clear();
        }

        public IEnumerator<IUploadTask> GetEnumerator()
        {
            return this.ToListUnlocked().GetEnumerator();
        }

        private List<IUploadTask> ToListUnlocked()
        {
            lock (sync) return new List<IUploadTask>(tasks);
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
