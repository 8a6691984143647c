using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace EslServer { 
    partial class EslImageEditorField
    {
        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

#region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pictureBoxEditor = new System.Windows.Forms.PictureBox();
            this.panelEditor = new System.Windows.Forms.Panel();
            this.contextMenuEditor = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemSendToBack = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemSendBackward = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemBringForward = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemBringToFront = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemCut = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItemDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.pictureEditorTextbox = new System.Windows.Forms.TextBox();
            this.editorPanel = new System.Windows.Forms.Panel();
            this.buttonColor = new System.Windows.Forms.Button();
            this.labelDuration = new System.Windows.Forms.Label();
            this.numericUpDownDuration = new System.Windows.Forms.NumericUpDown();
            this.EditorToolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxEditor)).BeginInit();
            this.panelEditor.SuspendLayout();
            this.contextMenuEditor.SuspendLayout();
            this.editorPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDuration)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxEditor
            // 
            this.pictureBoxEditor.Location = new System.Drawing.Point(130, 63);
            this.pictureBoxEditor.Name = "pictureBoxEditor";
            this.pictureBoxEditor.Size = new System.Drawing.Size(163, 82);
            this.pictureBoxEditor.TabIndex = 0;
            this.pictureBoxEditor.TabStop = false;
            this.pictureBoxEditor.Visible = false;
            this.pictureBoxEditor.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBoxEditor_Paint);
            this.pictureBoxEditor.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBoxEditor_MouseDown);
            this.pictureBoxEditor.MouseEnter += new System.EventHandler(this.pictureBoxEditor_MouseEnter);
            this.pictureBoxEditor.MouseLeave += new System.EventHandler(this.pictureBoxEditor_MouseLeave);
            this.pictureBoxEditor.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBoxEditor_MouseMove);
            this.pictureBoxEditor.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBoxEditor_MouseUp);
            // 
            // panelEditor
            // 
            this.panelEditor.AllowDrop = true;
            this.panelEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelEditor.AutoScroll = true;
            this.panelEditor.AutoScrollMargin = new System.Drawing.Size(10, 10);
            this.panelEditor.BackColor = System.Drawing.Color.Gainsboro;
            this.panelEditor.ContextMenuStrip = this.contextMenuEditor;
            this.panelEditor.Controls.Add(this.pictureBoxEditor);
            this.panelEditor.ForeColor = System.Drawing.SystemColors.ControlLight;
            this.panelEditor.Location = new System.Drawing.Point(3, 23);
            this.panelEditor.Name = "panelEditor";
            this.panelEditor.Size = new System.Drawing.Size(426, 208);
            this.panelEditor.TabIndex = 77;
            this.panelEditor.DragDrop += new System.Windows.Forms.DragEventHandler(this.panelEditor_DragDrop);
            this.panelEditor.DragEnter += new System.Windows.Forms.DragEventHandler(this.panelEditor_DragEnter);
            this.panelEditor.MouseEnter += new System.EventHandler(this.panelEditor_MouseEnter);
            this.panelEditor.MouseLeave += new System.EventHandler(this.panelEditor_MouseLeave);
            // 
            // contextMenuEditor
            // 
            this.contextMenuEditor.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemSendToBack,
            this.toolStripMenuItemSendBackward,
            this.toolStripMenuItemBringForward,
            this.toolStripMenuItemBringToFront,
            this.toolStripMenuItemCut,
            this.toolStripMenuItemCopy,
            this.toolStripMenuItemPaste,
            this.toolStripMenuItemDelete});
            this.contextMenuEditor.Name = "contextMenuEditor";
            this.contextMenuEditor.Size = new System.Drawing.Size(155, 136);
            this.contextMenuEditor.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuEditor_ItemClicked);
            // 
            // toolStripMenuItemSendToBack
            // 
            this.toolStripMenuItemSendToBack.Name = "toolStripMenuItemSendToBack";
            this.toolStripMenuItemSendToBack.Size = new System.Drawing.Size(154, 22);
            this.toolStripMenuItemSendToBack.Text = "Send to Back";
            // 
            // toolStripMenuItemSendBackward
            // 
            this.toolStripMenuItemSendBackward.Name = "toolStripMenuItemSendBackward";
            this.toolStripMenuItemSendBackward.Size = new System.Drawing.Size(154, 22);
            this.toolStripMenuItemSendBackward.Text = "Send Backward";
            // 
            // toolStripMenuItemBringForward
            // 
            this.toolStripMenuItemBringForward.Name = "toolStripMenuItemBringForward";
            this.toolStripMenuItemBringForward.Size = new System.Drawing.Size(154, 22);
            this.toolStripMenuItemBringForward.Text = "Bring Forward";
            // 
            // toolStripMenuItemBringToFront
            // 
            this.toolStripMenuItemBringToFront.Name = "toolStripMenuItemBringToFront";
            this.toolStripMenuItemBringToFront.Size = new System.Drawing.Size(154, 22);
            this.toolStripMenuItemBringToFront.Text = "Bring to Front";
            // 
            // toolStripMenuItemCut
            // 
            this.toolStripMenuItemCut.Name = "toolStripMenuItemCopy";
            this.toolStripMenuItemCut.Size = new System.Drawing.Size(154, 22);
            this.toolStripMenuItemCut.Text = "Cut";
            // 
            // toolStripMenuItemCopy
            // 
            this.toolStripMenuItemCopy.Name = "toolStripMenuItemCopy";
            this.toolStripMenuItemCopy.Size = new System.Drawing.Size(154, 22);
            this.toolStripMenuItemCopy.Text = "Copy";
            // 
            // toolStripMenuItemPaste
            // 
            this.toolStripMenuItemPaste.Name = "toolStripMenuItemPaste";
            this.toolStripMenuItemPaste.Size = new System.Drawing.Size(154, 22);
            this.toolStripMenuItemPaste.Text = "Paste";
            this.toolStripMenuItemPaste.Enabled = false;
            // 
            // toolStripMenuItemDelete
            // 
            this.toolStripMenuItemDelete.Name = "toolStripMenuItemDelete";
            this.toolStripMenuItemDelete.Size = new System.Drawing.Size(154, 22);
            this.toolStripMenuItemDelete.Text = "Delete";
            // 
            // pictureEditorTextbox
            // 
            this.pictureEditorTextbox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureEditorTextbox.BackColor = System.Drawing.Color.White;
            this.pictureEditorTextbox.Location = new System.Drawing.Point(3, 237);
            this.pictureEditorTextbox.Name = "pictureEditorTextbox";
            this.pictureEditorTextbox.ReadOnly = true;
            this.pictureEditorTextbox.Size = new System.Drawing.Size(426, 20);
            this.pictureEditorTextbox.TabIndex = 76;
            this.pictureEditorTextbox.TabStop = false;
            // 
            // editorPanel
            // 
            this.editorPanel.Controls.Add(this.buttonColor);
            this.editorPanel.Controls.Add(this.labelDuration);
            this.editorPanel.Controls.Add(this.numericUpDownDuration);
            this.editorPanel.Controls.Add(this.pictureEditorTextbox);
            this.editorPanel.Controls.Add(this.panelEditor);
            this.editorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.editorPanel.Location = new System.Drawing.Point(0, 0);
            this.editorPanel.Name = "editorPanel";
            this.editorPanel.Size = new System.Drawing.Size(432, 260);
            this.editorPanel.TabIndex = 2;
            // 
            // buttonColor
            // 
            this.buttonColor.BackColor = System.Drawing.Color.Red;
            this.buttonColor.FlatAppearance.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            this.buttonColor.FlatAppearance.BorderSize = 0;
            this.buttonColor.Location = new System.Drawing.Point(5, 4);
            this.buttonColor.Name = "buttonColor";
            this.buttonColor.Size = new System.Drawing.Size(16, 16);
            this.buttonColor.TabIndex = 74;
            this.EditorToolTip.SetToolTip(this.buttonColor, "Background color");
            this.buttonColor.UseVisualStyleBackColor = false;
            this.buttonColor.Click += new System.EventHandler(this.buttonColor_Click);
            // 
            // labelDuration
            // 
            this.labelDuration.AutoSize = true;
            this.labelDuration.Location = new System.Drawing.Point(35, 5);
            this.labelDuration.Name = "labelDuration";
            this.labelDuration.Size = new System.Drawing.Size(72, 13);
            this.labelDuration.TabIndex = 84;
            this.labelDuration.Text = "Duration (ms):";
            // 
            // numericUpDownDuration
            // 
            this.numericUpDownDuration.Location = new System.Drawing.Point(123, 2);
            this.numericUpDownDuration.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.numericUpDownDuration.Name = "numericUpDownDuration";
            this.numericUpDownDuration.Size = new System.Drawing.Size(66, 20);
            this.numericUpDownDuration.TabIndex = 83;
            this.numericUpDownDuration.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numericUpDownDuration.Value = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.numericUpDownDuration.ValueChanged += new System.EventHandler(this.numericUpDownDuration_ValueChanged);
            // 
            // EslImageEditorField
            // 
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.editorPanel);
            this.Name = "EslImageEditorField";
            this.Size = new System.Drawing.Size(432, 260);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxEditor)).EndInit();
            this.panelEditor.ResumeLayout(false);
            this.contextMenuEditor.ResumeLayout(false);
            this.editorPanel.ResumeLayout(false);
            this.editorPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDuration)).EndInit();
            this.ResumeLayout(false);

        }

#endregion
        [DllImport("user32.dll")]
        private extern static bool DestroyIcon(IntPtr handle);
        
        private PictureBox pictureBoxEditor;
        private Panel panelEditor;
        private Panel editorPanel;
        private TextBox pictureEditorTextbox;
        private ToolTip EditorToolTip;
        private ContextMenuStrip contextMenuEditor;
        private ToolStripMenuItem toolStripMenuItemSendToBack;
        private ToolStripMenuItem toolStripMenuItemSendBackward;
        private ToolStripMenuItem toolStripMenuItemBringForward;
        private ToolStripMenuItem toolStripMenuItemBringToFront;
        private ToolStripMenuItem toolStripMenuItemCut;
        private ToolStripMenuItem toolStripMenuItemCopy;
        private ToolStripMenuItem toolStripMenuItemPaste;
        private ToolStripMenuItem toolStripMenuItemDelete;
        private Label labelDuration;
        private NumericUpDown numericUpDownDuration;
        private Button buttonColor;
    }
}
