// Jobs 3 to 7 of the engine: cheques and copies on the printers, into PDF files, and in the preview window.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

public class PrintTests : EngineTest
{
	[Fact]
	public void PrintCheckPrintsTheChequeAtOnceFromQueueZero()
	{
		// A snapshot taken first lets NewDocuments count only the files this test adds.
		string[] before = Documents("cheque");
		EnterCheque(0, 1001, "Acme Supplies Ltd", "1234.5", 2);
		Assert.True(Engine.SendCategory("Logical Fields"));
		// The Signature logical field set to "1" is expected to add the single image that the test
		// checks below.
		Assert.True(Engine.SendFieldValue("Signature", "1"));

		// Queue 0 prints at once. The void text "VOID" must not appear on the original cheque.
		Assert.True(Engine.PrintCheck(0, 1001, "Payables", "Cheque", "Cassette", CheckStub, "", "", "", "VOID"));

		string pdf = NewDocuments("cheque", before, 1).Single();
		Assert.Equal(1, Pages(pdf));
		Assert.Equal(1, Images(pdf));
		string text = Text(pdf);
		Assert.Contains("Acme Supplies Ltd", text);
		// "1234.5" is printed as "$1,234.50". The date sent as "12", "18", "2026" is printed as
		// "December 18, 2026".
		Assert.Contains("$1,234.50", text);
		Assert.Contains("1001", text);
		Assert.Contains("December 18, 2026", text);
		Assert.Contains("INV-2", text);
		// Remittance dates are printed with a padded day. The total $30.00 is 10.00 plus 20.00.
		Assert.Contains("11/02/2026", text);
		Assert.Contains("$30.00", text);
		Assert.Contains("Remittance complete", text);
		Assert.DoesNotContain("VOID", text);
		// Once queue 0 has printed, it holds no cheques.
		Assert.Equal(0, Engine.GetCheckCount(0));
	}

	[Fact]
	public void ARemittanceTooLongForTheStubOverflowsOntoMorePages()
	{
		string[] before = Documents("cheque");
		EnterCheque(0, 1002, "Acme Supplies Ltd", "3000.00", 25);

		// The overflow printer is "Cheque" itself, so the overflow pages end up in the same PDF as
		// the cheque.
		Assert.True(Engine.PrintCheck(0, 1002, "Payables", "Cheque", "", CheckStub, "Cheque", "", OverflowStub, ""));

		string pdf = NewDocuments("cheque", before, 1).Single();
		Assert.Equal(3, Pages(pdf));
		string first = Text(pdf, 1), second = Text(pdf, 2), last = Text(pdf, 3);
		// The stub page holds INV-1 to INV-5, and the overflow pages carry INV-6 onward.
		Assert.Contains("INV-5 ", first);
		Assert.DoesNotContain("INV-6 ", first);
		Assert.Contains("Continued on the next page", first);
		Assert.Contains("INV-6 ", second);
		Assert.Contains("INV-25", last);
		// The total, 10+20+...+250 = 10*325 = 3,250.00, is printed only on the last page.
		Assert.DoesNotContain("$3,250.00", first + second);
		Assert.Contains("$3,250.00", last);
		Assert.Contains("Remittance complete", last);
	}

	[Fact]
	public void OverflowPagesGoToASeparateOverflowPrinter()
	{
		string[] chequesBefore = Documents("cheque"), overflowBefore = Documents("overflow");
		EnterCheque(0, 1003, "Acme Supplies Ltd", "210.00", 6);

		// With a separate printer "Overflow" and bin "Manual Feed", the cheque and its overflow
		// page arrive as two PDFs in different spool folders.
		Assert.True(Engine.PrintCheck(0, 1003, "Payables", "Cheque", "", CheckStub, "Overflow", "Manual Feed", OverflowStub, ""));

		string cheque = NewDocuments("cheque", chequesBefore, 1).Single();
		string overflow = NewDocuments("overflow", overflowBefore, 1).Single();
		Assert.Equal(1, Pages(cheque));
		Assert.Contains("Acme Supplies Ltd", Text(cheque));
		Assert.Equal(1, Pages(overflow));
		Assert.Contains("INV-6", Text(overflow));
		// Six lines add up to 10+20+...+60 = 210.00. INV-6 is the first line that no longer fits
		// on the stub.
		Assert.Contains("$210.00", Text(overflow));
	}

