/*
 * UploadFile returns the resulting document, and the execution status can be read afterwards.
 */
namespace daldaTia.IWInterfaces
{
    public interface IWUpdateFile
    {
        IWCommandExecuteStatus CommandExecuteStatus { get; }
        IWDocument UploadFile();
    }
}
