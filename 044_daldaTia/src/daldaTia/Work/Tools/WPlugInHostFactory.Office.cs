using daldaTia.IWInterfaces;

namespace daldaTia.Work.Tools
{
    /// <summary>
    /// The Office hosts' creators (built with those hosts).
    /// </summary>
    public static partial class WPlugInHostFactory
    {
        public static WPlugInHost CreateExcelPlugInHost(IWOptions options, bool loadPlugIns)
        {
            return Init(new ExcelPlugInHost(), options, loadPlugIns);
        }

        public static WPlugInHost CreateVisioPlugInHost(IWOptions options, bool loadPlugIns)
        {
            return Init(new VisioPlugInHost(), options, loadPlugIns);
        }

        public static WPlugInHost CreatePowerPointPlugInHost(IWOptions options, bool loadPlugIns)
        {
            return Init(new PowerPointPlugInHost(), options, loadPlugIns);
        }

        public static WPlugInHost CreateProjectPlugInHost(IWOptions options, bool loadPlugIns)
        {
            return Init(new ProjectPlugInHost(), options, loadPlugIns);
        }
    }
}
