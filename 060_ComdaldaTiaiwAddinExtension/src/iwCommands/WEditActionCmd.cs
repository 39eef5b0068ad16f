using daldaTia.iwObjects;

namespace daldaTia.iwCommands
{
    /// <summary>
    /// Base of the inner commands that edit the local file of a document (footer, smart document tag).
    /// </summary>
    public abstract class WEditActionCmd : WBaseCommand
    {
    }
}
