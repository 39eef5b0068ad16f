/*
 * Converts an open Word, Excel, PowerPoint or Visio document to PDF by printing it through the
 * Adobe PDF printer into a temporary PostScript file, then passing that file to Acrobat Distiller.
 * Convert in the abstract base runs the sequence: validate the arguments, check the export format,
 * create the distiller over COM, print, call FileToPDF, and finally release the COM object and
 * delete the temporary files. Each subclass supplies the format check and the print step for its
 * own application. The document object is fixed at construction and read by both steps.
 */
using daldaTia.IWInterfaces;
using daldaTia.Utilities;
using daldaTia.iwObjects;
using System;
using System.IO;
using System.Runtime.InteropServices;
using ACRODISTXLib;

namespace Com.daldaTia.WorkOfficeAddIn.Patcher
{
    // PDF conversion

    public abstract class PDFConverter
    {
        /// <summary>
        /// initializes an instance of PDFConverter class
        /// </summary>
        /// <param name="officeDocument">Office document</param>
        public PDFConverter(object officeDocument)
        {
            // A null document is rejected here, before any subclass constructor runs its type
            // check, so a subclass only ever tests a non-null object.
            m_officeDocument = officeDocument ?? throw new ArgumentNullException("officeDocument");
        }

        /// <summary>
        /// Returns true only when Distiller reports success; every failure, including a thrown
        /// exception, comes back as false. The steps run in a fixed order because FileToPDF needs
        /// the PostScript file that PrintOut writes.
        /// </summary>
        public bool Convert(IExportAsFixedFormatParams exportAsFixedFormatParams, string toFileName)
        {
            Log.TraceEnter();
            // These start empty so the finally block can run even when an early return happens
            // before any temporary name is assigned.
            string outputFile = string.Empty;
            string logFile = string.Empty;
            PdfDistiller converter = null;

            if (exportAsFixedFormatParams == null)
            {
                throw new ArgumentNullException("exportAsFixedFormatParams");
            }
            if (string.IsNullOrEmpty(toFileName))
            {
                throw new ArgumentException("toFileName");
            }


            try
            {
                // The format check runs before Distiller is created, so an unsupported format
                // never starts a COM server.
                if (!this.IsFormatConversionSupported(exportAsFixedFormatParams))
                {
                    Log.TraceExit("the format conversion is not supported");
                    return false;
                }

                // The `as` cast also rejects an override of CreateConverter that returns some
                // other object type.
                converter = this.CreateConverter() as PdfDistiller;
                if (converter == null)
                {
                    Log.TraceExit("failed to create distiller");
                    return false;
                }

                //
                // Print the document to a postscript file.
                //
                outputFile = FileUtil.GetTempFileName();
                // Keeps the directory and base name of the temporary name and only swaps the
                // extension to PS.
                outputFile = Path.ChangeExtension(outputFile, "PS");
                // The log name comes from the target, not the temporary file. For example,
                // C:\out\report.pdf gives C:\out\report.LOG, and that file is deleted in the
                // finally block.
                logFile = Path.ChangeExtension(toFileName, "LOG");

                // print out to a temp postscript file
                if (!this.PrintOut(outputFile, exportAsFixedFormatParams))
                {
                    Log.TraceExit("failed to print out to '" + outputFile + "'");
                    return false;
                }

                // convert the postscript file into pdf
                if (converter.FileToPDF(outputFile, toFileName, string.Empty) > 0)
                {
                    Log.TraceExit("PDF conversion succeeded");
                    return true;
                }

                Log.TraceExit("PDF conversion failed");
                return false;
            }
            catch (Exception ex)
            {
                // The exception is reported and swallowed, so callers see only false and never the
                // exception itself.
                WProdCloudLog.PublishException(ExceptionType.UnHandled, ex, "PDF conversion failed!");
                Log.TraceExit();
                return false;
            }
            finally
            {
                // release the distiller object
                this.ReleaseComObject(converter);

                // delete temp files
                try
                {
                    // Errors are swallowed so that cleanup never changes the result. On an early
                    // return outputFile is still empty, File.Delete throws on the empty path, and
                    // the catch absorbs it.
                    File.Delete(outputFile);
                    File.Delete(logFile);
                }
                catch
                { }
            }
        }

