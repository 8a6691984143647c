namespace EslServer
{
    partial class LinkBox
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LinkBox));
            this.labelEnterEsl = new System.Windows.Forms.Label();
            this.textBoxEnterEsl = new System.Windows.Forms.TextBox();
            this.buttonFindEsl = new System.Windows.Forms.Button();
            this.textBoxProductId = new System.Windows.Forms.TextBox();
            this.labelEnterProduct = new System.Windows.Forms.Label();
            this.buttonFindProduct = new System.Windows.Forms.Button();
            this.buttonApply = new System.Windows.Forms.Button();
            this.labelVariant = new System.Windows.Forms.Label();
            this.comboBoxVariant = new System.Windows.Forms.ComboBox();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.buttonUnlink = new System.Windows.Forms.Button();
            this.labelEnterLayer = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.textBoxLayer = new System.Windows.Forms.TextBox();
            this.checkBoxLayer = new System.Windows.Forms.CheckBox();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelEnterEsl
            // 
            this.labelEnterEsl.AutoSize = true;
            this.labelEnterEsl.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelEnterEsl.Location = new System.Drawing.Point(22, 18);
            this.labelEnterEsl.Name = "labelEnterEsl";
            this.labelEnterEsl.Size = new System.Drawing.Size(118, 19);
            this.labelEnterEsl.TabIndex = 0;
            this.labelEnterEsl.Text = "MAC Address:";
            // 
            // textBoxEnterEsl
            // 
            this.textBoxEnterEsl.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.textBoxEnterEsl.Location = new System.Drawing.Point(26, 40);
            this.textBoxEnterEsl.Name = "textBoxEnterEsl";
            this.textBoxEnterEsl.Size = new System.Drawing.Size(153, 20);
            this.textBoxEnterEsl.TabIndex = 1;
            this.textBoxEnterEsl.Validating += new System.ComponentModel.CancelEventHandler(this.textBoxEnterEsl_Validating);
            this.textBoxEnterEsl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxEnterEsl_KeyDown);
            // 
            // buttonFindEsl
            // 
            this.buttonFindEsl.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonFindEsl.Image = ((System.Drawing.Image)(resources.GetObject("buttonFindEsl.Image")));
            this.buttonFindEsl.Location = new System.Drawing.Point(191, 39);
            this.buttonFindEsl.Name = "buttonFindEsl";
            this.buttonFindEsl.Size = new System.Drawing.Size(41, 23);
            this.buttonFindEsl.TabIndex = 2;
            this.buttonFindEsl.TabStop = false;
            this.buttonFindEsl.UseVisualStyleBackColor = true;
            this.buttonFindEsl.Click += new System.EventHandler(this.buttonFindEsl_Click);
            // 
            // textBoxProductId
            // 
            this.textBoxProductId.Location = new System.Drawing.Point(26, 165);
            this.textBoxProductId.Name = "textBoxProductId";
            this.textBoxProductId.Size = new System.Drawing.Size(153, 20);
            this.textBoxProductId.TabIndex = 2;
            this.textBoxProductId.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxProductId_KeyDown);
            // 
            // labelEnterProduct
            // 
            this.labelEnterProduct.AutoSize = true;
            this.labelEnterProduct.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelEnterProduct.Location = new System.Drawing.Point(22, 143);
            this.labelEnterProduct.Name = "labelEnterProduct";
            this.labelEnterProduct.Size = new System.Drawing.Size(90, 19);
            this.labelEnterProduct.TabIndex = 5;
            this.labelEnterProduct.Text = "Unique ID:";
            // 
            // buttonFindProduct
            // 
            this.buttonFindProduct.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonFindProduct.Image = ((System.Drawing.Image)(resources.GetObject("buttonFindProduct.Image")));
            this.buttonFindProduct.Location = new System.Drawing.Point(191, 164);
            this.buttonFindProduct.Name = "buttonFindProduct";
            this.buttonFindProduct.Size = new System.Drawing.Size(41, 23);
            this.buttonFindProduct.TabIndex = 6;
            this.buttonFindProduct.TabStop = false;
            this.buttonFindProduct.UseVisualStyleBackColor = true;
            this.buttonFindProduct.Click += new System.EventHandler(this.buttonFindProduct_Click);
            // 
            // buttonApply
            // 
            this.buttonApply.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonApply.Location = new System.Drawing.Point(26, 255);
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.Size = new System.Drawing.Size(89, 24);
            this.buttonApply.TabIndex = 7;
            this.buttonApply.TabStop = false;
            this.buttonApply.Text = "Apply";
            this.buttonApply.UseVisualStyleBackColor = true;
            this.buttonApply.Click += new System.EventHandler(this.buttonSubmit_Click);
            // 
            // labelVariant
            // 
            this.labelVariant.AutoSize = true;
            this.labelVariant.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelVariant.Location = new System.Drawing.Point(24, 80);
            this.labelVariant.Name = "labelVariant";
            this.labelVariant.Size = new System.Drawing.Size(68, 19);
            this.labelVariant.TabIndex = 8;
            this.labelVariant.Text = "Variant:";
            // 
            // comboBoxVariant
            // 
            this.comboBoxVariant.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxVariant.FormattingEnabled = true;
            this.comboBoxVariant.Location = new System.Drawing.Point(26, 101);
            this.comboBoxVariant.Name = "comboBoxVariant";
            this.comboBoxVariant.Size = new System.Drawing.Size(153, 21);
            this.comboBoxVariant.TabIndex = 9;
            this.comboBoxVariant.TabStop = false;
            // 
            // statusStrip1
            // 
            this.statusStrip1.AutoSize = false;
            this.statusStrip1.Dock = System.Windows.Forms.DockStyle.None;
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
            this.statusStrip1.Location = new System.Drawing.Point(-2, 292);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(253, 22);
            this.statusStrip1.Stretch = false;
            this.statusStrip1.TabIndex = 10;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(0, 17);
            // 
            // buttonUnlink
            // 
            this.buttonUnlink.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonUnlink.Image = global::EslServer.Properties.Resources.remove_16X16;
            this.buttonUnlink.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonUnlink.Location = new System.Drawing.Point(121, 255);
            this.buttonUnlink.Name = "buttonUnlink";
            this.buttonUnlink.Size = new System.Drawing.Size(72, 24);
            this.buttonUnlink.TabIndex = 12;
            this.buttonUnlink.TabStop = false;
            this.buttonUnlink.Text = "Unlink";
            this.buttonUnlink.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolTip1.SetToolTip(this.buttonUnlink, "Unlink");
            this.buttonUnlink.UseVisualStyleBackColor = true;
            this.buttonUnlink.Visible = false;
            this.buttonUnlink.Click += new System.EventHandler(this.buttonUnlink_Click);
            // 
            // labelEnterLayer
            // 
            this.labelEnterLayer.AutoSize = true;
            this.labelEnterLayer.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelEnterLayer.Location = new System.Drawing.Point(20, 201);
            this.labelEnterLayer.Name = "labelEnterLayer";
            this.labelEnterLayer.Size = new System.Drawing.Size(58, 19);
            this.labelEnterLayer.TabIndex = 12;
            this.labelEnterLayer.Text = "Layer:";
            // 
            // textBoxLayer
            // 
            this.textBoxLayer.Enabled = false;
            this.textBoxLayer.Location = new System.Drawing.Point(26, 223);
            this.textBoxLayer.Name = "textBoxLayer";
            this.textBoxLayer.Size = new System.Drawing.Size(151, 20);
            this.textBoxLayer.TabIndex = 13;
            this.textBoxLayer.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxLayer_KeyDown);
            // 
            // checkBoxLayer
            // 
            this.checkBoxLayer.AutoSize = true;
            this.checkBoxLayer.Enabled = false;
            this.checkBoxLayer.Location = new System.Drawing.Point(5, 226);
            this.checkBoxLayer.Name = "checkBoxLayer";
            this.checkBoxLayer.Size = new System.Drawing.Size(15, 14);
            this.checkBoxLayer.TabIndex = 14;
            this.checkBoxLayer.UseVisualStyleBackColor = true;
            this.checkBoxLayer.CheckedChanged += new System.EventHandler(this.checkBoxLayer_CheckedChanged);
            // 
            // LinkBox
            // 
            this.ClientSize = new System.Drawing.Size(253, 315);
            this.Controls.Add(this.checkBoxLayer);
            this.Controls.Add(this.textBoxLayer);
            this.Controls.Add(this.labelEnterLayer);
            this.Controls.Add(this.buttonUnlink);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.comboBoxVariant);
            this.Controls.Add(this.labelVariant);
            this.Controls.Add(this.buttonApply);
            this.Controls.Add(this.buttonFindProduct);
            this.Controls.Add(this.labelEnterProduct);
            this.Controls.Add(this.textBoxProductId);
            this.Controls.Add(this.buttonFindEsl);
            this.Controls.Add(this.textBoxEnterEsl);
            this.Controls.Add(this.labelEnterEsl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "LinkBox";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Link ESL";
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelEnterEsl;
        private System.Windows.Forms.TextBox textBoxEnterEsl;
        private System.Windows.Forms.Button buttonFindEsl;
        private System.Windows.Forms.TextBox textBoxProductId;
        private System.Windows.Forms.Label labelEnterProduct;
        private System.Windows.Forms.Button buttonFindProduct;
        private System.Windows.Forms.Button buttonApply;
        private System.Windows.Forms.Label labelVariant;
        private System.Windows.Forms.ComboBox comboBoxVariant;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.Button buttonUnlink;
        private System.Windows.Forms.Label labelEnterLayer;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.TextBox textBoxLayer;
        private System.Windows.Forms.CheckBox checkBoxLayer;
    }
}
