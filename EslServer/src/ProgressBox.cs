using System;
using System.Windows.Forms;
using Mivanix.EslControl;

namespace EslServer
{
    /// <summary>
    /// Shows progress while the labels leave EslNetworkController.EslList (on closing): the bar
    /// runs from the count given to none left. SetLabel may be called from any thread.
    /// </summary>
    public partial class ProgressBox : Form
    {
        private readonly int Count;

        public ProgressBox(string title, string message, int count)
        {
            InitializeComponent();
            Text = title;
            labelMessage.Text = message;
            Count = count;
            progressBar.Maximum = Math.Max(count, 1);
            timerProgress.Start();
        }

        public void SetLabel(string message)
        {
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)(() => labelMessage.Text = message));
            }
            else
            {
                labelMessage.Text = message;
            }
        }

        private void timerProgress_Tick(object sender, EventArgs e)
        {
            int left;
            lock (EslNetworkController.EslList)
                left = EslNetworkController.EslList.Count;
            progressBar.Value = Math.Max(0, Math.Min(progressBar.Maximum, Count - left));
        }
    }
}
