using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Text;

namespace IxriZa
{
    internal class ReadStubFile
    {
        public string PathFileName = "";
        public string ShortFileName = "";
        public string FullFileName = "";
        public string Product = "";
        public string Height = "";
        public string Width = "";
        internal StringBuilder errors = new StringBuilder();
        private bool bNoBadRecs = true;
        public XmlDocument xStubFile;
        private XmlNode xRoot;
        private XmlNode xRegion;
        private string FileLine;
        private byte[] FileArray;
        private int FileIndex;
        internal int lineNumber;

        private string[] Bits = null;
        private XmlAttributeCollection xAttList;

        public bool OpenFile(string FileName)       // function that opens a file
        {
            if (File.Exists(FileName) == true)      // check that the file exists
            {
                if (ElravioMain.TraceLevelSwitch.TraceVerbose)
                {
                    ElravioMain.MarkTrace();
                }

                Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceInfo, "Reading StubFile: " + FileName);

                xStubFile = new XmlDocument();

                int lastSlash = FileName.LastIndexOf(".");                // get the extension (after the last dot in the file) 
                string fileExtension = FileName.Substring(lastSlash + 1); // note it might have a path because of "save as"
                fileExtension = fileExtension.ToLower();
                bool ret;
                if ((fileExtension == "stb"))                            // it is an old type stub, translate to xml
                {
                    xRoot = xStubFile.CreateNode(XmlNodeType.Element, "StubFile", "");

                    xStubFile.AppendChild(xRoot);

                    XmlAttributeCollection xAttList = xRoot.Attributes;

                    // Write name of file to this section
                    AddAttr(xAttList, "Name", FileName);

                    ret = ReadOldFile(FileName);
                    if (ret == false)
                    {
                        return false;
                    }
                }
                else if (fileExtension == "stbx")                       // it is a stub xml
                {
                    ret = ReadXML(FileName);
                    if (ret == false)
                    {
                        return false;
                    }
                }
                else
                {
                    ElravioMain.LastErrorMessage = "This is not a stub file: " + FileName;   // print somewhere the error
                    Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceError, ">>>ERROR<<< OpenFile: " + ElravioMain.LastErrorMessage);
                    return false;
                }

                lastSlash = FileName.LastIndexOf(@"\");                            // string pos

                if (lastSlash < 0)               // no path file name
                {
                    ShortFileName = FileName;    // the file dialog return just the file name
                    PathFileName = "";
                }
                else                            // we have the path and short file name
                {
                    ShortFileName = FileName.Substring(lastSlash + 1);
                    PathFileName = FileName.Substring(0, lastSlash);
                }

                FullFileName = FileName;
                if (ElravioMain.TraceLevelSwitch.TraceVerbose)
                {
                    ElravioMain.MarkTrace();
                }

                return true;
            }

