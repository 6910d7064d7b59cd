/*
 * A radio button that turns on double buffering and paints its text with ClearType grid fitting;
 * the component container created in InitializeComponent is disposed along with the control.
 */
using System.Drawing.Text;

namespace System.Windows.Forms
{
	public class cOptionButton : RadioButton
	{
		private System.ComponentModel.IContainer components = null;

		public cOptionButton()
		{
			base.DoubleBuffered = true;
			base.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, value: true);
			InitializeComponent();
		}

		protected override void OnPaint(PaintEventArgs pevent)
		{
			pevent.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
			base.OnPaint(pevent);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
	}
}
