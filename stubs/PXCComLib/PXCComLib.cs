// Stand-in for the COM library (PXCComLib) of the PDF-XChange 4.0 printer driver, which is not to be had here.
// The real driver saves what is printed on its printer as a PDF file under the name set beforehand, then reports
// the file saved. Here the printer "PDF-XChange 4.0 - Zalvario" is a CUPS queue whose cups-pdf device writes into
// OutputFolder (stubs/setup-printers.sh): this library takes the next PDF that is written there, moves it to the
// file name it was given, and then reports the file saved. Only the members that the engine calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

namespace PXCComLib
{
	public delegate void OnFileSavedEventHandler(int jobID, string fileName);

	public class CPXCControlEx
	{
		public CPXCPrinter get_Printer(string printerName)
		{
			return new CPXCPrinter();	// the one PDF printer, whose queue writes into OutputFolder
		}
	}

	public class CPXCPrinter
	{
		const string OutputFolder = "/var/spool/zalvario/pdfxchange";

		readonly Dictionary<string, string> options = new Dictionary<string, string>();
		volatile bool closed;
		int jobID;

		public event OnFileSavedEventHandler OnFileSaved;

		public void set_Option(string name, string value)
		{
			options[name] = value;
		}

		// Takes the options: the next PDF the queue writes is saved as "Save.File".
		public void ApplyOptions(int flags)
		{
			string fileName = options["Save.File"].Replace('\\', '/');	// a Windows path, as the driver takes it
			var known = new HashSet<string>(Directory.GetFiles(OutputFolder, "*.pdf"));
			int id = ++jobID;
			new Thread(() => WaitAndSave(known, fileName, id)) { IsBackground = true }.Start();
		}

		public void Close()
		{
			closed = true;
		}

		void WaitAndSave(HashSet<string> known, string fileName, int id)
		{
			while (!closed)
			{
				Thread.Sleep(250);
				foreach (string pdf in Directory.GetFiles(OutputFolder, "*.pdf"))
				{
					if (known.Contains(pdf) || !IsComplete(pdf))
						continue;
					Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
					File.Copy(pdf, fileName, true);
					File.Delete(pdf);
					OnFileSaved?.Invoke(id, fileName);
					return;
				}
			}
		}

		static bool IsComplete(string pdf)
		{
			try
			{
				byte[] data = File.ReadAllBytes(pdf);
				string tail = Encoding.ASCII.GetString(data, Math.Max(0, data.Length - 32), Math.Min(32, data.Length));
				return tail.Contains("%%EOF");
			}
			catch (IOException)
			{
				return false;
			}
		}
	}
}
