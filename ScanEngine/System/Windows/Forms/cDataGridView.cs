/*
 * Extends a grid with a one-pixel border in BorderColor and paints the empty space below the last
 * row so it looks like more rows. After the base paint, OnPaint fills that area with the default
 * cell color, continues the vertical column lines from the first scrolled-in column, and draws row
 * lines every RowTemplate.Height pixels. It also stripes every other phantom row with the
 * alternating color. These lines follow the horizontal scroll offset, which is why OnScroll
 * invalidates the whole control.
 */
namespace System.Windows.Forms
{
    public class cDataGridView : DataGridView
    {
        /// <summary>
        /// Black by default; the setter does not repaint, so a change shows at the next paint.
        /// </summary>
        private Drawing.Color m_BorderColor;
        public cDataGridView()
            : base()
        {
            m_BorderColor = Drawing.Color.Black;
            DoubleBuffered = true;
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public Drawing.Color BorderColor
        {
            set { m_BorderColor = value; }
            get { return m_BorderColor; }
        }

        protected override void OnScroll(ScrollEventArgs e)
        {
            base.OnScroll(e);
            // The filler drawn in OnPaint depends on the scroll offset, so the whole control is
            // repainted after each scroll.
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.TextRenderingHint = Drawing.Text.TextRenderingHint.AntiAlias;
            base.OnPaint(e);
            // Every row is taken to be the template height, so rows of other heights move where
            // the filler should start.
            int rowheight = RowTemplate.Height;

            int DrawHeight = this.Height - 2;
            int DrawWidth = this.Width - 2;

            int disWidth = 0;
            int sheight = (ColumnHeadersHeight + (rowheight * this.RowCount));

            int startheight = sheight + 1;
            int fwidth = 0;
            int ylocation = 0;
            int jj = 0;
            int kk = 0, kk_0 = 0;
            int tempwidth = 0;
            int tempheight = 0;

            Drawing.Pen grayPen, borderPen;

            // The border is drawn on every paint, even when no filler is needed.
            e.Graphics.DrawRectangle(new Drawing.Pen(m_BorderColor), 0, 0, this.Width - 1, this.Height - 1);
            // When the rows fill or overflow the view there is no room below them, so only the
            // border is drawn.
            if ((DrawHeight - sheight) <= 0)
                return;
            // Content width is the row header width (or 1 without headers) plus every visible
            // column. With a 41-pixel header, columns of 100 and 80 and a 400-wide control,
            // DrawWidth shrinks from 398 to 221, so the lines stop at the last column.
            if (this.Columns.Count > 0)
            {
                if (this.RowHeadersVisible == true)
                {
                    disWidth = this.RowHeadersWidth;
                }
                else
                {
                    disWidth = 1;
                }
                for (int kp = 0; kp < this.ColumnCount; kp++)
                {
                    if (this.Columns[kp].Visible == true)
                    {
                        disWidth += this.Columns[kp].Width;
                    }
                }
            }
            if ((disWidth < DrawWidth) && (disWidth > 0))
            {
                DrawWidth = disWidth;
            }

            grayPen = new Drawing.Pen(this.GridColor, 1);
            borderPen = grayPen;

            e.Graphics.FillRectangle(new Drawing.SolidBrush(this.DefaultCellStyle.BackColor), 1, startheight, DrawWidth, DrawHeight - sheight);

            if (this.RowHeadersVisible == true)
            {
                e.Graphics.FillRectangle(new Drawing.SolidBrush(this.RowHeadersDefaultCellStyle.BackColor), 2, startheight, RowHeadersWidth - 2, DrawHeight - sheight);
                e.Graphics.DrawLine(borderPen, RowHeadersWidth, startheight, RowHeadersWidth, DrawHeight);
                // ylocation holds the x where the first column begins, just right of the row
                // headers.
                ylocation = RowHeadersWidth;
            }

            else
            {
                ylocation = 1;
            }

            if (this.Columns.Count > 0 && this.FirstDisplayedScrollingColumnIndex >= 0)
            {
                int DispCol = 0;
                DispCol = this.FirstDisplayedScrollingColumnIndex;
                // Pixels of the first displayed column scrolled off to the left, subtracted so its
                // right edge lines up with the base grid's.
                fwidth = this.FirstDisplayedScrollingColumnHiddenWidth;

                tempwidth = ylocation + this.Columns[DispCol].Width - fwidth;
                e.Graphics.DrawLine(borderPen, tempwidth, startheight, tempwidth, DrawHeight);
                bool Exit = false;

                // Draws the right edge of each later displayed column until one would pass
                // DrawWidth.
                while (tempwidth <= DrawWidth & Exit == false)
                {
                    DispCol = DispCol + 1;
                    if (DispCol < this.ColumnCount)
                    {
                        if (this.Columns[DispCol].Displayed == true)
                        {
                            tempwidth += this.Columns[DispCol].Width;
                            if (tempwidth <= DrawWidth)
                            {
                                e.Graphics.DrawLine(borderPen, tempwidth, startheight, tempwidth, DrawHeight);
                            }
                            else
                            {
                                Exit = true;
                            }
                        }

                    }
                    else
                    {
                        Exit = true;
                    }
                }

                tempheight = startheight - 1;
                // jj counts phantom rows on from RowCount, so the parity continues the real rows'
                // striping: with 3 rows, the first phantom row is index 3, which is odd, so it
                // gets the alternating color.
                jj = this.RowCount;
                while (tempheight <= DrawHeight)
                {
                    e.Graphics.DrawLine(borderPen, 1, tempheight, DrawWidth, tempheight);
                    if ((jj % 2) != 0)
                    {
                        // Striping is skipped when the two colors match, since the default fill
                        // already covers it.
                        if (this.DefaultCellStyle.BackColor != this.AlternatingRowsDefaultCellStyle.BackColor)
                        {
                            DispCol = this.FirstDisplayedScrollingColumnIndex;
                            kk = rowheight;
                            // The last stripe is clipped to the bottom edge, and each column's
                            // cell below is clipped at DrawWidth.
                            if ((tempheight + rowheight) > DrawHeight)
                            {
                                kk = DrawHeight - tempheight;
                            }

                            // The first cell loses the scrolled-off width, like its grid line
                            // above; the fills are inset by one pixel so the grid lines stay
                            // visible.
                            e.Graphics.FillRectangle(new Drawing.SolidBrush(this.AlternatingRowsDefaultCellStyle.BackColor), ylocation + 1, tempheight + 1, this.Columns[DispCol].Width - 1 - fwidth, kk - 1);
                            tempwidth = ylocation + this.Columns[DispCol].Width - fwidth;
                            Exit = false;

                            while (tempwidth <= DrawWidth & Exit == false)
                            {
                                DispCol = DispCol + 1;
                                if (DispCol < this.ColumnCount)
                                {
                                    if (this.Columns[DispCol].Visible == true)
                                    {
                                        kk_0 = (int)this.Columns[DispCol].Width - 1;
                                        if ((kk_0 + tempwidth) > DrawWidth)
                                        {
                                            kk_0 = DrawWidth - tempwidth;
                                        }

                                        e.Graphics.FillRectangle(new Drawing.SolidBrush(this.AlternatingRowsDefaultCellStyle.BackColor), tempwidth + 1, tempheight + 1, kk_0, kk - 1);
                                        tempwidth += this.Columns[DispCol].Width;
                                    }
                                }
                                else
                                {
                                    Exit = true;
                                }
                            }
                        }
                    }
                    jj = jj + 1;
                    tempheight = tempheight + rowheight;
                }
            }
        }
    }
}
