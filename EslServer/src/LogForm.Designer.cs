namespace EslServer
{
  partial class LogForm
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogForm));
      this.groupBoxLogViewer = new System.Windows.Forms.GroupBox();
      this.labelRowCount = new System.Windows.Forms.Label();
      this.comboBoxLogTables = new System.Windows.Forms.ComboBox();
      this.buttonProductFind = new System.Windows.Forms.Button();
      this.buttonReloadData = new System.Windows.Forms.Button();
      this.dataGridViewLogData = new System.Windows.Forms.DataGridView();
      this.groupBoxLogViewer.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dataGridViewLogData)).BeginInit();
      this.SuspendLayout();
      // 
      // groupBoxLogViewer
      // 
      this.groupBoxLogViewer.Controls.Add(this.labelRowCount);
      this.groupBoxLogViewer.Controls.Add(this.comboBoxLogTables);
      this.groupBoxLogViewer.Controls.Add(this.buttonProductFind);
      this.groupBoxLogViewer.Controls.Add(this.buttonReloadData);
      this.groupBoxLogViewer.Controls.Add(this.dataGridViewLogData);
      this.groupBoxLogViewer.Dock = System.Windows.Forms.DockStyle.Fill;
      this.groupBoxLogViewer.Location = new System.Drawing.Point(0, 0);
      this.groupBoxLogViewer.Name = "groupBoxLogViewer";
      this.groupBoxLogViewer.Size = new System.Drawing.Size(982, 642);
      this.groupBoxLogViewer.TabIndex = 2;
      this.groupBoxLogViewer.TabStop = false;
      this.groupBoxLogViewer.Text = "Log";
      // 
      // labelRowCount
      // 
      this.labelRowCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.labelRowCount.Location = new System.Drawing.Point(889, 616);
      this.labelRowCount.Name = "labelRowCount";
      this.labelRowCount.Size = new System.Drawing.Size(87, 17);
      this.labelRowCount.TabIndex = 7;
      this.labelRowCount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // comboBoxLogTables
      // 
      this.comboBoxLogTables.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.comboBoxLogTables.FormattingEnabled = true;
      this.comboBoxLogTables.Location = new System.Drawing.Point(3, 615);
      this.comboBoxLogTables.Name = "comboBoxLogTables";
      this.comboBoxLogTables.Size = new System.Drawing.Size(121, 21);
      this.comboBoxLogTables.TabIndex = 6;
      this.comboBoxLogTables.SelectedIndexChanged += new System.EventHandler(this.comboBoxLogTables_SelectedIndexChanged);
      // 
      // buttonProductFind
      // 
      this.buttonProductFind.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.buttonProductFind.Enabled = false;
      this.buttonProductFind.Image = ((System.Drawing.Image)(resources.GetObject("buttonProductFind.Image")));
      this.buttonProductFind.Location = new System.Drawing.Point(236, 615);
      this.buttonProductFind.Name = "buttonProductFind";
      this.buttonProductFind.Size = new System.Drawing.Size(43, 23);
      this.buttonProductFind.TabIndex = 5;
      this.buttonProductFind.UseVisualStyleBackColor = true;
      this.buttonProductFind.Click += new System.EventHandler(this.buttonProductFind_Click);
      // 
      // buttonReloadData
      // 
      this.buttonReloadData.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.buttonReloadData.Location = new System.Drawing.Point(130, 615);
      this.buttonReloadData.Name = "buttonReloadData";
      this.buttonReloadData.Size = new System.Drawing.Size(100, 23);
      this.buttonReloadData.TabIndex = 2;
      this.buttonReloadData.Text = "Reload";
      this.buttonReloadData.UseVisualStyleBackColor = true;
      this.buttonReloadData.Click += new System.EventHandler(this.buttonReloadData_Click);
      // 
      // dataGridViewLogData
      // 
      this.dataGridViewLogData.AllowUserToAddRows = false;
      this.dataGridViewLogData.AllowUserToDeleteRows = false;
      this.dataGridViewLogData.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.dataGridViewLogData.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
      this.dataGridViewLogData.Location = new System.Drawing.Point(3, 16);
      this.dataGridViewLogData.Name = "dataGridViewLogData";
      this.dataGridViewLogData.Size = new System.Drawing.Size(976, 593);
      this.dataGridViewLogData.TabIndex = 0;
      // 
      // LogForm
      // 
      this.Controls.Add(this.groupBoxLogViewer);
      this.Name = "LogForm";
      this.Size = new System.Drawing.Size(982, 642);
      this.groupBoxLogViewer.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.dataGridViewLogData)).EndInit();
      this.ResumeLayout(false);
    }

    #endregion

    private System.Windows.Forms.GroupBox groupBoxLogViewer;
    private System.Windows.Forms.Label labelRowCount;
    private System.Windows.Forms.ComboBox comboBoxLogTables;
    private System.Windows.Forms.Button buttonProductFind;
    private System.Windows.Forms.Button buttonReloadData;
    private System.Windows.Forms.DataGridView dataGridViewLogData;
  }
}
