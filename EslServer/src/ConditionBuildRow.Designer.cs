namespace EslServer
{
    partial class ConditionBuildRow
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
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConditionBuildRow));
            this.comboBoxMatch = new System.Windows.Forms.ComboBox();
            this.buttonRemove = new System.Windows.Forms.Button();
            this.comboBoxField2 = new Mivanix.EslControl.ComboBoxEx();
            this.comboBoxField = new Mivanix.EslControl.ComboBoxEx();
            this.SuspendLayout();
            // 
            // comboBoxMatch
            // 
            this.comboBoxMatch.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMatch.FormattingEnabled = true;
            this.comboBoxMatch.Items.AddRange(new object[] {
            "Not Empty",
            "Empty",
            "Equals",
            "Contains",
            "Starts With",
            "Less than",
            "Greater than",
            "Less or equal",
            "Greater or equal"});
            this.comboBoxMatch.Location = new System.Drawing.Point(189, 3);
            this.comboBoxMatch.Name = "comboBoxMatch";
            this.comboBoxMatch.Size = new System.Drawing.Size(102, 21);
            this.comboBoxMatch.TabIndex = 36;
            this.comboBoxMatch.SelectedIndexChanged += new System.EventHandler(this.comboBoxMatch_SelectedIndexChanged);
            // 
            // buttonRemove
            // 
            this.buttonRemove.Image = ((System.Drawing.Image)(resources.GetObject("buttonRemove.Image")));
            this.buttonRemove.Location = new System.Drawing.Point(487, 3);
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.Size = new System.Drawing.Size(23, 23);
            this.buttonRemove.TabIndex = 40;
            this.buttonRemove.UseVisualStyleBackColor = true;
            this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
            // 
            // comboBoxField2
            // 
            this.comboBoxField2.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboBoxField2.FormattingEnabled = true;
            this.comboBoxField2.Location = new System.Drawing.Point(298, 3);
            this.comboBoxField2.Name = "comboBoxField2";
            this.comboBoxField2.Size = new System.Drawing.Size(180, 21);
            this.comboBoxField2.TabIndex = 41;
            this.comboBoxField2.SelectedIndexChanged += new System.EventHandler(this.comboBoxField2_SelectedIndexChanged);
            this.comboBoxField2.TextChanged += new System.EventHandler(this.comboBoxField2_TextChanged);
            // 
            // comboBoxField
            // 
            this.comboBoxField.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboBoxField.FormattingEnabled = true;
            this.comboBoxField.Location = new System.Drawing.Point(4, 3);
            this.comboBoxField.Name = "comboBoxField";
            this.comboBoxField.Size = new System.Drawing.Size(180, 21);
            this.comboBoxField.TabIndex = 35;
            this.comboBoxField.SelectedIndexChanged += new System.EventHandler(this.comboBoxField_SelectedIndexChanged);
            this.comboBoxField.TextChanged += new System.EventHandler(this.comboBoxField_TextChanged);
            // 
            // ConditionBuildRow
            // 
            this.Controls.Add(this.comboBoxField2);
            this.Controls.Add(this.buttonRemove);
            this.Controls.Add(this.comboBoxMatch);
            this.Controls.Add(this.comboBoxField);
            this.Name = "ConditionBuildRow";
            this.Size = new System.Drawing.Size(513, 28);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ComboBox comboBoxMatch;
        private Mivanix.EslControl.ComboBoxEx comboBoxField;
        private System.Windows.Forms.Button buttonRemove;
        private Mivanix.EslControl.ComboBoxEx comboBoxField2;
    }
}
