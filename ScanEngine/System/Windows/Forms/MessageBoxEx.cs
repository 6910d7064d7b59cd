namespace System.Windows.Forms
{
    /// <summary>
    /// The product's message box: the framework's one, shown over its owner when there is one.
    /// </summary>
    public static class MessageBoxEx
    {
        public static DialogResult Show(string sText)
        {
            return MessageBox.Show(sText);
        }

        public static DialogResult Show(string sText, string sCaption, MessageBoxButtons oButtons, MessageBoxIcon oIcon)
        {
            return MessageBox.Show(sText, sCaption, oButtons, oIcon);
        }

        public static DialogResult Show(IWin32Window oOwner, string sText, string sCaption, MessageBoxButtons oButtons, MessageBoxIcon oIcon)
        {
            return MessageBox.Show(oOwner, sText, sCaption, oButtons, oIcon);
        }
    }
}
