/*
 * Event data raised before a file opens. The file name and options are fixed at construction,
 * while Cancel and ContextItems are public fields a handler may set.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using daldaTia.IWInterfaces;

namespace Com.daldaTia.IWAddinInterfaces
{
    [ComVisible(true)]
    [Guid("99E2BEEE-6FE9-4096-AEB6-2F0F84800178")]
    [ClassInterface(ClassInterfaceType.None)]
    [Serializable()]
    [ExcludeFromCodeCoverage]
    public class WorkSiteDocumentOpenCallback : EventArgs
    {
        public readonly string FileName;
        /// <summary>
        /// Cancel starts false and ContextItems null, since the constructor sets neither.
        /// </summary>
        public bool Cancel;
        public IWContextItems ContextItems;

        readonly IWOptions m_wsOptions;

        public WorkSiteDocumentOpenCallback(string FileName, IWOptions wsOptions)
        {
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
