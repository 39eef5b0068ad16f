// A file open for co-authoring from its cloud copy (IWNgcFile): the server document and the cloud
// copy's address, whose desktop link opens it in the Office app (Office URI scheme, "ofe|u|").
using System;
using System.IO;
using daldaTia.IWInterfaces;

namespace Com.daldaTia.iwAddinObjects
{
    public class WNgcFile : IWNgcFile
    {
        private readonly IWDocument _document;

        public WNgcFile(IWDocument document, string coauthorWebLink)
        {
            _document = document;
            CoauthorWebLink = coauthorWebLink;
        }

        /// <summary>The cloud copy's address (opens it in the browser).</summary>
        public string CoauthorWebLink { get; }

        public IWDocument GetWDocument() => _document;

        public string GetCoauthorDesktopLink()
        {
            if (string.IsNullOrEmpty(CoauthorWebLink))
                return null;
            string extension = (_document?.DocExtension ?? Path.GetExtension(new Uri(CoauthorWebLink).AbsolutePath)).TrimStart('.').ToLowerInvariant();
            string scheme = extension.StartsWith("xl") ? "ms-excel" : extension.StartsWith("pp") ? "ms-powerpoint" : extension.StartsWith("vs") ? "ms-visio" : "ms-word";
            return scheme + ":ofe|u|" + CoauthorWebLink;
        }
    }
}
