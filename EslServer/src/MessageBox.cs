using System;
using System.Windows.Forms;

using Mivanix.EslControl;

namespace EslServer
{
    /// <summary>
    /// A type named MessageBox inside the EslServer namespace takes precedence over
    /// System.Windows.Forms.MessageBox for code in this namespace, which is why the calls below use
    /// the fully qualified name.
    /// </summary>
    public static class MessageBox
    {
        /// <summary>
        /// Write message to a MessageBox
        /// </summary>
        public static void Show(string message, string title)
        {
            // In silent mode this overload neither shows nor logs anything.
            if (Program.SilentMode)
                return;
            try
            {
                System.Windows.Forms.MessageBox.Show(message, title);
                // The text is logged only after the dialog closes; if showing throws, the catch
                // logs a different text instead.
                EslController.LogException(title + ": " + message);
            }
            catch
            {
                EslController.LogException("MessageHandler.Show(" + message + ")");
            }
        }

        public static void Show(string message)
        {
            if (Program.SilentMode)
                return;
            try
            {
                System.Windows.Forms.MessageBox.Show(message);
                EslController.LogException(message);
            }
            catch
            {
                EslController.LogException("MessageHandler.Show(" + message + ")");
            }
        }

        /// <summary>
        /// Write message to a MessageBox
        /// </summary>
        public static DialogResult Show(string message, string title, Boolean ignoreSilent)
        {
            // Passing ignoreSilent as true shows the dialog even in silent mode; otherwise silent
            // mode answers OK without asking.
            if (!ignoreSilent && Program.SilentMode)
                return DialogResult.OK;

            try
            {
                return System.Windows.Forms.MessageBox.Show(message, title);
            }
            catch
            {
                EslController.LogException("MessageHandler.Show(" + message + ")");
                // Cancel is returned when the dialog cannot be shown, so callers see the same
                // result as a user cancel.
                return DialogResult.Cancel;
            }

        }

        /// <summary>
        /// This overload has no silent-mode check, so it tries to show the dialog in every mode.
        /// </summary>
        public static DialogResult Show(string message, string title, MessageBoxButtons buttons)
        {
            try
            {
                return System.Windows.Forms.MessageBox.Show(message, title, buttons);
            }
            catch
            {
                EslController.LogException("MessageHandler.Show(" + message + ")");
                return DialogResult.Cancel;
            }
        }
    }
}
