/*
 * Shows the active queue's print jobs as a paged, zoomable and scrollable preview. The constructor
 * restores window placement and zoom from Main.properties, then BuildPageList splits each non-PDF
 * job into VPage entries, one per page, each with its starting line. Navigation controls and keys
 * only change PageIndex and repaint. Preview1_Paint then applies that page's StartingIndex and
 * IsOverflow to its job, makes it Main.ActiveJob, recomputes size and scroll ranges, and has
 * Main.PreviewPage draw into an off-screen buffer. Main.ActiveJob must be set before PageResize
 * and the whole-page branch of ChangeZoom do anything, so the order of these steps matters.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace IxriZa
{
    internal partial class ElravioPreview : System.Windows.Forms.Form
    {
        /// <summary>
        /// VPage entries in display order. PageIndex is a 0-based index into this list, while
        /// txtPage shows PageIndex + 1.
        /// </summary>
        ArrayList PageList = new ArrayList();
        /// <summary>
        /// Fills the preview area behind the page, and fills all of it when there is no page to
        /// draw.
        /// </summary>
        Brush GrayBrush = new SolidBrush(Color.LightGray);
        ElravioMain Main;
        /// <summary>
        /// Both are fetched and allocated again in every Paint, and grafx is disposed at the end of
        /// that Paint.
        /// </summary>
        private BufferedGraphicsContext context;
        private BufferedGraphics grafx;
        /// <summary>
        /// Equal to PageList.Count once BuildPageList has run.
        /// </summary>
        int PageCount;
        /// <summary>
        /// Last fit percentage computed in "Whole Page" mode. The zoom buttons use it to step from
        /// that mode to the nearest preset.
        /// </summary>
        int currentPercentage;

        /// <summary>
        /// Page size in pixels at the current zoom, set by PageResize and used by Paint to clamp or
        /// centre the scroll offset.
        /// </summary>
        int iPageHeight;
        int iPageWidth;
        int PageIndex;
        internal ElravioPreview(ElravioMain mp)
        {
            Main = mp;
            // Cleared before InitializeComponent and before the zoom text is set. Setting that
            // text fires cbZoom_TextChanged, and with no active job PageResize returns early
            // instead of sizing against a stale job.
            Main.ActiveJob = null;
            InitializeComponent();

            string sVal;
            // The X position is restored only if it is non-negative. Y falls back to 0 when
            // missing or negative. Convert.ToInt32 throws on a stored value that is not numeric.
            if (Main.properties.TryGetValue("PreviewWindowPositionX", out sVal))
                if (Convert.ToInt32(sVal) >= 0)
                {
                    int x = Convert.ToInt32(sVal);
                    int y = 0;
                    if (Main.properties.TryGetValue("PreviewWindowPositionY", out sVal))
                        if (Convert.ToInt32(sVal) >= 0)
                            y = Convert.ToInt32(sVal);
                    this.StartPosition = FormStartPosition.Manual;
                    this.Location = new Point(x, y);
                }
            // A positive stored width is applied. Height defaults to 665, the designer's client
            // height, and a stored height of 0 is accepted.
            if (Main.properties.TryGetValue("PreviewWindowSizeW", out sVal))
                if (Convert.ToInt32(sVal) > 0)
                {
                    int width = Convert.ToInt32(sVal);
                    int height = 665;
                    if (Main.properties.TryGetValue("PreviewWindowSizeH", out sVal))
                        if (Convert.ToInt32(sVal) >= 0)
                            height = Convert.ToInt32(sVal);
                    this.ClientSize = new System.Drawing.Size(width, height);
                }
            if (Main.properties.TryGetValue("PreviewWindowSizeMax", out sVal))
                if (Convert.ToBoolean(sVal))
                {
                    WindowState = FormWindowState.Maximized;
                }
            // A stored zoom is put into the combo box as text. Any other case selects index 5,
            // which is "100%". Either way TextChanged fires and runs ChangeZoom.
            if (Main.properties.TryGetValue("PreviewZoomPercent", out sVal) && Convert.ToInt32(sVal) > 0)
            {
                cbZoom.Text = sVal;
            }
            else
                cbZoom.SelectedIndex = 5;

            // The designer code does not hook the wheel event, so it is attached here.
            Preview1.MouseWheel += new MouseEventHandler(Preview1_MouseWheel);
            Preview1.Cursor = Cursors.Hand;
            bnPrint.Visible = Main.bEnablePrintButton;

            BuildPageList();
            lblPages.Text = PageCount + " Pages";
            // This assignment fires txtPage_TextChanged, which sets PageIndex to 0 when there is
            // at least one page. The explicit assignment below also covers an empty list.
            txtPage.Text = "1";
            PageIndex = 0;

            SetButtons();

            // With no pages, Main.ActiveJob stays null, so zoom and resize make no changes and
            // Paint draws only the gray background.
            if (PageCount > 0)
            {
                VPage vp = (VPage)PageList[0];
                Main.ActiveJob = vp.Job;
                PageResize();
            }
        }

        /// <summary>
        /// Recomputes scroll ranges for the new panel size. In "Whole Page" mode it also recomputes
        /// the fit percentage, because that depends on the panel size.
        /// </summary>
        private void Preview1_Resize(object sender, EventArgs e)
        {
            PageResize();
            Preview1.Invalidate();
            if (cbZoom.Text == "Whole Page")
            {
                cbZoom_TextChanged(null, null);
            }
        }

        private void cbZoom_TextChanged(object sender, EventArgs e)
        {
            ChangeZoom();
            Preview1.Invalidate();
        }

        /// <summary>
        /// Has two modes. "Whole Page" fits the stub of the active job into the panel. Any other
        /// text is reduced to its digits and used as a percentage while keeping the point under the
        /// mouse fixed.
        /// </summary>
        private void ChangeZoom()
        {
            if (cbZoom.Text == "Whole Page" && Main.ActiveJob != null)
            {
                StubFile sf = Main.ActiveJob.CheckStub;
                // An overflow page is measured by the overflow stub when one exists, the same
                // choice PageResize makes.
                if (Main.ActiveJob.IsOverflow && Main.ActiveJob.OverflowStub != null)
                    sf = Main.ActiveJob.OverflowStub;
                float fx = (float)(Preview1.ClientSize.Width) / sf.Width * 100F;
                float fy = (float)(Preview1.ClientSize.Height) / sf.Height * 100F;
                // The smaller ratio, truncated, lets both dimensions fit. For example, a 786x621
                // panel and an 850x1100 stub give fx 92.47 and fy 56.45, so the percent is 56.
                int percent;
                if (fx < fy)
                    percent = (int)fx;
                else
                    percent = (int)fy;
                ElravioMain.SetZoom(percent);
                currentPercentage = percent;
                PageResize();
            }
            else
            {
                // Keeps only the digit characters: "150%" gives "150", and "Whole Page" with no
                // active job gives "", which leaves the zoom unchanged.
                string sPercent = "";
                for (int i = 0; i <cbZoom.Text.Length; i++)
                {
                    if (cbZoom.Text[i] == '0')
                        sPercent += "0";
                    if (cbZoom.Text[i] == '1')
                        sPercent += "1";
                    if (cbZoom.Text[i] == '2')
                        sPercent += "2";
                    if (cbZoom.Text[i] == '3')
                        sPercent += "3";
                    if (cbZoom.Text[i] == '4')
                        sPercent += "4";
                    if (cbZoom.Text[i] == '5')
                        sPercent += "5";
                    if (cbZoom.Text[i] == '6')
                        sPercent += "6";
                    if (cbZoom.Text[i] == '7')
                        sPercent += "7";
                    if (cbZoom.Text[i] == '8')
                        sPercent += "8";
                    if (cbZoom.Text[i] == '9')
                        sPercent += "9";
                }

                if (sPercent != "")
                {
                    // The mouse position, in panel coordinates, is captured before zooming so it
                    // can act as the anchor point.
                    Point oldP = Preview1.PointToClient(new Point(Control.MousePosition.X, Control.MousePosition.Y));

                    float oldZoom = ElravioMain.fZoom;
                    ElravioMain.SetZoom(int.Parse(sPercent));
                    // The view is re-anchored only when the zoom factor really changed, so
                    // re-selecting the same zoom leaves scrolling untouched.
                    if (oldZoom != ElravioMain.fZoom)
                    {
                        // old scrollbar positions (before zoom)
                        int oldMaximumX = hScrollBar1.Maximum - hScrollBar1.LargeChange;
                        int oldMaximumY = vScrollBar1.Maximum - vScrollBar1.LargeChange;
                        if (oldMaximumX < 0)
                            oldMaximumX = 0;
                        if (oldMaximumY < 0)
                            oldMaximumY = 0;

                        // When the mouse is outside the panel, as when zooming from the toolbar,
                        // half of the old scroll range is used as the anchor instead.
                        if (oldP.X < 0 || oldP.Y < 0 || oldP.X > Preview1.Width || oldP.Y > Preview1.Height)
                        {
                            oldP.X = oldMaximumX / 2;
                            oldP.Y = oldMaximumY / 2;
                        }

                        // logical position of mouse (before zoom)
                        float oldXpos = oldP.X;
                        // Converts the anchor to unzoomed page coordinates by adding the scroll
                        // offset and dividing by the old factor. For example, X 100 with scroll
                        // 300 at factor 1 gives 400. At factor 2 the new scroll is 800 - 100 =
                        // 700, so that page point stays at X 100.
                        if (hScrollBar1.Value > 0)
                            oldXpos += hScrollBar1.Value;
                        oldXpos /= oldZoom;
                        float oldYpos = oldP.Y;
                        if (vScrollBar1.Value > 0)
                            oldYpos += vScrollBar1.Value;
                        oldYpos /= oldZoom;

                        // Must run before the new values are clamped so that the new Maximum and
                        // LargeChange are used.
                        PageResize();

                        // When the whole page width fits, there is nothing to scroll and the
                        // offset resets to 0.
                        if (hScrollBar1.Maximum > hScrollBar1.LargeChange)
                        {
                            // logical position of mouse (after zoom)
                            float newMax = oldXpos * ElravioMain.fZoom - oldP.X;
                            if (newMax < 0F)
                                newMax = 0F;
                            if (newMax > hScrollBar1.Maximum - hScrollBar1.LargeChange)
                                newMax = hScrollBar1.Maximum - hScrollBar1.LargeChange;
                            hScrollBar1.Value = (int)newMax;
                        }
                        else
                            hScrollBar1.Value = 0;

                        if (vScrollBar1.Maximum > vScrollBar1.LargeChange)
                        {
                            float newMax = oldYpos * ElravioMain.fZoom - oldP.Y;
                            if (newMax < 0F)
                                newMax = 0F;
                            if (newMax > vScrollBar1.Maximum - vScrollBar1.LargeChange)
                                newMax = vScrollBar1.Maximum - vScrollBar1.LargeChange;
                            vScrollBar1.Value = (int)newMax;
                        }
                        else
                            vScrollBar1.Value = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Page pixel size is the stub size times ElravioMain.fZoom, truncated. Scroll bars are
        /// enabled only when the page exceeds the panel. LargeChange is the smaller of page and
        /// panel size and Maximum is the page size, so a Value from 0 to Maximum - LargeChange
        /// always lies within range. SmallChange is one twentieth of the panel size.
        /// </summary>
        private void PageResize()
        {
            if (Main.ActiveJob == null)
                return;
            StubFile sf = Main.ActiveJob.CheckStub;
            if (Main.ActiveJob.IsOverflow && Main.ActiveJob.OverflowStub != null)
                sf = Main.ActiveJob.OverflowStub;
            float fy = sf.Height;
            float fx = sf.Width;

            iPageHeight = (int)(fy * ElravioMain.fZoom);
            iPageWidth = (int)(fx * ElravioMain.fZoom);

            vScrollBar1.Enabled = iPageHeight > Preview1.ClientSize.Height;
            hScrollBar1.Enabled = iPageWidth > Preview1.ClientSize.Width;

            vScrollBar1.Minimum = 0;
            vScrollBar1.SmallChange = Preview1.ClientSize.Height / 20;

            if (iPageHeight < Preview1.ClientSize.Height)
                vScrollBar1.LargeChange = iPageHeight;
            else
                vScrollBar1.LargeChange = Preview1.ClientSize.Height;

            vScrollBar1.Maximum = iPageHeight;

            hScrollBar1.Minimum = 0;
            hScrollBar1.SmallChange = Preview1.ClientSize.Width / 20;
            hScrollBar1.LargeChange = Preview1.ClientSize.Width;

            if (iPageWidth < Preview1.ClientSize.Width)
                hScrollBar1.LargeChange = iPageWidth;
            else
                hScrollBar1.LargeChange = Preview1.ClientSize.Width;

            hScrollBar1.Maximum = iPageWidth;
        }

        /// <summary>
        /// Scrolling only repaints. Paint reads the scroll bar Value and clamps it.
        /// </summary>
        private void hScrollBar1_Scroll(object sender, ScrollEventArgs e)
        {
            Preview1.Invalidate();
        }

        private void vScrollBar1_Scroll(object sender, ScrollEventArgs e)
        {
            Preview1.Invalidate();
        }

        /// <summary>
        /// Draws into a buffered surface the size of the panel, then renders it to the panel in one
        /// step.
        /// </summary>
        private void Preview1_Paint(object sender, PaintEventArgs e)
        {
            context = BufferedGraphicsManager.Current;
            context.MaximumBuffer = new Size(Preview1.Width + 1, Preview1.Height + 1);
            grafx = context.Allocate(e.Graphics, new Rectangle(0, 0, Preview1.Width, Preview1.Height));
            grafx.Graphics.FillRectangle(GrayBrush, 0, 0, Preview1.Width, Preview1.Height);

            // Guards against an empty page list.
            if (PageList.Count > PageIndex)
            {
                VPage vp = (VPage)PageList[PageIndex];
                // Pages share their job object, so each paint writes this page's starting line
                // into the job. Every page after a job's first has StartingIndex > 0 and so is
                // drawn as overflow.
                vp.Job.StartingIndex = vp.StartingIndex;
                vp.Job.IsOverflow = vp.StartingIndex > 0;
                Main.ActiveJob = vp.Job;
                // Recomputed for each page because overflow pages may use a stub of a different
                // size.
                if (cbZoom.Text == "Whole Page")
                    ChangeZoom();

                PageResize();

                // When the page is narrower than the panel the offset becomes negative, half the
                // difference. For example, page 500 in panel 786 gives -143, which centres the
                // page, and the scroll bar is left alone. Otherwise the offset is clamped so the
                // page still fills the panel.
                int iMaxX = hScrollBar1.Value;
                if (iPageWidth < Preview1.ClientSize.Width)
                    iMaxX = (iPageWidth - Preview1.ClientSize.Width) / 2;
                else
                    if (iMaxX > iPageWidth - Preview1.ClientSize.Width)
                    iMaxX = iPageWidth - Preview1.ClientSize.Width;
                if (iMaxX >= 0)
                    hScrollBar1.Value = iMaxX;

                int iMaxY = vScrollBar1.Value;
                if (iPageHeight < Preview1.ClientSize.Height)
                    iMaxY = (iPageHeight - Preview1.ClientSize.Height) / 2;
                else
                    if (iMaxY > iPageHeight - Preview1.ClientSize.Height)
                    iMaxY = iPageHeight - Preview1.ClientSize.Height;
                if (iMaxY >= 0)
                    vScrollBar1.Value = iMaxY;

                // Passes the possibly negative offsets so Main can position the page inside the
                // buffer.
                Main.PreviewPage(grafx.Graphics, iMaxX, iMaxY);
            }
            // The buffer is copied to the screen, then released, and is allocated again on the
            // next paint.
            grafx.Render(e.Graphics);
            grafx.Dispose();
        }

        private void bnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// From "Whole Page" (index 0) this picks the first preset above the fit percentage. For
        /// example, 56 falls in 50..74 and selects index 4, "75%". At 400 or more nothing changes.
        /// Otherwise it steps up one preset and stops at the last one.
        /// </summary>
        private void bnZoomIn_Click(object sender, EventArgs e)
        {
            if (cbZoom.SelectedIndex == 0)
            {
                if (currentPercentage >= 0 && currentPercentage <= 15- 1)
                {
                    cbZoom.SelectedIndex = 1;
                }
                else if (currentPercentage >= 15 && currentPercentage <= 30- 1)
                {
                    cbZoom.SelectedIndex = 2;
                }
                else if (currentPercentage >= 30 && currentPercentage <= 50- 1)
                {
                    cbZoom.SelectedIndex = 3;
                }
                else if (currentPercentage >= 50 && currentPercentage <= 75 - 1)
                {
                    cbZoom.SelectedIndex = 4;
                }
                else if (currentPercentage >= 75 && currentPercentage <= 100-1 )
                {
                    cbZoom.SelectedIndex = 5;
                }
                else if (currentPercentage >= 100 && currentPercentage <= 150 - 1)
                {
                    cbZoom.SelectedIndex = 6;
                }
                else if (currentPercentage >= 150  && currentPercentage <= 200-1)
                {
                    cbZoom.SelectedIndex = 7;
                }
                else if (currentPercentage >= 200  && currentPercentage <= 300 - 1)
                {
                    cbZoom.SelectedIndex = 8;
                }
                else if (currentPercentage >= 300 && currentPercentage <= 400 - 1)
                {
                    cbZoom.SelectedIndex = 9;
                }
            }
            else
                if (cbZoom.SelectedIndex < cbZoom.Items.Count - 1)
                cbZoom.SelectedIndex += 1;
        }


        /// <summary>
        /// From "Whole Page" this picks the largest preset below the fit percentage. For example,
        /// 56 falls in 51..75 and selects "50%", and exactly 50 selects "30%". At 15 or below
        /// nothing changes. Otherwise it steps down, and from "15%" that step reaches "Whole Page".
        /// </summary>
        private void bnZoomOut_Click(object sender, EventArgs e)
        {
            if (cbZoom.SelectedIndex == 0)
            {
                if (currentPercentage > 15 && currentPercentage <= 30)
                {
                    cbZoom.SelectedIndex = 1;
                }
                else if (currentPercentage > 30 && currentPercentage <= 50)
                {
                    cbZoom.SelectedIndex = 2;
                }
                else if (currentPercentage > 50 && currentPercentage <= 75)
                {
                    cbZoom.SelectedIndex = 3;
                }
                else if (currentPercentage > 75 && currentPercentage <= 100)
                {
                    cbZoom.SelectedIndex = 4;
                }
                else if (currentPercentage > 100 && currentPercentage <= 150)
                {
                    cbZoom.SelectedIndex = 5;
                }
                else if (currentPercentage > 150 && currentPercentage <= 200)
                {
                    cbZoom.SelectedIndex = 6;
                }
                else if (currentPercentage > 200 && currentPercentage <= 300)
                {
                    cbZoom.SelectedIndex = 7;
                }
                else if (currentPercentage > 300 && currentPercentage <= 400)
                {
                    cbZoom.SelectedIndex = 8;
                }
                else if (currentPercentage > 400)
                {
                    cbZoom.SelectedIndex = 9;
                }
            }
            else
                if (cbZoom.SelectedIndex > 0)
                cbZoom.SelectedIndex -= 1;
        }

        /// <summary>
        /// Only a number from 1 to PageCount moves to a page. Other text leaves PageIndex as it
        /// was, but the button states are still refreshed.
        /// </summary>
        private void txtPage_TextChanged(object sender, EventArgs e)
        {
            int i = ElravioMain.IntParse(txtPage.Text);
            if (i > 0 && i <= PageCount)
            {
                PageIndex = i - 1;
                Preview1.Invalidate();
            }
            SetButtons();
        }

        /// <summary>
        /// Setting txtPage also fires txtPage_TextChanged, which stores the same index again and
        /// repaints again.
        /// </summary>
        private void bnNextPage_Click(object sender, EventArgs e)
        {
            if (PageIndex < PageCount - 1)
            {
                PageIndex++;
                txtPage.Text = (PageIndex + 1).ToString();
                Preview1.Invalidate();
            }
            SetButtons();
        }

        private void bnPrevPage_Click(object sender, EventArgs e)
        {
            if (PageIndex > 0)
            {
                PageIndex--;
                txtPage.Text = (PageIndex + 1).ToString();
                Preview1.Invalidate();
            }
            SetButtons();
        }

        private void bnFirstPage_Click(object sender, EventArgs e)
        {
            PageIndex = 0;
            txtPage.Text = (PageIndex + 1).ToString();
            Preview1.Invalidate();
            SetButtons();
        }

        private void bnLastPage_Click(object sender, EventArgs e)
        {
            // Math.Max keeps the index at 0 when there are no pages.
            PageIndex = Math.Max(PageCount - 1, 0);
            txtPage.Text = (PageIndex + 1).ToString();
            Preview1.Invalidate();
            SetButtons();
        }

        /// <summary>
        /// With PageCount 0, every comparison fails, so all four buttons are disabled.
        /// </summary>
        private void SetButtons()
        {
            bnFirstPage.Enabled = PageIndex > 0;
            bnPrevPage.Enabled = PageIndex > 0;
            bnNextPage.Enabled = PageIndex < PageCount - 1;
            bnLastPage.Enabled = PageIndex < PageCount - 1;
        }

        private void BuildPageList()
        {
            PageList.Clear();
            for (int i = 0; i < Main.ActiveQueue.PrintJobs.Count; i++)
            {
                PrintJob pj = (PrintJob)Main.ActiveQueue.PrintJobs[i];
                if (pj.PrintFromPDF == false)
                {
                    pj.Pages = 1;
                    VPage vp = new VPage();
                    vp.Job = pj;
                    vp.StartingIndex = 0;
                    PageList.Add(vp);
                    int lStartY = pj.CheckStub.OverflowSize;
                    while (pj.MaxLines > lStartY)
                    {
                        vp = new VPage();
                        vp.Job = pj;
                        vp.StartingIndex = lStartY;
                        PageList.Add(vp);
                        pj.Pages++;
                        if (pj.OverflowStub != null)
                            lStartY += pj.OverflowStub.OverflowSize;
                        else
                            lStartY += pj.CheckStub.OverflowSize;
                    }
                }
            }
            PageCount = PageList.Count;
        }

        /// <summary>
        /// Passes the chosen printer name and the paper source name of its default page settings to
        /// Main.
        /// </summary>
        private void bnPrint_Click(object sender, EventArgs e)
        {
            PrintDialog pd = new PrintDialog();
            pd.UseEXDialog = true;
            DialogResult dr = pd.ShowDialog(this);
            if (dr == DialogResult.OK)
            {
                Main.PrintPreviewCheck(pd.PrinterSettings.PrinterName, pd.PrinterSettings.DefaultPageSettings.PaperSource.SourceName);
            }
        }

        /// <summary>
        /// Wheel up steps to the next item and wheel down to the previous one. Unlike the zoom
        /// buttons, moving up from "Whole Page" always goes to "15%".
        /// </summary>
        private void Preview1_MouseWheel(object sender, MouseEventArgs e)
        {
            if (e.Delta > 0)
            {
                if (cbZoom.SelectedIndex < cbZoom.Items.Count - 1)
                    cbZoom.SelectedIndex += 1;
            }
            else
                if (cbZoom.SelectedIndex > 0)
                cbZoom.SelectedIndex -= 1;
        }

        /// <summary>
        /// The last mouse position in panel coordinates during a left-button drag. MouseDown seeds
        /// it and MouseMove updates it.
        /// </summary>
        int OldX;
        int OldY;

        /// <summary>
        /// Drags the page with the hand: moving the mouse 10 pixels left raises the scroll value by
        /// 10. The new values are clamped to 0..Maximum - LargeChange, and nothing repaints when
        /// they are unchanged.
        /// </summary>
        private void Preview1_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                int i = hScrollBar1.Value + OldX - e.X;
                int j = vScrollBar1.Value + OldY - e.Y;

                if (i < 0)
                    i = 0;
                if (i > hScrollBar1.Maximum - hScrollBar1.LargeChange)
                    i = hScrollBar1.Maximum - hScrollBar1.LargeChange;

                if (j < 0)
                    j = 0;
                if (j > vScrollBar1.Maximum - vScrollBar1.LargeChange)
                    j = vScrollBar1.Maximum - vScrollBar1.LargeChange;

                OldX = e.X;
                OldY = e.Y;
                if (hScrollBar1.Value == i && vScrollBar1.Value == j)
                    return;
                hScrollBar1.Value = i;
                vScrollBar1.Value = j;
                Preview1.Invalidate();
            }
        }

        private void Preview1_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                OldX = e.X;
                OldY = e.Y;
            }
        }

        private void ElravioPreview_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Clears Main's reference to this window once it is closed.
            Main.PreviewWindow = null;
        }

        private void ElravioPreview_Resize(object sender, EventArgs e)
        {
            this.BringToFront();
        }

        /// <summary>
        /// KeyPreview is on, so the form sees these keys first. SuppressKeyPress keeps them from
        /// also reaching the focused control, and the handlers are called with null EventArgs
        /// because they do not read it.
        /// </summary>
        private void ElravioPreview_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyValue)
            {
                case (int)Keys.PageDown:
                    bnNextPage_Click(sender, null);
                    e.SuppressKeyPress = true;
                    break;
                case (int)Keys.PageUp:
                    bnPrevPage_Click(sender, null);
                    e.SuppressKeyPress = true;
                    break;
                case (int)Keys.Home:
                    bnFirstPage_Click(sender, null);
                    e.SuppressKeyPress = true;
                    break;
                case (int)Keys.End:
                    bnLastPage_Click(sender, null);
                    e.SuppressKeyPress = true;
                    break;
            }
        }
    }
}
