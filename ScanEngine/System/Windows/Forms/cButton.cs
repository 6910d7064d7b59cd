/*
 * Turns a PictureBox into a clickable button with four looks (normal, hover, pressed, disabled),
 * each made of an image, a text color, a font and an optional icon. The mouse handlers, the
 * Enabled setter and the keyboard hook in PreProcessMessage update the shared hover, down and
 * holdingSpace flags. They then copy the matching look into Image, ForeColor, Font and m_Icon,
 * falling back to the normal image or icon where a state has none. OnPaint draws Text and m_Icon
 * over the base picture, centered unless fixed offsets are switched on. A click sets the form's
 * DialogResult when one is chosen, and a press with any button other than the left raises
 * RightClick instead of Click.
 */
using System;
using System.ComponentModel;

namespace System.Windows.Forms
{
    public class cButton : PictureBox, IButtonControl
    {
        private DialogResult m_DialogResult;
        /// <summary>
        /// Per-state pictures; the one matching the current state is copied into the base Image, so
        /// a value set on Image directly is replaced at the next mouse or Enabled change.
        /// </summary>
        private Drawing.Image m_HoverImage;
        private Drawing.Image m_DownImage;
        private Drawing.Image m_NormalImage;
        private Drawing.Image m_DisabledImage;
        /// <summary>
        /// Per-state text colors, copied into ForeColor on each state change; OnPaint draws the
        /// text with whatever ForeColor holds.
        /// </summary>
        private Drawing.Color m_NormalForeColor;
        private Drawing.Color m_DownForeColor;
        private Drawing.Color m_HoverForeColor;
        private Drawing.Color m_DisabledForeColor;
        /// <summary>
        /// Per-state fonts; a null one leaves Font unchanged when entering that state, except in
        /// OnMouseLeave, which assigns m_NormalFont even when it is null.
        /// </summary>
        private Drawing.Font m_NormalFont;
        private Drawing.Font m_DownFont;
        private Drawing.Font m_HoverFont;
        private Drawing.Font m_DisabledFont;
        /// <summary>
        /// Set by every mouse move over the control and cleared only in OnMouseLeave.
        /// </summary>
        private bool hover;
        /// <summary>
        /// True from a left-button or space-key press until OnMouseUp; while it is set, mouse moves
        /// keep the pressed look and OnPaint shifts the text.
        /// </summary>
        private bool down;
        private bool isDefault;
        /// <summary>
        /// True while the space key is held down, so that its release, or an Escape or Tab, can
        /// finish the keyboard press.
        /// </summary>
        private bool holdingSpace;
        /// <summary>
        /// Set when a mouse button other than the left is pressed, so OnClick raises RightClick
        /// instead of Click; OnMouseUp clears it.
        /// </summary>
        private bool bOtherButton;
        /// <summary>
        /// Pixels the text moves right and down while pressed; the constructor sets both to 1,
        /// matching DefaultValue(1), so the designer writes them out only when changed.
        /// </summary>
        private int m_DownShiftToRight;
        private int m_DownShiftToBottom;
        /// <summary>
        /// Fixed text position, used in OnPaint only when the matching UseText flag is true;
        /// otherwise that axis is centered.
        /// </summary>
        private float m_TextTop;
        private bool m_UseTextTop;
        private float m_TextLeft;
        private bool m_UseTextLeft;
        /// <summary>
        /// The icon OnPaint draws after the text. The same state changes that pick the image also
        /// choose it from the four per-state icons below.
        /// </summary>
        private Drawing.Image m_Icon;
        private Drawing.Image m_DisabledIcon;
        private Drawing.Image m_DownIcon;
        private Drawing.Image m_HoverIcon;
        private Drawing.Image m_NormalIcon;
        /// <summary>
        /// Fixed icon position, used only when the matching UseIcon flag is true; otherwise that
        /// axis is centered.
        /// </summary>
        private float m_IconLeft;
        private float m_IconTop;
        private bool m_UseIconLeft;
        private bool m_UseIconTop;
        /// <summary>
        /// Raised from OnClick, not from the mouse handlers, for a press that began with a non-left
        /// button.
        /// </summary>
        public delegate void delRightClick(object sender, EventArgs e);
        public event delRightClick RightClick;
        /// <summary>
        /// Each position setter repaints at once because OnPaint reads these fields directly.
        /// </summary>
        [Browsable(true), Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public float IconTop
        {
            get { return m_IconTop; }
            set
            {
                m_IconTop = value;
                Refresh();
            }
        }
        [Browsable(true), Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool UseIconTop
        {
            get { return m_UseIconTop; }
            set
            {
                m_UseIconTop = value;
                Refresh();
            }
        }
        [Browsable(true), Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public float IconLeft
        {
            get { return m_IconLeft; }
            set
            {
                m_IconLeft = value;
                Refresh();
            }
        }
        [Browsable(true), Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool UseIconLeft
        {
            get { return m_UseIconLeft; }
            set
            {
                m_UseIconLeft = value;
                Refresh();
            }
        }
        /// <summary>
        /// The icon setters swap m_Icon at once only when the button is already in that state, so a
        /// hover icon set while the mouse is elsewhere appears at the next hover.
        /// </summary>
        [Browsable(true), Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Drawing.Image HoverIcon
        {
            get { return m_HoverIcon; }
            set
            {
                m_HoverIcon = value;
                if (hover) { m_Icon = value; }
                Refresh();
            }
        }
        [Browsable(true), Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Drawing.Image DownIcon
        {
            get { return m_DownIcon; }
            set
            {
                m_DownIcon = value;
                if (down) { m_Icon = value; }
                Refresh();
            }
        }
        [Browsable(true), Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Drawing.Image NormalIcon
        {
            get { return m_NormalIcon; }
            set
            {
                m_NormalIcon = value;
                // A state counts as normal only with no hover, no press and Enabled true.
                if (!hover && !down && Enabled) { m_Icon = value; }
                Refresh();
            }
        }
        [Browsable(true), Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Drawing.Image DisabledIcon
        {
            get { return m_DisabledIcon; }
            set
            {
                m_DisabledIcon = value;
                if (!Enabled) { m_Icon = value; }
                Refresh();
            }
        }
        [Browsable(true), Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public float TextTop
        {
            get { return m_TextTop; }
            set
            {
                m_TextTop = value;
                Refresh();
            }
        }
        [Browsable(true), Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool UseTextTop
        {
            get { return m_UseTextTop; }
            set
            {
                m_UseTextTop = value;
                Refresh();
            }
        }
        [Browsable(true), Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public float TextLeft
        {
            get { return m_TextLeft; }
            set
            {
                m_TextLeft = value;
                Refresh();
            }
        }
        [Browsable(true), Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool UseTextLeft
        {
            get { return m_UseTextLeft; }
            set
            {
                m_UseTextLeft = value;
                Refresh();
            }
        }
        [Browsable(true), Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(1)]
        public int DownShiftToRight
        {
            get { return m_DownShiftToRight; }
            set
            {
                m_DownShiftToRight = value;
                Refresh();
            }
        }
        [Browsable(true), Category("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(1)]
        public int DownShiftToBottom
        {
            get { return m_DownShiftToBottom; }
            set
            {
                m_DownShiftToBottom = value;
                Refresh();
            }
        }

        /// <summary>
        /// The image setters update Image only when the button is in the matching state, and they
        /// do not call Refresh themselves.
        /// </summary>
        [Category("Appearance")]
        public Drawing.Image HoverImage
        {
            get { return m_HoverImage; }
            set
            {
                m_HoverImage = value;
                if (hover) { this.Image = value; }
            }
        }
        [Category("Appearance")]
        public Drawing.Image DownImage
        {
            get { return m_DownImage; }
            set
            {
                m_DownImage = value;
                if (down) { this.Image = value; }
            }
        }
        [Category("Appearance")]
        public Drawing.Image NormalImage
        {
            get { return m_NormalImage; }
            set
            {
                m_NormalImage = value;
                if (!hover && !down && Enabled) { this.Image = value; }
            }
        }
        [Category("Appearance")]
        public Drawing.Image DisabledImage
        {
            get { return m_DisabledImage; }
            set { m_DisabledImage = value; }
        }
        [Category("Appearance"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Drawing.Color NormalForeColor
        {
            get { return m_NormalForeColor; }
            set
            {
                m_NormalForeColor = value;
                // A disabled button keeps showing the disabled color, so the new normal color is
                // only stored until the button is enabled again.
                if (!Enabled) { this.ForeColor = m_DisabledForeColor; }
                else { this.ForeColor = value; }
                Refresh();
            }
        }
        [Category("Appearance"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Drawing.Color DownForeColor
        {
            get { return m_DownForeColor; }
            set
            {
                m_DownForeColor = value;
                Refresh();
            }
        }
        [Category("Appearance"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Drawing.Color HoverForeColor
        {
            get { return m_HoverForeColor; }
            set
            {
                m_HoverForeColor = value;
                Refresh();
            }
        }
        [Category("Appearance"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Drawing.Color DisabledForeColor
        {
            get { return m_DisabledForeColor; }
            set
            {
                m_DisabledForeColor = value;
                Refresh();
            }
        }
        /// <summary>
        /// Re-declared with designer attributes so Text shows in the property grid and is saved,
        /// since OnPaint draws it over the picture.
        /// </summary>
        [Category("Appearance"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }
        /// <summary>
        /// Declared with new, not override, so this look-switching setter runs only when Enabled is
        /// set through a cButton reference; setting it through a Control reference changes
        /// base.Enabled alone.
        /// </summary>
        [Category("Appearance"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public new bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                base.Enabled = value;
                if (!Enabled)
                {
                    this.ForeColor = m_DisabledForeColor;
                    if (m_DisabledFont != null) { this.Font = m_DisabledFont; }
                    if (m_DisabledImage != null) { this.Image = m_DisabledImage; }
                    if (m_DisabledIcon != null) { m_Icon = m_DisabledIcon; }
                }
                else
                {
                    // Re-enabling restores the look the current flags call for: pressed first,
                    // then hover, then normal, in the same order as OnMouseUp.
                    if (down)
                    {
                        this.ForeColor = m_DownForeColor;
                        if (m_DownFont != null) { this.Font = m_DownFont; }
                        if (m_DownImage != null && Image != m_DownImage) { Image = m_DownImage; }
                        if (m_DownIcon != null && this.m_Icon != m_DownIcon) { m_Icon = m_DownIcon; }
                    }
                    else if (hover)
                    {
                        this.ForeColor = m_HoverForeColor;
                        if (m_HoverFont != null) { this.Font = m_HoverFont; }
                        if (m_HoverImage != null) { Image = m_HoverImage; }
                        else { Image = m_NormalImage; }
                        if (m_HoverIcon != null) { m_Icon = m_HoverIcon; }
                        else { m_Icon = m_NormalIcon; }
                    }
                    else
                    {
                        this.ForeColor = m_NormalForeColor;
                        if (m_NormalFont != null) { this.Font = m_NormalFont; }
                        if (m_NormalImage != null) { Image = m_NormalImage; }
                        if (m_NormalIcon != null) { m_Icon = m_NormalIcon; }
                    }
                }
            }
        }
        [Category("Appearance"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override Drawing.Font Font
        {
            get { return base.Font; }
            set { base.Font = value; }
        }
        [Category("Appearance"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Drawing.Font NormalFont
        {
            get { return m_NormalFont; }
            set
            {
                m_NormalFont = value;
                // Applies the normal font at once, whatever state the button is in.
                base.Font = m_NormalFont;
                Refresh();
            }
        }
        [Category("Appearance"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Drawing.Font DownFont
        {
            get { return m_DownFont; }
            set
            {
                m_DownFont = value;
                Refresh();
            }
        }
        [Category("Appearance"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Drawing.Font HoverFont
        {
            get { return m_HoverFont; }
            set
            {
                m_HoverFont = value;
                Refresh();
            }
        }
        [Category("Appearance"), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Drawing.Font DisabledFont
        {
            get { return m_DisabledFont; }
            set
            {
                m_DisabledFont = value;
                Refresh();
            }

        }
        /// <summary>
        /// The base picture properties are hidden from the designer and not serialized because the
        /// state images drive Image; the wrappers only forward to the base.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Drawing.Image Image
        {
            get { return base.Image; }
            set { base.Image = value; }
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new ImageLayout BackgroundImageLayout
        {
            get { return base.BackgroundImageLayout; }
            set { base.BackgroundImageLayout = value; }
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Drawing.Image BackgroundImage
        {
            get { return base.BackgroundImage; }
            set { base.BackgroundImage = value; }
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new bool WaitOnLoad
        {
            get { return base.WaitOnLoad; }
            set { base.WaitOnLoad = value; }
        }
        public new PictureBoxSizeMode SizeMode
        {
            get { return base.SizeMode; }
            set { base.SizeMode = value; }
        }
        public new BorderStyle BorderStyle
        {
            get { return base.BorderStyle; }
            set { base.BorderStyle = value; }
        }
        /// <summary>
        /// Passed to the form found through FindForm when the button is clicked; None leaves the
        /// form's DialogResult untouched.
        /// </summary>
        public DialogResult DialogResult
        {
            get { return m_DialogResult; }
            set { m_DialogResult = value; }
        }
        /// <summary>
        /// Part of IButtonControl: the form calls it to say whether this is its default button, and
        /// the flag is only stored.
        /// </summary>
        public void NotifyDefault(bool value)
        {
            isDefault = value;
        }
        /// <summary>
        /// Forms call this through IButtonControl, and the keyboard path calls it too. It sets
        /// DialogResult itself, then calls base.OnClick directly, skipping this class's OnClick, so
        /// it raises Click and never RightClick.
        /// </summary>
        public void PerformClick()
        {
            Form form = FindForm();
            // Setting a form's DialogResult to anything but None closes a form shown with
            // ShowDialog.
            if (form != null && m_DialogResult != DialogResult.None) { form.DialogResult = m_DialogResult; }
            base.OnClick(EventArgs.Empty);
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Every mouse move reapplies the look, so the reference checks below avoid reassigning
            // an image or icon that is already shown.
            hover = true;
            if (down)
            {
                this.ForeColor = m_DownForeColor;
                if (m_DownFont != null) { this.Font = m_DownFont; }
                if (m_DownImage != null && Image != m_DownImage) { Image = m_DownImage; }
                if (m_DownIcon != null && this.m_Icon != m_DownIcon) { m_Icon = m_DownIcon; }
            }
            else
            {
                this.ForeColor = m_HoverForeColor;
                if (m_HoverFont != null) { this.Font = m_HoverFont; }
                // Without a hover image or icon the normal one is shown, so an unset hover state
                // still shows a picture.
                if (m_HoverImage != null) { Image = m_HoverImage; } else { Image = m_NormalImage; }
                if (m_HoverIcon != null) { m_Icon = m_HoverIcon; } else { m_Icon = m_NormalIcon; }
            }
            base.OnMouseMove(e);
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            hover = false;
            // Leaving resets to the normal look unconditionally, without checking the pressed or
            // enabled state.
            Font = m_NormalFont;
            ForeColor = m_NormalForeColor;
            Image = m_NormalImage;
            m_Icon = m_NormalIcon;
            base.OnMouseLeave(e);
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A null event comes from the space key and counts as a left press.
            if (e != null && e.Button != MouseButtons.Left)
            {
                bOtherButton = true;
            }
            if (!bOtherButton)
            {
                // Focus moves here so PreProcessMessage receives the later key messages.
                this.Focus();
                // Passing null first clears down and bOtherButton and restores the resting look
                // without raising MouseUp; the pressed look is then laid over it.
                OnMouseUp(null);
                down = true;
                this.ForeColor = m_DownForeColor;
                if (m_DownFont != null) { this.Font = m_DownFont; }
                if (m_DownImage != null) { Image = m_DownImage; }
                if (m_DownIcon != null) { m_Icon = m_DownIcon; }
            }
            // base.OnMouseDown runs for every press, including non-left ones, so MouseDown
            // handlers see all buttons.
            base.OnMouseDown(e);
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Clearing both flags here ends any press, whether it came from the mouse, the space
            // key, Escape, Tab or a loss of focus.
            down = false;
            bOtherButton = false;
            if (Enabled)
            {
                // hover is still true when the release happens over the control, so the button
                // returns to its hover look rather than the normal one.
                if (hover)
                {
                    ForeColor = m_HoverForeColor;
                    if (m_HoverFont != null) { Font = m_HoverFont; }
                    if (m_HoverImage != null) { Image = m_HoverImage; }
                    else { Image = m_NormalImage; }
                    if (m_HoverIcon != null) { m_Icon = m_HoverIcon; } else { m_Icon = m_NormalIcon; }
                }
                else
                {
                    base.ForeColor = m_NormalForeColor;
                    if (m_NormalFont != null) { this.Font = m_NormalFont; }
                    Image = m_NormalImage;
                    m_Icon = m_NormalIcon;
                }
            }
            else
            {
                // When no disabled image or icon is set, the disabled state falls back to the
                // normal image and icon.
                base.ForeColor = m_DisabledForeColor;
                if (m_DisabledFont != null) { this.Font = m_DisabledFont; }
                if (m_DisabledImage != null) { Image = m_DisabledImage; }
                else { Image = m_NormalImage; }
                if (m_DisabledIcon != null) { m_Icon = m_DisabledIcon; }
                else { m_Icon = m_NormalIcon; }
            }
            // Only a real release raises MouseUp; the calls that reset the look pass null.
            if (e != null) { base.OnMouseUp(e); }
        }
        public override bool PreProcessMessage(ref Message msg)
        {
            // Key up (0x101). Space ends the press and clicks, Escape or Tab only ends it; a
            // space release is swallowed.
            if (msg.Msg == 0x101)
            {
                // A key release while no space press is in progress changes nothing here.
                if (holdingSpace)
                {
                    // WParam holds the virtual-key code: 32 is space, 27 Escape, 9 Tab and 13
                    // Enter.
                    if ((int)msg.WParam == 32)
                    {
                        // The pressed look is cleared before PerformClick raises Click.
                        OnMouseUp(null);
                        PerformClick();
                    }
                    else if ((int)msg.WParam == 27 || (int)msg.WParam == 9)
                    {
                        // Escape or Tab cancels the press without a click.
                        holdingSpace = false;
                        OnMouseUp(null);
                    }
                }
                // Returning true consumes only the keys handled here; other keys go on to the form.
                if ((int)msg.WParam == 32) { return true; }
            }
            else if (msg.Msg == 0x100)
            {
                // Key down (0x100): space shows the pressed look and waits for its release to
                // click, while Enter clicks at once.
                if ((int)msg.WParam == 32)
                {
                    holdingSpace = true;
                    // Auto-repeat sends more key downs while space is held; each one goes through
                    // OnMouseDown again, which resets the look and presses anew.
                    OnMouseDown(null);
                }
                else if ((int)msg.WParam == 13)
                {
                    PerformClick();
                }
                // Enter is consumed as well as space, so a key that clicked here is not also
                // handled by the form.
                if ((int)msg.WParam == 32 || (int)msg.WParam == 13) { return true; }
            }
            return base.PreProcessMessage(ref msg);
        }
        /// <summary>
        /// Losing focus mid-press cancels the press without a click, so the button cannot stay
        /// drawn as pressed.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            holdingSpace = false;
            OnMouseUp(null);
            base.OnLostFocus(e);
        }
        public cButton()
            : base()
        {
            m_DownShiftToRight = 1;
            m_DownShiftToBottom = 1;
            // Double buffering with all painting done in WM_PAINT draws the picture, text and icon
            // in one pass, which keeps the frequent Refresh calls from flickering.
            DoubleBuffered = true;
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }
        protected override void OnPaint(PaintEventArgs pe)
        {
            // ClearType grid fitting applies to the DrawString call below; base.OnPaint draws the
            // picture first so the text and icon land on top of it.
            pe.Graphics.TextRenderingHint = Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            base.OnPaint(pe);

            if (!string.IsNullOrEmpty(Text) && pe != null && Font != null)
            {
                Drawing.SolidBrush brush = new Drawing.SolidBrush(ForeColor);

                // Measuring with the current Font, which may be a state font, keeps centered text
                // centered when the state fonts differ in size.
                Drawing.SizeF size = pe.Graphics.MeasureString(Text, Font);

                Drawing.PointF loc = new Drawing.PointF();
                if (m_UseTextTop)
                {
                    loc.Y = m_TextTop;
                }
                else
                {
                    // Height / 2 is integer division: for Height 25 and a text height of 13.5, the
                    // top is 12 - 6.75 = 5.25.
                    loc.Y = (Height / 2) - (size.Height / 2);
                }
                if (m_UseTextLeft)
                {
                    loc.X = m_TextLeft;
                }
                else
                {
                    loc.X = (Width / 2) - (size.Width / 2);
                }

                // Only the text shifts while pressed; the icon below stays where it is.
                if (down)
                {
                    loc.X += m_DownShiftToRight;
                    loc.Y += m_DownShiftToBottom;
                }

                pe.Graphics.DrawString(Text, Font, brush, loc);
            }

            if (pe != null && m_Icon != null)
            {
                Drawing.PointF loc = new Drawing.PointF();
                // Both halves are integers here, so odd sizes round down: Height 25 with a
                // 16-pixel icon gives 12 - 8 = 4.
                if (m_UseIconTop) { loc.Y = m_IconTop; } else { loc.Y = (this.Height / 2) - (m_Icon.Height / 2); }
                if (m_UseIconLeft) { loc.X = m_IconLeft; } else { loc.X = (this.Width / 2) - (m_Icon.Width / 2); }

                // The icon is drawn at its own size, with no scaling to the control.
                pe.Graphics.DrawImage(m_Icon, new Drawing.RectangleF(loc.X, loc.Y, m_Icon.Width, m_Icon.Height));
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            // OnPaint draws the text rather than the base, so a text change needs an explicit
            // repaint.
            Refresh();
            base.OnTextChanged(e);
        }

        protected override void OnClick(EventArgs e)
        {
            // A non-left press, flagged in OnMouseDown, is reported only through RightClick and
            // does not set DialogResult.
            if (!bOtherButton)
            {
                Form form = FindForm();
                if (form != null && m_DialogResult != DialogResult.None) { form.DialogResult = m_DialogResult; }
                base.OnClick(e);
            }
            else
            {
                if (RightClick != null) { RightClick(this, e); }
            }
        }
    }
}