        /// <summary>
        /// create Acrobat distiller object
        /// </summary>
        /// <returns>Acrobat distiller object</returns>
        protected virtual object CreateConverter()
        {
            PdfDistiller converter = null;

            // GetTypeFromProgID returns null when the ProgID is not registered, for example when
            // Acrobat is not installed. In that case the method returns null and Convert reports
            // that the distiller could not be created.
            Type distillerType = Type.GetTypeFromProgID("PdfDistiller.PdfDistiller");
            if (distillerType != null)
            {
                converter = Activator.CreateInstance(distillerType) as PdfDistiller;
            }

            return converter;
        }

        /// <summary>
        /// release COM object
        /// </summary>
        /// <param name="o">COM object to release</param>
        /// <returns>reference count value</returns>
        protected virtual int ReleaseComObject(object o)
        {
            if (o != null)
            {
                // Returns the remaining reference count on the runtime callable wrapper. A null
                // object, as on the early-return paths, gives 0.
                return Marshal.ReleaseComObject(o);
            }
            return 0;
        }


        /// <summary>
        /// determines whether the given format is supported or not
        /// </summary>
        /// <param name="exportAsFixedFormatParams"></param>
        /// <returns></returns>
        protected abstract bool IsFormatConversionSupported(IExportAsFixedFormatParams exportAsFixedFormatParams);

        /// <summary>
        /// print out to a file
        /// </summary>
        /// <param name="outputFile">output file name</param>
        /// <param name="exportAsFixedFormatParams">export options parameters</param>
        /// <returns>TRUE if printing succeeded, otherwise FALSE</returns>
        protected abstract bool PrintOut(string outputFile, IExportAsFixedFormatParams exportAsFixedFormatParams);

        /// <summary>
        /// The document is set once by the constructor and already type-checked by the subclass, so
        /// the casts in PrintOut are expected to succeed.
        /// </summary>
        protected readonly object m_officeDocument;

        /// <summary>
        /// Printer name: Adobe PDF
        /// </summary>
        protected const string PrinterName = "Adobe PDF";
    }


    /// <summary>
    /// word PDF converter class
    /// </summary>
    public class WordPDFConverter : PDFConverter
    {
        public WordPDFConverter(object officeDocument) : base(officeDocument)
        {
            // The subclass check adds the application-specific type on top of the base null check.
            if (!(officeDocument is Microsoft.Office.Interop.Word.Document))
            {
                throw new ArgumentException("invalid document object type!", "officeDocument");
            }
        }


        protected override bool IsFormatConversionSupported(IExportAsFixedFormatParams exportAsFixedFormatParams)
        {
            IExportAsFixedFormatWordParams wordParams = exportAsFixedFormatParams as IExportAsFixedFormatWordParams;
            if (wordParams == null)
            {
                return false;
            }

            // Only Word parameters that ask for the PDF export format are accepted; any other
            // parameter type or format makes Convert return false.
            return wordParams.ExportFormat == Microsoft.Office.Interop.Word.WdExportFormat.wdExportFormatPDF;
        }


