/*
 * Holds the in-memory model of check data that the host sends, and the print queues built from it.
 * A CheckObj owns categories, each category owns named fields, and each field owns its values. A
 * PrintQueue holds checks and print jobs. A PrintJob points at one check plus the stub layouts,
 * printers and bins used to print it. The drawing code matches data categories and fields to stub
 * fields by name.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.InteropServices;

namespace IxriZa
{
	/// <summary>
	/// Check data sent by the host, and the print queues and jobs built from it.
	/// </summary>
	class ElravioData
	{
		internal ElravioMain Main;

		internal ElravioData(ElravioMain mp)
		{
			Main = mp;
		}
	}


	/// <summary>
	/// Data classes.
	/// </summary>
	class CheckObj
	{
		public int CheckId;
		public string CheckNum = "";
		public ArrayList Categories = new ArrayList();
	}

	class DataCategory
	{
		public string Name;
		public ArrayList Fields = new ArrayList();
	}

	class DataField
	{
		public string Name;
		public ArrayList Values = new ArrayList();	// strings and DataDates
		/// <summary>
		/// Set once the field's values have been summed into fTotal, so drawing the same field
		/// again on later pages or repaints does not add them twice.
		/// </summary>
		public bool Totaled;
		public double fTotal;
		/// <summary>
		/// Index into the amount format list; -1 makes the amount drawing fall back to the default
		/// format.
		/// </summary>
		public int AmtFmtIndex = -1;
	}

	class DataDate
	{
		public int Month;
		public int Day;
		public int Year;
	}

	class AmountFormat
	{
		public string CurrencySymbol;
		public bool CurrencySymbolBeforeAmount;
		public bool CurrencySymbolSpace;
		public int DecimalPlaces;
		public string DecimalSymbol;
		public string ThousandsSymbol;
		public string NegationSymbol;
		public bool NegativeBeforeAmount;
		public bool NegativeBeforeCurrency;
	}

	class PrintQueue
	{
		public int QueueId;
		public int Index;
		public ArrayList Checks = new ArrayList();
		public ArrayList PrintJobs = new ArrayList();
	}

	class PrintJob
	{
		public int CheckId;
		public CheckObj Check;
		public string Product = "";
		public string VoidString = "";
		public bool IsCopy;
		public int NumberOfCopies;
		public bool PrintToPDF;
		public bool PrintFromPDF;
		public string PDFPath = "";
		public string PDFFileName = "";
		public string CheckPrinter = "";
		public string CheckBin = "";
		public string CheckFileName = "";
		public StubFile CheckStub;
		public PaperSize CheckPaperSize;
		public PaperSource CheckSource;
		public string OverflowPrinter = "";
		public string OverflowBin = "";
		public string OverflowFileName = "";
		public StubFile OverflowStub;
		public PaperSize OverflowPaperSize;
		public PaperSource OverflowSource;
		public bool SamePrinter;
		public bool SameBin;
		public StubFile CurrentStub;
		public int MaxLines;
		/// <summary>
		/// First value index drawn for table fields on the current page of this job.
		/// </summary>
		public int StartingIndex;
		public bool NeedsOverflow;
		public bool IsOverflow;
		public int Pages;
		public bool WrongProductMsgSent;
	}

	class VPage	// one page of the preview
	{
		public PrintJob Job;
		public int StartingIndex;
	}

	class FontObj
	{
		public string Name;
		public float Size;
		public FontStyle Style;
		public Font FontFont;
	}

	/// <summary>
	/// Sequential layout with a 32-character inline face name, so Font.ToLogFont and
	/// Font.FromLogFont can fill and read it as the Win32 LOGFONT structure; the MICR drawing uses
	/// it to change the font weight.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	class LOGFONT
	{
		public int lfHeight;
		public int lfWidth;
		public int lfEscapement;
		public int lfOrientation;
		public int lfWeight;
		public byte lfItalic;
		public byte lfUnderline;
		public byte lfStrikeOut;
		public byte lfCharSet;
		public byte lfOutPrecision;
		public byte lfClipPrecision;
		public byte lfQuality;
		public byte lfPitchAndFamily;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string lfFaceName;
	}
}
