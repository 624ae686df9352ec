/*
 * Renders check data onto the page graphics gPage, in either preview or print coordinates as
 * chosen by bPreview. DrawField takes one data field matched to one stub field and sends each
 * value to date, amount, numeric or text drawing according to the stub field's type. All text ends
 * in the gDrawString overload taking a Font, which works out the row offset, clip area, alignment,
 * colours and rotation. In preview, positions are multiplied by fZoom and shifted by hScroll and
 * vScroll; in print they are shifted by AdjustX and AdjustY. CountLines sizes table output for a
 * job before drawing, and the line, box, fill and image helpers share PageRect for the same
 * mapping.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace IxriZa
{
	public partial class ElravioMain : System.Windows.Forms.UserControl
	{
		#region " PRINT BUTTON FUNCTIONS "

		/// <summary>
		/// Draws all values of one data field into its stub field. Multi-value fields draw one row
		/// per value, starting at the job's StartingIndex for tables, and may add a total line;
		/// single-value fields draw the last value given. Exceptions are traced and swallowed, so
		/// one bad field does not stop the rest of the page.
		/// </summary>
		private void DrawField(DataField datafld, StubField stubfld, string cat, string reg)
		{
			try
			{
				if (datafld.Values.Count < 1)
				{
					Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceWarning,"DrawField (" + datafld.Name + "): No values specified for field");
					return;
				}
				if (stubfld.IsMulti == true)
				{
					// Totals are computed once per field. Currency values are summed as they
					// stand; numeric values without a decimal point count as hundredths, so "1250"
					// adds 12.50 and "12.5" adds 12.5.
					if (datafld.Totaled == false)
					{
						datafld.Totaled = true; 
						if (stubfld.Type == TypeEnum.MultiCurrency)
						{
							for (int i=0; i<datafld.Values.Count; i++)
							{
								string stotal = (string) datafld.Values[i];
								double d = DoubleParse(stotal, 0.0);
								datafld.fTotal = datafld.fTotal + d;
							}
						}
						if (stubfld.Type == TypeEnum.MultiNumeric)
						{
							for (int i=0; i<datafld.Values.Count; i++)
							{
								string stotal = (string) datafld.Values[i];
								double d = DoubleParse(stotal, 0.0);
								int index = stotal.IndexOf('.');
								if (index < 0)  // no decimal point in the numeric value
									d = d / 100.0;
								datafld.fTotal = datafld.fTotal + d;
							}
						}
					}
					// Rows are drawn at position i - j, so the first value on the page lands in
					// row 0 whatever its index.
					int j = 0;
					if (stubfld.IsTable == true)	// locate where to start in the array
					{
						// this is for overflow tables only
						j = ActiveJob.StartingIndex;
					}
					else
					{
						// this is correct for non-tables, and for normal tables
						j = 0;
					}
					for (int i=j; i<datafld.Values.Count; i++)
					{
						switch (stubfld.Type)
						{
							case TypeEnum.MultiDate:
								DrawDate(i - j, i, datafld, stubfld);
								break;
							case TypeEnum.MultiCurrency:
								string stotal = (string) datafld.Values[i];
								if (stotal != "BLANK")
									DrawAmount(i - j, stotal, datafld, stubfld);
								break;
							case TypeEnum.MultiNumeric:
								stotal = (string) datafld.Values[i];
								double d = DoubleParse(stotal, 0.0);
								int index = stotal.IndexOf('.');
								if (index < 0)
									d = d / 100.0;
								DrawNumeric(i - j, d, datafld, stubfld);
								break;
							default:
								gDrawString(i - j, (string)datafld.Values[i], stubfld, stubfld.fName, stubfld.fSize, stubfld.fStyle);
								break;
						}
						// For tables the loop stops after OverflowSize rows: with OverflowSize 10
						// and StartingIndex 10, values 10 through 19 are drawn. Non-table fields
						// stop after index OverFlowSizeNonTable, so up to OverFlowSizeNonTable + 1
						// values appear.
						if (stubfld.IsTable == true)
						{
							// this is correct for either normal or overflow tables
							if ((i - ActiveJob.StartingIndex) >= ((ActiveJob.CurrentStub.OverflowSize) - 1))
							{
								break;
							}
						}
						else
						{
							// this is for non-tables only
							if (i >= stubfld.OverFlowSizeNonTable)
								break;	// exit for loop - can't fit any more multi-value non-table fields
						}
					}
					// The total is drawn at position -1, which gDrawString places just below the
					// field, and only when the job does not need overflow.
					if ((stubfld.TotalLine == true) && (ActiveJob.NeedsOverflow == false))
					{
						switch (stubfld.Type)
						{
							case TypeEnum.MultiCurrency:
								gDrawLine(1,stubfld.Left,stubfld.Top + stubfld.Height,stubfld.Left + stubfld.Width,stubfld.Top + stubfld.Height);
								DrawAmount(-1,datafld.fTotal.ToString("F"), datafld, stubfld);
								break;
							case TypeEnum.MultiNumeric:
								gDrawLine(1, stubfld.Left, stubfld.Top + stubfld.Height, stubfld.Left + stubfld.Width, stubfld.Top + stubfld.Height);
								DrawNumeric(-1, datafld.fTotal, datafld, stubfld);
								break;
							default:
								break;
						}
					}
				}
				else
				{
					// A single-value field given several values draws the last one and traces a
					// warning.
					if (datafld.Values.Count > 1)
					{
						Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceWarning,">>>ERROR<<< DrawField (" + datafld.Name + "): Multiple values (" + datafld.Values.Count + ") specified for a single value field");
					}
					switch (stubfld.Type)
					{
						case TypeEnum.SingleDate:
							DrawDate(0, 0, datafld, stubfld);
							break;
						case TypeEnum.SingleCurrency:
							string stotal = (string) datafld.Values[datafld.Values.Count - 1];
							DrawAmount(0, stotal, datafld, stubfld);
							break;
						default:
							gDrawString(0, (string)datafld.Values[datafld.Values.Count - 1], stubfld, stubfld.fName, stubfld.fSize, stubfld.fStyle);
							break;
					}
				}
			}
			catch (Exception e)
			{
				Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceError,">>>ERROR<<< DrawField: " + e.Message);
				Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceError,e.StackTrace);
			}
		}

		
		/// <summary>
		/// Sets MaxLines to the larger table row count of the check stub and the overflow stub;
		/// ActiveJob.Check and CheckStub must be set first.
		/// </summary>
		internal void CountLines()
		{
			ActiveJob.MaxLines = CountTableLines(ActiveJob.CheckStub);
			if (ActiveJob.OverflowStub != null)
			{
				int i = CountTableLines(ActiveJob.OverflowStub);
				if (i > ActiveJob.MaxLines)
				{
					ActiveJob.MaxLines = i;
				}
			}
		}

		/// <summary>
		/// Returns the most values held by any data field whose category and field names match a
		/// table field in some region of the stub; returns 0 when nothing matches.
		/// </summary>
		internal int CountTableLines(StubFile stubfile)
		{
			int NumLines = 0;

			// check all fields in each data category
			for (int i = 0; i < ActiveJob.Check.Categories.Count; i++)
			{
				DataCategory datacat = (DataCategory) ActiveJob.Check.Categories[i];
				for (int j = 0; j < datacat.Fields.Count; j++)
				{
					DataField datafld = (DataField) datacat.Fields[j];
					for (int k = 0; k < stubfile.Regions.Count; k++)
					{
						StubRegion stubreg = (StubRegion) stubfile.Regions[k];
						for (int m = 0; m < stubreg.Categories.Count; m++)
						{
							StubCategory stubcat = (StubCategory)stubreg.Categories[m];
							if (datacat.Name == stubcat.Name)
							{
								for (int n = 0; n < stubcat.Fields.Count; n++)
								{
									StubField stubfld = (StubField) stubcat.Fields[n];
									if ((datafld.Name == stubfld.Name) && stubfld.IsTable)
									{
										if (datafld.Values.Count > NumLines)
											NumLines = datafld.Values.Count;
									}
								}
							}
						}
					}
				}
			}
			return NumLines;
		}

		#endregion 

		#region " GENERAL DRAWING FUNCTIONS "

		/// <summary>
		/// Formats a numeric string as a currency amount and draws it. With HideWhenEmpty, an empty
		/// string or one made only of spaces, dots and zeros is skipped, so "0.00" is hidden but
		/// "-0.00" is not.
		/// </summary>
		private void DrawAmount(int index, string ramt, DataField datafld, StubField stubfld)
		{
			try
			{
				if (stubfld.HideWhenEmpty == true)
				{
					if (ramt == "")	// Don't print empty date fields
						return;
					bool allzeroes = true;
					for (int i = 0; i < ramt.Length; i++)
					{
						char c = ramt[i];
						switch (c)
						{
							case ' ':
							case '.':
							case '0':
								break;
							default:
								allzeroes = false;
								break;
						}
						if (allzeroes == false)
							break;
					}
					if (allzeroes == true)
						return;
				}
				if (ramt == "BLANK")	// blank area in a MultiCurrency field
					return;
				// A negative AmtFmtIndex uses DefaultAmountFormat.
				AmountFormat af;	// format to use for this amount
				if (datafld.AmtFmtIndex >= 0)
				{
					af = (AmountFormat) AmountFormats[datafld.AmtFmtIndex];
				}
				else
				{
					Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceVerbose, "Warning: Using Default Amount Format");
					af = DefaultAmountFormat;
				}
				int negflag = ramt.IndexOf('-');
				string samt = ramt.Replace("-", "");
				string[] parts = samt.Split('.');
				string pre = "";
				string post = "";
				string scr = parts[0];
				// Groups the integer digits in threes from the right, adding ThousandsSymbol only
				// when more digits remain: "1234567" becomes "1,234,567" with a comma symbol.
				for (int i = parts[0].Length - 1, j = 3; i >= 0; i--)
				{
					pre = scr[i] + pre;
					j--;
					if (j == 0)
					{
						if (i > 0)
						{
							pre = af.ThousandsSymbol + pre;
						}
						j = 3;
					}
				}
				// Five zeros of padding make any DecimalPlaces up to 5 available; extra digits are
				// cut, not rounded, so "12.345" with 2 places gives "12.34".
				if (parts.GetLength(0) > 1)
					post = parts[1] + "00000";
				else
					post = "00000";
				post = post.Substring(0, af.DecimalPlaces);
				samt = pre + af.DecimalSymbol + post;
				string space = "";
				if (af.CurrencySymbolSpace == true)
					space = " ";
				string symbol;
				if (stubfld.SuppressCurrency)
					symbol = "";
				else
					symbol = af.CurrencySymbol;

				// A minus sign anywhere in the input marks the amount as negative and is removed
				// before formatting. With "()" the whole amount, including the symbol, is wrapped
				// in parentheses; otherwise the flags decide where NegationSymbol goes. Example:
				// "-1234567.5" with two places, "$" before, no space, NegationSymbol "-", and
				// NegativeBeforeAmount and NegativeBeforeCurrency true gives "-$1,234,567.50".
				if (negflag > -1)	// negative numbers
				{
					if (af.NegationSymbol == "()")	// MetaVante style
					{
						if (af.CurrencySymbolBeforeAmount == true)  // currency before the amount
							samt = symbol + space + samt;
						else												// currency after the amount
							samt = samt + space + symbol;
						samt = "(" + samt + ")";
					}
					else
					{
						if (af.CurrencySymbolBeforeAmount == true)	// currency before the amount
						{
							if (af.NegativeBeforeAmount == true) // check to see if negative sign goes before the amount or after currency symbol
							{
								if (af.NegativeBeforeCurrency == true)
									samt = af.NegationSymbol + symbol + space + samt;
								else
									samt = symbol + af.NegationSymbol + space + samt;
							}
							else
								samt = symbol + space + samt + af.NegationSymbol;
						}
						else	// currency after the amount
						{
							if (af.NegativeBeforeAmount == true) // check to see if it goes before amount or behind currency symbol
								samt = af.NegationSymbol + samt + space + symbol;
							else if (af.NegativeBeforeCurrency == true)
								samt = samt + af.NegationSymbol + space + symbol;
							else
								samt = samt + space + symbol + af.NegationSymbol;
						}
					}
				}
				else
				{
					if (af.CurrencySymbolBeforeAmount == true)	// positive numbers
						samt = symbol + space + samt;
					else
						samt = samt + space + symbol;
				}
				gDrawString(index,samt, stubfld, stubfld.fName, stubfld.fSize, stubfld.fStyle);
			}
			catch (Exception e)
			{
				Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceError,">>>ERROR<<< DrawAmount: Error formatting amount (" + ramt + ") (" + e.GetType().ToString() + "): " + e.Message);
				Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceError,e.StackTrace);				
			}
		}

		/// <summary>
		/// Draws the number in the current culture's default fixed-point form; zero is skipped when
		/// HideWhenEmpty is set.
		/// </summary>
		private void DrawNumeric(int index, double famt, DataField datafld, StubField stubfld)
		{
	 		try
			{
				if (stubfld.HideWhenEmpty == true)
				{
					if (famt == 0)
						return;
				}
				gDrawString(index, famt.ToString("F"), stubfld, stubfld.fName, stubfld.fSize, stubfld.fStyle);
			}
			catch (Exception e)
			{
				Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceError,">>>ERROR<<< DrawNumeric: Error formatting amount (" + famt + ") (" + e.GetType().ToString() + "): " + e.Message);
				Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceError,e.StackTrace);				
			}
		}

		/// <summary>
		/// Draws the MICR line one character at a time at a fixed 12.5-unit pitch, so spaces are
		/// skipped but still take their slot. The start is 60 units right of the region's left edge
		/// and 47 above its bottom, moved by the region's MICR adjustments times 100 and by MicrX
		/// and MicrY.
		/// </summary>
		private void gDrawMICR(string gText, StubRegion stubreg)
		{
			try
			{
				int n = gText.Length;
				float x = (int) (stubreg.Left + 60 + stubreg.MICRAdjustH * 100);
				float y = (int) (stubreg.Top + stubreg.Height - 47 - stubreg.MICRAdjustV * 100);
				x += MicrX;
				y += MicrY;
				Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceVerbose, "DrawMICR    : " + MicrFontSize + ", \"" + gText + "\"");
				Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceVerbose, "DrawMICR L T: " + stubreg.Left + ", " + stubreg.Top);
				Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceVerbose, "DrawMICR W H: " + stubreg.Width + ", " + stubreg.Height);
				Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceVerbose, "DrawMICR Adj: " + stubreg.MICRAdjustH + ", " + stubreg.MICRAdjustV);
				Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceVerbose, "DrawMICR X Y: " + x + ", " + y);
				if (bPreview == true)
				{
					// Preview builds a font scaled by fZoom; a weight other than 400 is applied by
					// a round trip through LOGFONT, since Font has no weight setting of its own.
					Font font = new Font(MICRff, MicrFontSize*fZoom,System.Drawing.FontStyle.Regular, GraphicsUnit.Point);
					// Would be faster if I didn't do GetLogFont call every time, but this is not a common occurrence
					if (MicrFontWeight != 400)
					{
						LOGFONT logFont = new LOGFONT();
						font.ToLogFont(logFont);
						logFont.lfWeight = MicrFontWeight;
						font.Dispose();
						font = Font.FromLogFont(logFont);
					}
					for (int i=0; i<n; i++)
					{
						string s = gText.Substring(i, 1);
						if (s != " ")
						{
							gPage.DrawString(s,font,BlackBrush, ((x + (i*12.5f))*fZoom) - hScroll, y*fZoom - vScroll);
						}
					}
					font.Dispose();
				}
				else
				{
					// Print uses the prepared MICRFont with no zoom or scroll.
					for (int i=0; i<n; i++)
					{
						string s = gText.Substring(i, 1);
						if (s != " ")
						{
							gPage.DrawString(s,MICRFont,BlackBrush, x + (i*12.5f), y);
						}
					}
				}
			}
			catch (Exception e)
			{
				Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceError,">>>ERROR<<< DrawMICR: Error formatting text (" + gText + ") (" + e.GetType().ToString() + "): " + e.Message);
				Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceError, e.StackTrace);
			}
		}

		/// <summary>
		/// Overloads without a position draw at row 0; those without a style use Regular.
		/// </summary>
		private void gDrawString(string gText, StubText gField, string gFontName, float gSize)
		{
			gDrawString(0, gText, gField, gFontName, gSize, System.Drawing.FontStyle.Regular);
		}

		private void gDrawString(string gText, StubText gField, string gFontName, float gSize, System.Drawing.FontStyle gStyle)
		{
			gDrawString(0, gText, gField, gFontName, gSize, gStyle);
		}

		private void gDrawString(int pos, string gText, StubText gField, string gFontName, float gSize)
		{
			gDrawString(pos, gText, gField, gFontName, gSize, System.Drawing.FontStyle.Regular);
		}


		/// <summary>
		/// Picks a font scaled by fZoom in preview, then draws. MultiTextReverse text is split into
		/// lines that fit the field width, the first line gets fill characters, and lines are
		/// placed by row; all other text goes straight to the Font overload.
		/// </summary>
		private void gDrawString(int pos, string gText, StubText gField, string gFontName, float gSize, System.Drawing.FontStyle gStyle)
		{
			try
			{
				Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceVerbose, "DrawString: " + gField.Name + ", " + pos + ", " + gField.Left + ", " + gField.Top + ", " + gFontName + ", " + gSize + ", " + gStyle + ", \"" + gText + "\"");

				// Empty text draws nothing, not even a white-on-black background.
				if (gText == "")
					return;
				FontObj gFont;
				if (bPreview == true)
				{
					gFont = GetFont(gFontName,gSize*fZoom,gStyle);
				}
				else
					gFont = GetFont(gFontName,gSize,gStyle);
				float gWidth;
				if (bPreview == true)
				{
					gWidth = gField.Width * fZoom;
				}
				else
					gWidth = gField.Width;

				// final font to be used to draw string
				System.Drawing.Font font = gFont.FontFont;

				if (gField.Type == TypeEnum.MultiTextReverse) // multiple line and string items
				{
					SplitLineAtWord(gText, gWidth, font);
					SplitLineArray[0] = GenerateFillLine(SplitLineArray[0].ToString(), gField, font, gWidth);
					float gHeight = font.GetHeight();
					// nMaxLines is how many font-height rows fit in the field. When all lines fit
					// they are pushed to the bottom, so 4 rows and 2 lines draw them in rows 2 and
					// 3; when they do not fit they run down from pos.
					int nMaxLines = (int) ((gField.Height * fZoom)/ gHeight);
					if (nMaxLines < SplitLineArray.Count)
					{
						for (int i = 0; i < SplitLineArray.Count; i++ )
						{
							Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceVerbose, "SplitLine: >" + (String) SplitLineArray[i] + "<");
							gDrawString(pos + i, (String) SplitLineArray[i], gField, font);
						}
					}
					else
					{
						// the control must be right justified
						for (int i = 0; i < SplitLineArray.Count; i++ )
						{
							Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceVerbose, "SplitLine: >" + (String) SplitLineArray[i] + "<");
							gDrawString(i + nMaxLines - SplitLineArray.Count, (String) SplitLineArray[i], gField, font);
						}
					}
				}
				else
				{
					gDrawString(pos, gText, gField, font);
				}
			}
			catch (Exception e)
			{
				Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceError, ">>>ERROR<<< DrawString: Error getting font (" + gFontName + ") (" + e.GetType().ToString() + "): " + e.Message);
				Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceError, e.StackTrace);
			}
		}

		/// <summary>
		/// Builds a run of fillChar long enough that the text plus the run reaches fldwidth, then
		/// drops one character so the result stays inside; returns empty when the text already
		/// fills the field.
		/// </summary>
		private string CalculateFillCharacter(String sLine, String fillChar, float fldwidth, Font gFont)
		{
			float fontWidth = gPage.MeasureString(sLine, gFont).Width;
			SizeF fillCharSize = gPage.MeasureString(String.Empty, gFont);
			string fillLine = String.Empty;
			while (fontWidth + fillCharSize.Width < fldwidth)
			{
				fillLine = fillLine + fillChar;
				fillCharSize = gPage.MeasureString(fillLine, gFont);
			}
			if (fillLine.Length == 0)
				return fillLine;
			return fillLine.Substring(0, fillLine.Length - 1);
		}

		/// <summary>
		/// Breaks sLine into pieces that each fit fldwidth and stores them in SplitLineArray. Each
		/// piece is cut back one character at a time until it fits, then moved back to just after
		/// the last non-alphanumeric character when one exists, so words stay whole. The remainder
		/// is measured again, and the last remainder is added as it is. If not even one character
		/// fits, it traces an error and returns with the pieces found so far.
		/// </summary>
		private void SplitLineAtWord(String sLine, float fldwidth, Font gFont)
		{
			SplitLineArray.Clear();
			SizeF stringSize = gPage.MeasureString(sLine, gFont);
			while (stringSize.Width > fldwidth)
			{
				String sSplitLine = sLine;
				while (stringSize.Width > fldwidth)
				{
					sSplitLine = sSplitLine.Substring(0, sSplitLine.Length - 1);
					stringSize = gPage.MeasureString(sSplitLine, gFont);
				}
				if (sSplitLine.Length < 1)
				{
					Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceError,">>>ERROR<<< This field is too small to contain any characters");
					return;
				}
				String sCopyLine = sLine.Substring(0, sSplitLine.Length + 1);
				int i;
				for (i = sCopyLine.Length - 1; i >= 0; i--)
				{
					char c = sCopyLine[i];
					if (!IsAlphaNum(c))
					{
						break;
					}
				}
				// When there is no break character, or it is only the first character, or it is
				// the character right after the fitting part, the line is cut exactly at the
				// fitted length.
				if ((i < 1) || (i == sSplitLine.Length))
				{
					SplitLineArray.Add(sSplitLine);
					sLine = sLine.Substring(sSplitLine.Length);
				}
				else
				{
					sLine = sLine.Substring(i + 1);
					SplitLineArray.Add(sSplitLine.Substring(0, i + 1));
				}
				stringSize = gPage.MeasureString(sLine, gFont);
			}
			SplitLineArray.Add(sLine);
		}

		/// <summary>
		/// Digits, ASCII letters and every character above 127 count as part of a word; all other
		/// characters are break points.
		/// </summary>
		private bool IsAlphaNum(char c) // ignore punctuation
		{
			if ((c >= '0') && (c <= '9'))
				return true;
			if ((c >= 'a') && (c <= 'z'))
				return true;
			if ((c >= 'A') && (c <= 'Z'))
				return true;
			if (c > 127)
				return true;
			return false;
		}

		/// <summary>
		/// Draws one line of text in the field at row pos. pos 0 is the field's top, positive
		/// values are lower rows, and -1 is the row just below the field, used for totals. The clip
		/// area is set to the field, extended by one row for -1, and reset at the end.
		/// </summary>
		private void gDrawString(int pos, string gText, StubText gField, System.Drawing.Font gFont)
		{
			try
			{
				int lastSpace;
				float gHeight;
				int adjust;
				if (gText == "")
					return;

				//Start with a 'normal' right-side up, normal direction string
				//When printing the string, figure out the correct top and left coordinates - sometimes they'll need to change
				//Some places may not need to change, but they'll work when called from different directions
				//This is the trick to making my 'upside-downs' work.
				float gTop = 0;
				// Table rows in a region are spaced by the region's MaxFontHeight and centred in
				// it: MaxFontHeight 20, font height 14 and pos 3 give gTop 60 + 3 = 63. Without a
				// region, rows are spaced by the font height.
				if (gField.IsTable == true)
				{
					if (gField.Region != null)
					{
						float adj;
						if (pos >= 0)
						{
							//If, as in the case of scannable checks, the region is shorter than the gCheckH, we need to adjust the gTop accordingly
							if (bPreview == true)
							{
								adj = (gField.Region.MaxFontHeight * fZoom - gFont.GetHeight()) / 2;
								gTop = ((pos * (gField.Region.MaxFontHeight * fZoom)) + adj);
							}
							else
							{
								adj = (gField.Region.MaxFontHeight - gFont.GetHeight()) / 2;
								gTop = (pos * gField.Region.MaxFontHeight + adj);
							}
						}
						else 
						{
							if (bPreview == true)
							{
								adj = (gField.Region.MaxFontHeight * fZoom - gFont.GetHeight()) / 2;
								gTop = ((gField.Height * fZoom) + adj);
							}
							else
							{
								adj = (gField.Region.MaxFontHeight - gFont.GetHeight()) / 2;
								gTop = (gField.Height + adj);
							}
						}
					}
					else
					{
						if (pos > 0)
						{
							gTop = pos * gFont.GetHeight();
						}
					}
				}
				else
				{
					// Non-table rows step by the font height; pos -1 with a region places the text
					// at the field's height, just below it.
					if (pos != 0)
					{
						if (gField.Region != null)
						{
							if (pos >= 0)
								gTop = pos * gFont.GetHeight();
							else if (bPreview == true)
								gTop = gField.Height * fZoom;
							else
								gTop = gField.Height;
						}
						else if (pos > 0)
						{
							gTop = pos * gFont.GetHeight();
						}
					}
				}

				//Start with a 'normal' right-side up, normal direction string

				//It will work when I call it from different directions
				//This is the trick to making my 'upside-downs' work.;
				RectangleF gArea;
				float gWidth;
				if (bPreview == true)
				{
					gArea = new RectangleF(gField.Left*fZoom - hScroll, gField.Top*fZoom - vScroll, gField.Width*fZoom, gField.Height*fZoom);
					gWidth = gField.Width*fZoom;
					gHeight = gField.Height*fZoom;  //NOT height of gFont.GetHeight
				}
				else
				{
					gArea = new RectangleF(gField.Left - AdjustX, gField.Top - AdjustY, gField.Width, gField.Height);
					gWidth = gField.Width;  //NOT width of gFont.GetWidth  - leaving it out causes flipped decimal values
					gHeight = gField.Height;  //NOT height of gFont.GetHeight
				}

				if (pos == -1)
				{
					if (gField.IsTable == true)
					{
						if (bPreview == true)
							gArea.Height = gArea.Height + (gField.Region.MaxFontHeight * fZoom);
						else
							gArea.Height = gArea.Height + gField.Region.MaxFontHeight;
					}
					else
						gArea.Height = gArea.Height + gFont.GetHeight();
				}
				gPage.SetClip(gArea);

				Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceVerbose, "DrawString clip: " + gArea.Left + ", " + gArea.Top + ", " + gArea.Width + ", " + gArea.Height);


				Brush gBrush;
				// White-on-black fields paint a black band first: one font height tall per line
				// for MultiTextReverse, or the whole field only for rows 0 and below, so the
				// background is not painted again for every row.
				if (gField.WhiteOnBlack == true)
				{
					gBrush = WhiteBrush;
					if (gField.Type == TypeEnum.MultiTextReverse)
					{
						float gH = gFont.GetHeight();
						if (bPreview == true)
						{
							gPage.FillRectangle(BlackBrush, gField.Left*fZoom - hScroll, gField.Top*fZoom - vScroll + gTop, gField.Width*fZoom,gH);
						}
						else
							gPage.FillRectangle(BlackBrush, gField.Left - AdjustX,gField.Top - AdjustY + gTop,gField.Width,gH);
					}
					else if (pos < 1)
					{
						if (bPreview == true)
						{
							gPage.FillRectangle(BlackBrush, gField.Left*fZoom - hScroll, gField.Top*fZoom - vScroll + gTop, gField.Width*fZoom,gField.Height*fZoom);
						}
						else
							gPage.FillRectangle(BlackBrush, gField.Left - AdjustX ,gField.Top - AdjustY + gTop,gField.Width,gField.Height);
					}
				}
				else
				{
					gBrush = BlackBrush;
				}

				SizeF textSize = gPage.MeasureString(gText, gFont);
				bool done = false;
				if (gField.Type == TypeEnum.MultiTextReverse)
				{
					// With WordWrap, text too wide for the field is cut back to fit and split at
					// its last space, or at the fitted length when there is none. The tail is
					// drawn first, one row lower, by a recursive call. Fill characters are added
					// to that first tail only.
					if (gField.WordWrap == true)
					{
						if (textSize.Width > gWidth)
						{
							string tempText = gText;
							Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceWarning, "String too wide: " + gText);
							while (textSize.Width > gWidth)
							{
								tempText = tempText.Substring(0, tempText.Length - 1);
								textSize = gPage.MeasureString(tempText, gFont);
							}
							lastSpace = tempText.LastIndexOf(' ');
							if (lastSpace < 0)
							{
								String gDraw = gText.Substring(tempText.Length);
								if (gField.FillChar != string.Empty && done == false)
								{
									gDraw = GenerateFillLine(gDraw, gField, gFont, gWidth);
									done = true;
								}
								
								gDrawString(pos + 1, gDraw, gField, gFont);
								
								gText = tempText;
							}
							else
							{
								String gDraw = gText.Substring(lastSpace + 1);
								if (gField.FillChar != string.Empty && done == false)
								{
									gDraw = GenerateFillLine(gDraw, gField, gFont, gWidth);
									done = true;
								}
								gDrawString(pos + 1, gDraw, gField, gFont);
								gText = tempText.Substring(0, lastSpace);
							}
							textSize = gPage.MeasureString(gText, gFont);
						}
					}
					// WrapLines counts every MultiTextReverse line drawn, recursive tail lines
					// included.
					WrapLines ++;
				}
				else //not MultiTextReverse
				{
					if (gField.FillChar != string.Empty)
					{
						gText = GenerateFillLine(gText, gField, gFont, gWidth);
					}
				}

				// Alignment shifts the text within its run: across the width for horizontal text,
				// along the height for vertical text. Right uses the full leftover space, Center
				// uses half, and any other value uses none.
				adjust = 0;
				if (gField.Vertical == true)
				{
					if (gField.Align == "Right")
					{
						adjust = (int) (gHeight - textSize.Width);
					}
					else if (gField.Align == "Center")
					{
						adjust = (int) ((gHeight - textSize.Width) / 2);
					}
					// Each orientation multiplies a rotation or mirror matrix onto the page
					// transform and passes coordinates rewritten in the turned frame, negated and
					// offset by the field size where an axis is flipped, so the text still lands
					// inside the field. The transform is set back to PageTransform right after
					// each draw.
					if (gField.UpsideDown == true)
					{
						if (gField.Backwards == true)
						{
							gPage.MultiplyTransform(new Matrix(0, 1, 1, 0, 0, 0));
							if (bPreview == true)
							{
								gPage.DrawString(gText, gFont, gBrush, (gField.Top*fZoom - vScroll), (gField.Left*fZoom) - hScroll + adjust + gTop);
							}
							else
								gPage.DrawString(gText, gFont, gBrush, (gField.Top - AdjustY), (gField.Left - AdjustX) + adjust + gTop);
							gPage.Transform = PageTransform;
						}
						else
						{
							gPage.MultiplyTransform(new Matrix(0, -1, 1, 0, 0,0));
							if (bPreview == true)
							{
								gPage.DrawString(gText, gFont, gBrush, -gHeight - (gField.Top*fZoom - vScroll), (gField.Left*fZoom) - hScroll + adjust + gTop);
							}
							else
								gPage.DrawString(gText, gFont, gBrush, -gHeight - (gField.Top - AdjustY), (gField.Left - AdjustX) + adjust + gTop);
							gPage.Transform = PageTransform;
						}
					}
					else if (gField.Backwards == true)
					{
						gPage.MultiplyTransform(new Matrix(0, -1, -1, 0, 0,0));
						if (bPreview == true)
						{
							gPage.DrawString(gText, gFont, gBrush, -gHeight - (gField.Top*fZoom - vScroll), -gWidth - (gField.Left*fZoom - hScroll + adjust - gTop));
						}
						else
							gPage.DrawString(gText, gFont, gBrush, -gHeight - (gField.Top - AdjustY), -gWidth - (gField.Left - AdjustX + adjust - gTop));
						gPage.Transform = PageTransform;
					}
					else
					{
						gPage.MultiplyTransform(new Matrix(0, 1, -1, 0, 0, 0));
						if (bPreview == true)
						{
							gPage.DrawString(gText, gFont, gBrush, gField.Top*fZoom - vScroll, -gWidth - (gField.Left*fZoom - hScroll + adjust - gTop));
						}
						else
							gPage.DrawString(gText, gFont, gBrush, gField.Top - AdjustY, -gWidth - (gField.Left - AdjustX + adjust - gTop));
						gPage.Transform = PageTransform;
					}
				}
				else
				{
					if (gField.Align == "Right")
					{
						adjust = (int) (gWidth - textSize.Width);
					}
					else if (gField.Align == "Center")
					{
						adjust = (int) ((gWidth - textSize.Width) / 2);
					}
					if (gField.UpsideDown == true)
					{
						if (gField.Backwards == true)
						{
							gPage.MultiplyTransform(new Matrix(1, 0, 0, -1, 0, 0));
							if (bPreview == true)
							{
								gPage.DrawString(gText, gFont, gBrush, (gField.Left*fZoom - hScroll + adjust), -gHeight - (gField.Top*fZoom - vScroll -gTop));
							}
							else
								gPage.DrawString(gText, gFont, gBrush, (gField.Left - AdjustX) + adjust , -gHeight - (gField.Top - AdjustY - gTop));
							gPage.Transform = PageTransform;
						}
						else
						{
							gPage.MultiplyTransform(new Matrix(-1, 0, 0, -1, 0, 0));
							if (bPreview == true)
							{
								gPage.DrawString(gText, gFont, gBrush, -gWidth - (gField.Left*fZoom - hScroll - adjust), -gHeight - (gField.Top*fZoom - vScroll - gTop));
							}
							else
								gPage.DrawString(gText, gFont, gBrush, -gWidth - (gField.Left - AdjustX - adjust), -gHeight - (gField.Top - AdjustY - gTop));
							gPage.Transform = PageTransform;
						}
					}
					else if (gField.Backwards == true)
					{
						gPage.MultiplyTransform(new Matrix(-1, 0, 0, 1, 0, 0));
						if (bPreview == true)
						{
							gPage.DrawString(gText, gFont, gBrush, -gWidth - (gField.Left*fZoom - hScroll - adjust), gField.Top*fZoom - vScroll + gTop);
						}
						else
							gPage.DrawString(gText, gFont, gBrush, -gWidth - (gField.Left - AdjustX - adjust), gField.Top - AdjustY + gTop);
						gPage.Transform = PageTransform;
					}
					else
					{
						if (bPreview == true)
						{
							gPage.DrawString(gText, gFont, gBrush, gField.Left*fZoom - hScroll + adjust, gField.Top*fZoom - vScroll + gTop);
						}
						else
							gPage.DrawString(gText, gFont, gBrush, (gField.Left - AdjustX) + adjust, gField.Top - AdjustY + gTop);
					}
				}
				gPage.ResetClip();
			}
			catch (Exception e)
			{
				Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceError, ">>>ERROR<<< DrawString (" + e.GetType().ToString() + "): Error formatting text (" + gText + "): " + e.Message);
				Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceError, e.StackTrace);
			}
		}

		/// <summary>
		/// Adds fill characters before the text when PadAlign is "Left" and after it otherwise;
		/// without a FillChar the text comes back unchanged.
		/// </summary>
		private string GenerateFillLine(string text, StubText gField, Font gFont, float fldwidth)
		{
			string gDraw = text;

			if (gField.FillChar != string.Empty)
			{
				string fillLine = CalculateFillCharacter(text, gField.FillChar, fldwidth, gFont);
				if (gField.PadAlign == "Left")
					gDraw = fillLine + text;
				else
					gDraw = text + fillLine;
			}
			return gDraw;
		}

		private void gDrawLine(int gSize, int gX1, int gY1, int gX2, int gY2)
		{
			gDrawLine(gSize, gX1, gY1, gX2, gY2, System.Drawing.Color.Black, DashStyle.Solid);
		}

		private void gDrawLine(int gSize, int gX1, int gY1, int gX2, int gY2, DashStyle gDashStyle)
		{
			gDrawLine(gSize, gX1, gY1, gX2, gY2, System.Drawing.Color.Black, gDashStyle);
		}

		private void gDrawLine(int gSize, int gX1, int gY1, int gX2, int gY2, Color gColor)
		{
			gDrawLine(gSize, gX1, gY1, gX2, gY2, gColor, DashStyle.Solid);
		}

		/// <summary>
		/// Draws a horizontal line across the stub line's width at its top, in its dash style.
		/// </summary>
		private void gDrawLine(int gSize, StubLine line)
		{
			gDrawLine(gSize, line.Left, line.Top, line.Left + line.Width, line.Top, System.Drawing.Color.Black, line.LineStyle);
		}

		/// <summary>
		/// Both ends pass through PageRect, so gX2 and gY2 map to the rectangle's right and bottom
		/// even when the width or height is zero or negative.
		/// </summary>
		private void gDrawLine(int gSize, int gX1, int gY1, int gX2, int gY2, Color gColor, DashStyle gDashStyle)
		{
			RectangleF r = PageRect(gX1, gY1, gX2 - gX1, gY2 - gY1);
			using (Pen pen = new Pen(gColor, gSize))
			{
				pen.DashStyle = gDashStyle;
				gPage.DrawLine(pen, r.Left, r.Top, r.Right, r.Bottom);
			}
		}

		private void gDrawBox(int gSize, StubBox box)
		{
			RectangleF r = PageRect(box.Left, box.Top, box.Width, box.Height);
			using (Pen pen = new Pen(System.Drawing.Color.Black, gSize))
			{
				pen.DashStyle = box.LineStyle;
				gPage.DrawRectangle(pen, r.Left, r.Top, r.Width, r.Height);
			}
		}

		private void gFillRectangle(Color gColor, int gX, int gY, int gWidth, int gHeight)
		{
			using (Brush brush = new SolidBrush(gColor))
			{
				gPage.FillRectangle(brush, PageRect(gX, gY, gWidth, gHeight));
			}
		}

		/// <summary>
		/// Loads the image on each call and disposes it after drawing; failures are traced. With
		/// gKeepAspectRatio the image is scaled to fit inside the box from its top-left corner, so
		/// a 200 by 100 image in a 100 by 100 box draws 100 by 50.
		/// </summary>
		private void gDrawImage(string gFilePath, int gLeft, int gTop, int gWidth, int gHeight, bool gKeepAspectRatio)
		{
			try
			{
				using (Image image = Image.FromFile(gFilePath))
				{
					float w = gWidth;
					float h = gHeight;
					if (gKeepAspectRatio)
					{
						float scale = Math.Min(w / image.Width, h / image.Height);
						w = image.Width * scale;
						h = image.Height * scale;
					}
					gPage.DrawImage(image, PageRect(gLeft, gTop, w, h));
				}
			}
			catch (Exception e)
			{
				Trace.WriteLineIf(ElravioMain.TraceLevelSwitch.TraceError, ">>>ERROR<<< DrawImage (" + e.GetType().ToString() + "): " + gFilePath + ": " + e.Message);
			}
		}

		// page area in preview (zoomed, scrolled) or print (adjusted) coordinates
		private RectangleF PageRect(float gX, float gY, float gWidth, float gHeight)
		{
			// Example: fZoom 1.5 and hScroll 30 map x 100 to 120 in preview; in print, x 100 with
			// AdjustX 5 maps to 95.
			if (bPreview == true)
				return new RectangleF(gX*fZoom - hScroll, gY*fZoom - vScroll, gWidth*fZoom, gHeight*fZoom);
			return new RectangleF(gX - AdjustX, gY - AdjustY, gWidth, gHeight);
		}

		#endregion
	}
}
