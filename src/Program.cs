using System;
using System.Windows.Forms;

namespace BranoTor.Mandelbrot
{
    /// <summary>
    /// Application entry point that runs MainForm until it closes.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
