/*
 * Builds an in-memory layout model from an XML stub file. OpenStubFile reads the page size from
 * the root element, then ShowStubFile treats each child element as a region. ShowRegion passes
 * each of that region's child elements to ShowNode, which routes it by its Type attribute to a
 * builder that appends to the StubFile lists or to a category of the region being read. The
 * builders share the stbfile and CurrentRegion fields, so they only work inside that walk, and
 * FieldIsTable needs xmlDocuments assigned first.
 */
using System.Collections;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;

namespace IxriZa
{
	/// <summary>
	/// Read stub definition and related classes.
	/// </summary>
	class ElravioStub
	{
		/// <summary>
		/// The StubFile under construction; OpenStubFile replaces it on every call, so one
		/// ElravioStub builds one file at a time.
		/// </summary>
		private StubFile stbfile;
		/// <summary>
		/// Region whose child nodes are being read; ShowMICR, GetCategory, ShowField and ShowDate
		/// write into it, so they depend on ShowRegion having set it.
		/// </summary>
		private StubRegion CurrentRegion;
		private XmlDocument xStb = new XmlDocument();

		internal ElravioMain Main;
		/// <summary>
		/// Field-definition documents searched by FieldIsTable; it enumerates this array, so it
		/// must be assigned before any field or date with a two-part name is read.
		/// </summary>
		internal XmlDocument[] xmlDocuments;

		internal ElravioStub(ElravioMain mp)
		{
			Main = mp;
		}

		/// <summary>
		/// Returns null when ReadStubFile cannot open the file; otherwise returns the fully built
		/// StubFile, including regions and OverflowSize.
		/// </summary>
		internal StubFile OpenStubFile(string file)
		{
			stbfile = new StubFile();
			Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceInfo, "File Open: " + file);
			stbfile.Name = file;
			
