namespace EslServer
{
  partial class ExtTriggerRow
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
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExtTriggerRow));
      this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
      this.checkBoxEnabled = new System.Windows.Forms.CheckBox();
      this.comboBoxTrigger = new System.Windows.Forms.ComboBox();
      this.comboBoxEvent = new System.Windows.Forms.ComboBox();
      this.textBoxCondition = new System.Windows.Forms.TextBox();
      this.textBoxParameters = new System.Windows.Forms.TextBox();
      this.textBoxActionFile = new System.Windows.Forms.TextBox();
      this.buttonBrowse = new System.Windows.Forms.Button();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.buttonFieldSelector = new System.Windows.Forms.Button();
      this.buttonParameterSelector = new System.Windows.Forms.Button();
      this.dateTimePicker = new System.Windows.Forms.DateTimePicker();
      this.buttonRemove = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // openFileDialog
      // 
      this.openFileDialog.CheckFileExists = false;
      // 
      // checkBoxEnabled
      // 
      this.checkBoxEnabled.AutoSize = true;
      this.checkBoxEnabled.Location = new System.Drawing.Point(0, 8);
      this.checkBoxEnabled.Name = "checkBoxEnabled";
      this.checkBoxEnabled.Size = new System.Drawing.Size(15, 14);
      this.checkBoxEnabled.TabIndex = 0;
      this.checkBoxEnabled.UseVisualStyleBackColor = true;
      this.checkBoxEnabled.CheckedChanged += new System.EventHandler(this.checkBoxEnabled_CheckedChanged);
      // 
      // comboBoxTrigger
      // 
      this.comboBoxTrigger.DropDownWidth = 120;
      this.comboBoxTrigger.FormattingEnabled = true;
      this.comboBoxTrigger.Items.AddRange(new object[] {
            "Button",
            "Switch",
            "Motion Sensor",
            "ESL",
            "Base station",
            "Alarm",
            "Exception",
            "LineKiller",
            "User Action"});
      this.comboBoxTrigger.Location = new System.Drawing.Point(19, 4);
      this.comboBoxTrigger.Name = "comboBoxTrigger";
      this.comboBoxTrigger.Size = new System.Drawing.Size(86, 21);
      this.comboBoxTrigger.TabIndex = 2;
      this.comboBoxTrigger.SelectedIndexChanged += new System.EventHandler(this.comboBoxTrigger_SelectedIndexChanged);
      // 
      // comboBoxEvent
      // 
      this.comboBoxEvent.DropDownWidth = 150;
      this.comboBoxEvent.FormattingEnabled = true;
      this.comboBoxEvent.Location = new System.Drawing.Point(112, 4);
      this.comboBoxEvent.Name = "comboBoxEvent";
      this.comboBoxEvent.Size = new System.Drawing.Size(87, 21);
      this.comboBoxEvent.TabIndex = 3;
      this.comboBoxEvent.SelectedIndexChanged += new System.EventHandler(this.comboBoxEvent_SelectedIndexChanged);
      // 
      // textBoxCondition
      // 
      this.textBoxCondition.Location = new System.Drawing.Point(205, 4);
      this.textBoxCondition.Name = "textBoxCondition";
      this.textBoxCondition.Size = new System.Drawing.Size(118, 20);
      this.textBoxCondition.TabIndex = 5;
      this.textBoxCondition.TextChanged += new System.EventHandler(this.textBoxCondition_TextChanged);
      // 
      // textBoxParameters
      // 
      this.textBoxParameters.Location = new System.Drawing.Point(556, 4);
      this.textBoxParameters.Name = "textBoxParameters";
      this.textBoxParameters.Size = new System.Drawing.Size(137, 20);
      this.textBoxParameters.TabIndex = 6;
      this.textBoxParameters.TextChanged += new System.EventHandler(this.textBoxParameters_TextChanged);
      // 
      // textBoxActionFile
      // 
      this.textBoxActionFile.Location = new System.Drawing.Point(357, 4);
      this.textBoxActionFile.Name = "textBoxActionFile";
      this.textBoxActionFile.Size = new System.Drawing.Size(155, 20);
      this.textBoxActionFile.TabIndex = 8;
      this.textBoxActionFile.TextChanged += new System.EventHandler(this.textBoxActionFile_TextChanged);
      // 
      // buttonBrowse
      // 
      this.buttonBrowse.Location = new System.Drawing.Point(515, 4);
      this.buttonBrowse.Name = "buttonBrowse";
      this.buttonBrowse.Size = new System.Drawing.Size(31, 20);
      this.buttonBrowse.TabIndex = 9;
      this.buttonBrowse.Text = "...";
      this.buttonBrowse.UseVisualStyleBackColor = true;
      this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
      // 
      // buttonFieldSelector
      // 
      this.buttonFieldSelector.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
      this.buttonFieldSelector.Image = ((System.Drawing.Image)(resources.GetObject("buttonFieldSelector.Image")));
      this.buttonFieldSelector.Location = new System.Drawing.Point(326, 3);
      this.buttonFieldSelector.Name = "buttonFieldSelector";
      this.buttonFieldSelector.Size = new System.Drawing.Size(24, 23);
      this.buttonFieldSelector.TabIndex = 18;
      this.toolTip1.SetToolTip(this.buttonFieldSelector, "Open condition editor");
      this.buttonFieldSelector.UseVisualStyleBackColor = true;
      this.buttonFieldSelector.Click += new System.EventHandler(this.buttonFieldSelector_Click);
      // 
      // buttonParameterSelector
      // 
      this.buttonParameterSelector.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
      this.buttonParameterSelector.Image = ((System.Drawing.Image)(resources.GetObject("buttonParameterSelector.Image")));
      this.buttonParameterSelector.Location = new System.Drawing.Point(696, 2);
      this.buttonParameterSelector.Name = "buttonParameterSelector";
      this.buttonParameterSelector.Size = new System.Drawing.Size(24, 24);
      this.buttonParameterSelector.TabIndex = 21;
      this.toolTip1.SetToolTip(this.buttonParameterSelector, "Select parameters");
      this.buttonParameterSelector.UseVisualStyleBackColor = true;
      this.buttonParameterSelector.Click += new System.EventHandler(this.buttonParameterSelector_Click);
      // 
      // dateTimePicker
      // 
      this.dateTimePicker.CustomFormat = "HH:mm";
      this.dateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
      this.dateTimePicker.Location = new System.Drawing.Point(205, 4);
      this.dateTimePicker.Name = "dateTimePicker";
      this.dateTimePicker.ShowCheckBox = true;
      this.dateTimePicker.ShowUpDown = true;
      this.dateTimePicker.Size = new System.Drawing.Size(90, 20);
      this.dateTimePicker.TabIndex = 22;
      this.toolTip1.SetToolTip(this.dateTimePicker, "Uncheck to trigger an event every minute");
      this.dateTimePicker.Value = new System.DateTime(2014, 8, 15, 0, 0, 0, 0);
      this.dateTimePicker.Visible = false;
      this.dateTimePicker.ValueChanged += new System.EventHandler(this.dateTimePicker_ValueChanged);
      // 
      // buttonRemove
      // 
      this.buttonRemove.Image = ((System.Drawing.Image)(resources.GetObject("buttonRemove.Image")));
      this.buttonRemove.Location = new System.Drawing.Point(725, 3);
      this.buttonRemove.Name = "buttonRemove";
      this.buttonRemove.Size = new System.Drawing.Size(23, 23);
      this.buttonRemove.TabIndex = 20;
      this.buttonRemove.UseVisualStyleBackColor = true;
      this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
      // 
      // ExtTriggerRow
      // 
      this.Controls.Add(this.dateTimePicker);
      this.Controls.Add(this.buttonParameterSelector);
      this.Controls.Add(this.buttonRemove);
      this.Controls.Add(this.buttonFieldSelector);
      this.Controls.Add(this.buttonBrowse);
      this.Controls.Add(this.textBoxActionFile);
      this.Controls.Add(this.textBoxParameters);
      this.Controls.Add(this.textBoxCondition);
      this.Controls.Add(this.comboBoxEvent);
      this.Controls.Add(this.comboBoxTrigger);
      this.Controls.Add(this.checkBoxEnabled);
      this.Name = "ExtTriggerRow";
      this.Size = new System.Drawing.Size(750, 29);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.OpenFileDialog openFileDialog;
    private System.Windows.Forms.CheckBox checkBoxEnabled;
    private System.Windows.Forms.ComboBox comboBoxTrigger;
    private System.Windows.Forms.ComboBox comboBoxEvent;
    private System.Windows.Forms.TextBox textBoxCondition;
    private System.Windows.Forms.TextBox textBoxParameters;
    private System.Windows.Forms.TextBox textBoxActionFile;
    private System.Windows.Forms.Button buttonBrowse;
    private System.Windows.Forms.ToolTip toolTip1;
    private System.Windows.Forms.Button buttonFieldSelector;
    private System.Windows.Forms.Button buttonRemove;
    private System.Windows.Forms.Button buttonParameterSelector;
    private System.Windows.Forms.DateTimePicker dateTimePicker;
  }
}
