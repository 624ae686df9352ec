/*
 * Renders one check page or overflow page onto the shared drawing surface gPage, either scaled and
 * scrolled for the preview window or offset by AdjustX/AdjustY for printing. DrawPage picks the
 * stub layout from ActiveJob and works out whether this is the first, middle or last page. It then
 * draws the layers in a fixed order: background, void text, pictures, data fields, MICR line,
 * page-filtered labels, lines, signature lines and boxes, with the void text and hatch grid laid
 * over them last. DrawVoid and DrawGrid paint only check-type regions of ActiveJob.CurrentStub, so
 * CurrentStub must be set before they run. DrawDate turns one date value into text using the stub
 * field's date format. State shared between calls includes ActiveJob, the MICRLine/MICRAmount
 * strings and the cached void font size in CurrentVoidString/CurrentVoidFontSize.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Diagnostics;

namespace IxriZa
{
    public partial class ElravioMain : UserControl
    {
        /// <summary>
        /// System.Diagnostics reads this switch's level from the application configuration by its
        /// name. Every Trace.WriteLineIf in this file tests one of its levels, so a single setting
        /// controls all of this output.
        /// </summary>
        internal static TraceSwitch TraceLevelSwitch = new TraceSwitch("TraceLevelSwitch", "Entire Application");

        /// <summary>
        /// Preview scale factor shared by all instances. In preview mode, DrawVoid and DrawGrid
        /// multiply region coordinates and the void font size by it before subtracting
        /// hScroll/vScroll.
        /// </summary>
        internal static float fZoom = 1;

        //**************************************************************************
        private void DrawPage(bool IsOverflow)
        {
            // Loop counters reused by several loops below; each loop resets its own counter.
            int i, j, k, m, n, r;
            string stubProduct;
            string requestedProduct;

            // Check and Overflow pages have different size pages (field positions can be different)
            // Simply use the stub you need based on IsOverflow
            try
            {
                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "DrawPage =================================");

                // Cleared for every page so MICR values from the previous page cannot carry over.
                // If the data has no "MICR Amount" field, MICRAmount stays empty, and that selects
                // the plain MICR branch further down.
                MICRAmount = "";
                MICRLine = "";

                // Start of the page timing; the elapsed time is logged at the end unless
                // AutomatedTesting is set.
                PageFromTime = System.DateTime.Now;

                // Everything after this reads ActiveJob.CurrentStub, including DrawVoid and
                // DrawGrid. Overflow pages fall back to the check stub when the job defines no
                // overflow stub.
                if (IsOverflow)
                {
                    if (ActiveJob.OverflowStub != null)
                    {
                        ActiveJob.CurrentStub = ActiveJob.OverflowStub;
                    }
                    else
                    {
                        ActiveJob.CurrentStub = ActiveJob.CheckStub;
                    }
                    Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Overflow" + (ActiveJob.IsCopy ? " Copy" : "") + ", CheckID: " + ActiveJob.CheckId + ", StartingIndex: " + ActiveJob.StartingIndex);
                }
                else
                {
                    ActiveJob.CurrentStub = ActiveJob.CheckStub;
                    Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Check" + (ActiveJob.IsCopy ? " Copy" : "") + ", CheckID: " + ActiveJob.CheckId + ", StartingIndex: " + ActiveJob.StartingIndex);
                }

                // Products are compared ignoring case and spaces, so "Laser Check" and
                // "LASERCHECK" count as the same product.
                stubProduct = ActiveJob.CurrentStub.Product.ToUpper();
                stubProduct = stubProduct.Replace(" ", "");

                requestedProduct = ActiveJob.Product.ToUpper();
                requestedProduct = requestedProduct.Replace(" ", "");

                // WrongProductMsgSent limits the warning to one modal MessageBox while the flag
                // stays true, instead of one per page. MessageBox.Show blocks drawing until the
                // user closes it.
                if (stubProduct != requestedProduct && !ActiveJob.WrongProductMsgSent)
                {
                    ActiveJob.WrongProductMsgSent = true;
                    string s = "Warning: The product in stub file " + ActiveJob.CurrentStub.Name + " (" + ActiveJob.CurrentStub.Product +
                        ") does not match the product requested for this page (" + ActiveJob.Product + ")";
                    Trace.WriteLineIf(TraceLevelSwitch.TraceWarning, s);
                    MessageBox.Show(s);
                }

                // A further page is needed when more lines remain than this stub holds from
                // StartingIndex on. Example: MaxLines 25, OverflowSize 10, StartingIndex 0 gives
                // 25 > 10, so this is a first page but not a last page. With StartingIndex 20, 25
                // > 30 is false, so it is the last page and, not being first, not a middle page. A
                // page with StartingIndex 0 that needs no overflow is both first and last.
                ActiveJob.NeedsOverflow = (ActiveJob.MaxLines > (ActiveJob.StartingIndex + ActiveJob.CurrentStub.OverflowSize));
                IsFirstPage = (ActiveJob.StartingIndex == 0);
                IsLastPage = (!ActiveJob.NeedsOverflow);
                IsMiddlePage = (!IsFirstPage && !IsLastPage);

                // The black rectangle starts at -2 and is 8 units larger, and the white page is
                // drawn over it at the origin. What remains is a black frame: 2 units on the left
                // and top, 6 on the right and bottom, in stub coordinates.
                if (bPreview)
                {
                    Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Preview, H: " + hScroll.ToString() + ", V: " + vScroll.ToString() + ", Z: " + ElravioMain.fZoom);
                    gFillRectangle(Color.Black, -2, -2, ActiveJob.CurrentStub.Width + 8, ActiveJob.CurrentStub.Height + 8);
                    gFillRectangle(Color.White, 0, 0, ActiveJob.CurrentStub.Width, ActiveJob.CurrentStub.Height);
                }

                // A fully opaque void (alpha 255) is drawn here, before any content, so the
                // content stays readable on top of it. A translucent void is drawn near the end
                // instead. The two alpha tests exclude each other, so each copy or overflow page
                // gets the void exactly once.
                if (ActiveJob.IsCopy || IsOverflow)
                {
                    if (VoidFontColor.A == 255)
                    {
                        Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Copy/Overflow");
                        DrawVoid();
                    }
                }

                // Draw formed pictures
                for (i = 0; i < ActiveJob.CurrentStub.Pictures.Count; i++)
                {
                    StubPicture stubPic = (StubPicture)ActiveJob.CurrentStub.Pictures[i];
                    gDrawImage(stubPic.FilePath, stubPic.Left, stubPic.Top, stubPic.Width, stubPic.Height, stubPic.AspectRatio);
                }

                // Selected lives on the stub objects and so carries over between pages. Clearing
                // it here ensures only this page's data can turn a signature line on.
                for (i = 0; i < ActiveJob.CurrentStub.SigLines.Count; i++)
                {
                    StubLine stubSigLine = (StubLine)ActiveJob.CurrentStub.SigLines[i];
                    stubSigLine.Selected = false;
                }

                // Only the original check uses "Logical Fields". A signature line is selected when
                // a field of the same name has "1" as its last value. A dynamic picture is drawn
                // from the file path in the last value of a same-named field when that value is
                // not empty.
                if (!ActiveJob.IsCopy && !IsOverflow)
                {
                    for (i = 0; i < ActiveJob.Check.Categories.Count; i++)
                    {
                        DataCategory dataCat = (DataCategory)ActiveJob.Check.Categories[i];
                        if (dataCat.Name == "Logical Fields")
                        {
                            for (j = 0; j < dataCat.Fields.Count; j++)
                            {
                                DataField dataFld = (DataField)dataCat.Fields[j];
                                for (k = 0; k < ActiveJob.CurrentStub.SigLines.Count; k++)
                                {
                                    StubLine stubSigLine = (StubLine)ActiveJob.CurrentStub.SigLines[k];
                                    if (dataFld.Name == stubSigLine.Name && (string)dataFld.Values[dataFld.Values.Count - 1] == "1")
                                    {
                                        stubSigLine.Selected = true;
                                    }
                                }
                                for (k = 0; k < ActiveJob.CurrentStub.DynPics.Count; k++)
                                {
                                    StubPicture stubDynPic = (StubPicture)ActiveJob.CurrentStub.DynPics[k];
                                    if (dataFld.Name == stubDynPic.Name && (string)dataFld.Values[dataFld.Values.Count - 1] != "")
                                    {
                                        gDrawImage((string)dataFld.Values[dataFld.Values.Count - 1], stubDynPic.Left, stubDynPic.Top, stubDynPic.Width, stubDynPic.Height, stubDynPic.AspectRatio);
                                    }

                                }
                            }
                        }
                    }
                }
                else
                {

                    // Copies and overflow pages draw only the "EFT Logo" dynamic picture from
                    // "Logical Fields". Signature lines stay unselected there, so none are drawn.
                    for (i = 0; i < ActiveJob.Check.Categories.Count; i++)
                    {
                        DataCategory dataCat = (DataCategory)ActiveJob.Check.Categories[i];
                        if (dataCat.Name == "Logical Fields")
                        {
                            for (j = 0; j < dataCat.Fields.Count; j++)
                            {
                                DataField dataFld = (DataField)dataCat.Fields[j];
                                if (dataFld.Name == "EFT Logo")
                                {
                                    for (k = 0; k < ActiveJob.CurrentStub.DynPics.Count; k++)
                                    {
                                        StubPicture stubDynPic = (StubPicture)ActiveJob.CurrentStub.DynPics[k];
                                        if (dataFld.Name == stubDynPic.Name && (string)dataFld.Values[dataFld.Values.Count - 1] != "")
                                        {
                                            gDrawImage((string)dataFld.Values[dataFld.Values.Count - 1], stubDynPic.Left, stubDynPic.Top, stubDynPic.Width, stubDynPic.Height, stubDynPic.AspectRatio);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Every data field in every category is handled here. "MICR" and "MICR Amount" are
                // only captured for the MICR line and are never drawn as fields. Every other field
                // goes to DrawField once for each stub field whose category name and field name
                // both match, across all regions, so a field matched in two regions is drawn
                // twice.
                for (i = 0; i < ActiveJob.Check.Categories.Count; i++)
                {
                    DataCategory dataCat = (DataCategory)ActiveJob.Check.Categories[i];
                    for (j = 0; j < dataCat.Fields.Count; j++)
                    {
                        DataField dataFld = (DataField)dataCat.Fields[j];
                        if (dataFld.Name == "MICR")
                        {
                            // Only the last value is used; extra values only produce a trace
                            // warning.
                            if (dataFld.Values.Count > 1)
                            {
                                Trace.WriteLineIf(TraceLevelSwitch.TraceWarning, "DrawPage (" + dataFld.Name + "): Multiple values (" + dataFld.Values.Count + ") specified for a single value field");
                            }
                            MICRLine = (string)dataFld.Values[dataFld.Values.Count - 1];
                        }
                        else if (dataFld.Name == "MICR Amount")
                        {
                            if (dataFld.Values.Count > 1)
                            {
                                Trace.WriteLineIf(TraceLevelSwitch.TraceWarning, "DrawPage (" + dataFld.Name + "): Multiple values (" + dataFld.Values.Count + ") specified for a single value field");
                            }
                            MICRAmount = (string)dataFld.Values[dataFld.Values.Count - 1];
                            // The amount is left-padded with spaces to 13 characters, so "1234"
                            // becomes nine spaces followed by "1234". Longer values are left as
                            // they are.
                            while (MICRAmount.Length < 13)
                            {
                                MICRAmount = " " + MICRAmount;
                            }
                        }
                        else
                        {
                            for (k = 0; k < ActiveJob.CurrentStub.Regions.Count; k++)
                            {
                                StubRegion stubReg = (StubRegion)ActiveJob.CurrentStub.Regions[k];
                                for (m = 0; m < stubReg.Categories.Count; m++)
                                {
                                    StubCategory stubCat = (StubCategory)stubReg.Categories[m];
                                    if (dataCat.Name == stubCat.Name)
                                    {
                                        for (n = 0; n < stubCat.Fields.Count; n++)
                                        {
                                            StubField stubFld = (StubField)stubCat.Fields[n];
                                            if (dataFld.Name == stubFld.Name)
                                            {
                                                DrawField(dataFld, stubFld, stubCat.Name, stubReg.Name);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // The MICR line is printed only on the original check, once in each region flagged
                // bMICRLine.
                if (!ActiveJob.IsCopy && !IsOverflow)
                {
                    for (k = 0; k < ActiveJob.CurrentStub.Regions.Count; k++)
                    {
                        StubRegion stubReg = (StubRegion)ActiveJob.CurrentStub.Regions[k];
                        if (stubReg.bMICRLine)
                        {
                            if (MICRAmount == "")
                            {
                                gDrawMICR(MICRLine, stubReg);
                            }
                            else
                            {
                                // The line is right-padded to 45 characters so the amount always
                                // starts at character 45. Example: a 30-character line gets 15
                                // spaces and then the 13-character amount, 58 characters in all.
                                // MICRLine itself is changed, so any later MICR region receives
                                // the already padded text.
                                while (MICRLine.Length < 45)
                                {
                                    MICRLine += " ";
                                }
                                gDrawMICR(MICRLine + MICRAmount, stubReg);
                            }
                        }
                    }
                }

                // A label with an empty OverflowFlag appears on every page. A label with a flag
                // value that no case below matches is never drawn, because bDraw stays false.
                for (i = 0; i < ActiveJob.CurrentStub.Labels.Count; i++)
                {
                    StubLabel stubLabel = (StubLabel)ActiveJob.CurrentStub.Labels[i];
                    if (stubLabel.OverflowFlag == "")
                    {
                        gDrawString(stubLabel.Text, stubLabel, stubLabel.fName, stubLabel.fSize, stubLabel.fStyle);
                    }
                    else
                    {
                        bool bDraw = false;
                        switch (stubLabel.OverflowFlag)
                        {
                            case "First and Middle Pages":
                                if (!IsLastPage)
                                    bDraw = true;
                                break;
                            case "First Page":
                                if (IsFirstPage)
                                    bDraw = true;
                                break;
                            case "Middle Page":
                                if (IsMiddlePage)
                                    bDraw = true;
                                break;
                            case "Last Page":
                                if (IsLastPage)
                                    bDraw = true;
                                break;
                            case "Middle and Last Pages":
                                if (!IsFirstPage)
                                    bDraw = true;
                                break;
                            case "First and Last Pages":
                                // True only for the first or last page of a job that spans several
                                // pages. A single page (first and last at once) and middle pages
                                // are excluded.
                                if (!((IsFirstPage && IsLastPage) || IsMiddlePage))
                                    bDraw = true;
                                break;
                            case "Only One Page":
                                if (IsFirstPage && IsLastPage)
                                    bDraw = true;
                                break;
                            case "Every Page":
                                bDraw = true;
                                break;
                        }

                        if (bDraw)
                            gDrawString(stubLabel.Text, stubLabel, stubLabel.fName, stubLabel.fSize, stubLabel.fStyle);
                    }
                }

                // Lines are drawn after the labels, then the signature lines selected above, then
                // the boxes, so later items paint over earlier ones.
                for (r = 0; r < ActiveJob.CurrentStub.Lines.Count; r++)
                {
                    StubLine stubLine = (StubLine)ActiveJob.CurrentStub.Lines[r];
                    gDrawLine(1, stubLine);
                }
                // Draw signature lines
                for (r = 0; r < ActiveJob.CurrentStub.SigLines.Count; r++)
                {
                    StubLine stubSigLine = (StubLine)ActiveJob.CurrentStub.SigLines[r];
                    if (stubSigLine.Selected)
                    {
                        gDrawLine(1, stubSigLine);
                    }
                }
                for (r = 0; r < ActiveJob.CurrentStub.Boxes.Count; r++)
                {
                    StubBox stubBox = (StubBox)ActiveJob.CurrentStub.Boxes[r];
                    gDrawBox(1, stubBox);
                }

                PageToTime = System.DateTime.Now;
                TimeSpan timeTaken = PageToTime - PageFromTime;

                // In preview, the printer and bin shown follow ActiveJob.IsOverflow, not the
                // IsOverflow parameter.
                if (bPreview)
                {
                    if (ActiveJob.IsOverflow)
                    {
                        PreviewWindow.lblPrinter.Text = ActiveJob.OverflowPrinter + ", " + ActiveJob.OverflowBin;
                    }
                    else
                    {
                        PreviewWindow.lblPrinter.Text = ActiveJob.CheckPrinter + ", " + ActiveJob.CheckBin;
                    }
                }

                if (ActiveJob.IsCopy || IsOverflow)
                {

                    // A translucent void goes on top of the finished content so the content shows
                    // through it.
                    if (VoidFontColor.A != 255)
                    {
                        Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Copy/Overflow");
                        DrawVoid();
                    }
                }

                // The hatch grid is painted last over the check regions of overflow pages. A
                // HatchBrush fills the gaps between its lines with its background colour (white
                // here), so it covers whatever was drawn earlier in those regions.
                if (IsOverflow)
                {
                    Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "Overflow");
                    DrawGrid();
                }

                // With AutomatedTesting set, the elapsed time is left out so the trace text does
                // not change between runs.
                if (AutomatedTesting)
                {
                    Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "======================================================================================");
                }
                else
                {
                    Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "====================================================================================== " + timeTaken.ToString());
                }
            }
            catch (Exception e)
            {
                // Any exception ends the page at that point: it is logged with its stack trace and
                // not rethrown, so the page stays partly drawn and the caller is not told.
                Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< DrawPage: " + e.Message);
                Trace.WriteLineIf(TraceLevelSwitch.TraceError, e.StackTrace);
            }
        }

        //**************************************************************************
        private StubField FindStubField(StubFile stub, DataCategory datacat, DataField datafld)
        {
            // Searches regions, then categories, then fields, and returns the first stub field
            // whose category name and field name match the data; it returns null when none
            // matches. Unlike the loop in DrawPage, it stops at the first match.
            for (int i = 0; i < stub.Regions.Count; i++)
            {
                StubRegion ThisRegion = (StubRegion)stub.Regions[i];
                for (int c = 0; c < ThisRegion.Categories.Count; c++)
                {
                    StubCategory ThisCategory = (StubCategory)ThisRegion.Categories[c];
                    if (datacat.Name == ThisCategory.Name)
                    {
                        for (int f = 0; f < ThisCategory.Fields.Count; f++)
                        {
                            StubField ThisField = (StubField)ThisCategory.Fields[f];
                            if (datafld.Name == ThisField.Name)
                            {
                                return ThisField;
                            }
                        }
                    }
                }
            }
            return null;
        }
        //**************************************************************************
        private void DrawVoid()
        {
            Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "DrawVoid: " + ActiveJob.VoidString);
            // An empty void string draws nothing. Only regions of type CheckRegion receive the
            // void text.
            if (ActiveJob.VoidString != "")
            {
                for (int i = 0; i < ActiveJob.CurrentStub.Regions.Count; i++)
                {
                    StubRegion ThisRegion = (StubRegion)ActiveJob.CurrentStub.Regions[i];
                    if (ThisRegion.Type == TypeEnum.CheckRegion)
                    {
                        int t;
                        // The font size is worked out again only when the void string differs from
                        // the last one sized. With several check regions, the size is therefore
                        // fitted to the first one, and later regions reuse it because the string
                        // now matches.
                        if (CurrentVoidString != ActiveJob.VoidString)
                        {
                            CurrentVoidFontSize = VoidFontSize;
                            // A VoidFontSize of 0 turns on automatic sizing; any other value is
                            // used as it is. t starts at Width + 1 so the loop is entered. Sizes
                            // are tried from 200 downward in steps of 5 until the measured Arial
                            // Bold width fits the region. 30 is the smallest size tried: after 30
                            // is measured and still too wide, the next check breaks out.
                            if (VoidFontSize == 0f)
                            {
                                CurrentVoidFontSize = 205;
                                t = ThisRegion.Width + 1;
                                while (t > ThisRegion.Width)
                                {
                                    if (CurrentVoidFontSize <= 30f)
                                    {
                                        break;
                                    }
                                    CurrentVoidFontSize -= 5;
                                    FontObj ff = GetFont("Arial", CurrentVoidFontSize, FontStyle.Bold);
                                    // The measurement uses the unscaled size, so the fit is in
                                    // stub units; the preview scales the font by fZoom afterwards.
                                    SizeF strSize = gPage.MeasureString(ActiveJob.VoidString, ff.FontFont);
                                    t = (int)strSize.Width;
                                }
                                Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "VoidFontSize: " + CurrentVoidFontSize);
                            }
                            CurrentVoidString = ActiveJob.VoidString;
                        }
                        // A new brush is created for each check region and disposed after drawing.
                        Brush voidColorBrush = new SolidBrush(VoidFontColor);
                        FontObj voidFontObj;
                        if (bPreview)
                        {
                            voidFontObj = GetFont("Arial", CurrentVoidFontSize * fZoom, FontStyle.Bold);
                        }
                        else
                        {
                            voidFontObj = GetFont("Arial", CurrentVoidFontSize, FontStyle.Bold);
                        }
                        // Preview coordinates are scaled by fZoom and shifted by the scroll
                        // offsets. Print coordinates are shifted by AdjustX/AdjustY instead. The
                        // clip stops a long void string from spilling past the region edge.
                        RectangleF r;
                        if (bPreview)
                        {
                            r = new RectangleF(ThisRegion.Left * fZoom - hScroll, ThisRegion.Top * fZoom - vScroll, ThisRegion.Width * fZoom, ThisRegion.Height * fZoom);
                        }
                        else
                        {
                            r = new RectangleF(ThisRegion.Left - AdjustX, ThisRegion.Top - AdjustY, ThisRegion.Width, ThisRegion.Height);
                        }
                        gPage.SetClip(r);
                        if (bPreview)
                        {
                            // The text is anchored at the region's top-left corner.
                            gPage.DrawString(ActiveJob.VoidString, voidFontObj.FontFont, voidColorBrush, ThisRegion.Left * fZoom - hScroll, ThisRegion.Top * fZoom - vScroll);
                        }
                        else
                        {
                            gPage.DrawString(ActiveJob.VoidString, voidFontObj.FontFont, voidColorBrush, ThisRegion.Left - AdjustX, ThisRegion.Top - AdjustY);
                        }
                        // The clip is reset so later drawing on gPage is not confined to this
                        // region.
                        gPage.ResetClip();
                        voidColorBrush.Dispose();
                    }
                }
            }

        }
        //**************************************************************************
        private void DrawGrid()
        {
            // HashColor was not provided, so hatch marks are not to be drawn
            if (HashColor == 256)
            {
                return;
            }
            // HashColor is used as one grey level for red, green and blue. Example: 200 gives
            // RGB(200,200,200), a light grey cross-hatch on white.
            Color HatchColor = Color.FromArgb(255, HashColor, HashColor, HashColor);
            HatchBrush b = new HatchBrush(HatchStyle.Cross, HatchColor, Color.White);

            Trace.WriteLineIf(TraceLevelSwitch.TraceInfo, "DrawGrid: " + ActiveJob.VoidString);
            for (int i = 0; i < ActiveJob.CurrentStub.Regions.Count; i++)
            {
                StubRegion ThisRegion = (StubRegion)ActiveJob.CurrentStub.Regions[i];
                if (ThisRegion.Type == TypeEnum.CheckRegion)
                {
                    RectangleF r;
                    if (bPreview)
                    {
                        r = new RectangleF(ThisRegion.Left * fZoom - hScroll, ThisRegion.Top * fZoom - vScroll, ThisRegion.Width * fZoom, ThisRegion.Height * fZoom);
                    }
                    else
                    {
                        r = new RectangleF(ThisRegion.Left - AdjustX, ThisRegion.Top - AdjustY, ThisRegion.Width, ThisRegion.Height);
                    }
                    // Setting the clip to the same rectangle that is filled keeps the fill inside
                    // that region.
                    gPage.SetClip(r);
                    gPage.FillRectangle(b, r);
                    gPage.ResetClip();

                }
            }
            // One brush serves all check regions and is disposed after the loop.
            b.Dispose();

        }
        //**************************************************************************
        private void DrawDate(int pos, int index, DataField datafld, StubField stubfld)
        {
            string TempString;
            DataDate DateVal;
            StubDate SDate;
            string dM, dD, dY, yy;

            // Anything that is not a DataDate is treated as a string. "BLANK" draws nothing; any
            // other text is logged as an error and drawn unchanged at pos.
            if (datafld.Values[index].GetType().ToString() != "IxriZa.DataDate")
            {
                // Handle BLANK gracefully for dates
                TempString = (string)datafld.Values[index];
                if (TempString == "BLANK")
                {
                    return;
                }
                Trace.WriteLineIf(TraceLevelSwitch.TraceError, ">>>ERROR<<< DrawDate: Date in wrong format: " + datafld.Name + ", \"" + TempString + "\"");
                gDrawString(pos, TempString, stubfld, stubfld.fName, stubfld.fSize, stubfld.fStyle);
                return;
            }
            DateVal = (DataDate)datafld.Values[index];

            // stubfld must be a StubDate; if it is not, the cast throws out of this method.
            SDate = (StubDate)stubfld;

            // don't draw 00/00/0000
            if (DateVal.Month == 0 && DateVal.Day == 0 && DateVal.Year == 0)
            {
                // An all-zero date draws a single space in place of "00/00/0000".
                TempString = " ";

                gDrawString(pos, TempString, stubfld, stubfld.fName, stubfld.fSize, stubfld.fStyle);
                return;
            }

            // Month and day are zero-padded to two digits, so month 3 becomes "03".
            dM = DateVal.Month.ToString();
            if (dM.Length == 1)
            {
                dM = "0" + dM;
            }
            dD = DateVal.Day.ToString();
            if (dD.Length == 1)
            {
                dD = "0" + dD;
            }
            dY = DateVal.Year.ToString();
            yy = dY;
            // yy keeps the last two digits only of a four-digit year, so 2024 becomes "24". A year
            // of any other length is used whole in the two-digit formats.
            if (dY.Length == 4)
            {
                yy = dY.Substring(2);
            }

            // The month-name formats index LongMonths/ShortMonths by the month number itself and
            // use the unpadded day. Example for 3/7/2024: "Jan 1, 2000" gives ShortMonths[3] + "
            // 7, 2024", and "DD/MM/YY" gives "07/03/24". An unknown format name falls back to
            // MM/DD/YYYY.
            switch (SDate.DateFormat)
            {
                case "MM/DD/YYYY":
                    TempString = dM + "/" + dD + "/" + dY;
                    break;
                case "DD/MM/YYYY":
                    TempString = dD + "/" + dM + "/" + dY;
                    break;
                case "January 1, 2000":
                    TempString = LongMonths[DateVal.Month] + " " + DateVal.Day.ToString() + ", " + dY;
                    break;
                case "Jan 1, 2000":
                    TempString = ShortMonths[DateVal.Month] + " " + DateVal.Day.ToString() + ", " + dY;
                    break;
                case "MMDDYYYY":
                    TempString = dM + dD + dY;
                    break;
                case "DDMMYYYY":
                    TempString = dD + dM + dY;
                    break;
                case "YYYYMMDD":
                    TempString = dY + dM + dD;
                    break;
                case "MM/DD/YY":
                    TempString = dM + "/" + dD + "/" + yy;
                    break;
                case "MMDDYY":
                    TempString = dM + dD + yy;
                    break;
                case "1 January, 2000":
                    TempString = DateVal.Day.ToString() + " " + LongMonths[DateVal.Month] + ", " + dY;
                    break;
                case "1 Jan, 2000":
                    TempString = DateVal.Day.ToString() + " " + ShortMonths[DateVal.Month] + ", " + dY;
                    break;
                case "DD/MM/YY":
                    TempString = dD + "/" + dM + "/" + yy;
                    break;
                case "DDMMYY":
                    TempString = dD + dM + yy;
                    break;
                case "YYYY/MM/DD":
                    TempString = dY + "/" + dM + "/" + dD;
                    break;
                case "YY/MM/DD":
                    TempString = yy + "/" + dM + "/" + dD;
                    break;
                case "YYMMDD":
                    TempString = yy + dM + dD;
                    break;
                case "Jan-1-2000":
                    TempString = ShortMonths[DateVal.Month] + "-" + DateVal.Day.ToString() + "-" + dY;
                    break;
                case "MM-DD-YYYY":
                    TempString = dM + "-" + dD + "-" + dY;
                    break;
                case "MM-DD-YY":
                    TempString = dM + "-" + dD + "-" + yy;
                    break;
                case "1-Jan-2000":
                    TempString = DateVal.Day.ToString() + "-" + ShortMonths[DateVal.Month] + "-" + dY;
                    break;
                case "DD-MM-YYYY":
                    TempString = dD + "-" + dM + "-" + dY;
                    break;
                case "DD-MM-YY":
                    TempString = dD + "-" + dM + "-" + yy;
                    break;
                case "YYYY-MM-DD":
                    TempString = dY + "-" + dM + "-" + dD;
                    break;
                case "YY-MM-DD":
                    TempString = yy + "-" + dM + "-" + dD;
                    break;
                case "Jan.1.2000":
                    TempString = ShortMonths[DateVal.Month] + "." + DateVal.Day.ToString() + "." + dY;
                    break;
                case "MM.DD.YYYY":
                    TempString = dM + "." + dD + "." + dY;
                    break;
                case "MM.DD.YY":
                    TempString = dM + "." + dD + "." + yy;
                    break;
                case "1.Jan.2000":
                    TempString = DateVal.Day.ToString() + "." + ShortMonths[DateVal.Month] + "." + dY;
                    break;
                case "DD.MM.YYYY":
                    TempString = dD + "." + dM + "." + dY;
                    break;
                case "DD.MM.YY":
                    TempString = dD + "." + dM + "." + yy;
                    break;
                case "YYYY.MM.DD":
                    TempString = dY + "." + dM + "." + dD;
                    break;
                case "YY.MM.DD":
                    TempString = yy + "." + dM + "." + dD;
                    break;
                default:
                    TempString = dM + "/" + dD + "/" + dY;
                    break;
            }

            // pos is passed through unchanged to the positional gDrawString overload, as the
            // non-date and zero-date paths above also do.
            gDrawString(pos, TempString, stubfld, stubfld.fName, stubfld.fSize, stubfld.fStyle);
        }

        //**************************************************************************

    }
}
