namespace EslServer
{
  partial class RfTestDialog
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    private System.Windows.Forms.Button btnStartEcho;
    private System.Windows.Forms.NumericUpDown numericUpDownChannel;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.NumericUpDown numericUpDownDuration;
    private System.Windows.Forms.Timer timer1;
    private System.Windows.Forms.Label labelCountDown;
    private System.Windows.Forms.GroupBox TestModeGroupBox;
    private System.Windows.Forms.RadioButton radioButtonRx;
    private System.Windows.Forms.RadioButton        radioButtonTx;
    private System.Windows.Forms.Button ScanButton;
    private System.Windows.Forms.StatusStrip statusStrip1;
    private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel;
    private System.Windows.Forms.RadioButton radioButtonTxRx;
    private System.Windows.Forms.Label labelDutyOnOffTime;
    private System.Windows.Forms.NumericUpDown numericUpDownOn;
    private System.Windows.Forms.NumericUpDown numericUpDownOff;
    private System.Windows.Forms.RadioButton radioButtonPER;
    private System.Windows.Forms.ComboBox comboBoxNrOfPackets;
    private System.Windows.Forms.RadioButton radioButtonCW;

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
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RfTestDialog));
      this.btnStartEcho = new System.Windows.Forms.Button();
      this.numericUpDownChannel = new System.Windows.Forms.NumericUpDown();
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.numericUpDownDuration = new System.Windows.Forms.NumericUpDown();
      this.timer1 = new System.Windows.Forms.Timer(this.components);
      this.labelCountDown = new System.Windows.Forms.Label();
      this.TestModeGroupBox = new System.Windows.Forms.GroupBox();
      this.radioButtonCW = new System.Windows.Forms.RadioButton();
      this.radioButtonPER = new System.Windows.Forms.RadioButton();
      this.radioButtonTxRx = new System.Windows.Forms.RadioButton();
      this.radioButtonRx = new System.Windows.Forms.RadioButton();
      this.radioButtonTx = new System.Windows.Forms.RadioButton();
      this.ScanButton = new System.Windows.Forms.Button();
      this.statusStrip1 = new System.Windows.Forms.StatusStrip();
      this.toolStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
      this.labelDutyOnOffTime = new System.Windows.Forms.Label();
      this.numericUpDownOn = new System.Windows.Forms.NumericUpDown();
      this.numericUpDownOff = new System.Windows.Forms.NumericUpDown();
      this.comboBoxNrOfPackets = new System.Windows.Forms.ComboBox();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownChannel)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDuration)).BeginInit();
      this.TestModeGroupBox.SuspendLayout();
      this.statusStrip1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOn)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOff)).BeginInit();
      this.SuspendLayout();
      // 
      // btnStartEcho
      // 
      this.btnStartEcho.Location = new System.Drawing.Point(10, 221);
      this.btnStartEcho.Name = "btnStartEcho";
      this.btnStartEcho.Size = new System.Drawing.Size(92, 23);
      this.btnStartEcho.TabIndex = 1;
      this.btnStartEcho.Text = "Start RF Test";
      this.btnStartEcho.UseVisualStyleBackColor = true;
      this.btnStartEcho.Click += new System.EventHandler(this.btnStartRfTest_Click);
      // 
      // numericUpDownChannel
      // 
      this.numericUpDownChannel.Location = new System.Drawing.Point(121, 45);
      this.numericUpDownChannel.Maximum = new decimal(new int[] {
            26,
            0,
            0,
            0});
      this.numericUpDownChannel.Minimum = new decimal(new int[] {
            11,
            0,
            0,
            0});
      this.numericUpDownChannel.Name = "numericUpDownChannel";
      this.numericUpDownChannel.Size = new System.Drawing.Size(59, 20);
      this.numericUpDownChannel.TabIndex = 2;
      this.numericUpDownChannel.Value = new decimal(new int[] {
            11,
            0,
            0,
            0});
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(13, 48);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(79, 13);
      this.label1.TabIndex = 3;
      this.label1.Text = "Select Channel";
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(13, 19);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(106, 13);
      this.label2.TabIndex = 5;
      this.label2.Text = "Select Duration (sec)";
      // 
      // numericUpDownDuration
      // 
      this.numericUpDownDuration.Location = new System.Drawing.Point(121, 17);
      this.numericUpDownDuration.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
      this.numericUpDownDuration.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this.numericUpDownDuration.Name = "numericUpDownDuration";
      this.numericUpDownDuration.Size = new System.Drawing.Size(59, 20);
      this.numericUpDownDuration.TabIndex = 4;
      this.numericUpDownDuration.Value = new decimal(new int[] {
            60,
            0,
            0,
            0});
      // 
      // timer1
      // 
      this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
      // 
      // labelCountDown
      // 
      this.labelCountDown.AutoSize = true;
      this.labelCountDown.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.labelCountDown.Location = new System.Drawing.Point(190, 22);
      this.labelCountDown.Name = "labelCountDown";
      this.labelCountDown.Size = new System.Drawing.Size(0, 24);
      this.labelCountDown.TabIndex = 6;
      // 
      // TestModeGroupBox
      // 
      this.TestModeGroupBox.Controls.Add(this.radioButtonCW);
      this.TestModeGroupBox.Controls.Add(this.radioButtonPER);
      this.TestModeGroupBox.Controls.Add(this.radioButtonTxRx);
      this.TestModeGroupBox.Controls.Add(this.radioButtonRx);
      this.TestModeGroupBox.Controls.Add(this.radioButtonTx);
      this.TestModeGroupBox.Location = new System.Drawing.Point(12, 83);
      this.TestModeGroupBox.Name = "TestModeGroupBox";
      this.TestModeGroupBox.Size = new System.Drawing.Size(209, 91);
      this.TestModeGroupBox.TabIndex = 7;
      this.TestModeGroupBox.TabStop = false;
      this.TestModeGroupBox.Text = "Test Mode";
      // 
      // radioButtonCW
      // 
      this.radioButtonCW.AutoSize = true;
      this.radioButtonCW.Location = new System.Drawing.Point(7, 66);
      this.radioButtonCW.Name = "radioButtonCW";
      this.radioButtonCW.Size = new System.Drawing.Size(110, 17);
      this.radioButtonCW.TabIndex = 4;
      this.radioButtonCW.Text = "Continuous Wave";
      this.radioButtonCW.UseVisualStyleBackColor = true;
      this.radioButtonCW.CheckedChanged += new System.EventHandler(this.radioButtonCW_CheckedChanged);
      // 
      // radioButtonPER
      // 
      this.radioButtonPER.AutoSize = true;
      this.radioButtonPER.Location = new System.Drawing.Point(80, 42);
      this.radioButtonPER.Name = "radioButtonPER";
      this.radioButtonPER.Size = new System.Drawing.Size(47, 17);
      this.radioButtonPER.TabIndex = 3;
      this.radioButtonPER.Text = "PER";
      this.radioButtonPER.UseVisualStyleBackColor = true;
      this.radioButtonPER.CheckedChanged += new System.EventHandler(this.radioButtonPER_CheckedChanged);
      // 
      // radioButtonTxRx
      // 
      this.radioButtonTxRx.AutoSize = true;
      this.radioButtonTxRx.Location = new System.Drawing.Point(6, 42);
      this.radioButtonTxRx.Name = "radioButtonTxRx";
      this.radioButtonTxRx.Size = new System.Drawing.Size(50, 17);
      this.radioButtonTxRx.TabIndex = 2;
      this.radioButtonTxRx.Text = "Echo";
      this.radioButtonTxRx.UseVisualStyleBackColor = true;
      this.radioButtonTxRx.CheckedChanged += new System.EventHandler(this.radioButtonTxRx_CheckedChanged);
      // 
      // radioButtonRx
      // 
      this.radioButtonRx.AutoSize = true;
      this.radioButtonRx.Location = new System.Drawing.Point(80, 19);
      this.radioButtonRx.Name = "radioButtonRx";
      this.radioButtonRx.Size = new System.Drawing.Size(65, 17);
      this.radioButtonRx.TabIndex = 1;
      this.radioButtonRx.Text = "Receive";
      this.radioButtonRx.UseVisualStyleBackColor = true;
      this.radioButtonRx.CheckedChanged += new System.EventHandler(this.radioButtonRx_CheckedChanged);
      // 
      // radioButtonTx
      // 
      this.radioButtonTx.AutoSize = true;
      this.radioButtonTx.Checked = true;
      this.radioButtonTx.Location = new System.Drawing.Point(6, 19);
      this.radioButtonTx.Name = "radioButtonTx";
      this.radioButtonTx.Size = new System.Drawing.Size(65, 17);
      this.radioButtonTx.TabIndex = 0;
      this.radioButtonTx.TabStop = true;
      this.radioButtonTx.Text = "Transmit";
      this.radioButtonTx.UseVisualStyleBackColor = true;
      this.radioButtonTx.CheckedChanged += new System.EventHandler(this.radioButtonTx_CheckedChanged);
      // 
      // ScanButton
      // 
      this.ScanButton.Location = new System.Drawing.Point(144, 221);
      this.ScanButton.Name = "ScanButton";
      this.ScanButton.Size = new System.Drawing.Size(75, 23);
      this.ScanButton.TabIndex = 8;
      this.ScanButton.Text = "Scan";
      this.ScanButton.UseVisualStyleBackColor = true;
      this.ScanButton.Click+= ScanButton_Click;
      // 
      // statusStrip1
      // 
      this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel});
      this.statusStrip1.Location = new System.Drawing.Point(0, 253);
      this.statusStrip1.Name = "statusStrip1";
      this.statusStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
      this.statusStrip1.Size = new System.Drawing.Size(235, 22);
      this.statusStrip1.TabIndex = 9;
      this.statusStrip1.Text = "statusStrip1";
      // 
      // toolStripStatusLabel
      // 
      this.toolStripStatusLabel.Name = "toolStripStatusLabel";
      this.toolStripStatusLabel.Size = new System.Drawing.Size(0, 17);
      // 
      // labelDutyOnOffTime
      // 
      this.labelDutyOnOffTime.AutoSize = true;
      this.labelDutyOnOffTime.Location = new System.Drawing.Point(11, 184);
      this.labelDutyOnOffTime.Name = "labelDutyOnOffTime";
      this.labelDutyOnOffTime.Size = new System.Drawing.Size(119, 13);
      this.labelDutyOnOffTime.TabIndex = 13;
      this.labelDutyOnOffTime.Text = "Duty Cycle On/Off (ms):";
      // 
      // numericUpDownOn
      // 
      this.numericUpDownOn.Location = new System.Drawing.Point(130, 181);
      this.numericUpDownOn.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            0});
      this.numericUpDownOn.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this.numericUpDownOn.Name = "numericUpDownOn";
      this.numericUpDownOn.Size = new System.Drawing.Size(42, 20);
      this.numericUpDownOn.TabIndex = 12;
      this.numericUpDownOn.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
      // 
      // numericUpDownOff
      // 
      this.numericUpDownOff.Location = new System.Drawing.Point(176, 181);
      this.numericUpDownOff.Name = "numericUpDownOff";
      this.numericUpDownOff.Size = new System.Drawing.Size(42, 20);
      this.numericUpDownOff.TabIndex = 10;
      // 
      // comboBoxNrOfPackets
      // 
      this.comboBoxNrOfPackets.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxNrOfPackets.FormattingEnabled = true;
      this.comboBoxNrOfPackets.Items.AddRange(new object[] {
            "100",
            "1000"});
      this.comboBoxNrOfPackets.Location = new System.Drawing.Point(130, 180);
      this.comboBoxNrOfPackets.Name = "comboBoxNrOfPackets";
      this.comboBoxNrOfPackets.Size = new System.Drawing.Size(91, 21);
      this.comboBoxNrOfPackets.TabIndex = 14;
      this.comboBoxNrOfPackets.Visible = false;
      // 
      // RfTestDialog
      // 
      this.ClientSize = new System.Drawing.Size(235, 275);
      this.Controls.Add(this.comboBoxNrOfPackets);
      this.Controls.Add(this.numericUpDownOn);
      this.Controls.Add(this.labelDutyOnOffTime);
      this.Controls.Add(this.numericUpDownOff);
      this.Controls.Add(this.statusStrip1);
      this.Controls.Add(this.ScanButton);
      this.Controls.Add(this.TestModeGroupBox);
      this.Controls.Add(this.labelCountDown);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.numericUpDownDuration);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.numericUpDownChannel);
      this.Controls.Add(this.btnStartEcho);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "RfTestDialog";
      this.Text = "Rf Test";
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownChannel)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDuration)).EndInit();
      this.TestModeGroupBox.ResumeLayout(false);
      this.TestModeGroupBox.PerformLayout();
      this.statusStrip1.ResumeLayout(false);
      this.statusStrip1.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOn)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOff)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion
  }
}
