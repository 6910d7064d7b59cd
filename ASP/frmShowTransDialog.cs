using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ASP
{
    /// <summary>
    /// A dimmed sheet laid over its owner window while one of the program's dialogs is open on
    /// top of it, so the owner reads as unavailable. The sheet keeps the dialogs it showed and is
    /// hidden again when the last of them is closed.
    /// </summary>
    public class frmShowTransDialog : Form
    {
        private readonly List<Form> m_lsShowedForms = new List<Form>();

        public frmShowTransDialog()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            BackColor = Color.Black;
            Opacity = 0.5;
        }

        /// <summary>
        /// Lays the sheet over the owner and shows oFrm above it: as a dialog, returning when it
        /// is closed, or beside the program, returning at once.
        /// </summary>
        public void Show(IWin32Window oOwner, ref Form oFrm, bool bShowAsDialog)
        {
            Form oOwnerForm = oOwner as Form;
            if (oOwnerForm != null)
            {
                if (Owner == null)
                {
                    Owner = oOwnerForm;
                }
                Bounds = oOwnerForm.Bounds;
            }
            if (!Visible)
            {
                Show();
            }

            m_lsShowedForms.Add(oFrm);
            oFrm.StartPosition = FormStartPosition.CenterParent;
            if (bShowAsDialog)
            {
                oFrm.ShowDialog(this);
                m_lsShowedForms.Remove(oFrm);
            }
            else
            {
                oFrm.Show(this);
            }
        }

        /// <summary>
        /// Closes a form shown through Show and hides the sheet when no other is open.
        /// </summary>
        public void CloseShowedForm(ref Form oFrm)
        {
            if (oFrm != null && !oFrm.IsDisposed)
            {
                oFrm.Close();
            }
            m_lsShowedForms.Remove(oFrm);
            if (m_lsShowedForms.Count == 0)
            {
                Hide();
            }
        }

        /// <summary>
        /// Closes every form shown through Show and hides the sheet.
        /// </summary>
        public void CloseAll()
        {
            foreach (Form oFrm in m_lsShowedForms.ToArray())
            {
                if (!oFrm.IsDisposed)
                {
                    oFrm.Close();
                }
            }
            m_lsShowedForms.Clear();
            Hide();
        }
    }
}
