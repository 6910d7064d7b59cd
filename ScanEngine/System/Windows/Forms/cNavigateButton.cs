/*
 * A picture-box button that switches its image, text color and font between normal, hover,
 * pressed, selected and disabled looks, and paints its own caption and optional icon over the
 * image. The mouse handlers move the hover, down, clicked and bOtherButton flags and apply the
 * matching look. A left click selects the button through UpdateState, which resets each sibling
 * cNavigateButton in the same parent that has the same GroupName but different Text, so a group
 * behaves like a set of tabs. A click with any other button raises RightClick instead of Click.
 * The Font setter and the state handlers share NormalFont, so a font set from outside becomes the
 * one restored when a state ends.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace System.Windows.Forms
{
	public class cNavigateButton : PictureBox, IButtonControl
	{
		public delegate void delRightClick(object sender, EventArgs e);

		private DialogResult m_DialogResult;

		private Image m_SelectedImage;

		private Image m_NormalImage;

		private Image m_IconImage;

		private Image m_IconNormalImage;

		private Image m_IconSelectedImage;

		private string m_GroupName;

		private bool m_Selected;

		/// <summary>
		/// True while UpdateState is changing the group, so the Selected setter does not start a
		/// nested UpdateState.
		/// </summary>
		private bool m_UpdatingState;

		private Color m_NormalForeColor;

		private Color m_SelectedForeColor;

		private Font m_NormalFont;

		private Font m_SelectedFont;

		private int m_IconLeft;

		private int m_IconTop;

		private int m_CaptionLeft;

		/// <summary>
		/// When true, OnPaint places the caption at CaptionLeft instead of centering it
		/// horizontally.
		/// </summary>
		private bool m_UseCaptionLeft;

		private bool m_UseIcon;

		private Image m_HoverImage;

		private Image m_DownImage;

		private Image m_DisabledImage;

		private Color m_DownForeColor;

		private Color m_HoverForeColor;

		private Color m_DisabledForeColor;

		private Font m_DownFont;

		private Font m_HoverFont;

		private Font m_DisabledFont;

		/// <summary>
		/// OnMouseMove sets hover only on a button that is neither selected nor clicked. Leaving, a
		/// left press, a move while selected, or disabling with a DisabledImage clears it.
		/// </summary>
		private bool hover;

		/// <summary>
		/// A left press on an unselected button sets down, and OnMouseUp clears it while the button
		/// is unselected. While it is set, mouse moves keep the pressed look instead of the hover
		/// look.
		/// </summary>
		private bool down;

		private bool isDefault;

		private bool holdingSpace;

		/// <summary>
		/// Marks a button selected by its own click. It blocks hover and the normal-look restore on
		/// mouse leave until another button's UpdateState clears it.
		/// </summary>
		private bool clicked;

		/// <summary>
		/// Records that the current press is not the left button. OnClick reads it to raise
		/// RightClick instead of Click, and OnMouseUp clears it.
		/// </summary>
		private bool bOtherButton;

		/// <summary>
		/// Raised from OnClick in place of Click when the click was made with a button other than
		/// the left.
		/// </summary>
		public event delRightClick RightClick;

		[Category("Appearance")]
		public Image HoverImage
		{
			get
			{
				return m_HoverImage;
			}
			// The new image is applied at once if the pointer is already over the button, so it
			// shows without waiting for the next move.
			set
			{
				m_HoverImage = value;
				if (hover)
				{
					Image = value;
				}
			}
		}

		[Category("Appearance")]
		public Image DownImage
		{
			get
			{
				return m_DownImage;
			}
			set
			{
				m_DownImage = value;
				if (down)
				{
					Image = value;
				}
			}
		}

		[Category("Appearance")]
		public Image DisabledImage
		{
			get
			{
				return m_DisabledImage;
			}
			set
			{
				m_DisabledImage = value;
			}
		}

		/// <summary>
		/// Hides the inherited LostFocus event. OnLostFocus raises the base event and then this
		/// one, so handlers attached through a cNavigateButton reference run here and handlers
		/// attached through a Control reference get the base event.
		/// </summary>
		[Browsable(true)]
		public new event EventHandler LostFocus;

		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		public Color DownForeColor
		{
			get
			{
				return m_DownForeColor;
			}
			set
			{
				m_DownForeColor = value;
				Refresh();
			}
		}

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("Appearance")]
		public Color HoverForeColor
		{
			get
			{
				return m_HoverForeColor;
			}
			set
			{
				m_HoverForeColor = value;
				Refresh();
			}
		}

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("Appearance")]
		public Color DisabledForeColor
		{
			get
			{
				return m_DisabledForeColor;
			}
			set
			{
				m_DisabledForeColor = value;
				Refresh();
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		[Category("Appearance")]
		public new bool Enabled
		{
			get
			{
				return base.Enabled;
			}
			// Hides Control.Enabled, so the look changes only when the property is set through a
			// cNavigateButton reference. Disabling swaps in DisabledImage and drops the hover,
			// pressed and clicked state only when a DisabledImage is set; without one the current
			// look stays. Enabling restores the look of the current state, with pressed taking
			// priority over hover and hover over normal.
			set
			{
				base.Enabled = value;
				if (!Enabled)
				{
					if (m_DisabledImage != null)
					{
						base.Image = m_DisabledImage;
						hover = false;
						down = false;
						clicked = false;
					}
				}
				else if (down)
				{
					base.ForeColor = m_DownForeColor;
					if (m_DownFont != null)
					{
						Font = m_DownFont;
					}
					if (m_DownImage != null && base.Image != m_DownImage)
					{
						Image = m_DownImage;
					}
				}
				else if (hover)
				{
					base.ForeColor = m_HoverForeColor;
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
					base.ForeColor = m_NormalForeColor;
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

		[Category("Appearance")]
		public Image SelectedImage
		{
			get
			{
				return m_SelectedImage;
			}
			set
			{
				m_SelectedImage = value;
			}
		}

		[Category("Appearance")]
		public Image NormalImage
		{
			get
			{
				return m_NormalImage;
			}
			set
			{
				m_NormalImage = value;
			}
		}

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("Appearance")]
		public Image IconImage
		{
			get
			{
				return m_IconImage;
			}
			set
			{
				m_IconImage = value;
			}
		}

		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		public Image IconNormalImage
		{
			get
			{
				return m_IconNormalImage;
			}
			// The value also becomes the icon drawn now, even while the button is selected.
			set
			{
				m_IconNormalImage = value;
				m_IconImage = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("Appearance")]
		[Browsable(true)]
		public Image IconSelectedImage
		{
			get
			{
				return m_IconSelectedImage;
			}
			set
			{
				m_IconSelectedImage = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("Appearance")]
		[Browsable(true)]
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

		[Category("Appearance")]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Color NormalForeColor
		{
			get
			{
				return m_NormalForeColor;
			}
			// The value is also written straight to the displayed color, whatever state the button
			// is in.
			set
			{
				m_NormalForeColor = value;
				base.ForeColor = value;
				Refresh();
			}
		}

		[Browsable(true)]
		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Color SelectedForeColor
		{
			get
			{
				return m_SelectedForeColor;
			}
			set
			{
				m_SelectedForeColor = value;
				Refresh();
			}
		}

		[Browsable(true)]
		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override Font Font
		{
			get
			{
				return base.Font;
			}
			set
			{
				base.Font = value;
				// A font assignment also updates NormalFont, except when it is the hover, down or
				// selected font applied by the state handlers, so leaving a state brings back the
				// original.
				if (value != m_HoverFont && value != m_DownFont && value != m_SelectedFont)
				{
					NormalFont = base.Font;
				}
				Refresh();
			}
		}

		[Category("Appearance")]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Font NormalFont
		{
			get
			{
				return m_NormalFont;
			}
			set
			{
				m_NormalFont = value;
				Refresh();
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("Appearance")]
		[Browsable(true)]
		public Font SelectedFont
		{
			get
			{
				return m_SelectedFont;
			}
			set
			{
				m_SelectedFont = value;
				Refresh();
			}
		}

		/// <summary>
		/// Hidden from the designer and not serialized, so the state images decide what shows; all
		/// state code writes the displayed image through here.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Image Image
		{
			get
			{
				return base.Image;
			}
			set
			{
				base.Image = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public new ImageLayout BackgroundImageLayout
		{
			get
			{
				return base.BackgroundImageLayout;
			}
			set
			{
				base.BackgroundImageLayout = value;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Image BackgroundImage
		{
			get
			{
				return base.BackgroundImage;
			}
			set
			{
				base.BackgroundImage = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public new bool WaitOnLoad
		{
			get
			{
				return base.WaitOnLoad;
			}
			set
			{
				base.WaitOnLoad = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(true)]
		[Category("Design")]
		public string GroupName
		{
			get
			{
				return m_GroupName;
			}
			set
			{
				m_GroupName = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("Appearance")]
		[Browsable(true)]
		public int CaptionLeft
		{
			get
			{
				return m_CaptionLeft;
			}
			set
			{
				m_CaptionLeft = value;
			}
		}

		[Browsable(true)]
		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public int IconLeft
		{
			get
			{
				return m_IconLeft;
			}
			set
			{
				m_IconLeft = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("Appearance")]
		[Browsable(true)]
		public int IconTop
		{
			get
			{
				return m_IconTop;
			}
			set
			{
				m_IconTop = value;
			}
		}

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("Appearance")]
		public bool UseCaptionLeft
		{
			get
			{
				return m_UseCaptionLeft;
			}
			set
			{
				m_UseCaptionLeft = value;
			}
		}

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("Appearance")]
		public bool Selected
		{
			get
			{
				return m_Selected;
			}
			// Setting true selects this button and deselects its group through UpdateState.
			// Setting false only clears the flag; the look is reset when another button's
			// UpdateState deselects this one.
			set
			{
				m_Selected = value;
				if (m_Selected && !m_UpdatingState)
				{
					UpdateState();
				}
			}
		}

		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category("Appearance")]
		public bool UseIcon
		{
			get
			{
				return m_UseIcon;
			}
			set
			{
				m_UseIcon = value;
			}
		}

		public new PictureBoxSizeMode SizeMode
		{
			get
			{
				return base.SizeMode;
			}
			set
			{
				base.SizeMode = value;
			}
		}

		public new BorderStyle BorderStyle
		{
			get
			{
				return base.BorderStyle;
			}
			set
			{
				base.BorderStyle = value;
			}
		}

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
		/// User painting with double buffering and a transparent back color lets OnPaint draw the
		/// caption and icon over the image.
		/// </summary>
		public cNavigateButton()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			BackColor = Color.Transparent;
			DoubleBuffered = true;
		}

		/// <summary>
		/// The base draws the image first, then the caption is drawn in the current ForeColor and
		/// Font, then the icon. The icon is drawn only when Text is non-empty.
		/// </summary>
		protected override void OnPaint(PaintEventArgs pe)
		{
			pe.Graphics.TextRenderingHint = Drawing.Text.TextRenderingHint.ClearTypeGridFit;
			base.OnPaint(pe);
			if (!string.IsNullOrEmpty(Text) && pe != null && base.Font != null)
			{
				SolidBrush brush = new SolidBrush(base.ForeColor);
				SizeF sizeF = pe.Graphics.MeasureString(Text, base.Font);
				PointF point;
				// With UseCaptionLeft the caption starts at CaptionLeft and is centered vertically
				// in the control. Otherwise it is centered on the image when there is one, else on
				// the control. For a 200x40 image and text measuring 60x14, the point is (100 -
				// 30, 20 - 7) = (70, 13).
				if (UseCaptionLeft)
				{
					point = new PointF(m_CaptionLeft, Height / 2 - sizeF.Height / 2f);
				}
				else if (base.Image != null)
				{
					point = new PointF(base.Image.Width / 2 - sizeF.Width / 2f, base.Image.Height / 2 - sizeF.Height / 2f);
				}
				else
				{
					point = new PointF(Width / 2 - sizeF.Width / 2f, Height / 2 - sizeF.Height / 2f);
				}
				pe.Graphics.DrawString(Text, base.Font, brush, point);
				// The icon is drawn at IconLeft, IconTop at its own width and height, on top of
				// the caption.
				if (m_UseIcon && m_IconImage != null)
				{
					pe.Graphics.DrawImage(m_IconImage, new RectangleF(m_IconLeft, m_IconTop, m_IconImage.Width, m_IconImage.Height));
				}
			}
		}

		/// <summary>
		/// The group is found among Parent.Controls, so with no parent this returns at once without
		/// changing any look.
		/// </summary>
		private void UpdateState()
		{
			if (Parent == null)
			{
				return;
			}
			try
			{
				m_UpdatingState = true;
				foreach (Control control in Parent.Controls)
				{
					if (!(control is cNavigateButton))
					{
						continue;
					}
					cNavigateButton cNavigateButton = (cNavigateButton)control;
					// A sibling is reset when its GroupName equals this one's and its Text
					// differs. That skips this button itself, and also any sibling with the same
					// group and the same Text. Two null group names count as equal.
					if (!(cNavigateButton.GroupName != GroupName) && !(cNavigateButton.Text == Text))
					{
						cNavigateButton.m_IconImage = cNavigateButton.m_IconNormalImage;
						cNavigateButton.Image = cNavigateButton.m_NormalImage;
						// Reassigning HoverImage puts the hover image back if that sibling is
						// under the pointer; otherwise it changes nothing.
						cNavigateButton.HoverImage = cNavigateButton.m_HoverImage;
						cNavigateButton.Font = cNavigateButton.m_NormalFont;
						cNavigateButton.ForeColor = cNavigateButton.m_NormalForeColor;
						cNavigateButton.clicked = false;
						// Setting Selected to false does not call UpdateState, so the loop does
						// not recurse.
						cNavigateButton.Selected = false;
					}
				}
				m_Selected = true;
				m_IconImage = m_IconSelectedImage;
				Image = m_SelectedImage;
				Font = m_SelectedFont;
				ForeColor = m_SelectedForeColor;
				m_UpdatingState = false;
			}
			catch
			{
				// An exception from any step is swallowed after clearing the flag, so later
				// selections still run. Buttons changed before the failure keep their new look.
				m_UpdatingState = false;
			}
		}

		public void NotifyDefault(bool value)
		{
		}

		/// <summary>
		/// Calls the base OnClick directly, so Click is raised without selecting the button or
		/// routing to RightClick.
		/// </summary>
		public void PerformClick()
		{
			base.OnClick(EventArgs.Empty);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			if (LostFocus != null)
			{
				LostFocus(this, e);
			}
		}

		/// <summary>
		/// A selected button drops hover and shows no hover look. While a left press is held the
		/// pressed look is kept; otherwise the hand cursor and the hover look are shown, falling
		/// back to NormalImage when no HoverImage is set.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (!Selected)
			{
				if (!clicked)
				{
					hover = true;
				}
				if (down)
				{
					base.ForeColor = m_DownForeColor;
					if (m_DownFont != null)
					{
						Font = m_DownFont;
					}
					if (m_DownImage != null && base.Image != m_DownImage)
					{
						Image = m_DownImage;
					}
				}
				else
				{
					System.Windows.Forms.Cursor.Current = Cursors.Hand;
					base.ForeColor = m_HoverForeColor;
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
				hover = false;
			}
			base.OnMouseMove(e);
		}

		/// <summary>
		/// The normal look is restored only for a button that is neither selected nor clicked, so a
		/// selected button keeps its selected look when the pointer leaves.
		/// </summary>
		protected override void OnMouseLeave(EventArgs e)
		{
			hover = false;
			if (!clicked && !Selected)
			{
				Font = m_NormalFont;
				ForeColor = m_NormalForeColor;
				Image = m_NormalImage;
			}
			base.OnMouseLeave(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// A press with any other button only sets bOtherButton and leaves the look unchanged.
			// When e is null the flag keeps its previous value.
			if (e != null && e.Button != MouseButtons.Left)
			{
				bOtherButton = true;
			}
			// A selected button neither changes its look nor raises MouseDown.
			if (!m_Selected)
			{
				if (!bOtherButton)
				{
					base.ForeColor = m_DownForeColor;
					if (m_DownFont != null)
					{
						Font = m_DownFont;
					}
					if (m_DownImage != null)
					{
						Image = m_DownImage;
					}
					Focus();
					hover = false;
					down = true;
					Refresh();
				}
				base.OnMouseDown(e);
			}
		}

		/// <summary>
		/// A left click on an unselected button sets clicked, and UpdateState selects it before
		/// Click is raised, so Click handlers see the new selection. A left click on a selected
		/// button raises Click only, and other buttons raise RightClick and never Click.
		/// </summary>
		protected override void OnClick(EventArgs e)
		{
			if (!bOtherButton)
			{
				if (!m_Selected)
				{
					clicked = true;
					UpdateState();
				}
				base.OnClick(e);
			}
			else if (RightClick != null)
			{
				RightClick(this, e);
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			// The flag is cleared here, after OnClick has read it, because the framework raises
			// Click before MouseUp.
			bOtherButton = false;
			// A selected button, including one just selected by OnClick, keeps its look and does
			// not raise MouseUp.
			if (m_Selected)
			{
				return;
			}
			down = false;
			// An unselected button returns to the hover look while hovered, otherwise to the
			// selected image if it was clicked, else to the normal look.
			if (hover)
			{
				base.ForeColor = m_HoverForeColor;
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
			else if (clicked)
			{
				if (m_SelectedImage != null)
				{
					Image = m_SelectedImage;
				}
				else
				{
					Image = m_NormalImage;
				}
			}
			else
			{
				base.ForeColor = m_NormalForeColor;
				if (m_NormalFont != null)
				{
					Font = m_NormalFont;
				}
				Image = m_NormalImage;
			}
			base.OnMouseUp(e);
		}

		private void InitializeComponent()
		{
			((System.ComponentModel.ISupportInitialize)this).BeginInit();
			SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this).EndInit();
			ResumeLayout(false);
		}
	}
}
