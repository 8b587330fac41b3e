using System;
using System.IO;
using System.Windows.Forms;

namespace BasketTrader
{
    static class Run
    {
        /// <summary>
        /// The text of config.json beside the program.
        /// </summary>
        public static string Conf => File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.json"));

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new Form1());
        }
    }
}
