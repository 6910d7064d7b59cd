/*
 * Implements an image-based radio button on top of PictureBox. It swaps Image, ForeColor and Font
 * among normal, hover, down and disabled sets as the mouse, keyboard, focus and Enabled change,
 * then draws Text centred over the image. The private flags hover, down, bOtherButton and
 * holdingSpace carry the interaction state between handlers. Many handlers restore the right look
 * by calling OnMouseUp(null). A left click on an unchecked button reaches UpdateState, which
 * unchecks and restyles siblings that share the parent and GroupName, then gives this button the
 * down look and DownHeight. Once checked, mouse handlers keep the down look.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace System.Windows.Forms
{
    public class cRadioButton : PictureBox, IButtonControl
    {
        /// <summary>
        /// Signature of the RightClick event. OnClick raises that event in place of Click when the
        /// press that ended in the click used a non-left button.
        /// </summary>
        public delegate void delRightClick(object sender, EventArgs e);
        public event delRightClick RightClick;
        /// <summary>
        /// Starts as DialogResult.None. It is only stored and returned through the DialogResult
        /// property.
        /// </summary>
        private DialogResult m_DialogResult = default(DialogResult);

        /// <summary>
        /// Both heights are taken from the initial Height, so UpdateState leaves the height
        /// unchanged until NormalHeight or DownHeight is set to a different value.
        /// </summary>
        public cRadioButton()
        {
            m_NormalHeight = this.Height;
            m_DownHeight = this.Height;

            this.DoubleBuffered = true;
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        private System.Drawing.Image m_HoverImage = null;
        [System.ComponentModel.Category("Appearance")]
        public System.Drawing.Image HoverImage
        {
            get { return m_HoverImage; }
            // The new image is shown right away only while the pointer is over the button.
            // Otherwise it is stored until OnMouseMove or OnMouseUp picks it.
            set
            {
                m_HoverImage = value;
                if (hover)
                {
                    Image = value;
                }
                Refresh();
            }
        }

        private System.Drawing.Image m_DownImage = null;
        [System.ComponentModel.Category("Appearance")]
        public System.Drawing.Image DownImage
        {
            get { return m_DownImage; }
            // The new image is shown right away only while a press is in progress. Otherwise
            // UpdateState, OnMouseDown and the other handlers apply it later.
            set
            {
                m_DownImage = value;
                if (down)
                {
                    Image = value;
                }
                Refresh();
            }
        }

        private System.Drawing.Image m_NormalImage = null;
        [System.ComponentModel.Category("Appearance")]
        public System.Drawing.Image NormalImage
        {
            get { return m_NormalImage; }
            // The new image is shown right away only when the button is idle and enabled: not
            // hovered, not pressed.
            set
            {
                m_NormalImage = value;
                if (hover == false && down == false && Enabled == true)
                {
                    Image = value;
                }
                Refresh();
            }
        }

        private System.Drawing.Image m_DisabledImage = null;
        [System.ComponentModel.Category("Appearance")]
        public System.Drawing.Image DisabledImage
        {
            get { return m_DisabledImage; }
            // The new image is shown right away only if the button is disabled. The Enabled setter
            // and OnMouseUp apply it later.
            set
            {
                m_DisabledImage = value;
                if (Enabled == false)
                {
                    Image = value;
                }
                Refresh();
            }
        }

        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        private System.Drawing.Color m_NormalForeColor = default(System.Drawing.Color);
        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public System.Drawing.Color NormalForeColor
        {
            get { return m_NormalForeColor; }
            // Unlike the other state colours, this one is applied to ForeColor at once, whatever
            // the current state.
            set
            {
                m_NormalForeColor = value;
                ForeColor = value;
                Refresh();
            }
        }

        private System.Drawing.Color m_DownForeColor = default(System.Drawing.Color);
        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public System.Drawing.Color DownForeColor
        {
            get { return m_DownForeColor; }
            set
            {
                m_DownForeColor = value;
                Refresh();
            }
        }

        private System.Drawing.Color m_HoverForeColor = default(System.Drawing.Color);
        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public System.Drawing.Color HoverForeColor
        {
            get { return m_HoverForeColor; }
            set
            {
                m_HoverForeColor = value;
                Refresh();
            }
        }

        private System.Drawing.Color m_DisabledForeColor = default(System.Drawing.Color);
        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public System.Drawing.Color DisabledForeColor
        {
            get { return m_DisabledForeColor; }
            set
            {
                m_DisabledForeColor = value;
                Refresh();
            }
        }

        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override System.Drawing.Font Font { 
            get
            {
                return base.Font;
            }
            // Any font except the hover, down or disabled one also becomes NormalFont, so a plain
            // Font assignment sets the normal look. For null, NormalFont is read back from
            // base.Font, which then returns the ambient font inherited from the parent.
            set
            {
                base.Font = value;
                if (value == null || (value != m_HoverFont && value != m_DownFont && value != m_DisabledFont))
                {
                    NormalFont = Font;
                }
                Refresh();
            }
        }

        private System.Drawing.Font m_NormalFont = null;
        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public System.Drawing.Font NormalFont { 
            get { return m_NormalFont; }
            // Only stored here. OnMouseLeave, OnMouseUp and the Enabled setter apply it, and
            // UpdateState copies it to unchecked siblings.
            set
            {
                m_NormalFont = value;
                Refresh();
            }
        }

        private System.Drawing.Font m_DownFont = null;
        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public System.Drawing.Font DownFont
        {
            get { return m_DownFont; }
            set
            {
                m_DownFont = value;
                Refresh();
            }
        }

        private System.Drawing.Font m_HoverFont = null;
        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public System.Drawing.Font HoverFont
        {
            get { return m_HoverFont; }
            set
            {
                m_HoverFont = value;
                Refresh();
            }
        }

        private System.Drawing.Font m_DisabledFont = null;
        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public System.Drawing.Font DisabledFont
        {
            get { return m_DisabledFont; }
            set
            {
                m_DisabledFont = value;
                Refresh();
            }
        }

        private int m_NormalHeight = 0;
        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int NormalHeight
        {
            get { return m_NormalHeight; }
            // Only stored. UpdateState applies it to the siblings it unchecks; this button's value
            // is used, not each sibling's own.
            set
            {
                m_NormalHeight = value;
            }
        }

        private int m_DownHeight = 0;
        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int DownHeight
        {
            get { return m_DownHeight; }
            // Only stored. UpdateState applies it to this button when the button becomes checked.
            set
            {
                m_DownHeight = value;
            }
        }

        /// <summary>
        /// hover is set by OnMouseMove and cleared by OnMouseLeave or disabling. down lasts from a
        /// left press until OnMouseUp, Checked = false or disabling. holdingSpace is set by a space
        /// key-down and cleared on Escape/Tab release or focus loss.
        /// </summary>
        private bool hover = false;
        private bool down = false;
        private bool isDefault = false;
        private bool holdingSpace = false;

        /// <summary>
        /// Set by a press with any button other than the left one. WinForms raises Click before
        /// MouseUp on release, so OnClick still sees it set, and OnMouseUp then clears it.
        /// </summary>
        private bool bOtherButton = false;
        /// <summary>
        /// A null e comes from the space key in PreProcessMessage and is treated as a left press.
        /// While the button is checked, nothing happens and base.OnMouseDown is not called, so no
        /// MouseDown event is raised.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e != null)
            {
                if (e.Button != MouseButtons.Left)
                {
                    bOtherButton = true;
                }
            }
            if (m_Checked == false)
            {
                if (bOtherButton == false)
                {
                    ForeColor = m_DownForeColor;
                    if (m_DownFont != null)
                    {
                        Font = m_DownFont;
                    }

                    if (m_DownImage != null)
                    {
                        Image = m_DownImage;
                    }
                    // OnMouseUp(null) is called before down is set so it clears any stale state
                    // without undoing the down look, and without raising MouseUp.
                    this.Focus();
                    // Because down is still false here, OnMouseUp(null) restyles to the hover or
                    // normal look and clears bOtherButton. The down look set just above would be
                    // replaced, except for the properties the down set leaves null.
                    this.OnMouseUp(null);
                    down = true;
                    this.Refresh();
                }

                base.OnMouseDown (e);
            }
        }

        /// <summary>
        /// A non-left click raises RightClick and returns before base.OnClick, so Click is not
        /// raised. A checked button still raises Click but does not rerun UpdateState.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            if(bOtherButton)
            {

                if (RightClick != null)
                {
                    RightClick(this, e);
                }
                return;
            }

            // Selecting is done here, not on mouse-down, so the button only becomes checked when
            // WinForms confirms a full click.
            if (m_Checked == false)
            {
                UpdateState();
            }



            base.OnClick(e);
        }

        private bool m_Checked = false;
        [System.ComponentModel.Category("Appearance")][System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)][System.ComponentModel.Browsable(true)]
        public bool Checked
        {
            get { return m_Checked; }
            set
            {
                // Setting true runs UpdateState unless this instance is already inside it. Setting
                // false only clears down and leaves the current look until the next mouse, focus
                // or Enabled change.
                m_Checked = value;
                if (m_Checked)
                {
                    // Without a Parent, UpdateState does nothing, so Checked reads true but the
                    // down look and DownHeight are not applied.
                    if (m_UpdatingState == false)
                    {
                        UpdateState();
                    }
                }
                else
                {
                    down = false;
                }
            }
        }

        private string m_GroupName;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [System.ComponentModel.Category("Design")][System.ComponentModel.Browsable(true)]
        public string GroupName
        {
            get { return m_GroupName; }
            set
            {
                m_GroupName = value;
            }
        }

        private bool m_UpdatingState = false;
        /// <summary>
        /// Scans only the direct children of Parent, not nested containers. m_UpdatingState is
        /// raised for the whole pass so any Checked = true during it does not start another pass.
        /// Any exception is swallowed after the flag is cleared, so a failure partway leaves
        /// earlier siblings unchecked and this button not yet checked.
        /// </summary>
        private void UpdateState()
        {
            if (this.Parent != null)
            {
                try
                {
                    m_UpdatingState = true;

                    //Loop through parent's controls uncheking others in the same group
                    foreach (System.Windows.Forms.Control c in this.Parent.Controls)
                    {
                        if (c is cRadioButton)
                        {
                            cRadioButton rb = (cRadioButton)c;
                            // Siblings are matched by GroupName, skipping this button itself. A
                            // null GroupName matches other null GroupNames.
                            if (rb.GroupName == this.GroupName && rb != this)
                            {
                                // Setting Checked false on a sibling only clears its down flag, so
                                // its look is reset by the lines that follow.
                                rb.Checked = false;
                                // Disabled siblings keep their disabled image, font and colour;
                                // only their height is reset. Enabled siblings get their own
                                // NormalImage but this button's normal font and colour.
                                if (rb.Enabled == true)
                                {
                                    rb.Image = rb.NormalImage;
                                    rb.Font = m_NormalFont;
                                    rb.ForeColor = m_NormalForeColor;
                                }
                                rb.Height = m_NormalHeight;
                            }
                        }
                    }


                    //Set Current Value
                    m_Checked = true;
                    // m_Checked was assigned directly above, not through Checked, so the Checked
                    // setter does not call back into UpdateState.
                    ForeColor = m_DownForeColor;
                    if (m_DownFont != null)
                    {
                        Font = m_DownFont;
                    }
                    if (m_DownImage != null)
                    {
                        Image = m_DownImage;
                    }
                    // Example: with NormalHeight 30 and DownHeight 36, this button grows to 36 and
                    // every unchecked sibling in the group shrinks to 30.
                    this.Height = m_DownHeight;

                    m_UpdatingState = false;
                }
                catch (Exception)
                {
                    m_UpdatingState = false;
                }
            }
        }

        /// <summary>
        /// Runs on each move over the control. While a press is held, the down look stays even as
        /// the pointer moves. A checked button keeps reasserting the down look.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (m_Checked == false)
            {
                hover = true;
                if (down == true)
                {
                    ForeColor = m_DownForeColor;
                    if (m_DownFont != null)
                    {
                        Font = m_DownFont;
                    }
                    if (m_DownImage != null && Image != m_DownImage)
                    {
                        Image = m_DownImage;
                    }
                }
                else
                {
                    // Hover look. When no hover image is set, NormalImage is shown so a stale down
                    // or disabled image is replaced.
                    _= m_HoverForeColor;
                    ForeColor = m_HoverForeColor;
                    if (m_HoverFont != null)
                    {
                        Font = m_HoverFont;
                    }
                    if (m_HoverImage != null)
                    {
                        Image = m_HoverImage;
                    }
                    else
                    {
                        Image = m_NormalImage;
                    }
                }

            }
            else
            {
                ForeColor = m_DownForeColor;
                if (m_DownFont != null)
                {
                    Font = m_DownFont;
                }
                if (m_DownImage != null && Image != m_DownImage)
                {
                    Image = m_DownImage;
                }
            }
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Unchecked buttons return to the normal set. Assigning a null m_NormalFont goes through
        /// the Font override, so the ambient font is applied and also stored as NormalFont.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            if (m_Checked == false)
            {
                hover = false;
                Font = m_NormalFont;
                ForeColor = m_NormalForeColor;
                Image = m_NormalImage;
            }
            else
            {
                ForeColor = m_DownForeColor;
                if (m_DownFont != null)
                {
                    Font = m_DownFont;
                }
                if (m_DownImage != null && Image != m_DownImage)
                {
                    Image = m_DownImage;
                }
            }
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Also used as a reset with a null e, by OnMouseDown, PreProcessMessage and OnLostFocus.
        /// bOtherButton is cleared even when the button is checked. A checked button does no
        /// restyling and raises no MouseUp.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            bOtherButton = false;
            if (m_Checked == false)
            {
                down = false;
                // Branch order decides the look: disabled first, then hover, then normal. Example:
                // a release over an enabled, hovered button gives the hover image, colour and
                // font.
                if (this.Enabled == false)
                {
                    if (m_DisabledImage != null && Image != m_DisabledImage)
                    {
                        Image = m_DisabledImage;
                    }
                    ForeColor = m_DisabledForeColor;
                    if (m_DisabledFont != null)
                    {
                        Font = m_DisabledFont;
                    }

                }
                else if (hover == true)
                {
                    if (m_HoverImage != null && Image != m_HoverImage)
                    {
                        Image = m_HoverImage;
                    }
                    ForeColor = m_HoverForeColor;
                    if (m_HoverFont != null)
                    {
                        Font = m_HoverFont;
                    }

                }
                else
                {
                    if (Image != m_NormalImage)
                    {
                        Image = m_NormalImage;
                    }
                    ForeColor = m_NormalForeColor;
                    if (m_NormalFont != null)
                    {
                        Font = m_NormalFont;
                    }

                }
                this.Refresh();
                // Only a real release raises MouseUp; the calls that reset the look pass null.
                if (e != null)
                    base.OnMouseUp(e);
            }
        }

        /// <summary>
        /// Re-declared with new so they can be redeclared here. They pass straight through to
        /// PictureBox.
        /// </summary>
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
        /// Hidden from the property grid and not serialized, because the shown image is driven by
        /// the four state images.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        public new Image Image
        {
            get { return base.Image; }
            set { base.Image = value; }
        }

        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        public new ImageLayout BackgroundImageLayout
        {
            get { return base.BackgroundImageLayout; }
            set { base.BackgroundImageLayout = value; }
        }

        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        public new Image BackgroundImage
        {
            get { return base.BackgroundImage; }
            set { base.BackgroundImage = value; }
        }
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [System.ComponentModel.Browsable(false)]
        public new bool WaitOnLoad
        {
            get { return base.WaitOnLoad; }
            set { base.WaitOnLoad = value; }
        }

        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)][System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Appearance")]
        public new bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                base.Enabled = value;
                // Disabling drops any press or hover state, then applies the disabled set.
                // Enabling picks the down, hover or normal set in that order of priority.
                if (Enabled == false)
                {
                    down = false;
                    hover = false;
                    _= m_DisabledForeColor;
                    ForeColor = m_DisabledForeColor;
                    if (m_DisabledFont != null)
                    {
                        Font = m_DisabledFont;
                    }
                    if (m_DisabledImage != null)
                    {
                        Image = m_DisabledImage;
                    }
                }
                else if (down == true)
                {
                    ForeColor = m_DownForeColor;
                    if (m_DownFont != null)
                    {
                        Font = m_DownFont;
                    }
                    if (m_DownImage != null && Image != m_DownImage)
                    {
                        Image = m_DownImage;
                    }
                }
                else if (hover == true)
                {
                    _= m_HoverForeColor;
                    ForeColor = m_HoverForeColor;
                    if (m_HoverFont != null)
                    {
                        Font = m_HoverFont;
                    }
                    if (m_HoverImage != null)
                    {
                        Image = m_HoverImage;
                    }
                    else
                    {
                        Image = m_NormalImage;
                    }
                }
                else
                {
                    ForeColor = m_NormalForeColor;
                    if (m_NormalFont != null)
                    {
                        Font = m_NormalFont;
                    }
                    if (m_NormalImage != null)
                    {
                        Image = m_NormalImage;
                    }
                }
            }
        }

        #region IButtonControl Members

        /// <summary>
        /// Called by a form to mark this as its default button. The value is only stored.
        /// </summary>
        public void NotifyDefault(bool value)
        {
            isDefault = value;
        }

        /// <summary>
        /// Part of IButtonControl. The value is stored and returned, with no other use in the code
        /// shown.
        /// </summary>
        public System.Windows.Forms.DialogResult DialogResult
        {
            get
            {
                return m_DialogResult;
            }
            set
            {
                m_DialogResult = value;
            }
        }

        /// <summary>
        /// Calls base.OnClick directly, so the Click event is raised but this class's OnClick
        /// override does not run. A keyboard click therefore neither checks the button nor unchecks
        /// siblings.
        /// </summary>
        public void PerformClick()
        {
            base.OnClick(EventArgs.Empty);
        }

        /// <summary>
        /// Handles keys before normal dispatch: 0x100 is key-down and 0x101 key-up. Space down
        /// shows the pressed look and space up clicks; Escape or Tab on release cancels. Enter
        /// clicks at once. Only space and Enter are consumed by returning true; other keys pass on
        /// to normal handling.
        /// </summary>
        public override bool PreProcessMessage(ref Message msg)
        {
            if (msg.Msg == 0x101)
            {
                if (holdingSpace)
                {
                    if (msg.WParam == (IntPtr)32)
                    {
                        // The look is reset before the click, so the pressed look from the space
                        // key-down is gone when Click handlers run.
                        OnMouseUp(null);
                        PerformClick();
                    }
                    else if (msg.WParam == (IntPtr)27 || msg.WParam == (IntPtr)9)
                    {
                        // Escape or Tab while space is held cancels the press: the look is reset
                        // with no click. These keys are not consumed and still reach base
                        // handling.
                        holdingSpace = false;
                        OnMouseUp(null);
                    }
                }
                if (msg.WParam == (IntPtr)32)
                    return true;
            }
            else if (msg.Msg == 0x100)
            {
                if (msg.WParam == (IntPtr)32)
                {
                    holdingSpace = true;
                    // Gives an unchecked button the pressed look on space key-down, using the
                    // null-event path of OnMouseDown.
                    OnMouseDown(null);
                }
                else if (msg.WParam == (IntPtr)13)
                {
                    PerformClick();
                }
                if (msg.WParam == (IntPtr)32 || msg.WParam == (IntPtr)13)
                    return true;
            }
            return base.PreProcessMessage(ref msg);
        }

        /// <summary>
        /// If focus leaves while space is held, the held press is dropped and the look reset, so an
        /// unchecked button does not stay pressed. A checked button keeps its look.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            if (m_Checked == false)
            {
                holdingSpace = false;
                OnMouseUp(null);
            }
            base.OnLostFocus(e);
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            // The hint is set before base painting, so the image and the text drawn afterward
            // share the same Graphics settings.
            pe.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

            base.OnPaint(pe);

            // Text is drawn after base.OnPaint so it lands on top of the image. A new brush in the
            // current ForeColor is made for each paint and disposed after use.
            if (!string.IsNullOrEmpty(this.Text))
            {
                if(pe != null)
                {
                    if(this.Font != null)
                    {
                        SolidBrush b = new SolidBrush(this.ForeColor);

                        SetText(pe, b);
                        b.Dispose();
                    }
                }
                    
            }
            
        }

        //TEXT  

        private void SetText(PaintEventArgs e, Brush b)
        {
            // Centres the text in the control using integer halves of Width and Height. Example:
            // Width 121, Height 40, text measured 50×14 → x = 60 − 25 = 35, y = 20 − 7 = 13. The
            // result is the same whether or not an Image is set.
            float x;
            float y;

            System.Drawing.SizeF sizeText = e.Graphics.MeasureString(this.Text, this.Font);
            
            if (this.Image != null)
            {
                x = Width / 2 - sizeText.Width / 2;
                y = Height / 2 - sizeText.Height / 2;
            }
            else
            {
                x = Width / 2 - sizeText.Width / 2F;
                y = Height / 2 - sizeText.Height / 2F;
            }

            if (this.Image != null)
            {
                PointF startpoint = new PointF(this.Width / 2 - sizeText.Width / 2, this.Height / 2 - sizeText.Height / 2);

                e.Graphics.DrawString(this.Text, this.Font, b, startpoint);
            }
            else
            {
                PointF startpoint = new PointF(x, y);
                e.Graphics.DrawString(this.Text, this.Font, b, startpoint);
            }
        }

        /// <summary>
        /// Repaints at once so the centred text matches the new string before TextChanged handlers
        /// run.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            Refresh();
            base.OnTextChanged(e);
        }

        #endregion
    }
}
