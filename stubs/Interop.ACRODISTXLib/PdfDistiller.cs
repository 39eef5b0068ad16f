// Stand-in for the Acrobat Distiller interop (ACRODISTXLib): the distiller interface the add-in's PDF
// converter calls. No class implements it here, as Distiller is not installed.
namespace ACRODISTXLib
{
    public interface PdfDistiller
    {
        /// <summary>Converts a PostScript file to PDF; a result above 0 means success.</summary>
        short FileToPDF(string strInputPostScript, string strOutputPDF, string strJobOptions);
    }
}
