/*
 * Names request kinds; Iwl, PostIwl and IwlIsRun reuse the values of three earlier members.
 */
namespace iwZipHttpServer
{
    public enum EHttpServerRequest
    {
        None,
        LaunchIWL,
        LaunchPostIWL,
        CheckTaskStatus,
        RestSdk,
        Iwl = LaunchIWL,
        PostIwl = LaunchPostIWL,
        IwlIsRun = CheckTaskStatus
    }

}
