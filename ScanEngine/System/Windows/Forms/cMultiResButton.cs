/*
 * Implements a button drawn on a PictureBox, with four looks (normal, down, hover, disabled), each
 * of which can have its own text colour, font, image and icon. The mouse handlers, the space and
 * enter keys in PreProcessMessage, focus loss and the Enabled setter all pick a look from the
 * shared hover and down flags and Enabled. They store that look in the fore colour, font, image,
 * the drawn icon and m_CurrentState. OnPaint then reads that state: it cuts the matching slice out
 * of a horizontal strip image made of three parts or one, stretches it across the control, and
 * draws the text (shrunk to fit if asked) and the icon over it. Clicks set the owning form's
 * DialogResult, and presses with a mouse button other than the left raise RightClick instead of
 * Click.
 */
#region using

using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;

#endregion

namespace System.Windows.Forms
{
	public class cMultiResButton : PictureBox, IButtonControl
	{
		#region Variables

		private DialogResult m_DialogResult;

		/// <summary>
		/// Per-look images; the one for the current look is copied into Image by the mouse, key and
		/// Enabled handlers.
		/// </summary>
		private Image m_HoverImage;
		private Image m_DownImage;
		private Image m_NormalImage;
		private Image m_DisabledImage;

		/// <summary>
		/// Per-look text colours; an empty hover, down or disabled colour falls back to
		/// m_NormalForeColor when it is applied.
		/// </summary>
		private Color m_NormalForeColor;
		private Color m_DownForeColor;
		private Color m_HoverForeColor;
		private Color m_DisabledForeColor;

		/// <summary>
		/// Per-look fonts; a null hover, down or disabled font falls back to m_NormalFont when it
		/// is applied.
		/// </summary>
		private Font m_NormalFont;
		private Font m_DownFont;
		private Font m_HoverFont;
		private Font m_DisabledFont;

		/// <summary>
		/// hover is set by any mouse move and cleared when the mouse leaves; down is set by a left
		/// press or a space key down and cleared at the start of every OnMouseUp call.
		/// </summary>
		private bool hover;
		private bool down;
		private bool isDefault;
		/// <summary>
		/// Set on space key down so that the matching key up clicks; cleared by an escape or tab
		/// key up and by focus loss.
		/// </summary>
		private bool holdingSpace;
		/// <summary>
		/// Set when a press uses a button other than the left; it makes the next OnClick raise
		/// RightClick, and it is cleared in OnMouseUp.
		/// </summary>
		private bool bOtherButton;

		/// <summary>
		/// Pixels the text is moved right and down while the button is held; the icon is not moved.
		/// </summary>
		private int m_DownShiftToRight = 1;
		private int m_DownShiftToBottom = 1;
		/// <summary>
		/// Fixed text position, used only when the matching UseText flag is set; otherwise the text
		/// is centred on that axis.
		/// </summary>
		private float m_TextTop;
		private bool m_UseTextTop;
		private float m_TextLeft;
		private bool m_UseTextLeft;

		/// <summary>
		/// Fixed icon position, used only when the matching UseIcon flag is set; otherwise the icon
		/// is centred on that axis.
		/// </summary>
		private float m_IconLeft;
		private float m_IconTop;
		private bool m_UseIconLeft;
		private bool m_UseIconTop;
		/// <summary>
		/// fBaseFontSize is the size the shrink loop in OnPaint starts from; fCurrentFontSize is
		/// the size OnPaint left the font at, so a Font whose size differs from it is taken as a
		/// new base.
		/// </summary>
		private float fBaseFontSize;
		private float fCurrentFontSize;
		private bool m_DecreaseFontSizeAccordingToContent = true;
		/// <summary>
		/// Lower bound used by OnPaint: when the text is still wider than the space at this size,
		/// the font is set to this size.
		/// </summary>
		private float fMinFontSize = 7;

		/// <summary>
		/// Left, middle and right strips for the three-part look; each holds one equal-width slice
		/// per look, side by side.
		/// </summary>
		private Image m_LeftImage;
		private Image m_MiddleImage;
		private Image m_RightImage;
		
		/// <summary>
		/// When false, only MiddleImage is used and its slice is stretched over the whole width.
		/// </summary>
		private bool m_ThreePartImage = true;

		/// <summary>
		/// Whether the strips carry a fourth slice for the disabled look; without it, the disabled
		/// look reuses the normal slice.
		/// </summary>
		private bool m_ImageContainsDisableImage;

