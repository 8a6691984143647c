using System;
using System.Windows.Forms;
using Mivanix.EslControl;

namespace EslServer
{
    /// <summary>
    /// Starts the program. Program.cs holds the JSON service contract; this is the entry point.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Set by the /designer switch: the template designer, with only the Templates, Data
        /// (read-only) and Settings tabs, and no web service.
        /// </summary>
        public static bool DesignerMode { get; private set; }

        /// <summary>
        /// Set by the /silent switch: EslServer.MessageBox shows nothing, and closing stops
        /// everything at once without a progress box.
        /// </summary>
        public static bool SilentMode { get; private set; }

        [STAThread]
        private static void Main(string[] args)
        {
            ReadSwitches(args);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // MainForm reads the settings in its static fields and InitializeComponent, so they
            // are loaded before it is touched.
            Mivanix.EslControl.Properties.Settings.Default.Reload();

            EslController controller = new EslController();
            if (!DesignerMode) EslWebService.Start();
            Application.Run(new MainForm(controller));
        }

        internal static void ReadSwitches(string[] args)
        {
            foreach (string arg in args)
            {
                if (string.Equals(arg, "/designer", StringComparison.OrdinalIgnoreCase)) DesignerMode = true;
                else if (string.Equals(arg, "/silent", StringComparison.OrdinalIgnoreCase)) SilentMode = true;
            }
        }
    }
}
