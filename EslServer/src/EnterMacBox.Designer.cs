namespace EslServer
{
	partial class EnterMacBox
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnterMacBox));
            this.labelEnterMac = new System.Windows.Forms.Label();
            this.buttonOk = new System.Windows.Forms.Button();
            this.textBoxMacAddress = new System.Windows.Forms.TextBox();
            this.labelTemplateVariant = new System.Windows.Forms.Label();
            this.comboBoxVariant = new System.Windows.Forms.ComboBox();
            this.labelDash = new System.Windows.Forms.Label();
            this.textBoxRangeEndAddress = new System.Windows.Forms.TextBox();
            this.textBoxRangeStartAddress = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelEnterMac
            // 
            this.labelEnterMac.AutoSize = true;
            this.labelEnterMac.Location = new System.Drawing.Point(20, 90);
            this.labelEnterMac.Name = "labelEnterMac";
            this.labelEnterMac.Size = new System.Drawing.Size(133, 13);
            this.labelEnterMac.TabIndex = 0;
            this.labelEnterMac.Text = "Enter 8-digit MAC-Address:";
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(168, 104);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 2;
            this.buttonOk.Text = "&OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // textBoxMacAddress
            // 
            this.textBoxMacAddress.Location = new System.Drawing.Point(23, 106);
            this.textBoxMacAddress.MaxLength = 11;
            this.textBoxMacAddress.Name = "textBoxMacAddress";
            this.textBoxMacAddress.Size = new System.Drawing.Size(139, 20);
            this.textBoxMacAddress.TabIndex = 1;
            this.textBoxMacAddress.Text = "";
            this.textBoxMacAddress.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxMacAddress_KeyDown);
            // 
            // labelTemplateVariant
            // 
            this.labelTemplateVariant.AutoSize = true;
            this.labelTemplateVariant.Location = new System.Drawing.Point(21, 14);
            this.labelTemplateVariant.Name = "labelTemplateVariant";
            this.labelTemplateVariant.Size = new System.Drawing.Size(43, 13);
            this.labelTemplateVariant.TabIndex = 86;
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
            this.comboBoxVariant.TabIndex = 85;
            this.comboBoxVariant.SelectedIndexChanged += new System.EventHandler(this.comboBoxVariant_SelectedIndexChanged);
            // 
            // labelDash
            // 
            this.labelDash.AutoSize = true;
            this.labelDash.Location = new System.Drawing.Point(121, 58);
            this.labelDash.Name = "labelDash";
            this.labelDash.Size = new System.Drawing.Size(10, 13);
            this.labelDash.TabIndex = 89;
            this.labelDash.Text = "-";
            // 
            // textBoxRangeEndAddress
            // 
            this.textBoxRangeEndAddress.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.textBoxRangeEndAddress.Location = new System.Drawing.Point(134, 55);
            this.textBoxRangeEndAddress.Name = "textBoxRangeEndAddress";
            this.textBoxRangeEndAddress.ReadOnly = true;
            this.textBoxRangeEndAddress.Size = new System.Drawing.Size(93, 20);
            this.textBoxRangeEndAddress.TabIndex = 88;
            // 
            // textBoxRangeStartAddress
            // 
            this.textBoxRangeStartAddress.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.textBoxRangeStartAddress.Location = new System.Drawing.Point(24, 55);
            this.textBoxRangeStartAddress.Name = "textBoxRangeStartAddress";
            this.textBoxRangeStartAddress.ReadOnly = true;
            this.textBoxRangeStartAddress.Size = new System.Drawing.Size(93, 20);
            this.textBoxRangeStartAddress.TabIndex = 87;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(21, 39);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(78, 13);
            this.label1.TabIndex = 90;
            this.label1.Text = "Address range:";
            // 
            // EnterMacBox
            // 
            this.ClientSize = new System.Drawing.Size(255, 152);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.labelDash);
            this.Controls.Add(this.textBoxRangeEndAddress);
            this.Controls.Add(this.textBoxRangeStartAddress);
            this.Controls.Add(this.labelTemplateVariant);
            this.Controls.Add(this.comboBoxVariant);
            this.Controls.Add(this.textBoxMacAddress);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.labelEnterMac);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EnterMacBox";
            this.Padding = new System.Windows.Forms.Padding(9);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "EnterMacBox";
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label labelEnterMac;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.TextBox textBoxMacAddress;
		private System.Windows.Forms.Label labelTemplateVariant;
		private System.Windows.Forms.ComboBox comboBoxVariant;
		private System.Windows.Forms.Label labelDash;
		private System.Windows.Forms.TextBox textBoxRangeEndAddress;
		private System.Windows.Forms.TextBox textBoxRangeStartAddress;
		private System.Windows.Forms.Label label1;
	}
}
