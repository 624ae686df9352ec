// What the tests share: the engine as its host creates it, a cheque entered the way the host sends one,
// and the documents that the printer stand-ins (stubs/setup-printers.sh) write as PDF files.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using IxriZa;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit makes a new instance for every test, so each test gets a fresh ElravioMain and its own
/// folder, and Dispose runs after each one. The assembly attribute stops tests running in parallel,
/// because they share the spool folders, the registry key and Application.OpenForms.
/// </summary>
public abstract class EngineTest : IDisposable
{
	protected static readonly string CheckStub = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "layouts", "cheque.stbx");
	protected static readonly string OverflowStub = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "layouts", "overflow.stbx");
	/// <summary>
	/// Each printer writes its PDFs into a subfolder of Spool named after it, as Documents reads
	/// them.
	/// </summary>
	protected const string Spool = "/var/spool/zalvario/";

	protected readonly ElravioMain Engine = new ElravioMain();
	/// <summary>
	/// The folder is named with a fresh GUID under the temp path. Dispose does not delete it.
	/// </summary>
	protected readonly string Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "zalvario-tests", Guid.NewGuid().ToString("N"))).FullName;

	public void Dispose()
	{
		// Terminate runs before Dispose.
		Engine.Terminate();
		Engine.Dispose();
	}

	// A cheque with its remittance: document numbers INV-1.., dates 11/1/2026.., amounts 10.00, 20.00, ...
	protected void EnterCheque(int queue, int checkId, string payee, string amount, int lines)
	{
		Assert.True(Engine.BeginCheck(queue, checkId));
		Assert.True(Engine.SendCategory("Check"));
		Assert.True(Engine.SendFieldValue("Check Number", checkId.ToString()));
		Assert.True(Engine.SendFieldValue("Payee", payee));
		Assert.True(Engine.SendFieldValue("Check Amount", amount));
		Assert.True(Engine.SendFieldDateValue("Check Date", "12", "18", "2026"));
		Assert.True(Engine.SendCategory("Remittance"));
		for (int i = 1; i <= lines; i++)
		{
			Assert.True(Engine.SendFieldValue("Document Number", "INV-" + i));
			Assert.True(Engine.SendFieldDateValue("Document Date", "11", i.ToString(), "2026"));
			Assert.True(Engine.SendFieldValue("Document Amount", (i * 10) + ".00"));
		}
	}

	protected static string[] Documents(string printer)
	{
		return Directory.GetFiles(Spool + printer, "*.pdf");
	}

	// The documents a printer wrote since 'before', oldest first, once each is complete.
	protected static List<string> NewDocuments(string printer, string[] before, int count)
	{
		// 150 tries, 200 ms apart, gives about 30 seconds before the TimeoutException.
		for (int wait = 0; wait < 150; wait++)
		{
			List<string> added = Documents(printer).Except(before).ToList();
			// The method waits until every new file is complete, not just until there are enough
			// of them.
			if (added.Count >= count && added.All(Complete))
				return added.OrderBy(f => int.Parse(Path.GetFileName(f).Split('_', '-')[1])).ToList();
			Thread.Sleep(200);
		}
		throw new TimeoutException(count + " document(s) expected from " + printer);
	}

	protected static bool Complete(string pdf)
	{
		byte[] data = File.ReadAllBytes(pdf);
		// A file counts as complete once its last 32 bytes contain "%%EOF". A file of 32 bytes or
		// fewer never counts as complete.
		return data.Length > 32 && Encoding.ASCII.GetString(data, data.Length - 32, 32).Contains("%%EOF");
	}

	protected static int Pages(string pdf)
	{
		// This reads the "Pages:" line that pdfinfo prints. Single throws if there is none.
		return Run("pdfinfo", pdf).Split('\n').Where(l => l.StartsWith("Pages:")).Select(l => int.Parse(l.Substring(6))).Single();
	}

	protected static int Images(string pdf)
	{
		// pdfimages -list prints one line per image, and the line is recognised by " image ".
		return Run("pdfimages", "-list \"" + pdf + "\"").Split('\n').Count(l => l.Contains(" image "));
	}

	protected static string Text(string pdf, int page = 0)
	{
		// Page 0 means the whole document, while -f and -l limit the output to one page. "-" sends
		// the text to standard output, and -layout keeps the columns.
		string pages = page > 0 ? "-f " + page + " -l " + page + " " : "";
		return Run("pdftotext", "-layout " + pages + "\"" + pdf + "\" -");
	}

	protected static string Run(string program, string arguments)
	{
		ProcessStartInfo psi = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true };
		using (Process p = Process.Start(psi))
		{
			// Standard output is read to the end before WaitForExit, so a full pipe cannot stall
			// the child process.
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			return output;
		}
	}
}
