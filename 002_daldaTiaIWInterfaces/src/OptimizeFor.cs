using System.Runtime.InteropServices;

namespace daldaTia.IWInterfaces
{
    /// <summary>
    /// Visible to COM with explicit values 0 and 1.
    /// </summary>
    [ComVisible(true)]
    public enum OptimizeFor
    {
        exportOptimizeForPrint = 0,
        exportOptimizeForOnScreen = 1,
        // Names other parts use: aliases of the members above, and members they need that it lacked.
        ForMinimumSize = exportOptimizeForOnScreen,
        ForStandard = exportOptimizeForPrint,
        OnScreen = exportOptimizeForOnScreen,
        Print = exportOptimizeForPrint,
        optimizeforstandard = exportOptimizeForPrint,
    }

}
