/*
 * Builds the main window's fixed controls: a tab strip whose pages are added at load, a progress
 * readout along the bottom right, and a tray icon with an Open/Exit menu, with their events routed
 * to handlers in the other part of the class.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EslServer
{
    public partial class MainForm : Form
    {
        private IContainer components;
        /// <summary>
        /// Starts with no pages, because FillTabControll clears it and adds the tab pages from
        /// MainForm_Load.
        /// </summary>
        private System.Windows.Forms.TabControl TabControl;
        private Label ProgressStatusLabel;
        private TextBox ProgressTextBox;
        /// <summary>
        /// UpdateProgress sets this to Processed * 100 / Total, so it relies on the default 0 to
        /// 100 range.
        /// </summary>
        private ProgressBar ProcessingProgressBar;
        private NotifyIcon TrayNotifyIcon;
        private ContextMenuStrip TrayContextMenu;
        /// <summary>
        /// Keep its Text exactly "Exit". TrayContextMenu_ItemClicked compares against that string,
        /// and any other text reopens the window instead of closing.
        /// </summary>
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem openToolStripMenuItem;

        protected override void Dispose(bool disposing)
        {
            // The tray icon and its menu belong to components, so disposing them here takes the
            // icon out of the tray.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
            this.TabControl = new System.Windows.Forms.TabControl();
            this.ProgressStatusLabel = new Label();
            this.ProgressTextBox = new TextBox();
            this.ProcessingProgressBar = new ProgressBar();
            this.TrayNotifyIcon = new NotifyIcon(this.components);
            // Mono's NotifyIcon(IContainer) does not add itself, and a tray icon left undisposed
            // hangs the exit under Mono; adding it again is a no-op on .NET.
            this.components.Add(this.TrayNotifyIcon);
            this.TrayContextMenu = new ContextMenuStrip(this.components);
            this.openToolStripMenuItem = new ToolStripMenuItem();
            this.exitToolStripMenuItem = new ToolStripMenuItem();
            this.TrayContextMenu.SuspendLayout();
            this.SuspendLayout();

            this.TabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.TabControl.Location = new Point(9, 9);
            this.TabControl.Margin = new Padding(0);
            this.TabControl.Name = "TabControl";
            this.TabControl.SelectedIndex = 0;
            this.TabControl.Size = new Size(990, 655);
            this.TabControl.TabIndex = 0;
            this.TabControl.SelectedIndexChanged += new EventHandler(this.TabControl_SelectedIndexChanged_1);

            this.ProgressStatusLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.ProgressStatusLabel.AutoSize = true;
            this.ProgressStatusLabel.Location = new Point(591, 669);
            this.ProgressStatusLabel.Name = "ProgressStatusLabel";
            this.ProgressStatusLabel.Size = new Size(90, 13);
            this.ProgressStatusLabel.TabIndex = 31;
            this.ProgressStatusLabel.Text = "Pending / Total : ";

            this.ProgressTextBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.ProgressTextBox.Location = new Point(687, 666);
            this.ProgressTextBox.Name = "ProgressTextBox";
            this.ProgressTextBox.ReadOnly = true;
            this.ProgressTextBox.Size = new Size(87, 20);
            this.ProgressTextBox.TabIndex = 32;
            this.ProgressTextBox.TabStop = false;

            this.ProcessingProgressBar.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.ProcessingProgressBar.Location = new Point(801, 666);
            this.ProcessingProgressBar.Name = "ProcessingProgressBar";
            this.ProcessingProgressBar.Size = new Size(196, 20);
            this.ProcessingProgressBar.TabIndex = 30;

            this.TrayNotifyIcon.BalloonTipIcon = ToolTipIcon.Info;
            this.TrayNotifyIcon.BalloonTipText = "Continues in the background";
            this.TrayNotifyIcon.BalloonTipTitle = "ESL Server Application";
            this.TrayNotifyIcon.ContextMenuStrip = this.TrayContextMenu;
            this.TrayNotifyIcon.Icon = ((Icon)(resources.GetObject("TrayNotifyIcon.Icon")));
            this.TrayNotifyIcon.Text = "ESL Server Application";
            this.TrayNotifyIcon.MouseDown += new MouseEventHandler(this.TrayNotifyIcon_MouseDown);

            this.TrayContextMenu.Items.AddRange(new ToolStripItem[] {
                this.openToolStripMenuItem,
                this.exitToolStripMenuItem});
            this.TrayContextMenu.Name = "TrayContextMenu";
            this.TrayContextMenu.Size = new Size(104, 48);
            this.TrayContextMenu.ItemClicked += new ToolStripItemClickedEventHandler(this.TrayContextMenu_ItemClicked);

            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Size = new Size(103, 22);
            this.openToolStripMenuItem.Text = "Open";

            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new Size(103, 22);
            this.exitToolStripMenuItem.Text = "Exit";

            this.Font = new Font(Mivanix.EslControl.Properties.Settings.Default.Font, 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.AutoScroll = true;
            this.AutoScrollMargin = new Size(8, 8);
            this.AutoScrollMinSize = new Size(980, 660);
            this.ClientSize = new Size(1008, 689);
            this.Controls.Add(this.ProgressTextBox);
            this.Controls.Add(this.ProgressStatusLabel);
            this.Controls.Add(this.ProcessingProgressBar);
            this.Controls.Add(this.TabControl);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new Size(640, 480);
            this.Name = "MainForm";
            this.Text = "ESL Server";
            this.Load += new EventHandler(this.MainForm_Load);
            this.FormClosing += new FormClosingEventHandler(this.MainForm_FormClosing);
            this.Resize += new EventHandler(this.MainForm_Resize);
            this.TrayContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
