/*
 * Runs an energy scan of one base station on a background thread and lists the channel and energy
 * pairs it returns. StartScan disables the button and starts DoScan. DoScan sets the station's
 * EnergyScanning flag around Scan, then passes the outcome to ShowResult on the UI thread, which
 * fills the list and enables the button again. Because the button stays disabled while a scan
 * runs, this dialog runs one scan at a time.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Mivanix.EslControl;
using Mivanix.EslControl.Languages;

namespace EslServer
{
    /// <summary>
    /// Energy scan of one base station: the station measures the energy it hears on each channel
    /// and the dialog lists the values. The scan starts when the dialog is shown and again on Scan.
    /// </summary>
    public class RfScan : Form
    {
        private readonly EslBaseStation Ebs;

        private ListView lvChannels;
        private Button ScanButton;
        private Label StatusLabel;

        public RfScan(EslBaseStation ebs)
        {
            InitializeComponent();
            this.Ebs = ebs;
            this.Text = Strings.ButtonEnergyScan + " " + (ebs.MAC?.ToHex48String() ?? ebs.IpAddress?.ToString());
            this.ScanButton.Text = Strings.ButtonScan;
            this.lvChannels.Columns.Add(Strings.ColumnHeaderChannel, 80, HorizontalAlignment.Center);
            this.lvChannels.Columns.Add("Energy", 80, HorizontalAlignment.Center);
            // The first scan waits for Shown, so the window handle exists when DoScan calls
            // BeginInvoke.
            this.Shown += (sender, e) => StartScan();
        }

        private void ScanButtonClicked(object sender, EventArgs e)
        {
            StartScan();
        }

        /// <summary>
        /// Scan blocks until the station answers or 2.5 s pass, so it runs on its own thread.
        /// </summary>
        private void StartScan()
        {
            this.ScanButton.Enabled = false;
            this.StatusLabel.Text = "Scanning...";
            new Thread(DoScan) { IsBackground = true, Name = "RfScanThread" }.Start();
        }

        private void DoScan()
        {
            byte[] data = null;
            bool ok = false;
            try
            {
                Ebs.EnergyScanning = true;
                ok = Ebs.Scan(out data);
            }
            catch (Exception e)
            {
                EslController.LogException("RfScan: " + e.Message);
            }
            finally
            {
                // The flag is cleared in finally, so a failed or throwing Scan does not leave the
                // station marked as scanning.
                Ebs.EnergyScanning = false;
            }

            try
            {
                // The form can close between this check and BeginInvoke; the
                // InvalidOperationException that follows is caught below.
                if (IsHandleCreated && !IsDisposed)
                    BeginInvoke((MethodInvoker)(() => ShowResult(ok, data)));
            }
            catch (InvalidOperationException)
            {
                // The dialog was closed while the scan ran.
            }
        }

        /// <summary>
        /// The station answers with a [channel][energy] pair per channel scanned.
        /// </summary>
        private void ShowResult(bool ok, byte[] data)
        {
            this.lvChannels.Items.Clear();
            if (ok)
            {
                // The data is read only when ok, because on failure it may be null. Pairs are read
                // while a full pair remains: 5 bytes give the pairs at 0 and 2, and byte 4 is
                // dropped.
                for (int i = 0; i + 1 < data.Length; i += 2)
                    this.lvChannels.Items.Add(new ListViewItem(new string[] { data[i].ToString(), data[i + 1].ToString() }));
            }
            // Success clears the status text, so only a failed scan leaves a message.
            this.StatusLabel.Text = ok ? "" : "No answer from the base station";
            this.ScanButton.Enabled = true;
        }

        private void InitializeComponent()
        {
            this.lvChannels = new System.Windows.Forms.ListView();
            this.ScanButton = new System.Windows.Forms.Button();
            this.StatusLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lvChannels
            // 
            this.lvChannels.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvChannels.FullRowSelect = true;
            this.lvChannels.HideSelection = false;
            this.lvChannels.Location = new System.Drawing.Point(12, 12);
            this.lvChannels.Name = "lvChannels";
            this.lvChannels.Size = new System.Drawing.Size(188, 330);
            this.lvChannels.TabIndex = 0;
            this.lvChannels.View = System.Windows.Forms.View.Details;
            // 
            // ScanButton
            // 
            this.ScanButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ScanButton.Location = new System.Drawing.Point(125, 352);
            this.ScanButton.Name = "ScanButton";
            this.ScanButton.Size = new System.Drawing.Size(75, 23);
            this.ScanButton.TabIndex = 1;
            this.ScanButton.Text = "Scan";
            this.ScanButton.UseVisualStyleBackColor = true;
            this.ScanButton.Click += new System.EventHandler(this.ScanButtonClicked);
            // 
            // StatusLabel
            // 
            this.StatusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.StatusLabel.Location = new System.Drawing.Point(12, 357);
            this.StatusLabel.Name = "StatusLabel";
            this.StatusLabel.Size = new System.Drawing.Size(107, 13);
            this.StatusLabel.TabIndex = 2;
            // 
            // RfScan
            // 
            this.ClientSize = new System.Drawing.Size(212, 387);
            this.Controls.Add(this.StatusLabel);
            this.Controls.Add(this.ScanButton);
            this.Controls.Add(this.lvChannels);
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.Name = "RfScan";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
