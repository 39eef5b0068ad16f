using System;
using System.Threading.Tasks;

namespace SolleNix.Extension.CoAuthor
{
    /// <summary>
    /// Runs a sign-in provider's steps (build, token, reset) and waits for them off the caller's
    /// thread, so a host's UI thread with its synchronization context can't deadlock on MSAL's
    /// awaits. Replaceable, so a host or test can hand in its own sign-in.
    /// </summary>
    public static class OneDriveSyncTask
    {
        public static Action<Action> Build { get; set; } = build => Task.Run(build).GetAwaiter().GetResult();

        public static Func<Func<string>, string> GetAccessToken { get; set; } = getAccessToken => Task.Run(getAccessToken).GetAwaiter().GetResult();

        public static Action<Action> Reset { get; set; } = reset => reset();
    }
}
