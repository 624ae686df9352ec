/*
 * Public entry points the host calls to queue checks, read check values back, and preview and
 * print queues, plus helpers that prepare a job for drawing. Checks are added to a queue with
 * BeginCheck, jobs go into the queue's job list, and PrintQueue starts at the first job and hands
 * over to ProcessCheck. State such as ActiveQueue, ActiveJob, bPreview and PreviewWindow is shared
 * across these methods, so each call sets what the next one reads. Queue 0 serves as a scratch
 * queue: PrintPDF and PrintPreviewCheck fill it, print it at once and clear it. Failures set
 * LastErrorMessage, write a trace, and return false, -1 or an empty string instead of throwing.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.IO;
using System.Diagnostics;
using Microsoft.Win32;

namespace IxriZa
{
	public partial class ElravioMain : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Queues one job that prints an existing PDF, named by voucherID, to the given printer and
		/// bin. For queue 0 the job prints at once and the queue is cleared; for any other queue
		/// the job waits, and true only means it was queued.
		/// </summary>
		public bool PrintPDF( int queue, string voucherID, string pdfPrinter, string pdfPrinterBin )
		{
			try
			{
				Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, "=======================================================================================" );
				Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, "PrintPDF" );
				Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, "=======================================================================================" );
				Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, "Queue        : " + queue.ToString() );
				Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, "voucherID    : " + voucherID );
				Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, "pdfPrinter   : " + pdfPrinter );
				Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, "pdfPrinterBin: " + pdfPrinterBin );
				// An open preview is closed and bPreview cleared, so drawing uses print
				// coordinates rather than zoomed, scrolled ones.
				if( PreviewWindow != null )
				{
					PreviewWindow.Close();
				}
				bPreview = false;
				ActiveJob = new PrintJob();
				ActiveJob.CheckPrinter = pdfPrinter;
				ActiveJob.CheckBin = pdfPrinterBin;
				ActiveJob.CheckFileName = voucherID;
				ActiveJob.PrintFromPDF = true;
				ActiveQueue = AddQueue( queue );
				ActiveQueue.PrintJobs.Add( ActiveJob );
				if( queue == 0 )
				{
					bool result = PrintQueue( 0 );
					ClearQueue( 0 );
					return result;
				}
				return true;
			}
			catch( Exception ex )
			{
				LastErrorMessage = ex.Message;
				Trace.WriteLineIf( TraceLevelSwitch.TraceError, ">>>ERROR<<< PrintPDF (" + ex.GetType().ToString() + "): " + LastErrorMessage );
				Trace.WriteLineIf( TraceLevelSwitch.TraceError, ex.StackTrace );
			}
			return false;
		}
		/// <summary>
		/// Linear search of the queue's checks; with duplicate ids the first one added wins, and a
		/// missing queue gives null.
		/// </summary>
		CheckObj GetCheck(int queue, int checkid)
		{
			PrintQueue Q = GetQueue( queue );
			for( int i = 0; Q != null && i < Q.Checks.Count; i++ )
			{
				CheckObj C = (CheckObj)Q.Checks[i];
				if( C.CheckId == checkid )
				{
					return C;
				}
			}
			return null;
		}
		/// <summary>
		/// Expects ActiveQueue and ActiveJob to be set. Resolves the job's check and stub layouts,
		/// measures the table rows, and settles where overflow pages print; false means the check
		/// id or the check stub could not be resolved.
		/// </summary>
		bool PrepareCheck()
		{
			Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, "Queue              : " + ActiveQueue.QueueId );
			Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, "CheckID            : " + ActiveJob.CheckId );
			Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, "Product            : " + ActiveJob.Product );
			Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, "Void string        : " + ActiveJob.VoidString );
			Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, "Check Stub File    : " + ActiveJob.CheckFileName );
			Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, "Overflow Stub File : " + ActiveJob.OverflowFileName );
			Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, "Check Printer    : " + ActiveJob.CheckPrinter );
			Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, "Check Bin        : " + ActiveJob.CheckBin );
			Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, "Overflow Printer : " + ActiveJob.OverflowPrinter );
			Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, "OverFlow Bin     : " + ActiveJob.OverflowBin );
			// The check must be found before CountLines, since table line counting walks
			// ActiveJob.Check.
			ActiveJob.Check = GetCheck( ActiveQueue.QueueId, ActiveJob.CheckId );
			if( ActiveJob.Check == null )
			{
				LastErrorMessage = "Check identifier is invalid: " + ActiveJob.CheckId;
				Trace.WriteLineIf( TraceLevelSwitch.TraceError, ">>>ERROR<<< PrepareCheck:" + LastErrorMessage );
				return false;
			}
			ActiveJob.CheckStub = GetStubFile( ActiveJob.CheckFileName );
			if( ActiveJob.CheckStub == null )
			{
				return false;
			}
			// An empty overflow file name gives null here, which marks the job as having no
			// overflow layout.
			ActiveJob.OverflowStub = GetStubFile( ActiveJob.OverflowFileName );
			ActiveJob.CurrentStub = ActiveJob.CheckStub;
			CountLines();
			// Example: CheckPrinter "P1" with OverflowPrinter and OverflowBin empty gives
			// OverflowPrinter "P1", SamePrinter true, OverflowBin equal to CheckBin, and SameBin
			// true.
			if( ActiveJob.OverflowStub == null )
			{
				ActiveJob.SamePrinter = true;
				ActiveJob.SameBin = true;
			}
			else
			{
				if( ActiveJob.OverflowPrinter == "" )
				{
					ActiveJob.OverflowPrinter = ActiveJob.CheckPrinter;
				}
				ActiveJob.SamePrinter = ActiveJob.CheckPrinter == ActiveJob.OverflowPrinter;
				if( ActiveJob.OverflowBin == "" && ActiveJob.SamePrinter )
				{
					ActiveJob.OverflowBin = ActiveJob.CheckBin;
				}
				// Bins are compared only on the same printer; different printers always give
				// SameBin false.
				if( ActiveJob.SamePrinter )
				{
					ActiveJob.SameBin = ActiveJob.CheckBin == ActiveJob.OverflowBin;
				}
				else
					ActiveJob.SameBin = false;
			}
			Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, "=======================================================================================" );
			return true;
		}	// PrepareCheck()
		/// <summary>
		/// Reads a string value under MyRegistryKey plus key. Registry.GetValue returns null when
		/// the key does not exist, and a value that is not a string fails the cast; both cases end
		/// at defaultvalue.
		/// </summary>
		internal static string GetReg( string key, string subkey, string defaultvalue )
		{
			string result = defaultvalue;
			try
			{
				result = (string)Registry.GetValue( MyRegistryKey + key, subkey, defaultvalue );
				if( result == null )
				{
					result = defaultvalue;
				}
			}
			catch( Exception ex )
			{
				Trace.WriteLineIf( TraceLevelSwitch.TraceError, "GetReg (" + ex.GetType().ToString() + "): " + ex.Message );
				Trace.WriteLineIf( TraceLevelSwitch.TraceError, "Unable to read from registry : " + key + ", " + subkey );
				Trace.WriteLineIf( TraceLevelSwitch.TraceError, ex.StackTrace );
				result = defaultvalue;
			}
			return result;
		}
		/// <summary>
		/// Write failures are only traced; the caller gets no signal.
		/// </summary>
		internal static void SetReg( string key, string subkey, string value )
		{
			try
			{
				Registry.SetValue( MyRegistryKey + key, subkey, value );
			}
			catch( Exception ex )
			{
				Trace.WriteLineIf( TraceLevelSwitch.TraceError, "SetReg (" + ex.GetType().ToString() + "): " + ex.Message );
				Trace.WriteLineIf( TraceLevelSwitch.TraceError, "Unable to write to registry : " + key + ", " + subkey + ", value: " + value );
				Trace.WriteLineIf( TraceLevelSwitch.TraceError, ex.StackTrace );
			}
		}
		/// <summary>
		/// Starts a new, empty check in the queue and makes it current. The current category, field
		/// and amount format index are reset so nothing from the previous check carries into this
		/// one. A second call with the same check id adds another check rather than replacing the
		/// first.
		/// </summary>
		public bool BeginCheck( int queue, int checkid )
		{
			try
			{
				PrintQueue Q = AddQueue( queue );
				Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, "BeginCheck: " + queue.ToString() + ", " + checkid.ToString() );
				CurrentCheck = new CheckObj();
				CurrentCheck.CheckId = checkid;
				CurrentCategory = null;
				CurrentField = null;
				Q.Checks.Add( CurrentCheck );
				AmountFormatIndex = -1;
			}
			catch( Exception ex )
			{
				LastErrorMessage = ex.Message;
				Trace.WriteLineIf( TraceLevelSwitch.TraceError, ">>>ERROR<<< BeginCheck (" + ex.GetType().ToString() + "): " + LastErrorMessage );
				Trace.WriteLineIf( TraceLevelSwitch.TraceError, ex.StackTrace );
				return false;
			}
			return true;
		}	// BeginCheck( int queue, int checkid )
		/// <summary>
		/// Returns -1 when the queue does not exist or an exception occurs, with LastErrorMessage
		/// set; 0 means a real, empty queue.
		/// </summary>
		public int GetCheckCount( int queue )
		{
			try
			{
				PrintQueue Q = GetQueue( queue );
				if( Q != null )
				{
					Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, "GetCheckCount: " + Q.Checks.Count.ToString() );
					return Q.Checks.Count;
				}
				else
				{
					LastErrorMessage = "Queue not found: " + queue.ToString();
					Trace.WriteLineIf( TraceLevelSwitch.TraceError, ">>>ERROR<<< GetCheckCount: " + LastErrorMessage );
				}
			}
			catch( Exception ex )
			{
				LastErrorMessage = ex.Message;
				Trace.WriteLineIf( TraceLevelSwitch.TraceError, ">>>ERROR<<< GetCheckCount (" + ex.GetType().ToString() + "): " + LastErrorMessage );
				Trace.WriteLineIf( TraceLevelSwitch.TraceError, ex.StackTrace );
			}
			return -1;
		}	// GetCheckCount
		public int GetPrintJobCount( int queue )
		{
			try
			{
				PrintQueue Q = GetQueue( queue );
				if( Q != null )
				{
					Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, "GetPrintJobCount: " + Q.PrintJobs.Count.ToString() );
					return Q.PrintJobs.Count;
				}
				else
				{
					LastErrorMessage = "Queue not found: " + queue.ToString();
					Trace.WriteLineIf( TraceLevelSwitch.TraceError, ">>>ERROR<<< GetPrintJobCount: " + LastErrorMessage );
				}
			}
			catch( Exception ex )
			{
				LastErrorMessage = ex.Message;
				Trace.WriteLineIf( TraceLevelSwitch.TraceError, ">>>ERROR<<< GetPrintJobCount (" + ex.GetType().ToString() + "): " + LastErrorMessage );
				Trace.WriteLineIf( TraceLevelSwitch.TraceError, ex.StackTrace );
			}
			return -1;
		}	// GetPrintJobCount
		/// <summary>
		/// Opens a new preview window over an existing queue, closing any open preview first.
		/// bPreview and bEnablePrintButton are set before the window is created, so its drawing
		/// uses preview coordinates.
		/// </summary>
		public bool PreviewCheck( int queue, string product, string checkFileName, string overflowFileName, bool enablePrintButton, string voidString )
		{
			try
			{
				Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, "PreviewCheck =================================" );
				Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, "Queue              : " + queue );
				ActiveQueue = GetQueue( queue );
				if( ActiveQueue == null )
				{
					LastErrorMessage = "Queue not found: " + queue.ToString();
					Trace.WriteLineIf( TraceLevelSwitch.TraceError, ">>>ERROR<<< PreviewCheck: " + LastErrorMessage );
					return false;
				}

				Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, "Checks in Queue    : " + ActiveQueue.Checks.Count );
				Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, "Jobs in Queue    : " + ActiveQueue.PrintJobs.Count );
				bPreview = true;
				bEnablePrintButton = enablePrintButton;
				if( PreviewWindow != null )
				{
					PreviewWindow.Close();
				}
				PreviewWindow = new ElravioPreview( this );
				PreviewWindow.Show();
				// Under automated testing the preview is printed straight away to PDFPrinter under
				// a fixed file name, using the current ActiveJob.
				if( AutomatedTesting )
				{
					ActiveJob.PDFFileName = "_checkcopyinquiry";
					PrintPreviewCheck( PDFPrinter, "" );
				}
				return true;
			}
			catch( Exception ex )
			{
				// On failure a half-built window is closed and dropped, so PreviewClose and later
				// calls do not see it.
				if( PreviewWindow != null )
				{
					PreviewWindow.Close();
					PreviewWindow = null;
				}
				LastErrorMessage = ex.Message;
				Trace.WriteLineIf( TraceLevelSwitch.TraceError, ">>>ERROR<<< PreviewCheck (" + ex.GetType().ToString() + "): " + LastErrorMessage );
				Trace.WriteLineIf( TraceLevelSwitch.TraceError, ex.StackTrace );
			}
			return false;
		}
		/// <summary>
		/// Returns true when no preview is open; returns false only if closing the window throws.
		/// </summary>
		public bool PreviewClose()
		{
			Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, "PreviewClose =================================" );
			if( PreviewWindow != null )
			{
				try
				{
					PreviewWindow.Close();
					PreviewWindow = null;
					return true;
				}
				catch( Exception ex )
				{
					LastErrorMessage = ex.Message;
					Trace.WriteLineIf( TraceLevelSwitch.TraceError, ">>>ERROR<<< PreviewCheck (" + ex.GetType().ToString() + "): " + LastErrorMessage );
					Trace.WriteLineIf( TraceLevelSwitch.TraceError, ex.StackTrace );
				}
				return false;
			}
			else
			{
				return true;
			}
		}
		/// <summary>
		/// Prints the check being previewed on the chosen printer and bin. It copies the preview
		/// job into a fresh job in queue 0, prints and clears that queue, then puts the preview job
		/// back as ActiveJob. Overflow pages go to the same printer and bin, zoom returns to 1, and
		/// NumberOfCopies is 0.
		/// </summary>
		internal bool PrintPreviewCheck( string checkPrinter, string checkBin )
		{
			try
			{
				Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, "PrintPreviewCheck: " + checkPrinter + ", " + checkBin );
				bPreview = false;
				PrintJob J = ActiveJob;
				ActiveJob = new PrintJob();
				ActiveJob.IsCopy = J.IsCopy;
				ActiveJob.CheckId = J.CheckId;
				ActiveJob.Check = J.Check;
				ActiveJob.Product = J.Product;
				ActiveJob.CheckPrinter = checkPrinter;
				ActiveJob.CheckBin = checkBin;
				ActiveJob.CheckFileName = J.CheckFileName;
				ActiveJob.CheckStub = J.CheckStub;
				ActiveJob.OverflowPrinter = "";
				ActiveJob.OverflowBin = "";
				ActiveJob.OverflowFileName = J.OverflowFileName;
				ActiveJob.OverflowStub = J.OverflowStub;
				ActiveJob.SamePrinter = true;
				ActiveJob.SameBin = true;
				ActiveJob.MaxLines = J.MaxLines;
				fZoom = 1.0f;
				ActiveJob.NumberOfCopies = 0;
				ActiveJob.VoidString = J.VoidString;
				if( AutomatedTesting )
				{
					ActiveJob.PDFFileName = J.PDFFileName;
				}
				ActiveQueue = AddQueue( 0 );
				ActiveQueue.PrintJobs.Add( ActiveJob );
				bool result = PrintQueue( 0 );
				ClearQueue( 0 );
				// Restoring the original job lets the preview keep showing the same check after
				// printing.
				ActiveJob = J;
				return result;
			}
			catch( Exception ex )
			{
				LastErrorMessage = ex.Message;
				Trace.WriteLineIf( TraceLevelSwitch.TraceError, ">>>ERROR<<< PrintPreviewCheck (" + ex.GetType().ToString() + "): " + LastErrorMessage );
				Trace.WriteLineIf( TraceLevelSwitch.TraceError, ex.StackTrace );
			}
			return false;
		}
		/// <summary>
		/// Stubs are cached by name. A cached stub is reused only while the file's last write time
		/// equals the time it was loaded with; otherwise it is dropped and read again. An empty
		/// name returns null without a message, while a stub that cannot be opened shows a message
		/// box and returns null.
		/// </summary>
		internal StubFile GetStubFile( string stubName ) // returns stub doc or null
		{
			if( stubName == "" )
			{
				return null;
			}
			for( int i = 0; i < Stubs.Count; i++ )
			{
				StubFile S = (StubFile)Stubs[i];
				if( S.Name == stubName )
				{
					// refresh stub file if changed since last read
					DateTime TS = File.GetLastWriteTime( stubName );
					if( S.TimeStamp == TS )
					{
						Trace.WriteLineIf( TraceLevelSwitch.TraceVerbose, "Stub file \"" + stubName + "\" already loaded" );
						return S;
					}
					Trace.WriteLineIf( TraceLevelSwitch.TraceWarning, "Stub file \"" + stubName + "\" has been updated" );
					Stubs.RemoveAt( i );
					break;
				}
			}
            // Reached for a name not yet cached or one whose file changed; the stale entry is
            // already removed, so a failed reload leaves nothing cached for that name.
            StubFile newStub = MS.OpenStubFile( stubName );

			if( newStub == null )
			{
				Trace.WriteLineIf( TraceLevelSwitch.TraceError, ">>>ERROR<<< Stub file \"" + stubName + "\" is not valid" );
				MessageBox.Show( "The Stub file named \"" + stubName + "\" is not valid" );
            }
			else
			{
				Stubs.Add( newStub );
				Trace.WriteLineIf( TraceLevelSwitch.TraceVerbose, "Stub file \"" + stubName + "\" loaded" );
				Trace.WriteLineIf( TraceLevelSwitch.TraceVerbose, "Stub file \"" + stubName + "\" last updated on " + File.GetLastWriteTime( stubName ) );
            }
            return newStub;
		}	// GetStubFile()
		/// <summary>
		/// Finds the check, then the first category with that name, then the first field with that
		/// name in it, and returns the value at index as text. remaining is how many values follow
		/// index: with 3 values, index 0 gives 2, index 2 gives 0, and index 5 gives -1 and an
		/// empty string. Any failure also gives -1 and an empty string, including a negative index,
		/// which ends in the catch.
		/// </summary>
		public string GetValue( out int remaining, int queue, int checkid, string category, string field, int index )
		{
			try
			{
				Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, "GetValue: " + queue + ", " + checkid + ", " + category + ", " + field + ", " + index );
				CheckObj C = GetCheck( queue, checkid );
				if( C == null )
				{
					LastErrorMessage = "GetValue unable to locate check: " + checkid + ", in queue: " + queue;
					Trace.WriteLineIf( TraceLevelSwitch.TraceError, ">>>ERROR<<< " + LastErrorMessage );
					remaining = -1;
					return "";
				}
				for( int i = 0; i < C.Categories.Count; i++ )
				{
					DataCategory D = (DataCategory)C.Categories[i];
					if( D.Name == category )
					{
						for( int j = 0; j < D.Fields.Count; j++ )
						{
							DataField F = (DataField)D.Fields[j];
							if( F.Name == field )
							{
								string sbuffer = "";
								remaining = F.Values.Count - index - 1;
								if( remaining < -1 )
								{
									remaining = -1;
								}
								if( index < F.Values.Count )
								{
									// Dates are stored as DataDate objects and come back as month,
									// day and year joined by slashes with no zero padding; all
									// other values are stored as strings.
									if( F.Values[index].GetType().ToString() == "IxriZa.DataDate" )
									{
										DataDate DD = (DataDate)F.Values[index];
										sbuffer = DD.Month.ToString() + '/' + DD.Day.ToString() + '/' + DD.Year.ToString();
									}
									else
									{
										sbuffer = (string)F.Values[index];
									}
								}
								Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, "GetValue: " + sbuffer );
								return sbuffer;
							}
						}
						// Only the first category with a matching name is searched; a later
						// category with the same name is never reached.
						LastErrorMessage = "GetValue unable to locate field: " + field;
						Trace.WriteLineIf( TraceLevelSwitch.TraceError, ">>>ERROR<<< " + LastErrorMessage );
						remaining = -1;
						return "";
					}
				}
				LastErrorMessage = "GetValue unable to locate category: " + category;
				Trace.WriteLineIf( TraceLevelSwitch.TraceError, ">>>ERROR<<< " + LastErrorMessage );
				remaining = -1;
				return "";
			}
			catch( Exception ex )
			{
				LastErrorMessage = ex.Message;
				Trace.WriteLineIf( TraceLevelSwitch.TraceError, ">>>ERROR<<< GetValue (" + ex.GetType().ToString() + "): " + LastErrorMessage );
				Trace.WriteLineIf( TraceLevelSwitch.TraceError, ex.StackTrace );
			}
			remaining = -1;
			return "";
		}	// GetValue()
		/// <summary>
		/// Closes any preview, makes the queue active, and starts at its first job with no overflow
		/// pass pending; ProcessCheck does the printing and its result is returned. A missing queue
		/// or one with no jobs returns false. Elapsed time is traced, but under automated testing
		/// clock values are kept out of the trace.
		/// </summary>
		public bool PrintQueue( int queue )
		{
			try
			{
				bool rc = false;

				Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, "=======================================================================================" );
				if( AutomatedTesting )
				{
					Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, String.Format( "PrintQueue {0} start {1} {2}",
						queue, "Automated", "Testing" ) );
				}
				else
				{
					Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, String.Format( "PrintQueue {0} start {1} {2}",
						queue, DateTime.Now.ToShortDateString(), DateTime.Now.ToLongTimeString() ) );
				}
				Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, "=======================================================================================" );
				QueueFromTime = DateTime.Now;
				if( PreviewWindow != null )
				{
					PreviewWindow.Close();
				}
				ActiveQueue = GetQueue( queue );
				if( ActiveQueue != null )
				{
					Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, "Queue          : " + ActiveQueue.QueueId );
					Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, "Jobs in queue  : " + ActiveQueue.PrintJobs.Count );
					Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, "Checks in queue: " + ActiveQueue.Checks.Count );

					if( ActiveQueue.PrintJobs.Count > 0 )
					{
						JobIndex = 0;
						ActiveJob = (PrintJob)ActiveQueue.PrintJobs[0];
						NeedOverflowPass = false;
						rc = ProcessCheck();
					}
					else
					{
						LastErrorMessage = "Queue " + queue.ToString() + " is empty.";
						Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, ">>>ERROR<<< " + LastErrorMessage );
						rc = false;
					}
				}
				else
				{
					LastErrorMessage = "Queue " + queue.ToString() + " does not exist.";
					Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, ">>>ERROR<<< " + LastErrorMessage );
					rc = false;
				}

				QueueToTime = DateTime.Now;
				TimeSpan ts = QueueToTime - QueueFromTime;
				if( AutomatedTesting )
				{
					Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, "PrintQueue " + queue + " end =================================" );
				}
				else
				{
					Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, "PrintQueue " + queue + " end ================================= " + ts.ToString() );
				}
				return rc;
			}
			catch( Exception ex )
			{
				LastErrorMessage = ex.Message;
				Trace.WriteLineIf( TraceLevelSwitch.TraceError, ">>>ERROR<<< PrintQueue (" + ex.GetType().ToString() + "): " + LastErrorMessage );
				Trace.WriteLineIf( TraceLevelSwitch.TraceError, ex.StackTrace );
				return false;
			}
		}	// PrintQueue( int queue )
		/// <summary>
		/// Joins PDFPath and PDFFileName with a backslash unless the path already ends in one, then
		/// adds ".pdf": "out" and "a" give "out\a.pdf", and "out\" and "a" give the same result.
		/// PDFPath must not be empty, since its last character is read.
		/// </summary>
		string GetPDFName()
		{
			char c = ActiveJob.PDFPath[ActiveJob.PDFPath.Length - 1];
			string s;
			if( c == '\\' )
			{
				s = ActiveJob.PDFPath + ActiveJob.PDFFileName + ".pdf";
			}
			else
			{
				s = ActiveJob.PDFPath + "\\" + ActiveJob.PDFFileName + ".pdf";
			}
			Trace.WriteLineIf( TraceLevelSwitch.TraceInfo, "PDF document name generated: \"" + s + "\"" );
			return s;
		}	// GetPDFName()
	}	// class ElravioMain
}	// namespace IxriZa
