namespace EslServer
{
	partial class FindBox
	{
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		/// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Vom Windows Form-Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FindBox));
            this.labelFind = new System.Windows.Forms.Label();
            this.textBoxFindString = new System.Windows.Forms.TextBox();
            this.groupBoxProductData = new System.Windows.Forms.GroupBox();
            this.dataGridViewCurrent = new System.Windows.Forms.DataGridView();
            this.buttonFind = new System.Windows.Forms.Button();
            this.checkBoxCaseSensitive = new System.Windows.Forms.CheckBox();
            this.checkBoxExact = new System.Windows.Forms.CheckBox();
            this.labelResultCount = new System.Windows.Forms.Label();
            this.dataGridViewOriginal = new System.Windows.Forms.DataGridView();
            this.groupBoxProductData.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCurrent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewOriginal)).BeginInit();
            this.SuspendLayout();
            // 
            // labelFind
            // 
            this.labelFind.AutoSize = true;
            this.labelFind.Location = new System.Drawing.Point(18, 18);
            this.labelFind.Name = "labelFind";
            this.labelFind.Size = new System.Drawing.Size(30, 13);
            this.labelFind.TabIndex = 1;
            this.labelFind.Text = "Find:";
            // 
            // textBoxFindString
            // 
            this.textBoxFindString.Location = new System.Drawing.Point(48, 15);
            this.textBoxFindString.MaxLength = 16;
            this.textBoxFindString.Name = "textBoxFindString";
            this.textBoxFindString.Size = new System.Drawing.Size(139, 20);
            this.textBoxFindString.TabIndex = 4;
            this.textBoxFindString.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxFindString_KeyDown);
            // 
            // groupBoxProductData
            // 
            this.groupBoxProductData.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBoxProductData.Controls.Add(this.dataGridViewOriginal);
            this.groupBoxProductData.Controls.Add(this.dataGridViewCurrent);
            this.groupBoxProductData.Location = new System.Drawing.Point(9, 49);
            this.groupBoxProductData.Name = "groupBoxProductData";
            this.groupBoxProductData.Size = new System.Drawing.Size(772, 368);
            this.groupBoxProductData.TabIndex = 5;
            this.groupBoxProductData.TabStop = false;
            this.groupBoxProductData.Text = "Results";
            // 
            // dataGridViewCurrent
            // 
            this.dataGridViewCurrent.AllowUserToAddRows = false;
            this.dataGridViewCurrent.AllowUserToDeleteRows = false;
            this.dataGridViewCurrent.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewCurrent.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridViewCurrent.Location = new System.Drawing.Point(3, 16);
            this.dataGridViewCurrent.Name = "dataGridViewCurrent";
            this.dataGridViewCurrent.Size = new System.Drawing.Size(766, 346);
            this.dataGridViewCurrent.TabIndex = 0;
            this.dataGridViewCurrent.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridViewCurrent_CellMouseDoubleClick);
            // 
            // buttonFind
            // 
            this.buttonFind.Location = new System.Drawing.Point(193, 12);
            this.buttonFind.Name = "buttonFind";
            this.buttonFind.Size = new System.Drawing.Size(75, 23);
            this.buttonFind.TabIndex = 5;
            this.buttonFind.Text = "Find";
            this.buttonFind.UseVisualStyleBackColor = true;
            this.buttonFind.Click += new System.EventHandler(this.buttonFind_Click);
            // 
            // checkBoxCaseSensitive
            // 
            this.checkBoxCaseSensitive.AutoSize = true;
            this.checkBoxCaseSensitive.Location = new System.Drawing.Point(295, 16);
            this.checkBoxCaseSensitive.Name = "checkBoxCaseSensitive";
            this.checkBoxCaseSensitive.Size = new System.Drawing.Size(82, 17);
            this.checkBoxCaseSensitive.TabIndex = 6;
            this.checkBoxCaseSensitive.Text = "Match case";
            this.checkBoxCaseSensitive.UseVisualStyleBackColor = true;
            // 
            // checkBoxExact
            // 
            this.checkBoxExact.AutoSize = true;
            this.checkBoxExact.Location = new System.Drawing.Point(394, 16);
            this.checkBoxExact.Name = "checkBoxExact";
            this.checkBoxExact.Size = new System.Drawing.Size(85, 17);
            this.checkBoxExact.TabIndex = 7;
            this.checkBoxExact.Text = "Exact match";
            this.checkBoxExact.UseVisualStyleBackColor = true;
            // 
            // labelResultCount
            // 
            this.labelResultCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.labelResultCount.Location = new System.Drawing.Point(668, 419);
            this.labelResultCount.Name = "labelResultCount";
            this.labelResultCount.Size = new System.Drawing.Size(113, 23);
            this.labelResultCount.TabIndex = 8;
            this.labelResultCount.Text = "0";
            this.labelResultCount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // dataGridViewOriginal
            // 
            this.dataGridViewOriginal.AllowUserToAddRows = false;
            this.dataGridViewOriginal.AllowUserToDeleteRows = false;
            this.dataGridViewOriginal.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewOriginal.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridViewOriginal.Location = new System.Drawing.Point(3, 16);
            this.dataGridViewOriginal.Name = "dataGridViewOriginal";
            this.dataGridViewOriginal.Size = new System.Drawing.Size(766, 346);
            this.dataGridViewOriginal.TabIndex = 1;
            this.dataGridViewOriginal.Visible = false;
            this.dataGridViewOriginal.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridViewOriginal_CellMouseDoubleClick);
            // 
            // FindBox
            // 
            this.ClientSize = new System.Drawing.Size(790, 446);
            this.Controls.Add(this.labelResultCount);
            this.Controls.Add(this.checkBoxExact);
            this.Controls.Add(this.checkBoxCaseSensitive);
            this.Controls.Add(this.buttonFind);
            this.Controls.Add(this.groupBoxProductData);
            this.Controls.Add(this.textBoxFindString);
            this.Controls.Add(this.labelFind);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FindBox";
            this.Padding = new System.Windows.Forms.Padding(9);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "FindBox";
            this.groupBoxProductData.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewCurrent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewOriginal)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label labelFind;
		private System.Windows.Forms.TextBox textBoxFindString;
		private System.Windows.Forms.GroupBox groupBoxProductData;
		private System.Windows.Forms.Button buttonFind;
		private System.Windows.Forms.DataGridView dataGridViewCurrent;
		private System.Windows.Forms.CheckBox checkBoxCaseSensitive;
		private System.Windows.Forms.CheckBox checkBoxExact;
		private System.Windows.Forms.Label labelResultCount;
		private System.Windows.Forms.DataGridView dataGridViewOriginal;
	}
}
