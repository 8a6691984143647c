namespace EslServer
{
    partial class XmlTemplateForm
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
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.TemplateFormToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.buttonSelect = new System.Windows.Forms.Button();
            this.buttonNewTemplate = new System.Windows.Forms.Button();
            this.buttonReset = new System.Windows.Forms.Button();
            this.buttonApply = new System.Windows.Forms.Button();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.TemplateFolderLabel = new System.Windows.Forms.Label();
            this.textBoxImages = new System.Windows.Forms.TextBox();
            this.TemplateFolderTextBox = new System.Windows.Forms.TextBox();
            this.labelImages = new System.Windows.Forms.Label();
            this.TemplateFolderButton = new System.Windows.Forms.Button();
            this.buttonImages = new System.Windows.Forms.Button();
            this.panelFoundTemplates = new System.Windows.Forms.Panel();
            this.panelImageEditor = new System.Windows.Forms.Panel();
            this.XmlStatusTextBox = new System.Windows.Forms.TextBox();
            this.ExampleDataPanel = new System.Windows.Forms.Panel();
            splitContainer2 = new System.Windows.Forms.SplitContainer();
            TemplatesGroupBox = new System.Windows.Forms.GroupBox();
            splitContainer4 = new System.Windows.Forms.SplitContainer();
            splitContainer3 = new System.Windows.Forms.SplitContainer();
            ExampleDataGroupBox = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(splitContainer2)).BeginInit();
            splitContainer2.Panel1.SuspendLayout();
            splitContainer2.Panel2.SuspendLayout();
            splitContainer2.SuspendLayout();
            TemplatesGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(splitContainer4)).BeginInit();
            splitContainer4.Panel1.SuspendLayout();
            splitContainer4.Panel2.SuspendLayout();
            splitContainer4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(splitContainer3)).BeginInit();
            splitContainer3.Panel1.SuspendLayout();
            splitContainer3.Panel2.SuspendLayout();
            splitContainer3.SuspendLayout();
            ExampleDataGroupBox.SuspendLayout();
            this.panelImageEditor.SuspendLayout();
            this.SuspendLayout();
            // 
            // TemplateFormToolTip
            // 
            this.TemplateFormToolTip.ShowAlways = true;
            // 
            // buttonSelect
            // 
            this.buttonSelect.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSelect.Location = new System.Drawing.Point(4, 19);
            this.buttonSelect.Name = "buttonSelect";
            this.buttonSelect.Size = new System.Drawing.Size(126, 23);
            this.buttonSelect.TabIndex = 66;
            this.buttonSelect.Text = "Select product";
            this.TemplateFormToolTip.SetToolTip(this.buttonSelect, "Select example data from product database");
            this.buttonSelect.UseVisualStyleBackColor = true;
            this.buttonSelect.Click += new System.EventHandler(this.buttonSelect_Click);
            // 
            // buttonNewTemplate
            // 
            this.buttonNewTemplate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonNewTemplate.Location = new System.Drawing.Point(262, 5);
            this.buttonNewTemplate.Name = "buttonNewTemplate";
            this.buttonNewTemplate.Size = new System.Drawing.Size(98, 23);
            this.buttonNewTemplate.TabIndex = 81;
            this.buttonNewTemplate.Text = "New template";
            this.TemplateFormToolTip.SetToolTip(this.buttonNewTemplate, "Create new template");
            this.buttonNewTemplate.UseVisualStyleBackColor = true;
            this.buttonNewTemplate.Click += new System.EventHandler(this.OnNewTemplateButton);
            // 
            // buttonReset
            // 
            this.buttonReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonReset.Location = new System.Drawing.Point(86, 5);
            this.buttonReset.Name = "buttonReset";
            this.buttonReset.Size = new System.Drawing.Size(75, 23);
            this.buttonReset.TabIndex = 79;
            this.buttonReset.Text = "Reset";
            this.TemplateFormToolTip.SetToolTip(this.buttonReset, "Reset and disgard changes");
            this.buttonReset.UseVisualStyleBackColor = true;
            this.buttonReset.Click += new System.EventHandler(this.OnResetButtonClicked);
            // 
            // buttonApply
            // 
            this.buttonApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonApply.Location = new System.Drawing.Point(5, 5);
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.Size = new System.Drawing.Size(75, 23);
            this.buttonApply.TabIndex = 80;
            this.buttonApply.Text = "Apply";
            this.TemplateFormToolTip.SetToolTip(this.buttonApply, "Apply changes");
            this.buttonApply.UseVisualStyleBackColor = true;
            this.buttonApply.Click += new System.EventHandler(this.OnApplyButtonClicked);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.AutoScroll = true;
            this.splitContainer1.Panel1.AutoScrollMinSize = new System.Drawing.Size(340, 0);
            this.splitContainer1.Panel1.Controls.Add(splitContainer2);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(splitContainer3);
            this.splitContainer1.Size = new System.Drawing.Size(982, 596);
            this.splitContainer1.SplitterDistance = 363;
            this.splitContainer1.TabIndex = 80;
            // 
            // splitContainer2
            // 
            splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainer2.Location = new System.Drawing.Point(0, 0);
            splitContainer2.Name = "splitContainer2";
            splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            splitContainer2.Panel1.Controls.Add(TemplatesGroupBox);
            // 
            // splitContainer2.Panel2
            // 
            splitContainer2.Panel2.Controls.Add(this.buttonNewTemplate);
            splitContainer2.Panel2.Controls.Add(this.buttonApply);
            splitContainer2.Panel2.Controls.Add(this.buttonReset);
            splitContainer2.Size = new System.Drawing.Size(363, 596);
            splitContainer2.SplitterDistance = 561;
            splitContainer2.TabIndex = 9;
            // 
            // TemplatesGroupBox
            // 
            TemplatesGroupBox.Controls.Add(splitContainer4);
            TemplatesGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            TemplatesGroupBox.Location = new System.Drawing.Point(0, 0);
            TemplatesGroupBox.Name = "TemplatesGroupBox";
            TemplatesGroupBox.Size = new System.Drawing.Size(363, 561);
            TemplatesGroupBox.TabIndex = 8;
            TemplatesGroupBox.TabStop = false;
            TemplatesGroupBox.Text = "Template selection";
            // 
            // splitContainer4
            // 
            splitContainer4.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainer4.Location = new System.Drawing.Point(3, 16);
            splitContainer4.Name = "splitContainer4";
            splitContainer4.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer4.Panel1
            // 
            splitContainer4.Panel1.Controls.Add(this.TemplateFolderLabel);
            splitContainer4.Panel1.Controls.Add(this.textBoxImages);
            splitContainer4.Panel1.Controls.Add(this.TemplateFolderTextBox);
            splitContainer4.Panel1.Controls.Add(this.labelImages);
            splitContainer4.Panel1.Controls.Add(this.TemplateFolderButton);
            splitContainer4.Panel1.Controls.Add(this.buttonImages);
            // 
            // splitContainer4.Panel2
            // 
            splitContainer4.Panel2.Controls.Add(this.panelFoundTemplates);
            splitContainer4.Size = new System.Drawing.Size(357, 542);
            splitContainer4.SplitterDistance = 60;
            splitContainer4.TabIndex = 9;
            // 
            // TemplateFolderLabel
            // 
            this.TemplateFolderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TemplateFolderLabel.AutoSize = true;
            this.TemplateFolderLabel.Location = new System.Drawing.Point(5, 13);
            this.TemplateFolderLabel.Name = "TemplateFolderLabel";
            this.TemplateFolderLabel.Size = new System.Drawing.Size(83, 13);
            this.TemplateFolderLabel.TabIndex = 56;
            this.TemplateFolderLabel.Text = "Template Folder";
            // 
            // textBoxImages
            // 
            this.textBoxImages.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxImages.Location = new System.Drawing.Point(102, 35);
            this.textBoxImages.Name = "textBoxImages";
            this.textBoxImages.Size = new System.Drawing.Size(188, 20);
            this.textBoxImages.TabIndex = 76;
            // 
            // TemplateFolderTextBox
            // 
            this.TemplateFolderTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TemplateFolderTextBox.Location = new System.Drawing.Point(102, 10);
            this.TemplateFolderTextBox.Name = "TemplateFolderTextBox";
            this.TemplateFolderTextBox.Size = new System.Drawing.Size(188, 20);
            this.TemplateFolderTextBox.TabIndex = 57;
            // 
            // labelImages
            // 
            this.labelImages.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelImages.AutoSize = true;
            this.labelImages.Location = new System.Drawing.Point(5, 38);
            this.labelImages.Name = "labelImages";
            this.labelImages.Size = new System.Drawing.Size(68, 13);
            this.labelImages.TabIndex = 75;
            this.labelImages.Text = "Image Folder";
            // 
            // TemplateFolderButton
            // 
            this.TemplateFolderButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.TemplateFolderButton.Location = new System.Drawing.Point(296, 12);
            this.TemplateFolderButton.Name = "TemplateFolderButton";
            this.TemplateFolderButton.Size = new System.Drawing.Size(54, 19);
            this.TemplateFolderButton.TabIndex = 58;
            this.TemplateFolderButton.Text = "...";
            this.TemplateFolderButton.UseVisualStyleBackColor = true;
            this.TemplateFolderButton.Click += new System.EventHandler(this.OpenFolderClick);
            // 
            // buttonImages
            // 
            this.buttonImages.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonImages.Location = new System.Drawing.Point(296, 35);
            this.buttonImages.Name = "buttonImages";
            this.buttonImages.Size = new System.Drawing.Size(54, 19);
            this.buttonImages.TabIndex = 77;
            this.buttonImages.Text = "...";
            this.buttonImages.UseVisualStyleBackColor = true;
            this.buttonImages.Click += new System.EventHandler(this.OpenFolderClick);
            // 
            // panelFoundTemplates
            // 
            this.panelFoundTemplates.AutoScroll = true;
            this.panelFoundTemplates.AutoScrollMargin = new System.Drawing.Size(0, 20);
            this.panelFoundTemplates.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelFoundTemplates.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelFoundTemplates.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelFoundTemplates.Location = new System.Drawing.Point(0, 0);
            this.panelFoundTemplates.Name = "panelFoundTemplates";
            this.panelFoundTemplates.Size = new System.Drawing.Size(357, 478);
            this.panelFoundTemplates.TabIndex = 77;
            // 
            // splitContainer3
            // 
            splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainer3.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            splitContainer3.IsSplitterFixed = true;
            splitContainer3.Location = new System.Drawing.Point(0, 0);
            splitContainer3.Name = "splitContainer3";
            // 
            // splitContainer3.Panel1
            // 
            splitContainer3.Panel1.Controls.Add(ExampleDataGroupBox);
            // 
            // splitContainer3.Panel2
            // 
            splitContainer3.Panel2.Controls.Add(this.panelImageEditor);
            splitContainer3.Size = new System.Drawing.Size(615, 596);
            splitContainer3.SplitterDistance = 136;
            splitContainer3.TabIndex = 0;
            // 
            // ExampleDataGroupBox
            // 
            ExampleDataGroupBox.Controls.Add(this.buttonSelect);
            ExampleDataGroupBox.Controls.Add(this.ExampleDataPanel);
            ExampleDataGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            ExampleDataGroupBox.Location = new System.Drawing.Point(0, 0);
            ExampleDataGroupBox.Name = "ExampleDataGroupBox";
            ExampleDataGroupBox.Size = new System.Drawing.Size(136, 596);
            ExampleDataGroupBox.TabIndex = 5;
            ExampleDataGroupBox.TabStop = false;
            ExampleDataGroupBox.Text = "Example data";
            // 
            // panelImageEditor
            // 
            this.panelImageEditor.AutoScroll = true;
            this.panelImageEditor.Controls.Add(this.XmlStatusTextBox);
            this.panelImageEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelImageEditor.Enabled = false;
            this.panelImageEditor.Location = new System.Drawing.Point(0, 0);
            this.panelImageEditor.Name = "panelImageEditor";
            this.panelImageEditor.Size = new System.Drawing.Size(475, 596);
            this.panelImageEditor.TabIndex = 79;
            // 
            // XmlStatusTextBox
            // 
            this.XmlStatusTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.XmlStatusTextBox.Location = new System.Drawing.Point(6, 574);
            this.XmlStatusTextBox.Name = "XmlStatusTextBox";
            this.XmlStatusTextBox.ReadOnly = true;
            this.XmlStatusTextBox.Size = new System.Drawing.Size(454, 20);
            this.XmlStatusTextBox.TabIndex = 5;
            // 
            // ExampleDataPanel
            // 
            this.ExampleDataPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ExampleDataPanel.AutoScroll = true;
            this.ExampleDataPanel.Location = new System.Drawing.Point(4, 51);
            this.ExampleDataPanel.Name = "ExampleDataPanel";
            this.ExampleDataPanel.Size = new System.Drawing.Size(129, 539);
            this.ExampleDataPanel.TabIndex = 6;
            // 
            // XmlTemplateForm
            // 
            this.AutoScroll = true;
            this.Controls.Add(this.splitContainer1);
            this.Name = "XmlTemplateForm";
            this.Size = new System.Drawing.Size(982, 596);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            splitContainer2.Panel1.ResumeLayout(false);
            splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(splitContainer2)).EndInit();
            splitContainer2.ResumeLayout(false);
            TemplatesGroupBox.ResumeLayout(false);
            splitContainer4.Panel1.ResumeLayout(false);
            splitContainer4.Panel1.PerformLayout();
            splitContainer4.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(splitContainer4)).EndInit();
            splitContainer4.ResumeLayout(false);
            splitContainer3.Panel1.ResumeLayout(false);
            splitContainer3.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(splitContainer3)).EndInit();
            splitContainer3.ResumeLayout(false);
            ExampleDataGroupBox.ResumeLayout(false);
            this.panelImageEditor.ResumeLayout(false);
            this.panelImageEditor.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        EslImageEditor TemplateEditor;
        System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
        private System.Windows.Forms.ToolTip TemplateFormToolTip;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.GroupBox TemplatesGroupBox;
        private System.Windows.Forms.Label TemplateFolderLabel;
        private System.Windows.Forms.TextBox TemplateFolderTextBox;
        private System.Windows.Forms.Button TemplateFolderButton;
        private System.Windows.Forms.Label labelImages;
        private System.Windows.Forms.TextBox textBoxImages;
        private System.Windows.Forms.Button buttonImages;
        private System.Windows.Forms.Panel panelFoundTemplates;
        private System.Windows.Forms.Panel panelImageEditor;
        private System.Windows.Forms.Button buttonApply;
        private System.Windows.Forms.Button buttonReset;
        private System.Windows.Forms.Button buttonNewTemplate;
        private System.Windows.Forms.TextBox XmlStatusTextBox;
        private System.Windows.Forms.SplitContainer splitContainer3;
        private System.Windows.Forms.GroupBox ExampleDataGroupBox;
        private System.Windows.Forms.Panel ExampleDataPanel;
        private System.Windows.Forms.Button buttonSelect;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.SplitContainer splitContainer4;
    }
}
