/*
 * An entry with an ID and a file name, plus latest, written and committed flags.
 */
namespace Com.daldaTia.WorkOfficeAddIn.Interfaces
{
    internal interface ILinkInCollection
    {
        string ID { get; set; }
        string FileName { get; set; }
        bool Latest { get; set; }
        bool Written { get; set; }
        bool Committed { get; set; }
    }
}
