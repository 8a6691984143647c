/*
 * Lays out the setup tabs, link grid and product grid.
 */
namespace EslServer
{
    public partial class DBForm : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Layout stays suspended while child controls are added, then resumes.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DBForm));
            this.groupBoxProductData = new System.Windows.Forms.GroupBox();
            this.buttonProductFind = new System.Windows.Forms.Button();
            this.labelProductCount = new System.Windows.Forms.Label();
            this.buttonReloadData = new System.Windows.Forms.Button();
            this.buttonSaveData = new System.Windows.Forms.Button();
            this.dataGridViewProductData = new System.Windows.Forms.DataGridView();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.groupBoxConfig = new System.Windows.Forms.GroupBox();
            this.buttonEdit = new System.Windows.Forms.Button();
            this.labelFormat = new System.Windows.Forms.Label();
            this.comboBoxDbFormat = new System.Windows.Forms.ComboBox();
            this.buttonReset = new System.Windows.Forms.Button();
            this.UnlinkActionCheckBox = new System.Windows.Forms.CheckBox();
            this.buttonApplySettings = new System.Windows.Forms.Button();
            this.tabControlCsv = new System.Windows.Forms.TabControl();
            this.tabPageCsvFolders = new System.Windows.Forms.TabPage();
            this.panelCSVFolders = new System.Windows.Forms.Panel();
            this.labelDataInput = new System.Windows.Forms.Label();
            this.textBoxDataInput = new System.Windows.Forms.TextBox();
            this.buttonDataInput = new System.Windows.Forms.Button();
            this.textBoxDataOutput = new System.Windows.Forms.TextBox();
            this.labelDataOutput = new System.Windows.Forms.Label();
            this.buttonDataOutput = new System.Windows.Forms.Button();
            this.buttonCsvParser = new System.Windows.Forms.Button();
            this.textBoxCsvParser = new System.Windows.Forms.TextBox();
            this.CsvParserLabel = new System.Windows.Forms.Label();
            this.tabPageFieldsCsv = new System.Windows.Forms.TabPage();
            this.panelCsvFields = new System.Windows.Forms.Panel();
            this.IdFieldLabel = new System.Windows.Forms.Label();
            this.numericUpDownDescrField = new System.Windows.Forms.NumericUpDown();
            this.DescriptionLabel = new System.Windows.Forms.Label();
            this.numericUpDownFromPrice = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownIdField = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownSellPrice = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownBarcodeField = new System.Windows.Forms.NumericUpDown();
            this.labelDiscountField = new System.Windows.Forms.Label();
            this.GroupLabel = new System.Windows.Forms.Label();
            this.FromPriceLabel = new System.Windows.Forms.Label();
            this.BarcodeFieldLabel = new System.Windows.Forms.Label();
            this.SellPriceLabel = new System.Windows.Forms.Label();
            this.numericUpDownGroupField = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownDiscountField = new System.Windows.Forms.NumericUpDown();
            this.tabPageSettingsCsv = new System.Windows.Forms.TabPage();
            this.panelSettingsCSV = new System.Windows.Forms.Panel();
            this.textBoxCsvExtensions = new System.Windows.Forms.TextBox();
            this.labelCsvExtensions = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.comboBoxCurrency = new System.Windows.Forms.ComboBox();
            this.comboBoxLeadingZero = new System.Windows.Forms.ComboBox();
            this.comboBoxFieldSeparator = new System.Windows.Forms.ComboBox();
            this.comboBoxDecimalSymbol = new System.Windows.Forms.ComboBox();
            this.FieldSeparatorLabel = new System.Windows.Forms.Label();
            this.LeadingZeroLabel = new System.Windows.Forms.Label();
            this.DecimalSymbolLabel = new System.Windows.Forms.Label();
            this.labelCurrency = new System.Windows.Forms.Label();
            this.tabControlSql = new System.Windows.Forms.TabControl();
            this.tabPageSqlConnection = new System.Windows.Forms.TabPage();
            this.panelConnection = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxServerAddress = new System.Windows.Forms.TextBox();
            this.comboBoxBandwidth = new System.Windows.Forms.ComboBox();
            this.labelUserId = new System.Windows.Forms.Label();
            this.labelSqlServer = new System.Windows.Forms.Label();
            this.labelPassword = new System.Windows.Forms.Label();
            this.labelDatabase = new System.Windows.Forms.Label();
            this.textBoxDatabase = new System.Windows.Forms.TextBox();
            this.textBoxUserId = new System.Windows.Forms.TextBox();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.buttonTestConnect = new System.Windows.Forms.Button();
            this.tabPageSqlTables = new System.Windows.Forms.TabPage();
            this.panelTables = new System.Windows.Forms.Panel();
            this.checkBoxImageInDb = new System.Windows.Forms.CheckBox();
            this.labelImageTable = new System.Windows.Forms.Label();
            this.comboBoxImageTable = new System.Windows.Forms.ComboBox();
            this.labelSqlActionResultsTable = new System.Windows.Forms.Label();
            this.comboBoxActionResultsTable = new System.Windows.Forms.ComboBox();
            this.labelSqlActionPendingTable = new System.Windows.Forms.Label();
            this.comboBoxActionPendingTable = new System.Windows.Forms.ComboBox();
            this.labelSqlActionStagingTable = new System.Windows.Forms.Label();
            this.comboBoxActionStagingTable = new System.Windows.Forms.ComboBox();
            this.labelChangeLog = new System.Windows.Forms.Label();
            this.comboBoxChangeLog = new System.Windows.Forms.ComboBox();
            this.labelSqlUserTable = new System.Windows.Forms.Label();
            this.comboBoxUserTable = new System.Windows.Forms.ComboBox();
            this.labelLogMessageTable = new System.Windows.Forms.Label();
            this.comboBoxLogMessageTable = new System.Windows.Forms.ComboBox();
            this.labelStagingTableLinks = new System.Windows.Forms.Label();
            this.labelStagingTableProduct = new System.Windows.Forms.Label();
            this.labelBaseStationTable = new System.Windows.Forms.Label();
            this.comboBoxBaseStationTable = new System.Windows.Forms.ComboBox();
            this.comboBoxProductStagingTable = new System.Windows.Forms.ComboBox();
            this.comboBoxLinkStagingTable = new System.Windows.Forms.ComboBox();
            this.labelStatusTable = new System.Windows.Forms.Label();
            this.comboBoxEslStatusTable = new System.Windows.Forms.ComboBox();
            this.labelTabel = new System.Windows.Forms.Label();
            this.comboBoxProductTable = new System.Windows.Forms.ComboBox();
            this.comboBoxLinkTable = new System.Windows.Forms.ComboBox();
            this.labelTableLinks = new System.Windows.Forms.Label();
            this.tabPageSqlFields = new System.Windows.Forms.TabPage();
            this.panelFields = new System.Windows.Forms.Panel();
            this.comboBoxSellPrice = new System.Windows.Forms.ComboBox();
            this.labelSqlSellPrice = new System.Windows.Forms.Label();
            this.comboBoxFromPrice = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.labelBarcodeField = new System.Windows.Forms.Label();
            this.comboBoxBarcode = new System.Windows.Forms.ComboBox();
            this.comboBoxGroup = new System.Windows.Forms.ComboBox();
            this.comboBoxDescription = new System.Windows.Forms.ComboBox();
            this.comboBoxUID = new System.Windows.Forms.ComboBox();
            this.labelGroupField = new System.Windows.Forms.Label();
            this.labelUid = new System.Windows.Forms.Label();
            this.labelDescriptionField = new System.Windows.Forms.Label();
            this.tabPageWebApp = new System.Windows.Forms.TabPage();
            this.checkBoxUseODBC = new System.Windows.Forms.CheckBox();
            this.labelWebAppDSN = new System.Windows.Forms.Label();
            this.textBoxWebAppDSN = new System.Windows.Forms.TextBox();
            this.labelUrl = new System.Windows.Forms.Label();
            this.textBoxURL = new System.Windows.Forms.TextBox();
            this.textBoxWebAppFolder = new System.Windows.Forms.TextBox();
            this.labelWebAppFolder = new System.Windows.Forms.Label();
            this.buttonWebAppTest = new System.Windows.Forms.Button();
            this.buttonWebAppFolder = new System.Windows.Forms.Button();
            this.tabPageNFC = new System.Windows.Forms.TabPage();
            this.checkBoxNFC = new System.Windows.Forms.CheckBox();
            this.panelNFC = new System.Windows.Forms.Panel();
            this.NfcProgressBar = new System.Windows.Forms.ProgressBar();
            this.buttonNfcUpload = new System.Windows.Forms.Button();
            this.textBoxNfcRedirect = new System.Windows.Forms.TextBox();
            this.labelNfcRedirect = new System.Windows.Forms.Label();
            this.labelNfcServerAddress = new System.Windows.Forms.Label();
            this.textBoxNfcPassword = new System.Windows.Forms.TextBox();
            this.textBoxNfcUser = new System.Windows.Forms.TextBox();
            this.textBoxNfcServer = new System.Windows.Forms.TextBox();
            this.buttonNfcTest = new System.Windows.Forms.Button();
            this.labelNfcPassWord = new System.Windows.Forms.Label();
            this.labelNfcUserId = new System.Windows.Forms.Label();
            this.tabPageSqlSettings = new System.Windows.Forms.TabPage();
            this.panelAdvanced = new System.Windows.Forms.Panel();
            this.radioButtonPublicProductTable = new System.Windows.Forms.RadioButton();
            this.radioButtonPrivateProductTable = new System.Windows.Forms.RadioButton();
            this.comboBoxFieldSeparator2 = new System.Windows.Forms.ComboBox();
            this.labelFieldSeparatorSql = new System.Windows.Forms.Label();
            this.comboBoxLinkedProductsTable = new System.Windows.Forms.ComboBox();
            this.checkBoxReadOnlyLinkedProducts = new System.Windows.Forms.CheckBox();
            this.buttonLayeringSupport = new System.Windows.Forms.Button();
            this.numericUpDownSqlUpdateInterval = new System.Windows.Forms.NumericUpDown();
            this.numericUpDownSqlPollInterval = new System.Windows.Forms.NumericUpDown();
            this.labelIntervalUpdate = new System.Windows.Forms.Label();
            this.labelIntervalStaging = new System.Windows.Forms.Label();
            this.labelCultureInfo = new System.Windows.Forms.Label();
            this.comboBoxCultureInfo = new System.Windows.Forms.ComboBox();
            this.labelCurrencyField = new System.Windows.Forms.Label();
            this.comboBoxSqlCurrency = new System.Windows.Forms.ComboBox();
            this.labelLinkedProductsTable = new System.Windows.Forms.Label();
            this.groupBoxLabels = new System.Windows.Forms.GroupBox();
            this.buttonAddLink = new System.Windows.Forms.Button();
            this.buttonLinkFind = new System.Windows.Forms.Button();
            this.labelLinkCount = new System.Windows.Forms.Label();
            this.buttonReloadLinks = new System.Windows.Forms.Button();
            this.buttonSaveLinks = new System.Windows.Forms.Button();
            this.dataGridViewLabels = new System.Windows.Forms.DataGridView();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.buttonBrowseInput = new System.Windows.Forms.Button();
            this.buttonBrowseOutput = new System.Windows.Forms.Button();
            this.buttonBrowseCsvParser = new System.Windows.Forms.Button();
            this.groupBoxProductData.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewProductData)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.groupBoxConfig.SuspendLayout();
            this.tabControlCsv.SuspendLayout();
            this.tabPageCsvFolders.SuspendLayout();
            this.panelCSVFolders.SuspendLayout();
            this.tabPageFieldsCsv.SuspendLayout();
            this.panelCsvFields.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDescrField)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFromPrice)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownIdField)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSellPrice)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBarcodeField)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownGroupField)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDiscountField)).BeginInit();
            this.tabPageSettingsCsv.SuspendLayout();
            this.panelSettingsCSV.SuspendLayout();
            this.tabControlSql.SuspendLayout();
            this.tabPageSqlConnection.SuspendLayout();
            this.panelConnection.SuspendLayout();
            this.tabPageSqlTables.SuspendLayout();
            this.panelTables.SuspendLayout();
            this.tabPageSqlFields.SuspendLayout();
            this.panelFields.SuspendLayout();
            this.tabPageWebApp.SuspendLayout();
            this.tabPageNFC.SuspendLayout();
            this.panelNFC.SuspendLayout();
            this.tabPageSqlSettings.SuspendLayout();
            this.panelAdvanced.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSqlUpdateInterval)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSqlPollInterval)).BeginInit();
            this.groupBoxLabels.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewLabels)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxProductData
            // 
            this.groupBoxProductData.Controls.Add(this.buttonProductFind);
            this.groupBoxProductData.Controls.Add(this.labelProductCount);
            this.groupBoxProductData.Controls.Add(this.buttonReloadData);
            this.groupBoxProductData.Controls.Add(this.buttonSaveData);
            this.groupBoxProductData.Controls.Add(this.dataGridViewProductData);
            this.groupBoxProductData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxProductData.Location = new System.Drawing.Point(0, 0);
            this.groupBoxProductData.Name = "groupBoxProductData";
            this.groupBoxProductData.Size = new System.Drawing.Size(982, 306);
            this.groupBoxProductData.TabIndex = 0;
            this.groupBoxProductData.TabStop = false;
            this.groupBoxProductData.Text = "Product Data";
            // 
            // buttonProductFind
            // 
            this.buttonProductFind.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonProductFind.Image = ((System.Drawing.Image)(resources.GetObject("buttonProductFind.Image")));
            this.buttonProductFind.Location = new System.Drawing.Point(216, 277);
            this.buttonProductFind.Name = "buttonProductFind";
            this.buttonProductFind.Size = new System.Drawing.Size(47, 23);
            this.buttonProductFind.TabIndex = 5;
            this.buttonProductFind.UseVisualStyleBackColor = true;
            this.buttonProductFind.Click += new System.EventHandler(this.buttonFind_Click);
            // 
            // labelProductCount
            // 
            this.labelProductCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.labelProductCount.Location = new System.Drawing.Point(889, 280);
            this.labelProductCount.Name = "labelProductCount";
            this.labelProductCount.Size = new System.Drawing.Size(87, 17);
            this.labelProductCount.TabIndex = 3;
            this.labelProductCount.Text = "0/0";
            this.labelProductCount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolTip1.SetToolTip(this.labelProductCount, "Product data: (Selected / Total)");
            // 
            // buttonReloadData
            // 
            this.buttonReloadData.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonReloadData.Location = new System.Drawing.Point(110, 277);
            this.buttonReloadData.Name = "buttonReloadData";
            this.buttonReloadData.Size = new System.Drawing.Size(100, 23);
            this.buttonReloadData.TabIndex = 2;
            this.buttonReloadData.Text = "Reload";
            this.buttonReloadData.UseVisualStyleBackColor = true;
            this.buttonReloadData.Click += new System.EventHandler(this.buttonReloadData_Click);
            // 
            // buttonSaveData
            // 
            this.buttonSaveData.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonSaveData.Location = new System.Drawing.Point(3, 277);
            this.buttonSaveData.Name = "buttonSaveData";
            this.buttonSaveData.Size = new System.Drawing.Size(101, 23);
            this.buttonSaveData.TabIndex = 1;
            this.buttonSaveData.Text = "Save Changes";
            this.buttonSaveData.UseVisualStyleBackColor = true;
            this.buttonSaveData.Click += new System.EventHandler(this.buttonSaveData_Click);
            // 
            // dataGridViewProductData
            // 
            this.dataGridViewProductData.AllowUserToAddRows = false;
            this.dataGridViewProductData.AllowUserToDeleteRows = false;
            this.dataGridViewProductData.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewProductData.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridViewProductData.Location = new System.Drawing.Point(3, 16);
            this.dataGridViewProductData.Name = "dataGridViewProductData";
            this.dataGridViewProductData.Size = new System.Drawing.Size(976, 255);
            this.dataGridViewProductData.TabIndex = 0;
            this.dataGridViewProductData.SelectionChanged += new System.EventHandler(this.dataGridViews_SelectionChanged);
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.groupBoxConfig);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.groupBoxLabels);
            this.splitContainer2.Size = new System.Drawing.Size(982, 332);
            this.splitContainer2.SplitterDistance = 500;
            this.splitContainer2.TabIndex = 0;
            // 
            // groupBoxConfig
            // 
            this.groupBoxConfig.AutoSize = true;
            this.groupBoxConfig.Controls.Add(this.buttonEdit);
            this.groupBoxConfig.Controls.Add(this.labelFormat);
            this.groupBoxConfig.Controls.Add(this.comboBoxDbFormat);
            this.groupBoxConfig.Controls.Add(this.buttonReset);
            this.groupBoxConfig.Controls.Add(this.UnlinkActionCheckBox);
            this.groupBoxConfig.Controls.Add(this.buttonApplySettings);
            this.groupBoxConfig.Controls.Add(this.tabControlCsv);
            this.groupBoxConfig.Controls.Add(this.tabControlSql);
            this.groupBoxConfig.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxConfig.Location = new System.Drawing.Point(0, 0);
            this.groupBoxConfig.Margin = new System.Windows.Forms.Padding(0);
            this.groupBoxConfig.MinimumSize = new System.Drawing.Size(500, 280);
            this.groupBoxConfig.Name = "groupBoxConfig";
            this.groupBoxConfig.Size = new System.Drawing.Size(500, 332);
            this.groupBoxConfig.TabIndex = 0;
            this.groupBoxConfig.TabStop = false;
            this.groupBoxConfig.Text = "Setup";
            // 
            // buttonEdit
            // 
            this.buttonEdit.Image = ((System.Drawing.Image)(resources.GetObject("buttonEdit.Image")));
            this.buttonEdit.Location = new System.Drawing.Point(293, 20);
            this.buttonEdit.Name = "buttonEdit";
            this.buttonEdit.Size = new System.Drawing.Size(23, 23);
            this.buttonEdit.TabIndex = 124;
            this.toolTip1.SetToolTip(this.buttonEdit, "Editing is disabled in ESL Template Designer. Please use the ESL Server Applicati" +
        "on to change database settings");
            this.buttonEdit.UseVisualStyleBackColor = true;
            this.buttonEdit.Visible = false;
            this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
            // 
            // labelFormat
            // 
            this.labelFormat.Location = new System.Drawing.Point(12, 24);
            this.labelFormat.Name = "labelFormat";
            this.labelFormat.Size = new System.Drawing.Size(161, 13);
            this.labelFormat.TabIndex = 121;
            this.labelFormat.Text = "Database Format:";
            this.labelFormat.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // comboBoxDbFormat
            // 
            this.comboBoxDbFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDbFormat.FormattingEnabled = true;
            this.comboBoxDbFormat.Items.AddRange(new object[] {
            "CSV",
            "Microsoft SQL",
            "MySQL",
            "Oracle",
            "SQLite",
            "PostgreSQL",
            "ODBC",
            "FireBird"});
            this.comboBoxDbFormat.Location = new System.Drawing.Point(178, 21);
            this.comboBoxDbFormat.Name = "comboBoxDbFormat";
            this.comboBoxDbFormat.Size = new System.Drawing.Size(102, 21);
            this.comboBoxDbFormat.TabIndex = 120;
            this.comboBoxDbFormat.SelectedIndexChanged += new System.EventHandler(this.comboBoxDbFormat_SelectedIndexChanged);
            // 
            // buttonReset
            // 
            this.buttonReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonReset.Location = new System.Drawing.Point(87, 298);
            this.buttonReset.Name = "buttonReset";
            this.buttonReset.Size = new System.Drawing.Size(64, 23);
            this.buttonReset.TabIndex = 108;
            this.buttonReset.Text = "Reset";
            this.buttonReset.UseVisualStyleBackColor = true;
            this.buttonReset.Click += new System.EventHandler(this.OnSetupResetButtonPressed);
            // 
            // UnlinkActionCheckBox
            // 
            this.UnlinkActionCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.UnlinkActionCheckBox.AutoSize = true;
            this.UnlinkActionCheckBox.Location = new System.Drawing.Point(323, 302);
            this.UnlinkActionCheckBox.Name = "UnlinkActionCheckBox";
            this.UnlinkActionCheckBox.Size = new System.Drawing.Size(163, 17);
            this.UnlinkActionCheckBox.TabIndex = 87;
            this.UnlinkActionCheckBox.Text = "Default Image after Unlinking";
            this.UnlinkActionCheckBox.UseVisualStyleBackColor = true;
            this.UnlinkActionCheckBox.CheckedChanged += new System.EventHandler(this.UnlinkActionCheckBox_CheckedChanged);
            // 
            // buttonApplySettings
            // 
            this.buttonApplySettings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonApplySettings.Location = new System.Drawing.Point(15, 298);
            this.buttonApplySettings.Name = "buttonApplySettings";
            this.buttonApplySettings.Size = new System.Drawing.Size(66, 23);
            this.buttonApplySettings.TabIndex = 86;
            this.buttonApplySettings.Text = "Apply";
            this.buttonApplySettings.UseVisualStyleBackColor = true;
            this.buttonApplySettings.Click += new System.EventHandler(this.buttonApplySettings_Click);
            // 
            // tabControlCsv
            // 
            this.tabControlCsv.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControlCsv.Controls.Add(this.tabPageCsvFolders);
            this.tabControlCsv.Controls.Add(this.tabPageFieldsCsv);
            this.tabControlCsv.Controls.Add(this.tabPageSettingsCsv);
            this.tabControlCsv.Location = new System.Drawing.Point(3, 58);
            this.tabControlCsv.Margin = new System.Windows.Forms.Padding(0);
            this.tabControlCsv.Name = "tabControlCsv";
            this.tabControlCsv.SelectedIndex = 0;
            this.tabControlCsv.Size = new System.Drawing.Size(490, 225);
            this.tabControlCsv.TabIndex = 123;
            this.tabControlCsv.Tag = "";
            // 
            // tabPageCsvFolders
            // 
            this.tabPageCsvFolders.BackColor = System.Drawing.SystemColors.Control;
            this.tabPageCsvFolders.Controls.Add(this.panelCSVFolders);
            this.tabPageCsvFolders.Location = new System.Drawing.Point(4, 22);
            this.tabPageCsvFolders.Name = "tabPageCsvFolders";
            this.tabPageCsvFolders.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageCsvFolders.Size = new System.Drawing.Size(482, 199);
            this.tabPageCsvFolders.TabIndex = 0;
            this.tabPageCsvFolders.Text = "Folders";
            // 
            // panelCSVFolders
            // 
            this.panelCSVFolders.Controls.Add(this.buttonBrowseCsvParser);
            this.panelCSVFolders.Controls.Add(this.buttonBrowseOutput);
            this.panelCSVFolders.Controls.Add(this.buttonBrowseInput);
            this.panelCSVFolders.Controls.Add(this.labelDataInput);
            this.panelCSVFolders.Controls.Add(this.textBoxDataInput);
            this.panelCSVFolders.Controls.Add(this.buttonDataInput);
            this.panelCSVFolders.Controls.Add(this.textBoxDataOutput);
            this.panelCSVFolders.Controls.Add(this.labelDataOutput);
            this.panelCSVFolders.Controls.Add(this.buttonDataOutput);
            this.panelCSVFolders.Controls.Add(this.buttonCsvParser);
            this.panelCSVFolders.Controls.Add(this.textBoxCsvParser);
            this.panelCSVFolders.Controls.Add(this.CsvParserLabel);
            this.panelCSVFolders.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelCSVFolders.Location = new System.Drawing.Point(3, 3);
            this.panelCSVFolders.Margin = new System.Windows.Forms.Padding(0);
            this.panelCSVFolders.Name = "panelCSVFolders";
            this.panelCSVFolders.Size = new System.Drawing.Size(476, 193);
            this.panelCSVFolders.TabIndex = 89;
            // 
            // labelDataInput
            // 
            this.labelDataInput.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelDataInput.AutoSize = true;
            this.labelDataInput.Location = new System.Drawing.Point(8, 17);
            this.labelDataInput.Name = "labelDataInput";
            this.labelDataInput.Size = new System.Drawing.Size(63, 13);
            this.labelDataInput.TabIndex = 80;
            this.labelDataInput.Text = "Input Folder";
            // 
            // textBoxDataInput
            // 
            this.textBoxDataInput.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxDataInput.Location = new System.Drawing.Point(96, 14);
            this.textBoxDataInput.Name = "textBoxDataInput";
            this.textBoxDataInput.Size = new System.Drawing.Size(292, 20);
            this.textBoxDataInput.TabIndex = 81;
            // 
            // buttonDataInput
            // 
            this.buttonDataInput.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonDataInput.Location = new System.Drawing.Point(661, 14);
            this.buttonDataInput.Name = "buttonDataInput";
            this.buttonDataInput.Size = new System.Drawing.Size(54, 19);
            this.buttonDataInput.TabIndex = 82;
            this.buttonDataInput.Text = "...";
            this.buttonDataInput.UseVisualStyleBackColor = true;
            this.buttonDataInput.Click += new System.EventHandler(this.OpenFolder_Click);
            // 
            // textBoxDataOutput
            // 
            this.textBoxDataOutput.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxDataOutput.Location = new System.Drawing.Point(96, 39);
            this.textBoxDataOutput.Name = "textBoxDataOutput";
            this.textBoxDataOutput.Size = new System.Drawing.Size(292, 20);
            this.textBoxDataOutput.TabIndex = 84;
            // 
            // labelDataOutput
            // 
            this.labelDataOutput.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelDataOutput.AutoSize = true;
            this.labelDataOutput.Location = new System.Drawing.Point(7, 43);
            this.labelDataOutput.Name = "labelDataOutput";
            this.labelDataOutput.Size = new System.Drawing.Size(71, 13);
            this.labelDataOutput.TabIndex = 83;
            this.labelDataOutput.Text = "Output Folder";
            // 
            // buttonDataOutput
            // 
            this.buttonDataOutput.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonDataOutput.Location = new System.Drawing.Point(661, 40);
            this.buttonDataOutput.Name = "buttonDataOutput";
            this.buttonDataOutput.Size = new System.Drawing.Size(54, 19);
            this.buttonDataOutput.TabIndex = 85;
            this.buttonDataOutput.Text = "...";
            this.buttonDataOutput.UseVisualStyleBackColor = true;
            this.buttonDataOutput.Click += new System.EventHandler(this.OpenFolder_Click);
            // 
            // buttonCsvParser
            // 
            this.buttonCsvParser.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCsvParser.Location = new System.Drawing.Point(661, 65);
            this.buttonCsvParser.Name = "buttonCsvParser";
            this.buttonCsvParser.Size = new System.Drawing.Size(54, 19);
            this.buttonCsvParser.TabIndex = 88;
            this.buttonCsvParser.Text = "...";
            this.buttonCsvParser.UseVisualStyleBackColor = true;
            this.buttonCsvParser.Click += new System.EventHandler(this.OpenFolder_Click);
            // 
            // textBoxCsvParser
            // 
            this.textBoxCsvParser.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxCsvParser.Location = new System.Drawing.Point(96, 65);
            this.textBoxCsvParser.Name = "textBoxCsvParser";
            this.textBoxCsvParser.Size = new System.Drawing.Size(292, 20);
            this.textBoxCsvParser.TabIndex = 87;
            // 
            // CsvParserLabel
            // 
            this.CsvParserLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.CsvParserLabel.AutoSize = true;
            this.CsvParserLabel.Location = new System.Drawing.Point(8, 68);
            this.CsvParserLabel.Name = "CsvParserLabel";
            this.CsvParserLabel.Size = new System.Drawing.Size(60, 13);
            this.CsvParserLabel.TabIndex = 86;
            this.CsvParserLabel.Text = "CSV parser";
            // 
            // tabPageFieldsCsv
            // 
            this.tabPageFieldsCsv.BackColor = System.Drawing.SystemColors.Control;
            this.tabPageFieldsCsv.Controls.Add(this.panelCsvFields);
            this.tabPageFieldsCsv.Location = new System.Drawing.Point(4, 22);
            this.tabPageFieldsCsv.Name = "tabPageFieldsCsv";
            this.tabPageFieldsCsv.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageFieldsCsv.Size = new System.Drawing.Size(482, 199);
            this.tabPageFieldsCsv.TabIndex = 2;
            this.tabPageFieldsCsv.Text = "Fields";
            // 
            // panelCsvFields
            // 
            this.panelCsvFields.Controls.Add(this.IdFieldLabel);
            this.panelCsvFields.Controls.Add(this.numericUpDownDescrField);
            this.panelCsvFields.Controls.Add(this.DescriptionLabel);
            this.panelCsvFields.Controls.Add(this.numericUpDownFromPrice);
            this.panelCsvFields.Controls.Add(this.numericUpDownIdField);
            this.panelCsvFields.Controls.Add(this.numericUpDownSellPrice);
            this.panelCsvFields.Controls.Add(this.numericUpDownBarcodeField);
            this.panelCsvFields.Controls.Add(this.labelDiscountField);
            this.panelCsvFields.Controls.Add(this.GroupLabel);
            this.panelCsvFields.Controls.Add(this.FromPriceLabel);
            this.panelCsvFields.Controls.Add(this.BarcodeFieldLabel);
            this.panelCsvFields.Controls.Add(this.SellPriceLabel);
            this.panelCsvFields.Controls.Add(this.numericUpDownGroupField);
            this.panelCsvFields.Controls.Add(this.numericUpDownDiscountField);
            this.panelCsvFields.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelCsvFields.Location = new System.Drawing.Point(3, 3);
            this.panelCsvFields.Name = "panelCsvFields";
            this.panelCsvFields.Size = new System.Drawing.Size(476, 193);
            this.panelCsvFields.TabIndex = 117;
            // 
            // IdFieldLabel
            // 
            this.IdFieldLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.IdFieldLabel.AutoSize = true;
            this.IdFieldLabel.Location = new System.Drawing.Point(15, 16);
            this.IdFieldLabel.Name = "IdFieldLabel";
            this.IdFieldLabel.Size = new System.Drawing.Size(53, 13);
            this.IdFieldLabel.TabIndex = 81;
            this.IdFieldLabel.Text = "Unique Id";
            // 
            // numericUpDownDescrField
            // 
            this.numericUpDownDescrField.Location = new System.Drawing.Point(105, 59);
            this.numericUpDownDescrField.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.numericUpDownDescrField.Name = "numericUpDownDescrField";
            this.numericUpDownDescrField.Size = new System.Drawing.Size(43, 20);
            this.numericUpDownDescrField.TabIndex = 85;
            // 
            // DescriptionLabel
            // 
            this.DescriptionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.DescriptionLabel.AutoSize = true;
            this.DescriptionLabel.Location = new System.Drawing.Point(15, 63);
            this.DescriptionLabel.Name = "DescriptionLabel";
            this.DescriptionLabel.Size = new System.Drawing.Size(60, 13);
            this.DescriptionLabel.TabIndex = 84;
            this.DescriptionLabel.Text = "Description";
            // 
            // numericUpDownFromPrice
            // 
            this.numericUpDownFromPrice.Location = new System.Drawing.Point(256, 13);
            this.numericUpDownFromPrice.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.numericUpDownFromPrice.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.numericUpDownFromPrice.Name = "numericUpDownFromPrice";
            this.numericUpDownFromPrice.Size = new System.Drawing.Size(43, 20);
            this.numericUpDownFromPrice.TabIndex = 114;
            // 
            // numericUpDownIdField
            // 
            this.numericUpDownIdField.Location = new System.Drawing.Point(105, 13);
            this.numericUpDownIdField.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.numericUpDownIdField.Name = "numericUpDownIdField";
            this.numericUpDownIdField.Size = new System.Drawing.Size(43, 20);
            this.numericUpDownIdField.TabIndex = 83;
            // 
            // numericUpDownSellPrice
            // 
            this.numericUpDownSellPrice.Location = new System.Drawing.Point(256, 37);
            this.numericUpDownSellPrice.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.numericUpDownSellPrice.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.numericUpDownSellPrice.Name = "numericUpDownSellPrice";
            this.numericUpDownSellPrice.Size = new System.Drawing.Size(43, 20);
            this.numericUpDownSellPrice.TabIndex = 113;
            // 
            // numericUpDownBarcodeField
            // 
            this.numericUpDownBarcodeField.Location = new System.Drawing.Point(105, 36);
            this.numericUpDownBarcodeField.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.numericUpDownBarcodeField.Name = "numericUpDownBarcodeField";
            this.numericUpDownBarcodeField.Size = new System.Drawing.Size(43, 20);
            this.numericUpDownBarcodeField.TabIndex = 82;
            // 
            // labelDiscountField
            // 
            this.labelDiscountField.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelDiscountField.AutoSize = true;
            this.labelDiscountField.Location = new System.Drawing.Point(168, 63);
            this.labelDiscountField.Name = "labelDiscountField";
            this.labelDiscountField.Size = new System.Drawing.Size(60, 13);
            this.labelDiscountField.TabIndex = 115;
            this.labelDiscountField.Text = "Discount %";
            // 
            // GroupLabel
            // 
            this.GroupLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.GroupLabel.AutoSize = true;
            this.GroupLabel.Location = new System.Drawing.Point(15, 87);
            this.GroupLabel.Name = "GroupLabel";
            this.GroupLabel.Size = new System.Drawing.Size(36, 13);
            this.GroupLabel.TabIndex = 106;
            this.GroupLabel.Text = "Group";
            // 
            // FromPriceLabel
            // 
            this.FromPriceLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.FromPriceLabel.AutoSize = true;
            this.FromPriceLabel.Location = new System.Drawing.Point(168, 16);
            this.FromPriceLabel.Name = "FromPriceLabel";
            this.FromPriceLabel.Size = new System.Drawing.Size(57, 13);
            this.FromPriceLabel.TabIndex = 112;
            this.FromPriceLabel.Text = "From Price";
            // 
            // BarcodeFieldLabel
            // 
            this.BarcodeFieldLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.BarcodeFieldLabel.AutoSize = true;
            this.BarcodeFieldLabel.Location = new System.Drawing.Point(15, 39);
            this.BarcodeFieldLabel.Name = "BarcodeFieldLabel";
            this.BarcodeFieldLabel.Size = new System.Drawing.Size(47, 13);
            this.BarcodeFieldLabel.TabIndex = 80;
            this.BarcodeFieldLabel.Text = "Barcode";
            // 
            // SellPriceLabel
            // 
            this.SellPriceLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.SellPriceLabel.AutoSize = true;
            this.SellPriceLabel.Location = new System.Drawing.Point(168, 39);
            this.SellPriceLabel.Name = "SellPriceLabel";
            this.SellPriceLabel.Size = new System.Drawing.Size(51, 13);
            this.SellPriceLabel.TabIndex = 110;
            this.SellPriceLabel.Text = "Sell Price";
            // 
            // numericUpDownGroupField
            // 
            this.numericUpDownGroupField.Location = new System.Drawing.Point(105, 83);
            this.numericUpDownGroupField.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.numericUpDownGroupField.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.numericUpDownGroupField.Name = "numericUpDownGroupField";
            this.numericUpDownGroupField.Size = new System.Drawing.Size(43, 20);
            this.numericUpDownGroupField.TabIndex = 107;
            // 
            // numericUpDownDiscountField
            // 
            this.numericUpDownDiscountField.Location = new System.Drawing.Point(256, 61);
            this.numericUpDownDiscountField.Maximum = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.numericUpDownDiscountField.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.numericUpDownDiscountField.Name = "numericUpDownDiscountField";
            this.numericUpDownDiscountField.Size = new System.Drawing.Size(43, 20);
            this.numericUpDownDiscountField.TabIndex = 116;
            // 
            // tabPageSettingsCsv
            // 
            this.tabPageSettingsCsv.BackColor = System.Drawing.SystemColors.Control;
            this.tabPageSettingsCsv.Controls.Add(this.panelSettingsCSV);
            this.tabPageSettingsCsv.Location = new System.Drawing.Point(4, 22);
            this.tabPageSettingsCsv.Name = "tabPageSettingsCsv";
            this.tabPageSettingsCsv.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageSettingsCsv.Size = new System.Drawing.Size(482, 199);
            this.tabPageSettingsCsv.TabIndex = 3;
            this.tabPageSettingsCsv.Text = "Advanced";
            // 
            // panelSettingsCSV
            // 
            this.panelSettingsCSV.Controls.Add(this.textBoxCsvExtensions);
            this.panelSettingsCSV.Controls.Add(this.labelCsvExtensions);
            this.panelSettingsCSV.Controls.Add(this.button1);
            this.panelSettingsCSV.Controls.Add(this.comboBoxCurrency);
            this.panelSettingsCSV.Controls.Add(this.comboBoxLeadingZero);
            this.panelSettingsCSV.Controls.Add(this.comboBoxFieldSeparator);
            this.panelSettingsCSV.Controls.Add(this.comboBoxDecimalSymbol);
            this.panelSettingsCSV.Controls.Add(this.FieldSeparatorLabel);
            this.panelSettingsCSV.Controls.Add(this.LeadingZeroLabel);
            this.panelSettingsCSV.Controls.Add(this.DecimalSymbolLabel);
            this.panelSettingsCSV.Controls.Add(this.labelCurrency);
            this.panelSettingsCSV.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelSettingsCSV.Location = new System.Drawing.Point(3, 3);
            this.panelSettingsCSV.Margin = new System.Windows.Forms.Padding(0);
            this.panelSettingsCSV.Name = "panelSettingsCSV";
            this.panelSettingsCSV.Size = new System.Drawing.Size(476, 193);
            this.panelSettingsCSV.TabIndex = 128;
            // 
            // textBoxCsvExtensions
            // 
            this.textBoxCsvExtensions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxCsvExtensions.Location = new System.Drawing.Point(130, 120);
            this.textBoxCsvExtensions.Name = "textBoxCsvExtensions";
            this.textBoxCsvExtensions.Size = new System.Drawing.Size(70, 20);
            this.textBoxCsvExtensions.TabIndex = 149;
            this.toolTip1.SetToolTip(this.textBoxCsvExtensions, "Example: .csv|.txt");
            // 
            // labelCsvExtensions
            // 
            this.labelCsvExtensions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCsvExtensions.AutoSize = true;
            this.labelCsvExtensions.Location = new System.Drawing.Point(15, 123);
            this.labelCsvExtensions.Name = "labelCsvExtensions";
            this.labelCsvExtensions.Size = new System.Drawing.Size(82, 13);
            this.labelCsvExtensions.TabIndex = 148;
            this.labelCsvExtensions.Text = "File extension(s)";
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(18, 152);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(202, 23);
            this.button1.TabIndex = 146;
            this.button1.Text = "Generate column for layering support";
            this.toolTip1.SetToolTip(this.button1, "Layers can be used to show multiple products on a single ESL or pre-load multiple" +
        " images on an ESL");
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.buttonLayeringSupport_Click);
            // 
            // comboBoxCurrency
            // 
            this.comboBoxCurrency.AutoCompleteCustomSource.AddRange(new string[] {
            "0,7",
            ",7",
            "-,7"});
            this.comboBoxCurrency.FormattingEnabled = true;
            this.comboBoxCurrency.Items.AddRange(new object[] {
            "",
            "$",
            "\x20ac",
            "\x00a3",
            "\x00a5",
            "kr",
            "\x20a8",
            "руб"});
            this.comboBoxCurrency.Location = new System.Drawing.Point(130, 93);
            this.comboBoxCurrency.Name = "comboBoxCurrency";
            this.comboBoxCurrency.Size = new System.Drawing.Size(43, 21);
            this.comboBoxCurrency.TabIndex = 126;
            // 
            // comboBoxLeadingZero
            // 
            this.comboBoxLeadingZero.AutoCompleteCustomSource.AddRange(new string[] {
            "0,7",
            ",7",
            "-,7"});
            this.comboBoxLeadingZero.FormattingEnabled = true;
            this.comboBoxLeadingZero.Items.AddRange(new object[] {
            "0,7",
            ",7",
            "-,7"});
            this.comboBoxLeadingZero.Location = new System.Drawing.Point(130, 67);
            this.comboBoxLeadingZero.Name = "comboBoxLeadingZero";
            this.comboBoxLeadingZero.Size = new System.Drawing.Size(39, 21);
            this.comboBoxLeadingZero.TabIndex = 124;
            // 
            // comboBoxFieldSeparator
            // 
            this.comboBoxFieldSeparator.FormattingEnabled = true;
            this.comboBoxFieldSeparator.Items.AddRange(new object[] {
            ";",
            ",",
            "Tab",
            "|"});
            this.comboBoxFieldSeparator.Location = new System.Drawing.Point(130, 16);
            this.comboBoxFieldSeparator.Name = "comboBoxFieldSeparator";
            this.comboBoxFieldSeparator.Size = new System.Drawing.Size(39, 21);
            this.comboBoxFieldSeparator.TabIndex = 122;
            // 
            // comboBoxDecimalSymbol
            // 
            this.comboBoxDecimalSymbol.FormattingEnabled = true;
            this.comboBoxDecimalSymbol.Items.AddRange(new object[] {
            ".",
            ","});
            this.comboBoxDecimalSymbol.Location = new System.Drawing.Point(130, 41);
            this.comboBoxDecimalSymbol.Name = "comboBoxDecimalSymbol";
            this.comboBoxDecimalSymbol.Size = new System.Drawing.Size(39, 21);
            this.comboBoxDecimalSymbol.TabIndex = 120;
            // 
            // FieldSeparatorLabel
            // 
            this.FieldSeparatorLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.FieldSeparatorLabel.AutoSize = true;
            this.FieldSeparatorLabel.Location = new System.Drawing.Point(15, 19);
            this.FieldSeparatorLabel.Name = "FieldSeparatorLabel";
            this.FieldSeparatorLabel.Size = new System.Drawing.Size(78, 13);
            this.FieldSeparatorLabel.TabIndex = 123;
            this.FieldSeparatorLabel.Text = "Field Separator";
            // 
            // LeadingZeroLabel
            // 
            this.LeadingZeroLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.LeadingZeroLabel.AutoSize = true;
            this.LeadingZeroLabel.Location = new System.Drawing.Point(15, 70);
            this.LeadingZeroLabel.Name = "LeadingZeroLabel";
            this.LeadingZeroLabel.Size = new System.Drawing.Size(107, 13);
            this.LeadingZeroLabel.TabIndex = 125;
            this.LeadingZeroLabel.Text = "Display Leading Zero";
            // 
            // DecimalSymbolLabel
            // 
            this.DecimalSymbolLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.DecimalSymbolLabel.AutoSize = true;
            this.DecimalSymbolLabel.Location = new System.Drawing.Point(15, 44);
            this.DecimalSymbolLabel.Name = "DecimalSymbolLabel";
            this.DecimalSymbolLabel.Size = new System.Drawing.Size(82, 13);
            this.DecimalSymbolLabel.TabIndex = 121;
            this.DecimalSymbolLabel.Text = "Decimal Symbol";
            // 
            // labelCurrency
            // 
            this.labelCurrency.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCurrency.AutoSize = true;
            this.labelCurrency.Location = new System.Drawing.Point(15, 98);
            this.labelCurrency.Name = "labelCurrency";
            this.labelCurrency.Size = new System.Drawing.Size(86, 13);
            this.labelCurrency.TabIndex = 127;
            this.labelCurrency.Text = "Currency Symbol";
            // 
            // tabControlSql
            // 
            this.tabControlSql.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControlSql.Controls.Add(this.tabPageSqlConnection);
            this.tabControlSql.Controls.Add(this.tabPageSqlTables);
            this.tabControlSql.Controls.Add(this.tabPageSqlFields);
            this.tabControlSql.Controls.Add(this.tabPageWebApp);
            this.tabControlSql.Controls.Add(this.tabPageNFC);
            this.tabControlSql.Controls.Add(this.tabPageSqlSettings);
            this.tabControlSql.Location = new System.Drawing.Point(4, 58);
            this.tabControlSql.Margin = new System.Windows.Forms.Padding(0);
            this.tabControlSql.Name = "tabControlSql";
            this.tabControlSql.SelectedIndex = 0;
            this.tabControlSql.Size = new System.Drawing.Size(490, 225);
            this.tabControlSql.TabIndex = 0;
            this.tabControlSql.Tag = "";
            // 
            // tabPageSqlConnection
            // 
            this.tabPageSqlConnection.BackColor = System.Drawing.SystemColors.Control;
            this.tabPageSqlConnection.Controls.Add(this.panelConnection);
            this.tabPageSqlConnection.Controls.Add(this.buttonTestConnect);
            this.tabPageSqlConnection.Location = new System.Drawing.Point(4, 22);
            this.tabPageSqlConnection.Name = "tabPageSqlConnection";
            this.tabPageSqlConnection.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageSqlConnection.Size = new System.Drawing.Size(482, 199);
            this.tabPageSqlConnection.TabIndex = 0;
            this.tabPageSqlConnection.Text = "Connection";
            // 
            // panelConnection
            // 
            this.panelConnection.Controls.Add(this.label2);
            this.panelConnection.Controls.Add(this.textBoxServerAddress);
            this.panelConnection.Controls.Add(this.comboBoxBandwidth);
            this.panelConnection.Controls.Add(this.labelUserId);
            this.panelConnection.Controls.Add(this.labelSqlServer);
            this.panelConnection.Controls.Add(this.labelPassword);
            this.panelConnection.Controls.Add(this.labelDatabase);
            this.panelConnection.Controls.Add(this.textBoxDatabase);
            this.panelConnection.Controls.Add(this.textBoxUserId);
            this.panelConnection.Controls.Add(this.textBoxPassword);
            this.panelConnection.Location = new System.Drawing.Point(3, 6);
            this.panelConnection.Name = "panelConnection";
            this.panelConnection.Size = new System.Drawing.Size(397, 187);
            this.panelConnection.TabIndex = 142;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(5, 122);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(89, 13);
            this.label2.TabIndex = 141;
            this.label2.Text = "Bandwidth usage";
            // 
            // textBoxServerAddress
            // 
            this.textBoxServerAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxServerAddress.Location = new System.Drawing.Point(101, 10);
            this.textBoxServerAddress.Name = "textBoxServerAddress";
            this.textBoxServerAddress.Size = new System.Drawing.Size(282, 20);
            this.textBoxServerAddress.TabIndex = 23;
            // 
            // comboBoxBandwidth
            // 
            this.comboBoxBandwidth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxBandwidth.FormattingEnabled = true;
            this.comboBoxBandwidth.Items.AddRange(new object[] {
            "Local SQL server (~▲ 0.5MB / ▼ 0.2MB per ESL / day)",
            "Remote SQL server (~▲ 20KB / ▼ 30KB per ESL / day)"});
            this.comboBoxBandwidth.Location = new System.Drawing.Point(101, 119);
            this.comboBoxBandwidth.Name = "comboBoxBandwidth";
            this.comboBoxBandwidth.Size = new System.Drawing.Size(282, 21);
            this.comboBoxBandwidth.TabIndex = 140;
            this.toolTip1.SetToolTip(this.comboBoxBandwidth, "\'Remote server\' disables storing of \'last poll\' information");
            // 
            // labelUserId
            // 
            this.labelUserId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelUserId.AutoSize = true;
            this.labelUserId.Location = new System.Drawing.Point(5, 39);
            this.labelUserId.Name = "labelUserId";
            this.labelUserId.Size = new System.Drawing.Size(43, 13);
            this.labelUserId.TabIndex = 69;
            this.labelUserId.Text = "User ID";
            // 
            // labelSqlServer
            // 
            this.labelSqlServer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelSqlServer.AutoSize = true;
            this.labelSqlServer.Location = new System.Drawing.Point(5, 13);
            this.labelSqlServer.Name = "labelSqlServer";
            this.labelSqlServer.Size = new System.Drawing.Size(78, 13);
            this.labelSqlServer.TabIndex = 22;
            this.labelSqlServer.Text = "Server address";
            // 
            // labelPassword
            // 
            this.labelPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelPassword.AutoSize = true;
            this.labelPassword.Location = new System.Drawing.Point(5, 66);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new System.Drawing.Size(53, 13);
            this.labelPassword.TabIndex = 72;
            this.labelPassword.Text = "Password";
            this.labelPassword.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelDatabase
            // 
            this.labelDatabase.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelDatabase.AutoSize = true;
            this.labelDatabase.Location = new System.Drawing.Point(5, 93);
            this.labelDatabase.Name = "labelDatabase";
            this.labelDatabase.Size = new System.Drawing.Size(53, 13);
            this.labelDatabase.TabIndex = 77;
            this.labelDatabase.Text = "Database";
            // 
            // textBoxDatabase
            // 
            this.textBoxDatabase.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxDatabase.Location = new System.Drawing.Point(101, 91);
            this.textBoxDatabase.Name = "textBoxDatabase";
            this.textBoxDatabase.Size = new System.Drawing.Size(282, 20);
            this.textBoxDatabase.TabIndex = 78;
            // 
            // textBoxUserId
            // 
            this.textBoxUserId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxUserId.Location = new System.Drawing.Point(101, 36);
            this.textBoxUserId.Name = "textBoxUserId";
            this.textBoxUserId.Size = new System.Drawing.Size(121, 20);
            this.textBoxUserId.TabIndex = 70;
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxPassword.Location = new System.Drawing.Point(101, 63);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new System.Drawing.Size(121, 20);
            this.textBoxPassword.TabIndex = 73;
            // 
            // buttonTestConnect
            // 
            this.buttonTestConnect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonTestConnect.Location = new System.Drawing.Point(406, 36);
            this.buttonTestConnect.Name = "buttonTestConnect";
            this.buttonTestConnect.Size = new System.Drawing.Size(69, 61);
            this.buttonTestConnect.TabIndex = 139;
            this.buttonTestConnect.Text = "Test";
            this.buttonTestConnect.UseVisualStyleBackColor = true;
            this.buttonTestConnect.Click += new System.EventHandler(this.buttonTestConnect_Click);
            // 
            // tabPageSqlTables
            // 
            this.tabPageSqlTables.BackColor = System.Drawing.SystemColors.Control;
            this.tabPageSqlTables.Controls.Add(this.panelTables);
            this.tabPageSqlTables.Location = new System.Drawing.Point(4, 22);
            this.tabPageSqlTables.Name = "tabPageSqlTables";
            this.tabPageSqlTables.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageSqlTables.Size = new System.Drawing.Size(482, 199);
            this.tabPageSqlTables.TabIndex = 1;
            this.tabPageSqlTables.Text = "Tables";
            // 
            // panelTables
            // 
            this.panelTables.AutoSize = true;
            this.panelTables.Controls.Add(this.checkBoxImageInDb);
            this.panelTables.Controls.Add(this.labelImageTable);
            this.panelTables.Controls.Add(this.comboBoxImageTable);
            this.panelTables.Controls.Add(this.labelSqlActionResultsTable);
            this.panelTables.Controls.Add(this.comboBoxActionResultsTable);
            this.panelTables.Controls.Add(this.labelSqlActionPendingTable);
            this.panelTables.Controls.Add(this.comboBoxActionPendingTable);
            this.panelTables.Controls.Add(this.labelSqlActionStagingTable);
            this.panelTables.Controls.Add(this.comboBoxActionStagingTable);
            this.panelTables.Controls.Add(this.labelChangeLog);
            this.panelTables.Controls.Add(this.comboBoxChangeLog);
            this.panelTables.Controls.Add(this.labelSqlUserTable);
            this.panelTables.Controls.Add(this.comboBoxUserTable);
            this.panelTables.Controls.Add(this.labelLogMessageTable);
            this.panelTables.Controls.Add(this.comboBoxLogMessageTable);
            this.panelTables.Controls.Add(this.labelStagingTableLinks);
            this.panelTables.Controls.Add(this.labelStagingTableProduct);
            this.panelTables.Controls.Add(this.labelBaseStationTable);
            this.panelTables.Controls.Add(this.comboBoxBaseStationTable);
            this.panelTables.Controls.Add(this.comboBoxProductStagingTable);
            this.panelTables.Controls.Add(this.comboBoxLinkStagingTable);
            this.panelTables.Controls.Add(this.labelStatusTable);
            this.panelTables.Controls.Add(this.comboBoxEslStatusTable);
            this.panelTables.Controls.Add(this.labelTabel);
            this.panelTables.Controls.Add(this.comboBoxProductTable);
            this.panelTables.Controls.Add(this.comboBoxLinkTable);
            this.panelTables.Controls.Add(this.labelTableLinks);
            this.panelTables.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelTables.Location = new System.Drawing.Point(3, 3);
            this.panelTables.Margin = new System.Windows.Forms.Padding(0);
            this.panelTables.Name = "panelTables";
            this.panelTables.Size = new System.Drawing.Size(476, 193);
            this.panelTables.TabIndex = 169;
            // 
            // checkBoxImageInDb
            // 
            this.checkBoxImageInDb.AutoSize = true;
            this.checkBoxImageInDb.Location = new System.Drawing.Point(83, 167);
            this.checkBoxImageInDb.Name = "checkBoxImageInDb";
            this.checkBoxImageInDb.Size = new System.Drawing.Size(15, 14);
            this.checkBoxImageInDb.TabIndex = 168;
            this.toolTip1.SetToolTip(this.checkBoxImageInDb, "Enable this option to preview ESL images in the provided Web application");
            this.checkBoxImageInDb.UseVisualStyleBackColor = true;
            this.checkBoxImageInDb.CheckedChanged += new System.EventHandler(this.checkBoxImageInDb_CheckedChanged);
            // 
            // labelImageTable
            // 
            this.labelImageTable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelImageTable.AutoSize = true;
            this.labelImageTable.Location = new System.Drawing.Point(7, 166);
            this.labelImageTable.Name = "labelImageTable";
            this.labelImageTable.Size = new System.Drawing.Size(66, 13);
            this.labelImageTable.TabIndex = 166;
            this.labelImageTable.Text = "Image Table";
            // 
            // comboBoxImageTable
            // 
            this.comboBoxImageTable.AutoCompleteCustomSource.AddRange(new string[] {
            "0,7",
            ",7",
            "-,7"});
            this.comboBoxImageTable.DropDownWidth = 200;
            this.comboBoxImageTable.FormattingEnabled = true;
            this.comboBoxImageTable.Location = new System.Drawing.Point(101, 163);
            this.comboBoxImageTable.Name = "comboBoxImageTable";
            this.comboBoxImageTable.Size = new System.Drawing.Size(81, 21);
            this.comboBoxImageTable.TabIndex = 167;
            // 
            // labelSqlActionResultsTable
            // 
            this.labelSqlActionResultsTable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelSqlActionResultsTable.AutoSize = true;
            this.labelSqlActionResultsTable.Location = new System.Drawing.Point(205, 141);
            this.labelSqlActionResultsTable.Name = "labelSqlActionResultsTable";
            this.labelSqlActionResultsTable.Size = new System.Drawing.Size(105, 13);
            this.labelSqlActionResultsTable.TabIndex = 164;
            this.labelSqlActionResultsTable.Text = "Action Results Table";
            // 
            // comboBoxActionResultsTable
            // 
            this.comboBoxActionResultsTable.AutoCompleteCustomSource.AddRange(new string[] {
            "0,7",
            ",7",
            "-,7"});
            this.comboBoxActionResultsTable.DropDownWidth = 200;
            this.comboBoxActionResultsTable.FormattingEnabled = true;
            this.comboBoxActionResultsTable.Location = new System.Drawing.Point(358, 137);
            this.comboBoxActionResultsTable.Name = "comboBoxActionResultsTable";
            this.comboBoxActionResultsTable.Size = new System.Drawing.Size(103, 21);
            this.comboBoxActionResultsTable.TabIndex = 165;
            // 
            // labelSqlActionPendingTable
            // 
            this.labelSqlActionPendingTable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelSqlActionPendingTable.AutoSize = true;
            this.labelSqlActionPendingTable.Location = new System.Drawing.Point(205, 116);
            this.labelSqlActionPendingTable.Name = "labelSqlActionPendingTable";
            this.labelSqlActionPendingTable.Size = new System.Drawing.Size(109, 13);
            this.labelSqlActionPendingTable.TabIndex = 162;
            this.labelSqlActionPendingTable.Text = "Action Pending Table";
            // 
            // comboBoxActionPendingTable
            // 
            this.comboBoxActionPendingTable.AutoCompleteCustomSource.AddRange(new string[] {
            "0,7",
            ",7",
            "-,7"});
            this.comboBoxActionPendingTable.DropDownWidth = 200;
            this.comboBoxActionPendingTable.FormattingEnabled = true;
            this.comboBoxActionPendingTable.Location = new System.Drawing.Point(358, 112);
            this.comboBoxActionPendingTable.Name = "comboBoxActionPendingTable";
            this.comboBoxActionPendingTable.Size = new System.Drawing.Size(103, 21);
            this.comboBoxActionPendingTable.TabIndex = 163;
            // 
            // labelSqlActionStagingTable
            // 
            this.labelSqlActionStagingTable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelSqlActionStagingTable.AutoSize = true;
            this.labelSqlActionStagingTable.Location = new System.Drawing.Point(205, 90);
            this.labelSqlActionStagingTable.Name = "labelSqlActionStagingTable";
            this.labelSqlActionStagingTable.Size = new System.Drawing.Size(106, 13);
            this.labelSqlActionStagingTable.TabIndex = 160;
            this.labelSqlActionStagingTable.Text = "Action Staging Table";
            // 
            // comboBoxActionStagingTable
            // 
            this.comboBoxActionStagingTable.AutoCompleteCustomSource.AddRange(new string[] {
            "0,7",
            ",7",
            "-,7"});
            this.comboBoxActionStagingTable.DropDownWidth = 200;
            this.comboBoxActionStagingTable.FormattingEnabled = true;
            this.comboBoxActionStagingTable.Location = new System.Drawing.Point(358, 86);
            this.comboBoxActionStagingTable.Name = "comboBoxActionStagingTable";
            this.comboBoxActionStagingTable.Size = new System.Drawing.Size(103, 21);
            this.comboBoxActionStagingTable.TabIndex = 161;
            // 
            // labelChangeLog
            // 
            this.labelChangeLog.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelChangeLog.AutoSize = true;
            this.labelChangeLog.Location = new System.Drawing.Point(7, 115);
            this.labelChangeLog.Name = "labelChangeLog";
            this.labelChangeLog.Size = new System.Drawing.Size(65, 13);
            this.labelChangeLog.TabIndex = 158;
            this.labelChangeLog.Text = "Change Log";
            // 
            // comboBoxChangeLog
            // 
            this.comboBoxChangeLog.AutoCompleteCustomSource.AddRange(new string[] {
            "0,7",
            ",7",
            "-,7"});
            this.comboBoxChangeLog.DropDownWidth = 200;
            this.comboBoxChangeLog.FormattingEnabled = true;
            this.comboBoxChangeLog.Location = new System.Drawing.Point(101, 111);
            this.comboBoxChangeLog.Name = "comboBoxChangeLog";
            this.comboBoxChangeLog.Size = new System.Drawing.Size(81, 21);
            this.comboBoxChangeLog.TabIndex = 159;
            // 
            // labelSqlUserTable
            // 
            this.labelSqlUserTable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelSqlUserTable.AutoSize = true;
            this.labelSqlUserTable.Location = new System.Drawing.Point(7, 87);
            this.labelSqlUserTable.Name = "labelSqlUserTable";
            this.labelSqlUserTable.Size = new System.Drawing.Size(59, 13);
            this.labelSqlUserTable.TabIndex = 156;
            this.labelSqlUserTable.Text = "User Table";
            // 
            // comboBoxUserTable
            // 
            this.comboBoxUserTable.AutoCompleteCustomSource.AddRange(new string[] {
            "0,7",
            ",7",
            "-,7"});
            this.comboBoxUserTable.DropDownWidth = 200;
            this.comboBoxUserTable.FormattingEnabled = true;
            this.comboBoxUserTable.Location = new System.Drawing.Point(101, 85);
            this.comboBoxUserTable.Name = "comboBoxUserTable";
            this.comboBoxUserTable.Size = new System.Drawing.Size(81, 21);
            this.comboBoxUserTable.TabIndex = 157;
            // 
            // labelLogMessageTable
            // 
            this.labelLogMessageTable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelLogMessageTable.AutoSize = true;
            this.labelLogMessageTable.Location = new System.Drawing.Point(7, 140);
            this.labelLogMessageTable.Name = "labelLogMessageTable";
            this.labelLogMessageTable.Size = new System.Drawing.Size(76, 13);
            this.labelLogMessageTable.TabIndex = 154;
            this.labelLogMessageTable.Text = "Log Messages";
            // 
            // comboBoxLogMessageTable
            // 
            this.comboBoxLogMessageTable.AutoCompleteCustomSource.AddRange(new string[] {
            "0,7",
            ",7",
            "-,7"});
            this.comboBoxLogMessageTable.DropDownWidth = 200;
            this.comboBoxLogMessageTable.FormattingEnabled = true;
            this.comboBoxLogMessageTable.Location = new System.Drawing.Point(101, 137);
            this.comboBoxLogMessageTable.Name = "comboBoxLogMessageTable";
            this.comboBoxLogMessageTable.Size = new System.Drawing.Size(81, 21);
            this.comboBoxLogMessageTable.TabIndex = 155;
            // 
            // labelStagingTableLinks
            // 
            this.labelStagingTableLinks.AutoSize = true;
            this.labelStagingTableLinks.Location = new System.Drawing.Point(205, 38);
            this.labelStagingTableLinks.Name = "labelStagingTableLinks";
            this.labelStagingTableLinks.Size = new System.Drawing.Size(96, 13);
            this.labelStagingTableLinks.TabIndex = 153;
            this.labelStagingTableLinks.Text = "Link Staging Table";
            // 
            // labelStagingTableProduct
            // 
            this.labelStagingTableProduct.AutoSize = true;
            this.labelStagingTableProduct.Location = new System.Drawing.Point(205, 13);
            this.labelStagingTableProduct.Name = "labelStagingTableProduct";
            this.labelStagingTableProduct.Size = new System.Drawing.Size(113, 13);
            this.labelStagingTableProduct.TabIndex = 152;
            this.labelStagingTableProduct.Text = "Product Staging Table";
            // 
            // labelBaseStationTable
            // 
            this.labelBaseStationTable.AutoSize = true;
            this.labelBaseStationTable.Location = new System.Drawing.Point(205, 64);
            this.labelBaseStationTable.Name = "labelBaseStationTable";
            this.labelBaseStationTable.Size = new System.Drawing.Size(127, 13);
            this.labelBaseStationTable.TabIndex = 151;
            this.labelBaseStationTable.Text = "BaseStation Status Table";
            // 
            // comboBoxBaseStationTable
            // 
            this.comboBoxBaseStationTable.DropDownWidth = 200;
            this.comboBoxBaseStationTable.FormattingEnabled = true;
            this.comboBoxBaseStationTable.Location = new System.Drawing.Point(358, 60);
            this.comboBoxBaseStationTable.Name = "comboBoxBaseStationTable";
            this.comboBoxBaseStationTable.Size = new System.Drawing.Size(103, 21);
            this.comboBoxBaseStationTable.TabIndex = 150;
            // 
            // comboBoxProductStagingTable
            // 
            this.comboBoxProductStagingTable.AutoCompleteCustomSource.AddRange(new string[] {
            "0,7",
            ",7",
            "-,7"});
            this.comboBoxProductStagingTable.DropDownWidth = 200;
            this.comboBoxProductStagingTable.FormattingEnabled = true;
            this.comboBoxProductStagingTable.Location = new System.Drawing.Point(358, 10);
            this.comboBoxProductStagingTable.Name = "comboBoxProductStagingTable";
            this.comboBoxProductStagingTable.Size = new System.Drawing.Size(103, 21);
            this.comboBoxProductStagingTable.TabIndex = 148;
            // 
            // comboBoxLinkStagingTable
            // 
            this.comboBoxLinkStagingTable.AutoCompleteCustomSource.AddRange(new string[] {
            "0,7",
            ",7",
            "-,7"});
            this.comboBoxLinkStagingTable.DropDownWidth = 200;
            this.comboBoxLinkStagingTable.FormattingEnabled = true;
            this.comboBoxLinkStagingTable.Location = new System.Drawing.Point(358, 35);
            this.comboBoxLinkStagingTable.Name = "comboBoxLinkStagingTable";
            this.comboBoxLinkStagingTable.Size = new System.Drawing.Size(103, 21);
            this.comboBoxLinkStagingTable.TabIndex = 149;
            // 
            // labelStatusTable
            // 
            this.labelStatusTable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelStatusTable.AutoSize = true;
            this.labelStatusTable.Location = new System.Drawing.Point(6, 64);
            this.labelStatusTable.Name = "labelStatusTable";
            this.labelStatusTable.Size = new System.Drawing.Size(90, 13);
            this.labelStatusTable.TabIndex = 146;
            this.labelStatusTable.Text = "ESL Status Table";
            // 
            // comboBoxEslStatusTable
            // 
            this.comboBoxEslStatusTable.AutoCompleteCustomSource.AddRange(new string[] {
            "0,7",
            ",7",
            "-,7"});
            this.comboBoxEslStatusTable.DropDownWidth = 200;
            this.comboBoxEslStatusTable.FormattingEnabled = true;
            this.comboBoxEslStatusTable.Location = new System.Drawing.Point(102, 60);
            this.comboBoxEslStatusTable.Name = "comboBoxEslStatusTable";
            this.comboBoxEslStatusTable.Size = new System.Drawing.Size(80, 21);
            this.comboBoxEslStatusTable.TabIndex = 147;
            // 
            // labelTabel
            // 
            this.labelTabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelTabel.AutoSize = true;
            this.labelTabel.Location = new System.Drawing.Point(6, 13);
            this.labelTabel.Name = "labelTabel";
            this.labelTabel.Size = new System.Drawing.Size(74, 13);
            this.labelTabel.TabIndex = 142;
            this.labelTabel.Text = "Product Table";
            // 
            // comboBoxProductTable
            // 
            this.comboBoxProductTable.AutoCompleteCustomSource.AddRange(new string[] {
            "0,7",
            ",7",
            "-,7"});
            this.comboBoxProductTable.DropDownWidth = 200;
            this.comboBoxProductTable.FormattingEnabled = true;
            this.comboBoxProductTable.Location = new System.Drawing.Point(102, 10);
            this.comboBoxProductTable.Name = "comboBoxProductTable";
            this.comboBoxProductTable.Size = new System.Drawing.Size(80, 21);
            this.comboBoxProductTable.TabIndex = 143;
            // 
            // comboBoxLinkTable
            // 
            this.comboBoxLinkTable.AutoCompleteCustomSource.AddRange(new string[] {
            "0,7",
            ",7",
            "-,7"});
            this.comboBoxLinkTable.DropDownWidth = 200;
            this.comboBoxLinkTable.FormattingEnabled = true;
            this.comboBoxLinkTable.Location = new System.Drawing.Point(102, 35);
            this.comboBoxLinkTable.Name = "comboBoxLinkTable";
            this.comboBoxLinkTable.Size = new System.Drawing.Size(80, 21);
            this.comboBoxLinkTable.TabIndex = 145;
            // 
            // labelTableLinks
            // 
            this.labelTableLinks.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelTableLinks.AutoSize = true;
            this.labelTableLinks.Location = new System.Drawing.Point(7, 38);
            this.labelTableLinks.Name = "labelTableLinks";
            this.labelTableLinks.Size = new System.Drawing.Size(62, 13);
            this.labelTableLinks.TabIndex = 144;
            this.labelTableLinks.Text = "Link Tables";
            // 
            // tabPageSqlFields
            // 
            this.tabPageSqlFields.BackColor = System.Drawing.SystemColors.Control;
            this.tabPageSqlFields.Controls.Add(this.panelFields);
            this.tabPageSqlFields.Location = new System.Drawing.Point(4, 22);
            this.tabPageSqlFields.Name = "tabPageSqlFields";
            this.tabPageSqlFields.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageSqlFields.Size = new System.Drawing.Size(482, 199);
            this.tabPageSqlFields.TabIndex = 2;
            this.tabPageSqlFields.Text = "Fields";
            // 
            // panelFields
            // 
            this.panelFields.Controls.Add(this.comboBoxSellPrice);
            this.panelFields.Controls.Add(this.labelSqlSellPrice);
            this.panelFields.Controls.Add(this.comboBoxFromPrice);
            this.panelFields.Controls.Add(this.label1);
            this.panelFields.Controls.Add(this.labelBarcodeField);
            this.panelFields.Controls.Add(this.comboBoxBarcode);
            this.panelFields.Controls.Add(this.comboBoxGroup);
            this.panelFields.Controls.Add(this.comboBoxDescription);
            this.panelFields.Controls.Add(this.comboBoxUID);
            this.panelFields.Controls.Add(this.labelGroupField);
            this.panelFields.Controls.Add(this.labelUid);
            this.panelFields.Controls.Add(this.labelDescriptionField);
            this.panelFields.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelFields.Location = new System.Drawing.Point(3, 3);
            this.panelFields.Margin = new System.Windows.Forms.Padding(0);
            this.panelFields.Name = "panelFields";
            this.panelFields.Size = new System.Drawing.Size(476, 193);
            this.panelFields.TabIndex = 158;
            // 
            // comboBoxSellPrice
            // 
            this.comboBoxSellPrice.AutoCompleteCustomSource.AddRange(new string[] {
            "0,7",
            ",7",
            "-,7"});
            this.comboBoxSellPrice.FormattingEnabled = true;
            this.comboBoxSellPrice.Location = new System.Drawing.Point(346, 38);
            this.comboBoxSellPrice.Name = "comboBoxSellPrice";
            this.comboBoxSellPrice.Size = new System.Drawing.Size(102, 21);
            this.comboBoxSellPrice.TabIndex = 157;
            // 
            // labelSqlSellPrice
            // 
            this.labelSqlSellPrice.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelSqlSellPrice.AutoSize = true;
            this.labelSqlSellPrice.Location = new System.Drawing.Point(255, 40);
            this.labelSqlSellPrice.Name = "labelSqlSellPrice";
            this.labelSqlSellPrice.Size = new System.Drawing.Size(51, 13);
            this.labelSqlSellPrice.TabIndex = 156;
            this.labelSqlSellPrice.Text = "Sell Price";
            // 
            // comboBoxFromPrice
            // 
            this.comboBoxFromPrice.AutoCompleteCustomSource.AddRange(new string[] {
            "0,7",
            ",7",
            "-,7"});
            this.comboBoxFromPrice.FormattingEnabled = true;
            this.comboBoxFromPrice.Location = new System.Drawing.Point(346, 13);
            this.comboBoxFromPrice.Name = "comboBoxFromPrice";
            this.comboBoxFromPrice.Size = new System.Drawing.Size(102, 21);
            this.comboBoxFromPrice.TabIndex = 155;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(255, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(57, 13);
            this.label1.TabIndex = 154;
            this.label1.Text = "From Price";
            // 
            // labelBarcodeField
            // 
            this.labelBarcodeField.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelBarcodeField.AutoSize = true;
            this.labelBarcodeField.Location = new System.Drawing.Point(7, 16);
            this.labelBarcodeField.Name = "labelBarcodeField";
            this.labelBarcodeField.Size = new System.Drawing.Size(47, 13);
            this.labelBarcodeField.TabIndex = 150;
            this.labelBarcodeField.Text = "Barcode";
            // 
            // comboBoxBarcode
            // 
            this.comboBoxBarcode.AutoCompleteCustomSource.AddRange(new string[] {
            "0,7",
            ",7",
            "-,7"});
            this.comboBoxBarcode.FormattingEnabled = true;
            this.comboBoxBarcode.Location = new System.Drawing.Point(98, 10);
            this.comboBoxBarcode.Name = "comboBoxBarcode";
            this.comboBoxBarcode.Size = new System.Drawing.Size(101, 21);
            this.comboBoxBarcode.TabIndex = 151;
            // 
            // comboBoxGroup
            // 
            this.comboBoxGroup.AutoCompleteCustomSource.AddRange(new string[] {
            "0,7",
            ",7",
            "-,7"});
            this.comboBoxGroup.FormattingEnabled = true;
            this.comboBoxGroup.Location = new System.Drawing.Point(346, 63);
            this.comboBoxGroup.Name = "comboBoxGroup";
            this.comboBoxGroup.Size = new System.Drawing.Size(103, 21);
            this.comboBoxGroup.TabIndex = 149;
            // 
            // comboBoxDescription
            // 
            this.comboBoxDescription.AutoCompleteCustomSource.AddRange(new string[] {
            "0,7",
            ",7",
            "-,7"});
            this.comboBoxDescription.FormattingEnabled = true;
            this.comboBoxDescription.Location = new System.Drawing.Point(98, 60);
            this.comboBoxDescription.Name = "comboBoxDescription";
            this.comboBoxDescription.Size = new System.Drawing.Size(101, 21);
            this.comboBoxDescription.TabIndex = 148;
            // 
            // comboBoxUID
            // 
            this.comboBoxUID.AutoCompleteCustomSource.AddRange(new string[] {
            "0,7",
            ",7",
            "-,7"});
            this.comboBoxUID.FormattingEnabled = true;
            this.comboBoxUID.Location = new System.Drawing.Point(98, 35);
            this.comboBoxUID.Name = "comboBoxUID";
            this.comboBoxUID.Size = new System.Drawing.Size(101, 21);
            this.comboBoxUID.TabIndex = 147;
            // 
            // labelGroupField
            // 
            this.labelGroupField.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelGroupField.AutoSize = true;
            this.labelGroupField.Location = new System.Drawing.Point(255, 64);
            this.labelGroupField.Name = "labelGroupField";
            this.labelGroupField.Size = new System.Drawing.Size(36, 13);
            this.labelGroupField.TabIndex = 146;
            this.labelGroupField.Text = "Group";
            // 
            // labelUid
            // 
            this.labelUid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelUid.AutoSize = true;
            this.labelUid.Location = new System.Drawing.Point(7, 40);
            this.labelUid.Name = "labelUid";
            this.labelUid.Size = new System.Drawing.Size(53, 13);
            this.labelUid.TabIndex = 144;
            this.labelUid.Text = "Unique Id";
            // 
            // labelDescriptionField
            // 
            this.labelDescriptionField.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelDescriptionField.AutoSize = true;
            this.labelDescriptionField.Location = new System.Drawing.Point(7, 64);
            this.labelDescriptionField.Name = "labelDescriptionField";
            this.labelDescriptionField.Size = new System.Drawing.Size(60, 13);
            this.labelDescriptionField.TabIndex = 145;
            this.labelDescriptionField.Text = "Description";
            // 
            // tabPageWebApp
            // 
            this.tabPageWebApp.BackColor = System.Drawing.SystemColors.Control;
            this.tabPageWebApp.Controls.Add(this.checkBoxUseODBC);
            this.tabPageWebApp.Controls.Add(this.labelWebAppDSN);
            this.tabPageWebApp.Controls.Add(this.textBoxWebAppDSN);
            this.tabPageWebApp.Controls.Add(this.labelUrl);
            this.tabPageWebApp.Controls.Add(this.textBoxURL);
            this.tabPageWebApp.Controls.Add(this.textBoxWebAppFolder);
            this.tabPageWebApp.Controls.Add(this.labelWebAppFolder);
            this.tabPageWebApp.Controls.Add(this.buttonWebAppTest);
            this.tabPageWebApp.Controls.Add(this.buttonWebAppFolder);
            this.tabPageWebApp.Location = new System.Drawing.Point(4, 22);
            this.tabPageWebApp.Name = "tabPageWebApp";
            this.tabPageWebApp.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageWebApp.Size = new System.Drawing.Size(482, 199);
            this.tabPageWebApp.TabIndex = 4;
            this.tabPageWebApp.Text = "Web Application";
            // 
            // checkBoxUseODBC
            // 
            this.checkBoxUseODBC.AutoSize = true;
            this.checkBoxUseODBC.Location = new System.Drawing.Point(17, 85);
            this.checkBoxUseODBC.Name = "checkBoxUseODBC";
            this.checkBoxUseODBC.Size = new System.Drawing.Size(236, 17);
            this.checkBoxUseODBC.TabIndex = 134;
            this.checkBoxUseODBC.Text = "Use this ODBC DSN for the Web application";
            this.checkBoxUseODBC.UseVisualStyleBackColor = true;
            this.checkBoxUseODBC.CheckedChanged += new System.EventHandler(this.checkBoxUseODBC_CheckedChanged);
            // 
            // labelWebAppDSN
            // 
            this.labelWebAppDSN.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelWebAppDSN.AutoSize = true;
            this.labelWebAppDSN.Location = new System.Drawing.Point(46, 112);
            this.labelWebAppDSN.Name = "labelWebAppDSN";
            this.labelWebAppDSN.Size = new System.Drawing.Size(33, 13);
            this.labelWebAppDSN.TabIndex = 133;
            this.labelWebAppDSN.Text = "DSN:";
            // 
            // textBoxWebAppDSN
            // 
            this.textBoxWebAppDSN.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxWebAppDSN.Location = new System.Drawing.Point(88, 109);
            this.textBoxWebAppDSN.Name = "textBoxWebAppDSN";
            this.textBoxWebAppDSN.Size = new System.Drawing.Size(183, 20);
            this.textBoxWebAppDSN.TabIndex = 132;
            this.toolTip1.SetToolTip(this.textBoxWebAppDSN, "Use of ODBC is recommended for MS-SQL, SQLite, PgSQL, Oracle and DB2");
            // 
            // labelUrl
            // 
            this.labelUrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelUrl.AutoSize = true;
            this.labelUrl.Location = new System.Drawing.Point(13, 47);
            this.labelUrl.Name = "labelUrl";
            this.labelUrl.Size = new System.Drawing.Size(29, 13);
            this.labelUrl.TabIndex = 129;
            this.labelUrl.Text = "URL";
            // 
            // textBoxURL
            // 
            this.textBoxURL.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxURL.Location = new System.Drawing.Point(89, 44);
            this.textBoxURL.Name = "textBoxURL";
            this.textBoxURL.Size = new System.Drawing.Size(182, 20);
            this.textBoxURL.TabIndex = 130;
            this.textBoxURL.Text = "http://localhost";
            // 
            // textBoxWebAppFolder
            // 
            this.textBoxWebAppFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxWebAppFolder.Location = new System.Drawing.Point(88, 14);
            this.textBoxWebAppFolder.Name = "textBoxWebAppFolder";
            this.textBoxWebAppFolder.Size = new System.Drawing.Size(183, 20);
            this.textBoxWebAppFolder.TabIndex = 126;
            // 
            // labelWebAppFolder
            // 
            this.labelWebAppFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelWebAppFolder.AutoSize = true;
            this.labelWebAppFolder.Location = new System.Drawing.Point(12, 17);
            this.labelWebAppFolder.Name = "labelWebAppFolder";
            this.labelWebAppFolder.Size = new System.Drawing.Size(70, 13);
            this.labelWebAppFolder.TabIndex = 125;
            this.labelWebAppFolder.Text = "Source folder";
            // 
            // buttonWebAppTest
            // 
            this.buttonWebAppTest.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonWebAppTest.Location = new System.Drawing.Point(284, 43);
            this.buttonWebAppTest.Name = "buttonWebAppTest";
            this.buttonWebAppTest.Size = new System.Drawing.Size(54, 22);
            this.buttonWebAppTest.TabIndex = 128;
            this.buttonWebAppTest.Text = "Test";
            this.buttonWebAppTest.UseVisualStyleBackColor = true;
            this.buttonWebAppTest.Click += new System.EventHandler(this.buttonWebAppTest_Click);
            // 
            // buttonWebAppFolder
            // 
            this.buttonWebAppFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonWebAppFolder.Location = new System.Drawing.Point(284, 13);
            this.buttonWebAppFolder.Name = "buttonWebAppFolder";
            this.buttonWebAppFolder.Size = new System.Drawing.Size(54, 22);
            this.buttonWebAppFolder.TabIndex = 127;
            this.buttonWebAppFolder.Text = "...";
            this.buttonWebAppFolder.UseVisualStyleBackColor = true;
            this.buttonWebAppFolder.Click += new System.EventHandler(this.buttonWebAppFolder_Click);
            // 
            // tabPageNFC
            // 
            this.tabPageNFC.BackColor = System.Drawing.SystemColors.Control;
            this.tabPageNFC.Controls.Add(this.checkBoxNFC);
            this.tabPageNFC.Controls.Add(this.panelNFC);
            this.tabPageNFC.Location = new System.Drawing.Point(4, 22);
            this.tabPageNFC.Name = "tabPageNFC";
            this.tabPageNFC.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageNFC.Size = new System.Drawing.Size(482, 199);
            this.tabPageNFC.TabIndex = 5;
            this.tabPageNFC.Text = "NFC";
            // 
            // checkBoxNFC
            // 
            this.checkBoxNFC.AutoSize = true;
            this.checkBoxNFC.Location = new System.Drawing.Point(10, 10);
            this.checkBoxNFC.Name = "checkBoxNFC";
            this.checkBoxNFC.Size = new System.Drawing.Size(65, 17);
            this.checkBoxNFC.TabIndex = 140;
            this.checkBoxNFC.Text = "Enabled";
            this.checkBoxNFC.UseVisualStyleBackColor = true;
            this.checkBoxNFC.CheckedChanged += new System.EventHandler(this.checkBoxNFC_CheckedChanged);
            // 
            // panelNFC
            // 
            this.panelNFC.Controls.Add(this.NfcProgressBar);
            this.panelNFC.Controls.Add(this.buttonNfcUpload);
            this.panelNFC.Controls.Add(this.textBoxNfcRedirect);
            this.panelNFC.Controls.Add(this.labelNfcRedirect);
            this.panelNFC.Controls.Add(this.labelNfcServerAddress);
            this.panelNFC.Controls.Add(this.textBoxNfcPassword);
            this.panelNFC.Controls.Add(this.textBoxNfcUser);
            this.panelNFC.Controls.Add(this.textBoxNfcServer);
            this.panelNFC.Controls.Add(this.buttonNfcTest);
            this.panelNFC.Controls.Add(this.labelNfcPassWord);
            this.panelNFC.Controls.Add(this.labelNfcUserId);
            this.panelNFC.Location = new System.Drawing.Point(9, 31);
            this.panelNFC.Name = "panelNFC";
            this.panelNFC.Size = new System.Drawing.Size(462, 158);
            this.panelNFC.TabIndex = 144;
            this.toolTip1.SetToolTip(this.panelNFC, "Use %ID% in the URL to append the product ID");
            // 
            // NfcProgressBar
            // 
            this.NfcProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.NfcProgressBar.Location = new System.Drawing.Point(100, 124);
            this.NfcProgressBar.Name = "NfcProgressBar";
            this.NfcProgressBar.Size = new System.Drawing.Size(196, 20);
            this.NfcProgressBar.TabIndex = 167;
            // 
            // buttonNfcUpload
            // 
            this.buttonNfcUpload.Location = new System.Drawing.Point(8, 123);
            this.buttonNfcUpload.Name = "buttonNfcUpload";
            this.buttonNfcUpload.Size = new System.Drawing.Size(79, 23);
            this.buttonNfcUpload.TabIndex = 166;
            this.buttonNfcUpload.Text = "Update All";
            this.toolTip1.SetToolTip(this.buttonNfcUpload, "Redirect all linked ESLs");
            this.buttonNfcUpload.UseVisualStyleBackColor = true;
            this.buttonNfcUpload.Click += new System.EventHandler(this.buttonNfcUpload_Click);
            // 
            // textBoxNfcRedirect
            // 
            this.textBoxNfcRedirect.Location = new System.Drawing.Point(101, 87);
            this.textBoxNfcRedirect.Name = "textBoxNfcRedirect";
            this.textBoxNfcRedirect.Size = new System.Drawing.Size(343, 20);
            this.textBoxNfcRedirect.TabIndex = 164;
            // 
            // labelNfcRedirect
            // 
            this.labelNfcRedirect.AutoSize = true;
            this.labelNfcRedirect.Location = new System.Drawing.Point(5, 90);
            this.labelNfcRedirect.Name = "labelNfcRedirect";
            this.labelNfcRedirect.Size = new System.Drawing.Size(72, 13);
            this.labelNfcRedirect.TabIndex = 163;
            this.labelNfcRedirect.Text = "Redirect URL";
            // 
            // labelNfcServerAddress
            // 
            this.labelNfcServerAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelNfcServerAddress.AutoSize = true;
            this.labelNfcServerAddress.Location = new System.Drawing.Point(5, 11);
            this.labelNfcServerAddress.Name = "labelNfcServerAddress";
            this.labelNfcServerAddress.Size = new System.Drawing.Size(78, 13);
            this.labelNfcServerAddress.TabIndex = 154;
            this.labelNfcServerAddress.Text = "Server address";
            // 
            // textBoxNfcPassword
            // 
            this.textBoxNfcPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxNfcPassword.Location = new System.Drawing.Point(101, 61);
            this.textBoxNfcPassword.Name = "textBoxNfcPassword";
            this.textBoxNfcPassword.PasswordChar = '*';
            this.textBoxNfcPassword.Size = new System.Drawing.Size(195, 20);
            this.textBoxNfcPassword.TabIndex = 159;
            // 
            // textBoxNfcUser
            // 
            this.textBoxNfcUser.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxNfcUser.Location = new System.Drawing.Point(101, 34);
            this.textBoxNfcUser.Name = "textBoxNfcUser";
            this.textBoxNfcUser.Size = new System.Drawing.Size(195, 20);
            this.textBoxNfcUser.TabIndex = 157;
            // 
            // textBoxNfcServer
            // 
            this.textBoxNfcServer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxNfcServer.Location = new System.Drawing.Point(101, 8);
            this.textBoxNfcServer.Name = "textBoxNfcServer";
            this.textBoxNfcServer.Size = new System.Drawing.Size(195, 20);
            this.textBoxNfcServer.TabIndex = 155;
            this.textBoxNfcServer.Text = "http://nfc.vendor.example";
            // 
            // buttonNfcTest
            // 
            this.buttonNfcTest.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonNfcTest.Location = new System.Drawing.Point(301, 34);
            this.buttonNfcTest.Name = "buttonNfcTest";
            this.buttonNfcTest.Size = new System.Drawing.Size(69, 47);
            this.buttonNfcTest.TabIndex = 162;
            this.buttonNfcTest.Text = "Test";
            this.buttonNfcTest.UseVisualStyleBackColor = true;
            this.buttonNfcTest.Click += new System.EventHandler(this.buttonNfcTest_Click);
            // 
            // labelNfcPassWord
            // 
            this.labelNfcPassWord.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelNfcPassWord.AutoSize = true;
            this.labelNfcPassWord.Location = new System.Drawing.Point(5, 64);
            this.labelNfcPassWord.Name = "labelNfcPassWord";
            this.labelNfcPassWord.Size = new System.Drawing.Size(53, 13);
            this.labelNfcPassWord.TabIndex = 158;
            this.labelNfcPassWord.Text = "Password";
            this.labelNfcPassWord.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelNfcUserId
            // 
            this.labelNfcUserId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelNfcUserId.AutoSize = true;
            this.labelNfcUserId.Location = new System.Drawing.Point(5, 37);
            this.labelNfcUserId.Name = "labelNfcUserId";
            this.labelNfcUserId.Size = new System.Drawing.Size(43, 13);
            this.labelNfcUserId.TabIndex = 156;
            this.labelNfcUserId.Text = "User ID";
            // 
            // tabPageSqlSettings
            // 
            this.tabPageSqlSettings.BackColor = System.Drawing.SystemColors.Control;
            this.tabPageSqlSettings.Controls.Add(this.panelAdvanced);
            this.tabPageSqlSettings.Location = new System.Drawing.Point(4, 22);
            this.tabPageSqlSettings.Name = "tabPageSqlSettings";
            this.tabPageSqlSettings.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageSqlSettings.Size = new System.Drawing.Size(482, 199);
            this.tabPageSqlSettings.TabIndex = 3;
            this.tabPageSqlSettings.Text = "Advanced";
            // 
            // panelAdvanced
            // 
            this.panelAdvanced.Controls.Add(this.radioButtonPublicProductTable);
            this.panelAdvanced.Controls.Add(this.radioButtonPrivateProductTable);
            this.panelAdvanced.Controls.Add(this.comboBoxFieldSeparator2);
            this.panelAdvanced.Controls.Add(this.labelFieldSeparatorSql);
            this.panelAdvanced.Controls.Add(this.comboBoxLinkedProductsTable);
            this.panelAdvanced.Controls.Add(this.checkBoxReadOnlyLinkedProducts);
            this.panelAdvanced.Controls.Add(this.buttonLayeringSupport);
            this.panelAdvanced.Controls.Add(this.numericUpDownSqlUpdateInterval);
            this.panelAdvanced.Controls.Add(this.numericUpDownSqlPollInterval);
            this.panelAdvanced.Controls.Add(this.labelIntervalUpdate);
            this.panelAdvanced.Controls.Add(this.labelIntervalStaging);
            this.panelAdvanced.Controls.Add(this.labelCultureInfo);
            this.panelAdvanced.Controls.Add(this.comboBoxCultureInfo);
            this.panelAdvanced.Controls.Add(this.labelCurrencyField);
            this.panelAdvanced.Controls.Add(this.comboBoxSqlCurrency);
            this.panelAdvanced.Controls.Add(this.labelLinkedProductsTable);
            this.panelAdvanced.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelAdvanced.Location = new System.Drawing.Point(3, 3);
            this.panelAdvanced.Margin = new System.Windows.Forms.Padding(0);
            this.panelAdvanced.Name = "panelAdvanced";
            this.panelAdvanced.Size = new System.Drawing.Size(476, 193);
            this.panelAdvanced.TabIndex = 158;
            // 
            // radioButtonPublicProductTable
            // 
            this.radioButtonPublicProductTable.AutoSize = true;
            this.radioButtonPublicProductTable.Location = new System.Drawing.Point(256, 32);
            this.radioButtonPublicProductTable.Name = "radioButtonPublicProductTable";
            this.radioButtonPublicProductTable.Size = new System.Drawing.Size(178, 17);
            this.radioButtonPublicProductTable.TabIndex = 157;
            this.radioButtonPublicProductTable.TabStop = true;
            this.radioButtonPublicProductTable.Text = "Public product table (Read Only)";
            this.toolTip1.SetToolTip(this.radioButtonPublicProductTable, "Enable this option if the product table is shared or may not be altered");
            this.radioButtonPublicProductTable.UseVisualStyleBackColor = true;
            this.radioButtonPublicProductTable.CheckedChanged += new System.EventHandler(this.radioButtonPublicProductTable_CheckedChanged);
            // 
            // radioButtonPrivateProductTable
            // 
            this.radioButtonPrivateProductTable.AutoSize = true;
            this.radioButtonPrivateProductTable.Checked = true;
            this.radioButtonPrivateProductTable.Location = new System.Drawing.Point(256, 9);
            this.radioButtonPrivateProductTable.Name = "radioButtonPrivateProductTable";
            this.radioButtonPrivateProductTable.Size = new System.Drawing.Size(188, 17);
            this.radioButtonPrivateProductTable.TabIndex = 156;
            this.radioButtonPrivateProductTable.TabStop = true;
            this.radioButtonPrivateProductTable.Text = "Private product table (Read/Write)";
            this.toolTip1.SetToolTip(this.radioButtonPrivateProductTable, "(default) Enable this option if the ESL server has sole access to the product tab" +
        "le");
            this.radioButtonPrivateProductTable.UseVisualStyleBackColor = true;
            this.radioButtonPrivateProductTable.CheckedChanged += new System.EventHandler(this.radioButtonPrivateProductTable_CheckedChanged);
            // 
            // comboBoxFieldSeparator2
            // 
            this.comboBoxFieldSeparator2.FormattingEnabled = true;
            this.comboBoxFieldSeparator2.Items.AddRange(new object[] {
            ";",
            ",",
            "Tab",
            "|"});
            this.comboBoxFieldSeparator2.Location = new System.Drawing.Point(427, 132);
            this.comboBoxFieldSeparator2.Name = "comboBoxFieldSeparator2";
            this.comboBoxFieldSeparator2.Size = new System.Drawing.Size(39, 21);
            this.comboBoxFieldSeparator2.TabIndex = 154;
            // 
            // labelFieldSeparatorSql
            // 
            this.labelFieldSeparatorSql.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelFieldSeparatorSql.AutoSize = true;
            this.labelFieldSeparatorSql.Location = new System.Drawing.Point(255, 136);
            this.labelFieldSeparatorSql.Name = "labelFieldSeparatorSql";
            this.labelFieldSeparatorSql.Size = new System.Drawing.Size(152, 13);
            this.labelFieldSeparatorSql.TabIndex = 155;
            this.labelFieldSeparatorSql.Text = "Field separator (for CSV-import)";
            this.toolTip1.SetToolTip(this.labelFieldSeparatorSql, "Specifies field separator for importing CSV-files from the configured Input-folde" +
        "r");
            // 
            // comboBoxLinkedProductsTable
            // 
            this.comboBoxLinkedProductsTable.AutoCompleteCustomSource.AddRange(new string[] {
            "0,7",
            ",7",
            "-,7"});
            this.comboBoxLinkedProductsTable.DropDownWidth = 300;
            this.comboBoxLinkedProductsTable.FormattingEnabled = true;
            this.comboBoxLinkedProductsTable.Location = new System.Drawing.Point(366, 93);
            this.comboBoxLinkedProductsTable.Name = "comboBoxLinkedProductsTable";
            this.comboBoxLinkedProductsTable.Size = new System.Drawing.Size(100, 21);
            this.comboBoxLinkedProductsTable.TabIndex = 152;
            // 
            // checkBoxReadOnlyLinkedProducts
            // 
            this.checkBoxReadOnlyLinkedProducts.AutoSize = true;
            this.checkBoxReadOnlyLinkedProducts.Location = new System.Drawing.Point(256, 71);
            this.checkBoxReadOnlyLinkedProducts.Name = "checkBoxReadOnlyLinkedProducts";
            this.checkBoxReadOnlyLinkedProducts.Size = new System.Drawing.Size(197, 17);
            this.checkBoxReadOnlyLinkedProducts.TabIndex = 146;
            this.checkBoxReadOnlyLinkedProducts.Text = "Load only linked products in memory";
            this.toolTip1.SetToolTip(this.checkBoxReadOnlyLinkedProducts, "Enable this option if the product table is very large or read only.");
            this.checkBoxReadOnlyLinkedProducts.UseVisualStyleBackColor = true;
            this.checkBoxReadOnlyLinkedProducts.CheckedChanged += new System.EventHandler(this.checkBoxReadOnlyLinkedProducts_CheckedChanged);
            // 
            // buttonLayeringSupport
            // 
            this.buttonLayeringSupport.Location = new System.Drawing.Point(9, 133);
            this.buttonLayeringSupport.Name = "buttonLayeringSupport";
            this.buttonLayeringSupport.Size = new System.Drawing.Size(202, 23);
            this.buttonLayeringSupport.TabIndex = 145;
            this.buttonLayeringSupport.Text = "Generate column for layering support";
            this.toolTip1.SetToolTip(this.buttonLayeringSupport, "Layers can be used to show multiple products on a single ESL or pre-load multiple" +
        " images on an ESL");
            this.buttonLayeringSupport.UseVisualStyleBackColor = true;
            this.buttonLayeringSupport.Click += new System.EventHandler(this.buttonLayeringSupport_Click);
            // 
            // numericUpDownSqlUpdateInterval
            // 
            this.numericUpDownSqlUpdateInterval.Location = new System.Drawing.Point(148, 98);
            this.numericUpDownSqlUpdateInterval.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.numericUpDownSqlUpdateInterval.Minimum = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.numericUpDownSqlUpdateInterval.Name = "numericUpDownSqlUpdateInterval";
            this.numericUpDownSqlUpdateInterval.Size = new System.Drawing.Size(63, 20);
            this.numericUpDownSqlUpdateInterval.TabIndex = 142;
            this.numericUpDownSqlUpdateInterval.Value = new decimal(new int[] {
            30,
            0,
            0,
            0});
            // 
            // numericUpDownSqlPollInterval
            // 
            this.numericUpDownSqlPollInterval.Location = new System.Drawing.Point(148, 64);
            this.numericUpDownSqlPollInterval.Maximum = new decimal(new int[] {
            600,
            0,
            0,
            0});
            this.numericUpDownSqlPollInterval.Name = "numericUpDownSqlPollInterval";
            this.numericUpDownSqlPollInterval.Size = new System.Drawing.Size(63, 20);
            this.numericUpDownSqlPollInterval.TabIndex = 141;
            this.numericUpDownSqlPollInterval.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // labelIntervalUpdate
            // 
            this.labelIntervalUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelIntervalUpdate.AutoSize = true;
            this.labelIntervalUpdate.Location = new System.Drawing.Point(6, 100);
            this.labelIntervalUpdate.Name = "labelIntervalUpdate";
            this.labelIntervalUpdate.Size = new System.Drawing.Size(130, 13);
            this.labelIntervalUpdate.TabIndex = 140;
            this.labelIntervalUpdate.Text = "Update status tables (sec)";
            this.labelIntervalUpdate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelIntervalStaging
            // 
            this.labelIntervalStaging.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelIntervalStaging.AutoSize = true;
            this.labelIntervalStaging.Location = new System.Drawing.Point(7, 68);
            this.labelIntervalStaging.Name = "labelIntervalStaging";
            this.labelIntervalStaging.Size = new System.Drawing.Size(139, 13);
            this.labelIntervalStaging.TabIndex = 139;
            this.labelIntervalStaging.Text = "Process staging tables (sec)";
            this.labelIntervalStaging.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelCultureInfo
            // 
            this.labelCultureInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCultureInfo.AutoSize = true;
            this.labelCultureInfo.Location = new System.Drawing.Point(7, 41);
            this.labelCultureInfo.Name = "labelCultureInfo";
            this.labelCultureInfo.Size = new System.Drawing.Size(61, 13);
            this.labelCultureInfo.TabIndex = 138;
            this.labelCultureInfo.Text = "Culture Info";
            this.labelCultureInfo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBoxCultureInfo
            // 
            this.comboBoxCultureInfo.AutoCompleteCustomSource.AddRange(new string[] {
            "0,7",
            ",7",
            "-,7"});
            this.comboBoxCultureInfo.FormattingEnabled = true;
            this.comboBoxCultureInfo.Items.AddRange(new object[] {
            "",
            "en-GB",
            "en-US",
            "pt-BR",
            "nl-NL"});
            this.comboBoxCultureInfo.Location = new System.Drawing.Point(148, 35);
            this.comboBoxCultureInfo.Name = "comboBoxCultureInfo";
            this.comboBoxCultureInfo.Size = new System.Drawing.Size(63, 21);
            this.comboBoxCultureInfo.TabIndex = 137;
            // 
            // labelCurrencyField
            // 
            this.labelCurrencyField.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelCurrencyField.AutoSize = true;
            this.labelCurrencyField.Location = new System.Drawing.Point(6, 11);
            this.labelCurrencyField.Name = "labelCurrencyField";
            this.labelCurrencyField.Size = new System.Drawing.Size(49, 13);
            this.labelCurrencyField.TabIndex = 136;
            this.labelCurrencyField.Text = "Currency";
            // 
            // comboBoxSqlCurrency
            // 
            this.comboBoxSqlCurrency.AutoCompleteCustomSource.AddRange(new string[] {
            "0,7",
            ",7",
            "-,7"});
            this.comboBoxSqlCurrency.FormattingEnabled = true;
            this.comboBoxSqlCurrency.Items.AddRange(new object[] {
            "",
            "$",
            "\x20ac",
            "\x00a3",
            "\x00a5",
            "kr",
            "\x20a8",
            "руб"});
            this.comboBoxSqlCurrency.Location = new System.Drawing.Point(148, 8);
            this.comboBoxSqlCurrency.Name = "comboBoxSqlCurrency";
            this.comboBoxSqlCurrency.Size = new System.Drawing.Size(63, 21);
            this.comboBoxSqlCurrency.TabIndex = 135;
            // 
            // labelLinkedProductsTable
            // 
            this.labelLinkedProductsTable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelLinkedProductsTable.AutoSize = true;
            this.labelLinkedProductsTable.Location = new System.Drawing.Point(255, 97);
            this.labelLinkedProductsTable.Name = "labelLinkedProductsTable";
            this.labelLinkedProductsTable.Size = new System.Drawing.Size(112, 13);
            this.labelLinkedProductsTable.TabIndex = 153;
            this.labelLinkedProductsTable.Text = "Linked Product Table:";
            this.toolTip1.SetToolTip(this.labelLinkedProductsTable, "Contains products that are linked to ESLs (structure must be identical to the Pro" +
        "duct Table)");
            // 
            // groupBoxLabels
            // 
            this.groupBoxLabels.Controls.Add(this.buttonAddLink);
            this.groupBoxLabels.Controls.Add(this.buttonLinkFind);
            this.groupBoxLabels.Controls.Add(this.labelLinkCount);
            this.groupBoxLabels.Controls.Add(this.buttonReloadLinks);
            this.groupBoxLabels.Controls.Add(this.buttonSaveLinks);
            this.groupBoxLabels.Controls.Add(this.dataGridViewLabels);
            this.groupBoxLabels.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxLabels.Location = new System.Drawing.Point(0, 0);
            this.groupBoxLabels.Name = "groupBoxLabels";
            this.groupBoxLabels.Size = new System.Drawing.Size(478, 332);
            this.groupBoxLabels.TabIndex = 0;
            this.groupBoxLabels.TabStop = false;
            this.groupBoxLabels.Text = "Links";
            // 
            // buttonAddLink
            // 
            this.buttonAddLink.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonAddLink.Location = new System.Drawing.Point(6, 303);
            this.buttonAddLink.Name = "buttonAddLink";
            this.buttonAddLink.Size = new System.Drawing.Size(83, 23);
            this.buttonAddLink.TabIndex = 7;
            this.buttonAddLink.Text = "Add";
            this.buttonAddLink.UseVisualStyleBackColor = true;
            this.buttonAddLink.Click += new System.EventHandler(this.buttonAddLink_Click);
            // 
            // buttonLinkFind
            // 
            this.buttonLinkFind.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonLinkFind.Image = ((System.Drawing.Image)(resources.GetObject("buttonLinkFind.Image")));
            this.buttonLinkFind.Location = new System.Drawing.Point(352, 304);
            this.buttonLinkFind.Name = "buttonLinkFind";
            this.buttonLinkFind.Size = new System.Drawing.Size(47, 23);
            this.buttonLinkFind.TabIndex = 6;
            this.toolTip1.SetToolTip(this.buttonLinkFind, "Find");
            this.buttonLinkFind.UseVisualStyleBackColor = true;
            this.buttonLinkFind.Click += new System.EventHandler(this.buttonLinkFind_Click);
            // 
            // labelLinkCount
            // 
            this.labelLinkCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.labelLinkCount.Location = new System.Drawing.Point(355, 308);
            this.labelLinkCount.Name = "labelLinkCount";
            this.labelLinkCount.Size = new System.Drawing.Size(115, 13);
            this.labelLinkCount.TabIndex = 5;
            this.labelLinkCount.Text = "0 of 0";
            this.labelLinkCount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolTip1.SetToolTip(this.labelLinkCount, "Labels: (Selected/Total)");
            // 
            // buttonReloadLinks
            // 
            this.buttonReloadLinks.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonReloadLinks.Location = new System.Drawing.Point(282, 304);
            this.buttonReloadLinks.Name = "buttonReloadLinks";
            this.buttonReloadLinks.Size = new System.Drawing.Size(66, 23);
            this.buttonReloadLinks.TabIndex = 3;
            this.buttonReloadLinks.Text = "Reload";
            this.buttonReloadLinks.UseVisualStyleBackColor = true;
            this.buttonReloadLinks.Click += new System.EventHandler(this.buttonReloadLinks_Click);
            // 
            // buttonSaveLinks
            // 
            this.buttonSaveLinks.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonSaveLinks.Location = new System.Drawing.Point(212, 304);
            this.buttonSaveLinks.Name = "buttonSaveLinks";
            this.buttonSaveLinks.Size = new System.Drawing.Size(65, 23);
            this.buttonSaveLinks.TabIndex = 2;
            this.buttonSaveLinks.Text = "Save";
            this.buttonSaveLinks.UseVisualStyleBackColor = true;
            this.buttonSaveLinks.Click += new System.EventHandler(this.buttonSaveLinks_Click);
            // 
            // dataGridViewLabels
            // 
            this.dataGridViewLabels.AllowUserToAddRows = false;
            this.dataGridViewLabels.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewLabels.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewLabels.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewLabels.Location = new System.Drawing.Point(3, 19);
            this.dataGridViewLabels.Name = "dataGridViewLabels";
            this.dataGridViewLabels.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Sunken;
            this.dataGridViewLabels.Size = new System.Drawing.Size(472, 279);
            this.dataGridViewLabels.TabIndex = 0;
            this.dataGridViewLabels.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridViewLabels_CellMouseDoubleClick);
            this.dataGridViewLabels.SelectionChanged += new System.EventHandler(this.dataGridViews_SelectionChanged);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.groupBoxProductData);
            this.splitContainer1.Size = new System.Drawing.Size(982, 642);
            this.splitContainer1.SplitterDistance = 332;
            this.splitContainer1.TabIndex = 0;
            // 
            // openFileDialog
            // 
            this.openFileDialog.CheckFileExists = false;
            // 
            // buttonBrowseInput
            // 
            this.buttonBrowseInput.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonBrowseInput.Location = new System.Drawing.Point(394, 13);
            this.buttonBrowseInput.Name = "buttonBrowseInput";
            this.buttonBrowseInput.Size = new System.Drawing.Size(54, 22);
            this.buttonBrowseInput.TabIndex = 128;
            this.buttonBrowseInput.Text = "...";
            this.buttonBrowseInput.UseVisualStyleBackColor = true;
            this.buttonBrowseInput.Click += new System.EventHandler(this.buttonBrowseInput_Click);
            // 
            // buttonBrowseOutput
            // 
            this.buttonBrowseOutput.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonBrowseOutput.Location = new System.Drawing.Point(394, 38);
            this.buttonBrowseOutput.Name = "buttonBrowseOutput";
            this.buttonBrowseOutput.Size = new System.Drawing.Size(54, 22);
            this.buttonBrowseOutput.TabIndex = 129;
            this.buttonBrowseOutput.Text = "...";
            this.buttonBrowseOutput.UseVisualStyleBackColor = true;
            this.buttonBrowseOutput.Click += new System.EventHandler(this.buttonBrowseOutput_Click);
            // 
            // buttonBrowseCsvParser
            // 
            this.buttonBrowseCsvParser.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonBrowseCsvParser.Location = new System.Drawing.Point(394, 64);
            this.buttonBrowseCsvParser.Name = "buttonBrowseCsvParser";
            this.buttonBrowseCsvParser.Size = new System.Drawing.Size(54, 22);
            this.buttonBrowseCsvParser.TabIndex = 130;
            this.buttonBrowseCsvParser.Text = "...";
            this.buttonBrowseCsvParser.UseVisualStyleBackColor = true;
            this.buttonBrowseCsvParser.Click += new System.EventHandler(this.buttonBrowseCsvParser_Click);
            // 
            // DBForm
            // 
            this.Controls.Add(this.splitContainer1);
            this.Name = "DBForm";
            this.Size = new System.Drawing.Size(982, 642);
            this.Load += new System.EventHandler(this.EslDataBasesForm_Load);
            this.groupBoxProductData.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewProductData)).EndInit();
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel1.PerformLayout();
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.groupBoxConfig.ResumeLayout(false);
            this.groupBoxConfig.PerformLayout();
            this.tabControlCsv.ResumeLayout(false);
            this.tabPageCsvFolders.ResumeLayout(false);
            this.panelCSVFolders.ResumeLayout(false);
            this.panelCSVFolders.PerformLayout();
            this.tabPageFieldsCsv.ResumeLayout(false);
            this.panelCsvFields.ResumeLayout(false);
            this.panelCsvFields.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDescrField)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownFromPrice)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownIdField)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSellPrice)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBarcodeField)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownGroupField)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownDiscountField)).EndInit();
            this.tabPageSettingsCsv.ResumeLayout(false);
            this.panelSettingsCSV.ResumeLayout(false);
            this.panelSettingsCSV.PerformLayout();
            this.tabControlSql.ResumeLayout(false);
            this.tabPageSqlConnection.ResumeLayout(false);
            this.panelConnection.ResumeLayout(false);
            this.panelConnection.PerformLayout();
            this.tabPageSqlTables.ResumeLayout(false);
            this.tabPageSqlTables.PerformLayout();
            this.panelTables.ResumeLayout(false);
            this.panelTables.PerformLayout();
            this.tabPageSqlFields.ResumeLayout(false);
            this.panelFields.ResumeLayout(false);
            this.panelFields.PerformLayout();
            this.tabPageWebApp.ResumeLayout(false);
            this.tabPageWebApp.PerformLayout();
            this.tabPageNFC.ResumeLayout(false);
            this.tabPageNFC.PerformLayout();
            this.panelNFC.ResumeLayout(false);
            this.panelNFC.PerformLayout();
            this.tabPageSqlSettings.ResumeLayout(false);
            this.panelAdvanced.ResumeLayout(false);
            this.panelAdvanced.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSqlUpdateInterval)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSqlPollInterval)).EndInit();
            this.groupBoxLabels.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewLabels)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
