/*
 * Event data wrapping one IWCommand, reachable through two virtual properties that share a single
 * field.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using daldaTia.IWInterfaces;

namespace Com.daldaTia.IWAddinInterfaces
{
    [ComVisible(true)]
    [Guid("1A154E69-2BF6-48EB-9729-5FCE4743794A")]
    [ClassInterface(ClassInterfaceType.None)]
    [Serializable()]
    [ExcludeFromCodeCoverage]
    public class WorkSiteAddinCommandEventArgs : EventArgs
    {
        private IWCommand _AddinCommand;

        public WorkSiteAddinCommandEventArgs(IWCommand wAddinCommand)
        {
            
            _AddinCommand = wAddinCommand;
        }

        /// <summary>
        /// The getter uses as, so it yields null when the stored command does not implement
        /// IWAddinBaseInterface2; the setter also replaces what WCommand returns.
        /// </summary>
        public virtual IWAddinBaseInterface2 AddinInterface
        {
            get
            {
                return _AddinCommand as IWAddinBaseInterface2 ;
            }
            set
            {
                _AddinCommand = value;
            }

        }

        /// <summary>
        /// Reads and writes the same field as AddinInterface, with no type filtering.
        /// </summary>
        public virtual IWCommand WCommand
        {
            get
            {
                return _AddinCommand;
            }
            set
            {
                _AddinCommand = value;
            }
        }
    }
}