        protected override bool PrintOut(string outputFile, IExportAsFixedFormatParams exportAsFixedFormatParams)
        {
            Microsoft.Office.Interop.Word.Document document = this.m_officeDocument as Microsoft.Office.Interop.Word.Document;
            if (document != null)
            {
                Microsoft.Office.Interop.Word.Application application = document.Application;
                if (application == null)
                {
                    return false;
                }

                string previousPrinter = application.ActivePrinter;
                // ActivePrinter is an application-wide setting, so the previous value is saved and
                // restored after printing.
                application.ActivePrinter = PrinterName;

                // attributes
                object missing = Type.Missing;


                // Word's PrintOut takes every optional argument by ref as object, so each value is
                // boxed into a local.
                object numCopies = 1;
                object range = Microsoft.Office.Interop.Word.WdPrintOutRange.wdPrintAllDocument;
                object item = Microsoft.Office.Interop.Word.WdPrintOutItem.wdPrintDocumentContent;
                object rangeFrom = missing;
                object rangeTo = missing;

                IExportAsFixedFormatWordParams wordParams = exportAsFixedFormatParams as IExportAsFixedFormatWordParams;
                if (wordParams != null)
                {
                    // The caller's range and item are cast straight to Word's enums, so their
                    // numeric values must match those enums.
                    range = (Microsoft.Office.Interop.Word.WdPrintOutRange)wordParams.Range;
                    item = (Microsoft.Office.Interop.Word.WdPrintOutItem)wordParams.Item;
                    rangeFrom = wordParams.From;
                    rangeTo = wordParams.To;
                }

                // Fix for word 2010 where print out failed with the WdPrintOutRange.wdPrintFromTo range
                if (range is Microsoft.Office.Interop.Word.WdPrintOutRange)
                {
                    Microsoft.Office.Interop.Word.WdPrintOutRange rng = (Microsoft.Office.Interop.Word.WdPrintOutRange)range;
                    if (rng == Microsoft.Office.Interop.Word.WdPrintOutRange.wdPrintFromTo)
                    {
                        // From-to printing is switched to a page-range print, which uses the
                        // pageRange string built below instead of the From and To slots.
                        range = Microsoft.Office.Interop.Word.WdPrintOutRange.wdPrintRangeOfPages;
                    }
                }

                object background = true;
                object append = true;
                object printToFile = false;
                object outputFileName = outputFile;
                object file = false;
                object range1 = Microsoft.Office.Interop.Word.WdPrintOutPages.wdPrintAllPages;

                // For example, From 3 and To 7 give "3-7".
                object pageRange = string.Format("{0}-{1}", rangeFrom, rangeTo);
                object pageType = 0;
                object oCollate = 0;
                object oManualDuplexPrint = 0;
                object printZoomPaperWidth = 0;

                // Print document now
                document.PrintOut(ref file, ref printToFile, ref range, ref outputFileName, ref missing, ref missing, ref item, ref numCopies, ref pageRange, ref range1, ref background, ref append, ref missing, ref missing, ref pageType, ref oCollate, ref oManualDuplexPrint, ref printZoomPaperWidth);

                // Restored only after PrintOut returns normally.
                application.ActivePrinter = previousPrinter;
            }

            // check the existence of output file
            return File.Exists(outputFile);
        }
    }


    /// <summary>
    /// excel PDF converter class
    /// </summary>
    public class ExcelPDFConverter : PDFConverter
    {
        public ExcelPDFConverter(object officeDocument) : base(officeDocument)
        {
            if (!(officeDocument is Microsoft.Office.Interop.Excel.Workbook))
            {
                throw new ArgumentException("invalid document object type!", "officeDocument");
            }
        }

        protected override bool IsFormatConversionSupported(IExportAsFixedFormatParams exportAsFixedFormatParams)
        {
            IExportAsFixedFormatExcelParams excelParams = exportAsFixedFormatParams as IExportAsFixedFormatExcelParams;
            if (excelParams == null)
            {
                return false;
            }

            // Accepts only Excel parameters that ask for the xlTypePDF format.
            return excelParams.ExportFormat == Microsoft.Office.Interop.Excel.XlFixedFormatType.xlTypePDF;
        }


        protected override bool PrintOut(string outputFile, IExportAsFixedFormatParams exportAsFixedFormatParams)
        {
            Microsoft.Office.Interop.Excel.Workbook document = this.m_officeDocument as Microsoft.Office.Interop.Excel.Workbook;
            if (document != null)
            {
                IExportAsFixedFormatExcelParams excelParams = exportAsFixedFormatParams as IExportAsFixedFormatExcelParams;
                if (excelParams != null)
                {
                    // Positional arguments: From, To, one copy, no preview, the Adobe PDF printer,
                    // print to file, collate, and the output file name. The printer is passed per
                    // call, so no application-wide setting is changed.
                    document.PrintOut(excelParams.From, excelParams.To, 1, false, PrinterName, true, true, outputFile);
                }
                else
                {
                    // Without Excel parameters the From and To pages are left as Type.Missing, so
                    // Excel uses its defaults.
                    document.PrintOut(Type.Missing, Type.Missing, 1, false, PrinterName, true, true, outputFile);
                }
            }

            // check the existence of output file
            return File.Exists(outputFile);
        }
    }


