/*
 * Abstract base for co-authoring documents kept on a file share; it holds the share path for
 * subclasses and starts it empty.
 */
using daldaTia.Utilities;
using Com.Jaldenex.WorkSite.daldaTia;
using System.Diagnostics.CodeAnalysis;

namespace SolleNix.Extension.CoAuthor
{
    [ExcludeFromCodeCoverage]
    public abstract class FileshareDocument : CoauthorDocument
    {
        protected string _filesharePath;

        protected FileshareDocument(IfIWorkDocument iwDoc) : base(iwDoc)
        {
            _filesharePath = string.Empty;
        }

    }
}
