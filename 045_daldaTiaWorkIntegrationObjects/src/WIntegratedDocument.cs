/*
 * Abstract base leaving an integrated document's full name, read-only state, saved flag and
 * activation wholly to derived classes.
 */
using System.Windows.Forms;
using daldaTia.Utilities;
using daldaTia.IWInterfaces;
namespace daldaTia.Work.Integration.Objects
{
    public abstract class WIntegratedDocument : IWIntegratedDocument
    {
        public abstract string FullName { get; }
        public abstract bool IsReadOnly { get; }
        public abstract bool Saved { get; set; }
        public abstract void Activate();
    }
}
