using JetBrains.Profiler.SelfApi;

namespace daldaTia.iwObjects
{
    public partial class WDotMemoryProfiler
    {
        /// <summary>
        /// Takes one memory snapshot with the profiler kept in the profiler SDK folder and saves it
        /// in the given folder.
        /// </summary>
        protected virtual void DotMemorySnapshot(string saveDir)
        {
            DotMemory.EnsurePrerequisite(ProfilerSDKFolderPath);
            string snapshot = DotMemory.GetSnapshotOnce(new DotMemory.Config().SaveToDir(saveDir));
            daldaTia.Utilities.Log.Info("memory snapshot saved: " + snapshot);
        }
    }
}
