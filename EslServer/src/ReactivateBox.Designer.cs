namespace EslServer
{
    partial class ReactivateBox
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.labelTemplateVariant = new System.Windows.Forms.Label();
            this.comboBoxVariant = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxRangeStartAddress = new System.Windows.Forms.TextBox();
            this.labelDash = new System.Windows.Forms.Label();
            this.textBoxRangeEndAddress = new System.Windows.Forms.TextBox();
            this.labelTime = new System.Windows.Forms.Label();
            this.numericUpDownTime = new System.Windows.Forms.NumericUpDown();
            this.buttonStart = new System.Windows.Forms.Button();
            this.buttonStop = new System.Windows.Forms.Button();
            this.labelStatus = new System.Windows.Forms.Label();
            this.listBoxReactivated = new System.Windows.Forms.ListBox();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTime)).BeginInit();
            this.SuspendLayout();
            // 
            // labelTemplateVariant
            // 
            this.labelTemplateVariant.AutoSize = true;
            this.labelTemplateVariant.Location = new System.Drawing.Point(21, 14);
            this.labelTemplateVariant.Name = "labelTemplateVariant";
            this.labelTemplateVariant.Size = new System.Drawing.Size(43, 13);
            this.labelTemplateVariant.TabIndex = 0;
            this.labelTemplateVariant.Text = "Variant:";
            // 
            // comboBoxVariant
            // 
            this.comboBoxVariant.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxVariant.DropDownWidth = 85;
            this.comboBoxVariant.FormattingEnabled = true;
            this.comboBoxVariant.Location = new System.Drawing.Point(68, 11);
            this.comboBoxVariant.Name = "comboBoxVariant";
            this.comboBoxVariant.Size = new System.Drawing.Size(70, 21);
            this.comboBoxVariant.TabIndex = 1;
            this.comboBoxVariant.SelectedIndexChanged += new System.EventHandler(this.comboBoxVariant_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(21, 39);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(78, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Address range:";
            // 
            // textBoxRangeStartAddress
            // 
            this.textBoxRangeStartAddress.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.textBoxRangeStartAddress.Location = new System.Drawing.Point(24, 55);
            this.textBoxRangeStartAddress.MaxLength = 16;
            this.textBoxRangeStartAddress.Name = "textBoxRangeStartAddress";
            this.textBoxRangeStartAddress.Size = new System.Drawing.Size(93, 20);
            this.textBoxRangeStartAddress.TabIndex = 3;
            // 
            // labelDash
            // 
            this.labelDash.AutoSize = true;
            this.labelDash.Location = new System.Drawing.Point(121, 58);
            this.labelDash.Name = "labelDash";
            this.labelDash.Size = new System.Drawing.Size(10, 13);
            this.labelDash.TabIndex = 4;
            this.labelDash.Text = "-";
            // 
            // textBoxRangeEndAddress
            // 
            this.textBoxRangeEndAddress.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.textBoxRangeEndAddress.Location = new System.Drawing.Point(134, 55);
            this.textBoxRangeEndAddress.MaxLength = 16;
            this.textBoxRangeEndAddress.Name = "textBoxRangeEndAddress";
            this.textBoxRangeEndAddress.Size = new System.Drawing.Size(93, 20);
            this.textBoxRangeEndAddress.TabIndex = 5;
            // 
            // labelTime
            // 
            this.labelTime.AutoSize = true;
            this.labelTime.Location = new System.Drawing.Point(21, 88);
            this.labelTime.Name = "labelTime";
            this.labelTime.Size = new System.Drawing.Size(55, 13);
            this.labelTime.TabIndex = 6;
            this.labelTime.Text = "Time (min):";
            // 
            // numericUpDownTime
            // 
            this.numericUpDownTime.Location = new System.Drawing.Point(90, 86);
            this.numericUpDownTime.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
            this.numericUpDownTime.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownTime.Name = "numericUpDownTime";
            this.numericUpDownTime.Size = new System.Drawing.Size(48, 20);
            this.numericUpDownTime.TabIndex = 7;
            this.numericUpDownTime.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // buttonStart
            // 
            this.buttonStart.Location = new System.Drawing.Point(24, 116);
            this.buttonStart.Name = "buttonStart";
            this.buttonStart.Size = new System.Drawing.Size(75, 23);
            this.buttonStart.TabIndex = 8;
            this.buttonStart.Text = "Start";
            this.buttonStart.UseVisualStyleBackColor = true;
            this.buttonStart.Click += new System.EventHandler(this.buttonStart_Click);
            // 
            // buttonStop
            // 
            this.buttonStop.Location = new System.Drawing.Point(152, 116);
            this.buttonStop.Name = "buttonStop";
            this.buttonStop.Size = new System.Drawing.Size(75, 23);
            this.buttonStop.TabIndex = 9;
            this.buttonStop.Text = "Stop";
            this.buttonStop.UseVisualStyleBackColor = true;
            this.buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
            // 
            // labelStatus
            // 
            this.labelStatus.Location = new System.Drawing.Point(21, 146);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(210, 30);
            this.labelStatus.TabIndex = 10;
            // 
            // listBoxReactivated
            // 
            this.listBoxReactivated.FormattingEnabled = true;
            this.listBoxReactivated.Location = new System.Drawing.Point(24, 180);
            this.listBoxReactivated.Name = "listBoxReactivated";
            this.listBoxReactivated.Size = new System.Drawing.Size(203, 95);
            this.listBoxReactivated.TabIndex = 11;
            // 
            // ReactivateBox
            // 
            this.ClientSize = new System.Drawing.Size(255, 290);
            this.Controls.Add(this.listBoxReactivated);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.buttonStop);
            this.Controls.Add(this.buttonStart);
            this.Controls.Add(this.numericUpDownTime);
            this.Controls.Add(this.labelTime);
            this.Controls.Add(this.textBoxRangeEndAddress);
            this.Controls.Add(this.labelDash);
            this.Controls.Add(this.textBoxRangeStartAddress);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.comboBoxVariant);
            this.Controls.Add(this.labelTemplateVariant);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ReactivateBox";
            this.Padding = new System.Windows.Forms.Padding(9);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ReactivateBox";
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTime)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelTemplateVariant;
        private System.Windows.Forms.ComboBox comboBoxVariant;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxRangeStartAddress;
        private System.Windows.Forms.Label labelDash;
        private System.Windows.Forms.TextBox textBoxRangeEndAddress;
        private System.Windows.Forms.Label labelTime;
        private System.Windows.Forms.NumericUpDown numericUpDownTime;
        private System.Windows.Forms.Button buttonStart;
        private System.Windows.Forms.Button buttonStop;
        private System.Windows.Forms.Label labelStatus;
        private System.Windows.Forms.ListBox listBoxReactivated;
    }
}
