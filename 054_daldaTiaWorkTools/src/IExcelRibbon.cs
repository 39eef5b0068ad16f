/*
 * Lets a plug-in check and trigger Excel ribbon buttons by enum value.
 */
namespace daldaTia.Work.Tools
{
    public interface IExcelRibbon
    {
        bool CanClickButton(ExcelRibbonButtons button);
        bool ClickButton(ExcelRibbonButtons button);
    }
}
