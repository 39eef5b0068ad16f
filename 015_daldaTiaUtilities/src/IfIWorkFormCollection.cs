/*
 * Wraps a FormCollection and returns each form, looked up by name or by index, as an IfIWorkForm.
 */
using System.Windows.Forms;

namespace daldaTia.Utilities
{
    public interface IfIWorkFormCollection
    {
        FormCollection Object { get; }
        int Count { get; }
        IfIWorkForm this[string name] { get; }
        IfIWorkForm this[int index] { get; }
    }
}
