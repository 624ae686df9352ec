// Jobs 1, 2, 8-12 of the engine: check data, queues, stub files, settings, lists, files and the GP archive.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Microsoft.Win32;
using Xunit;

public class DataTests : EngineTest
{
	[Fact]
	public void CheckDataGoesInAndComesBackOut()
	{
		// EnterCheque puts three remittance lines, INV-1 to INV-3 dated 11/1 to 11/3/2026, under
		// cheque 11 of queue 1. The next two calls add a fourth Document Date to that cheque,
		// because Remittance is still its current category.
		EnterCheque(1, 11, "Acme Supplies Ltd", "1234.56", 3);
		Assert.True(Engine.SendField("Document Date"));
		Assert.True(Engine.SendDateValue("13", "1", "2027"));
		// BeginCheck moves on to a new current cheque, 12, in the same queue 1. Cheque 11 keeps
		// its four dates.
		EnterCheque(1, 12, "Brown Brothers", "20.00", 1);
		int remaining;

		// The returned value comes back exactly as it was sent.
		Assert.Equal("Acme Supplies Ltd", Engine.GetValue(out remaining, 1, 11, "Check", "Payee", 0));
		// The remaining count is 0 because a cheque has only one Payee value.
		Assert.Equal(0, remaining);
		Assert.Equal("INV-1", Engine.GetValue(out remaining, 1, 11, "Remittance", "Document Number", 0));
		// Index 0 of the three document numbers leaves two values after it.
		Assert.Equal(2, remaining);
		// Index 1 is the second line, sent as "11", "2", "2026". The parts come back joined with
		// slashes in the order they were sent.
		Assert.Equal("11/2/2026", Engine.GetValue(out remaining, 1, 11, "Remittance", "Document Date", 1));
		// Index 3 is the extra date from the second call. "13", "1", "2027" reads back as
		// "13/1/2027", and as the last of four values it leaves 0 remaining.
		Assert.Equal("13/1/2027", Engine.GetValue(out remaining, 1, 11, "Remittance", "Document Date", 3));
		Assert.Equal(0, remaining);
		// An index past the end gives "" and a remaining count of -1. Failed lookups also report
		// -1.
		Assert.Equal("", Engine.GetValue(out remaining, 1, 11, "Remittance", "Document Date", 4));
		Assert.Equal(-1, remaining);
		Assert.Equal("Brown Brothers", Engine.GetValue(out remaining, 1, 12, "Check", "Payee", 0));
		Assert.Equal(2, Engine.GetCheckCount(1));
	}

	[Fact]
	public void CheckDataOutOfOrderIsRefused()
	{
		// SendCategory is refused until BeginCheck has made a current cheque. GetLastError returns
		// the message of the latest refusal.
		Assert.False(Engine.SendCategory("Check"));
		Assert.Equal("CurrentCheck is null", Engine.GetLastError());
		Assert.True(Engine.BeginCheck(1, 1));
		// Data must arrive in the order BeginCheck, SendCategory, SendField, SendValue, and each
		// step is refused while the one before it is missing.
		Assert.False(Engine.SendField("Payee"));
		Assert.Equal("Category not set", Engine.GetLastError());
		Assert.True(Engine.SendCategory("Check"));
		Assert.False(Engine.SendValue("x"));
		Assert.Equal("Field not set", Engine.GetLastError());
		int remaining;
		// GetValue checks the queue, cheque, category and field in turn, and the message names the
		// level that failed. Cheque 2 was never begun.
		Assert.Equal("", Engine.GetValue(out remaining, 1, 2, "Check", "Payee", 0));
		Assert.Equal("GetValue unable to locate check: 2, in queue: 1", Engine.GetLastError());
		// The field lookup fails because cheque 1 has a Check category but no Payee, since
		// SendValue was refused.
		Assert.Equal("", Engine.GetValue(out remaining, 1, 1, "Check", "Payee", 0));
		Assert.Equal("GetValue unable to locate field: Payee", Engine.GetLastError());
		Assert.Equal("", Engine.GetValue(out remaining, 1, 1, "Bank", "Payee", 0));
		Assert.Equal("GetValue unable to locate category: Bank", Engine.GetLastError());
		Assert.Equal(-1, remaining);
	}