    /// <summary>
    /// powerpoint PDF converter class
    /// </summary>
    public class PowerPointPDFConverter : PDFConverter
    {
        public PowerPointPDFConverter(object officeDocument) : base(officeDocument)
        {
            if (!(officeDocument is Microsoft.Office.Interop.PowerPoint.Presentation))
            {
                throw new ArgumentException("invalid document object type!", "officeDocument");
            }
        }

        protected override bool IsFormatConversionSupported(IExportAsFixedFormatParams exportAsFixedFormatParams)
        {
            IExportAsFixedFormatPowerPointParams pptParams = exportAsFixedFormatParams as IExportAsFixedFormatPowerPointParams;
            if (pptParams == null)
            {
                return false;
            }

            return pptParams.ExportFormat == Microsoft.Office.Interop.PowerPoint.PpFixedFormatType.ppFixedFormatTypePDF;
        }


        protected override bool PrintOut(string outputFile, IExportAsFixedFormatParams exportAsFixedFormatParams)
        {
            Microsoft.Office.Interop.PowerPoint.Presentation document = this.m_officeDocument as Microsoft.Office.Interop.PowerPoint.Presentation;
            if (document != null)
            {
                // The presentation's own print options hold the printer, so that setting is saved
                // here and restored afterwards.
                string previousPrinter = document.PrintOptions.ActivePrinter;
                document.PrintOptions.ActivePrinter = PrinterName;

                // The slide bounds are fixed at -1 and the export parameters are not read, so no
                // caller range reaches this print; the arguments after the file name are one copy
                // and collate on.
                document.PrintOut(-1, -1, outputFile, 1, Microsoft.Office.Core.MsoTriState.msoCTrue);

                document.PrintOptions.ActivePrinter = previousPrinter;
            }

            // check the existence of output file
            return File.Exists(outputFile);
        }
    }


    /// <summary>
    /// visio PDF converter class
    /// </summary>
    public class VisioPDFConverter : PDFConverter
    {
        public VisioPDFConverter(object officeDocument) : base(officeDocument)
        {
            if (!(officeDocument is Microsoft.Office.Interop.Visio.Document))
            {
                throw new ArgumentException("invalid document object type!", "officeDocument");
            }
        }


        protected override bool IsFormatConversionSupported(IExportAsFixedFormatParams exportAsFixedFormatParams)
        {
            IExportAsFixedFormatVisioParams visioParams = exportAsFixedFormatParams as IExportAsFixedFormatVisioParams;
            if (visioParams == null)
            {
                return false;
            }

            // Accepts only Visio parameters that ask for the visFixedFormatPDF format.
            return visioParams.ExportFormat == Microsoft.Office.Interop.Visio.VisFixedFormatTypes.visFixedFormatPDF;
        }


        protected override bool PrintOut(string outputFile, IExportAsFixedFormatParams exportAsFixedFormatParams)
        {
            Microsoft.Office.Interop.Visio.Document document = this.m_officeDocument as Microsoft.Office.Interop.Visio.Document;
            if (document != null)
            {
                IExportAsFixedFormatVisioParams visioParams = exportAsFixedFormatParams as IExportAsFixedFormatVisioParams;
                if (visioParams != null)
                {
                    // Positional arguments: range, start page, end page, no scaling of the current
                    // view, the Adobe PDF printer, print to file, the output file name, one copy,
                    // no collation and no colour-as-black.
                    document.PrintOut(visioParams.Range, visioParams.Start, visioParams.End, false, PrinterName, true, outputFile, 1, false, false);
                }
                else
                {
                    // Without Visio parameters the whole document is printed, with start 1 and end
                    // -1.
                    document.PrintOut(Microsoft.Office.Interop.Visio.VisPrintOutRange.visPrintAll, 1, -1, false, PrinterName, true, outputFile, 1, false, false);
                }
            }

            // check the existence of output file
            return File.Exists(outputFile);
        }
    }
}
