/*
 * Exposes one flag telling whether an Office document is a Work document.
 */
namespace daldaTia.Work.Tools
{
    public interface IOfficeDocumentProxy
    {
        bool IsWorkDocument { get; }
    }
}
