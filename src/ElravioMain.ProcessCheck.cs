/*
 * Drives printing of a queue of check jobs and collects the field data they print. ProcessCheck
 * walks the queue through ActiveJob: PrintFromPDF jobs go to an external PDF printing program, and
 * the rest are drawn through a PrintDocument whose event handlers choose paper size and bin per
 * page, call DrawPage and advance the queue themselves. Overflow pages print in the same document
 * when SamePrinter is set; otherwise NeedOverflowPass starts ProcessOverflow, a second pass from
 * the first job on each job's overflow printer. The Send methods fill CurrentCheck, so a category
 * must be chosen before a field, and a field before a bare value.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Xml.XPath;
using System.Diagnostics;
using System.Reflection;
using System.Drawing.Printing;
using PXCComLib;
namespace IxriZa {
	public partial class ElravioMain : UserControl {

		/// <summary>
		/// Returns true when the queue is done, false when a printer check fails. The loop has no
		/// advance step of its own: GetNextJobInQueue runs either directly here or from
		/// pd_PrintPageCheck during pd.Print().
		/// </summary>
		private bool ProcessCheck() {
			//-----------------------------------------------------------
			// Passes until the job queue is empty
			//-----------------------------------------------------------
			bool WaitForPDFFinish = false;

			while (ActiveJob != null) {
				//-----------------------------------------------------------
				// Print the PDF directly
				//-----------------------------------------------------------
				if (ActiveJob.PrintFromPDF) {
					//-----------------------------------------------------------
					// Is Printing
					//-----------------------------------------------------------
					if (!bPreview) {
						// In preview mode nothing is sent to the printer, but the job is still
						// consumed below so the loop moves on.
						Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "================================================================================");
						Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "PrinterName       : " + ActiveJob.CheckPrinter);
						Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "PaperSource       : " + ActiveJob.CheckBin);
						Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "PDFFile           : " + ActiveJob.CheckFileName);
						PrinterSettings pset = new PrinterSettings();
						pset.PrinterName = ActiveJob.CheckPrinter;
						// Falls back to automatic feed when the named bin is not among the
						// printer's sources.
						int binRawKind = (int)PaperSourceKind.AutomaticFeed;
						PaperSource pSource = FindBin(ActiveJob.CheckBin, pset.PaperSources);
						if (pSource != null) { binRawKind = pSource.RawKind; }
						PdfFilePrinter pfPrinter = new PdfFilePrinter(PDFPrintPath);
						// Logs the same arguments Print receives, so a failing job can be rerun by
						// hand from the trace.
						Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "PDFPrintCommand          : " + PDFPrintPath + " -printer \"" + ActiveJob.CheckPrinter + "\" -chgbin " + binRawKind + " \"" + ActiveJob.CheckFileName + "\"");
						string result = pfPrinter.Print(ActiveJob.CheckFileName, ActiveJob.CheckPrinter, binRawKind);
						Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "Result           : " + result);
						Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "================================================================================");
					}

					GetNextJobInQueue();
				}
				//-----------------------------------------------------------
				// Printing via GDI
				//-----------------------------------------------------------
				else {
					// Test runs send non-PDF jobs to the PDF printer instead, in a folder beside
					// the assembly, with SamePrinter forced so overflow pages land in the same
					// file.
					if (this.AutomatedTesting && !ActiveJob.PrintToPDF) {
						ActiveJob.PDFPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\New Folder\\";
						ActiveJob.CheckPrinter = PDFPrinter;
						ActiveJob.CheckBin = "";
						ActiveJob.SamePrinter = true;
						// With CheckNum "1234", a file name of "_checkcopyinquiry" becomes
						// "1234_checkcopyinquiry"; any other name becomes just "1234".
						ActiveJob.PDFFileName = ActiveJob.PDFFileName == "_checkcopyinquiry" ? ActiveJob.Check.CheckNum + ActiveJob.PDFFileName : ActiveJob.Check.CheckNum;
						string TestPath = GetPDFName();
						string OriginalPath = TestPath;
						int i = 1;
						// Avoids overwriting earlier test output: if "1234.pdf" exists it tries
						// "1234(1).pdf", then "1234(2).pdf", and so on.
						while (File.Exists(TestPath)) {
							TestPath = OriginalPath.Replace(".pdf", "(" + i + ").pdf");
							i++;
						}
						OpenPDF(TestPath);
						WaitForPDFFinish = true;
					}

					// At most one of the two OpenPDF calls runs per job, since the block above
					// needs PrintToPDF to be false; in test runs the archive copy gets a
					// "_pdfarchive" suffix to keep it apart from the test file.
					if (ActiveJob.PrintToPDF) {
						string pdfPath = this.AutomatedTesting ? GetPDFName().Replace(".pdf", "_pdfarchive.pdf") : GetPDFName();
						OpenPDF(pdfPath);
						WaitForPDFFinish = true;
					}

					// Same-printer overflow pages add to StartingIndex in pd_PrintPageCheck, so it
					// has to start at zero for each job.
					ActiveJob.StartingIndex = 0;
					bPreview = false;
					PrintDocument pd = new PrintDocument();
					pd.PrintPage += new PrintPageEventHandler(this.pd_PrintPageCheck);
					pd.QueryPageSettings += new QueryPageSettingsEventHandler(this.pd_QueryPageSettingsCheck);
					pd.BeginPrint += new PrintEventHandler(this.pd_BeginPrintCheck);
					pd.PrinterSettings.PrinterName = ActiveJob.CheckPrinter;
					// Some printers throw when these properties are read; the catch only logs and
					// records the message, and printing goes ahead.
					if (TraceLevelSwitch.TraceInfo) {
						Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "================================================================================");
						Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Check Printer");
						Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "PrinterName       : " + pd.PrinterSettings.PrinterName);
						try {
							Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Default PaperSize : " + pd.DefaultPageSettings.PaperSize);
							Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "PrinterResolution : " + pd.DefaultPageSettings.PrinterResolution);
							Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Landscape         : " + pd.DefaultPageSettings.Landscape);
							Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Color             : " + pd.DefaultPageSettings.Color);
							Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Margins           : " + pd.DefaultPageSettings.Margins);
							Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Bounds            : " + pd.DefaultPageSettings.Bounds);
							Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "PrintableArea     : " + pd.DefaultPageSettings.PrintableArea);
							Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "HardMarginX       : " + pd.DefaultPageSettings.HardMarginX);
							Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "HardMarginY       : " + pd.DefaultPageSettings.HardMarginY);
							Graphics g = pd.PrinterSettings.CreateMeasurementGraphics();
							Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "PageScale         : " + g.PageScale);
							Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "PageUnit          : " + g.PageUnit);
							Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "DpiX              : " + g.DpiX);
							Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "DpiY              : " + g.DpiY);
							Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "PixelOffsetMode   : " + g.PixelOffsetMode);
							g.Dispose();
							Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "================================================================================");
						} catch (Exception e2) {
							LastErrorMessage = e2.Message;
							Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< Properties not available for this printer: " + LastErrorMessage);
							Trace.WriteLineIf(TraceLevelSwitch.TraceError, e2.StackTrace);
						}
					}
					if (TraceLevelSwitch.TraceVerbose) {
						for (int i = 0; i < pd.PrinterSettings.PaperSizes.Count; i++) {
							Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "PaperSize: " + pd.PrinterSettings.PaperSizes[i]);
						}
					}
					// An exact width and height match is needed, or FindSize builds a custom size
					// of the stub's dimensions.
					ActiveJob.CheckPaperSize = FindSize(ActiveJob.CheckStub, pd.PrinterSettings.PaperSizes);
					Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Check PaperSize: " + ActiveJob.CheckPaperSize);
					// The overflow page reuses the check size unless the overflow stub's
					// dimensions differ.
					ActiveJob.OverflowPaperSize = ActiveJob.CheckPaperSize;
					if (ActiveJob.SamePrinter && ActiveJob.OverflowStub != null) {
						if (ActiveJob.OverflowStub.Height != ActiveJob.CheckStub.Height || ActiveJob.OverflowStub.Width != ActiveJob.CheckStub.Width) {
							ActiveJob.OverflowPaperSize = FindSize(ActiveJob.OverflowStub, pd.PrinterSettings.PaperSizes);
						}
						Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Overflow PaperSize: " + ActiveJob.OverflowPaperSize);
					}
					if (TraceLevelSwitch.TraceVerbose) {
						for (int i = 0; i < pd.PrinterSettings.PrinterResolutions.Count; i++) {
							Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "PrinterResolution: " + pd.PrinterSettings.PrinterResolutions[i]);
						}
					}
					if (TraceLevelSwitch.TraceVerbose) {
						for (int i = 0; i < pd.PrinterSettings.PaperSources.Count; i++) {
							PaperSource ps = pd.PrinterSettings.PaperSources[i];
							Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "PaperSource: " + ps.SourceName + ", " + ps.RawKind + ", " + ps.Kind);
						}
					}
					ActiveJob.CheckSource = FindBin(ActiveJob.CheckBin, pd.PrinterSettings.PaperSources);
					if (ActiveJob.CheckSource != null) {
						Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Check PaperSource: " + ActiveJob.CheckSource.SourceName + ", " + ActiveJob.CheckSource.RawKind + ", " + ActiveJob.CheckSource.Kind);
					} else {
						Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Check PaperSource is null: " + ActiveJob.CheckBin);
					}
					// Cleared first so a source from the previous job is never carried over; for a
					// separate overflow printer, ProcessOverflow looks it up later.
					ActiveJob.OverflowSource = null;
					if (ActiveJob.SamePrinter) {
						// With equal bin names the check's source is reused and no second lookup
						// is made.
						if (ActiveJob.CheckBin == ActiveJob.OverflowBin) {
							ActiveJob.OverflowSource = ActiveJob.CheckSource;
						} else {
							ActiveJob.OverflowSource = FindBin(ActiveJob.OverflowBin, pd.PrinterSettings.PaperSources);
							if (ActiveJob.OverflowSource != null) {
								Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Overflow PaperSource: " + ActiveJob.OverflowSource.SourceName + ", " + ActiveJob.OverflowSource.RawKind + ", " + ActiveJob.OverflowSource.Kind);
							} else {
								Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Overflow PaperSource is null: " + ActiveJob.OverflowBin);
							}
						}
					}
					Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "================================================================================");
					// On an invalid printer the job is skipped and the method returns false at
					// once. ActiveJob is left on the next job, so a later call resumes there.
					if (!pd.PrinterSettings.IsValid) {
						LastErrorMessage = "Check Printer \"" + ActiveJob.CheckPrinter + "\" or PaperSource \"" + ActiveJob.CheckBin + "\" is not valid";
						Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< ProcessCheck:" + LastErrorMessage);
						Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< ProcessCheck: Skipping to next check");
						MessageBox.Show(LastErrorMessage + "\r\rSkipping to next check");
						GetNextJobInQueue();
						return false;
					}
					// Runs the BeginPrint, QueryPageSettings and PrintPage handlers synchronously.
					// pd_PrintPageCheck advances ActiveJob, which ends this loop iteration.
					pd.Print();
					pd.Dispose();
					if (WaitForPDFFinish) {
						// PDFFinished is set by xPrinter_OnFileSaved. The post-decrement compares
						// the old value, so the loop allows 101 sleeps of 500 ms (about 50.5
						// seconds) before ClosePDF forces it to end.
						int FailCount = 100;
						while (!this.PDFFinished) {
							Thread.Sleep(500);
							if (FailCount-- == 0) {
								ClosePDF();
								break;
							}
						}
					}
				}
			}
			// Set by pd_PrintPageCheck when a job's overflow goes to another printer; the second
			// pass restarts at the first job and skips those without overflow.
			if (NeedOverflowPass) {
				this.JobIndex = 0;
				ActiveJob = (PrintJob)ActiveQueue.PrintJobs[0];
				return ProcessOverflow();
			}

			return true;
		}

		/// <summary>
		/// Each job that still needs overflow gets its own PrintDocument on OverflowPrinter, and
		/// pd_PrintPageOverflow advances the queue once its last overflow page is drawn. Returns
		/// false on an invalid printer, as ProcessCheck does.
		/// </summary>
		private bool ProcessOverflow() {
			//-----------------------------------------------------------
			// Second Pass
			//-----------------------------------------------------------
			while (ActiveJob != null) {
				// GetNextJobInQueue already sets ActiveJob to NextJob, so the assignment below
				// leaves it unchanged.
				if (!ActiveJob.NeedsOverflow) {
					GetNextJobInQueue();
					ActiveJob = NextJob;
				} else {
					// Without an overflow stub of its own, overflow pages use the check stub's
					// layout and size.
					if (ActiveJob.OverflowStub == null) {
						ActiveJob.OverflowStub = ActiveJob.CheckStub;
					}
					PrintDocument pd = new PrintDocument();
					pd.PrintPage += new PrintPageEventHandler(this.pd_PrintPageOverflow);
					pd.QueryPageSettings += new QueryPageSettingsEventHandler(this.pd_QueryPageSettingsOverflow);
					pd.BeginPrint += new PrintEventHandler(this.pd_BeginPrintOverflow);
					pd.PrinterSettings.PrinterName = ActiveJob.OverflowPrinter;
					if (TraceLevelSwitch.TraceInfo) {
						Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "================================================================================");
						Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Overflow Printer");
						Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "PrinterName       : " + ActiveJob.OverflowPrinter);
						try {
							Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "PaperSize         : " + pd.DefaultPageSettings.PaperSize);
							Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "PrinterResolution : " + pd.DefaultPageSettings.PrinterResolution);
							Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Landscape         : " + pd.DefaultPageSettings.Landscape);
							Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Color             : " + pd.DefaultPageSettings.Color);
							Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Margins           : " + pd.DefaultPageSettings.Margins);
							Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Bounds            : " + pd.DefaultPageSettings.Bounds);
							Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "PrintableArea     : " + pd.DefaultPageSettings.PrintableArea);
							Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "HardMarginX       : " + pd.DefaultPageSettings.HardMarginX);
							Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "HardMarginY       : " + pd.DefaultPageSettings.HardMarginY);
							Graphics g = pd.PrinterSettings.CreateMeasurementGraphics();
							Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "PageScale         : " + g.PageScale);
							Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "PageUnit          : " + g.PageUnit);
							Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "DpiX              : " + g.DpiX);
							Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "DpiY              : " + g.DpiY);
							Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "PixelOffsetMode   : " + g.PixelOffsetMode);
							g.Dispose();
							Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "================================================================================");
						} catch (Exception e2) {
							LastErrorMessage = e2.Message;
							Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< Properties not available for this printer: " + LastErrorMessage);
							Trace.WriteLineIf(TraceLevelSwitch.TraceError, e2.StackTrace);
						}
					}
					if (TraceLevelSwitch.TraceVerbose) {
						for (int i = 0; i < pd.PrinterSettings.PaperSizes.Count; i++) {
							Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "PaperSize: " + pd.PrinterSettings.PaperSizes[i]);
						}
					}
					ActiveJob.OverflowPaperSize = FindSize(ActiveJob.OverflowStub, pd.PrinterSettings.PaperSizes);
					Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Overflow PaperSize: " + ActiveJob.OverflowPaperSize);
					if (TraceLevelSwitch.TraceVerbose) {
						for (int i = 0; i < pd.PrinterSettings.PrinterResolutions.Count; i++) {
							Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "PrinterResolution: " + pd.PrinterSettings.PrinterResolutions[i]);
						}
					}
					if (TraceLevelSwitch.TraceVerbose) {
						for (int i = 0; i < pd.PrinterSettings.PaperSources.Count; i++) {
							PaperSource ps = pd.PrinterSettings.PaperSources[i];
							Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "PaperSource: " + ps.SourceName + ", " + ps.RawKind + ", " + ps.Kind);
						}
					}
					// The bin is always looked up afresh here, because ProcessCheck only fills
					// OverflowSource when SamePrinter is set.
					ActiveJob.OverflowSource = FindBin(ActiveJob.OverflowBin, pd.PrinterSettings.PaperSources);
					if (ActiveJob.OverflowSource != null) {
						Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Overflow PaperSource: " + ActiveJob.OverflowSource.SourceName + ", " + ActiveJob.OverflowSource.RawKind + ", " + ActiveJob.OverflowSource.Kind);
					} else {
						Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Overflow PaperSource is null: " + ActiveJob.OverflowBin);
					}
					Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "================================================================================");
					if (!pd.PrinterSettings.IsValid) {
						LastErrorMessage = "Overflow Printer \"" + ActiveJob.OverflowPrinter + "\" or PaperSource \"" + ActiveJob.OverflowBin + "\" is not valid";
						Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< ProcessCheck:" + LastErrorMessage);
						Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< ProcessCheck: Skipping to next check");
						MessageBox.Show(LastErrorMessage + "\r\rSkipping to next check");
						GetNextJobInQueue();
						return false;
					}
					pd.Print();
					pd.Dispose();
				}
			}
			return true;
		}

		/// <summary>
		/// Sets the first page to the check's size and bin, and clears IsOverflow so
		/// QueryPageSettings and DrawPage treat it as the check page.
		/// </summary>
		private void pd_BeginPrintCheck(object sender, PrintEventArgs e) {
			Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "BeginPrint1: " + ActiveJob.CheckId);
			SetPageSettings(((PrintDocument)sender).DefaultPageSettings, ActiveJob.CheckPaperSize, ActiveJob.CheckSource);
			ActiveJob.IsOverflow = false;
		}

		/// <summary>
		/// Runs before each page; once pd_PrintPageCheck sets IsOverflow, later pages switch to the
		/// overflow size and bin.
		/// </summary>
		private void pd_QueryPageSettingsCheck(object sender, QueryPageSettingsEventArgs e) {
			if (ActiveJob.IsOverflow) {
				SetPageSettings(e.PageSettings, ActiveJob.OverflowPaperSize, ActiveJob.OverflowSource);
			} else {
				SetPageSettings(e.PageSettings, ActiveJob.CheckPaperSize, ActiveJob.CheckSource);
			}
		}

		/// <summary>
		/// NeedsOverflow is read only after DrawPage has run for this page. On the same printer the
		/// next page continues in this document; otherwise the job is marked for the second pass
		/// and the queue advances.
		/// </summary>
		private void pd_PrintPageCheck(object sender, PrintPageEventArgs e) {
			SetPageGraphics(e.Graphics);
			DrawPage(ActiveJob.IsOverflow);
			e.HasMorePages = false;
			if (ActiveJob.NeedsOverflow) {
				if (ActiveJob.SamePrinter) {
					// Moves the start past the entries this page's stub holds, so the next page
					// continues where this one stopped.
					ActiveJob.StartingIndex += ActiveJob.CurrentStub.OverflowSize;
					ActiveJob.IsOverflow = true;
					e.HasMorePages = true;
					return;
				}
				NeedOverflowPass = true;
			}
			GetNextJobInQueue();
		}

		/// <summary>
		/// Overflow begins at CheckStub.OverflowSize, and each further page adds
		/// CurrentStub.OverflowSize: with 10 and 30 the pages start at 10, 40, 70.
		/// </summary>
		private void pd_BeginPrintOverflow(object sender, PrintEventArgs e) {
			Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "BeginPrint2: " + ActiveJob.CheckId);
			SetPageSettings(((PrintDocument)sender).DefaultPageSettings, ActiveJob.OverflowPaperSize, ActiveJob.OverflowSource);
			ActiveJob.StartingIndex = ActiveJob.CheckStub.OverflowSize;
			ActiveJob.IsOverflow = true;
		}

		private void pd_QueryPageSettingsOverflow(object sender, QueryPageSettingsEventArgs e) {
			SetPageSettings(e.PageSettings, ActiveJob.OverflowPaperSize, ActiveJob.OverflowSource);
		}

		private void pd_PrintPageOverflow(object sender, PrintPageEventArgs e) {
			SetPageGraphics(e.Graphics);
			DrawPage(true);
			// The document keeps adding pages while DrawPage leaves NeedsOverflow set; the queue
			// advances only after the last page.
			e.HasMorePages = ActiveJob.NeedsOverflow;
			if (e.HasMorePages) {
				ActiveJob.StartingIndex += ActiveJob.CurrentStub.OverflowSize;
			} else {
				GetNextJobInQueue();
			}
		}

		// Page units of a hundredth of an inch, as the stub's positions, set as points scaled by 0.72
		// (Mono's printing clips text right in points only); rotated text returns to PageTransform.
		private void SetPageGraphics(Graphics g) {
			// Stored for DrawPage; PageTransform keeps the base matrix so drawing can return to it
			// after rotating.
			gPage = g;
			gPage.PageUnit = GraphicsUnit.Point;
			gPage.Transform = PageTransform = new System.Drawing.Drawing2D.Matrix(0.72F, 0, 0, 0.72F, 0, 0);
		}

		/// <summary>
		/// A null source leaves the page's current source as it is, so an unmatched bin prints from
		/// the printer's default or earlier tray.
		/// </summary>
		private static void SetPageSettings(PageSettings ps, PaperSize size, PaperSource source) {
			ps.PaperSize = size;
			if (source != null) {
				ps.PaperSource = source;
			}
		}

		/// <summary>
		/// Moving past the last job yields null, which ends the loops in ProcessCheck and
		/// ProcessOverflow.
		/// </summary>
		private void GetNextJobInQueue() {
			JobIndex++;
			NextJob = JobIndex < ActiveQueue.PrintJobs.Count ? (PrintJob)ActiveQueue.PrintJobs[JobIndex] : null;
			ActiveJob = NextJob;
		}

		/// <summary>
		/// Sizes compare in the PaperSize units the stub dimensions are given in; the first exact
		/// match wins.
		/// </summary>
		private PaperSize FindSize(StubFile stub, PrinterSettings.PaperSizeCollection sizes) {
			foreach (PaperSize ps in sizes) {
				if (ps.Width == stub.Width && ps.Height == stub.Height) {
					return ps;
				}
			}
			return new PaperSize("Custom", stub.Width, stub.Height);
		}

		/// <summary>
		/// Names must match exactly with case-sensitive string equality; no match gives null, which
		/// callers treat as "keep the default source".
		/// </summary>
		private PaperSource FindBin(string bin, PrinterSettings.PaperSourceCollection sources) {
			foreach (PaperSource ps in sources) {
				if (ps.SourceName == bin) {
					return ps;
				}
			}
			return null;
		}

		/// <summary>
		/// Draws on a caller-supplied surface with its existing transform instead of the 0.72
		/// scaling. Setting bPreview also makes ProcessCheck skip external PDF printing until its
		/// GDI path clears the flag.
		/// </summary>
		internal void PreviewPage(Graphics g, int h, int v) {
			gPage = g;
			PageTransform = g.Transform;
			hScroll = h;
			vScroll = v;
			bPreview = true;
			DrawPage(ActiveJob.IsOverflow);
		}

		/// <summary>
		/// The control object is created once and reused; PDFFinished is cleared before
		/// ApplyOptions so a save event raised from then on can set it.
		/// </summary>
		private void OpenPDF(string fileName) {
			Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "OpenPDF: " + fileName);
			if (MainCpx == null) {
				MainCpx = new CPXCControlEx();
			}
			xPrinter = MainCpx.get_Printer(PDFPrinter);
			xPrinter.OnFileSaved += new OnFileSavedEventHandler(xPrinter_OnFileSaved);
			xPrinter.set_Option("Save.File", fileName);
			PDFFinished = false;
			xPrinter.ApplyOptions(0);
		}

		/// <summary>
		/// Sets the flag that the wait loop in ProcessCheck polls.
		/// </summary>
		private void xPrinter_OnFileSaved(int jobID, string fileName) {
			Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "PDF saved: " + fileName);
			PDFFinished = true;
		}

		/// <summary>
		/// Called only when the wait times out; setting PDFFinished lets any waiter stop, and the
		/// printer object is dropped so the next OpenPDF fetches a new one.
		/// </summary>
		private void ClosePDF() {
			Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< ClosePDF: the PDF printer did not save the file");
			if (xPrinter != null) {
				xPrinter.Close();
				xPrinter = null;
			}
			PDFFinished = true;
		}

		/// <summary>
		/// Selects a category of CurrentCheck by name, creating and appending it if absent.
		/// Switching categories clears CurrentField; sending the current name again keeps both.
		/// </summary>
		public bool SendCategory(string category) {
			try {
				Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "SendCategory: " + category);
				if (CurrentCheck == null) {
					LastErrorMessage = "CurrentCheck is null";
					return false;
				}
				if (CurrentCategory == null || CurrentCategory.Name != category) {
					CurrentField = null;
					for (int i = 0; i < CurrentCheck.Categories.Count; i++) {
						DataCategory dc = (DataCategory)CurrentCheck.Categories[i];
						if (dc.Name == category) {
							CurrentCategory = dc;
							return true;
						}
					}
					//
					// New category
					//
					CurrentCategory = new DataCategory();
					CurrentCategory.Name = category;
					CurrentCheck.Categories.Add(CurrentCategory);
				}
				return true;
			} catch (Exception e) {
				LastErrorMessage = e.Message;
				Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< SendCategory (" + e.GetType().ToString() + "): " + LastErrorMessage);
				Trace.WriteLineIf(TraceLevelSwitch.TraceError, e.StackTrace);
				return false;
			}
		}

		/// <summary>
		/// Needs a category first. Reuses the current field if the name matches, otherwise searches
		/// the category, otherwise appends a new one.
		/// </summary>
		public bool SendField(string field) {
			try {
				Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "SendField: " + field);
				if (CurrentCategory == null) {
					LastErrorMessage = "Category not set";
					Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< SendField: " + LastErrorMessage);
					return false;
				}
				if (CurrentField == null || CurrentField.Name != field) {
					for (int i = 0; i < CurrentCategory.Fields.Count; i++) {
						DataField df = (DataField)CurrentCategory.Fields[i];
						if (df.Name == field) {
							CurrentField = df;
							return true;
						}
					}
					//
					// New field
					//
					CurrentField = new DataField();
					CurrentField.Name = field;
					// The amount format in effect when the field is first created stays with it;
					// later changes to AmountFormatIndex do not touch existing fields.
					CurrentField.AmtFmtIndex = AmountFormatIndex;
					CurrentCategory.Fields.Add(CurrentField);
				}
				return true;
			} catch (Exception e) {
				LastErrorMessage = e.Message;
				Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< SendField (" + e.GetType().ToString() + "): " + LastErrorMessage);
				Trace.WriteLineIf(TraceLevelSwitch.TraceError, e.StackTrace);
				return false;
			}
		}

		/// <summary>
		/// Appends to the current field, so repeated calls give a field several values in call
		/// order.
		/// </summary>
		public bool SendValue(string value) {
			try {
				Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "SendValue: " + value);
				if (CurrentField == null) {
					LastErrorMessage = "Field not set";
					Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< SendValue: " + LastErrorMessage);
					return false;
				}
				CurrentField.Values.Add(value);
				return true;
			} catch (Exception e) {
				LastErrorMessage = e.Message;
				Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< SendValue (" + e.GetType().ToString() + "): " + LastErrorMessage);
				Trace.WriteLineIf(TraceLevelSwitch.TraceError, e.StackTrace);
				return false;
			}
		}

		/// <summary>
		/// Selects or creates the field as SendField does, then appends the value in one call. If
		/// CurrentCheck is null, the exception is caught and false is returned.
		/// </summary>
		public bool SendFieldValue(string field, string value) {
			try {
				Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "SendFieldValue: " + field + ", " + value);
				if (CurrentCategory == null) {
					LastErrorMessage = "Category not set";
					Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< SendFieldValue: " + LastErrorMessage);
					return false;
				}

				// Both spellings of the field name also set the check's number, besides storing it
				// as a field value.
				if (field == "Check Number") {
					CurrentCheck.CheckNum = value;
				}
				if (field == "Cheque Number") {
					CurrentCheck.CheckNum = value;
				}

				if (CurrentField == null || CurrentField.Name != field) {
					CurrentField = null;
					for (int i = 0; i < CurrentCategory.Fields.Count; i++) {
						DataField df = (DataField)CurrentCategory.Fields[i];
						if (df.Name == field) {
							CurrentField = df;
							break;
						}
					}
					if (CurrentField == null) {
						//
						// New field
						//
						CurrentField = new DataField();
						CurrentField.Name = field;
						CurrentField.AmtFmtIndex = AmountFormatIndex;
						CurrentCategory.Fields.Add(CurrentField);
					}
				}
				CurrentField.Values.Add(value);
				return true;
			} catch (Exception e) {
				LastErrorMessage = e.Message;
				Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< SendFieldValue (" + e.GetType().ToString() + "): " + LastErrorMessage);
				Trace.WriteLineIf(TraceLevelSwitch.TraceError, e.StackTrace);
				return false;
			}
		}

		/// <summary>
		/// Only the month is clamped: below 1 becomes 0 and above 12 becomes 13, so "15" is stored
		/// as 13. Day and year are stored as parsed.
		/// </summary>
		public bool SendDateValue(string month, string day, string year) {
			try {
				Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "SendDateValue: " + month + "/" + day + "/" + year);
				if (CurrentField == null) {
					LastErrorMessage = "Field not set";
					Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< SendDateValue: " + LastErrorMessage);
					return false;
				}
				DataDate dd = new DataDate();
				dd.Month = IntParse(month);
				if (dd.Month < 1) {
					Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< SendDateValue: Month is < 1 (" + month + ")");
					dd.Month = 0;
				}
				if (dd.Month > 12) {
					Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< SendDateValue: Month is > 12 (" + month + ")");
					dd.Month = 13;
				}
				dd.Day = IntParse(day);
				dd.Year = IntParse(year);
				CurrentField.Values.Add(dd);
				return true;
			} catch (Exception e) {
				LastErrorMessage = e.Message;
				Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< SendDateValue (" + e.GetType().ToString() + "): " + LastErrorMessage);
				Trace.WriteLineIf(TraceLevelSwitch.TraceError, e.StackTrace);
				return false;
			}
		}

		/// <summary>
		/// Selects or creates the field, then appends a date with the same month clamping as
		/// SendDateValue.
		/// </summary>
		public bool SendFieldDateValue(string field, string month, string day, string year) {
			try {
				Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "SendFieldDateValue: " + field + ", " + month + "/" + day + "/" + year);
				if (CurrentCategory == null) {
					LastErrorMessage = "Category not set";
					Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< SendFieldDateValue: " + LastErrorMessage);
					return false;
				}
				if (CurrentField == null || CurrentField.Name != field) {
					CurrentField = null;
					for (int i = 0; i < CurrentCategory.Fields.Count; i++) {
						DataField df = (DataField)CurrentCategory.Fields[i];
						if (df.Name == field) {
							CurrentField = df;
							break;
						}
					}
					if (CurrentField == null) {
						//
						// New field
						//
						CurrentField = new DataField();
						CurrentField.Name = field;
						CurrentField.AmtFmtIndex = AmountFormatIndex;
						CurrentCategory.Fields.Add(CurrentField);
					}
				}
				DataDate dd = new DataDate();
				dd.Month = IntParse(month);
				dd.Day = IntParse(day);
				dd.Year = IntParse(year);
				if (dd.Month < 1) {
					// An all-zero date is taken as an empty date and stored quietly as month 0.
					// Month "0", day "5", year "99" sums to 104, so it is logged.
					if ((dd.Year + dd.Month + dd.Day) != 0) {
						Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< SendFieldDateValue: Month is < 1 (" + month + ")");
					}
					dd.Month = 0;
				}
				if (dd.Month > 12) {
					Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< SendFieldDateValue: Month is > 12 (" + month + ")");
					dd.Month = 13;
				}
				CurrentField.Values.Add(dd);
				return true;
			} catch (Exception e) {
				LastErrorMessage = e.Message;
				Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< SendFieldDateValue (" + e.GetType().ToString() + "): " + LastErrorMessage);
				Trace.WriteLineIf(TraceLevelSwitch.TraceError, e.StackTrace);
				return false;
			}
		}
	}

}