	[Fact]
	public void PrintCopyPrintsEachCopyWithTheVoidText()
	{
		string[] before = Documents("cheque");
		EnterCheque(0, 1004, "Acme Supplies Ltd", "10.00", 1);

		// Two copies are asked for, and each is expected as its own PDF carrying the void text
		// "COPY".
		Assert.True(Engine.PrintCopy(0, 1004, "Payables", "Cheque", "", CheckStub, "", "", "", 2, "COPY"));

		foreach (string pdf in NewDocuments("cheque", before, 2))
		{
			Assert.Contains("COPY", Text(pdf));
			Assert.Contains("Acme Supplies Ltd", Text(pdf));
		}
	}

	[Fact]
	public void AHeldQueuePrintsOnlyWhenItIsPrinted()
	{
		string[] before = Documents("cheque");
		EnterCheque(5, 1005, "Acme Supplies Ltd", "10.00", 1);
		EnterCheque(5, 1006, "Brown Brothers", "-75.5", 1);
		Assert.True(Engine.PrintCheck(5, 1005, "Payables", "Cheque", "", CheckStub, "", "", "", ""));
		Assert.True(Engine.PrintCheck(5, 1006, "Payables", "Cheque", "", CheckStub, "", "", "", ""));
		// Queue 5 holds its jobs. The one-second wait shows that nothing was printed before
		// PrintQueue.
		System.Threading.Thread.Sleep(1000);
		Assert.Empty(Documents("cheque").Except(before));

		Assert.True(Engine.PrintQueue(5));

		// NewDocuments sorts the files oldest first, so cheque 1005 comes before 1006.
		string[] printed = NewDocuments("cheque", before, 2).Select(pdf => Text(pdf)).ToArray();
		Assert.Contains("Acme Supplies Ltd", printed[0]);
		Assert.Contains("Brown Brothers", printed[1]);
		// "-75.5" is printed as "$75.50-", with the minus sign after the amount.
		Assert.Contains("$75.50-", printed[1]);
		// Unlike queue 0, queue 5 still holds both cheques after printing.
		Assert.Equal(2, Engine.GetCheckCount(5));
	}

	[Fact]
	public void PrintCheckToPDFAndPrintCopyToPDFWriteThePDFFiles()
	{
		EnterCheque(0, 1007, "Acme Supplies Ltd", "700.00", 7);
		// The PDF is written as Dir/cheque1007.pdf and read straight after the call returns. Seven
		// lines give a second page that starts at INV-7.
		Assert.True(Engine.PrintCheckToPDF(0, 1007, "Payables", Dir, "cheque1007", CheckStub, OverflowStub, ""));
		// Cheque 1007 is entered again with a single line for the copy.
		EnterCheque(0, 1007, "Acme Supplies Ltd", "700.00", 1);
		Assert.True(Engine.PrintCopyToPDF(0, 1007, "Payables", Dir, "copy1007", CheckStub, "", "VOID"));

		string cheque = Path.Combine(Dir, "cheque1007.pdf"), copy = Path.Combine(Dir, "copy1007.pdf");
		Assert.Equal(2, Pages(cheque));
		Assert.Contains("Acme Supplies Ltd", Text(cheque, 1));
		Assert.Contains("$700.00", Text(cheque, 1));
		Assert.Contains("INV-7", Text(cheque, 2));
		Assert.Contains("VOID", Text(copy));

		// A blank path or a blank file name is refused, each with its own message.
		Assert.False(Engine.PrintCheckToPDF(0, 1007, "Payables", "", "cheque", CheckStub, "", ""));
		Assert.Equal("PDFPath can not be blank", Engine.GetLastError());
		Assert.False(Engine.PrintCopyToPDF(0, 1007, "Payables", Dir, "", CheckStub, "", ""));
		Assert.Equal("PDFFileName can not be blank", Engine.GetLastError());
	}

