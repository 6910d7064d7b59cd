/*
 * A tab button built on PictureBox that works as one of a set of mutually exclusive tabs under the
 * same parent. Clicking an unchecked tab unchecks each checked sibling cResultTabButton that has
 * the same GroupName and a different Name, then checks itself, takes its down look and grows by
 * IncreaseTop and IncreaseBottom. There are four look sets (normal, hover, down, disabled), each
 * holding an image, icon, fore color, font, subheading font and subheading color. The mouse,
 * keyboard, focus, Checked and Enabled handlers copy the set for the current state into the live
 * Image, m_Icon, ForeColor, Font and subheading fields. OnPaint draws from those live values, and
 * UpdateButton reverses the growth when the tab is unchecked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace System.Windows.Forms
{
    public partial class cResultTabButton : PictureBox, IButtonControl
    {

        private DialogResult m_DialogResult;
        /// <summary>
        /// Per-state images; the live one is the PictureBox Image, which the state handlers copy
        /// from these. Most handlers skip a null entry, but OnMouseLeave, the hover fallbacks and
        /// the unchecked normal branches copy NormalImage even when it is null.
        /// </summary>
        private Image m_HoverImage;
        private Image m_DownImage;
        private Image m_NormalImage;
        private Image m_DisabledImage;

        /// <summary>
        /// hover is set while the pointer is over an unchecked tab and cleared by OnMouseLeave,
        /// Checked = false and disabling. down is set from a left or space press until the matching
        /// release. holdingSpace marks a space press that has not yet been released, cancelled or
        /// ended by losing focus.
        /// </summary>
        private bool hover, down, isDefault, holdingSpace;
        /// <summary>
        /// Tabs under one parent with equal GroupName values are mutually exclusive; the comparison
        /// uses string ==, so it is exact and case-sensitive, and tabs whose GroupName is null form
        /// one group together.
        /// </summary>
        private string m_GroupName;
        /// <summary>
        /// True for the selected tab; set by UpdateState or the Checked setter and cleared by
        /// Checked = false.
        /// </summary>
        private bool m_Checked;
        /// <summary>
        /// Set on the tab running UpdateState while it unchecks its siblings; while it is true, the
        /// Checked setter does not call UpdateState again.
        /// </summary>
        private bool m_UpdatingState;
        /// <summary>
        /// Per-state text colors; ForeColor holds the live one.
        /// </summary>
        private Color m_NormalForeColor;
        private Color m_DownForeColor;
        private Color m_HoverForeColor;
        private Color m_DisabledForeColor;
        /// <summary>
        /// Per-state fonts; Font holds the live one. In design mode every assignment to Font,
        /// including those made by the state handlers, is also copied into NormalFont.
        /// </summary>
        private Font m_NormalFont;
        private Font m_DownFont;
        private Font m_HoverFont;
        private Font m_DisabledFont;
        /// <summary>
        /// Height that UpdateButton restores, and the base from which UpdateState builds the grown
        /// height.
        /// </summary>
        private int m_NormalHeight;
        private int m_DownHeight;
        /// <summary>
        /// Set by OnMouseDown for any button other than the left one and cleared at the start of
        /// OnMouseUp. While it is set, OnClick raises RightClick instead of checking the tab and
        /// raising Click, and OnMouseDown skips the down look.
        /// </summary>
        private bool bOtherButton;
        /// <summary>
        /// TextTop and TextLeft replace the centred position of the main text only when their Use
        /// flags are true.
        /// </summary>
        private float m_TextTop;
        private bool m_UseTextTop;
        private float m_TextLeft;
        private bool m_UseTextLeft;
        /// <summary>
        /// The live icon that OnPaint draws last, over the text. The handlers copy one of the four
        /// per-state icons into it. It is a plain field, so assigning it does not repaint by
        /// itself; the change shows on the next paint.
        /// </summary>
        private Image m_Icon;
        private Image m_DisabledIcon;
        private Image m_DownIcon;
        private Image m_HoverIcon;
        private Image m_NormalIcon;
        /// <summary>
        /// Fixed icon offsets, used only when the matching UseIcon flag is true; otherwise the icon
        /// is centred.
        /// </summary>
        private float m_IconLeft;
        private float m_IconTop;
        private bool m_UseIconLeft;
        private bool m_UseIconTop;
        /// <summary>
        /// Border that OnPaint draws on the left, top and right edges when the width is above zero;
        /// no bottom line is drawn.
        /// </summary>
        private int m_BorderWidth;
        private Color m_BorderColor;
        /// <summary>
        /// Pixels a checked tab grows upward, by moving Top up, and downward. For example, Top 100,
        /// NormalHeight 30, IncreaseTop 4 and IncreaseBottom 2 give a checked tab at Top 96 with
        /// Height 36.
        /// </summary>
        private int m_IncreaseTop;
        private int m_IncreaseBottom;
        /// <summary>
        /// True while the growth from UpdateState is in place. It stops a repeated UpdateState on
        /// an already checked tab from moving it again, and it lets UpdateButton move Top back only
        /// once.
        /// </summary>
        private bool bPositionAdjusted;
        /// <summary>
        /// Switches to the alternate paint path. A checked tab's background is cleared to white,
        /// and an unchecked tab draws only the left frame image at its native size instead of the
        /// three-part stretched frame.
        /// </summary>
        private bool m_DrawSinglePixelImage;
        /// <summary>
        /// The subheading is drawn only when this flag is true and SubHeading is neither null nor
        /// empty.
        /// </summary>
        private bool m_SubHeadingDisplay;
        private string m_SubHeading;
        /// <summary>
        /// m_SubHeadingForeColor and m_SubHeadingFont are the live subheading values, which the
        /// handlers fill from the per-state fields. When they are unset, OnPaint falls back to the
        /// normal values, then to Font, and writes the fallback back into the field.
        /// </summary>
        private Color m_SubHeadingForeColor;
        private Color m_SubHeadingNormalForeColor;
        private Color m_SubHeadingDownForeColor;
        private Color m_SubHeadingHoverForeColor;
        private Color m_SubHeadingDisabledForeColor;

        private Font m_SubHeadingFont;
        private Font m_SubHeadingNormalFont;
        private Font m_SubHeadingDownFont;
        private Font m_SubHeadingHoverFont;
        private Font m_SubHeadingDisabledFont;

        /// <summary>
        /// Fixed subheading offsets, each used only when its own Use flag is true.
        /// </summary>
        private float m_SubHeadingTextLeft;
        private float m_SubHeadingTextTop;
        private bool m_SubHeadingUseTextTop;
        private bool m_SubHeadingUseTextLeft;

        /// <summary>
        /// Raised from OnClick in place of Click when the press that led to the click was not the
        /// left button.
        /// </summary>
        public event delRightClick RightClick;

        /// <summary>
        /// Captures the current height as both NormalHeight and DownHeight, so a tab checked before
        /// NormalHeight is set grows from, and returns to, this starting height.
        /// </summary>
        public cResultTabButton()
        {
            // Starts empty rather than null; the subheading check in OnPaint treats the two the
            // same.
            m_SubHeading = string.Empty;

            this.m_NormalHeight = this.Height;
            this.m_DownHeight = this.Height;

            // AllPaintingInWmPaint together with optimized double buffering draws each frame off
            // screen with no separate background erase, which matters because almost every setter
            // calls Refresh.
            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.AllPaintingInWmPaint
                        | ControlStyles.OptimizedDoubleBuffer, true);
        }

        /// <summary>
        /// Read by UpdateState and UpdateButton, and by OnPaint when centring the text of a checked
        /// tab. The setter only repaints; it does not resize or move a tab that is already grown.
        /// </summary>
        [BrowsableAttribute(true), CategoryAttribute("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int IncreaseTop
        {
            get { return m_IncreaseTop; }
            set
            {
                m_IncreaseTop = value;
                this.Refresh();
            }
        }
        /// <summary>
        /// Added to the grown height, and subtracted together with IncreaseTop before centring the
        /// text of a checked tab.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), BrowsableAttribute(true), CategoryAttribute("Appearance")]
        public int IncreaseBottom
        {
            get { return m_IncreaseBottom; }
            set
            {
                m_IncreaseBottom = value;
                this.Refresh();
            }
        }
        /// <summary>
        /// Color of all three border lines; it has no effect while BorderWidth is zero or less.
        /// </summary>
        [BrowsableAttribute(true), CategoryAttribute("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color BorderColor
        {
            get { return m_BorderColor; }
            set
            {
                m_BorderColor = value;
                this.Refresh();
            }
        }
        /// <summary>
        /// Also the pen width. The right-hand line is placed at Width minus this value, so on a
        /// 100-wide tab with width 2 it runs at x 98.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), CategoryAttribute("Appearance"), BrowsableAttribute(true)]
        public int BorderWidth
        {
            get { return m_BorderWidth; }
            set
            {
                m_BorderWidth = value;
                this.Refresh();
            }
        }
        /// <summary>
        /// Icon Y when UseIconTop is true; otherwise the icon is centred vertically.
        /// </summary>
        [BrowsableAttribute(true), CategoryAttribute("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public float IconTop
        {
            get { return m_IconTop; }
            set
            {
                m_IconTop = value;
                this.Refresh();
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), BrowsableAttribute(true), CategoryAttribute("Appearance")]
        public bool UseIconTop
        {
            get { return m_UseIconTop; }
            set
            {
                m_UseIconTop = value;
                this.Refresh();
            }
        }
        /// <summary>
        /// Icon X when UseIconLeft is true; otherwise the icon is centred horizontally.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), CategoryAttribute("Appearance"), BrowsableAttribute(true)]
        public float IconLeft
        {
            get { return m_IconLeft; }
            set
            {
                m_IconLeft = value;
                this.Refresh();
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), BrowsableAttribute(true), CategoryAttribute("Appearance")]
        public bool UseIconLeft
        {
            get { return m_UseIconLeft; }
            set
            {
                m_UseIconLeft = value;
                this.Refresh();
            }
        }
        /// <summary>
        /// Becomes the live icon at once only while hover is set; otherwise the next hover change
        /// picks it up.
        /// </summary>
        [BrowsableAttribute(true), CategoryAttribute("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Image HoverIcon
        {
            get { return this.m_HoverIcon; }
            set
            {
                this.m_HoverIcon = value;
                if (hover)
                    this.m_Icon = value;

                this.Refresh();
            }
        }
        /// <summary>
        /// Applied at once only while down is set; a checked tab takes it from UpdateState or from
        /// the next mouse move or leave.
        /// </summary>
        [BrowsableAttribute(true), CategoryAttribute("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Image DownIcon
        {
            get { return this.m_DownIcon; }
            set
            {
                this.m_DownIcon = value;
                if (down)
                    this.m_Icon = value;

                this.Refresh();

            }
        }
        /// <summary>
        /// Applied at once only when neither hover nor down is set and the tab is enabled.
        /// </summary>
        [BrowsableAttribute(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), CategoryAttribute("Appearance")]
        public Image NormalIcon
        {
            get { return this.m_NormalIcon; }
            set
            {
                this.m_NormalIcon = value;
                if (!hover && !down && this.Enabled)
                    this.m_Icon = value;

                this.Refresh();
            }
        }
        /// <summary>
        /// Applied at once only while the tab is disabled.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), CategoryAttribute("Appearance"), BrowsableAttribute(true)]
        public Image DisabledIcon
        {
            get { return this.m_DisabledIcon; }
            set
            {
                this.m_DisabledIcon = value;
                if (!Enabled)
                    this.m_Icon = value;

                this.Refresh();
            }
        }
        /// <summary>
        /// Y of the main text when UseTextTop is true; otherwise OnPaint centres it.
        /// </summary>
        [CategoryAttribute("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), BrowsableAttribute(true)]
        public float TextTop
        {
            get { return this.m_TextTop; }
            set
            {
                this.m_TextTop = value;
                this.Refresh();
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), BrowsableAttribute(true), CategoryAttribute("Appearance")]
        public bool UseTextTop
        {
            get { return this.m_UseTextTop; }
            set
            {
                this.m_UseTextTop = value;
                this.Refresh();
            }
        }
        /// <summary>
        /// X of the main text when UseTextLeft is true; otherwise OnPaint centres it.
        /// </summary>
        [CategoryAttribute("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), BrowsableAttribute(true)]
        public float TextLeft
        {
            get { return this.m_TextLeft; }
            set
            {
                this.m_TextLeft = value;
                this.Refresh();
            }
        }
        [BrowsableAttribute(true), CategoryAttribute("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool UseTextLeft
        {
            get { return this.m_UseTextLeft; }
            set
            {
                this.m_UseTextLeft = value;
                this.Refresh();
            }
        }
        /// <summary>
        /// Unlike the other appearance setters, this one does not call Refresh, so a change shows
        /// only at the next paint.
        /// </summary>
        [CategoryAttribute("Appearance")]
        public bool DrawSinglePixelImage
        {
            get
            {
                return m_DrawSinglePixelImage;
            }
            set
            {
                m_DrawSinglePixelImage = value;
            }
        }

        /// <summary>
        /// Written through Image, the PictureBox image, and only while hovering.
        /// </summary>
        [CategoryAttribute("Appearance")]
        public Image HoverImage
        {
            get { return this.m_HoverImage; }
            set
            {
                this.m_HoverImage = value;
                if (hover) { Image = value; }

                this.Refresh();
            }
        }

        /// <summary>
        /// Written through Image only while down is set.
        /// </summary>
        [CategoryAttribute("Appearance")]
        public Image DownImage
        {
            get { return this.m_DownImage; }
            set
            {
                this.m_DownImage = value;
                if (down) { Image = value; }

                this.Refresh();
            }
        }

        /// <summary>
        /// Written through Image only when the tab is enabled and neither hovered nor down.
        /// </summary>
        [CategoryAttribute("Appearance")]
        public Image NormalImage
        {
            get { return this.m_NormalImage; }
            set
            {
                this.m_NormalImage = value;
                if (!hover && !down && Enabled) { Image = value; }

                this.Refresh();
            }
        }

        /// <summary>
        /// Written through Image only while the tab is disabled.
        /// </summary>
        [CategoryAttribute("Appearance")]
        public Image DisabledImage
        {
            get { return this.m_DisabledImage; }
            set
            {
                this.m_DisabledImage = value;
                if (!Enabled) { Image = value; }

                this.Refresh();
            }
        }

        /// <summary>
        /// Setting base.Text raises TextChanged, whose override repaints, and this setter then
        /// repaints again.
        /// </summary>
        [BrowsableAttribute(true), CategoryAttribute("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// Also writes ForeColor at once, whatever the current state. A hovered, pressed, checked
        /// or disabled tab therefore shows the normal color until the next state handler runs.
        /// </summary>
        [CategoryAttribute("Appearance"), BrowsableAttribute(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color NormalForeColor
        {
            get { return this.m_NormalForeColor; }
            set
            {
                this.m_NormalForeColor = value;
                this.ForeColor = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// Only stored here; it is applied the next time a handler sets the down look.
        /// </summary>
        [CategoryAttribute("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), BrowsableAttribute(true)]
        public Color DownForeColor
        {
            get { return this.m_DownForeColor; }
            set
            {
                this.m_DownForeColor = value;
                this.Refresh();
            }
        }

        [CategoryAttribute("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), BrowsableAttribute(true)]
        public Color HoverForeColor
        {
            get { return this.m_HoverForeColor; }
            set
            {
                this.m_HoverForeColor = value;
                this.Refresh();
            }
        }

        [CategoryAttribute("Appearance"), BrowsableAttribute(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color DisabledForeColor
        {
            get { return this.m_DisabledForeColor; }
            set
            {
                this.m_DisabledForeColor = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// In design mode each Font assignment is copied into NormalFont, so setting Font in the
        /// designer also sets the normal-state font.
        /// </summary>
        [BrowsableAttribute(true), CategoryAttribute("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override Font Font
        {
            get { return base.Font; }
            set
            {
                base.Font = value;
                if (this.DesignMode)
                {
                    NormalFont = base.Font;
                }
                this.Refresh();
            }
        }

        /// <summary>
        /// Stored without changing Font; the state handlers apply it.
        /// </summary>
        [CategoryAttribute("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), BrowsableAttribute(true)]
        public Font NormalFont
        {
            get { return this.m_NormalFont; }
            set
            {
                this.m_NormalFont = value;
                this.Refresh();
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), CategoryAttribute("Appearance"), BrowsableAttribute(true)]
        public Font DownFont
        {
            get { return this.m_DownFont; }
            set
            {
                this.m_DownFont = value;
                this.Refresh();
            }
        }
        [BrowsableAttribute(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), CategoryAttribute("Appearance")]
        public Font HoverFont
        {
            get { return this.m_HoverFont; }
            set
            {
                this.m_HoverFont = value;
                this.Refresh();
            }
        }

        [BrowsableAttribute(true), CategoryAttribute("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Font DisabledFont
        {
            get { return this.m_DisabledFont; }
            set
            {
                this.m_DisabledFont = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// No resize or repaint happens here; UpdateState and UpdateButton read the value.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), BrowsableAttribute(true), CategoryAttribute("Appearance")]
        public int NormalHeight
        {
            get { return this.m_NormalHeight; }
            set { this.m_NormalHeight = value; }
        }
        [CategoryAttribute("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), BrowsableAttribute(true)]
        public int DownHeight
        {
            get { return this.m_DownHeight; }
            set { this.m_DownHeight = value; }
        }

        /// <summary>
        /// Hides Control.Enabled with new, so only calls made through a cResultTabButton reference
        /// restyle the tab. A call through a Control or PictureBox reference changes base.Enabled
        /// alone.
        /// </summary>
        [BrowsableAttribute(true), CategoryAttribute("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public new bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                base.Enabled = value;

                // Disabling clears hover and down, so re-enabling starts from the normal look;
                // each disabled value is applied only when it is set.
                if (!Enabled)
                {
                    this.down = false;
                    this.hover = false;

                    if (this.m_DisabledForeColor != null)
                        this.ForeColor = this.m_DisabledForeColor;
                    if (this.m_DisabledFont != null)
                        this.Font = this.m_DisabledFont;
                    if (this.m_DisabledImage != null)
                        base.Image = this.m_DisabledImage;
                    if (this.m_DisabledIcon != null)
                        m_Icon = m_DisabledIcon;

                    if (m_SubHeadingDisabledFont != null)
                        m_SubHeadingFont = m_SubHeadingDisabledFont;
                    if (m_SubHeadingDisabledForeColor != null)
                        m_SubHeadingForeColor = m_SubHeadingDisabledForeColor;
                }
                else
                {
                    // Down is tested before hover. Setting Enabled to true on a tab that is
                    // already enabled reapplies the look for its current state.
                    if (down)
                    {
                        if (m_DownForeColor != null)
                            this.ForeColor = m_DownForeColor;
                        if (m_DownFont != null)
                            this.Font = m_DownFont;
                        if (m_DownImage != null && this.Image != this.m_DownImage)
                            this.Image = m_DownImage;
                        if (m_DownIcon != null && m_Icon != m_DownIcon)
                            m_Icon = m_DownIcon;

                        if (m_SubHeadingDownFont != null)
                            m_SubHeadingFont = m_SubHeadingDownFont;
                        if (m_SubHeadingDownForeColor != null)
                            m_SubHeadingForeColor = m_SubHeadingDownForeColor;
                    }
                    else if (hover)
                    {
                        // Unlike the down and normal branches, a missing hover image or icon falls
                        // back to the normal one instead of keeping the current one.
                        if (m_HoverForeColor != null)
                            this.ForeColor = m_HoverForeColor;
                        if (m_HoverFont != null)
                            this.Font = m_HoverFont;
                        if (m_HoverImage != null)
                            this.Image = m_HoverImage;
                        else
                            this.Image = m_NormalImage;
                        if (m_HoverIcon != null)
                            this.m_Icon = m_HoverIcon;
                        else
                            this.m_Icon = m_NormalIcon;

                        if (m_SubHeadingHoverFont != null)
                            m_SubHeadingFont = m_SubHeadingHoverFont;
                        if (m_SubHeadingHoverForeColor != null)
                            m_SubHeadingForeColor = m_SubHeadingHoverForeColor;
                    }
                    else
                    {
                        // Normal look; each value replaces the live one only when it is set, so a
                        // null normal image leaves the current image in place.
                        if (this.m_NormalForeColor != null)
                            this.ForeColor = this.m_NormalForeColor;
                        if (this.m_NormalFont != null)
                            this.Font = this.m_NormalFont;
                        if (this.m_NormalImage != null)
                            this.Image = this.m_NormalImage;
                        if (this.m_NormalIcon != null)
                            this.m_Icon = this.m_NormalIcon;

                        if (m_SubHeadingNormalFont != null)
                            m_SubHeadingFont = m_SubHeadingNormalFont;
                        if (m_SubHeadingNormalForeColor != null)
                            m_SubHeadingForeColor = m_SubHeadingNormalForeColor;
                    }
                }
            }
        }
        /// <summary>
        /// Hidden from the property grid and from serialization; the state handlers set it from the
        /// per-state images.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), BrowsableAttribute(false)]
        public new Image Image
        {
            get { return base.Image; }
            set
            {
                base.Image = value;
            }
        }

        /// <summary>
        /// These pass-throughs are hidden from the property grid and from designer serialization.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), BrowsableAttribute(false)]
        public new ImageLayout BackgroundImageLayout
        {
            get { return base.BackgroundImageLayout; }
            set
            {
                base.BackgroundImageLayout = value;
            }
        }
        [BrowsableAttribute(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Image BackgroundImage
        {
            get { return base.BackgroundImage; }
            set
            {
                base.BackgroundImage = value;
            }
        }
        [BrowsableAttribute(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new bool WaitOnLoad
        {
            get { return base.WaitOnLoad; }
            set
            {
                base.WaitOnLoad = value;
            }
        }

        [Category("Design"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), BrowsableAttribute(true)]
        public string GroupName
        {
            get { return this.m_GroupName; }
            set { this.m_GroupName = value; }
        }
        /// <summary>
        /// Setting true runs UpdateState, which unchecks the rest of the group, applies the down
        /// look and grows the tab; nothing visible changes when the tab has no Parent. Setting
        /// false clears hover and down, and UpdateButton shrinks the tab and restores its look.
        /// </summary>
        [BrowsableAttribute(true), CategoryAttribute("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool Checked
        {
            get { return this.m_Checked; }
            set
            {
                this.m_Checked = value;
                if (this.m_Checked)
                {
                    // Skipped while this tab is inside its own UpdateState. Setting true again on
                    // a checked tab reruns UpdateState, but bPositionAdjusted prevents a second
                    // growth.
                    if (m_UpdatingState == false)
                        this.UpdateState();
                }
                else
                {
                    // Because hover is cleared here, an unchecked tab under a still pointer shows
                    // the normal look until the next mouse move.
                    this.down = false;
                    this.hover = false;
                    // Update images
                    this.UpdateButton();
                    this.Refresh();
                }
            }
        }

        [BrowsableAttribute(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), CategoryAttribute("Appearance")]
        public bool SubHeadingDisplay
        {
            get { return m_SubHeadingDisplay; }
            set
            {
                m_SubHeadingDisplay = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// A null or empty value hides the subheading, whatever SubHeadingDisplay is set to.
        /// </summary>
        [BrowsableAttribute(true), CategoryAttribute("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string SubHeading
        {
            get { return m_SubHeading; }
            set
            {
                m_SubHeading = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// In design mode it also becomes the live subheading font. At run time the live font
        /// changes only through the handlers or the OnPaint fallback.
        /// </summary>
        [BrowsableAttribute(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), CategoryAttribute("Appearance")]
        public Font SubHeadingNormalFont
        {
            get { return m_SubHeadingNormalFont; }
            set
            {
                m_SubHeadingNormalFont = value;
                if (this.DesignMode)
                {
                    m_SubHeadingFont = m_SubHeadingNormalFont;
                }
                this.Refresh();
            }
        }

        [CategoryAttribute("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), BrowsableAttribute(true)]
        public Font SubHeadingHoverFont
        {
            get { return m_SubHeadingHoverFont; }
            set
            {
                m_SubHeadingHoverFont = value;
                this.Refresh();
            }
        }

        [BrowsableAttribute(true), CategoryAttribute("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Font SubHeadingDisabledFont
        {
            get { return m_SubHeadingDisabledFont; }
            set
            {
                m_SubHeadingDisabledFont = value;
                this.Refresh();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), CategoryAttribute("Appearance"), BrowsableAttribute(true)]
        public Font SubHeadingDownFont
        {
            get { return m_SubHeadingDownFont; }
            set
            {
                m_SubHeadingDownFont = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// This color is also the OnPaint fallback while the live subheading color is still
        /// Color.Empty.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), BrowsableAttribute(true), CategoryAttribute("Appearance")]
        public Color SubHeadingNormalForeColor
        {
            get { return m_SubHeadingNormalForeColor; }
            set
            {
                m_SubHeadingNormalForeColor = value;
                this.Refresh();
            }
        }

        [CategoryAttribute("Appearance"), BrowsableAttribute(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color SubHeadingDownForeColor
        {
            get { return m_SubHeadingDownForeColor; }
            set
            {
                m_SubHeadingDownForeColor = value;
                this.Refresh();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), CategoryAttribute("Appearance"), BrowsableAttribute(true)]
        public Color SubHeadingHoverForeColor
        {
            get { return m_SubHeadingHoverForeColor; }
            set
            {
                m_SubHeadingHoverForeColor = value;
                this.Refresh();
            }
        }
        [CategoryAttribute("Appearance"), BrowsableAttribute(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color SubHeadingDisabledForeColor
        {
            get { return m_SubHeadingDisabledForeColor; }
            set
            {
                m_SubHeadingDisabledForeColor = value;
                this.Refresh();
            }
        }
        /// <summary>
        /// The subheading offsets follow the same rule as TextLeft and TextTop, each with its own
        /// flag.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), CategoryAttribute("Appearance"), BrowsableAttribute(true)]
        public bool SubHeadingUseTextLeft
        {
            get { return this.m_SubHeadingUseTextLeft; }
            set
            {
                this.m_SubHeadingUseTextLeft = value;
                this.Refresh();
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), CategoryAttribute("Appearance"), BrowsableAttribute(true)]
        public float SubHeadingTextLeft
        {
            get { return this.m_SubHeadingTextLeft; }
            set
            {
                this.m_SubHeadingTextLeft = value;
                this.Refresh();
            }
        }
        [CategoryAttribute("Appearance"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), BrowsableAttribute(true)]
        public bool SubHeadingUseTextTop
        {
            get { return this.m_SubHeadingUseTextTop; }
            set
            {
                this.m_SubHeadingUseTextTop = value;
                this.Refresh();
            }
        }

        [BrowsableAttribute(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), CategoryAttribute("Appearance")]
        public float SubHeadingTextTop
        {
            get { return this.m_SubHeadingTextTop; }
            set
            {
                this.m_SubHeadingTextTop = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// Applies the look for the current enabled and hover state, without looking at down, and
        /// undoes the growth of a checked tab. It returns true when all steps finish. If a step
        /// throws, the exception is swallowed, false is returned and the height and Top may be left
        /// unchanged. The Checked setter ignores the result.
        /// </summary>
        private bool UpdateButton()
        {
            bool ReturnValue = false;

            try
            {
                if (!Enabled)
                {
                    // The disabled image wins when set. Without one, a tab still showing the down
                    // image goes back to the normal image, and any other image is kept.
                    if (m_DisabledImage != null)
                    {
                        if (Image != m_DisabledImage)
                            Image = m_DisabledImage;
                    }
                    else if (Image == m_DownImage)
                        Image = m_NormalImage;

                    if (m_DisabledIcon != null && m_Icon != m_DisabledIcon)
                        m_Icon = m_DisabledIcon;

                    if (m_DisabledForeColor != null)
                        this.ForeColor = m_DisabledForeColor;
                    if (m_DisabledFont != null)
                        this.Font = m_DisabledFont;

                    if (m_SubHeadingDisabledFont != null)
                        m_SubHeadingFont = m_SubHeadingDisabledFont;
                    if (m_SubHeadingDisabledForeColor != null)
                        m_SubHeadingForeColor = m_SubHeadingDisabledForeColor;
                }
                else
                {
                    // A null hover image or icon keeps the current one.
                    if (hover)
                    {
                        if (m_HoverImage != null && Image != m_HoverImage)
                            Image = m_HoverImage;
                        if (m_HoverIcon != null && m_Icon != m_HoverIcon)
                            m_Icon = m_HoverIcon;

                        if (m_HoverForeColor != null)
                            this.ForeColor = m_HoverForeColor;
                        if (m_HoverFont != null)
                            this.Font = m_HoverFont;

                        if (m_SubHeadingHoverFont != null)
                            m_SubHeadingFont = m_SubHeadingHoverFont;
                        if (m_SubHeadingHoverForeColor != null)
                            m_SubHeadingForeColor = m_SubHeadingHoverForeColor;
                    }
                    else
                    {
                        // The normal image and icon are copied even when null, which clears the
                        // live image or icon.
                        if (Image != m_NormalImage)
                            Image = m_NormalImage;
                        if (m_Icon != m_NormalIcon)
                            m_Icon = m_NormalIcon;

                        if (m_NormalForeColor != null)
                            this.ForeColor = m_NormalForeColor;
                        if (m_NormalFont != null)
                            this.Font = m_NormalFont;

                        if (m_SubHeadingNormalFont != null)
                            m_SubHeadingFont = m_SubHeadingNormalFont;
                        if (m_SubHeadingNormalForeColor != null)
                            m_SubHeadingForeColor = m_SubHeadingNormalForeColor;
                    }
                }

                // Undoes the growth from UpdateState: the height goes back to NormalHeight and Top
                // moves down by IncreaseTop, only when the tab was grown.
                this.Height = m_NormalHeight;
                if (bPositionAdjusted)
                    this.Top += m_IncreaseTop;

                bPositionAdjusted = false;
                // Reached only when every step above finished without throwing.
                ReturnValue = true;
            }
            catch (Exception)
            {
            }

            return ReturnValue;
        }

        #region IButtonControl Members
        /// <summary>
        /// SizeMode and BorderStyle pass straight through to the PictureBox values.
        /// </summary>
        public PictureBoxSizeMode SizeMode
        {
            get { return base.SizeMode; }
            set { base.SizeMode = value; }
        }

        public BorderStyle BorderStyle
        {
            get { return base.BorderStyle; }
            set { base.BorderStyle = value; }
        }

        /// <summary>
        /// Stored and returned for IButtonControl callers.
        /// </summary>
        public DialogResult DialogResult
        {
            get { return this.m_DialogResult; }
            set { this.m_DialogResult = value; }
        }

        /// <summary>
        /// Called through IButtonControl; the value is kept in isDefault.
        /// </summary>
        public void NotifyDefault(bool value)
        {
            isDefault = value;
        }

        /// <summary>
        /// Calls base.OnClick directly, which raises Click but skips this class's OnClick logic.
        /// The group is not updated, the tab is not checked and RightClick is not raised. The space
        /// and enter keys reach Click this way.
        /// </summary>
        public void PerformClick()
        {
            base.OnClick(EventArgs.Empty);
        }

        #endregion
        #region Events

        /// <summary>
        /// A left-button click checks an unchecked tab through UpdateState before raising Click; an
        /// already checked tab only raises Click. After a non-left press, RightClick is raised
        /// instead and Click is not.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            if (bOtherButton == false)
            {
                if (!m_Checked)
                    UpdateState();

                base.OnClick(e);
            }
            else
            {
                // With no RightClick handlers attached, the click does nothing.
                if (this.RightClick != null)
                {
                    this.RightClick(this, e);
                }
            }
        }

        /// <summary>
        /// Runs on every move, so each branch reapplies its look; the image and icon comparisons
        /// skip assignments that are already in place.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (!m_Checked)
            {
                // down stays set from a left press until its release, so moving with the button
                // held keeps the down look.
                hover = true;

                if (down)
                {
                    if (this.m_DownForeColor != null)
                        this.ForeColor = this.m_DownForeColor;
                    if (this.m_DownFont != null)
                        this.Font = this.m_DownFont;
                    if (this.m_DownImage != null && this.Image != this.m_DownImage)
                        this.Image = this.m_DownImage;
                    if (this.m_DownIcon != null && this.m_Icon != this.m_DownIcon)
                        this.m_Icon = this.m_DownIcon;

                    if (m_SubHeadingDownFont != null)
                        m_SubHeadingFont = m_SubHeadingDownFont;
                    if (m_SubHeadingDownForeColor != null)
                        m_SubHeadingForeColor = m_SubHeadingDownForeColor;
                }
                else
                {
                    // Hover look, with the normal image and icon as fallbacks when no hover ones
                    // are set.
                    if (this.m_HoverForeColor != null)
                        this.ForeColor = this.m_HoverForeColor;
                    if (this.m_HoverFont != null)
                        this.Font = this.m_HoverFont;
                    if (m_HoverImage != null)
                        this.Image = m_HoverImage;
                    else
                        this.Image = m_NormalImage;

                    if (m_HoverIcon != null)
                        this.m_Icon = m_HoverIcon;
                    else
                        this.m_Icon = m_NormalIcon;

                    if (m_SubHeadingHoverFont != null)
                        m_SubHeadingFont = m_SubHeadingHoverFont;
                    if (m_SubHeadingHoverForeColor != null)
                        m_SubHeadingForeColor = m_SubHeadingHoverForeColor;
                }
            }
            else
            {
                // A checked tab reapplies the down look on each move and never sets hover.
                if (this.m_DownForeColor != null)
                    this.ForeColor = this.m_DownForeColor;
                if (this.m_DownFont != null)
                    this.Font = this.m_DownFont;
                if (this.m_DownImage != null && this.Image != this.m_DownImage)
                    this.Image = this.m_DownImage;
                if (this.m_DownIcon != null && this.m_Icon != this.m_DownIcon)
                    this.m_Icon = this.m_DownIcon;

                if (m_SubHeadingDownFont != null)
                    m_SubHeadingFont = m_SubHeadingDownFont;
                if (m_SubHeadingDownForeColor != null)
                    m_SubHeadingForeColor = m_SubHeadingDownForeColor;
            }

            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            if (!m_Checked)
            {
                // The normal font, color, image and icon are copied unconditionally, nulls
                // included, while the subheading values below are copied only when set.
                hover = false;
                this.Font = m_NormalFont;
                this.ForeColor = m_NormalForeColor;
                this.Image = m_NormalImage;
                this.m_Icon = m_NormalIcon;
                if (m_SubHeadingNormalFont != null)
                    m_SubHeadingFont = m_SubHeadingNormalFont;
                if (m_SubHeadingNormalForeColor != null)
                    m_SubHeadingForeColor = m_SubHeadingNormalForeColor;
            }
            else
            {
                // A checked tab reapplies the down look when the pointer leaves.
                if (this.m_DownForeColor != null)
                    this.ForeColor = this.m_DownForeColor;
                if (this.m_DownFont != null)
                    this.Font = this.m_DownFont;
                if (this.m_DownImage != null && this.Image != this.m_DownImage)
                    this.Image = this.m_DownImage;
                if (this.m_DownIcon != null && this.m_Icon != this.m_DownIcon)
                    this.m_Icon = this.m_DownIcon;

                if (m_SubHeadingDownFont != null)
                    m_SubHeadingFont = m_SubHeadingDownFont;
                if (m_SubHeadingDownForeColor != null)
                    m_SubHeadingForeColor = m_SubHeadingDownForeColor;
            }

            base.OnMouseLeave(e);
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            #region Right Click Detection

            // e is null when the press comes from the space key in PreProcessMessage; such a press
            // leaves bOtherButton unchanged.
            if (e != null)
            {
                if (e.Button != MouseButtons.Left)
                {
                    bOtherButton = true;
                }
            }

            #endregion

            // A checked tab gets no down look and raises no MouseDown. The bOtherButton flag above
            // is still set, so a non-left press on a checked tab still ends in RightClick.
            if (!m_Checked)
            {
                // A non-left press on an unchecked tab skips the down look but still raises
                // MouseDown below.
                if (bOtherButton == false)
                {
                    if (this.m_DownForeColor != null)
                        this.ForeColor = this.m_DownForeColor;
                    if (this.m_DownFont != null)
                        this.Font = this.m_DownFont;
                    if (this.m_DownImage != null)
                        this.Image = this.m_DownImage;
                    if (this.m_DownIcon != null)
                        this.m_Icon = this.m_DownIcon;

                    if (m_SubHeadingDownFont != null)
                        m_SubHeadingFont = m_SubHeadingDownFont;
                    if (m_SubHeadingDownForeColor != null)
                        m_SubHeadingForeColor = m_SubHeadingDownForeColor;

                    // OnMouseUp(null) runs before down is set, so it resets the look and clears
                    // the flag, without raising MouseUp. Down is then set again so the pressed
                    // state holds until the real release.
                    this.Focus();
                    this.OnMouseUp(null);
                    down = true;
                    // Repaints at once, since m_Icon and the subheading fields are plain fields
                    // that do not repaint when assigned.
                    this.Refresh();
                }

                base.OnMouseDown(e);
            }
        }

        /// <summary>
        /// Also called with null by OnMouseDown, PreProcessMessage and OnLostFocus to reset the
        /// look. bOtherButton is cleared first, even on a checked tab, so a later left click is
        /// handled normally.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            bOtherButton = false;
            // A checked tab keeps its down look and raises no MouseUp.
            if (!m_Checked)
            {
                down = false;

                // These branches mirror UpdateButton, but without the height and position reset.
                if (!this.Enabled)
                {
                    if (this.m_DisabledImage != null && this.Image != this.m_DisabledImage)
                        this.Image = this.m_DisabledImage;
                    if (this.m_DisabledIcon != null && this.m_Icon != this.m_DisabledIcon)
                        this.m_Icon = this.m_DisabledIcon;

                    if (this.m_DisabledForeColor != null)
                        this.ForeColor = this.m_DisabledForeColor;
                    if (this.m_DisabledFont != null)
                        this.Font = this.m_DisabledFont;

                    if (m_SubHeadingDisabledFont != null)
                        m_SubHeadingFont = m_SubHeadingDisabledFont;
                    if (m_SubHeadingDisabledForeColor != null)
                        m_SubHeadingForeColor = m_SubHeadingDisabledForeColor;
                }
                else
                {
                    if (hover)
                    {
                        if (this.m_HoverImage != null && this.Image != this.m_HoverImage)
                            this.Image = this.m_HoverImage;
                        if (this.m_HoverIcon != null && this.m_Icon != this.m_HoverIcon)
                            this.m_Icon = this.m_HoverIcon;

                        if (this.m_HoverForeColor != null)
                            this.ForeColor = this.m_HoverForeColor;
                        if (this.m_HoverFont != null)
                            this.Font = this.m_HoverFont;

                        if (m_SubHeadingHoverFont != null)
                            m_SubHeadingFont = m_SubHeadingHoverFont;
                        if (m_SubHeadingHoverForeColor != null)
                            m_SubHeadingForeColor = m_SubHeadingHoverForeColor;
                    }
                    else
                    {
                        if (this.Image != this.m_NormalImage)
                            this.Image = this.m_NormalImage;
                        if (this.m_Icon != this.m_NormalIcon)
                            this.m_Icon = this.m_NormalIcon;

                        if (this.m_NormalForeColor != null)
                            this.ForeColor = this.m_NormalForeColor;
                        if (this.m_NormalFont != null)
                            this.Font = this.m_NormalFont;

                        if (m_SubHeadingNormalFont != null)
                            m_SubHeadingFont = m_SubHeadingNormalFont;
                        if (m_SubHeadingNormalForeColor != null)
                            m_SubHeadingForeColor = m_SubHeadingNormalForeColor;
                    }
                }
                this.Refresh();
                // Only a real release raises MouseUp; the calls that reset the look pass null.
                if (e != null)
                    base.OnMouseUp(e);
            }
        }
        /// <summary>
        /// Handles keys before normal processing. Holding the space key shows the tab as pressed.
        /// Releasing it clicks the tab, and two other keys cancel the press. A further key clicks
        /// at once. Only the space and enter keys are consumed. Other keys go on to normal
        /// processing.
        /// </summary>
        public override bool PreProcessMessage(ref Message msg)
        {
            // Code 257: while a space press is held, code 32 (the space key) ends the press and
            // clicks, and codes 27 and 9 end it without a click and clear holdingSpace.
            if (msg.Msg == 257)
            {
                if (holdingSpace)
                {
                    if ((int)msg.WParam == 32)
                    {
                        // OnMouseUp(null) restores the look before PerformClick raises Click.
                        // Because PerformClick bypasses the OnClick override, this does not check
                        // the tab.
                        this.OnMouseUp(null);
                        this.PerformClick();
                    }
                    else if ((int)msg.WParam == 27 || (int)msg.WParam == 9)
                    {
                        holdingSpace = false;
                        this.OnMouseUp(null);
                    }
                }
                // Codes 32 and 13 are consumed whether or not a press was held, so they never
                // reach normal key processing.
                if ((int)msg.WParam == 32 || (int)msg.WParam == 13)
                    return true;
            }

            if (msg.Msg == 256)
            {
                // Code 256 with the space key: marks the hold and shows the down look through
                // OnMouseDown(null), which also raises MouseDown with null arguments on an
                // unchecked tab.
                if ((int)msg.WParam == 32)
                {
                    holdingSpace = true;
                    this.OnMouseDown(null);
                }
                else if ((int)msg.WParam == 13)
                {
                    // The enter key clicks at once through PerformClick, with no pressed look.
                    this.PerformClick();
                }
                if ((int)msg.WParam == 32 || (int)msg.WParam == 13)
                    return true;
            }

            // Every other message goes to the default handling.
            return base.PreProcessMessage(ref msg);
        }

        /// <summary>
        /// Ends a space hold when focus leaves, so an unchecked tab does not stay pressed; a
        /// checked tab is left as it is.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            if (!m_Checked)
            {
                holdingSpace = false;
                this.OnMouseUp(null);
            }
            base.OnLostFocus(e);
        }
        #endregion

        /// <summary>
        /// Copies img into a temporary Bitmap that the using block disposes, and returns a clone of
        /// cropArea in the same pixel format; the caller owns and disposes the result. cropArea
        /// must lie inside the image, or Bitmap.Clone throws.
        /// </summary>
        private static Image cropImage(Image img, Rectangle cropArea)
        {
            using (Bitmap bmpImage = new Bitmap(img))
                return bmpImage.Clone(cropArea, bmpImage.PixelFormat);
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            // Set anti-aliasing
            pe.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

            // The PictureBox paints its background and Image first; everything below draws over
            // that.
            base.OnPaint(pe);

            // When button is pressed down and remains down, make a background difference.
            if (this.m_Checked && m_DrawSinglePixelImage)
            {
                // Clearing to white wipes what base.OnPaint drew, leaving white as the background
                // of a checked tab.
                pe.Graphics.Clear(Color.White);
            }

            // When button is pressed down and remains down, make a background border.
            if (this.m_BorderWidth > 0)
            {
                // The left edge runs the full height, the top edge runs to Width - BorderWidth,
                // and the right edge runs down at that x.
                pe.Graphics.DrawLine(new Pen(m_BorderColor, m_BorderWidth), 0, 0, 0, this.Height);
                pe.Graphics.DrawLine(new Pen(m_BorderColor, m_BorderWidth), 0, 0, this.Width - m_BorderWidth, 0);
                pe.Graphics.DrawLine(new Pen(m_BorderColor, m_BorderWidth), this.Width - m_BorderWidth, 0, this.Width - m_BorderWidth, this.Height);
            }
            // An unchecked tab with an Image draws a frame from three files read from MyPicPath on
            // every paint; a missing file makes Image.FromFile throw here.
            if (this.m_Checked == false && Image != null)
            {
                Image imgLeft = System.Drawing.Image.FromFile(MyPicPath + @"\ResultTab_L.png");
                Image img = System.Drawing.Image.FromFile(MyPicPath + @"\ResultTab.png");
                Image imgRight = System.Drawing.Image.FromFile(MyPicPath + @"\ResultTab_R.png");

                // Single-pixel mode draws only the left file, unscaled, at the top-left corner.
                if (m_DrawSinglePixelImage)
                {
                    ImageAttributes imageAttr = new ImageAttributes();
                    imageAttr.SetWrapMode(WrapMode.Tile);
                    pe.Graphics.DrawImage(imgLeft, new Rectangle(0, 0, imgLeft.Width, imgLeft.Height),
                                0, 0, imgLeft.Width, imgLeft.Height, GraphicsUnit.Pixel);
                }
                else
                {
                    ImageAttributes wrapMode = new ImageAttributes();
                    wrapMode.SetWrapMode(WrapMode.Tile);

                    // The frame pieces come from thirds of the files. A 30-wide left file gives
                    // LeftSize 10; on a 120-wide tab CenterSize is 120 - 20 = 100; a 30-wide right
                    // file gives RightSize 10.
                    int LeftSize = imgLeft.Width / 3;
                    int CenterSize = this.Width - LeftSize * 2;
                    int RightSize = imgRight.Width / 3;

                    // Each crop starts 10 pixels in and is a third of a file's width wide. The
                    // left crop takes its width and height from the centre file, so the left file
                    // must be at least 10 plus a third of the centre file's width wide and as tall
                    // as the centre file.
                    Image LeftImage = cropImage(imgLeft, new Rectangle(10, 0, img.Width / 3, img.Height));
                    Image CenterImage = cropImage(img, new Rectangle(10, 0, img.Width / 3, img.Height));
                    Image RightImage = cropImage(imgRight, new Rectangle(10, 0, imgRight.Width / 3, imgRight.Height));

                    // Left piece: the first LeftSize columns of its crop, drawn unscaled.
                    pe.Graphics.DrawImage(LeftImage, new Rectangle(0, 0, LeftSize, imgLeft.Height),
                        0, 0, LeftSize, imgLeft.Height, GraphicsUnit.Pixel);
                    // Centre piece: the source rectangle starts at x LeftSize and is CenterSize
                    // wide, which is usually wider than the crop, so the Tile wrap mode repeats
                    // the crop to fill it.
                    pe.Graphics.DrawImage(CenterImage, new Rectangle(LeftSize, 0, CenterSize, img.Height),
                        LeftSize, 0, CenterSize, img.Height, GraphicsUnit.Pixel, wrapMode);

                    // The right piece is scaled to RightSize wide and starts 2 pixels before the
                    // centre ends, overlapping it; in the example it starts at x 108.
                    pe.Graphics.DrawImage(RightImage, new Rectangle(CenterSize + LeftSize - 2, 0, RightSize, imgRight.Height));
                    // The crops here and the loaded files below are disposed on every paint, so
                    // the files are not held open and are read again on the next paint.
                    LeftImage.Dispose();
                    CenterImage.Dispose();
                    RightImage.Dispose();
                }
                imgLeft.Dispose();
                img.Dispose();
                imgRight.Dispose();
            }

            // A checked tab stretches Image over the whole client area, on top of what
            // base.OnPaint drew, unless single-pixel mode is on.
            if (this.m_Checked == true && m_DrawSinglePixelImage == false && Image != null)
            {
                pe.Graphics.DrawImage(Image, new Rectangle(0, 0, this.Width, this.Height),
                            0, 0, Image.Width, Image.Height, GraphicsUnit.Pixel);
            }

            // Text is drawn only with a font set and non-empty text, in the live ForeColor.
            if (string.IsNullOrEmpty(this.Text) == false && pe != null && this.Font != null)
            {
                // Draw the string.
                SolidBrush drawBrush = new SolidBrush(this.ForeColor);
                SizeF size = pe.Graphics.MeasureString(this.Text, this.Font);
                PointF drawPoint = new PointF();

                // For a checked tab the vertical centre leaves out the growth. Height 36 with
                // IncreaseTop 4 and IncreaseBottom 2 gives (36 - 2 - 4) / 2 = 15; minus half of a
                // 16-pixel text height, Y is 7, the same Y an unchecked 30-high tab uses. The
                // first half uses integer division, so Height 31 also gives 15.
                if (this.m_UseTextTop)
                    drawPoint.Y = this.m_TextTop;
                else if (this.m_Checked)
                    drawPoint.Y = ((this.Height - m_IncreaseBottom - m_IncreaseTop) / 2) - (size.Height / 2);
                else
                    drawPoint.Y = (this.Height / 2) - (size.Height / 2);

                // Horizontal centring mixes an integer half of Width with a float half of the
                // measured width: Width 121 gives 60 minus half the text width.
                if (this.m_UseTextLeft)
                    drawPoint.X = this.m_TextLeft;
                else
                    drawPoint.X = (this.Width / 2) - (size.Width / 2);

                pe.Graphics.DrawString(this.Text, this.Font, drawBrush, drawPoint);
            }

            // Same placement rules as the main text, with separate flags, so with no offsets set
            // the two strings are centred on the same point.
            if (this.m_SubHeadingDisplay == true && string.IsNullOrEmpty(m_SubHeading) == false && pe != null)
            {
                // Fallbacks are written back into the live fields, so they persist until a handler
                // replaces them.
                if (m_SubHeadingFont == null)
                    m_SubHeadingFont = m_SubHeadingNormalFont;
                if (m_SubHeadingFont == null)
                    m_SubHeadingFont = this.Font;
                // An unset live color falls back to the normal subheading color, which may itself
                // still be Color.Empty.
                if (m_SubHeadingForeColor == Color.Empty)
                    m_SubHeadingForeColor = m_SubHeadingNormalForeColor;

                // Draw the string.
                SolidBrush drawBrush = new SolidBrush(m_SubHeadingForeColor);
                SizeF size = pe.Graphics.MeasureString(m_SubHeading, m_SubHeadingFont);
                PointF drawPoint = new PointF();

                if (this.m_SubHeadingUseTextTop)
                    drawPoint.Y = this.m_SubHeadingTextTop;
                else if (this.m_Checked)
                    drawPoint.Y = ((this.Height - m_IncreaseBottom - m_IncreaseTop) / 2) - (size.Height / 2);
                else
                    drawPoint.Y = (this.Height / 2) - (size.Height / 2);

                if (this.m_SubHeadingUseTextLeft)
                    drawPoint.X = this.m_SubHeadingTextLeft;
                else
                    drawPoint.X = (this.Width / 2) - (size.Width / 2);

                pe.Graphics.DrawString(m_SubHeading, m_SubHeadingFont, drawBrush, drawPoint);
            }

            // The icon is drawn last, over the frame and both strings. Its centring uses
            // whole-pixel halves: Height 31 and a 16-high icon give Y 15 - 8 = 7.
            if (pe != null && m_Icon != null)
            {
                PointF PointLocation = new PointF();

                if (this.m_UseIconTop)
                    PointLocation.Y = this.m_IconTop;
                else
                    PointLocation.Y = (this.Height / 2) - (m_Icon.Height / 2);

                if (this.m_UseIconLeft)
                    PointLocation.X = this.m_IconLeft;
                else
                    PointLocation.X = (this.Width / 2) - (m_Icon.Width / 2);

                // Drawn at the icon's own width and height, without scaling to the tab.
                pe.Graphics.DrawImage(m_Icon, new RectangleF(PointLocation.X, PointLocation.Y, m_Icon.Width, m_Icon.Height));
            }
        }
        /// <summary>
        /// Repaints before raising TextChanged, so handlers run after the new text has been drawn.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            this.Refresh();
            base.OnTextChanged(e);
        }

        /// <summary>
        /// Makes this tab the checked one of its group. It unchecks each other checked sibling of
        /// this type with the same GroupName, applies the down look and grows the tab once. Without
        /// a Parent it does nothing, so m_Checked keeps whatever the caller left in it.
        /// </summary>
        private void UpdateState()
        {
            this.SuspendLayout();

            if (this.Parent != null)
            {
                try
                {
                    // Guards the Checked setter on this tab while siblings change; it is reset on
                    // both the normal path and the catch path.
                    m_UpdatingState = true;
                    foreach (Control ctrl in this.Parent.Controls)
                    {
                        if (ctrl is cResultTabButton)
                        {
                            cResultTabButton iMan = (cResultTabButton)ctrl;
                            // A sibling whose Name equals this tab's is skipped, so two tabs with
                            // the same Name, such as two unnamed ones, do not uncheck each other.
                            if (iMan.Checked && iMan.GroupName == this.GroupName && iMan.Name != this.Name)
                            {
                                // Goes through the Checked setter, so the sibling clears hover and
                                // down and shrinks back through UpdateButton.
                                iMan.Checked = false;
                            }
                        }
                    }
                    // Set on the field, not through Checked, so UpdateState is not entered again.
                    this.m_Checked = true;

                    if (this.m_DownForeColor != null)
                        this.ForeColor = this.m_DownForeColor;
                    if (this.m_DownFont != null)
                        this.Font = this.m_DownFont;
                    if (this.m_DownImage != null)
                        this.Image = this.m_DownImage;
                    if (this.m_DownIcon != null)
                        this.m_Icon = this.m_DownIcon;

                    if (m_SubHeadingDownFont != null)
                        m_SubHeadingFont = m_SubHeadingDownFont;
                    if (m_SubHeadingDownForeColor != null)
                        m_SubHeadingForeColor = m_SubHeadingDownForeColor;

                    // Growth happens once per checked period: Top moves up by IncreaseTop and
                    // Height becomes NormalHeight plus both increases. For example, Top 100 and
                    // NormalHeight 30 with increases 4 and 2 give Top 96 and Height 36;
                    // UpdateButton reverses this.
                    if (!bPositionAdjusted)
                    {
                        this.Top -= m_IncreaseTop;
                        this.Height = m_NormalHeight + m_IncreaseTop + m_IncreaseBottom;
                        this.Refresh();
                        bPositionAdjusted = true;
                    }

                    m_UpdatingState = false;
                }
                catch
                {
                    // A failure can leave the group partly updated, but clearing the guard lets
                    // later Checked calls reach UpdateState again.
                    m_UpdatingState = false;
                }
            }
        }

        // The event handler declaration
        public delegate void delRightClick(object sender, EventArgs e);
    }

}
