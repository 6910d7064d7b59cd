namespace System.Windows.Forms
{
    public partial class cResultTabButton
    {
        /// <summary>
        /// The folder that holds the tab's artwork files.
        /// </summary>
        public string MyPicPath { get; set; } = Application.StartupPath;
    }
}
