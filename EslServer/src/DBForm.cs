/*
 * Hosts a settings and data view for the ESL server, with one grid for label-to-product links, one
 * for product data, and configuration pages for CSV or SQL sources. The constructor wires grid
 * error logging and, in designer mode, locks the editing panels and removes the WebApp and NFC
 * tabs. On load it fills both grids and then copies the stored settings from
 * Properties.Settings.Default into the controls. The public LoadData, LoadLinks, InitSettings,
 * SuspendDataView and ResumeDataView methods can be called from any thread; off the UI thread they
 * queue their work with BeginInvoke and return before it runs. Table data comes from
 * DatabaseHelper, and failures go to EslController.LogException or a message box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Mivanix.EslControl;

namespace EslServer
{
    public partial class DBForm : UserControl
    {
        /// <summary>
        /// Parent form handed in by the constructor, stored before the designer controls are
        /// created.
        /// </summary>
        private MainForm Mainform;

        /// <summary>
        /// The fields below are the designer controls built by InitializeComponent; they are null
        /// until the constructor has called it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox groupBoxProductData;
        private System.Windows.Forms.DataGridView dataGridViewProductData;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.GroupBox groupBoxLabels;
        private System.Windows.Forms.DataGridView dataGridViewLabels;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.GroupBox groupBoxConfig;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button buttonSaveData;
        private System.Windows.Forms.Button buttonReloadData;
        private System.Windows.Forms.Button buttonReloadLinks;
        private System.Windows.Forms.Button buttonSaveLinks;
        private System.Windows.Forms.Button buttonApplySettings;
        /// <summary>
        /// Mirrors the DefaultImageOnUnlink setting; _InitSettings sets it with its change handler
        /// detached.
        /// </summary>
        private System.Windows.Forms.CheckBox UnlinkActionCheckBox;
        private System.Windows.Forms.Button buttonReset;
        /// <summary>
        /// Shows the selected and total row counts of the product grid, formatted through
        /// LabelCountTotal in SetUIStrings.
        /// </summary>
        private System.Windows.Forms.Label labelProductCount;
        private System.Windows.Forms.Label labelLinkCount;
        /// <summary>
        /// Its selected index is the stored DbFormat value; index 0 selects the CSV setup and
        /// higher indexes the SQL setup.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBoxDbFormat;
        private System.Windows.Forms.Label labelFormat;
        /// <summary>
        /// Holds the CSV pages for folders, field numbers and parsing settings, used when the
        /// format index is 0.
        /// </summary>
        private System.Windows.Forms.TabControl tabControlCsv;
        private System.Windows.Forms.TabPage tabPageCsvFolders;
        private System.Windows.Forms.Label labelDataInput;
        private System.Windows.Forms.TextBox textBoxDataInput;
        private System.Windows.Forms.Button buttonDataInput;
        private System.Windows.Forms.TextBox textBoxDataOutput;
        private System.Windows.Forms.Label labelDataOutput;
        private System.Windows.Forms.Button buttonDataOutput;
        private System.Windows.Forms.Button buttonCsvParser;
        private System.Windows.Forms.TextBox textBoxCsvParser;
        private System.Windows.Forms.Label CsvParserLabel;
        private System.Windows.Forms.TabPage tabPageFieldsCsv;
        private System.Windows.Forms.Label IdFieldLabel;
        private System.Windows.Forms.NumericUpDown numericUpDownDescrField;
        private System.Windows.Forms.Label DescriptionLabel;
        private System.Windows.Forms.NumericUpDown numericUpDownFromPrice;
        private System.Windows.Forms.NumericUpDown numericUpDownIdField;
        private System.Windows.Forms.NumericUpDown numericUpDownSellPrice;
        private System.Windows.Forms.NumericUpDown numericUpDownBarcodeField;
        private System.Windows.Forms.Label labelDiscountField;
        private System.Windows.Forms.Label GroupLabel;
        private System.Windows.Forms.Label FromPriceLabel;
        private System.Windows.Forms.Label BarcodeFieldLabel;
        private System.Windows.Forms.Label SellPriceLabel;
        private System.Windows.Forms.NumericUpDown numericUpDownGroupField;
        private System.Windows.Forms.NumericUpDown numericUpDownDiscountField;
        private System.Windows.Forms.TabPage tabPageSettingsCsv;
        private System.Windows.Forms.ComboBox comboBoxCurrency;
        private System.Windows.Forms.ComboBox comboBoxLeadingZero;
        private System.Windows.Forms.ComboBox comboBoxFieldSeparator;
        private System.Windows.Forms.ComboBox comboBoxDecimalSymbol;
        private System.Windows.Forms.Label FieldSeparatorLabel;
        private System.Windows.Forms.Label LeadingZeroLabel;
        private System.Windows.Forms.Label DecimalSymbolLabel;
        private System.Windows.Forms.Label labelCurrency;
        private System.Windows.Forms.Button buttonProductFind;
        private System.Windows.Forms.Button buttonLinkFind;
        private System.Windows.Forms.Button buttonAddLink;
        /// <summary>
        /// Holds the SQL pages for connection, tables, fields, advanced settings, WebApp and NFC;
        /// designer mode removes the last two.
        /// </summary>
        private System.Windows.Forms.TabControl tabControlSql;
        private System.Windows.Forms.TabPage tabPageSqlConnection;
        private System.Windows.Forms.Label labelSqlServer;
        private System.Windows.Forms.Label labelDatabase;
        private System.Windows.Forms.TextBox textBoxDatabase;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.TextBox textBoxUserId;
        private System.Windows.Forms.TextBox textBoxServerAddress;
        private System.Windows.Forms.Button buttonTestConnect;
        private System.Windows.Forms.Label labelPassword;
        private System.Windows.Forms.Label labelUserId;
        private System.Windows.Forms.TabPage tabPageSqlTables;
        private System.Windows.Forms.Label labelSqlActionResultsTable;
        private System.Windows.Forms.ComboBox comboBoxActionResultsTable;
        private System.Windows.Forms.Label labelSqlActionPendingTable;
        private System.Windows.Forms.ComboBox comboBoxActionPendingTable;
        private System.Windows.Forms.Label labelSqlActionStagingTable;
        private System.Windows.Forms.ComboBox comboBoxActionStagingTable;
        private System.Windows.Forms.Label labelChangeLog;
        private System.Windows.Forms.ComboBox comboBoxChangeLog;
        private System.Windows.Forms.Label labelSqlUserTable;
        private System.Windows.Forms.ComboBox comboBoxUserTable;
        private System.Windows.Forms.Label labelLogMessageTable;
        private System.Windows.Forms.ComboBox comboBoxLogMessageTable;
        private System.Windows.Forms.Label labelStagingTableLinks;
        private System.Windows.Forms.Label labelStagingTableProduct;
        private System.Windows.Forms.Label labelBaseStationTable;
        private System.Windows.Forms.ComboBox comboBoxBaseStationTable;
        private System.Windows.Forms.ComboBox comboBoxProductStagingTable;
        private System.Windows.Forms.ComboBox comboBoxLinkStagingTable;
        private System.Windows.Forms.Label labelStatusTable;
        private System.Windows.Forms.ComboBox comboBoxEslStatusTable;
        private System.Windows.Forms.Label labelTabel;
        private System.Windows.Forms.ComboBox comboBoxProductTable;
        private System.Windows.Forms.ComboBox comboBoxLinkTable;
        private System.Windows.Forms.Label labelTableLinks;
        private System.Windows.Forms.TabPage tabPageSqlFields;
        private System.Windows.Forms.ComboBox comboBoxSellPrice;
        private System.Windows.Forms.Label labelSqlSellPrice;
        private System.Windows.Forms.ComboBox comboBoxFromPrice;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labelBarcodeField;
        private System.Windows.Forms.ComboBox comboBoxBarcode;
        private System.Windows.Forms.ComboBox comboBoxGroup;
        private System.Windows.Forms.ComboBox comboBoxDescription;
        private System.Windows.Forms.ComboBox comboBoxUID;
        private System.Windows.Forms.Label labelGroupField;
        private System.Windows.Forms.Label labelUid;
        private System.Windows.Forms.Label labelDescriptionField;
        private System.Windows.Forms.TabPage tabPageSqlSettings;
        private System.Windows.Forms.ComboBox comboBoxLinkedProductsTable;
        private System.Windows.Forms.CheckBox checkBoxReadOnlyLinkedProducts;
        private System.Windows.Forms.Button buttonLayeringSupport;
        private System.Windows.Forms.NumericUpDown numericUpDownSqlUpdateInterval;
        private System.Windows.Forms.NumericUpDown numericUpDownSqlPollInterval;
        private System.Windows.Forms.Label labelIntervalUpdate;
        private System.Windows.Forms.Label labelIntervalStaging;
        private System.Windows.Forms.Label labelCultureInfo;
        private System.Windows.Forms.ComboBox comboBoxCultureInfo;
        private System.Windows.Forms.Label labelCurrencyField;
        private System.Windows.Forms.ComboBox comboBoxSqlCurrency;
        private System.Windows.Forms.Label labelLinkedProductsTable;
        private System.Windows.Forms.TabPage tabPageWebApp;
        private System.Windows.Forms.Label labelUrl;
        private System.Windows.Forms.TextBox textBoxURL;
        private System.Windows.Forms.TextBox textBoxWebAppFolder;
        private System.Windows.Forms.Label labelWebAppFolder;
        private System.Windows.Forms.Button buttonWebAppTest;
        private System.Windows.Forms.Button buttonWebAppFolder;
        private System.Windows.Forms.TabPage tabPageNFC;
        private System.Windows.Forms.CheckBox checkBoxNFC;
        private System.Windows.Forms.Panel panelNFC;
        private System.Windows.Forms.ProgressBar NfcProgressBar;
        private System.Windows.Forms.Button buttonNfcUpload;
        private System.Windows.Forms.TextBox textBoxNfcRedirect;
        private System.Windows.Forms.Label labelNfcRedirect;
        private System.Windows.Forms.Label labelNfcServerAddress;
        private System.Windows.Forms.TextBox textBoxNfcPassword;
        private System.Windows.Forms.TextBox textBoxNfcUser;
        private System.Windows.Forms.TextBox textBoxNfcServer;
        private System.Windows.Forms.Button buttonNfcTest;
        private System.Windows.Forms.Label labelNfcPassWord;
        private System.Windows.Forms.Label labelNfcUserId;
        private System.Windows.Forms.ComboBox comboBoxFieldSeparator2;
        private System.Windows.Forms.Label labelFieldSeparatorSql;
        private System.Windows.Forms.Label labelWebAppDSN;
        private System.Windows.Forms.TextBox textBoxWebAppDSN;
        /// <summary>
        /// Checked exactly when the OdbcDSN setting is non-empty, and it enables textBoxWebAppDSN
        /// alongside.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBoxUseODBC;
        private System.Windows.Forms.RadioButton radioButtonPublicProductTable;
        private System.Windows.Forms.RadioButton radioButtonPrivateProductTable;
        /// <summary>
        /// Mirrors StoreImagesInDb and gates comboBoxImageTable, which is only enabled while this
        /// box is checked.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBoxImageInDb;
        private System.Windows.Forms.Label labelImageTable;
        private System.Windows.Forms.ComboBox comboBoxImageTable;
        private System.Windows.Forms.ComboBox comboBoxBandwidth;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// These panels group the editable configuration so designer mode can disable each page
        /// with a single Enabled flag.
        /// </summary>
        private System.Windows.Forms.Panel panelConnection;
        private System.Windows.Forms.Panel panelTables;
        private System.Windows.Forms.Panel panelFields;
        private System.Windows.Forms.Panel panelAdvanced;
        private System.Windows.Forms.Panel panelCSVFolders;
        private System.Windows.Forms.Panel panelCsvFields;
        private System.Windows.Forms.Panel panelSettingsCSV;
        /// <summary>
        /// Hidden by default in the designer layout and made visible only in designer mode.
        /// </summary>
        private System.Windows.Forms.Button buttonEdit;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.TextBox textBoxCsvExtensions;
        private System.Windows.Forms.Label labelCsvExtensions;
        private System.Windows.Forms.Button buttonBrowseCsvParser;
        private System.Windows.Forms.Button buttonBrowseOutput;
        private System.Windows.Forms.Button buttonBrowseInput;

        /// <summary>
        /// Mainform is stored first, then InitializeComponent builds the controls, and only after
        /// that can the DataError handlers attach, because the grids are null before that call. In
        /// designer mode everything that writes links, data or settings is disabled, leaving the
        /// grids to be browsed.
        /// </summary>
        public DBForm(MainForm parent)
        {
            Mainform = parent;

            InitializeComponent();

            dataGridViewLabels.DataError += dataGridViewLabels_DataError;
            dataGridViewProductData.DataError += dataGridViewProductData_DataError;

            if (Program.DesignerMode)
            {
                // Disabling a panel disables every child control, so whole settings pages become
                // read-only without touching each field.
                panelConnection.Enabled = false;
                comboBoxDbFormat.Enabled = false;
                UnlinkActionCheckBox.Enabled = false;
                buttonSaveLinks.Enabled = false;
                buttonAddLink.Enabled = false;
                buttonSaveData.Enabled = false;
                panelFields.Enabled = false;
                panelTables.Enabled = false;
                panelAdvanced.Enabled = false;
                // The edit button is the one control that designer mode turns on instead of off.
                buttonEdit.Visible = true;
                panelCsvFields.Enabled = false;
                panelCSVFolders.Enabled = false;
                panelSettingsCSV.Enabled = false;
                // Removing the pages from the tab control's Controls collection makes the WebApp
                // and NFC settings unreachable in designer mode, not just disabled.
                tabControlSql.Controls.Remove(tabPageWebApp);
                tabControlSql.Controls.Remove(tabPageNFC);
            }
        }

        /// <summary>
        /// Grid data errors, such as a typed value that cannot be converted to the column type,
        /// land here. ThrowException is cleared so the error does not propagate, and the column and
        /// row are logged, e.g. column 2, row 5 gives "( 2, 5) " followed by the message.
        /// </summary>
        void dataGridViewLabels_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            e.ThrowException = false;
            EslController.LogException("Exception dataGridViewLabels: ( " + e.ColumnIndex + ", " + e.RowIndex + ") " + e.Exception.Message);
        }

        /// <summary>
        /// Same handling as the links grid, with a log prefix naming the product grid.
        /// </summary>
        void dataGridViewProductData_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            e.ThrowException = false;
            EslController.LogException("Exception dataGridViewProducts: ( " + e.ColumnIndex + ", " + e.RowIndex + ") " + e.Exception.Message);
        }

        /// <summary>
        /// Copies the localized texts from Languages.Strings into labels, buttons and group boxes,
        /// so it can be called again after the language changes. The two count labels show counts
        /// from the moment of the call.
        /// </summary>
        public void SetUIStrings()
        {
            // setup
            groupBoxConfig.Text = Languages.Strings.GroupBoxSetup;
            labelFormat.Text = Languages.Strings.LabelDbFormat;
            labelDataInput.Text = Languages.Strings.LabelInputFolder;
            labelDataOutput.Text = Languages.Strings.LabelOutputFolder;
            CsvParserLabel.Text = Languages.Strings.LabelCsvParser;

            //csv data field numbers
            IdFieldLabel.Text = Languages.Strings.LabelUidField;
            BarcodeFieldLabel.Text = Languages.Strings.LabelBarcodeField;
            DescriptionLabel.Text = Languages.Strings.LabelDescriptionField;
            GroupLabel.Text = Languages.Strings.LabelGroupField;
            FromPriceLabel.Text = Languages.Strings.LabelFromPriceField;
            SellPriceLabel.Text = Languages.Strings.LabelSelPriceField;
            labelDiscountField.Text = Languages.Strings.LabelDiscountField;

            //csv settings
            labelCurrency.Text = Languages.Strings.LabelCurrency;
            FieldSeparatorLabel.Text = Languages.Strings.LabelFieldSeparator;
            // The SQL pages reuse the field separator text with a suffix, because that separator
            // applies to CSV import even under an SQL format.
            labelFieldSeparatorSql.Text = Languages.Strings.LabelFieldSeparator + " (for CSV-import)";
            DecimalSymbolLabel.Text = Languages.Strings.LabelDecimalSymbol;
            LeadingZeroLabel.Text = Languages.Strings.LabelLeadingZero;

            // sql
            labelSqlServer.Text = Languages.Strings.LabelSqlServer;
            labelUserId.Text = Languages.Strings.LabelUserId;
            labelPassword.Text = Languages.Strings.LabelPassword;
            // The database label depends on the stored formats. An SQLite flat data format or an
            // SQLite log format shows "Data Source", Firebird shows "Data file", and any other
            // format shows the localized database label. The SQLite check runs first, so it wins
            // when both conditions hold.
            if (Properties.Settings.Default.DbFormat == (Decimal)SqlType.SqLiteFlat || Properties.Settings.Default.LogDbFormat == (Decimal)SqlType.SqLiteLog)
                labelDatabase.Text = "Data Source";
            else if (Properties.Settings.Default.DbFormat == (Decimal)SqlType.Firebird)
                labelDatabase.Text = "Data file";
            else
                labelDatabase.Text = Languages.Strings.LabelDatabase;

            // sql tables
            labelTabel.Text = Languages.Strings.LabelProductTables;
            labelStagingTableProduct.Text = Languages.Strings.LabelStagingTableProduct;
            labelTableLinks.Text = Languages.Strings.LabelLinkTables;
            labelStagingTableLinks.Text = Languages.Strings.LabelStagingTableLinks;
            labelStatusTable.Text = Languages.Strings.LabelEslStatusTable;
            labelBaseStationTable.Text = Languages.Strings.LabelBaseStationTable;
            labelLogMessageTable.Text = Languages.Strings.LabelLogMessageTable;

            // sql fields
            labelUid.Text = Languages.Strings.LabelUidField;
            labelDescriptionField.Text = Languages.Strings.LabelDescriptionField;
            labelGroupField.Text = Languages.Strings.LabelGroupField;
            labelCurrencyField.Text = Languages.Strings.LabelCurrency;
            labelCultureInfo.Text = Languages.Strings.LabelCultureInfo;

            // buttons
            buttonApplySettings.Text = Languages.Strings.ButtonApply;
            buttonReset.Text = Languages.Strings.ButtonReset;
            UnlinkActionCheckBox.Text = Languages.Strings.CheckBoxUnlinkAction;

            // links
            groupBoxLabels.Text = Languages.Strings.GroupBoxLinks;
            buttonSaveLinks.Text = Languages.Strings.ButtonSaveChanges;
            buttonReloadLinks.Text = Languages.Strings.ButtonReload;
            buttonAddLink.Text = Languages.Strings.ButtonAdd;
            // LabelCountTotal receives the number of selected rows as its first argument and the
            // total row count as its second, e.g. 3 selected of 120 rows.
            labelLinkCount.Text = String.Format(Languages.Strings.LabelCountTotal, dataGridViewLabels.SelectedRows.Count, dataGridViewLabels.RowCount);
            toolTip1.SetToolTip(labelLinkCount, Languages.Strings.ToolTipLabels);

            // product data
            tabPageFieldsCsv.Text = Languages.Strings.LabelFieldNumbers;


            // A format above 0 is an SQL source; with LoadOnlyLinkedProducts set, the group title
            // gains a "(Linked) " prefix to show the grid holds only linked products.
            if (Properties.Settings.Default.DbFormat > 0 && Properties.Settings.Default.LoadOnlyLinkedProducts)
            {
                groupBoxProductData.Text = "(Linked) " + Languages.Strings.GroupBoxProductData;
            }
            else
            {
                groupBoxProductData.Text = Languages.Strings.GroupBoxProductData;
            }

            buttonSaveData.Text = Languages.Strings.ButtonSaveChanges;
            buttonReloadData.Text = Languages.Strings.ButtonReload;
            labelProductCount.Text = String.Format(Languages.Strings.LabelCountTotal, dataGridViewProductData.SelectedRows.Count, dataGridViewProductData.RowCount);
            toolTip1.SetToolTip(labelProductCount, Languages.Strings.ToolTipProductData);
        }

        /// <summary>
        /// In designer mode both grids are reloaded from the source (reload true), otherwise they
        /// bind to the tables DatabaseHelper already holds. InitSettings(true) runs last so the
        /// format combo is set from the stored settings.
        /// </summary>
        private void EslDataBasesForm_Load(object sender, EventArgs e)
        {
            if (Program.DesignerMode)
            {
                LoadLinks(true);
                LoadData(true);
            }
            else
            {
                LoadLinks(false);
                LoadData(false);
            }

            InitSettings(true);
        }

        /// <summary>
        /// Off the UI thread the load is posted with BeginInvoke and this method returns at once,
        /// so callers cannot rely on the grid being filled when it returns.
        /// </summary>
        public void LoadData(Boolean reload)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() =>
                {
                    _LoadData(reload);
                }));
                return;
            }
            _LoadData(reload);
        }


        /// <summary>
        /// Same thread marshalling as LoadData, for the links grid.
        /// </summary>
        public void LoadLinks(Boolean reload)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() =>
                {
                    _LoadLinks(reload);
                }));
                return;
            }
            _LoadLinks(reload);
        }

        /// <summary>
        /// Binds the links grid to DatabaseHelper.ReloadLinks() when reload is true, otherwise to
        /// DatabaseHelper.LinkTable. Layout is suspended during binding and always resumed in the
        /// finally block. An InvalidOperationException is only logged, while any other error is
        /// logged and also shown in a message box, but only for an explicit reload.
        /// </summary>
        private void _LoadLinks(Boolean reload)
        {
            try
            {
                // Clearing the DataSource first drops the old binding before the new table is
                // attached.
                dataGridViewLabels.DataSource = null;
                dataGridViewLabels.SuspendLayout();

                DataTable linkTable = reload ? DatabaseHelper.ReloadLinks() : DatabaseHelper.LinkTable;

                dataGridViewLabels.DataSource = linkTable;
                // With a null table the grid stays empty and the column sizing and counts are
                // skipped.
                if (linkTable != null)
                {
                    // When the table has a Layer column, the fourth grid column by position is
                    // sized to fit all of its cells.
                    if (dataGridViewLabels.Columns.Contains("Layer"))
                    {
                        dataGridViewLabels.Columns[3].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    }
                    UpdateLabelnDataCount();
                }
            }
            catch (InvalidOperationException opE)
            {
                EslController.LogException("Loading links: " + opE.Message);
            }
            catch (Exception ex)
            {
                EslController.LogException("Loading links: " + ex.Message);
                if (reload) MessageBox.Show(ex.Message, Languages.Strings.MessageLoadingLinks);
            }
            finally
            {
                dataGridViewLabels.ResumeLayout();
            }
        }

        /// <summary>
        /// Forces both grids to lay out again without rebinding their data.
        /// </summary>
        public void UpdateDataGridViews()
        {
            dataGridViewLabels.PerformLayout();
            dataGridViewProductData.PerformLayout();
        }

        /// <summary>
        /// Binds the product grid to DatabaseHelper.ReloadProductData() or to
        /// DatabaseHelper.ProductTable, then sorts it ascending by the ID column. The sort sits in
        /// its own try, so a failed sort is only logged and the counts still update. An outer
        /// InvalidOperationException is logged, and any other error is shown in a message box
        /// whether or not reload is true.
        /// </summary>
        private void _LoadData(Boolean reload)
        {
            try
            {
                dataGridViewProductData.DataSource = null;
                dataGridViewProductData.SuspendLayout();

                DataTable productTable = reload ? DatabaseHelper.ReloadProductData() : DatabaseHelper.ProductTable;

                dataGridViewProductData.DataSource = productTable;

                try
                {
                    // A format of 0 or less means CSV, where the ID is a field number used as a
                    // column position. For example, IdFieldNr 0 sorts on the first column, and
                    // IdFieldNr 7 with only 5 columns skips the sort.
                    if (Properties.Settings.Default.DbFormat <= 0)
                    {
                        if (Properties.Settings.Default.IdFieldNr >= 0 && Properties.Settings.Default.IdFieldNr < dataGridViewProductData.Columns.Count)
                            dataGridViewProductData.Sort(dataGridViewProductData.Columns[(int)Properties.Settings.Default.IdFieldNr], ListSortDirection.Ascending);
                    }
                    else
                    {
                        // For SQL formats the ID is a column name, and the sort runs only when the
                        // grid has a column by that name.
                        if(dataGridViewProductData.Columns.Contains(Properties.Settings.Default.SqlIdField))
                            dataGridViewProductData.Sort(dataGridViewProductData.Columns[Properties.Settings.Default.SqlIdField], ListSortDirection.Ascending);
                    }
                }
                catch (Exception ex)
                {
                    EslController.LogException("Loading data: " + ex.Message);
                }

                UpdateLabelnDataCount();
            }
            catch (InvalidOperationException opE)
            {
                EslController.LogException("Loading data: " + opE.Message);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Languages.Strings.MessageLoadingProducts);
            }
            finally
            {
                dataGridViewProductData.ResumeLayout();
            }
        }

        /// <summary>
        /// Disables both grids, from any thread. ResumeDataView turns them back on, and the two
        /// calls are meant to be paired around work that changes the underlying tables.
        /// </summary>
        public void SuspendDataView()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() =>
                {
                    dataGridViewLabels.Enabled = false;
                    dataGridViewProductData.Enabled = false;
                }));
                return;
            }
            dataGridViewLabels.Enabled = false;
            dataGridViewProductData.Enabled = false;
        }

        /// <summary>
        /// Counterpart of SuspendDataView; off the UI thread the re-enable is queued and takes
        /// effect later.
        /// </summary>
        public void ResumeDataView()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() =>
                {
                    dataGridViewLabels.Enabled = true;
                    dataGridViewProductData.Enabled = true;
                }));
                return;
            }
            dataGridViewLabels.Enabled = true;
            dataGridViewProductData.Enabled = true;
        }

        /// <summary>
        /// GetChanges returns null when the link table has no added, modified or deleted rows. In
        /// that case the user is asked whether to process the links anyway, and any answer but Yes
        /// returns without saving. Otherwise, or on Yes, DatabaseHelper.SaveLinks(true) runs. Any
        /// exception is shown to the user and logged.
        /// </summary>
        private void SaveLinks()
        {
            try
            {
                var changes = DatabaseHelper.LinkTable.GetChanges();
                if (changes == null)
                {
                    if (MessageBox.Show(Languages.Strings.MessageNothingToSave + ". " + Languages.Strings.MessageReprocessLinks, Languages.Strings.MessageWarning, MessageBoxButtons.YesNo) != DialogResult.Yes) return;
                }

                DatabaseHelper.SaveLinks(true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Languages.Strings.MessageSavingLinks, true);
                EslController.LogException(ex.Message);
            }
        }

        /// <summary>
        /// Delegates the product save to DatabaseHelper.SaveData and shows and logs any exception
        /// instead of letting it propagate.
        /// </summary>
        private void SaveData()
        {
            try
            {
                DatabaseHelper.SaveData();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Languages.Strings.MessageSavingProducts, true);
                EslController.LogException(ex.Message);
            }
        }

        /// <summary>
        /// Re-reads product data from the source rather than rebinding the existing table.
        /// </summary>
        private void button_Import_Click(object sender, EventArgs e)
        {
            LoadData(true);
        }

        /// <summary>
        /// Validates link cells before they are committed. Columns 0 and 2 must not be empty, and
        /// column 1 must hold a single-character label variant known to EslVariantInfo. Setting
        /// e.Cancel keeps focus in the cell and the row shows the error text. The uncommitted new
        /// row is skipped.
        /// </summary>
        private void dataGridViewLabels_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            DataGridView view = (DataGridView)sender;
            if (view.Rows[e.RowIndex].IsNewRow) { return; }

            try
            {
                if (e.ColumnIndex == 0 || e.ColumnIndex == 2)
                {
                    // The error text is cleared before each check so that a corrected value
                    // removes an earlier error.
                    view.Rows[e.RowIndex].ErrorText = "";
                    if (String.IsNullOrEmpty((string)e.FormattedValue))
                    {
                        e.Cancel = true;
                        view.Rows[e.RowIndex].ErrorText = "Value may not be empty!";
                    }
                }
                else if (e.ColumnIndex == 1 && e.FormattedValue is string) // label variant
                {
                    view.Rows[e.RowIndex].ErrorText = "";
                    var s = ((string)e.FormattedValue).Trim();
                    EslVariant variant = EslVariant.UNKNOWN;
                    // Only one-character codes are looked up. A trimmed value such as "AB" stays
                    // UNKNOWN and is rejected, as is an empty string.
                    if (s.Length == 1) variant = EslVariantInfo.Info(s).Variant;
                    if (variant == EslVariant.UNKNOWN)
                    {
                        e.Cancel = true;
                        view.Rows[e.RowIndex].ErrorText = "Wrong label variant!";
                    }
                }
            }
            catch (Exception ex) {
            }
        }

        /// <summary>
        /// Same thread marshalling as LoadData; off the UI thread the settings are applied later.
        /// </summary>
        public void InitSettings(bool reset)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() =>
                {
                    _InitSettings(reset);
                }));
                return;
            }
            _InitSettings(reset);
        }
        
        /// <summary>
        /// With reset true, the format combo is first set from the stored DbFormat. With reset
        /// false, its current selection is kept and decides which settings page is filled. Any
        /// failure is logged and the remaining controls keep their previous values.
        /// </summary>
        private void _InitSettings(bool reset)
        {
            try
            {
                if (reset)
                {
                    // The change handler is detached while the index is set in code, so restoring
                    // the stored format does not fire the handler that reacts to a user changing
                    // formats.
                    comboBoxDbFormat.SelectedIndexChanged -= new System.EventHandler(this.comboBoxDbFormat_SelectedIndexChanged);
                    // database
                    if (comboBoxDbFormat.Items.Count > Properties.Settings.Default.DbFormat)
                        comboBoxDbFormat.SelectedIndex = (int)Properties.Settings.Default.DbFormat;
                    comboBoxDbFormat.SelectedIndexChanged += new System.EventHandler(this.comboBoxDbFormat_SelectedIndexChanged);
                }

                // database
                if (comboBoxDbFormat.SelectedIndex <= 0)
                {
                    InitCsvSettings();
                }
                else
                {
                    InitSqlSettings();
                }

                // WebApp
                textBoxWebAppFolder.Text = Properties.Settings.Default.WebAppFolderSql;
                textBoxURL.Text = Properties.Settings.Default.WebAppURL;

                // The links grid is read-only in designer mode.
                dataGridViewLabels.ReadOnly = Program.DesignerMode;
                // An empty DSN turns ODBC off and clears the DSN box; a stored DSN turns it on and
                // shows it.
                if (String.IsNullOrEmpty(Properties.Settings.Default.OdbcDSN))
                {
                    textBoxWebAppDSN.Enabled = false;
                    checkBoxUseODBC.Checked = false;
                    textBoxWebAppDSN.Text = "";
                }
                else
                {
                    textBoxWebAppDSN.Enabled = true;
                    checkBoxUseODBC.Checked = true;
                    textBoxWebAppDSN.Text = Properties.Settings.Default.OdbcDSN;
                }

                // NFC
                checkBoxNFC.CheckedChanged -= new System.EventHandler(checkBoxNFC_CheckedChanged);
                checkBoxNFC.Checked = Properties.Settings.Default.NfcEnabled;
                checkBoxNFC.CheckedChanged += new System.EventHandler(checkBoxNFC_CheckedChanged);

                checkBoxImageInDb.CheckedChanged -= new System.EventHandler(checkBoxImageInDb_CheckedChanged);
                checkBoxImageInDb.Checked = Properties.Settings.Default.StoreImagesInDb;
                checkBoxImageInDb.CheckedChanged += new System.EventHandler(checkBoxImageInDb_CheckedChanged);

                comboBoxImageTable.Enabled = checkBoxImageInDb.Checked;

                // The NFC panel follows the stored setting directly, since the checkbox handler
                // was detached when its value was set.
                panelNFC.Enabled = Properties.Settings.Default.NfcEnabled;
                textBoxNfcServer.Text = Properties.Settings.Default.NfcServerAddress;
                textBoxNfcUser.Text = Properties.Settings.Default.NfcUserName;
                // The stored NfcPassword goes through DecryptString and then ToInsecureString to
                // produce the text shown in the box.
                textBoxNfcPassword.Text = Properties.Settings.Default.NfcPassword.DecryptString().ToInsecureString();
                textBoxNfcRedirect.Text = Properties.Settings.Default.NfcRedirectURL;

                // unlink action
                UnlinkActionCheckBox.CheckedChanged -= new System.EventHandler(UnlinkActionCheckBox_CheckedChanged);
                // Restores the unlink behaviour from DefaultImageOnUnlink, again with the handler
                // detached during the assignment.
                UnlinkActionCheckBox.Checked = Properties.Settings.Default.DefaultImageOnUnlink;
                UnlinkActionCheckBox.CheckedChanged += new System.EventHandler(UnlinkActionCheckBox_CheckedChanged);
            }
            catch (Exception e)
            {
                EslController.LogException("InitSettings: " + e.Message);
            }
        }
    }
}
