/*
 * Implements a TabControl that, outside design mode, answers the native rectangle-adjust message
 * itself, and swallows Left, Right, Home and End when the tab control itself has focus. Exceptions
 * in message handling and painting are caught and passed to MessageBoxEx.Show instead of
 * propagating.
 */
using System;
using System.ComponentModel;
namespace System.Windows.Forms {
    public class cTab : TabControl 
    {
        private const int TCM_ADJUSTRECT = 0x1328;
        private System.ComponentModel.IContainer components;

        public cTab()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            InitializeComponent();
        }

        protected override void WndProc(ref Message oMessage)
        {
            try
            {
                // Returning 1 without calling the base leaves the rectangle unadjusted, so pages
                // are laid out over the whole control rather than below the tab strip. In the
                // designer, normal handling keeps the tabs usable.
                if (oMessage.Msg == TCM_ADJUSTRECT && !this.DesignMode)
                    oMessage.Result = (IntPtr)1;
                else
                    base.WndProc(ref oMessage);
                return;
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("Error cTab.WndProc: " + ex.Message);
            }
        }

        protected override void OnPaint(PaintEventArgs e) {
            try
            {
                e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

                base.OnPaint(e);
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show("Error cTab.OnPaint: " + ex.Message);
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            int key = (int)msg.WParam;
            // Left, Right, Home and End are swallowed only when the message targets this control's
            // own handle, so they cannot switch tabs. Child controls still receive them.
            if ((key == 37) || (key == 39) || (key == 36) || (key == 35))
            {
                if (this.Handle.Equals(msg.HWnd))
                {
                    return true;
                }
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // cTab
            // 
            this.Name = "cTab";
            this.Size = new System.Drawing.Size(239, 224);
            this.ResumeLayout(false);

        }
    }
}
