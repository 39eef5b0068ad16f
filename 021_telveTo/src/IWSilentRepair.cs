/*
 * Contract for a non-interactive repair that returns an integer and exposes Status and
 * ResultError.
 */
namespace telveTo
{
    public interface IWSilentRepair
    {
        EStatus Status { get; set; }

        //Do repair
        int RunSilentRepair();

        string ResultError { get; }
    }
}
