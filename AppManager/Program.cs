using System;
using System.Windows.Forms;

namespace AppManager
{
    static class Program
    {
        /// <summary>
        /// The scheduled task starts the reminder with the scan's arguments; the form keeps them
        /// to hand on.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.Run(new frmScheduleNag(args));
        }
    }
}