	[Fact]
	public void QueuesHoldChecksAndJobsUntilClearedOrDeleted()
	{
		EnterCheque(3, 31, "Acme Supplies Ltd", "10.00", 1);
		// On queue 3 PrintCheck leaves the job waiting in the queue. In PrintTests, queue 0 prints
		// at once instead.
		Assert.True(Engine.PrintCheck(3, 31, "Payables", "Cheque", "", CheckStub, "", "", "", ""));
		Assert.Equal(1, Engine.GetPrintJobCount(3));

		// ClearJobsInQueue drops only the print jobs and keeps the cheque data. ClearQueue then
		// removes the cheques.
		Assert.True(Engine.ClearJobsInQueue(3));
		Assert.Equal(0, Engine.GetPrintJobCount(3));
		Assert.Equal(1, Engine.GetCheckCount(3));
		// PrintQueue fails when no jobs are left, even though the queue still exists.
		Assert.False(Engine.PrintQueue(3));
		Assert.Equal("Queue 3 is empty.", Engine.GetLastError());
		Assert.True(Engine.ClearQueue(3));
		Assert.Equal(0, Engine.GetCheckCount(3));

		Assert.True(Engine.DeleteQueue(3));
		// Once the queue is deleted, job lookups give -1. A second DeleteQueue fails with a
		// different message.
		Assert.Equal(-1, Engine.GetPrintJobCount(3));
		Assert.Equal("Queue not found: 3", Engine.GetLastError());
		Assert.False(Engine.DeleteQueue(3));
		Assert.Equal("Queue 3 does not exist.", Engine.GetLastError());
		Assert.False(Engine.PrintQueue(3));
		// Deleting queue 0 succeeds here even though this test never filled it.
		Assert.True(Engine.DeleteQueue(0));
		Assert.Equal(0, Engine.GetCheckCount(0));
	}

	static void WriteStb(string path, params string[] records)
	{
		string text = string.Join("\r\n", new[] { "Configurables5", "8.5\u00ff11\u00ffCheques\u00ffTest", "Payables" }.Concat(records));
		File.WriteAllBytes(path, Encoding.GetEncoding(28591).GetBytes(text));
	}

	[Fact]
	public void ConvertStbTranslatesALegacyStubFile()
	{
		string stb = Path.Combine(Dir, "legacy.stb");
		WriteStb(stb,
			"2\u00ffCheque\u00ff0\u00ff0\u00ff0\u00ff850\u00ff-350\u00ff0\u00ff0",
			"8\u00ffPAY TO THE ORDER OF\u00ff0\u00ff50\u00ff-150\u00ff250\u00ff-170\u00ff0\u00ff0\u00ff0\u00ffArial\u00ff8\u00ff4\u00ff3",
			"64\u00ffCheck::Check Date\u00ff0\u00ff600\u00ff-60\u00ff800\u00ff-80\u00ff0\u00ff0\u00ff0\u00ffArial\u00ff10\u00ff1\u00ff0\u00ff2");

		// ConvertStb writes the translated layout next to the source file under the same name with
		// the .stbx extension.
		Assert.True(Engine.ConvertStb(stb, " "));

		XmlDocument x = new XmlDocument();
		x.Load(Path.ChangeExtension(stb, ".stbx"));
		XmlElement root = x.DocumentElement;
		// Version and Product come from the first and third header lines.
		Assert.Equal(new[] { "Configurables5", "8.5", "11", "Payables" }, new[] { "Version", "Width", "Height", "Product" }.Select(root.GetAttribute));
		XmlElement region = (XmlElement)root.SelectSingleNode("Region");
		// The "Cheque" record becomes the Region that holds the fields.
		Assert.Equal("Check Region", region.GetAttribute("Type"));
		XmlElement label = (XmlElement)region.SelectSingleNode("Field[@Type='Label']");
		// These are the converted values this test expects for the label record.
		Assert.Equal(new[] { "PAY TO THE ORDER OF", "75", "169", "200", "20", "Right", "Bold Italic " },
			new[] { "Name", "Left", "Top", "Width", "Height", "Align", "FontStyle" }.Select(label.GetAttribute));
		// The "Check::Check Date" record becomes a Single Date field with this date format.
		Assert.Equal("January 1, 2000", ((XmlElement)region.SelectSingleNode("Field[@Type='Single Date']")).GetAttribute("DateFormat"));
	}