		/// <summary>
		/// Look chosen by the last handler; its numeric value is the slice index used by OnPaint.
		/// </summary>
		private enumCurrentState m_CurrentState;
		#endregion


		#region Right Click Event
		/// <summary>
		/// Raised from OnClick in place of Click when the press used a button other than the left.
		/// </summary>
		public delegate void delRightClick(object sender, EventArgs e);
		public event delRightClick RightClick;

		#endregion

		#region Three Part Image

		public Image LeftImage
		{
			get { return m_LeftImage; }
			set { m_LeftImage = value; }
		}

		public Image MiddleImage
		{
			get { return m_MiddleImage; }
			set { m_MiddleImage = value; }
		}

		public Image RightImage
		{
			get { return m_RightImage; }
			set { m_RightImage = value; }
		}

		public bool ImageContainsDisableImage
		{
			get { return m_ImageContainsDisableImage; }
			set { m_ImageContainsDisableImage = value; }
		}

		[Description("whether the button image is in three parts or not. if yes then specify all the three images in left,middle and right. else specify image in middle image")]
		public bool ThreePartImage
		{
			get { return m_ThreePartImage; }
			set { m_ThreePartImage = value; }
		}

		/// <summary>
		/// Order matters: the values 0 to 3 are the slice positions in the strip images, normal
		/// first, then down, hover and disabled.
		/// </summary>
		private enum enumCurrentState
		{
		 enumNormal,
		 enumDown,
		 enumHover,
		 enumDisable
		}
		#endregion


		#region Icon

		/// <summary>
		/// m_Icon is the icon OnPaint draws; the other fields are per-look icons that the handlers
		/// copy into it.
		/// </summary>
		private Image m_Icon;
		private Image m_DisabledIcon;
		private Image m_DownIcon;
		private Image m_HoverIcon;
		private Image m_NormalIcon;


