using System;
using System.Text;

using System.IO;
using System.Diagnostics;

namespace IxriZa
{
    /// <summary>
    /// Summary description for PdfFilePrinter.
    /// </summary>
    internal class PdfFilePrinter
    {
        #region Private Fields
        
        private String PdfPrintFullPath = String.Empty;    // full path of the PDF viewer used for printing
        private StringBuilder printInfo;
        private int processWaitTime=10000;                // the waittime to kill the process.
        #endregion

        #region Constructor

        internal PdfFilePrinter(String PDFPrintPath)
        {            
            this.PdfPrintFullPath = PDFPrintPath;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// To silently print any pdf by opening the PDF viewer and print the pdf file.
        /// </summary>
        /// <param name="fileName">name of the file</param>
        /// <param name="printerName">name of the printer</param>
        /// <param name="trayNo">number of the tray</param>
        internal String Print(string fileName, string printerName, int trayNo)
        {
            printInfo = new StringBuilder("");

            if (File.Exists(fileName))
            {
                Process p = new Process();
                p.StartInfo.FileName = this.PdfPrintFullPath;
                p.StartInfo.Arguments = "-printer \"" + EscapeArgument(printerName) + "\" " + " -chgbin " + trayNo.ToString() + " \"" + EscapeArgument(fileName) + "\"";
                p.StartInfo.WorkingDirectory = System.IO.Path.GetDirectoryName(PdfPrintFullPath);
                p.StartInfo.UseShellExecute = true;
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

                try
                {
                    p.Start();
                    if (!p.WaitForExit(this.processWaitTime))
                    {
                        p.Kill();
                        printInfo.Append("Printing file: " + fileName + "took longer than " + this.processWaitTime + "ms, process killed.");
                    }
                }
                catch (Exception e)
                {
                    printInfo.Append(e.Message);
                }
                finally
                {
                    p.Close();
                }
            }
            else
                printInfo.Append(fileName + " couldn't be found.");
            return printInfo.ToString();
        }

        #endregion

        private static string EscapeArgument(string value)
        {
            if (value == null)
                return value;
            return value.Replace("\"", "\\\"");
        }
    }
}
