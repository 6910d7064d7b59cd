/*
 * Paints DataGridView column header cells itself: it fills them white, draws an optional
 * background image and grey bottom and right separator lines, then lets the grid draw the header
 * content on top. All settings are static, so the separator colour and header image apply to every
 * grid that calls this painter. The second Paint overload also draws a 15x15 checkbox centred in
 * the first column's header. The header cell class below flips a flag when a click lands in the
 * same centred 15x15 square, then invalidates the grid so it is repainted. Both Paint methods take
 * CellPainting event arguments and mark header cells as handled.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace ASP
{
    public class DataGridViewCustomHeaderPainter
    {
        // A custom DataGridViewCell painting class. 

        private static Color m_SeparatorColor = Color.Transparent;
        /// <summary>
        /// Null means no image; it is set through HeaderImage and read on every header paint.
        /// </summary>
        private static Image m_HeaderImage = null;

        /// <summary>
        /// Recomputed on each call of the checkbox overload, in grid coordinates, so it only ever
        /// holds the square of the last header cell painted.
        /// </summary>
        private static Rectangle CheckBoxRegion;
        private static int CheckBoxWidth = 15;
        private static int CheckBoxHeight = 15;

        /// <summary>
        /// Only header cells (row index -1) are painted here; for data rows the arguments stay
        /// unhandled and the grid paints them as usual.
        /// </summary>
        public static void Paint(DataGridViewCellPaintingEventArgs oDGVCellPaintEventArgs)
        {
            // Paint the custom column header cell.
            // If the row index is -1, it is the custom column header.
            if (oDGVCellPaintEventArgs.RowIndex == -1)
            {
                Brush oBrush = new SolidBrush(Color.White);

                Pen oSepearatorPen = null;

                // Transparent serves as the unset value: while SeparatorColor keeps its default,
                // the lines use light grey 213,213,213.
                if (m_SeparatorColor == Color.Transparent)
                    oSepearatorPen = new Pen(Color.FromArgb(213, 213, 213));
                else
                    oSepearatorPen = new Pen(m_SeparatorColor);

                oDGVCellPaintEventArgs.Graphics.FillRectangle(oBrush, oDGVCellPaintEventArgs.CellBounds);

                if (m_HeaderImage != null)
                {
                    // The image starts at the cell's top-left corner, with the cell's height and
                    // the width of the clip bounds.
                    oDGVCellPaintEventArgs.Graphics.DrawImage(m_HeaderImage, oDGVCellPaintEventArgs.CellBounds.X, oDGVCellPaintEventArgs.CellBounds.Y,
                        oDGVCellPaintEventArgs.ClipBounds.Width, oDGVCellPaintEventArgs.CellBounds.Height);
                }

                // Draw bottom border.
                oDGVCellPaintEventArgs.Graphics.DrawLine(oSepearatorPen,
                    oDGVCellPaintEventArgs.CellBounds.Left, oDGVCellPaintEventArgs.CellBounds.Bottom - 1,
                    oDGVCellPaintEventArgs.CellBounds.Right - 1, oDGVCellPaintEventArgs.CellBounds.Bottom - 1);

                // The right border runs down the last pixel column, Right - 1, matching the bottom
                // line, which also stops at Right - 1.
                oDGVCellPaintEventArgs.Graphics.DrawLine(oSepearatorPen,
                    oDGVCellPaintEventArgs.CellBounds.Right - 1, oDGVCellPaintEventArgs.CellBounds.Top,
                    oDGVCellPaintEventArgs.CellBounds.Right - 1, oDGVCellPaintEventArgs.CellBounds.Bottom);

                // Header content is painted after the background and borders so it stays visible;
                // setting Handled then stops the grid from drawing its default header over all of
                // it.
                oDGVCellPaintEventArgs.PaintContent(oDGVCellPaintEventArgs.ClipBounds);
                oDGVCellPaintEventArgs.Handled = true;
            }
        }

        /// <summary>
        /// Works like the other overload, and also draws a checkbox in column 0 whose look comes
        /// from bChecked.
        /// </summary>
        public static void Paint(DataGridViewCellPaintingEventArgs oDGVCellPaintEventArgs, bool bChecked)
        {
            // Paint the custom column header cell.
            // If the row index is -1, it is the custom column header.
            if (oDGVCellPaintEventArgs.RowIndex == -1)
            {
                // Centres the 15x15 box in the cell using integer division; for a 100x24 cell at
                // (0,0) the box lands at (42,4), from (100-15)/2 and (24-15)/2.
                CheckBoxRegion = new System.Drawing.Rectangle(oDGVCellPaintEventArgs.CellBounds.Location.X + (oDGVCellPaintEventArgs.CellBounds.Width - CheckBoxWidth) / 2,
                                                              oDGVCellPaintEventArgs.CellBounds.Location.Y + (oDGVCellPaintEventArgs.CellBounds.Height - CheckBoxHeight) / 2,
                                                              CheckBoxWidth,
                                                              CheckBoxHeight);

                Brush oBrush = new SolidBrush(Color.White);

                Pen oSepearatorPen = null;

                if (m_SeparatorColor == Color.Transparent)
                    oSepearatorPen = new Pen(Color.FromArgb(213, 213, 213));
                else
                    oSepearatorPen = new Pen(m_SeparatorColor);

                oDGVCellPaintEventArgs.Graphics.FillRectangle(oBrush, oDGVCellPaintEventArgs.CellBounds);

                if (m_HeaderImage != null)
                {
                    ImageAttributes oImgAtt = new ImageAttributes();
                    oImgAtt.SetWrapMode(WrapMode.Tile);

                    // Unlike the first overload, the whole source image is scaled into the full
                    // cell rectangle, with tile wrap mode set in the attributes.
                    oDGVCellPaintEventArgs.Graphics.DrawImage(m_HeaderImage,
                                              new Rectangle(oDGVCellPaintEventArgs.CellBounds.X,
                                                            oDGVCellPaintEventArgs.CellBounds.Y,
                                                            oDGVCellPaintEventArgs.CellBounds.Width,
                                                            oDGVCellPaintEventArgs.CellBounds.Height),
                                              0, 0, m_HeaderImage.Width, m_HeaderImage.Height,
                                              GraphicsUnit.Pixel, oImgAtt);
                }

                // Draw bottom border.
                oDGVCellPaintEventArgs.Graphics.DrawLine(oSepearatorPen,
                    oDGVCellPaintEventArgs.CellBounds.Left, oDGVCellPaintEventArgs.CellBounds.Bottom - 1,
                    oDGVCellPaintEventArgs.CellBounds.Right - 1, oDGVCellPaintEventArgs.CellBounds.Bottom - 1);

                oDGVCellPaintEventArgs.Graphics.DrawLine(oSepearatorPen,
                    oDGVCellPaintEventArgs.CellBounds.Right - 1, oDGVCellPaintEventArgs.CellBounds.Top,
                    oDGVCellPaintEventArgs.CellBounds.Right - 1, oDGVCellPaintEventArgs.CellBounds.Bottom);

                // The checkbox is drawn after the content, so it sits on top of any header text.
                oDGVCellPaintEventArgs.PaintContent(oDGVCellPaintEventArgs.ClipBounds);

                // Only the first column's header gets a checkbox; the other headers are painted
                // the same way without one.
                if (oDGVCellPaintEventArgs.ColumnIndex == 0)
                {
                    if (bChecked)
                        ControlPaint.DrawCheckBox(oDGVCellPaintEventArgs.Graphics, CheckBoxRegion, ButtonState.Checked);
                    else
                        ControlPaint.DrawCheckBox(oDGVCellPaintEventArgs.Graphics, CheckBoxRegion, ButtonState.Normal);
                }

                oDGVCellPaintEventArgs.Handled = true;
            }
        }

        #region Gets/Sets
        /// <summary>
        /// Assigning Color.Transparent brings back the default grey separator.
        /// </summary>
        public static Color SeparatorColor
        {
            get
            {
                return m_SeparatorColor;
            }
            set
            {
                m_SeparatorColor = value;
            }
        }

        public static Image HeaderImage
        {
            get
            {
                return m_HeaderImage;
            }
            set
            {
                m_HeaderImage = value;
            }
        }
        #endregion
    }

    /// <summary>
    /// Keeps a check-all flag that is toggled by clicks on a centred 15x15 square; this class
    /// tracks the flag but does not paint the box itself.
    /// </summary>
    internal class DataGridViewCustomHeaderCheckBox : DataGridViewColumnHeaderCell
    {
        // A custom DataGridViewColumnHeaderCell that makes the check as CheckBox.

        private System.Drawing.Rectangle CheckBoxRegion;      
        private bool m_CheckAll;
        /// <summary>
        /// Only stored and exposed through intSelCount; nothing in this class reads it.
        /// </summary>
        private int m_SelCount;
        /// <summary>
        /// Created empty in the constructor, so oHashTableGridItem returns a table rather than null
        /// until a caller replaces it.
        /// </summary>
        private System.Collections.Hashtable m_HashTableGridItem;

        protected override void OnMouseClick(System.Windows.Forms.DataGridViewCellMouseEventArgs e)
        {
            // The hit area is the 15x15 checkbox centred in the cell, in cell-relative coordinates.
            CheckBoxRegion = new System.Drawing.Rectangle((this.Size.Width - 15) / 2, (this.Size.Height - 15) / 2, 15, 15);
            System.Drawing.Rectangle HeaderClickArea = new System.Drawing.Rectangle(CheckBoxRegion.Location, CheckBoxRegion.Size);

            // The flag flips only when the click lands on the checkbox, together with the repaint.
            if (HeaderClickArea.Contains(e.Location))
            {
                m_CheckAll = !m_CheckAll;
                // The whole grid is invalidated, not only this cell, so every cell repaints after
                // a toggle.
                this.DataGridView.Invalidate();
            }

            // The base handler runs whether or not the click hit the box, so normal header click
            // handling still happens.
            base.OnMouseClick(e);
        }

        #region Gets/Sets
        public System.Collections.Hashtable oHashTableGridItem
        {
            set
            {
                m_HashTableGridItem = value;
            }
            get
            {
                return m_HashTableGridItem;
            }
        }

        public bool CheckAll
        {
            set
            {
                m_CheckAll = value;
            }
            get
            {
                return m_CheckAll;
            }
        }

        public int intSelCount
        {
            set
            {
                m_SelCount = value;
            }
            get
            {
                return m_SelCount;
            }
        }
        #endregion

        public DataGridViewCustomHeaderCheckBox()
        {
            m_HashTableGridItem = new System.Collections.Hashtable();
        }
    }
}