		[Category("Appearance"),
		Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public float IconTop
		{
			get { return m_IconTop; }
			set
			{
				m_IconTop = value;
				Refresh();
			}
		}

		[Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Category("Appearance")]
		public bool UseIconTop
		{
			get { return m_UseIconTop; }
			set
			{
				m_UseIconTop = value;
				Refresh();
			}
		}
		[Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Category("Appearance")]
		public float IconLeft
		{
			get { return m_IconLeft; }
			set
			{
				m_IconLeft = value;
				Refresh();
			}
		}

		[Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Category("Appearance")]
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
		/// The drawn icon is replaced only if the button is hovered now; otherwise the new icon
		/// takes effect on the next look change.
		/// </summary>
		[Category("Appearance"),
		Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Image HoverIcon
		{
			get { return m_HoverIcon; }
			set
			{
				m_HoverIcon = value;
				if (hover) m_Icon = value;
				Refresh();
			}
		}

		/// <summary>
		/// Replaces the drawn icon at once only while the button is held.
		/// </summary>
		[Category("Appearance"),
		Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Image DownIcon
		{
			get { return m_DownIcon; }
			set
			{
				m_DownIcon = value;
				if (down) m_Icon = value;
				Refresh();
			}
		}

		/// <summary>
		/// Taken as the drawn icon at once only when the button is neither hovered, held nor
		/// disabled.
		/// </summary>
		[Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Category("Appearance")]
		public Image NormalIcon
		{
			get { return m_NormalIcon; }
			set
			{
				m_NormalIcon = value;
				if (!hover && !down && Enabled)
				m_Icon = value;
				Refresh();
			}
		}
		
		[Category("Appearance"),
		Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Image DisabledIcon
		{
			get { return m_DisabledIcon; }
			set
			{
				m_DisabledIcon = value;
				if (!Enabled) m_Icon = value;
				Refresh();
			}
		}

		#endregion

		#region Text
		[Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Category("Appearance")]
		public float TextTop
		{
			get { return m_TextTop; }
			set
			{
				m_TextTop = value;
				Refresh();
			}
		}

		[Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Category("Appearance")]
		public bool UseTextTop
		{
			get { return m_UseTextTop; }
			set
			{
				m_UseTextTop = value;
				Refresh();
			}
		}

		[Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Category("Appearance")]
		public float TextLeft
		{
			get { return m_TextLeft; }
			set
			{
				m_TextLeft = value;
				Refresh();
			}
		}

		[Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Category("Appearance")]
		public bool UseTextLeft
		{
			get { return m_UseTextLeft; }
			set
			{
				m_UseTextLeft = value;
				Refresh();
			}
		}

		/// <summary>
		/// DefaultValue(1) matches the field initializer, so the designer writes the value only
		/// when it differs.
		/// </summary>
		[Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Category("Appearance"),
		DefaultValue(1)]
		public int DownShiftToRight
		{
			get { return m_DownShiftToRight; }
			set
			{
				m_DownShiftToRight = value;
				Refresh();
			}
		}

		[Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Category("Appearance"),
		DefaultValue(1)]
		public int DownShiftToBottom
		{
			get { return m_DownShiftToBottom; }
			set
			{
				m_DownShiftToBottom = value;
				Refresh();
			}
		}
		#endregion

		#region Image
		/// <summary>
		/// Private, so the per-look images can only be set from inside this class; setting this one
		/// while hovering swaps the shown image at once.
		/// </summary>
		[Category("Appearance")]
		private Image HoverImage
		{
			get { return m_HoverImage; }
			set
			{
				m_HoverImage = value;
				if (hover) this.Image = value;
			}
		}

		[Category("Appearance")]
		private Image DownImage
		{
			get { return m_DownImage; }
			set
			{
				m_DownImage = value;
				if (down) this.Image = value;
			}
		}

		[Category("Appearance")]
		private Image NormalImage
		{
			get { return m_NormalImage; }
			set
			{
				m_NormalImage = value;
				if (!hover && !down && Enabled)
					this.Image = value;
			}
		}

		/// <summary>
		/// Unlike the other image setters, this one never changes the shown image at once; it
		/// applies on the next disable or release.
		/// </summary>
		[Category("Appearance")]
		private Image DisabledImage
		{
			get { return m_DisabledImage; }
			set { m_DisabledImage = value; }
		}
		#endregion

		#region Color
		/// <summary>
		/// While disabled, the shown colour stays the disabled one, falling back to this new colour
		/// only if no disabled colour is set.
		/// </summary>
		[Category("Appearance"),
		Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Color NormalForeColor
		{
			get { return m_NormalForeColor; }
			set
			{
				m_NormalForeColor = value;
				if (!Enabled)
				{
					if (!m_DisabledForeColor.IsEmpty)
						this.ForeColor = m_DisabledForeColor;
					else this.ForeColor = m_NormalForeColor;
				}
				else this.ForeColor = value;
				Refresh();
			}
		}

		/// <summary>
		/// Stored only; as with HoverForeColor and DisabledForeColor below, the shown ForeColor
		/// changes on the next matching look change.
		/// </summary>
		[Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Category("Appearance")]
		public Color DownForeColor
		{
			get { return m_DownForeColor; }
			set
			{
				m_DownForeColor = value;
				Refresh();
			}
		}

		[Category("Appearance"),
		Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Color HoverForeColor
		{
			get { return m_HoverForeColor; }
			set
			{
				m_HoverForeColor = value;
				Refresh();
			}
		}

		[Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Category("Appearance")]
		public Color DisabledForeColor
		{
			get { return m_DisabledForeColor; }
			set
			{
				m_DisabledForeColor = value;
				Refresh();
			}
		}

		#endregion

		#region Other Properties

		/// <summary>
		/// Overridden only to change its designer attributes, so Text appears in the property grid
		/// and is saved.
		/// </summary>
		[Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Category("Appearance")]
		public override string Text
		{
			get { return base.Text; }
			set { base.Text = value; }
		}

		/// <summary>
		/// Declared with new, not override, so the restyling below runs only when Enabled is set
		/// through a cMultiResButton reference; setting it through a Control reference changes only
		/// the base state.
		/// </summary>
		[Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Category("Appearance")]
		new public bool Enabled
		{
			get { return base.Enabled; }
			set
			{
				// The look is picked in the same order as in OnMouseUp: disabled first, then held,
				// then hovered, else normal.
				base.Enabled = value;
				if (!Enabled)
				{
					if (!m_DisabledForeColor.IsEmpty)
						this.ForeColor = m_DisabledForeColor;
					else this.ForeColor = m_NormalForeColor;
					if (m_DisabledFont != null)
						this.Font = m_DisabledFont;
					else this.Font = m_NormalFont;
					// Without a disabled image, the current image is kept as it is, and the same
					// goes for the icon below.
					if (m_DisabledImage != null)
						this.Image = m_DisabledImage;
					m_CurrentState = enumCurrentState.enumDisable;

					if (m_DisabledIcon != null)
					{
						m_Icon = m_DisabledIcon;
					}
				}
				else if (down)
				{
					if (!m_DownForeColor.IsEmpty)
						this.ForeColor = m_DownForeColor;
					else this.ForeColor = m_NormalForeColor;
					if (m_DownFont != null)
						this.Font = m_DownFont;
					else this.Font = m_NormalFont;
					if (m_DownImage != null)
						if (this.Image != m_DownImage)
							this.Image = m_DownImage;
					m_CurrentState = enumCurrentState.enumDown;

					if (m_DownIcon != null&&m_Icon!=m_DownIcon)
					{
						m_Icon = m_DownIcon;
					}

				}
				else
				{
					if (hover)
					{
						if (!m_HoverForeColor.IsEmpty)
							this.ForeColor = m_HoverForeColor;
						else this.ForeColor = m_NormalForeColor;
						if (m_HoverFont != null)
							this.Font = m_HoverFont;
						else this.Font = m_NormalFont;
						if (m_HoverImage != null)
							this.Image = m_HoverImage;
						else this.Image = m_NormalImage;
						m_CurrentState = enumCurrentState.enumHover;
						if (m_HoverIcon != null)
						{
							m_Icon = m_HoverIcon;
						}
						else
						{
							m_Icon = m_NormalIcon;
						}


					}
					else
					{
						this.ForeColor = m_NormalForeColor;
						if (m_NormalFont != null)
							this.Font = m_NormalFont;
						if (m_NormalImage != null)
							this.Image = m_NormalImage;
						m_CurrentState = enumCurrentState.enumNormal;
						if (m_NormalIcon != null)
						{
							m_Icon = m_NormalIcon;
						}
					}
				}
			}
		}

		[Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Category("Appearance")]
		public override Font Font
		{
			get
			{
				return base.Font;
			}
			set
			{
				base.Font = value;
			}
		}


		/// <summary>
		/// Applied to Font at once whatever the look, so setting it while hovered or disabled shows
		/// the normal font until the next look change.
		/// </summary>
		[Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Category("Appearance")]
		public Font NormalFont
		{
			get { return m_NormalFont; }
			set
			{
				m_NormalFont = value;
				this.Font = m_NormalFont;
				Refresh();
			}
		}

		[Category("Appearance"),
		Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Font DownFont
		{
			get { return m_DownFont; }
			set
			{
				m_DownFont = value;
				Refresh();
			}
		}

		[Category("Appearance"),
		Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Font HoverFont
		{
			get { return m_HoverFont; }
			set
			{
				m_HoverFont = value;
				Refresh();
			}
		}

		[Category("Appearance"),
		Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Font DisabledFont
		{
			get { return m_DisabledFont; }
			set
			{
				m_DisabledFont = value;
				Refresh();
			}
		}

		/// <summary>
		/// Hidden from the designer because the handlers overwrite it with the per-look image on
		/// each change of look.
		/// </summary>
		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		new public Image Image
		{
			get { return base.Image; }
			set { base.Image = value; }
		}

		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		new public ImageLayout BackgroundImageLayout
		{
			get { return base.BackgroundImageLayout; }
			set { base.BackgroundImageLayout = value; }
		}

		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		new public Image BackgroundImage
		{
			get { return base.BackgroundImage; }
			set { base.BackgroundImage = value; }
		}
		[Description("if this property is true then the control will resize the font to accomondate the content by default it's value is set to true")]
		public bool DecreaseFontSizeAccordingToContent
		{
			get { return m_DecreaseFontSizeAccordingToContent; }
			set { m_DecreaseFontSizeAccordingToContent = value; }
		}

		/// <summary>
		/// Values below 1 are stored as 1; for example, 0.5 becomes 1.
		/// </summary>
		[Description("Minimum font size beyond which font will not reduce when DecreaseFontSizeAccordingToContent is true. This should be less then the main font size. it is upto the user to check this. Unit of this font is same as the unit of main font.")]
		public float MinimumFontSize
		{
			get { return fMinFontSize; }
			set
			{
				if (value < 1)
					fMinFontSize = 1;
				else
					fMinFontSize = value;
			}
		}

		[Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new bool WaitOnLoad { get => base.WaitOnLoad; set => base.WaitOnLoad = value; }

		public new PictureBoxSizeMode SizeMode { get => base.SizeMode; set => base.SizeMode = value; }
		public new BorderStyle BorderStyle { get => base.BorderStyle; set => base.BorderStyle = value; }

		#endregion
		#region Button Non Shared
		/// <summary>
		/// None means clicks leave the form's DialogResult unchanged.
		/// </summary>
		public DialogResult DialogResult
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
		/// Called by the form when it makes this control its default button or stops doing so; the
		/// flag is only stored.
		/// </summary>
		public void NotifyDefault(bool value)
		{
			isDefault = value;
		}

		/// <summary>
		/// Calls base.OnClick directly, skipping the override below, so a click from code or a key
		/// always raises Click, never RightClick, and the form's DialogResult is set only once.
		/// </summary>
		public void PerformClick()
		{
			Form form = FindForm();
			if (form != null && m_DialogResult != DialogResult.None)
				form.DialogResult = m_DialogResult;
			base.OnClick(EventArgs.Empty);
		}
		#endregion

		#region Events
		/// <summary>
		/// Runs on every mouse move, so it both enters the hover look and, while a left press is
		/// held, keeps the down look.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			hover = true;
			if (down)
			{
				if (!m_DownForeColor.IsEmpty)
					ForeColor = m_DownForeColor;
				else ForeColor = m_NormalForeColor;
				if (m_DownFont!=null)
					Font = m_DownFont;
				else Font = m_NormalFont;
				if (m_DownImage != null)
					if (this.Image != m_DownImage)
						this.Image = m_DownImage;
				m_CurrentState = enumCurrentState.enumDown;

				if (m_DownIcon != null&&m_Icon!=m_DownIcon)
					m_Icon = m_DownIcon;
			}
			else
			{
				if (!m_HoverForeColor.IsEmpty)
					ForeColor = m_HoverForeColor;
				else ForeColor = m_NormalForeColor;
				if (m_HoverFont!=null)
					Font = m_HoverFont;
				else Font = m_NormalFont;
				if (m_HoverImage != null)
					this.Image = m_HoverImage;
				else this.Image = m_NormalImage;
				m_CurrentState = enumCurrentState.enumHover;
				if (m_HoverIcon != null)
					m_Icon = m_HoverIcon;
				else m_Icon = m_NormalIcon;
			}
			base.OnMouseMove(e);
		}

		/// <summary>
		/// Always returns to the normal look, even while the button is held. Because down stays
		/// set, moving back in restores the down look through OnMouseMove. The normal image and
		/// icon are assigned even when they are null, which clears them.
		/// </summary>
		protected override void OnMouseLeave(EventArgs e)
		{
			hover = false;
			Font = m_NormalFont;
			ForeColor = m_NormalForeColor;
			this.Image = m_NormalImage;
			m_CurrentState = enumCurrentState.enumNormal;
			m_Icon = m_NormalIcon;
			base.OnMouseLeave(e);
		}

		/// <summary>
		/// A null argument comes from the space key path and is treated as a left press. A press
		/// with another button only sets bOtherButton and leaves the look and focus unchanged.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (e != null && e.Button != MouseButtons.Left)
			{
				bOtherButton = true;
			}
			if (!bOtherButton)
			{
				Focus();
				// The release path runs first so leftover pressed state is cleared before the
				// press is applied, without raising MouseUp.
				OnMouseUp(null);
				down = true;
				if (!m_DownForeColor.IsEmpty)
					ForeColor = m_DownForeColor;
				else ForeColor = m_NormalForeColor;
				if (m_DownFont!=null)
					Font = m_DownFont;
				else Font = m_NormalFont;
				if (m_DownImage != null)
					this.Image = m_DownImage;
				m_CurrentState = enumCurrentState.enumDown;
				if (m_DownIcon != null)
					m_Icon = m_DownIcon;
			}

			base.OnMouseDown(e);
		}

		/// <summary>
		/// Clears both press flags, then picks the look from Enabled and hover; it is also the
		/// reset used by OnMouseDown, the key handling and OnLostFocus.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			down = false;
			bOtherButton = false;
			if (Enabled)
			{
				if (hover)
				{
					if (!m_HoverForeColor.IsEmpty)
						ForeColor = m_HoverForeColor;
					else ForeColor = m_NormalForeColor;
					if (m_HoverFont!=null)
						Font = m_HoverFont;
					else Font = m_NormalFont;
					if (m_HoverImage != null)
						this.Image = m_HoverImage;
					else this.Image = m_NormalImage;
					m_CurrentState = enumCurrentState.enumHover;
					if (m_HoverIcon != null)
						m_Icon = m_HoverIcon;
					else m_Icon = m_NormalIcon;

				}
				else
				{
					ForeColor = m_NormalForeColor;
					if (m_NormalFont!=null)
						Font = m_NormalFont;
					this.Image = m_NormalImage;
					m_CurrentState = enumCurrentState.enumNormal;
					m_Icon = m_NormalIcon;
				}
			}
			else
			{
				if (!m_DisabledForeColor.IsEmpty)
					ForeColor = m_DisabledForeColor;
				else ForeColor = m_NormalForeColor;
				if (m_DisabledFont!=null)
					Font = m_DisabledFont;
				else Font = m_NormalFont;
				if (m_DisabledImage != null)
					this.Image = m_DisabledImage;
				else this.Image = m_NormalImage;
				m_CurrentState = enumCurrentState.enumDisable;
				if (m_DisabledIcon != null)
					m_Icon = m_DisabledIcon;
				else m_Icon = m_NormalIcon;
			}
			// Only a real release raises MouseUp; the calls that reset the look pass null.
			if (e != null)
				base.OnMouseUp(e);
		}

		/// <summary>
		/// Gives the button keyboard behaviour: space down shows the pressed look, space up
		/// releases and clicks, escape or tab up while space is held cancels without clicking, and
		/// enter down clicks at once.
		/// </summary>
		public override bool PreProcessMessage(ref Message msg)
		{
			// 0x101 is WM_KEYUP and 0x100 is WM_KEYDOWN. Only the keys handled here are marked as
			// handled; other keys go on to normal key processing.
			if (msg.Msg == 0x101)
			{
				// Escape and tab cancel only while space is held; otherwise their key up does
				// nothing here.
				if (holdingSpace)
				{
					if (((int)msg.WParam) == (int)Keys.Space)
					{
						OnMouseUp(null);
						PerformClick();
					}
					else
						if (((int)msg.WParam) == (int)Keys.Escape || ((int)msg.WParam) == (int)Keys.Tab)
						{
							holdingSpace = false;
							OnMouseUp(null);
						}
				}
				if (((int)msg.WParam) == (int)Keys.Space)
					return true;
			}
			else if (msg.Msg == 0x100)
			{
				// Auto-repeat sends further key downs while space is held; each one goes through
				// OnMouseDown, which resets and presses again.
				if (((int)msg.WParam) == (int)Keys.Space)
				{
					holdingSpace = true;
					OnMouseDown(null);
				}
				else
					if (((int)msg.WParam) == (int)Keys.Enter)
					{
						// Enter clicks on key down, with no pressed look shown.
						PerformClick();
					}

				if (((int)msg.WParam) == (int)Keys.Space || ((int)msg.WParam) == (int)Keys.Enter)
					return true;
			}
			return base.PreProcessMessage(ref msg);

		}

		/// <summary>
		/// Clearing holdingSpace means a space key up after focus has moved away does not click
		/// this button.
		/// </summary>
		protected override void OnLostFocus(EventArgs e)
		{
			holdingSpace = false;
			OnMouseUp(null);
			base.OnLostFocus(e);
		}


		#endregion

		#region Constructor
		/// <summary>
		/// Double buffering, with all painting done in WM_PAINT, keeps the layered strip, text and
		/// icon drawing from flickering.
		/// </summary>
		public cMultiResButton()
		{
			this.DoubleBuffered = true;
			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
		}

		#endregion

		#region Montage
		/// <summary>
		/// Copies the source into a new Bitmap and clones the rectangle from it, so the result is a
		/// separate bitmap the caller must dispose; the temporary copy is disposed on return. Clone
		/// throws if the rectangle is not inside the image.
		/// </summary>
		private static Image cropImage(Image img, Rectangle cropArea)
		{
			using (var bmpImage = new Bitmap(img))
				return bmpImage.Clone(cropArea, bmpImage.PixelFormat);
		}



		/// <summary>
		/// Draws in three layers (strip, then text, then icon), so the icon sits on top of the text
		/// where they overlap.
		/// </summary>
		protected override void OnPaint(PaintEventArgs pe)
		{
			pe.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
			base.OnPaint(pe);

			// No strip is drawn unless all three strip images are set.
			if (m_ThreePartImage)
			{
				if (m_LeftImage != null && m_MiddleImage != null && m_RightImage != null)
				{

					System.Drawing.Imaging.ImageAttributes imageAttributes = new System.Drawing.Imaging.ImageAttributes();

					imageAttributes.SetWrapMode(System.Drawing.Drawing2D.WrapMode.Tile);

					// Each strip is split into equal slices, three by default or four with a
					// disabled slice. Example: 30-pixel-wide left and right strips give 10-pixel
					// slices, so on a 200-pixel control the middle gets 200 - 20 = 180 pixels.
					int iImageMultiplyer = 3;

					if (m_ImageContainsDisableImage) iImageMultiplyer = 4;

					int iLeftImageWidth = m_LeftImage.Width / iImageMultiplyer;
					int iRightImageWidth = m_RightImage.Width / iImageMultiplyer;
					int iMiddleImageWidth = m_MiddleImage.Width / iImageMultiplyer;
					int iMiddleDestWidth = this.Width - (iLeftImageWidth + iRightImageWidth);

					// Example: hovered is index 2, so with a 120-pixel middle strip cut into
					// 40-pixel slices the source starts at x = 80. Disabled without a fourth slice
					// falls back to index 0.
					int EnumIndex = (int)m_CurrentState;

					if (m_CurrentState == enumCurrentState.enumDisable && !m_ImageContainsDisableImage) EnumIndex = 0;


					int iSourceLeftX = EnumIndex * iLeftImageWidth;

					int iSourceMiddleX = EnumIndex * iMiddleImageWidth;

					int iSourceRightX = (EnumIndex) * iRightImageWidth;


					// Only the middle slice is cropped first; it is stretched with the Tile wrap
					// mode, and a separate bitmap keeps that stretch to the slice's own pixels.
					// The ends are drawn at their natural width straight from their strips.
					Image imgMiddle = cropImage(m_MiddleImage, new Rectangle(iSourceMiddleX, 0, iMiddleImageWidth, m_MiddleImage.Height));

					// Each part is drawn at its own image height, not the control height, so a
					// shorter strip leaves the lower part of the control uncovered by it.
					pe.Graphics.DrawImage(m_LeftImage,
					   new Rectangle(0, 0, iLeftImageWidth, m_LeftImage.Height),
					   iSourceLeftX, 0, iLeftImageWidth, m_LeftImage.Height, GraphicsUnit.Pixel);
					pe.Graphics.DrawImage(imgMiddle,
					   new Rectangle(iLeftImageWidth, 0, iMiddleDestWidth, m_MiddleImage.Height),
					   0, 0, iMiddleImageWidth, m_MiddleImage.Height, GraphicsUnit.Pixel, imageAttributes);
					imgMiddle.Dispose();

					pe.Graphics.DrawImage(m_RightImage,
					   new Rectangle(iLeftImageWidth + iMiddleDestWidth, 0, iRightImageWidth, m_RightImage.Height),
					   iSourceRightX, 0, iRightImageWidth, m_RightImage.Height, GraphicsUnit.Pixel);
				}
			}
			else
			{

				// Single-part mode: the chosen slice of MiddleImage is stretched over the full
				// control width.
				if (m_MiddleImage != null)
				{
					System.Drawing.Imaging.ImageAttributes imageAttributes = new System.Drawing.Imaging.ImageAttributes();

					imageAttributes.SetWrapMode(System.Drawing.Drawing2D.WrapMode.Tile);

					int iImageMultiplyer = 3;

					if (m_ImageContainsDisableImage) iImageMultiplyer = 4;

					int iMiddleDestWidth = this.Width;
					int iMiddleImageWidth = m_MiddleImage.Width / iImageMultiplyer;


					int EnumIndex = (int)m_CurrentState;

					if (m_CurrentState == enumCurrentState.enumDisable && !m_ImageContainsDisableImage) EnumIndex = 0;

					int iSourceMiddleX = EnumIndex * iMiddleImageWidth;

					Image imgMiddle = cropImage(m_MiddleImage, new Rectangle(iSourceMiddleX, 0, iMiddleImageWidth, m_MiddleImage.Height));

					pe.Graphics.DrawImage(imgMiddle,
					 new Rectangle(0, 0, iMiddleDestWidth, m_MiddleImage.Height),
					 0, 0, iMiddleImageWidth, m_MiddleImage.Height, GraphicsUnit.Pixel, imageAttributes);
					imgMiddle.Dispose();

				}
			}

			if (!string.IsNullOrEmpty(Text) && pe != null && Font != null)
			{
				SolidBrush sb = new SolidBrush(ForeColor);
				SizeF sf = pe.Graphics.MeasureString(Text, Font);
				PointF txtpos = new PointF();
				txtpos.X = 0;
				txtpos.Y = 0;
				// Shrinking is skipped in the designer, so the font set there is left as it is.
				if (!DesignMode && m_DecreaseFontSizeAccordingToContent)
				{
					// Available width is the control width, less the fixed left offset when one is
					// used.
					float iwidth = this.Width;

					if (m_UseTextLeft)
						iwidth = iwidth - m_TextLeft;

					// First test: does the text fit at the minimum size at all? If not, the else
					// branch sets the font to that size and goes no further.
					Font fonttocompare = new Font(Font.FontFamily, fMinFontSize, Font.Style, Font.Unit);
					sf = pe.Graphics.MeasureString(Text, fonttocompare);

					if (sf.Width <= iwidth)
					{

						sf = pe.Graphics.MeasureString(Text, Font);
						// A Font size other than the one left by the last paint means the font was
						// set from outside, so that size becomes the new base.
						if (Font.Size != fCurrentFontSize) fBaseFontSize = Font.Size;
						float fSize = fBaseFontSize;

						// Steps down 1 unit at a time from the base until the text fits. Example:
						// with base 12 and 100 pixels of room, text measuring 130, 118, 106 and 96
						// at sizes 12 to 9 ends at size 9. The loop also stops without trying a
						// size of 1 or less.
						while (sf.Width > iwidth)
						{
							fSize--;
							if (fSize <= 1)
								break;
							Font = new Font(Font.FontFamily, fSize, Font.Style, Font.Unit);
							sf = pe.Graphics.MeasureString(Text, Font);
						}
					}

					else
					{
						Font = fonttocompare;

					}
					// Recorded so the next paint can tell its own shrunk font from a newly set
					// one.
					fCurrentFontSize = Font.Size;




				}

				// Centring uses the measured size of the text in the font actually drawn, with
				// Height halved as an integer. Example: Height 31 and text 15 high give Y = 15 -
				// 7.5 = 7.5.
				if (m_UseTextTop)
					txtpos.Y = m_TextTop;
				else
					txtpos.Y = (Height / 2) - sf.Height / 2;


				if (m_UseTextLeft)
				{
					txtpos.X = m_TextLeft;
				}
				else
					txtpos.X = (Width / 2) - sf.Width / 2;




				// Shifted while held, so the text appears to sink with the press.
				if (down)
				{
					txtpos.X += m_DownShiftToRight;
					txtpos.Y += m_DownShiftToBottom;
				}
				pe.Graphics.DrawString(Text, Font, sb, txtpos);
			}
			// The icon is drawn at its own pixel size, centred on each axis unless a fixed
			// position is set, and it is not shifted while held.
			if (pe != null && m_Icon != null)
			{
				PointF iconpos = new PointF();
				if (m_UseIconTop)
					iconpos.Y = m_IconTop;
				else iconpos.Y = (Height / 2) - (m_Icon.Height / 2);

				if (m_UseIconLeft)
					iconpos.X = m_IconLeft;
				else iconpos.X = (Width / 2) - (m_Icon.Width / 2);

				pe.Graphics.DrawImage(m_Icon,
						   new RectangleF(iconpos.X, iconpos.Y, m_Icon.Width, m_Icon.Height));
			}
		}

		/// <summary>
		/// Repaints at once, so the font fitting in OnPaint is redone for the new text.
		/// </summary>
		protected override void OnTextChanged(EventArgs e)
		{
			this.Refresh();
			base.OnTextChanged(e);
		}


		/// <summary>
		/// WinForms raises Click before MouseUp, so bOtherButton set in OnMouseDown is still set
		/// here, and OnMouseUp clears it afterwards. A left click sets the form's DialogResult when
		/// one is set and raises Click; any other button raises only RightClick.
		/// </summary>
		protected override void OnClick(EventArgs e)
		{
			if (!bOtherButton)
			{
				Form form = FindForm();
				if (form != null && m_DialogResult != DialogResult.None)
					form.DialogResult = m_DialogResult;
				base.OnClick(e);
				return;
			}
			else if (RightClick != null)
				RightClick(this, e);
		}



		#endregion
	}
}
