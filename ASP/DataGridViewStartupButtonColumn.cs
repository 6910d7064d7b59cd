/*
 * Provides a fixed-width button column whose cells draw an enabled/disabled button from three
 * image strips: left, middle and right. Each strip holds equal-width frames, one per button state.
 * On every paint the cell picks the enabled or disabled left image and its status text, then
 * selects the frame that matches ButtonState. It stretches the middle frame across the button
 * width, and shrinks the font when the label is too wide. Derived cells supply the images by
 * overriding LoadImages, which the base constructor calls.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using ScanEngine.Core;

namespace ASP
{
    public class DataGridViewStartupButtonColumn : DataGridViewButtonColumn
    {

        public DataGridViewStartupButtonColumn()
        {
            this.CellTemplate = new DataGridViewStartupButtonCell();
            // The column is 22 wide, and resizing is turned off so users cannot change that width.
            this.Width = 22;
            this.Resizable = DataGridViewTriState.False;
        }
    }

    public abstract class DataGridViewStartupImageButtonCell : DataGridViewButtonCell
    {
        
        private Boolean _enabled;
        private PushButtonState _buttonState;
        /// <summary>
        /// _yPos is recalculated on every Paint, so a value set through YPos does not survive a
        /// repaint.
        /// </summary>
        private Int32 _height, _width, _xPos, _yPos;

        private Image m_LeftImage;

        protected Image m_LeftImageDisable;
        protected Image m_LeftImagetEnable;
        protected Image m_MiddleImage;
        protected Image m_RightImage;

        /// <summary>
        /// When true, each strip is split into four frames instead of three.
        /// </summary>
        private Boolean m_ImageContainsDisableImage;
        private String m_btnStatus_Text;
        
        /// <summary>
        /// Loads the image resources for left, middle and right of the button image
        /// </summary>
        public abstract void LoadImages();
        
        protected DataGridViewStartupImageButtonCell()
        {
            _enabled = false;
            _buttonState = PushButtonState.Normal;
            _width = 100;
            _height = 22;
            _xPos = 0;
            _yPos = 4;
            // Because the base constructor calls this, a derived LoadImages runs before the
            // derived constructor body and must not depend on state that body sets.
            LoadImages();
        }

        /// <summary>
        /// Get or set wether the image file which we will use in this project will have 
        /// disabled image.
        /// </summary>
        public Boolean ImageContainsDisableImage
        {
            get { return m_ImageContainsDisableImage; }
            set { m_ImageContainsDisableImage = value; }
        }

        #region Gets and Sets
        /// <summary>
        /// Gets or sets the image height
        /// </summary>
        public Int32 Height
        {
            get { return _height; }
            set { _height = value; }
        }

        /// <summary>
        /// Gets or sets the image width
        /// </summary>
        public Int32 Width
        {
            get { return _width; }
            set { _width = value; }
        }

        /// <summary>
        /// Gets or sets the x position of the image
        /// </summary>
        public Int32 XPos
        {
            get { return _xPos; }
            set { _xPos = value; }
        }

        /// <summary>
        /// Gets or sets the y position of the image
        /// </summary>
        public Int32 YPos
        {
            get { return _yPos; }
            set { _yPos = value; }
        }

        /// <summary>
        /// Gets or sets the enabled or disabled state of the control
        /// </summary>
        public Boolean Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        /// <summary>
        /// Gets whether the button state
        /// PushButtonState: Enabled, disabled, Normal, Pressed, Default
        /// </summary>
        public PushButtonState ButtonState
        {
            get { return _buttonState; }
            set { _buttonState = value; }
        }
        #endregion

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, Int32 rowIndex, DataGridViewElementStates elementState, Object value, Object formattedValue, String errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            //Fill background with default or selected back color
            if ((elementState & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected)
                graphics.FillRectangle(new SolidBrush(cellStyle.SelectionBackColor), cellBounds);
            else
                graphics.FillRectangle(new SolidBrush(cellStyle.BackColor), cellBounds);

            Rectangle rect = new Rectangle();
            rect.Height = _height;
            rect.Width = _width;
            rect.X = cellBounds.X + _xPos;
            // Centres the button vertically on the middle image; for a 24-high cell and a 22-high
            // middle image, 12 - 11 + 1 gives 2. The middle image must already be loaded, since
            // its height is read here before the null checks below.
            this._yPos = cellBounds.Height / 2 - m_MiddleImage.Height / 2 + 1;
            rect.Y = cellBounds.Y + _yPos;


            // If the rectangle at <left> position is left for drawing ;)
            m_LeftImage = m_LeftImagetEnable;
            // Image and text start in the enabled form; a disabled cell swaps both.
            m_btnStatus_Text = cResourceManager.LoadString("lbl_Enable_Control");
            if (!_enabled)
            {
                m_LeftImage = m_LeftImageDisable;
                m_btnStatus_Text = cResourceManager.LoadString("lbl_Disable_Control");
            }

            // If any of the three images is missing, only the background is painted.
            if (m_LeftImage != null & m_MiddleImage != null & m_RightImage != null)
            {
                // For disabled state of image control, if the image dont have
                // Just CROP the left/middle/right image parts

                // We have only two image type -
                // (i) 4 partitions with <left> <middle> <end> <disable>
                // (ii) 3 partitions with <left> <middle> <end>
                ImageAttributes oImgAtt = new ImageAttributes();
                oImgAtt.SetWrapMode(WrapMode.Tile);


                int imgPartNum = 3;
                if (m_ImageContainsDisableImage)
                    imgPartNum = 4;

                // Frame width is the strip width divided by the frame count, using integer
                // division: a 30-pixel strip gives 10-pixel frames with 3 parts, or 7 with 4.
                int leftImgWidth = m_LeftImage.Width / imgPartNum;
                int rightImgWidth = m_RightImage.Width / imgPartNum;
                int middleImgWidth = m_MiddleImage.Width / imgPartNum;


                // The middle part fills whatever width is left; a 100-wide button with 10-pixel
                // end frames gets 80 pixels of middle.
                int middleImgLength = rect.Width - (leftImgWidth + rightImgWidth);

                int btnStatusCode = 0;
                // PushButtonState values Normal 1, Hot 2 and Pressed 3 map to frames 0, 2 and 1;
                // Disabled, Default and any other value use frame 0.
                switch (Convert.ToInt32(_buttonState))
                {
                    case 1:
                        btnStatusCode = 0;
                        break;
                    case 2:
                        btnStatusCode = 2;
                        break;
                    case 3:
                        btnStatusCode = 1;
                        break;
                    default:
                        break;
                }

                // Rectangle for clipping/copying image
                int leftImgCopyX = btnStatusCode * leftImgWidth;
                int middleImgCopyX = btnStatusCode * middleImgWidth;
                int rightImgCopyX = btnStatusCode * rightImgWidth;

                // Only the middle frame is cropped into its own bitmap and stretched; the left and
                // right parts are drawn straight from their strips using a source offset.
                Image middleImage = cropImage(m_MiddleImage, new Rectangle(middleImgCopyX, 0, middleImgWidth, m_MiddleImage.Height));

                // Rectangle for drawing button
                Rectangle leftDrawRect = new Rectangle(rect.X, rect.Y, leftImgWidth, m_LeftImage.Height);
                Rectangle middleDrawRect = new Rectangle(rect.X + leftImgWidth, rect.Y + 0, middleImgLength, m_MiddleImage.Height);
                Rectangle rightDrawRect = new Rectangle(rect.X + (leftImgWidth + middleImgLength), rect.Y + 0, rightImgWidth, m_RightImage.Height);


                // Draw button on cell
                graphics.DrawImage(m_LeftImage, leftDrawRect, leftImgCopyX, 0, leftImgWidth, m_LeftImage.Height, GraphicsUnit.Pixel);
                // The source rectangle starts at 0 inside the cropped frame.
                graphics.DrawImage(middleImage, middleDrawRect, 0, 0, middleImgWidth, m_MiddleImage.Height, GraphicsUnit.Pixel, oImgAtt);
                // cropImage returns a new image on every paint, so it is disposed right after
                // drawing.
                middleImage.Dispose();
                graphics.DrawImage(m_RightImage, rightDrawRect, rightImgCopyX, 0, rightImgWidth, m_RightImage.Height, GraphicsUnit.Pixel);

                // Draw text on button
                SolidBrush b = new SolidBrush(cellStyle.ForeColor);
                Font font = cellStyle.Font;
                SizeF strSize = graphics.MeasureString(m_btnStatus_Text, font);

                PointF point = new PointF();

                var oldFontSize = font.Size;
                var minFontSize = 7f;
                // The text starts just after the left part, so it may use the middle and right
                // widths.
                var btnAvailableWidth = middleImgLength + rightImgWidth;
                // First tries 7 points; if that still overflows, 7 points is kept. Otherwise it
                // steps down one point at a time from the original size until the text fits. For
                // example, with a 9-point font that overflows and 7 points that fits, it tries 9,
                // then 8, and keeps the first size that fits.
                while (strSize.Width > btnAvailableWidth)
                {
                    font = new Font(font.FontFamily, minFontSize, font.Style, font.Unit);
                    strSize = graphics.MeasureString(m_btnStatus_Text, font);

                    if (strSize.Width > btnAvailableWidth)
                    {
                        break;
                    }
                    else
                    {
                        font = new Font(font.FontFamily, oldFontSize, font.Style, font.Unit);
                        strSize = graphics.MeasureString(m_btnStatus_Text, font);
                        while (strSize.Width > btnAvailableWidth)
                        {
                            --oldFontSize;
                            font = new Font(font.FontFamily, oldFontSize, font.Style, font.Unit);
                            strSize = graphics.MeasureString(m_btnStatus_Text, font);
                        }
                    }
                }

                // Centres the text in the button rectangle (half height by integer division) and
                // raises it by one pixel; horizontally it starts 2 pixels into the middle part.
                point.Y = (float)(rect.Top + rect.Height / 2 - strSize.Height / 2 - 1);
                point.X = (float)(middleDrawRect.Left + 2);
                graphics.DrawString(m_btnStatus_Text, font, b, point);
            }
        }

        /// <summary>
        /// Copies the image into a temporary bitmap and clones the area in the same pixel format;
        /// the temporary copy is disposed on return, and the caller owns the returned clone.
        /// </summary>
        private static Image cropImage(Image img, Rectangle cropArea)
        {
            using (Bitmap bmpImage = new Bitmap(img))
            {
                return bmpImage.Clone(cropArea, bmpImage.PixelFormat);
            }
        }
    }

    public class DataGridViewStartupButtonCell : DataGridViewStartupImageButtonCell
    {
        public override void LoadImages()
        {
            m_LeftImagetEnable = ASP.Properties.Resources.enable_left;
            m_LeftImageDisable = ASP.Properties.Resources.disable_left;
            // Only the left part has a disabled variant; the middle and right parts use the
            // enabled images in both states.
            m_MiddleImage = ASP.Properties.Resources.enable_middle;
            m_RightImage = ASP.Properties.Resources.enable_right;
        }
    }
}