	[Fact]
	public void ValidateStbListsTheErrorsOfABrokenStubFile()
	{
		string stb = Path.Combine(Dir, "broken.stb");
		WriteStb(stb,
			"2\u00ffCheque\u00ff0\u00ff0\u00ff0\u00ff850\u00ff-350\u00ff0\u00ff0",
			"4\u00ffBox\u00ff0\u00ff10\u00ff-10",
			"257\u00ffCheck::Memo\u00ff0",
			"77\u00ffOdd\u00ff0");
		string errors;

		Assert.False(Engine.ValidateStb(stb, out errors));
		Assert.Contains("Error on line 5: Box parameter index 5 doesn't match expected.", errors);
		Assert.Contains("Error on line 6: Multi Text Reverse parameter index 3 doesn't match expected.", errors);
		Assert.Contains("Unknown field type: 77", errors);

		// An empty file is reported together with its full path.
		File.WriteAllBytes(stb, new byte[0]);
		Assert.False(Engine.ValidateStb(stb, out errors));
		Assert.Contains("This file is empty: " + stb, errors);
	}

	[Fact]
	public void InitializeTracesAndTakesTheRegistrySettings()
	{
		string key = @"HKEY_CURRENT_USER\Software\Zalvario\Print Engine";
		string trace = Path.Combine(Dir, "trace.log");
		// Registry.SetValue creates the key if it is missing. Initialize reads these settings, and
		// the trace below shows HashColor as 175, not the stored 300.
		Registry.SetValue(key, "PrintX", "5");
		Registry.SetValue(key, "HashColor", "300");
		try
		{
			// The arguments are the trace file, the trace level "Info", and "1".
			Assert.True(Engine.Initialize(trace, "Info", "1"));
			Assert.True(Engine.AdjustBaseValue("MICRX", "2.5"));
			// An unknown name for AdjustBaseValue is refused.
			Assert.False(Engine.AdjustBaseValue("Unknown", "1"));
			Assert.StartsWith("1.0.0 ", Engine.GetVersion());
			Assert.True(Engine.Terminate());
		}
		finally
		{
			// Deleting the whole Software\Zalvario tree keeps these settings from reaching later
			// tests.
			Registry.CurrentUser.DeleteSubKeyTree(@"Software\Zalvario");
		}
		// The trace is read only after Terminate, which writes the final "Terminated" line.
		string log = File.ReadAllText(trace);
		Assert.Contains("Zalvario Print Engine Version 1.0.0", log);
		Assert.Contains("GPConnNet Ver:GPConnNet", log);
		Assert.Contains("Print Adjust:   5, 0", log);
		Assert.Contains("HashColor:   175", log);
		Assert.Contains("AdjustBaseValue: MICRX, 2.5", log);
		Assert.EndsWith("Terminated\n", log);

		// Without GP's connection library beside it, the engine still starts its trace.
		string host = Directory.CreateDirectory(Path.Combine(Dir, "host")).FullName;
		// This copies the built example host from four levels above the test binaries, skipping
		// every file whose name starts with GPConnNet.
		foreach (string file in Directory.GetFiles(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "../../../../example/bin/Debug/net48")))
			if (!Path.GetFileName(file).StartsWith("GPConnNet"))
				File.Copy(file, Path.Combine(host, Path.GetFileName(file)));
		// init.calls holds a single Initialize call for the host to run. The trace path is quoted.
		File.WriteAllText(Path.Combine(host, "init.calls"), "Initialize \"" + trace + "\" Info 1");
		// The host runs under mono, and its output must report the call as True.
		Assert.Contains("=> True", Run("mono", "\"" + Path.Combine(host, "ExampleHost.exe") + "\" \"" + Path.Combine(host, "init.calls") + "\""));
	}

	[Fact]
	public void PropertiesAreSetAndReadByName()
	{
		Assert.Equal("802", Engine.GetProperty("PreviewWindowSizeW"));
		Assert.True(Engine.SetProperty("PreviewZoomPercent", "50"));
		Assert.Equal("50", Engine.GetProperty("PreviewZoomPercent"));
		// An unknown property name and a null value are both refused. Reading an unknown name
		// gives "".
		Assert.False(Engine.SetProperty("PreviewColour", "red"));
		Assert.False(Engine.SetProperty("PreviewZoomPercent", null));
		Assert.Equal("", Engine.GetProperty("PreviewColour"));
	}

	[Fact]
	public void ListsOfFilesAndPrinters()
	{
		File.WriteAllText(Path.Combine(Dir, "a.stbx"), "");
		File.WriteAllText(Path.Combine(Dir, "b.txt"), "");
		// GetListOfFiles returns the path at the given index among the files that match the
		// pattern, so b.txt is skipped.
		Assert.Equal(Path.Combine(Dir, "a.stbx"), Engine.GetListOfFiles(0, Dir, "*.stbx"));
		Assert.Equal("", Engine.GetListOfFiles(1, Dir, "*.stbx"));
		// A folder that does not exist gives "" rather than an exception.
		Assert.Equal("", Engine.GetListOfFiles(0, Path.Combine(Dir, "none"), "*.stbx"));

		List<string> printers = new List<string>();
		// Indexes 0, 1, 2 and so on are asked for until "" comes back. The list's own Count
		// supplies the next index.
		for (string printer; (printer = Engine.GetListOfPrinters(printers.Count)) != "";)
			printers.Add(printer);
		Assert.Contains("Cheque", printers);
		Assert.Contains("PDF-XChange 4.0 - Zalvario", printers);
		// The Cheque printer has three bins, and index 3 is past the end, so it gives "".
		Assert.Equal(new[] { "Printer Default", "Cassette", "Manual Feed", "" }, Enumerable.Range(0, 4).Select(i => Engine.GetListOfBins(i, "Cheque")));
	}

	[Fact]
	public void FileHelpers()
	{
		string file = Path.Combine(Dir, "file.bin");
		File.WriteAllBytes(file, new byte[1234]);
		int size;
		string created, modified;
		Assert.True(Engine.GetFileInfo(file, out size, out created, out modified));
		Assert.Equal(1234, size);
		// The modified date is compared with today's UTC date in the short date format.
		Assert.Equal(System.DateTime.UtcNow.ToShortDateString(), modified);
		Assert.False(Engine.GetFileInfo(file + ".none", out size, out created, out modified));
		// For a missing file the call returns false and fills in "00/00/0000" as the creation
		// date.
		Assert.Equal("00/00/0000", created);
		Assert.Equal(1234, Engine.FileSize(file));
		// FileSize of a missing file gives 0 rather than failing.
		Assert.Equal(0, Engine.FileSize(file + ".none"));
		Assert.True(Engine.FileDelete(file));
		Assert.False(File.Exists(file));

		string random = Engine.GetRandomFileName(Dir, "tmp");
		// The random name goes into the system temp folder, not into Dir. Path.GetTempPath ends
		// with "/" under mono on Linux, so the slash is added back for the comparison.
		Assert.Equal(Path.GetTempPath(), Path.GetDirectoryName(random) + "/");
		Assert.EndsWith(".tmp", random);
		// Only the name is made; no file is created.
		Assert.False(File.Exists(random));
	}

	[Fact]
	public void ArchiveCallsFailAsGPRefusesTheLogin()
	{
		string trace = Path.Combine(Dir, "trace.log");
		string file = Path.Combine(Dir, "signature.bmp");
		File.WriteAllText(file, "BM");
		Assert.True(Engine.Initialize(trace, "Info", "1"));

		// The GPConnection shown sets ReturnCode to 2 in both Init and Connect, and 2 never has
		// the login bit set. All three archive calls therefore fail, and GetFile writes no output.
		Assert.False(Engine.SaveFile("TWO", "GP", "sa", "pw", "SIG", "1", file));
		Assert.False(Engine.FileInArchive("TWO", "GP", "sa", "pw", "SIG", "1"));
		Assert.False(Engine.GetFile("TWO", "GP", "sa", "pw", "SIG", "1", file + ".out"));
		Assert.False(File.Exists(file + ".out"));
		Engine.Terminate();
		// The test expects three such lines, one for each archive call.
		Assert.Equal(3, File.ReadAllLines(trace).Count(l => l == "GPConn object returncode: 2"));
	}
}