			ReadStubFile rdStubFile = new ReadStubFile();
			if (rdStubFile.OpenFile(file))
			{
				stbfile.TimeStamp = System.IO.File.GetLastWriteTime(file);
				xStb = rdStubFile.xStubFile;
				XmlNode ndRoot = xStb.DocumentElement;
				XmlAttributeCollection xAtt = ndRoot.Attributes;
				stbfile.Product = GetAttr(xAtt, "Product");
				string sw = GetAttr(xAtt, "Width");
				// Page size is kept in hundredths, with 8.5 and 11.0 passed as the fallback
				// values: a Width of "8.5" becomes 850 and a Height of "11" becomes 1100, with the
				// fraction truncated by the int cast.
				stbfile.Width = (int) (ElravioMain.DoubleParse(sw, 8.5)*100);
				string sh = GetAttr(xAtt, "Height");
				stbfile.Height = (int) (ElravioMain.DoubleParse(sh, 11.0)*100);

				ShowStubFile();
				Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceVerbose, "File Open Finished");
				return stbfile;
			}
			Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceVerbose, "File Open Failed");
			return null;

		}

		/// <summary>
		/// Loads any XML file, tracing the exception message and returning null on failure instead
		/// of throwing.
		/// </summary>
		internal XmlDocument OpenXmlFile(string fileName)
		{
			XmlDocument mxXmlDoc = new XmlDocument();
			try
			{
				mxXmlDoc.Load(fileName);
			}
			catch (Exception e)
			{
				Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceInfo, "Unable to open " + fileName + ":\r" + e.Message);
				return null;
			}
			return mxXmlDoc;
		}

		/// <summary>
		/// Non-element children such as comments or whitespace are skipped, so only elements become
		/// regions, in document order.
		/// </summary>
		private void ShowStubFile()
		{
			XmlNode ndRoot = xStb.DocumentElement;
			XmlNode ndReg;
			for (ndReg = ndRoot.FirstChild; ndReg != null; ndReg = ndReg.NextSibling)
			{
				if (ndReg.NodeType == XmlNodeType.Element)
					stbfile.Regions.Add(ShowRegion(ndReg));
			}
			// OverflowSize becomes the smallest truncated MinFieldHeight/MaxFontHeight over
			// regions with table fields, e.g. 30/12.5 = 2.4 gives 2; regions with MaxFontHeight 0
			// are skipped, so with no table fields it stays 999999.
			stbfile.OverflowSize = 999999;
			for (int i=0; i<stbfile.Regions.Count; i++)
			{
				StubRegion sr = (StubRegion) stbfile.Regions[i];
				if (sr.MaxFontHeight > 0)
				{
					int di = (int) (sr.MinFieldHeight/sr.MaxFontHeight);
					if (di < stbfile.OverflowSize) stbfile.OverflowSize = di;
				}
			}
		}

		/// <summary>
		/// A missing attribute yields "" rather than null, which is why callers test against "".
		/// </summary>
		private string GetAttr(XmlAttributeCollection xAttFld, string NamedItem)
		{
			XmlAttribute att;
			att = (XmlAttribute)xAttFld.GetNamedItem(NamedItem);
		    if (att != null)
			{
				return att.Value;
			}else
			{
				return "";
			}
		}

		/// <summary>
		/// Get region information
		/// Construct StubRegion
		/// </summary>
		private StubRegion ShowRegion(XmlNode xReg)
		{
			// A fresh region per element keeps categories and table metrics from leaking between
			// regions.
			CurrentRegion = new StubRegion();

			XmlAttributeCollection xAtt = xReg.Attributes;
			CurrentRegion.Name = GetAttr(xAtt, "Name");
			string sType = GetAttr(xAtt, "Type");

			Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceVerbose, "ShowRegion: " + CurrentRegion.Name);
			ShowPoint(xReg, CurrentRegion);

			// "Unassigned" leaves Type at its default value; "Check Region" reads MICR settings,
			// and any other value, including an empty one, becomes StubRegion.
			if (sType != "Unassigned")
			{
				if (sType == "Check Region")
				{
					CurrentRegion.Type = TypeEnum.CheckRegion;
					string bm = GetAttr(xAtt, "MICRLine");
					string xo = GetAttr(xAtt, "XOffset");
					string yo = GetAttr(xAtt, "YOffset");
					CurrentRegion.bMICRLine = (bm == "1");
					// Offsets are divided by 100, so "25" becomes 0.25; an absent attribute leaves
					// the value at 0 from the new region.
					if (xo != "") CurrentRegion.MICRAdjustH = ElravioMain.DoubleParse(xo, 0.0)/100d;
					if (yo != "") CurrentRegion.MICRAdjustV = ElravioMain.DoubleParse(yo, 0.0)/100d;
				}else
					CurrentRegion.Type = TypeEnum.StubRegion;
			}

			XmlNode ndNode;
			for (ndNode = xReg.FirstChild; ndNode != null; ndNode = ndNode.NextSibling)
			{
				if (ndNode.NodeType == XmlNodeType.Element)
					ShowNode(ndNode);
			}
			return CurrentRegion;

		}

		/// <summary>
		/// A missing or unrecognised Type matches no case and the node is ignored. Label and
		/// Overflow nodes share ShowLabel and differ only in the overflow flag.
		/// </summary>
		private void ShowNode(XmlNode xFld)
		{
			XmlAttributeCollection xAtt = xFld.Attributes;
			string sType = GetAttr(xAtt, "Type");

			switch(sType)
			{
				case "Label":
					ShowLabel(xFld, false);
					break;
				case "Overflow":
					ShowLabel(xFld, true);
					break;
				case "Box":
					ShowStaticSquare(xFld);
					break;
				case "Line":
					ShowStaticLine(xFld);
					break;
				case "Signature Line":
					ShowSignatureLine(xFld);
					break;
				case "Picture":
					ShowPicture(xFld);
					break;
				case "Picture Field":
					ShowDynBmp(xFld);
					break;
				case "MICR Line":
					ShowMICR(xFld);
					break;
				case "Single Text":
					ShowField(xFld, TypeEnum.SingleText, false);
					break;
				case "Single Currency":
					ShowField(xFld, TypeEnum.SingleCurrency, false);
					break;
				case "Single Date":
					ShowDate(xFld, TypeEnum.SingleDate, false);
					break;
				case "Multi Text":
					ShowField(xFld, TypeEnum.MultiText, true);
					break;
				case "Multi Text Reverse":
					ShowField(xFld, TypeEnum.MultiTextReverse, true);
					break;
				case "Multi Numeric":
					ShowField(xFld, TypeEnum.MultiNumeric, true);
					break;
				case "Multi Currency":
					ShowField(xFld, TypeEnum.MultiCurrency, true);
					break;
				case "Multi Date":
					ShowDate(xFld, TypeEnum.MultiDate, true);
					break;
			}
		}

		/// <summary>
		/// Child nodes are read after the region's own attributes, so a MICR Line node forces
		/// bMICRLine on and overwrites any offsets the region set. Missing offsets use the fallback
		/// 0 passed to DoubleParse before the division by 100.
		/// </summary>
		private void ShowMICR(XmlNode xNode)
		{
			XmlAttributeCollection xAtt = xNode.Attributes;
			string xo = GetAttr(xAtt, "XOffset");
			string yo = GetAttr(xAtt, "YOffset");
			CurrentRegion.bMICRLine = true;
			CurrentRegion.MICRAdjustH = ElravioMain.DoubleParse(xo, 0)/100;
			CurrentRegion.MICRAdjustV = ElravioMain.DoubleParse(yo, 0)/100;
		}

		private void ShowStaticLine(XmlNode xNode)
		{
			StubLine line = new StubLine();
			stbfile.Lines.Add(line);
			XmlAttributeCollection xAtt = xNode.Attributes;
			string ls = GetAttr(xAtt, "LineStyle");
			line.LineStyle = GetLineStyle(ls);
			ShowPoint(xNode, line);
		}

		/// <summary>
		/// The Name must hold exactly one "::": "Sig::Payer" gives a line named "Payer", while a
		/// name with no separator or with two separators is dropped. The prefix is not kept.
		/// </summary>
		private void ShowSignatureLine(XmlNode xNode)
		{
			StubLine line;
			XmlAttributeCollection xAtt = xNode.Attributes;
			string name = GetAttr(xAtt, "Name");
			if (name != "")
			{
				string[] arr = name.Split(new string[] {"::"}, StringSplitOptions.None);
				if (arr.GetLength(0) == 2)
				{
					line = new StubLine();
					stbfile.SigLines.Add(line);
					line.Name = arr[1];
					string ls = GetAttr(xAtt, "LineStyle");
					line.LineStyle = GetLineStyle(ls);
					ShowPoint(xNode, line);
				}
			}
		}

		private void ShowStaticSquare(XmlNode xNode)
		{
			StubBox box = new StubBox();
			stbfile.Boxes.Add(box);
			XmlAttributeCollection xAtt = xNode.Attributes;
			string ls = GetAttr(xAtt, "LineStyle");
			box.LineStyle = GetLineStyle(ls);
			ShowPoint(xNode, box);
		}

		/// <summary>
		/// Codes "0" to "4" select a dash pattern; any other string, including "", yields Solid.
		/// </summary>
		private DashStyle GetLineStyle(string sLineStyle)
		{
			DashStyle ds = DashStyle.Solid;
			switch(sLineStyle)
			{
				case "0":
					ds = DashStyle.Solid;
					break;
				case "1":
					ds = DashStyle.Dash;
					break;
				case "2":
					ds = DashStyle.Dot;
					break;
				case "3":
					ds = DashStyle.DashDot;
					break;
				case "4":
					ds = DashStyle.DashDotDot;
					break;
			}
			return ds;
		}

		/// <summary>
		/// Uses the same "Prefix::Name" rule as signature lines and goes to DynPics, unlike
		/// ShowPicture, which keeps every picture in Pictures with an empty Name.
		/// </summary>
		private void ShowDynBmp(XmlNode xNode)
		{
			StubPicture pic;
			XmlAttributeCollection xAtt = xNode.Attributes;
			string name = GetAttr(xAtt, "Name");
			if (name != "")
			{
				string[] arr = name.Split(new string[] {"::"}, StringSplitOptions.None);
				if (arr.GetLength(0) == 2)
				{
					pic = new StubPicture();
					stbfile.DynPics.Add(pic);
					pic.Name = arr[1];
					pic.FilePath = GetAttr(xAtt, "FilePath");
					pic.AspectRatio = (GetAttr(xAtt, "AspectRatio") == "1");
					ShowPoint(xNode, pic);
				}
			}
		}

		private void ShowPicture(XmlNode xNode)
		{
			StubPicture pic = new StubPicture();
			stbfile.Pictures.Add(pic);
			XmlAttributeCollection xAtt = xNode.Attributes;
			pic.Name = "";
			pic.FilePath = GetAttr(xAtt, "FilePath");
			pic.AspectRatio = (GetAttr(xAtt, "AspectRatio") == "1");
			ShowPoint(xNode, pic);
		}

		/// <summary>
		/// Label text is the whole Name attribute, not split on "::". OverflowFlag holds the raw
		/// Overflow attribute only for Overflow nodes and is "" otherwise.
		/// </summary>
		private void ShowLabel(XmlNode xNode, bool bOvf)
		{
			StubLabel lbl = new StubLabel();
			stbfile.Labels.Add(lbl);
			ShowPoint(xNode, lbl);
			XmlAttributeCollection xAtt = xNode.Attributes;
			lbl.Text = GetAttr(xAtt, "Name");
			ShowText(xNode, lbl);
			lbl.Category = null;
			lbl.Region = null;
			lbl.IsTable = false;

			if (bOvf)
			{
				string ovfSize = GetAttr(xAtt, "Overflow");
				lbl.OverflowFlag = ovfSize;
			}else
			{
				lbl.OverflowFlag = "";
			}
		}

		/// <summary>
		/// Font settings apply only when both FontName and FontSize are non-empty; otherwise fName
		/// stays null, fSize 0 and fStyle Regular, and FontStyle is not parsed. 8 is passed as the
		/// size fallback.
		/// </summary>
		private void ShowText(XmlNode xNode, StubText text)
		{
			XmlAttributeCollection xAtt = xNode.Attributes;
			text.Align = GetAttr(xAtt, "Align");
			text.WhiteOnBlack = GetAttr(xAtt, "WhiteOnBlack") == "1";
			text.UpsideDown = GetAttr(xAtt, "UpsideDown") == "1";
			text.Backwards = GetAttr(xAtt, "Backwards") == "1";
			text.Vertical = GetAttr(xAtt, "Vertical") == "1";
			text.FillChar = GetAttr(xAtt, "FillChar");
			text.PadAlign = GetAttr(xAtt, "PadAlign");

			string fName = GetAttr(xAtt, "FontName");
			string fsi = GetAttr(xAtt, "FontSize");
			string fStyle = GetAttr(xAtt, "FontStyle");

			if (fName != "" && fsi != "")
			{
				float fsize = ElravioMain.FloatParse(fsi, 8);
				text.fStyle = ParseFontStyle(fStyle);
				text.fName = fName;
				text.fSize = fsize;
			}
		}

		/// <summary>
		/// Linear search by exact name within the current region. A category is created on first
		/// use, so fields with the same prefix share one category, in order of first appearance.
		/// </summary>
		private StubCategory GetCategory(string category)
		{
			StubCategory sc;
			int i;
			for (i=0; i<CurrentRegion.Categories.Count; i++)
			{
				sc = (StubCategory) CurrentRegion.Categories[i];
				if (sc.Name == category) 
					return sc;
			}
			sc = new StubCategory();
			sc.Name = category;
			CurrentRegion.Categories.Add(sc);
			return sc;

		}

		/// <summary>
		/// A "Labels::Text" name produces a static label whose text is the part after "::". Any
		/// other prefix names the category, and the rest is the field name.
		/// </summary>
		private void ShowField(XmlNode xNode, TypeEnum type, bool IsMulti)
		{
			XmlAttributeCollection xAtt = xNode.Attributes;
			string name = GetAttr(xAtt, "Name");
			if (name != "")
			{
				string[] arr = name.Split(new string[] {"::"}, StringSplitOptions.None);
				if (arr.GetLength(0) == 2)
				{
					if (arr[0] == "Labels")
					{
						StubLabel lbl = new StubLabel();
						stbfile.Labels.Add(lbl);
						ShowPoint(xNode, lbl);
						lbl.Text = arr[1];
						ShowText(xNode, lbl);
						lbl.Category = null;
						lbl.Region = null;
						lbl.IsTable = false;
						lbl.OverflowFlag = "";
					} else
					{
						string sTotal = GetAttr(xAtt, "Total");
						string sNoCurr = GetAttr(xAtt, "NoCurrency");
						string sHWE = GetAttr(xAtt, "HideWhenEmpty");
						StubField field = new StubField();
						StubCategory cat = GetCategory(arr[0]);
						cat.Fields.Add(field);
						field.Type = type;
						ShowPoint(xNode, field);
						field.Name = arr[1];
						ShowText(xNode, field);
						field.Category = cat;
						field.Region = CurrentRegion;
						field.IsMulti = IsMulti;
						field.TotalLine = sTotal =="1";
						field.HideWhenEmpty = sHWE =="1";
						field.SuppressCurrency = sNoCurr=="1";
						// Case-sensitive substring test on the field name.
						field.WordWrap = field.Name.IndexOf("Word Wrapping") > -1;

						// Table fields feed the region metrics used by ShowStubFile: the tallest
						// font height and the smallest field extent. Width is used for vertical
						// text because the lines then run across the width.
						if (FieldIsTable(cat.Name, field.Name))
						{
							field.IsTable = true;
							stbfile.TableFields ++;
							FontObj Font = Main.GetFont(field.fName, field.fSize, field.fStyle);
							float fht = Font.FontFont.GetHeight();
							if (CurrentRegion.MaxFontHeight < fht) CurrentRegion.MaxFontHeight = fht;
							if (field.Vertical)						// for vertical text
							{
								if (CurrentRegion.MinFieldHeight > field.Width) CurrentRegion.MinFieldHeight = field.Width;
							}else
							{
								if (CurrentRegion.MinFieldHeight > field.Height) CurrentRegion.MinFieldHeight = field.Height;
							}
						}else
						{
							field.IsTable = false;
							if (IsMulti)
							{
								FontObj Font = Main.GetFont(field.fName, field.fSize, field.fStyle);
								// Number of whole lines that fit the field, e.g. Height 60 with a
								// font height of 14.2 gives 4.2, truncated to 4.
								field.OverFlowSizeNonTable = (int) (field.Height / Font.FontFont.GetHeight());
							}
						}

					}
				}
			}
		}

		/// <summary>
		/// Mirrors the non-label path of ShowField, but it does not read Total, NoCurrency or
		/// HideWhenEmpty and does not set OverFlowSizeNonTable. DateFormat is stored raw, "" when
		/// absent.
		/// </summary>
		private void ShowDate(XmlNode xNode, TypeEnum type, bool IsMulti)
		{
			XmlAttributeCollection xAtt = xNode.Attributes;
			string name = GetAttr(xAtt, "Name");
			if (name != "")
			{
				string[] arr = name.Split(new string[] {"::"}, StringSplitOptions.None);
				if (arr.GetLength(0) == 2)
				{
					{
						StubDate date = new StubDate();
						StubCategory cat = GetCategory(arr[0]);
						cat.Fields.Add(date);
						date.Type = type;
						ShowPoint(xNode, date);
						date.Name = arr[1];
						ShowText(xNode, date);
						date.Category = cat;
						date.Region = CurrentRegion;
						date.IsMulti = IsMulti;
						if (FieldIsTable(cat.Name, date.Name))
						{
							date.IsTable = true;
							stbfile.TableFields ++;
							FontObj Font = Main.GetFont(date.fName, date.fSize, date.fStyle);
							float fht = Font.FontFont.GetHeight();
							if (CurrentRegion.MaxFontHeight < fht) CurrentRegion.MaxFontHeight = fht;
							if (date.Vertical)						// for vertical text
							{
								if (CurrentRegion.MinFieldHeight > date.Width) CurrentRegion.MinFieldHeight = date.Width;
							}else
							{
								if (CurrentRegion.MinFieldHeight > date.Height) CurrentRegion.MinFieldHeight = date.Height;
							}
						}else
						{
							date.IsTable = false;
						}
						string sFormat = GetAttr(xAtt, "DateFormat");
						date.DateFormat = sFormat;
					}

				}
			}
		}

		/// <summary>
		/// Case-sensitive substring tests combine flags, so "Bold Italic" gives Bold|Italic and ""
		/// gives Regular.
		/// </summary>
		private FontStyle ParseFontStyle(string sFontStyle)
		{
			FontStyle fs = FontStyle.Regular;
			if (sFontStyle.IndexOf("Bold") > -1)
			{
				fs |= FontStyle.Bold;
			}
			if (sFontStyle.IndexOf("Italic") > -1)
			{
				fs |= FontStyle.Italic;
			}
			if (sFontStyle.IndexOf("Underline") > -1)
			{
				fs |= FontStyle.Underline;
			}
			if (sFontStyle.IndexOf("Strikeout") > -1)
			{
				fs |= FontStyle.Strikeout;
			}
			return fs;
		}

		/// <summary>
		/// Coordinates come from IntParse in the file's own units, unlike the page size, which is
		/// scaled by 100.
		/// </summary>
		private void ShowPoint(XmlNode xNode, StubBase sbase)
		{
			XmlAttributeCollection xAtt = xNode.Attributes;
			string sLeft = GetAttr(xAtt, "Left");
			string sWidth = GetAttr(xAtt, "Width");
			string sTop = GetAttr(xAtt, "Top");
			string sHeight = GetAttr(xAtt, "Height");
			sbase.Left = ElravioMain.IntParse(sLeft);
			sbase.Width = ElravioMain.IntParse(sWidth);
			sbase.Top = ElravioMain.IntParse(sTop);
			sbase.Height = ElravioMain.IntParse(sHeight);
		}

		/// <summary>
		/// XPath 1.0 string literals have no escape, so this uses whichever quote the value lacks.
		/// If both quotes occur, it splits on apostrophes inside concat: It's "x" becomes
		/// concat('It',"'",'s "x"'). Null becomes ''.
		/// </summary>
		private static string XPathLiteral(string value)
		{
			if (value == null) return "''";
			if (value.IndexOf('\'') < 0) return "'" + value + "'";
			if (value.IndexOf('"') < 0) return "\"" + value + "\"";
			return "concat('" + value.Replace("'", "',\"'\",'") + "')";
		}

		/// <summary>
		/// Only documents whose root is named ZalvarioFields are searched. The first matching Field
		/// with IsTable "true" (any case) returns true, and a match without it lets later documents
		/// still be checked. An exception returns false at once, skipping the remaining documents.
		/// </summary>
		internal bool FieldIsTable(string category, string field)
		{
			bool bReturn = false;
			XmlNode extTable;
			XmlAttribute att;
			foreach (XmlDocument dom in this.xmlDocuments)
			{
				extTable = dom.DocumentElement;
				if (extTable != null)
				{
					if (extTable.Name == "ZalvarioFields")
					{
						try
						{
							extTable = extTable.SelectSingleNode("//Category[@Name=" + XPathLiteral(category) + "]//Field[@Name=" + XPathLiteral(field) + "]");
							if (extTable != null)
							{
								att = (XmlAttribute)extTable.Attributes.GetNamedItem("IsTable");
								if (att != null)
								{
									if (att.Value.ToUpper() == "TRUE")
									{
										return true;
									}
								}
							}
						}
						catch 
						{
							return false;
						}
					}
				}
			}
			return bReturn;
		}
	}


	/// <summary>
	/// Stub classes.
	/// </summary>
	class StubFile
	{
		public string Name;
		public string Product;
		/// <summary>
		/// Hundredths, from the root's Width and Height attributes.
		/// </summary>
		public int Height;
		public int Width;
		/// <summary>
		/// Smallest whole number of table rows that fits a region, computed by ShowStubFile.
		/// </summary>
		public int OverflowSize;
		/// <summary>
		/// Incremented once per table field or table date across all regions.
		/// </summary>
		public int TableFields;
		public ArrayList Regions = new ArrayList();
		/// <summary>
		/// Holds label nodes, overflow nodes and "Labels::" fields alike.
		/// </summary>
		public ArrayList Labels = new ArrayList();
		public ArrayList Lines = new ArrayList();
		public ArrayList SigLines = new ArrayList();
		public ArrayList Boxes = new ArrayList();
		public ArrayList Pictures = new ArrayList();
		public ArrayList DynPics = new ArrayList();
		public DateTime TimeStamp;
	}

	class StubBase
	{
		public TypeEnum Type;
		public int Left;
		public int Top;
		public int Width;
		public int Height;
	}

	class StubRegion : StubBase
	{
		public string Name;
		public ArrayList Categories = new ArrayList();
		public bool bMICRLine;
		public double MICRAdjustH;
		public double MICRAdjustV;
		// the following are for table field analysis only
		public float MaxFontHeight;
		/// <summary>
		/// Starts high so the first table field always lowers it.
		/// </summary>
		public int MinFieldHeight = 999999;
	}

	class StubCategory
	{
		public string Name;
		public ArrayList Fields = new ArrayList();
	}

	class StubPicture : StubBase
	{
		public string Name;
		public string FilePath;
		public bool AspectRatio;
	}

	class StubBox : StubBase
	{
		public DashStyle LineStyle;
	}

	class StubLine : StubBase
	{
		public string Name;			// for signature line identification
		public DashStyle LineStyle;
		public bool Selected;
	}

	class StubText : StubBase
	{
		/// <summary>
		/// Labels set Text instead, so their Name stays "".
		/// </summary>
		public string Name = "" ;			// field name
		public StubRegion Region;
		public StubCategory Category;		// For field
		public string fName;
		public float fSize;
		public FontStyle fStyle;
		public bool WhiteOnBlack;
		public string Align;
		public bool IsTable;
		public bool WordWrap;
		public bool UpsideDown;
		public bool Backwards;
		public bool Vertical;
		public string FillChar;
		public string PadAlign;
	}

	class StubLabel : StubText
	{
		public string Text;
		public string OverflowFlag;
	}

	class StubField : StubText
	{
		public bool IsMulti;
		public bool TotalLine;
		public bool SuppressCurrency;
		public bool HideWhenEmpty;
		/// <summary>
		/// Set only for multi fields that are not tables, and left 0 otherwise.
		/// </summary>
		public int OverFlowSizeNonTable;
	}

	/// <summary>
	/// ShowDate never sets the inherited TotalLine, SuppressCurrency, HideWhenEmpty or
	/// OverFlowSizeNonTable, so they keep their default values.
	/// </summary>
	class StubDate : StubField
	{
		public string DateFormat;
	}
}
