using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;


namespace ASP
{
    /// <summary>
    /// If you want to attach the cell to a column, this class need to be implemented
    /// When you add one progress bar column to your data grid view, you have to set its cell template
    /// like:
    /// 
    /// DataGridViewProgressColumn graphCol = new DataGridViewProgressColumn();
    /// dataGridView.Columns.Add( graphCol );
    /// 
    /// </summary>
    public class DataGridViewProgressColumn : DataGridViewImageColumn
    {
        public DataGridViewProgressColumn()
        {
            // Every new row in this column gets a progress cell.
            this.CellTemplate = new ASP.DataGridViewProgressCell();
        }
    }

    /// <summary>
    /// Image cell that paints an int as a progress bar or a status text. The values 0 to 100 are a
    /// percentage, -1 is paused and -2 is cancelled.
    /// </summary>
    internal class DataGridViewProgressCell : DataGridViewImageCell
    {
        // Represents an image cell that contains the progress bar among the cells in a Windows Forms DataGridview control.
        // Method and property that you will see in gridview cell

        // Used for the value type of the image cell so that it does 
        // not hold a reference to any image data.
        private static Image emptyImage;

        static DataGridViewProgressCell()
        {
            // A shared 1x1 placeholder. Every formatted value points to it, so cells hold no real
            // bitmaps.
            emptyImage = new Bitmap(1, 1, PixelFormat.Format32bppArgb);
        }
        public DataGridViewProgressCell()
        {
            // Enable cell caching
            ValueType = typeof(Int32);
        }
        /// <summary>
        /// Always returns the placeholder and ignores the value. All visible output comes from
        /// Paint.
        /// </summary>
        protected override object GetFormattedValue(object value,
                        int rowIndex, ref DataGridViewCellStyle cellStyle,
                        TypeConverter valueTypeConverter,
                        TypeConverter formattedValueTypeConverter,
                        DataGridViewDataErrorContexts context)
        {
            return emptyImage;
        }
        protected override void Paint(Graphics g,
                    Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
                    DataGridViewElementStates cellState, object value,
                    object formattedValue, string errorText,
                    DataGridViewCellStyle cellStyle,
                    DataGridViewAdvancedBorderStyle advancedBorderStyle,
                    DataGridViewPaintParts paintParts)
        {
            int percent = 0;
            // A null value paints as 0, "no scan". A non-int boxed value would throw at the cast.
            if (value != null)
                percent = (int)value;

            // 50 gives 0.5, so in a 104-px cell the bar is 0.5*104-4 = 48 px wide.
            float perc = percent / 100.0f;

            SolidBrush brushBackground = new SolidBrush(cellStyle.BackColor);
            Brush progressBrush = new SolidBrush(cellStyle.ForeColor);
            //In this sample we call the base paint method but paint nothing, 
            //that call is required for making cell selectable etc...
            base.Paint(g, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ContentBackground);

            // Zero and every positive value land here. The final else runs only for NaN, which an
            // int can never produce.
            if (perc >= 0.0)
            {
                //Paint the percent bar
                g.FillRectangle(new SolidBrush(Color.FromArgb(163, 189, 242)), cellBounds.X + 2, cellBounds.Y + 2, Convert.ToInt32((perc * cellBounds.Width - 4)), cellBounds.Height - 4);

                // The checks use perc for zero but the int percent for 100. Values above 100 fall
                // through to the percentage text.
                if (perc == 0)
                    g.DrawString(ASP.Properties.Resources.txt_NoScan, cellStyle.Font, progressBrush, cellBounds.X + 6, cellBounds.Y + 2);
                else if (percent == 100)
                    g.DrawString(ASP.Properties.Resources.txt_Completed, cellStyle.Font, progressBrush, cellBounds.X + 6, cellBounds.Y + 2);
                else
                    g.DrawString(percent.ToString() + ASP.Properties.Resources.txt_Progress, cellStyle.Font, progressBrush, cellBounds.X + 6, cellBounds.Y + 2);
            }
            else if (percent < 0)
            {
                // Negative codes other than -1 and -2 draw no text; only the base background
                // shows.
                if (percent == -1)
                    g.DrawString(ASP.Properties.Resources.txt_Paused, cellStyle.Font, progressBrush, cellBounds.X + 6, cellBounds.Y + 2);
                else if (percent == -2)
                    g.DrawString(ASP.Properties.Resources.txt_Cancelled, cellStyle.Font, progressBrush, cellBounds.X + 6, cellBounds.Y + 2);
            }
            else
            {
                if (this.DataGridView.CurrentRow.Index == rowIndex)
                    g.DrawString(percent.ToString() + ASP.Properties.Resources.txt_Progress, cellStyle.Font, new SolidBrush(cellStyle.SelectionForeColor), cellBounds.X + 6, cellBounds.Y + 2);
                else
                    g.DrawString(percent.ToString() + ASP.Properties.Resources.txt_Progress, cellStyle.Font, progressBrush, cellBounds.X + 6, cellBounds.Y + 2);
            }
        }
    }
}