	[Fact]
	public void PrintPDFSendsAnExistingPDFToAPrinter()
	{
		EnterCheque(0, 1008, "Acme Supplies Ltd", "10.00", 1);
		Assert.True(Engine.PrintCheckToPDF(0, 1008, "Payables", Dir, "voucher", CheckStub, "", ""));
		string[] before = Documents("cheque");
		// The viewer path is the stubs/pdfviewer folder, four levels above the test binaries.
		Assert.True(Engine.InitializePDFPrinter(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/pdfviewer")));

		// Queue 0 sends the existing PDF straight to the Cheque printer, using the Manual Feed
		// bin.
		Assert.True(Engine.PrintPDF(0, Path.Combine(Dir, "voucher.pdf"), "Cheque", "Manual Feed"));

		Assert.Contains("Acme Supplies Ltd", Text(NewDocuments("cheque", before, 1).Single()));
	}

	[Fact]
	public void PreviewShowsTheQueuedChequeAndItsOverflowPage()
	{
		string trace = Path.Combine(Dir, "trace.log");
		// The trace level "Error" is used so the trace can be checked below for ">>>ERROR<<<".
		Assert.True(Engine.Initialize(trace, "Error", "0"));
		EnterCheque(2, 1009, "Acme Supplies Ltd", "10.00", 7);
		// Queue 2 holds the job so that PreviewCheck has a page to show.
		Assert.True(Engine.PrintCheck(2, 1009, "Payables", "Cheque", "", CheckStub, "", "", OverflowStub, ""));

		// Passing GetLastError as the message puts the engine's reason into a failed assertion.
		Assert.True(Engine.PreviewCheck(2, "Payables", CheckStub, OverflowStub, true, ""), Engine.GetLastError());
		Form preview = Application.OpenForms.Cast<Form>().Single();
		ToolStripItemCollection tools = preview.Controls.OfType<ToolStrip>().Single().Items;
		// Refresh and DoEvents let the form paint and update its labels before they are read.
		preview.Refresh();
		Application.DoEvents();
		// Seven lines give the cheque page plus one overflow page.
		Assert.Equal("2 Pages", tools["lblPages"].Text);
		// The printer label shows the printer and the bin, which is blank here.
		Assert.Equal("Cheque, ", tools["lblPrinter"].Text);
		Assert.True(tools["bnPrint"].Visible);

		Assert.True(Engine.PreviewClose());
		// DoEvents lets the closing form leave Application.OpenForms.
		Application.DoEvents();
		Assert.Empty(Application.OpenForms);
		Engine.Terminate();
		Assert.DoesNotContain(">>>ERROR<<<", File.ReadAllText(trace));

		// After Terminate, a queue that does not exist is still reported by number.
		Assert.False(Engine.PreviewCheck(42, "Payables", CheckStub, "", false, ""));
		Assert.Equal("Queue not found: 42", Engine.GetLastError());

		// A queue that holds only a PDF to print has no page to preview: resizing the window and End still work.
		var errors = new System.Collections.Generic.List<Exception>();
		// Handling ThreadException sends exceptions thrown in the form's event handlers into
		// errors instead of the default error dialog.
		Application.ThreadException += (sender, e) => errors.Add(e.Exception);
		// none.pdf does not exist. Queue 4 only records the PDF and succeeds anyway.
		Assert.True(Engine.PrintPDF(4, Path.Combine(Dir, "none.pdf"), "Cheque", ""), Engine.GetLastError());
		Assert.True(Engine.PreviewCheck(4, "Payables", CheckStub, "", false, ""), Engine.GetLastError());
		preview = Application.OpenForms.Cast<Form>().Single();
		preview.Size = new System.Drawing.Size(600, 500);
		// OnKeyDown is protected, so it is called through reflection to press End on the form.
		typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(preview, new object[] { new KeyEventArgs(Keys.End) });
		preview.Refresh();
		Application.DoEvents();
		Assert.Equal("0 Pages", preview.Controls.OfType<ToolStrip>().Single().Items["lblPages"].Text);
		Assert.Empty(errors);
		Assert.True(Engine.PreviewClose());
	}
}
