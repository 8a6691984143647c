namespace EslServer
{
    partial class DiscoverBox
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.CopyButton = new System.Windows.Forms.Button();
            this.discoverListBox = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // CopyButton
            // 
            this.CopyButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CopyButton.Location = new System.Drawing.Point(87, 134);
            this.CopyButton.Name = "CopyButton";
            this.CopyButton.Size = new System.Drawing.Size(117, 25);
            this.CopyButton.TabIndex = 26;
            this.CopyButton.Text = "Select";
            this.CopyButton.Click += new System.EventHandler(this.OnSelectButtonClicked);
            // 
            // discoverListBox
            // 
            this.discoverListBox.FormattingEnabled = true;
            this.discoverListBox.Location = new System.Drawing.Point(37, 12);
            this.discoverListBox.Name = "discoverListBox";
            this.discoverListBox.Size = new System.Drawing.Size(229, 108);
            this.discoverListBox.TabIndex = 29;
            this.discoverListBox.UseTabStops = false;
            this.discoverListBox.DoubleClick += new System.EventHandler(this.OnSelectButtonClicked);
            // 
            // DiscoverBox
            // 
            this.ClientSize = new System.Drawing.Size(308, 172);
            this.Controls.Add(this.discoverListBox);
            this.Controls.Add(this.CopyButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DiscoverBox";
            this.Padding = new System.Windows.Forms.Padding(9);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Discovering...";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DiscoverFormClosing);
            this.ResumeLayout(false);

        }
        #endregion
        private System.Windows.Forms.Button CopyButton;
        private System.Windows.Forms.ListBox discoverListBox;
      }
}
