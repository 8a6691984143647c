namespace EslServer
{
    partial class ConfigForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.groupBoxWebService = new System.Windows.Forms.GroupBox();
            this.checkBoxWebServiceEnabled = new System.Windows.Forms.CheckBox();
            this.labelWebServicePort = new System.Windows.Forms.Label();
            this.numericUpDownWebServicePort = new System.Windows.Forms.NumericUpDown();
            this.radioButtonJson = new System.Windows.Forms.RadioButton();
            this.radioButtonXml = new System.Windows.Forms.RadioButton();
            this.labelProtocol = new System.Windows.Forms.Label();
            this.labelWebServiceStateTitle = new System.Windows.Forms.Label();
            this.labelWebServiceState = new System.Windows.Forms.Label();
            this.groupBoxProgram = new System.Windows.Forms.GroupBox();
            this.checkBoxMinimizeToTray = new System.Windows.Forms.CheckBox();
            this.checkBoxCloseToTray = new System.Windows.Forms.CheckBox();
            this.labelFont = new System.Windows.Forms.Label();
            this.comboBoxFont = new System.Windows.Forms.ComboBox();
            this.labelPasswordTimeout = new System.Windows.Forms.Label();
            this.numericUpDownPasswordTimeout = new System.Windows.Forms.NumericUpDown();
            this.groupBoxOptions = new System.Windows.Forms.GroupBox();
            this.checkBoxEnableRfTestMode = new System.Windows.Forms.CheckBox();
            this.checkBoxAllowMacProgramming = new System.Windows.Forms.CheckBox();
            this.checkBoxDisplayTest = new System.Windows.Forms.CheckBox();
            this.checkBoxLayering = new System.Windows.Forms.CheckBox();
            this.labelImageFormat = new System.Windows.Forms.Label();
            this.comboBoxImageFormat = new System.Windows.Forms.ComboBox();
            this.labelDefaultTemplate = new System.Windows.Forms.Label();
            this.textBoxDefaultTemplate = new System.Windows.Forms.TextBox();
            this.buttonApply = new System.Windows.Forms.Button();
            this.buttonReload = new System.Windows.Forms.Button();
            this.groupBoxTriggers = new System.Windows.Forms.GroupBox();
            this.groupBoxWebService.SuspendLayout();
            this.groupBoxProgram.SuspendLayout();
            this.groupBoxOptions.SuspendLayout();
            this.groupBoxTriggers.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWebServicePort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPasswordTimeout)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxWebService
            // 
            this.groupBoxWebService.Controls.Add(this.checkBoxWebServiceEnabled);
            this.groupBoxWebService.Controls.Add(this.labelWebServicePort);
            this.groupBoxWebService.Controls.Add(this.numericUpDownWebServicePort);
            this.groupBoxWebService.Controls.Add(this.labelProtocol);
            this.groupBoxWebService.Controls.Add(this.radioButtonJson);
            this.groupBoxWebService.Controls.Add(this.radioButtonXml);
            this.groupBoxWebService.Controls.Add(this.labelWebServiceStateTitle);
            this.groupBoxWebService.Controls.Add(this.labelWebServiceState);
            this.groupBoxWebService.Location = new System.Drawing.Point(12, 12);
            this.groupBoxWebService.Size = new System.Drawing.Size(400, 130);
            this.groupBoxWebService.TabIndex = 0;
            this.groupBoxWebService.TabStop = false;
            this.groupBoxWebService.Text = "Web service";
            this.groupBoxWebService.Name = "groupBoxWebService";
            // 
            // checkBoxWebServiceEnabled
            // 
            this.checkBoxWebServiceEnabled.AutoSize = true;
            this.checkBoxWebServiceEnabled.Location = new System.Drawing.Point(12, 22);
            this.checkBoxWebServiceEnabled.Size = new System.Drawing.Size(300, 17);
            this.checkBoxWebServiceEnabled.TabIndex = 0;
            this.checkBoxWebServiceEnabled.Text = "Web service enabled";
            this.checkBoxWebServiceEnabled.UseVisualStyleBackColor = true;
            this.checkBoxWebServiceEnabled.Name = "checkBoxWebServiceEnabled";
            // 
            // labelWebServicePort
            // 
            this.labelWebServicePort.AutoSize = true;
            this.labelWebServicePort.Location = new System.Drawing.Point(12, 52);
            this.labelWebServicePort.Size = new System.Drawing.Size(190, 13);
            this.labelWebServicePort.TabIndex = 1;
            this.labelWebServicePort.Text = "Port :";
            this.labelWebServicePort.Name = "labelWebServicePort";
            // 
            // numericUpDownWebServicePort
            // 
            this.numericUpDownWebServicePort.Location = new System.Drawing.Point(210, 50);
            this.numericUpDownWebServicePort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.numericUpDownWebServicePort.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownWebServicePort.Size = new System.Drawing.Size(80, 20);
            this.numericUpDownWebServicePort.TabIndex = 2;
            this.numericUpDownWebServicePort.Value = new decimal(new int[] { 15469, 0, 0, 0 });
            this.numericUpDownWebServicePort.Name = "numericUpDownWebServicePort";
            // 
            // radioButtonJson
            // 
            this.radioButtonJson.AutoSize = true;
            this.radioButtonJson.Location = new System.Drawing.Point(210, 78);
            this.radioButtonJson.Size = new System.Drawing.Size(60, 17);
            this.radioButtonJson.TabIndex = 3;
            this.radioButtonJson.TabStop = true;
            this.radioButtonJson.Text = "JSON";
            this.radioButtonJson.UseVisualStyleBackColor = true;
            this.radioButtonJson.Name = "radioButtonJson";
            // 
            // radioButtonXml
            // 
            this.radioButtonXml.AutoSize = true;
            this.radioButtonXml.Location = new System.Drawing.Point(280, 78);
            this.radioButtonXml.Size = new System.Drawing.Size(60, 17);
            this.radioButtonXml.TabIndex = 4;
            this.radioButtonXml.Text = "XML";
            this.radioButtonXml.UseVisualStyleBackColor = true;
            this.radioButtonXml.Name = "radioButtonXml";
            // 
            // labelProtocol
            // 
            this.labelProtocol.AutoSize = true;
            this.labelProtocol.Location = new System.Drawing.Point(12, 80);
            this.labelProtocol.Size = new System.Drawing.Size(190, 13);
            this.labelProtocol.TabIndex = 5;
            this.labelProtocol.Text = "Format :";
            this.labelProtocol.Name = "labelProtocol";
            // 
            // labelWebServiceStateTitle
            // 
            this.labelWebServiceStateTitle.AutoSize = true;
            this.labelWebServiceStateTitle.Location = new System.Drawing.Point(12, 106);
            this.labelWebServiceStateTitle.Size = new System.Drawing.Size(190, 13);
            this.labelWebServiceStateTitle.TabIndex = 6;
            this.labelWebServiceStateTitle.Text = "State :";
            this.labelWebServiceStateTitle.Name = "labelWebServiceStateTitle";
            // 
            // labelWebServiceState
            // 
            this.labelWebServiceState.AutoSize = true;
            this.labelWebServiceState.Location = new System.Drawing.Point(210, 106);
            this.labelWebServiceState.Size = new System.Drawing.Size(100, 13);
            this.labelWebServiceState.TabIndex = 7;
            this.labelWebServiceState.Text = "Closed";
            this.labelWebServiceState.Name = "labelWebServiceState";
            // 
            // groupBoxProgram
            // 
            this.groupBoxProgram.Controls.Add(this.checkBoxMinimizeToTray);
            this.groupBoxProgram.Controls.Add(this.checkBoxCloseToTray);
            this.groupBoxProgram.Controls.Add(this.labelFont);
            this.groupBoxProgram.Controls.Add(this.comboBoxFont);
            this.groupBoxProgram.Controls.Add(this.labelPasswordTimeout);
            this.groupBoxProgram.Controls.Add(this.numericUpDownPasswordTimeout);
            this.groupBoxProgram.Location = new System.Drawing.Point(12, 150);
            this.groupBoxProgram.Size = new System.Drawing.Size(400, 130);
            this.groupBoxProgram.TabIndex = 1;
            this.groupBoxProgram.TabStop = false;
            this.groupBoxProgram.Text = "Program";
            this.groupBoxProgram.Name = "groupBoxProgram";
            // 
            // checkBoxMinimizeToTray
            // 
            this.checkBoxMinimizeToTray.AutoSize = true;
            this.checkBoxMinimizeToTray.Location = new System.Drawing.Point(12, 22);
            this.checkBoxMinimizeToTray.Size = new System.Drawing.Size(300, 17);
            this.checkBoxMinimizeToTray.TabIndex = 0;
            this.checkBoxMinimizeToTray.Text = "Minimize to tray";
            this.checkBoxMinimizeToTray.UseVisualStyleBackColor = true;
            this.checkBoxMinimizeToTray.Name = "checkBoxMinimizeToTray";
            // 
            // checkBoxCloseToTray
            // 
            this.checkBoxCloseToTray.AutoSize = true;
            this.checkBoxCloseToTray.Location = new System.Drawing.Point(12, 45);
            this.checkBoxCloseToTray.Size = new System.Drawing.Size(300, 17);
            this.checkBoxCloseToTray.TabIndex = 1;
            this.checkBoxCloseToTray.Text = "Close to tray";
            this.checkBoxCloseToTray.UseVisualStyleBackColor = true;
            this.checkBoxCloseToTray.Name = "checkBoxCloseToTray";
            // 
            // labelFont
            // 
            this.labelFont.AutoSize = true;
            this.labelFont.Location = new System.Drawing.Point(12, 74);
            this.labelFont.Size = new System.Drawing.Size(190, 13);
            this.labelFont.TabIndex = 2;
            this.labelFont.Text = "Font :";
            this.labelFont.Name = "labelFont";
            // 
            // comboBoxFont
            // 
            this.comboBoxFont.Location = new System.Drawing.Point(210, 71);
            this.comboBoxFont.Size = new System.Drawing.Size(175, 21);
            this.comboBoxFont.TabIndex = 3;
            this.comboBoxFont.Name = "comboBoxFont";
            // 
            // labelPasswordTimeout
            // 
            this.labelPasswordTimeout.AutoSize = true;
            this.labelPasswordTimeout.Location = new System.Drawing.Point(12, 102);
            this.labelPasswordTimeout.Size = new System.Drawing.Size(190, 13);
            this.labelPasswordTimeout.TabIndex = 4;
            this.labelPasswordTimeout.Text = "Password session (minutes) :";
            this.labelPasswordTimeout.Name = "labelPasswordTimeout";
            // 
            // numericUpDownPasswordTimeout
            // 
            this.numericUpDownPasswordTimeout.Location = new System.Drawing.Point(210, 100);
            this.numericUpDownPasswordTimeout.Maximum = new decimal(new int[] { 1440, 0, 0, 0 });
            this.numericUpDownPasswordTimeout.Size = new System.Drawing.Size(80, 20);
            this.numericUpDownPasswordTimeout.TabIndex = 5;
            this.numericUpDownPasswordTimeout.Name = "numericUpDownPasswordTimeout";
            // 
            // groupBoxOptions
            // 
            this.groupBoxOptions.Controls.Add(this.checkBoxEnableRfTestMode);
            this.groupBoxOptions.Controls.Add(this.checkBoxAllowMacProgramming);
            this.groupBoxOptions.Controls.Add(this.checkBoxDisplayTest);
            this.groupBoxOptions.Controls.Add(this.checkBoxLayering);
            this.groupBoxOptions.Controls.Add(this.labelImageFormat);
            this.groupBoxOptions.Controls.Add(this.comboBoxImageFormat);
            this.groupBoxOptions.Controls.Add(this.labelDefaultTemplate);
            this.groupBoxOptions.Controls.Add(this.textBoxDefaultTemplate);
            this.groupBoxOptions.Location = new System.Drawing.Point(12, 288);
            this.groupBoxOptions.Size = new System.Drawing.Size(400, 180);
            this.groupBoxOptions.TabIndex = 2;
            this.groupBoxOptions.TabStop = false;
            this.groupBoxOptions.Text = "Options";
            this.groupBoxOptions.Name = "groupBoxOptions";
            // 
            // checkBoxEnableRfTestMode
            // 
            this.checkBoxEnableRfTestMode.AutoSize = true;
            this.checkBoxEnableRfTestMode.Location = new System.Drawing.Point(12, 22);
            this.checkBoxEnableRfTestMode.Size = new System.Drawing.Size(300, 17);
            this.checkBoxEnableRfTestMode.TabIndex = 0;
            this.checkBoxEnableRfTestMode.Text = "RF test mode";
            this.checkBoxEnableRfTestMode.UseVisualStyleBackColor = true;
            this.checkBoxEnableRfTestMode.Name = "checkBoxEnableRfTestMode";
            // 
            // checkBoxAllowMacProgramming
            // 
            this.checkBoxAllowMacProgramming.AutoSize = true;
            this.checkBoxAllowMacProgramming.Location = new System.Drawing.Point(12, 45);
            this.checkBoxAllowMacProgramming.Size = new System.Drawing.Size(300, 17);
            this.checkBoxAllowMacProgramming.TabIndex = 1;
            this.checkBoxAllowMacProgramming.Text = "MAC programming of base stations";
            this.checkBoxAllowMacProgramming.UseVisualStyleBackColor = true;
            this.checkBoxAllowMacProgramming.Name = "checkBoxAllowMacProgramming";
            // 
            // checkBoxDisplayTest
            // 
            this.checkBoxDisplayTest.AutoSize = true;
            this.checkBoxDisplayTest.Location = new System.Drawing.Point(12, 68);
            this.checkBoxDisplayTest.Size = new System.Drawing.Size(300, 17);
            this.checkBoxDisplayTest.TabIndex = 2;
            this.checkBoxDisplayTest.Text = "Display and battery test on deactivation";
            this.checkBoxDisplayTest.UseVisualStyleBackColor = true;
            this.checkBoxDisplayTest.Name = "checkBoxDisplayTest";
            // 
            // checkBoxLayering
            // 
            this.checkBoxLayering.AutoSize = true;
            this.checkBoxLayering.Location = new System.Drawing.Point(12, 91);
            this.checkBoxLayering.Size = new System.Drawing.Size(300, 17);
            this.checkBoxLayering.TabIndex = 3;
            this.checkBoxLayering.Text = "Layers in templates";
            this.checkBoxLayering.UseVisualStyleBackColor = true;
            this.checkBoxLayering.Name = "checkBoxLayering";
            // 
            // labelImageFormat
            // 
            this.labelImageFormat.AutoSize = true;
            this.labelImageFormat.Location = new System.Drawing.Point(12, 122);
            this.labelImageFormat.Size = new System.Drawing.Size(190, 13);
            this.labelImageFormat.TabIndex = 4;
            this.labelImageFormat.Text = "24 bpp image format :";
            this.labelImageFormat.Name = "labelImageFormat";
            // 
            // comboBoxImageFormat
            // 
            this.comboBoxImageFormat.Items.AddRange(new object[] {
            "png",
            "bmp",
            "jpg"});
            this.comboBoxImageFormat.Location = new System.Drawing.Point(210, 119);
            this.comboBoxImageFormat.Size = new System.Drawing.Size(80, 21);
            this.comboBoxImageFormat.TabIndex = 5;
            this.comboBoxImageFormat.Name = "comboBoxImageFormat";
            // 
            // labelDefaultTemplate
            // 
            this.labelDefaultTemplate.AutoSize = true;
            this.labelDefaultTemplate.Location = new System.Drawing.Point(12, 151);
            this.labelDefaultTemplate.Size = new System.Drawing.Size(190, 13);
            this.labelDefaultTemplate.TabIndex = 6;
            this.labelDefaultTemplate.Text = "Default template file :";
            this.labelDefaultTemplate.Name = "labelDefaultTemplate";
            // 
            // textBoxDefaultTemplate
            // 
            this.textBoxDefaultTemplate.Location = new System.Drawing.Point(210, 148);
            this.textBoxDefaultTemplate.Size = new System.Drawing.Size(175, 20);
            this.textBoxDefaultTemplate.TabIndex = 7;
            this.textBoxDefaultTemplate.Name = "textBoxDefaultTemplate";
            // 
            // buttonApply
            // 
            this.buttonApply.Location = new System.Drawing.Point(12, 476);
            this.buttonApply.Size = new System.Drawing.Size(100, 23);
            this.buttonApply.TabIndex = 3;
            this.buttonApply.Text = "Apply";
            this.buttonApply.UseVisualStyleBackColor = true;
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
            // 
            // buttonReload
            // 
            this.buttonReload.Location = new System.Drawing.Point(118, 476);
            this.buttonReload.Size = new System.Drawing.Size(100, 23);
            this.buttonReload.TabIndex = 4;
            this.buttonReload.Text = "Reload";
            this.buttonReload.UseVisualStyleBackColor = true;
            this.buttonReload.Name = "buttonReload";
            this.buttonReload.Click += new System.EventHandler(this.buttonReload_Click);
            // 
            // groupBoxTriggers
            // 
            this.groupBoxTriggers.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxTriggers.Location = new System.Drawing.Point(420, 12);
            this.groupBoxTriggers.Size = new System.Drawing.Size(550, 618);
            this.groupBoxTriggers.TabIndex = 5;
            this.groupBoxTriggers.TabStop = false;
            this.groupBoxTriggers.Text = "External triggers";
            this.groupBoxTriggers.Name = "groupBoxTriggers";
            // 
            // ConfigForm
            // 
            this.Controls.Add(this.groupBoxWebService);
            this.Controls.Add(this.groupBoxProgram);
            this.Controls.Add(this.groupBoxOptions);
            this.Controls.Add(this.buttonApply);
            this.Controls.Add(this.buttonReload);
            this.Controls.Add(this.groupBoxTriggers);
            this.Name = "ConfigForm";
            this.Size = new System.Drawing.Size(982, 642);
            this.groupBoxWebService.ResumeLayout(false);
            this.groupBoxWebService.PerformLayout();
            this.groupBoxProgram.ResumeLayout(false);
            this.groupBoxProgram.PerformLayout();
            this.groupBoxOptions.ResumeLayout(false);
            this.groupBoxOptions.PerformLayout();
            this.groupBoxTriggers.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownWebServicePort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownPasswordTimeout)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxWebService;
        private System.Windows.Forms.CheckBox checkBoxWebServiceEnabled;
        private System.Windows.Forms.Label labelWebServicePort;
        private System.Windows.Forms.NumericUpDown numericUpDownWebServicePort;
        private System.Windows.Forms.RadioButton radioButtonJson;
        private System.Windows.Forms.RadioButton radioButtonXml;
        private System.Windows.Forms.Label labelProtocol;
        private System.Windows.Forms.Label labelWebServiceStateTitle;
        private System.Windows.Forms.Label labelWebServiceState;
        private System.Windows.Forms.GroupBox groupBoxProgram;
        private System.Windows.Forms.CheckBox checkBoxMinimizeToTray;
        private System.Windows.Forms.CheckBox checkBoxCloseToTray;
        private System.Windows.Forms.Label labelFont;
        private System.Windows.Forms.ComboBox comboBoxFont;
        private System.Windows.Forms.Label labelPasswordTimeout;
        private System.Windows.Forms.NumericUpDown numericUpDownPasswordTimeout;
        private System.Windows.Forms.GroupBox groupBoxOptions;
        private System.Windows.Forms.CheckBox checkBoxEnableRfTestMode;
        private System.Windows.Forms.CheckBox checkBoxAllowMacProgramming;
        private System.Windows.Forms.CheckBox checkBoxDisplayTest;
        private System.Windows.Forms.CheckBox checkBoxLayering;
        private System.Windows.Forms.Label labelImageFormat;
        private System.Windows.Forms.ComboBox comboBoxImageFormat;
        private System.Windows.Forms.Label labelDefaultTemplate;
        private System.Windows.Forms.TextBox textBoxDefaultTemplate;
        private System.Windows.Forms.Button buttonApply;
        private System.Windows.Forms.Button buttonReload;
        private System.Windows.Forms.GroupBox groupBoxTriggers;
    }
}
