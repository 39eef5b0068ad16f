/*
 * Publishes every server known to the server manager, both through AvailableServers and as context
 * items, together with the manager itself, so that later commands can read them by name.
 */
using System;
using System.Runtime.InteropServices;

using Com.daldaTia.iwAddinObjects;
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using daldaTia.iwObjects;
using Com.daldaTia.IWAddinInterfaces;

namespace Com.daldaTia.iwAddinExtension
{
    [Guid("F26E7BC9-5822-4528-A2CC-275F8E95E91D")]
    [ProgId("Com.daldaTia.iwAddinExtension.WAddinGetServers")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class WAddinGetServers : WAddinBaseCommand, IWAddinGetServers
    {
        public IWDaldaTiaServers AvailableServers { get; set; }
        #region Constructors
        public WAddinGetServers()
        {
            
        }

        public override long Execute()
        {
            Log.TraceEnter();
            base.Execute();
            
            AvailableServers = WServerMgr.Instance.AllServers;
            
            // Context item names are fixed strings. A consumer must use exactly
            // "daldaTia.AvailableServers" and "daldaTia.ServerMgr".
            ContextItems.Add("daldaTia.AvailableServers", AvailableServers);
            ContextItems.Add("daldaTia.ServerMgr", WServerMgr.Instance);
            Log.TraceExit(0);
            return 0;
        }
        #endregion
    }
}
