/*
 * Abstract base whose derived classes report whether a file is open, found by name or by source
 * drive document, returning the matching document through an out parameter.
 */
using System.Windows.Forms;
using daldaTia.Utilities;
using daldaTia.IWInterfaces;
using daldaTia.iwObjects;
namespace daldaTia.Work.Integration.Objects
{
    public abstract class WIntegratedApplication : IWIntegratedApplication
    {
        public abstract bool IsFileOpened(string fileName, out IWIntegratedDocument integratedDoc);
        public abstract bool IsFileOpenedBySource(IWDriveDocument wSource, bool validateSourceFileOpened, out IWIntegratedDocument integratedDoc);
        public abstract bool ReleaseComObject { get; set; }

    }
}