            ElravioMain.LastErrorMessage = "File does not exist: " + FileName;   // print somewhere the error
            Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceError, ">>>ERROR<<< OpenFile: " + ElravioMain.LastErrorMessage);
            return false;
        }

        // Read the xml stub file
        private bool ReadXML(string FileName)
        {
            try
            {
                Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceInfo, "Reading XML");
                xStubFile.Load(FileName);
                XmlNode top_node = xStubFile.DocumentElement;    // top node, root

                if (ElravioMain.TraceLevelSwitch.TraceVerbose)
                {
                    Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceVerbose, top_node.OuterXml);
                }

                return true;
            }
            catch (Exception err)
            {
                ElravioMain.LastErrorMessage = "This file is not a valid XML stub file " + err.Message;
                Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceError, ">>>ERROR<<< ReadXML (" + err.GetType().ToString() + "): " + ElravioMain.LastErrorMessage);
                Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceError, err.StackTrace);
            }

            return false;
        }

        // Read a line from the File into the FileLine variable
        private bool ReadLine(FileStream file)
        {
            char current_char;

            // if we are at the end return false
            if (FileIndex >= FileArray.Length)
            {
                return false;
            }

            FileLine = "";

            while (FileIndex < FileArray.Length)
            {
                // If we have reached the end of this line, break 
               // this is the ASCII code for the line feed
                if (FileArray[FileIndex] == (byte)10)
                {
                    FileIndex++;
                    break;
                }

                // this is the carriage return, continue
                if (FileArray[FileIndex] == (byte)13)
                {
                    FileIndex++;
                    continue;
                }

                // this is our normal byte, add it to the string
                current_char = (char)FileArray[FileIndex];
                FileLine += current_char;
                FileIndex++;
            }
            lineNumber++;
            return true;
        }

        private bool ReadOldFile(string FileName)
        {
            lineNumber = 0;

            try
            {
                XmlAttributeCollection xAttList = xRoot.Attributes;

                using (FileStream file = new FileStream(FileName, FileMode.Open, FileAccess.Read))  // open a file stream for reading
                {
                    // read all the file into FileArray
                    int file_length = (int)file.Length;
                    if (file_length < 1)
                    {
                        ElravioMain.LastErrorMessage = "This file is empty: " + FileName;
                        Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceError, ">>>ERROR<<< ReadOldFile: " + ElravioMain.LastErrorMessage);
                        errors.AppendLine(ElravioMain.LastErrorMessage);
                        return false;
                    }
                    FileArray = new byte[file_length];
                    file.Read(FileArray, 0, file_length);
                    FileIndex = 0;


                    // get the configuration line
                    ReadLine(file);
                    if (ElravioMain.TraceLevelSwitch.TraceVerbose)
                    {
                        Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceVerbose, FileLine);
                    }
                    string version = FileLine;
                    AddAttr(xAttList, "Version", version);

                    if (version.Length >= 13 && version.Substring(0, 13) == "Configurables")  // should start with Configurables
                    {

                        if (ReadLine(file) == false) // get the configuration info
                        {
                            ElravioMain.LastErrorMessage = "This file is incomplete: " + FileName;
                            Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceError, ">>>ERROR<<< ReadOldFile: " + ElravioMain.LastErrorMessage);
                            errors.AppendLine(ElravioMain.LastErrorMessage);
                            return false;
                        }
                        if (ElravioMain.TraceLevelSwitch.TraceVerbose)
                        {
                            Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceVerbose, FileLine);
                        }
                        ParseLine(FileLine);

                        // Write width attribute
                        AddAttr(xAttList, "Width", Bits[0]);
                        Width = Bits[0];

                        // Write height attribute
                        AddAttr(xAttList, "Height", Bits[1]);
                        Height = Bits[1];

                        if (Bits.Length == 2)
                        {
                            Bits = AppendToStringArray(Bits, 2, 4);
                        }

                        // Write compatibility attribute
                        AddAttr(xAttList, "Category", Bits[2]);

                        // Write Description attribute
                        AddAttr(xAttList, "Description", Bits[3]);

                        if (version == "Configurables5")
                        {
                            if (ReadLine(file) == false)
                            {
                                ElravioMain.LastErrorMessage = "This file is incomplete: " + FileName;
                                Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceError, ">>>ERROR<<< ReadOldFile: " + ElravioMain.LastErrorMessage);
                                errors.AppendLine(ElravioMain.LastErrorMessage);
                                return false;
                            }
                            if (ElravioMain.TraceLevelSwitch.TraceVerbose)
                            {
                                Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceVerbose, FileLine);
                            }

                            // Write product attribute
                            AddAttr(xAttList, "Product", FileLine);
                            Product = FileLine;
                        }
                        else
                        {
                            AddAttr(xAttList, "Product", "");
                        }

                        while (ReadLine(file))
                        {
                            if (ElravioMain.TraceLevelSwitch.TraceVerbose)
                            {
                                Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceVerbose, FileLine);
                            }
                            ParseLine(FileLine);

                            switch (Bits[0].Trim())
                            {
                                case "0":  // Undefined Region
                                    ParseUnassignedRegion();    // parse info on undefined region
                                    break;

                                case "1": // Actual PaymentCor Report Region
                                    ParseReportFaceRegion();    // parse info on actual report region
                                    break;

                                case "2": // This is probably the CheckFace region
                                    ParseCheckFaceRegion();     // parse info on checkface region
                                    break;

                                case "4": // These are the Static Squares - VisTRx fields
                                    ParseStaticSquare();        // parse info on static square
                                    break;

                                case "8": // These are the text fields - VisTRx fields
                                    ParseStaticText();          // parse info on static text (i.e. Payee:)
                                    break;

                                case "16": // These are the Static Lines - VisTRx fields
                                    ParseStaticLine();          // parse info on static line
                                    break;

                                case "32": // These are the Pictures - VisTRx fields
                                    ParsePicture();             // parse info on picture
                                    break;

                                case "64":  // These are the Variable DATE fields - VisTRx fields
                                    ParseVarDate();             // parse info on Single Date
                                    break;

                                case "128":  // These are the Variable Single Line Text fields - CHECK ONLY fields
                                    ParseSingleLine();          // parse info on Single Text
                                    break;

                                case "256":  // These are the Multi-Line Text fields - CHECK ONLY fields
                                    ParseMultiText();           // parse info on Multi-line text source field
                                    break;

                                case "257":  // These are the Multi-Line Reverse Text fields - CHECK ONLY fields
                                    ParseMultiTextReverse();    // parse info on Multi-line reverse text source field
                                    break;

                                case "512":  // These are the Multi-Line Numeric fields - CHECK ONLY fields
                                    ParseMultiNumeric();        // parse info on Multi-Line Numeric
                                    break;

                                case "999":  // Overflow Field
                                    ParseOverflow();
                                    break;

                                case "1024":  // These are the MICRLine fields - VisTRx fields
                                    ParseMICR();                // parse info on MICRLine
                                    break;

                                case "2048":  // Dynamic Bitmap - CheckFace fields
                                    ParseDynBmp();              // parse info on dynamic bitmap
                                    break;

                                case "4096":  // These are the Multi-Line Currency Text fields - CHECK ONLY fields
                                    ParseMultiCurrency();       // parse info on Multi-line currency source field
                                    break;

                                case "8192":  // These are the Multi-Line Date Text fields - CHECK ONLY fields
                                    ParseMultiDate();           // parse info on Multi-line date source field
                                    break;

                                case "16384":  // These are the Variable Single Line SIGNATURE field - VisTRx fields
                                    ParseSignatureLine();       // parse info on Signature Line
                                    break;

                                case "32768":  // These are the Variable Single Line Currency Text fields - CHECK ONLY fields
                                    ParseSingleCurrency();      // parse info on single line currency source field
                                    break;

                                default:
                                    Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceError, ">>>ERROR<<< ReadOldFile: Unknown field type: " + FileLine);
                                    errors.AppendLine("Unknown field type: " + Bits[0].Trim());
                                    if (bNoBadRecs)
                                    {
                                        ElravioMain.LastErrorMessage = "This file contains some invalid records: " + FileName;
                                        Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceError, ">>>ERROR<<< ReadOldFile: " + ElravioMain.LastErrorMessage);
                                        bNoBadRecs = false;
                                    }
                                    break;
                            }
                        }
                        return bNoBadRecs;
                    }
                    else
                    {
                        ElravioMain.LastErrorMessage = "This is not a stub file: " + FileName;
                        Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceError, ">>>ERROR<<< ReadOldFile: " + ElravioMain.LastErrorMessage);
                        errors.AppendLine(ElravioMain.LastErrorMessage);
                    }
                }
            }
            catch (Exception err)
            {
                ElravioMain.LastErrorMessage = "Error while reading file " + FileName + "\n" + err.Message;
                Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceError, ">>>ERROR<<< ReadOldFile(" + err.GetType().ToString() + "): " + ElravioMain.LastErrorMessage);
                Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceError, err.StackTrace);
                errors.AppendLine("ValidateStub: Unexpected error: " + err.Message);
            }
            return false;                                                // error happened
        }

        // Parse for Bits of Attributes       
        private bool ParseLine(string Line)
        {
            Bits = Line.Split('ÿ');
            return true;
        }

        // Add attribute to the list
        private void AddAttr(XmlAttributeCollection xAttList, string name, string value)
        {
            XmlAttribute xAtt = xStubFile.CreateAttribute(name);
            xAtt.Value = value;
            xAttList.Append(xAtt);
        }

        // Parse for Main Attributes       
        private XmlNode ParseBase(XmlNode Parent, string NodeType, string Type)
        {
            XmlNode xEntry = xStubFile.CreateNode(XmlNodeType.Element, NodeType, "");
            Parent.AppendChild(xEntry);

            xAttList = xEntry.Attributes;

            AddAttr(xAttList, "Type", Type);
            AddAttr(xAttList, "Name", Bits[1]);

            int l = ElravioMain.IntParse(Bits[3]);
            int t = (-ElravioMain.IntParse(Bits[4]));
            int r = ElravioMain.IntParse(Bits[5]);
            int b = (-ElravioMain.IntParse(Bits[6]));
            int h = b - t;
            if (h < 0)
            {
                h = 0;
            }
            int w = r - l;
            if (w < 0)
            {
                w = 0;
            }

            // now adjust for new reference of form, top left x-y=0-0
            t = t + 19;
            l = l + 25;

            // incr hgt, wth by 1 for boxes
            if (Type == "Box")
            {
                h = h + 1;
                w = w + 1;
            }

            // Write top
            AddAttr(xAttList, "Top", t.ToString());
            // Write left
            AddAttr(xAttList, "Left", l.ToString());
            // Write height
            AddAttr(xAttList, "Height", h.ToString());
            // Write width
            AddAttr(xAttList, "Width", w.ToString());
            // Write lock flag
            AddAttr(xAttList, "LockFlag", Bits[7]);
            // Write outline flag
            AddAttr(xAttList, "OutlineFlag", Bits[8]);

            return xEntry;
        }

        // Parse for Text Attributes       
        private void ParseText()
        {
            // Write WhiteOnBlack attribute
            AddAttr(xAttList, "WhiteOnBlack", Bits[9]);


            // Write FontName attribute
            if (Bits[0].Trim().Length == 0 || IsNumeric(Bits[10]))
            {
                AddAttr(xAttList, "FontName", "Tahoma");
            }
            else
            {
                AddAttr(xAttList, "FontName", Bits[10]);
            }

            // Write FontSize attribute
            if (Bits[11].Trim().Length == 0 || (IsNumeric(Bits[11]) && Convert.ToInt32(Bits[11].Trim()) <= 0))
            {
                AddAttr(xAttList, "FontSize", "8");
            }
            else
            {
                AddAttr(xAttList, "FontSize", Bits[11]);
            }
            ParseAlign();
            ParseFontStyle();
        }

        // Check that the value string is numeric
        private bool IsNumeric(string value)
        {
            char[] ch = value.Trim().ToCharArray();
            foreach (char c in ch)
            {
                if (!Char.IsDigit(c))
                {
                    return false;
                }
            }
            return true;
        }

        // Parse for Text Attributes
        private void ParseMaxWidth()
        {
            ParseText();
            // Write MaxWidth attribute
            AddAttr(xAttList, "MaxWidth", Bits[14]);
        }

        // Date format attribute
        private void ParseDateFormat()
        {
            string dateFormat;
            switch (Bits[14])
            {
                case "0": // MM/DD/YYYY
                    dateFormat = "MM/DD/YYYY";
                    break;
                case "1": // DD/MM/YYYY
                    dateFormat = "DD/MM/YYYY";
                    break;
                case "2":  // January 1, 2000
                    dateFormat = "January 1, 2000";
                    break;
                case "4":  // Jan 1 2000
                    dateFormat = "Jan 1, 2000";
                    break;
                case "8": //MMDDYYYY
                    dateFormat = "MMDDYYYY";
                    break;
                case "16": //DDMMYYYY
                    dateFormat = "DDMMYYYY";
                    break;
                case "32": //YYYYMMDD
                    dateFormat = "YYYYMMDD";
                    break;
                case "101": //MM/DD/YY
                    dateFormat = "MM/DD/YY";
                    break;
                case "102":  //MMDDYY
                    dateFormat = "MMDDYY";
                    break;
                case "103":  //1 January, 2000
                    dateFormat = "1 January, 2000";
                    break;
                case "104": //1 Jan, 2000
                    dateFormat = "1 Jan, 2000";
                    break;
                case "105": // DD/MM/YY
                    dateFormat = "DD/MM/YY";
                    break;
                case "106":  //DDMMYY
                    dateFormat = "DDMMYY";
                    break;
                case "107":  //YYYY/MM/DD
                    dateFormat = "YYYY/MM/DD";
                    break;
                case "108": //YY/MM/DD
                    dateFormat = "YY/MM/DD";
                    break;
                case "109": //YYMMDD
                    dateFormat = "YYMMDD";
                    break;
                case "110":  //Jan-1-2000
                    dateFormat = "Jan-1-2000";
                    break;
                case "111":  //MM-DD-YYYY
                    dateFormat = "MM-DD-YYYY";
                    break;
                case "112": //MM-DD-YY
                    dateFormat = "MM-DD-YY";
                    break;
                case "113":  //1-Jan-2000
                    dateFormat = "1-Jan-2000";
                    break;
                case "114": //DD-MM-YYYY
                    dateFormat = "DD-MM-YYYY";
                    break;
                case "115": // DD-MM-YY
                    dateFormat = "DD-MM-YY";
                    break;
                case "116":  //YYYY-MM-DD
                    dateFormat = "YYYY-MM-DD";
                    break;
                case "117": //YY-MM-DD
                    dateFormat = "YY-MM-DD";
                    break;
                case "118":  //Jan.1.2000
                    dateFormat = "Jan.1.2000";
                    break;
                case "119":  //MM.DD.YYYY
                    dateFormat = "MM.DD.YYYY";
                    break;
                case "120": //MM.DD.YY
                    dateFormat = "MM.DD.YY";
                    break;
                case "121":  //1.Jan.2000
                    dateFormat = "1.Jan.2000";
                    break;
                case "122": //DD.MM.YYYY
                    dateFormat = "DD.MM.YYYY";
                    break;
                case "123": // DD.MM.YY
                    dateFormat = "DD.MM.YY";
                    break;
                case "124":  //YYYY.MM.DD
                    dateFormat = "YYYY.MM.DD";
                    break;
                case "125": //YY.MM.DD
                    dateFormat = "YY.MM.DD";
                    break;
                default:  // "MM/DD/YYYY"
                    dateFormat = "MM/DD/YYYY";
                    break;
            }
            AddAttr(xAttList, "DateFormat", dateFormat);
        }

        // Align attribute
        private void ParseAlign()
        {
            string align;
            switch (Bits[12])  // Align
            {
                case "1":      // left
                    align = "Left";
                    break;
                case "2":      // center
                    align = "Center";
                    break;
                case "4":      // right
                    align = "Right";
                    break;
                default:
                    align = "Left";
                    break;
            }
            AddAttr(xAttList, "Align", align);
        }

        // Parse Font Style
        private void ParseFontStyle()
        {
            int nFontStyle = ElravioMain.IntParse(Bits[13]);
            string _strFontStyle = "";

            // Regular
            if (nFontStyle == 0)
            {
                _strFontStyle = "Regular ";
            }
            // Bold
            if ((nFontStyle & 1) == 1)
            {
                _strFontStyle += "Bold ";
            }
            // Italic
            if ((nFontStyle & 2) == 2)
            {
                _strFontStyle += "Italic ";
            }
            // Underline
            if ((nFontStyle & 4) == 4)
            {
                _strFontStyle += "Underline ";
            }
            // Strikeout
            if ((nFontStyle & 8) == 8)
            {
                _strFontStyle += "Strikeout ";
            }
            AddAttr(xAttList, "FontStyle", _strFontStyle);
        }

        public bool CheckBits(int iSize, string fileType)       // check the number of parms
        {
            if (Bits.GetUpperBound(0) != iSize)
            {
                Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceError, ">>>ERROR<<< CheckBits: Record is not complete: " + FileLine);

                errors.AppendLine("Error on line " + lineNumber + ": " + fileType + " parameter index " + Bits.Length + " doesn't match expected." + Environment.NewLine + "Fileline: " + FileLine);

                if (bNoBadRecs == true)      // display message about only first bad record
                {
                    ElravioMain.LastErrorMessage = "This file contains some invalid records. Some fields were skipped";
                    Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceError, ">>>ERROR<<< CheckBits: " + ElravioMain.LastErrorMessage);
                    bNoBadRecs = false;
                }

                return false;
            }
            return true;
        }

        public void ParseUnassignedRegion()
        {
            if (CheckBits(8, "Unassigned") == true)
            {
                xRegion = ParseBase(xRoot, "Region", "Unassigned");
            }
        }

        public void ParseCheckFaceRegion()
        {
            if (CheckBits(8, "Check Region") == true)
            {
                xRegion = ParseBase(xRoot, "Region", "Check Region");
            }
        }

        public void ParseReportFaceRegion()
        {
            if (CheckBits(8, "Stub Region") == true)
            {
                xRegion = ParseBase(xRoot, "Region", "Stub Region");
            }
        }

        public void ParseStaticText()
        {
            // Fix for old stub which doesnt contain blockcount (bug 10842)
            if (Bits.Length == 13 && IsNumeric(Bits[9]) == false)
            {
                Bits = InsertIntoStringArray(Bits, 13, 14);
            }

            if (CheckBits(13, "Label") == true)
            {
                ParseBase(xRegion, "Field", "Label");
                ParseText();
            }
        }

        public void ParseStaticSquare()
        {
            if (CheckBits(9, "Box") == true)
            {
                ParseBase(xRegion, "Field", "Box");

                // Write LineStyle attribute
                AddAttr(xAttList, "LineStyle", Bits[9]);
            }
        }

        public void ParseStaticLine()
        {
            if (CheckBits(9, "Line") == true)
            {
                ParseBase(xRegion, "Field", "Line");

                // Write LineStyle attribute
                AddAttr(xAttList, "LineStyle", Bits[9]);
            }
        }

        public void ParseOverflow()
        {
            if (CheckBits(14, "Overflow") == true)
            {
                ParseBase(xRegion, "Field", "Overflow");
                ParseText();

                string OverflowFlag;
                switch (Bits[14])
                {
                    case "1":
                        OverflowFlag = "First and Middle Pages";
                        break;
                    case "2":
                        OverflowFlag = "First Page";
                        break;
                    case "3":
                        OverflowFlag = "Middle Page";
                        break;
                    case "4":
                        OverflowFlag = "Last Page";
                        break;
                    case "5":
                        OverflowFlag = "Middle and Last Pages";
                        break;
                    case "6":
                        OverflowFlag = "First and Last Pages";
                        break;
                    case "7":
                        OverflowFlag = "Only One Page";
                        break;
                    case "8":
                        OverflowFlag = "Every Page";
                        break;
                    default:
                        OverflowFlag = "First and Middle Pages";
                        break;
                }
                AddAttr(xAttList, "Overflow", OverflowFlag);
            }
        }

        public void ParseSignatureLine()
        {
            if (CheckBits(9, "Signature Line") == true)
            {
                ParseBase(xRegion, "Field", "Signature Line");

                // Write LineStyle attribute
                AddAttr(xAttList, "LineStyle", Bits[9]);
            }
        }

        public void ParsePicture()
        {
            if (CheckBits(8, "Picture") == true)
            {
                ParseBase(xRegion, "Field", "Picture");
                AddAttr(xAttList, "FilePath", Bits[1]);
            }
        }

        public void ParseDynBmp()
        {
            if (CheckBits(9, "Dynamic Picture") == true)
            {
                ParseBase(xRegion, "Field", "Picture Field");

                // Write FilePath attribute
                AddAttr(xAttList, "FilePath", Bits[9]);
            }
        }

        public void ParseMICR()
        {
            // Fix for old stub which doesnt contain X, Y offset (bug 10843)
            if (Bits.Length == 9)
            {
                Bits = AppendToStringArray(Bits, 9, 11);
            }

            if (CheckBits(10, "MICR Line") == true)
            {
                ParseBase(xRegion, "Field", "MICR Line");

                // Write X Offset attribute
                AddAttr(xAttList, "XOffset", Bits[9]);

                // Write Y Offset attribute
                AddAttr(xAttList, "YOffset", Bits[10]);
            }
        }

        public void ParseSingleLine()
        {
            // Fix for old stub which doesnt contain blockcount (bug 10842)
            if (Bits.Length == 14 && IsNumeric(Bits[9]) == false)
            {
                Bits = InsertIntoStringArray(Bits, 14, 15);
            }
            if (CheckBits(14, "Single Text") == true)
            {
                ParseBase(xRegion, "Field", "Single Text");
                ParseMaxWidth();
            }
        }

        public void ParseSingleCurrency()
        {
            if (Bits.Length == 14 && IsNumeric(Bits[9]) == false)
            {
                Bits = InsertIntoStringArray(Bits, 14, 17);
            }
            else if (Bits.Length == 16)
            {
                Bits = AppendToStringArray(Bits, 16, 17);
            }

            if (CheckBits(16, "Single Currency") == true)
            {
                ParseBase(xRegion, "Field", "Single Currency");
                ParseMaxWidth();
                // Write NoCurrency attribute
                AddAttr(xAttList, "NoCurrency", Bits[15]);
                // Write HideWhenEmpty attribute
                AddAttr(xAttList, "HideWhenEmpty", Bits[16]);
            }
        }

        public void ParseVarDate()
        {
            // Fix for old stub which doesnt contain blockcount (bug 10842)
            if (Bits.Length == 14 && IsNumeric(Bits[9]) == false) {
                Bits = InsertIntoStringArray(Bits, 14, 15);
            }
            
            if (CheckBits(14, "Single Date") == true)
            {
                ParseBase(xRegion, "Field", "Single Date");
                ParseText();
                ParseDateFormat();
            }
        }

        public void ParseMultiText()
        {
            // Fix for old stub which doesnt contain blockcount (bug 10842)
            if (Bits.Length == 14 && IsNumeric(Bits[9]) == false)
            {
                Bits = InsertIntoStringArray(Bits, 14, 15);
            }
            
            if (CheckBits(14, "Multi Text") == true)
            {
                ParseBase(xRegion, "Field", "Multi Text");
                ParseMaxWidth();
            }
        }

        // Reverse Text is going to be treated as normal text
        public void ParseMultiTextReverse()
        {
            // Fix for old stub which doesnt contain blockcount (bug 10842)
            if (Bits.Length == 14 && IsNumeric(Bits[9]) == false)
            {
                Bits = InsertIntoStringArray(Bits, 14, 15);
            }

            if (CheckBits(14, "Multi Text Reverse") == true)
            {
                ParseBase(xRegion, "Field", "Multi Text Reverse");
                ParseMaxWidth();
            }
        }

        public void ParseMultiNumeric()
        {

            if (Bits.Length == 16)
            {
                Bits = AppendToStringArray(Bits, 16, 17);
            }

            if (CheckBits(16, "Multi Numeric") == true)
            {
                ParseBase(xRegion, "Field", "Multi Numeric");
                ParseMaxWidth();

                // Write Total attribute
                AddAttr(xAttList, "Total", Bits[15]);
                // Write HideWhenEmpty attribute
                AddAttr(xAttList, "HideWhenEmpty", Bits[16]);
            }
        }

        public void ParseMultiCurrency()
        {
            // Fix for old stub which doesnt contain "blockcount"
            if (Bits.Length == 15 && IsNumeric(Bits[9]) == false) {
                Bits = InsertIntoStringArray(Bits, 15, 18);
            }
            // Fix for old stub which doesnt contain X & Y offset
            else if (Bits.Length == 17)
            {
                Bits = AppendToStringArray(Bits, 17, 18);
            }

            if (CheckBits(17, "Multi Currency") == true)
            {
                ParseBase(xRegion, "Field", "Multi Currency");
                ParseMaxWidth();

                // Write Total attribute
                AddAttr(xAttList, "Total", Bits[15]);
                // Write NoCurrency attribute
                AddAttr(xAttList, "NoCurrency", Bits[16]);
                // Write HideWhenEmpty attribute
                AddAttr(xAttList, "HideWhenEmpty", Bits[17]);
            }
        }

        public void ParseMultiDate()
        {
            if (CheckBits(14, "Multi Date") == true)
            {
                ParseBase(xRegion, "Field", "Multi Date");
                ParseText();
                ParseDateFormat();
            }
        }

        // Add value at given array element and shift it up
        private string[] InsertIntoStringArray(string[] copyArray, int currentArraySize, int newArraySize)
        {
            string[] newArray = new string[newArraySize];           // Create a new string array

            Array.Copy(copyArray, newArray, 9);                     // copy the elements from copyArray to newArray upto index 8
            newArray[9] = "0";
            Array.Copy(copyArray, 9, newArray, 10, currentArraySize - 9);  // copy the elements starting from index 9 upto currentArraySize length to new Array from index 10 till index currentArraySize
            for (int i = currentArraySize + 1; i <= (newArraySize - 1); i++)
            { // fill the empty values in the array
                newArray[i] = "0";
            }

            return newArray;
        }


        // add value at the end of the array
        private string[] AppendToStringArray(string[] copyArray, int currentArraySize, int newArraySize)
        {
            string[] newArray = new string[newArraySize];           // Create a new string array

            Array.Copy(copyArray, newArray, currentArraySize);       // copy the elements from copyArray to newArray upto index currentArraySize
            for (int i = currentArraySize; i <= (newArraySize - 1); i++)
            { // fill the empty values in the array
                newArray[i] = "0";
            }

            return newArray;
        }
    }
}
