using System;
using System.Windows.Forms;

namespace CS
{
    static class Program
    {
        /// <summary>
        /// Starts the main window; it reads the project file from the command line itself.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.Run(new frmCrossSec());
        }
    }
}
