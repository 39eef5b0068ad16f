/*
 * Event data for the auto-versioning step. The file and options are fixed at construction. The
 * public FileName, Cancel and ContextItems fields stay writable so handlers can change them.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using daldaTia.IWInterfaces;

namespace Com.daldaTia.IWAddinInterfaces
{
    [ComVisible(true)]
    [Guid("4DA57898-C3A3-4CDE-8215-9A7F7ADBFB60")]
    [ClassInterface(ClassInterfaceType.None)]
    [Serializable()]
    [ExcludeFromCodeCoverage]
    public class WorkSiteDocumentAutoVersioningCallback : EventArgs
    {
        public readonly object File;
        public string FileName;
        /// <summary>
        /// Defaults to false, and ContextItems to null, because the constructor sets neither.
        /// </summary>
        public bool Cancel;
        public IWContextItems ContextItems;

        readonly IWOptions m_wsOptions;

        public WorkSiteDocumentAutoVersioningCallback(object File, string FileName, IWOptions wsOptions)
        {
            this.File = File;
            this.FileName = FileName;
            m_wsOptions = wsOptions;
        }

        public IWOptions WSOptions
        {
            get
            {
                return m_wsOptions;
            }
        }
    }
}
