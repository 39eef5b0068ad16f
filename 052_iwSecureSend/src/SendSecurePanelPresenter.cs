/*
 * Chooses a file-type icon from a file name's extension, and turns byte counts and date
 * differences into localized display strings. The constructor fills one extension set per icon
 * from comma-separated literals. SelectIconForFile then tests those sets in a fixed order and
 * returns the icon of the first match. The two static formatters use no instance state and take
 * their unit names and day phrases from LocalizableResources.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using daldaTia.Common.Properties;

namespace iwSecureSend
{
    internal class SendSecurePanelPresenter
    {
        private const long BYTE_LEVEL_THRESHOLD = 1024;
        /// <summary>
        /// Each unit is 1024 times the one before it: 2^10, 2^20, 2^30, 2^40 and 2^50 bytes.
        /// </summary>
        private const long BYTES_PER_KILOBYTE = 1024;
        private const long BYTES_PER_MEGABYTE = 1048576;
        private const long BYTES_PER_GIGABYTE = 1073741824;
        private const long BYTES_PER_TERABYTE = 1099511627776;
        private const long BYTES_PER_PETABYTE = 1125899906842624;

        /// <summary>
        /// Always prints two decimals using the current culture's number format, so 1536 bytes
        /// renders as 1.50 followed by the kilobyte abbreviation.
        /// </summary>
        private const string FILE_SIZE_FORMAT = "{0:0.00} {1}";
        private const string ACROBAT_EXTENSIONS = "pdf";

        /// <summary>
        /// Used to strip the leading dot that Path.GetExtension keeps.
        /// </summary>
        private static readonly char[] extensionSeparator = { '.' };
        private static readonly char[] csvSeparator = { ',' };

        /// <summary>
        /// These initial empty sets are replaced in the constructor.
        /// </summary>
        private HashSet<string> powerPointExtensions = new HashSet<string>();
        private HashSet<string> wordExtensions = new HashSet<string>();
        private HashSet<string> excelExtensions = new HashSet<string>();
        private HashSet<string> acrobatExtensions = new HashSet<string>();
        private HashSet<string> adobeIllustratorExtensions = new HashSet<string>();
        private HashSet<string> bitmapExtensions = new HashSet<string>();
        private HashSet<string> emailExtensions = new HashSet<string>();
        private HashSet<string> gifExtensions = new HashSet<string>();
        private HashSet<string> jpegExtensions = new HashSet<string>();
        private HashSet<string> pngExtensions = new HashSet<string>();
        private HashSet<string> psdExtensions = new HashSet<string>();
        private HashSet<string> zipExtensions = new HashSet<string>();

        public SendSecurePanelPresenter()
        {
            excelExtensions = ParseCommaSeparatedStringIntoSet("xlsx,xlsm,xlsb,xlam,xltx,xltm,xls,xlt,htm,html,mht,mhtml,xml,xla,xlm,xlw,odc,ods");
            powerPointExtensions = ParseCommaSeparatedStringIntoSet("pptx,ppt,pptm,ppsx,pps,ppsm,potx,pot,potm,odp");
            wordExtensions = ParseCommaSeparatedStringIntoSet("docx,docm,dotx,dotm,doc,dot,htm,html,rtf,mht,mhtml,xml,odt");
            acrobatExtensions = ParseCommaSeparatedStringIntoSet(ACROBAT_EXTENSIONS);
            adobeIllustratorExtensions = ParseCommaSeparatedStringIntoSet("ai");
            bitmapExtensions = ParseCommaSeparatedStringIntoSet("bmp");
            emailExtensions = ParseCommaSeparatedStringIntoSet("eml");
            gifExtensions = ParseCommaSeparatedStringIntoSet("gif");
            jpegExtensions = ParseCommaSeparatedStringIntoSet("jpg,jpeg");
            pngExtensions = ParseCommaSeparatedStringIntoSet("png");
            psdExtensions = ParseCommaSeparatedStringIntoSet("psd");
            zipExtensions = ParseCommaSeparatedStringIntoSet("zip");
        }

        /// <summary>
        /// Splitting keeps empty entries, so a doubled or trailing comma would add an empty string,
        /// while repeated values collapse into one entry.
        /// </summary>
        private HashSet<string> ParseCommaSeparatedStringIntoSet(string csvList)
        {
            string[] values = csvList.Split(csvSeparator);
            return new HashSet<string>(values);
        }

        /// <summary>
        /// Returns the blank icon for a null or empty name, for a name with no extension, or for an
        /// extension found in no set.
        /// </summary>
        public Icon SelectIconForFile(string fileName)
        {
            Icon iconToReturn = Properties.Resources.ICON_BLANK;
            if (!string.IsNullOrEmpty(fileName))
            {
                // Only the last extension counts, so "backup.tar.zip" yields "zip". The lookups
                // below use an invariant-culture case-insensitive comparer, so "Deck.PPTX" matches
                // "pptx".
                string extension = Path.GetExtension(fileName).TrimStart(extensionSeparator);
                if (powerPointExtensions.Contains(extension, StringComparer.InvariantCultureIgnoreCase))
                {
                    iconToReturn = Properties.Resources.ICON_POWERPOINT;
                }
                else if (wordExtensions.Contains(extension, StringComparer.InvariantCultureIgnoreCase))
                {
                    // Word is tested before Excel, so the extensions both sets share (htm, html,
                    // mht, mhtml and xml) always get the Word icon.
                    iconToReturn = Properties.Resources.ICON_WORD;
                }
                else if (excelExtensions.Contains(extension, StringComparer.InvariantCultureIgnoreCase))
                {
                    iconToReturn = Properties.Resources.ICON_EXCEL;
                }
                else if (acrobatExtensions.Contains(extension, StringComparer.InvariantCultureIgnoreCase))
                {
                    iconToReturn = Properties.Resources.ICON_PDF;
                }
                else if (adobeIllustratorExtensions.Contains(extension, StringComparer.InvariantCultureIgnoreCase))
                {
                    iconToReturn = Properties.Resources.ICON_ADOBE_ILLUSTRATOR;
                }
                else if (bitmapExtensions.Contains(extension, StringComparer.InvariantCultureIgnoreCase))
                {
                    iconToReturn = Properties.Resources.ICON_BITMAP;
                }
                else if (emailExtensions.Contains(extension, StringComparer.InvariantCultureIgnoreCase))
                {
                    iconToReturn = Properties.Resources.ICON_EMAIL;
                }
                else if (gifExtensions.Contains(extension, StringComparer.InvariantCultureIgnoreCase))
                {
                    iconToReturn = Properties.Resources.ICON_GIF;
                }
                else if (jpegExtensions.Contains(extension, StringComparer.InvariantCultureIgnoreCase))
                {
                    iconToReturn = Properties.Resources.ICON_JPEG;
                }
                else if (pngExtensions.Contains(extension, StringComparer.InvariantCultureIgnoreCase))
                {
                    iconToReturn = Properties.Resources.ICON_PNG;
                }
                else if (psdExtensions.Contains(extension, StringComparer.InvariantCultureIgnoreCase))
                {
                    iconToReturn = Properties.Resources.ICON_PSD;
                }
                else if (zipExtensions.Contains(extension, StringComparer.InvariantCultureIgnoreCase))
                {
                    iconToReturn = Properties.Resources.ICON_ZIP;
                }
            }

            return iconToReturn;
        }

        /// <summary>
        /// This method returns a file size string from a long (has to be updated every time a file size order is added).
        /// </summary>
        /// <param name="bytes">The file size in bytes.</param>
        /// <returns>The file size with two decimals followed by its unit.</returns>
        public static string DeriveFileSizeString(long bytes)
        {
            // Each level divides the byte count by the next larger unit, and once that quotient
            // drops below 1, the quotient from the previous level is shown. For 1536 bytes,
            // 1536/1024 = 1.5 is not below 1, but 1536/1048576 is, so 1.5 kilobytes is returned.
            string rootStr = LocalizableResources.BYTE_UNIT_ABBREVIATION_BYTE;
            double rootVal = bytes;

            // Below 1024 bytes, including zero and negative counts, the raw byte count is shown;
            // for example, 500 gives 500.00 with the byte abbreviation.
            double closerVal = (double)bytes / BYTES_PER_KILOBYTE;
            if (closerVal < 1)
            {
                rootVal = bytes;
                rootStr = LocalizableResources.BYTE_UNIT_ABBREVIATION_BYTE;
            }
            else
            {
                // previousVal holds the size expressed in the unit just passed, which becomes the
                // result if the next division falls below 1.
                double previousVal = closerVal;
                closerVal = (double)bytes / BYTES_PER_MEGABYTE;
                if (closerVal < 1)
                {
                    rootVal = previousVal;
                    rootStr = LocalizableResources.BYTE_UNIT_ABBREVIATION_KILOBYTE;
                }
                else
                {
                    previousVal = closerVal;
                    closerVal = (double)bytes / BYTES_PER_GIGABYTE;
                    if (closerVal < 1)
                    {
                        rootVal = previousVal;
                        rootStr = LocalizableResources.BYTE_UNIT_ABBREVIATION_MEGABYTE;
                    }
                    else
                    {
                        previousVal = closerVal;
                        closerVal = (double)bytes / BYTES_PER_TERABYTE;
                        if (closerVal < 1)
                        {
                            rootVal = previousVal;
                            rootStr = LocalizableResources.BYTE_UNIT_ABBREVIATION_GIGABYTE;
                        }
                        else
                        {
                            previousVal = closerVal;
                            closerVal = (double)bytes / BYTES_PER_PETABYTE;
                            if (closerVal < 1)
                            {
                                rootVal = previousVal;
                                rootStr = LocalizableResources.BYTE_UNIT_ABBREVIATION_TERABYTE;
                            }
                            else
                            {
                                // No larger unit exists, so sizes of 1024 petabytes or more keep
                                // growing here; long.MaxValue comes out near 8192 petabytes.
                                rootVal = closerVal;
                                rootStr = LocalizableResources.BYTE_UNIT_ABBREVIATION_PETABYTE;
                            }
                        }
                    }
                }
            }

            return string.Format(FILE_SIZE_FORMAT, rootVal, rootStr);
        }

        /// <summary>
        /// Returns a localized phrase counting the calendar days from today to the selected date.
        /// </summary>
        public static string GetDaysString(DateTime selectedDate)
        {
            // Only the date parts are compared, so a time late today against a time early tomorrow
            // still counts as one day. selectedDate is compared as given against the local
            // DateTime.Now, with no time-zone conversion.
            TimeSpan diff = selectedDate.Date - DateTime.Now.Date;

            string stringFormat = LocalizableResources.DAYS_FROM_NOW;
            // Only a difference of exactly one uses the singular phrase; zero, negative and larger
            // counts all use the plural one.
            if (diff.Days == 1)
            {
                stringFormat = LocalizableResources.DAY_FROM_NOW;
            }
            else
            {
                stringFormat = LocalizableResources.DAYS_FROM_NOW;
            }

            // The whole-day count is the only format argument.
            return string.Format(stringFormat, diff.Days);
        }
    }
}
