/*
 * Runs a check print engine as a user control with a dual COM class interface. The constructor
 * loads the MICR font, creates the first print queue and the ElravioData and ElravioStub helpers,
 * loads XML files found beside the assembly and tries to find the GP connection type. Initialize
 * must run before printing: it opens the trace file and builds the MICR font, void text and hash
 * settings from registry values. AdjustBaseValue later overrides single settings using the same
 * limits. Most public methods return false instead of throwing and leave the message in
 * LastErrorMessage for GetLastError.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Xml;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Diagnostics;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;
using PXCComLib;
using System.Data.SqlClient;

namespace IxriZa
{
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public partial class ElravioMain : UserControl
	{

		#region Globals

		/// <summary>
		/// Points to the most recently constructed control; the constructor sets it and GetInstance
		/// returns it.
		/// </summary>
		internal static ElravioMain Instance;

		/// <summary>
		/// Shared across instances and overwritten by each catch block that reports a failure, so
		/// it holds only the latest error.
		/// </summary>
		internal static string LastErrorMessage = "";

		internal static string MyRegistryKey = @"HKEY_CURRENT_USER\Software\Zalvario\Print Engine";

		private PrivateFontCollection pfc = new PrivateFontCollection();
		private FontFamily MICRff;

		private ArrayList Stubs = new ArrayList();
		private CheckObj CurrentCheck;

		private ElravioData MD;
		private ElravioStub MS;

		private CPXCControlEx MainCpx;

		private int hScroll;
		private int vScroll;

		private Graphics gPage;
		private System.Drawing.Drawing2D.Matrix PageTransform;

		private bool bPreview;

		internal bool bEnablePrintButton;

		internal ElravioPreview PreviewWindow;

		private DateTime PageFromTime;
		private DateTime PageToTime;
		private DateTime QueueFromTime;
		private DateTime QueueToTime;

		private Font MICRFont;

		private bool tempDirectoryAccess;

		private FileStream TraceFile;

		private DateTime MyCompiledDate;

		private bool AutomatedTesting;

		private float MicrX;
		private float MicrY;

		private Type gpConnType;

		private PrinterSettings.StringCollection PrinterList;

		private string[] FileList;

		internal PrintQueue ActiveQueue;
		internal PrintJob ActiveJob;
		internal PrintJob NextJob;
		internal DataCategory CurrentCategory;
		internal DataField CurrentField;

		private bool NeedOverflowPass;
		private int JobIndex;
		internal bool IsMiddlePage;
		private float CurrentVoidFontSize;
		private int WrapLines;

		private CPXCPrinter xPrinter;

		private IContainer components;

		private Brush BlackBrush = new SolidBrush(Color.Black);
		private Brush WhiteBrush = new SolidBrush(Color.White);

		private AmountFormat DefaultAmountFormat = new AmountFormat();

		private string tempDirectory = string.Empty;
        private string PDFPrintPath = string.Empty;

        public ArrayList xmlDocuments = new ArrayList();

		internal Dictionary<string, string> properties = new Dictionary<string, string>();

		internal int CurrentTrace = -1;
		private string CurrentTraceFileName = "";
		private string MyFileName = "";
		private string MyVersion = "";


		/// <summary>
		/// Initialize and AdjustBaseValue replace this with 27 plus the configured PrintX offset.
		/// </summary>
		private float AdjustX = 28.0F;
		private float AdjustY = 19.0F;
		/// <summary>
		/// Zero is kept as zero; any other size is held between 30 and 400 when it is read from the
		/// registry or adjusted.
		/// </summary>
		private float VoidFontSize = 200.0F;
		private float MicrFontSize = 10.0F;
		private int MicrFontWeight = 400;

		/// <summary>
		/// Accepted from 0 through 256; any value outside that range falls back to 175.
		/// </summary>
		private int HashColor = 175;

		/// <summary>
		/// The four channels are kept separately so that AdjustBaseValue can change one channel and
		/// rebuild VoidFontColor from all four.
		/// </summary>
		private int colorA = 255;
		private int colorR = 211;
		private int colorG = 211;
		private int colorB = 211;
		private Color VoidFontColor = Color.FromArgb(255, 211, 211, 211);

		/// <summary>
		/// File path tried when loading GPConnNet by its full assembly name fails.
		/// </summary>
		private string gpConnNetCommon = @"C:\Program Files\Common Files\microsoft shared\Dexterity\v2.0\GPConnNet.dll";
		/// <summary>
		/// Bit mask tested against the connection's ReturnCode; a login counts as successful when
		/// this bit is set.
		/// </summary>
		private int successfulLogin = 1;

		private PrintDocument pdBin = new PrintDocument();

		private string CurDirectory = "";
		private string CurType = "";

		private ArrayList QueueList = new ArrayList();
		private ArrayList PDFNameList = new ArrayList();

		internal ArrayList AmountFormats = new ArrayList();
		/// <summary>
		/// -1 means no entry of AmountFormats has been chosen.
		/// </summary>
		internal int AmountFormatIndex = -1;

		internal bool IsFirstPage = true;
		internal bool IsLastPage = true;

		private string MICRAmount = "";
		private string MICRLine = "";
		private string CurrentVoidString = "";

		/// <summary>
		/// Indexes 1 to 12 hold the month names, so a month number can index the array directly;
		/// slots 0 and 13 hold placeholder text.
		/// </summary>
		private string[] LongMonths = new string[] { "??????", "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December", "??????" };
		private string[] ShortMonths = new string[] { "???", "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec", "???" };

		private ArrayList SplitLineArray = new ArrayList();
		internal ArrayList FontList = new ArrayList();

		private string PDFPrinter = "PDF-XChange 4.0 - Zalvario";
		private bool PDFFinished = true;

		#endregion

		public ElravioMain()
		{
			InitializeComponent();

			// Set before the helpers are built, so code reached from their constructors can
			// already get this control through GetInstance.
			Instance = this;

			// Must run before Initialize, which builds MICRFont from the font family loaded here.
			GetMICRFont();

			// Creates the first queue; Terminate keeps the entry at index 0 of QueueList and
			// deletes the rest.
			AddQueue(0);

			MD = new ElravioData(this);
			MS = new ElravioStub(this);

			string fullPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

			// Searches only the folder holding this assembly, not the working directory; each
			// match is opened by the stub helper.
			String[] FileList = Directory.GetFiles(fullPath, "Zalvario*.XML");

			foreach (String file in FileList)
			{
				xmlDocuments.Add(MS.OpenXmlFile(file));
			}

			// ToArray with the XmlDocument type throws if any element added above is of another
			// type.
			this.MS.xmlDocuments = (XmlDocument[])xmlDocuments.ToArray(typeof(XmlDocument));

			// Fallback amount formatting: a dollar sign directly before the amount with no space,
			// two decimal places, a period for decimals and commas for thousands.
			DefaultAmountFormat.CurrencySymbol = "$";
			DefaultAmountFormat.CurrencySymbolBeforeAmount = true;
			DefaultAmountFormat.CurrencySymbolSpace = false;
			DefaultAmountFormat.DecimalPlaces = 2;
			DefaultAmountFormat.DecimalSymbol = ".";
			DefaultAmountFormat.ThousandsSymbol = ",";
			DefaultAmountFormat.NegationSymbol = "-";
			DefaultAmountFormat.NegativeBeforeAmount = false;
			DefaultAmountFormat.NegativeBeforeCurrency = true;

			pdBin.PrinterSettings.PrinterName = "";

			InitializeProperties();

            string sVer = string.Empty;
            string[] fields = System.Reflection.Assembly.GetCallingAssembly().FullName.Split(new char[] { ',' });
            if (fields.Length > 1)
            {
                sVer = fields[1].ToUpper().Replace("VERSION=", "").Split(new char[] { '.' })[0].Trim();
            }
            // The result is not checked; if neither load finds the type, gpConnType stays null,
            // which Initialize allows for when tracing.
            LoadAssembly("GPConnNet, Version=" + sVer + ".0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35", gpConnNetCommon, "Microsoft.Dexterity.GPConnection", out gpConnType);

        }

        #region Methods

        #region Public Methods

        internal static ElravioMain GetInstance()
        {
            return (Instance);
        }

        /// <summary>
        /// Seeds every key that SetProperty may change; -1 for the window position and 0 for zoom
        /// are the starting values.
        /// </summary>
        private void InitializeProperties()
        {
            properties.Add("PreviewWindowPositionX", "-1");
            properties.Add("PreviewWindowPositionY", "-1");
            properties.Add("PreviewWindowSizeW", "802");
            properties.Add("PreviewWindowSizeH", "665");
			properties.Add("PreviewWindowSizeMax", "false");

			properties.Add("PreviewZoomPercent", "0");
        }

        /// <summary>
        /// Only replaces keys that already exist. An unknown name or a null value returns false and
        /// adds nothing.
        /// </summary>
        public bool SetProperty(string propertyName, string propertyValue)
        {
            bool functionReturnValue = false;

			if ((propertyValue != null) && (properties.ContainsKey(propertyName)))
			{
				properties.Remove(propertyName);
				properties.Add(propertyName, propertyValue);
				functionReturnValue = true;
			}

			return functionReturnValue;
		}

		/// <summary>
		/// Returns an empty string for names not seeded by InitializeProperties.
		/// </summary>
		public string GetProperty(string propertyName)
		{
			string retString = string.Empty;

			if (properties.ContainsKey(propertyName))
				if (!properties.TryGetValue(propertyName, out retString))
					return string.Empty;

			return retString;
		}

		public string GetLastError()
		{
			return (ElravioMain.LastErrorMessage);
		}

        /// <summary>
        /// Can be called again: it clears the stubs, then reuses, replaces or removes the trace
        /// listener depending on the level and file name given. It always reloads the adjustment
        /// settings from the registry.
        /// </summary>
        public bool Initialize(string traceFileName, string traceLevel, string automatedTesting)
		{
			try
			{
                Stubs.Clear();

				AutomatedTesting = (automatedTesting == "1");

                string tl = traceLevel.ToUpper();

				// Tracing is switched off when the level is "OFF" or no file name is given; any
				// listener from an earlier call is detached and its file is closed.
				if (tl == "OFF" || traceFileName == "")
				{
					if (CurrentTrace >= 0)
					{
						TraceLevelSwitch.Level = TraceLevel.Off;
						Trace.Listeners.RemoveAt(CurrentTrace);
						CurrentTrace = -1;
						CurrentTraceFileName = "";
						TraceFile.Close();
					}
				}
				else
				{
					// Any level other than the three named ones, such as "ERROR" or a misspelling,
					// gives error-only tracing.
					switch (tl)
					{
						case "VERBOSE":
							TraceLevelSwitch.Level = TraceLevel.Verbose;
							break;
						case "INFO":
							TraceLevelSwitch.Level = TraceLevel.Info;
							break;
						case "WARNING":
							TraceLevelSwitch.Level = TraceLevel.Warning;
							break;
						default:
							TraceLevelSwitch.Level = TraceLevel.Error;
							break;
					}

					// A new file name closes the old listener before a new one is opened below.
					// The same name keeps the open file, so repeated calls append to one log.
					if (CurrentTrace >= 0 && CurrentTraceFileName != traceFileName)
					{
						Trace.Listeners.RemoveAt(CurrentTrace);
						CurrentTrace = -1;
						CurrentTraceFileName = "";
						TraceFile.Close();
					}

					if (CurrentTrace < 0)
					{
						CurrentTraceFileName = traceFileName;
						// The file is opened for append and shared for reading, so the log can be
						// read while the engine writes to it.
						TraceFile = File.Open(traceFileName, System.IO.FileMode.Append, System.IO.FileAccess.Write, System.IO.FileShare.Read);
						// Add returns the listener's position, and later removal uses that index,
						// so other code must not reorder the listener collection.
						CurrentTrace = Trace.Listeners.Add(new TextWriterTraceListener(TraceFile));
						Trace.AutoFlush = true;
					}

					Trace.WriteLine("============================================================================================================================");
					ReadVersion();
					Trace.WriteLine("Zalvario Print Engine Version " + MyVersion);
					// Automated testing leaves out the timestamp, so traces from different runs
					// can be compared line by line.
					if (!AutomatedTesting)
					{
						Trace.WriteLine(string.Format("{0} {1}", DateTime.Now.ToLongDateString(), DateTime.Now.ToLongTimeString()));
					}

					Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Assembly:     " + MyFileName);
					Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Compiled On:  " + MyCompiledDate);
					Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Caller:       " + System.Reflection.Assembly.GetCallingAssembly().Location);
					Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Executable:   " + Application.ExecutablePath);
					Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Trace Level:  " + TraceLevelSwitch.Level);
					Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Machine Name: " + Environment.MachineName);
					Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Domain Name:  " + Environment.UserDomainName);
					Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "User Name:    " + Environment.UserName);
					Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "OS Version:   " + Environment.OSVersion);
					Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "CL Version:   " + Environment.Version);

                    Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "GPConnNet Ver:" + gpConnType?.Assembly.FullName);

                    // Clearing the sign bit keeps the tick count non-negative once it wraps
                    // around. For example, 93784 seconds gives 1 day, 2 hours, 3 minutes and 4
                    // seconds, traced as "1:2:3:4".
                    int tc = (Environment.TickCount & Int32.MaxValue) / 1000;
					int bd = tc / 86400;
					tc %= 86400;
					int bh = tc / 3600;
					tc %= 3600;
					int bm = tc / 60;
					int bs = tc % 60;

					Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Boot Elap:    " + bd + ":" + bh + ":" + bm + ":" + bs);
				}

				string PrntX = GetReg("", "PrintX", "0");
				string PrntY = GetReg("", "PrintY", "0");

				// Offsets are parsed with the invariant culture, so "1.5" works but "1,5" fails to
				// parse and becomes 0.
				float AdjX = FloatParse(PrntX, 0);
				float AdjY = FloatParse(PrntY, 0);

				// A PrintX of 1.5 gives AdjustX 28.5.
				AdjustX = 27.0F + AdjX;
				AdjustY = 19.0F + AdjY;

				Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Print Adjust:   " + AdjX + ", " + AdjY);

				string MctX = GetReg("", "MICRX", "0");
				string MctY = GetReg("", "MICRY", "0");

				MicrX = FloatParse(MctX, 0);
				MicrY = FloatParse(MctY, 0);

				Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "MicrXY:         " + MicrX + ", " + MicrY);

				var VFS = GetReg("", "VoidFontSize", "0");
				// IntParse accepts only whole numbers, so "45.5" falls back to 0, which means the
				// void size is left unset rather than clamped.
				VoidFontSize = IntParse(VFS, 0);
				Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "VoidFontSize:   " + VoidFontSize);
				if (VoidFontSize != 0)
				{
					if (VoidFontSize < 30) VoidFontSize = 30;
					if (VoidFontSize > 400) VoidFontSize = 400;
				}

				var vA = GetReg("", "VoidFontColorA", "255");
				var vR = GetReg("", "VoidFontColorR", "211");
				var vG = GetReg("", "VoidFontColorG", "211");
				var vB = GetReg("", "VoidFontColorB", "211");
				int cA = IntParse(vA, 255);
				int cR = IntParse(vR, 211);
				int cG = IntParse(vG, 211);
				int cB = IntParse(vB, 211);
				// Each channel that falls outside 0 to 255 goes back to its own default on its
				// own; other channels keep their values.
				if (cA < 0 || cA > 255) cA = 255;
				if (cR < 0 || cR > 255) cR = 211;
				if (cG < 0 || cG > 255) cG = 211;
				if (cB < 0 || cB > 255) cB = 211;
				Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "VoidFontColor:   " + cA + ", " + cR + ", " + cG + ", " + cB);
				colorA = cA; colorR = cR; colorG = cG; colorB = cB;
				VoidFontColor = Color.FromArgb(cA, cR, cG, cB);
				var HC = GetReg("", "HashColor", "175");
				HashColor = IntParse(HC, 175);
				if (HashColor < 0 || HashColor > 256) HashColor = 175;
				Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "HashColor:   " + HashColor);

				var MF = GetReg("", "MICRFontSize", "10.0");
				MicrFontSize = FloatParse(MF, 10);
				// Sizes outside 5 to 40 go back to 10 points.
				if (MicrFontSize < 5 || MicrFontSize > 40) MicrFontSize = 10.0F;
				Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "MicrFontSize:   " + MicrFontSize);

				var MW = GetReg("", "MICRFontWeight", "400");
				MicrFontWeight = IntParse(MW, 400);
				if (MicrFontWeight < 0 || MicrFontWeight > 1000) MicrFontWeight = 400;
				Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "MICRFontWeight: " + MicrFontWeight);

				// MICRff is the private font family loaded by the constructor; the font is built
				// at regular weight first.
				MICRFont = new Font(MICRff, MicrFontSize, FontStyle.Regular);

				// 400 is the normal weight for a GDI font. Any other weight is applied by copying
				// the font into a LOGFONT, setting lfWeight and building a new font from it.
				if (MicrFontWeight != 400)
				{
					LOGFONT plf = new LOGFONT();
					MICRFont.ToLogFont(plf);
					plf.lfWeight = MicrFontWeight;
					MICRFont = Font.FromLogFont(plf);
				}
               
				return (true);
			}
			catch (Exception err)
			{
				ElravioMain.LastErrorMessage = err.Message;

				Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< Initialize (" + err.GetType().ToString() + "): " + ElravioMain.LastErrorMessage);
				Trace.WriteLineIf(TraceLevelSwitch.TraceError, err.StackTrace);
				return (false);
			}
		}

		/// <summary>
		/// Closes the preview window and deletes the queues, then detaches the trace listener last,
		/// so the earlier trace lines still reach the file.
		/// </summary>
		public bool Terminate()
		{
			try
			{
				Trace.WriteLine("Terminate " + (MainCpx != null) + " " + QueueList.Count + " " + (PreviewWindow != null));

				if (AutomatedTesting)
				{
					Trace.WriteLine("Terminated");
				}
				else
				{
					Trace.WriteLine(string.Format("Terminated: {0} {1}", DateTime.Now.ToShortDateString(), DateTime.Now.ToLongTimeString()));
				}

				PrinterList = null;

				PreviewWindow?.Close();

				// Each DeleteQueue call has to remove its queue from QueueList for this loop to
				// end; the queue at index 0 is kept.
				while (QueueList.Count > 1)
				{
					PrintQueue pQ = (PrintQueue)QueueList[1];

					DeleteQueue(pQ.QueueId);
				}

				if (CurrentTrace >= 0)
				{
					Trace.Listeners.RemoveAt(CurrentTrace);
					CurrentTrace = -1;
					CurrentTraceFileName = "";
					TraceFile.Close();
				}

				bEnablePrintButton = false;

				return (true);
			}
			catch (Exception err)
			{
				ElravioMain.LastErrorMessage = err.Message;

				Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< Terminate (" + err.GetType().ToString() + "): " + ElravioMain.LastErrorMessage);
				Trace.WriteLineIf(TraceLevelSwitch.TraceError, err.StackTrace);
				return (false);
			}
		}

		/// <summary>
		/// Changes one setting at run time using the same parsing and limits as Initialize, without
		/// reading the registry. Unknown names return false.
		/// </summary>
		public bool AdjustBaseValue(string Name, string Value)
		{
			try
			{
				Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "AdjustBaseValue: " + Name + ", " + Value);

				switch (Name)
				{
					case "PrintX":
						float PrntX = FloatParse(Value, 0);
						AdjustX = 27.0F + PrntX;
						break;

					case "PrintY":
						float PrntY = FloatParse(Value, 0);
						AdjustY = 19.0F + PrntY;
						break;

					case "MICRX":
						MicrX = FloatParse(Value, 0);
						break;

					case "MICRY":
						MicrY = FloatParse(Value, 0);
						break;


					case "VoidFontSize":
						VoidFontSize = IntParse(Value, 0);
						if (VoidFontSize != 0)
						{
							if (VoidFontSize < 30) VoidFontSize = 30;
							if (VoidFontSize > 400) VoidFontSize = 400;
						}
						break;

					case "VoidFontColorA":
						colorA = IntParse(Value, 255);
						if (colorA < 0 || colorA > 255) colorA = 255;
						VoidFontColor = Color.FromArgb(colorA, colorR, colorG, colorB);
						break;
					case "VoidFontColorR":
						colorR = IntParse(Value, 211);
						if (colorR < 0 || colorR > 255) colorR = 211;
						VoidFontColor = Color.FromArgb(colorA, colorR, colorG, colorB);
						break;
					case "VoidFontColorG":
						colorG = IntParse(Value, 211);
						if (colorG < 0 || colorG > 255) colorG = 211;
						VoidFontColor = Color.FromArgb(colorA, colorR, colorG, colorB);
						break;
					case "VoidFontColorB":
						colorB = IntParse(Value, 211);
						if (colorB < 0 || colorB > 255) colorB = 211;
						VoidFontColor = Color.FromArgb(colorA, colorR, colorG, colorB);
						break;
					case "HashColor":
						HashColor = IntParse(Value, 175);
						if (HashColor < 0 || HashColor > 256) HashColor = 175;
						break;

					// A change of size or weight rebuilds MICRFont at once, keeping the other
					// value already stored.
					case "MICRFontSize":
						MicrFontSize = FloatParse(Value, 10);
						if (MicrFontSize < 5 || MicrFontSize > 40) MicrFontSize = 10.0F;

                        MICRFont = new Font(MICRff, MicrFontSize, FontStyle.Regular);

                        if (MicrFontWeight != 400)
                        {
                            LOGFONT plf = new LOGFONT();
                            MICRFont.ToLogFont(plf);
                            plf.lfWeight = MicrFontWeight;
                            MICRFont = Font.FromLogFont(plf);
                        }

                        break;

					case "MICRFontWeight":
						MicrFontWeight = IntParse(Value, 400);
						if (MicrFontWeight < 0 || MicrFontWeight > 1000) MicrFontWeight = 400;

						MICRFont = new Font(MICRff, MicrFontSize, FontStyle.Regular);

						if (MicrFontWeight != 400)
						{
							LOGFONT plf = new LOGFONT();
							MICRFont.ToLogFont(plf);
							plf.lfWeight = MicrFontWeight;
							MICRFont = Font.FromLogFont(plf);
						}

						break;

					default:
						return (false);
				}

				return (true);
			}
			catch (Exception err)
			{
				ElravioMain.LastErrorMessage = err.Message;

				Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< AdjustBaseValue (" + err.GetType().ToString() + "): " + ElravioMain.LastErrorMessage);
				Trace.WriteLineIf(TraceLevelSwitch.TraceError, err.StackTrace);
				return (false);
			}
		}

        /// <summary>
        /// The path is stored only when the file exists; otherwise the earlier path stays and false
        /// is returned.
        /// </summary>
        public bool InitializePDFPrinter(string PdfPrinter)
		{
			if (File.Exists(PdfPrinter))
			{
				PDFPrintPath = PdfPrinter;
				return true;
			}
            return false;

        }

        /// <summary>
        /// Reads the values only once; later calls see a non-empty MyVersion and return at once.
        /// </summary>
        void ReadVersion()
		{
			if (MyVersion == "")
			{
				MyFileName = System.Reflection.Assembly.GetExecutingAssembly().Location;
				MyCompiledDate = File.GetLastWriteTime(MyFileName);
				MyVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).ProductVersion.ToString();
			}
		}

		/// <summary>
		/// If the file is missing, the method returns false with size 0 and "00/00/0000" dates.
		/// Dates are UTC, formatted as short dates in the current culture.
		/// </summary>
		public bool GetFileInfo(string fileName, out int fileSize, out string createdDate, out string modifiedDate)
		{
			Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "GetFileInfo: " + fileName);

			bool ret = false;

			fileSize = 0;
			createdDate = "00/00/0000";
			modifiedDate = "00/00/0000";

			if (File.Exists(fileName))
			{
				System.IO.FileInfo objFileInfo = null;
				try
				{
					objFileInfo = new System.IO.FileInfo(fileName);
					// Convert.ToInt32 throws for files larger than Int32.MaxValue bytes; the catch
					// below then returns false.
					fileSize = System.Convert.ToInt32(objFileInfo.Length);
					Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "File Size: " + fileSize.ToString());

					createdDate = objFileInfo.CreationTimeUtc.ToShortDateString();
					Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Created Date: " + createdDate.ToString());

					modifiedDate = objFileInfo.LastWriteTimeUtc.ToShortDateString();
					Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Modified Date: " + modifiedDate.ToString());

					ret = true;
				}
				catch (Exception err)
				{
					Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, ">>>ERROR<<< GetFileInfo: " + err.Message);
					return (false);
				}
			}

			return (ret);
		}


		/// <summary>
		/// Parses a stub file with ReadStubFile and saves the resulting XML. It returns false when
		/// parsing, saving or the final existence check fails.
		/// </summary>
		public bool ConvertStb(string readFile, string writeFile)
		{
			XmlDocument xOutXML = new XmlDocument();

			Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "ConvertStb: " + readFile + "," + writeFile);

			ReadStubFile RSB = new ReadStubFile();

			if (RSB.OpenFile(readFile))
			{
				Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "File Open Finished");
				xOutXML = RSB.xStubFile;
			}
			else
			{
				Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "File Open Failed");
				return (false);
			}

			if (writeFile.Trim() == string.Empty)
			{
				// For example, "C:\\forms\\check.stb" is written as "C:\\forms\\check.stbx" when
				// no output name is given.
				writeFile = Path.ChangeExtension(readFile, ".stbx");
			}

			try
			{
				Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "File Write Attempted");
				xOutXML.Save(writeFile);
			}
			catch
			{
				Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "File Write Failed");
				return (false);
			}

			if (!File.Exists(writeFile))
			{
				Trace.WriteLineIf(TraceLevelSwitch.TraceVerbose, "File Write Failed");
				return (false);
			}

			return (true);
		}

		/// <summary>
		/// Uses the same parse as ConvertStb but writes nothing; on failure the parser's collected
		/// errors are returned as text.
		/// </summary>
		public bool ValidateStb(string readFile, out string errorMessage)
		{
			errorMessage = string.Empty;
			Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "ValidateStb: " + readFile);

			ReadStubFile RSB = new ReadStubFile();

			if (RSB.OpenFile(readFile))
			{
				return (true);
			}
			else
			{
				errorMessage = RSB.errors.ToString();
				return (false);
			}
		}

		/// <summary>
		/// Tries loading by full assembly name first, then from the file path. It returns false
		/// only when loading fails; if the assembly loads but lacks the class, GetType returns null
		/// and the result is still true.
		/// </summary>
		private static bool LoadAssembly(string assemblyName, string fsAssemblyLocation, string assemblyClassName, out Type type)
		{
			Assembly assembly = null;
			type = null;

			if (assemblyName != string.Empty)
			{
				try
				{
					assembly = Assembly.Load(assemblyName);
				}
				catch (Exception err)
				{
					Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, ">>>ERROR<<< LoadAssembly: " + err.Message);
				}
			}

			if (assembly == null)
			{
				try
				{
					assembly = Assembly.LoadFrom(fsAssemblyLocation);
				}
				catch (Exception err)
				{
					Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, ">>>ERROR<<< LoadAssembly: " + err.Message);
					return (false);
				}
			}

			Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Dynamically Loaded Assembly: " + assembly.FullName);

			try
			{
				type = assembly.GetType(assemblyClassName);
			}
			catch (Exception err)
			{
				Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, ">>>ERROR<<< LoadAssembly: " + err.Message);
				return (false);
			}

			return (true);
		}

		/// <summary>
		/// Needs gpConnType to be set. An empty dbName returns false with both outputs null.
		/// Exceptions from Startup or Init are not caught here; only Connect and the return code
		/// check are inside the try block.
		/// </summary>
		private bool GetGPConnection(string dbName, string dsnName, string userName, string password, out SqlConnection sqlConn, out object gpConnObject)
		{
			sqlConn = null;
			gpConnObject = null;
			bool ret = false;

			if (dbName != string.Empty)
			{
                sqlConn = new SqlConnection("DATABASE=" + dbName);

                // Startup is called as a static method, with no target object, before the instance
                // is created and initialized.
                gpConnType.InvokeMember("Startup", BindingFlags.InvokeMethod, null, null, null);
                gpConnObject = Activator.CreateInstance(gpConnType);

                gpConnType.InvokeMember("Init", BindingFlags.InvokeMethod | BindingFlags.InvokeMethod, null, gpConnObject, new object[] { "Zalvario", "YOUR_GPCONN_REGISTRATION_KEY" });

                try
                {
                    gpConnType.InvokeMember("Connect", BindingFlags.InvokeMethod, null,
                        gpConnObject, new object[] { sqlConn, dsnName, userName, password });

                    int returnCode = (int)gpConnType.GetProperty("ReturnCode").GetValue(gpConnObject, null);
                    // For example, a return code of 3 passes because 3 & 1 equals 1, while 2 fails
                    // and is traced.
                    if ((returnCode & successfulLogin) == successfulLogin)
                    {
                        ret = true;
                    }
                    else
                    {
                        Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "GPConn object returncode: " + returnCode);
                    }
                }
                catch (Exception err)
				{
					Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, ">>>ERROR<<< GetGPConnection: " + err.Message);
				}
			}

			return (ret);
		}

		/// <summary>
		/// Shutdown is invoked as a static method on gpConnType, so gpConnType must not be null
		/// here.
		/// </summary>
		private void CloseGPConnection(object gpConnObject)
		{
			if (gpConnObject != null)
			{
				gpConnObject = null;
			}

			//make sure we are disconnecting when we finish, even if the connection was previously established in another process.
			//or did not dispose properly.
			gpConnType.InvokeMember("Shutdown", BindingFlags.InvokeMethod, null, null, null);
		}

		#endregion

		#region Private Methods

		internal static void MarkTrace()
		{
			// Written whatever the trace level, as a time marker between sections of the log.
			Trace.WriteLine("---------- " + DateTime.Now.ToString("HH:mm:ss.fff") + " ----------");
		}

		internal static int IntParse(string value)
		{
			return IntParse(value, 0);
		}

		/// <summary>
		/// Parses in the current culture; null or non-numeric text returns the default.
		/// </summary>
		internal static int IntParse(string value, int defaultValue)
		{
			int result;
			return int.TryParse(value, out result) ? result : defaultValue;
		}

		/// <summary>
		/// The Float style allows a sign, decimals and exponents but no thousands separators, so
		/// "1,000" returns the default.
		/// </summary>
		internal static float FloatParse(string value, float defaultValue)
		{
			float result;
			return float.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		internal static double DoubleParse(string value, double defaultValue)
		{
			double result;
			return double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		/// <summary>
		/// For example, 150 sets a zoom factor of 1.5; the method is static, so the factor is
		/// shared by all instances.
		/// </summary>
		internal static void SetZoom(int percent)
		{
			fZoom = percent / 100F;
		}

		/// <summary>
		/// Searches the cache for an exact match of name, size and style, and creates the Font only
		/// on the first request for that combination. Sizes are compared as exact floats, so 10 and
		/// 10.01 are cached separately.
		/// </summary>
		internal FontObj GetFont(string name, float size, FontStyle style)
		{
			foreach (FontObj fo in FontList)
			{
				if (fo.Name == name && fo.Size == size && fo.Style == style)
					return fo;
			}
			FontObj newFont = new FontObj();
			newFont.Name = name;
			newFont.Size = size;
			newFont.Style = style;
			newFont.FontFont = new Font(name, size, style);
			FontList.Add(newFont);
			return newFont;
		}

		private void GetMICRFont()
		{
			// The font file must sit beside the assembly; if it is missing, AddFontFile throws and
			// the constructor fails.
			string fontFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "MICR.ttf");
			pfc.AddFontFile(fontFile);
			MICRff = pfc.Families[0];
		}

		#endregion

		#endregion
	}
}
