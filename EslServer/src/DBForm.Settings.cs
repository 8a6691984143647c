/*
 * Loads the stored database settings into the form's controls and writes edited values back to the
 * same settings store. Initialisation has two modes: InitSqlSettings shows the SQL tab set and
 * InitCsvSettings shows the CSV tab set. SaveSettings picks the matching save routine from the
 * selected format index, then saves the ODBC, image and NFC values and persists everything with a
 * single Save call. InitSqlTablesField must run before InitSqlFields, because the field boxes are
 * built from the columns of whichever product table the first call selected. The button handlers
 * check the caller's permission before they save, link or reload anything.
 */
using Mivanix.EslControl;
using Mivanix.EslControl.Languages;
using System;
using System.Configuration;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Management;
using System.Security.Principal;
using System.Security.AccessControl;
using System.ServiceModel;
using System.ServiceProcess;
using System.Windows.Forms;
using EslControl = Mivanix.EslControl;

namespace EslServer
{
    public partial class DBForm : UserControl
    {
        #region SQL
        
        /// <summary>
        /// Shows the SQL tab control and fills it from the settings. Table and field combo boxes
        /// are filled last because they depend on the database-format selection and on the stored
        /// table names.
        /// </summary>
        private void InitSqlSettings()
        {
            tabControlCsv.Visible = false;
            tabControlSql.Visible = true;

            if (!Program.DesignerMode)
            {
                // The WebApp and NFC pages are shared by both tab controls. Adding a WinForms
                // control to another parent's collection moves it there, so these pages leave the
                // CSV tab control. The Contains checks stop a second add when the pages are
                // already here.
                if (!tabControlSql.Controls.Contains(tabPageWebApp))
                {
                    tabControlSql.Controls.Add(tabPageWebApp);
                }
                if (!tabControlSql.Controls.Contains(tabPageNFC))
                {
                    tabControlSql.Controls.Add(tabPageNFC);
                }
            }
            comboBoxSqlCurrency.Text = EslControl.Properties.Settings.Default.CurrencySymbol;
            comboBoxCultureInfo.Text = EslControl.Properties.Settings.Default.SqlCultureInfo;
            // InitNumericUpDown clamps values the control cannot hold, so a damaged stored
            // interval cannot make this assignment throw.
            InitNumericUpDown(numericUpDownSqlPollInterval, EslControl.Properties.Settings.Default.SqlProcessStagingInterval);
            InitNumericUpDown(numericUpDownSqlUpdateInterval, EslControl.Properties.Settings.Default.SqlUpdateIntervalStatusTables);

            this.checkBoxReadOnlyLinkedProducts.Checked = EslControl.Properties.Settings.Default.LoadOnlyLinkedProducts;
            // When only linked products are loaded, the product table is forced read-only in the
            // in-memory settings, so the radio button below always shows that combination. The
            // value is persisted only when SaveSettings later runs.
            if (EslControl.Properties.Settings.Default.LoadOnlyLinkedProducts)
            {
                EslControl.Properties.Settings.Default.ReadOnlyProductTable = true;
            }
            this.radioButtonPublicProductTable.Checked = EslControl.Properties.Settings.Default.ReadOnlyProductTable;
            this.comboBoxLinkedProductsTable.Enabled = this.checkBoxReadOnlyLinkedProducts.Checked;
            // Editing product rows is blocked while only linked products are shown, and always in
            // designer mode.
            this.dataGridViewProductData.ReadOnly = EslControl.Properties.Settings.Default.LoadOnlyLinkedProducts || Program.DesignerMode;
            // The "(Linked)" prefix applies only to SQL formats (DbFormat above zero). CSV mode
            // always shows the plain title.
            if (EslControl.Properties.Settings.Default.DbFormat > 0 && EslControl.Properties.Settings.Default.LoadOnlyLinkedProducts)
            {
                groupBoxProductData.Text = "(Linked) " + Strings.GroupBoxProductData;
            }
            else
            {
                groupBoxProductData.Text = Strings.GroupBoxProductData;
            }
            // The branch follows the format combo box's current selection, not the stored
            // DbFormat, so switching the combo box and re-running this method re-labels the
            // controls before anything is saved.
            if (comboBoxDbFormat.SelectedIndex == (int)DBaseType.SQLite)
            {
                labelDatabase.Text = "Data file";
                textBoxServerAddress.Enabled = false;
                textBoxServerAddress.Text = "";

                // The lower-cased check adds the suffix only when it is missing. For example, a
                // stored "shop" becomes "shop.sqlite3", while "Shop.SQLITE3" is shown unchanged.
                if (!EslControl.Properties.Settings.Default.SqlDatabase.ToLower().EndsWith(".sqlite3"))
                {
                    textBoxDatabase.Text = EslControl.Properties.Settings.Default.SqlDatabase + ".sqlite3";
                }
                else
                {
                    textBoxDatabase.Text = EslControl.Properties.Settings.Default.SqlDatabase;
                }
                textBoxUserId.Text = "";
                textBoxUserId.Enabled = false;
                textBoxPassword.Text = "";
                textBoxPassword.Enabled = false;
            }
            else
            {
                // Removes the SQLite file suffix when another format is chosen. For example,
                // "shop.sqlite3" is shown as "shop". Only the exact lower-case suffix is tested
                // here.
                textBoxDatabase.Text = EslControl.Properties.Settings.Default.SqlDatabase.EndsWith(".sqlite3") ? Path.GetFileNameWithoutExtension(EslControl.Properties.Settings.Default.SqlDatabase) : EslControl.Properties.Settings.Default.SqlDatabase;
                textBoxUserId.Text = EslControl.Properties.Settings.Default.SqlUserId;
                // The stored password is encrypted and is decrypted to plain text only to fill the
                // password box. SaveSqlSettings encrypts it again before storing.
                textBoxPassword.Text = EslControl.Properties.Settings.Default.SqlPassword.DecryptString().ToInsecureString();

                textBoxUserId.Enabled = true;
                textBoxPassword.Enabled = true;
                // Oracle and ODBC take no server address; the database box holds the data source.
                if (comboBoxDbFormat.SelectedIndex == (int)DBaseType.Oracle || comboBoxDbFormat.SelectedIndex == (int)DBaseType.ODBC_DSN)
                {
                    textBoxServerAddress.Enabled = false;
                    textBoxServerAddress.Text = "";
                    labelDatabase.Text = "Data Source";
                }
                else
                {
                    textBoxServerAddress.Enabled = true;
                    textBoxServerAddress.Text = EslControl.Properties.Settings.Default.SqlServer;
                    labelDatabase.Text = Strings.LabelDatabase;
                }
                // Clears any tooltip on the database box for the server-based formats.
                toolTip1.SetToolTip(textBoxDatabase, "");
            }
            // Bandwidth index 0 means ForwardPolls is on and index 1 means it is off.
            // SaveSqlSettings reads the combo box back with the same mapping.
            comboBoxBandwidth.SelectedIndex = EslControl.Properties.Settings.Default.ForwardPolls ? 0 : 1;
            // Both an unset separator (0) and a tab show item 2. Any other character is matched by
            // exact text, e.g. ';' selects the ";" item. If no item matches, FindStringExact
            // returns -1 and the selection is cleared.
            if (EslControl.Properties.Settings.Default.FieldSeparator == 0 || EslControl.Properties.Settings.Default.FieldSeparator == '\t')
            {
                comboBoxFieldSeparator2.SelectedIndex = 2;
            }
            else
            {

                comboBoxFieldSeparator2.SelectedIndex = comboBoxFieldSeparator2.FindStringExact("" + EslControl.Properties.Settings.Default.FieldSeparator);
            }
            // Table boxes are filled first, since InitSqlFields reads the product table name
            // chosen there.
            InitSqlTablesField();
            InitSqlFields();
        }

        /// <summary>
        /// CSV counterpart of InitSqlSettings. It shows the CSV tab control, moves the shared
        /// WebApp and NFC pages into it, and loads folders, the parser path and column numbers from
        /// the settings.
        /// </summary>
        private void InitCsvSettings()
        {
            tabControlCsv.Visible = true;
            tabControlSql.Visible = false;

            if(!Program.DesignerMode)
            { 
                if (!tabControlCsv.Controls.Contains(tabPageWebApp))
                {
                    tabControlCsv.Controls.Add(tabPageWebApp);
                }
                if (!tabControlCsv.Controls.Contains(tabPageNFC))
                {
                    tabControlCsv.Controls.Add(tabPageNFC);
                }
            }
            textBoxDataInput.Text = EslControl.Properties.Settings.Default.InputFolder;
            textBoxDataOutput.Text = EslControl.Properties.Settings.Default.OutputFolder;
            textBoxCsvParser.Text = EslControl.Properties.Settings.Default.DatabaseParserUtilFile;

            // Each column number goes through InitNumericUpDown, so an out-of-range stored number
            // shows the control's minimum instead of throwing.
            InitNumericUpDown(numericUpDownBarcodeField, EslControl.Properties.Settings.Default.BarcodeFieldNr);
            InitNumericUpDown(numericUpDownIdField, EslControl.Properties.Settings.Default.IdFieldNr);
            InitNumericUpDown(numericUpDownDescrField, EslControl.Properties.Settings.Default.DescriptionFieldNr);
            InitNumericUpDown(numericUpDownGroupField, EslControl.Properties.Settings.Default.GroupFieldNr);
            InitNumericUpDown(numericUpDownFromPrice, EslControl.Properties.Settings.Default.FromPriceFieldNr);
            InitNumericUpDown(numericUpDownSellPrice, EslControl.Properties.Settings.Default.SellPriceFieldNr);
            InitNumericUpDown(numericUpDownDiscountField, EslControl.Properties.Settings.Default.DiscountFieldNr);


            // The decimal symbol is matched by exact item text. An unmatched symbol leaves the
            // combo box with no selection, and SaveCsvSettings then stores '0'.
            comboBoxDecimalSymbol.SelectedIndex = comboBoxDecimalSymbol.FindStringExact("" + EslControl.Properties.Settings.Default.DecimalSymbol);
            if (EslControl.Properties.Settings.Default.FieldSeparator == 0 || EslControl.Properties.Settings.Default.FieldSeparator == '\t')
            {
                comboBoxFieldSeparator.SelectedIndex = 2;
            }
            else
            {

                comboBoxFieldSeparator.SelectedIndex = comboBoxFieldSeparator.FindStringExact("" + EslControl.Properties.Settings.Default.FieldSeparator);
            }
            // Maps the stored leading-zero character to an item: '-' selects item 2, '\0' selects
            // item 1, and any other character selects item 0. SaveCsvSettings reverses this,
            // storing '\0' for an item whose text starts with ','.
            switch (EslControl.Properties.Settings.Default.LeadingZero)
            {
                case '-':
                    comboBoxLeadingZero.SelectedIndex = 2;
                    break;
                case '\0':
                    comboBoxLeadingZero.SelectedIndex = 1;
                    break;
                default:
                    comboBoxLeadingZero.SelectedIndex = 0;
                    break;
            }
            comboBoxCurrency.Text = EslControl.Properties.Settings.Default.CurrencySymbol;
            textBoxCsvExtensions.Text = EslControl.Properties.Settings.Default.CsvExtensions;
            groupBoxProductData.Text = Strings.GroupBoxProductData;
            // In CSV mode the product grid is editable except in designer mode. The linked-only
            // rule used for SQL does not apply here.
            dataGridViewProductData.ReadOnly = Program.DesignerMode;
            // The button is enabled exactly when DatabaseHelper.SupportsLayers is false.
            this.button1.Enabled = !DatabaseHelper.SupportsLayers;
        }
        /// <summary>
        /// Assigning a NumericUpDown value outside Minimum..Maximum throws
        /// ArgumentOutOfRangeException, so out-of-range values fall back to Minimum. For example,
        /// with a range of 1..100, a stored 0 or 250 shows as 1, while 30 shows as 30.
        /// </summary>
        private void InitNumericUpDown(NumericUpDown numUD, decimal value)
        {
            if (value >= numUD.Minimum && value <= numUD.Maximum)
            {
                numUD.Value = value;
            }
            else
            {
                numUD.Value = numUD.Minimum;
            }
        }

        /// <summary>
        /// Copies control values into the shared settings object and persists them with one Save
        /// call at the end. If any step throws, the outer catch logs the message and Save is never
        /// reached, but values already assigned stay changed in memory.
        /// </summary>
        private void SaveSettings()
        {
            try
            {
                // A selected index of -1 (nothing chosen) is stored as 0, which the test below
                // treats as CSV. Any positive index is treated as an SQL format.
                EslControl.Properties.Settings.Default.DbFormat = (decimal)(comboBoxDbFormat.SelectedIndex >= 0 ? comboBoxDbFormat.SelectedIndex : 0);
                if (EslControl.Properties.Settings.Default.DbFormat <= 0)
                {
                    SaveCsvSettings();
                }
                else
                {
                    SaveSqlSettings();
                }

                // For the ODBC format the connection is tested and the detected type is recorded.
                // For every other format, OdbcDSN comes from the web-app DSN box only when the
                // ODBC checkbox is ticked and the box is not empty; otherwise it is cleared.
                if (EslControl.Properties.Settings.Default.DbFormat == (decimal)DBaseType.ODBC_DSN)
                {
                    SaveOdbcSettings();
                }
                else
                {
                    EslControl.Properties.Settings.Default.OdbcDSN = checkBoxUseODBC.Checked && !string.IsNullOrEmpty(textBoxWebAppDSN.Text) ? textBoxWebAppDSN.Text : "";
                    // For SQL formats, SaveSqlSettings has just set LogDbFormat to DbFormat, so
                    // OdbcFormat ends up equal to the current format. In CSV mode it copies
                    // whatever LogDbFormat already held.
                    EslControl.Properties.Settings.Default.OdbcFormat = EslControl.Properties.Settings.Default.LogDbFormat;
                }

                EslControl.Properties.Settings.Default.DefaultImageOnUnlink = UnlinkActionCheckBox.Checked;
                EslControl.Properties.Settings.Default.StoreImagesInDb = checkBoxImageInDb.Checked;
                // The image table box stays usable only while images are stored in the database.
                comboBoxImageTable.Enabled = checkBoxImageInDb.Checked;

                EslControl.Properties.Settings.Default.NfcEnabled = checkBoxNFC.Checked;
                EslControl.Properties.Settings.Default.NfcServerAddress = textBoxNfcServer.Text;
                EslControl.Properties.Settings.Default.NfcUserName = textBoxNfcUser.Text;
                // The NFC password is encrypted before storing, in the same way as the SQL
                // password.
                EslControl.Properties.Settings.Default.NfcPassword = SecureStringExt.ToSecureString(null, textBoxNfcPassword.Text).EncryptString();
                EslControl.Properties.Settings.Default.NfcRedirectURL = textBoxNfcRedirect.Text;
                EslControl.Properties.Settings.Default.WebAppFolderSql = textBoxWebAppFolder.Text;
                EslControl.Properties.Settings.Default.WebAppURL = textBoxURL.Text;

                // Redirect links are uploaded before Save; a failure here is logged and the
                // settings are still saved.
                if (EslControl.Properties.Settings.Default.NfcEnabled)
                {
                    try
                    {
                        EslDatabaseWatcher.UploadNfcRedirectLinks(null, null, true);
                    }
                    catch (Exception uploadEx)
                    {
                        EslController.LogException("SaveSettings: " + uploadEx.Message);
                    }
                }
                // One Save persists every value assigned above, including those set by the CSV,
                // SQL or ODBC save routines.
                EslControl.Properties.Settings.Default.Save();

            }
            catch (Exception ex)
            {
                EslController.LogException("SaveSettings: " + ex.Message);
            }
        }

        /// <summary>
        /// Writes the selected table names and column names into settings, then the separator,
        /// currency, intervals, server, database and credentials. Table boxes with no items are
        /// skipped. Those boxes are empty when InitSqlTablesField could not connect, so the stored
        /// table names are kept rather than replaced by unverified text.
        /// </summary>
        private void SaveSqlSettings()
        {
            var list = new TablesAndSettings(this).List;
                
            foreach (var pair in list)
            {
                if (pair.TableBox.Items.Count == 0)
                {
                    continue;
                }
                // Settings are found by matching PropertyValues by name, so one loop serves every
                // table box. A name with no matching setting writes nothing.
                foreach (SettingsPropertyValue p in EslControl.Properties.Settings.Default.PropertyValues)
                {
                    if (p.Name.Equals(pair.Setting))
                    {
                        p.PropertyValue = pair.TableBox.Text;
                    }
                }
            }
            // fields
            var fieldList = new BoxSettingList[]
            {
                new BoxSettingList(comboBoxBarcode, nameof(EslControl.Properties.Settings.Default.SqlBarcodeField), EslControl.Properties.Settings.Default.SqlBarcodeField),
                new BoxSettingList(comboBoxUID, nameof(EslControl.Properties.Settings.Default.SqlIdField), EslControl.Properties.Settings.Default.SqlIdField),
                new BoxSettingList(comboBoxDescription, nameof(EslControl.Properties.Settings.Default.SqlDescriptionField), EslControl.Properties.Settings.Default.SqlDescriptionField),
                new BoxSettingList(comboBoxGroup, nameof(EslControl.Properties.Settings.Default.SqlGroupField), EslControl.Properties.Settings.Default.SqlGroupField),
                new BoxSettingList(comboBoxFromPrice, nameof(EslControl.Properties.Settings.Default.SqlFromPriceField), EslControl.Properties.Settings.Default.SqlGroupField),
                new BoxSettingList(comboBoxSellPrice, nameof(EslControl.Properties.Settings.Default.SqlSellPriceField), EslControl.Properties.Settings.Default.SqlSellPriceField)
            };
            // A field setting is written only when an item is selected. Text typed into the box
            // that is not a listed column is ignored, and so is a box left empty because no
            // product table was set.
            foreach(var pair in fieldList)
            {
                if (pair.TableBox.SelectedItem != null)
                {
                    foreach (SettingsPropertyValue p in EslControl.Properties.Settings.Default.PropertyValues)
                    {
                        if (p.Name.Equals(pair.Setting))
                        {
                            p.PropertyValue = pair.TableBox.SelectedItem.ToString();
                        }
                    }
                }
            }
            // Index 0 is the "<None>" entry added by InitSqlFields, so the barcode field is stored
            // as empty. InitSqlFields maps an empty value back to index 0.
            if (comboBoxBarcode.SelectedItem != null  && comboBoxBarcode.SelectedIndex == 0)
            { 
                EslControl.Properties.Settings.Default.SqlBarcodeField = "";
            }
            // If no item is selected, ';' is stored. An item whose text contains "Tab" stores
            // '\t'. Any other item stores its first character, e.g. "," gives ','.
            if (comboBoxFieldSeparator2.SelectedItem == null)
            {
                EslControl.Properties.Settings.Default.FieldSeparator = ';';
            }
            else if (comboBoxFieldSeparator2.SelectedItem.ToString().Contains("Tab"))
            {
                EslControl.Properties.Settings.Default.FieldSeparator = '\t';
            }
            else
            {
                EslControl.Properties.Settings.Default.FieldSeparator = comboBoxFieldSeparator2.SelectedItem.ToString()[0];
            }
            // LogDbFormat follows the SQL format. SaveSettings later copies it into OdbcFormat for
            // formats other than ODBC.
            EslControl.Properties.Settings.Default.LogDbFormat = EslControl.Properties.Settings.Default.DbFormat;

            // Warns when either status table box is filled and differs from its stored name.
            // Because && binds tighter than ||, each box is tested on its own. The warning does
            // not stop the save.
            if (!string.IsNullOrEmpty(comboBoxEslStatusTable.Text) && !comboBoxEslStatusTable.Text.Equals(EslControl.Properties.Settings.Default.SqlEslStatusTable)   || 
                !string.IsNullOrEmpty(comboBoxBaseStationTable.Text) && !comboBoxBaseStationTable.Text.Equals(EslControl.Properties.Settings.Default.SqlBaseStationTable) )
            {
                MessageBox.Show("Changing the Status tables requires a restart from the application and reprocessing of the Links", Strings.MessageWarning);
            }
            EslControl.Properties.Settings.Default.CurrencySymbol = comboBoxSqlCurrency.Text;
            EslControl.Properties.Settings.Default.SqlCultureInfo = comboBoxCultureInfo.Text;
            EslControl.Properties.Settings.Default.SqlProcessStagingInterval = numericUpDownSqlPollInterval.Value;
            EslControl.Properties.Settings.Default.SqlUpdateIntervalStatusTables = numericUpDownSqlUpdateInterval.Value;
            EslControl.Properties.Settings.Default.LoadOnlyLinkedProducts = checkBoxReadOnlyLinkedProducts.Checked;
            EslControl.Properties.Settings.Default.ReadOnlyProductTable = radioButtonPublicProductTable.Checked;

            // The server address is stored only when the format index is not 3, 4 or 6. For those
            // indices the previously stored server stays as it was.
            if (comboBoxDbFormat.SelectedIndex != 3 && comboBoxDbFormat.SelectedIndex != 6 && comboBoxDbFormat.SelectedIndex != 4)
            {
                EslControl.Properties.Settings.Default.SqlServer = textBoxServerAddress.Text;
            }
            // Normalises the SQLite suffix before saving. With SQLite, "shop" becomes
            // "shop.sqlite3". With any other format, "shop.sqlite3" becomes "shop". The check is
            // lower-cased, so "SHOP.SQLITE3" counts as having the suffix.
            bool hasExtension = textBoxDatabase.Text.ToLower().EndsWith(".sqlite3");
            if (comboBoxDbFormat.SelectedIndex == (int)DBaseType.SQLite)
            {
                if (!hasExtension)
                {
                    textBoxDatabase.Text += ".sqlite3";
                }
            }
            else
            {
                if (hasExtension)
                {
                    textBoxDatabase.Text = Path.GetFileNameWithoutExtension(textBoxDatabase.Text);
                }
                // Credentials are saved only for server formats. For SQLite the boxes are cleared
                // and disabled, so the stored user and password are left untouched.
                EslControl.Properties.Settings.Default.SqlUserId = textBoxUserId.Text;
                EslControl.Properties.Settings.Default.SqlPassword = SecureStringExt.ToSecureString(null, textBoxPassword.Text).EncryptString();
            }
            EslControl.Properties.Settings.Default.SqlDatabase = textBoxDatabase.Text;
            EslControl.Properties.Settings.Default.ForwardPolls = comboBoxBandwidth.SelectedIndex == 0;
        }

        /// <summary>
        /// Reads the server, database and credentials that SaveSqlSettings has just stored, so it
        /// must run after that method. If the test connection succeeds, it records the detected
        /// connection type and, when no DSN is set yet, uses the database name as the DSN. If the
        /// test fails, both values stay as they were.
        /// </summary>
        static void SaveOdbcSettings()
        {
            DatabaseHelper.SqlTestConnection(EslControl.Properties.Settings.Default.SqlServer, EslControl.Properties.Settings.Default.SqlDatabase, EslControl.Properties.Settings.Default.SqlUserId, EslControl.Properties.Settings.Default.SqlPassword.DecryptString().ToInsecureString(), (DBaseType)(int)EslControl.Properties.Settings.Default.DbFormat);
            if (DatabaseHelper.SqlConnectionResult(out var ex))
            {
                EslControl.Properties.Settings.Default.OdbcFormat = (int)DatabaseHelper.SqlConnectionType;
                if (string.IsNullOrEmpty(EslControl.Properties.Settings.Default.OdbcDSN))
                {
                    EslControl.Properties.Settings.Default.OdbcDSN = EslControl.Properties.Settings.Default.SqlDatabase;
                }
            }
        }


        /// <summary>
        /// Copies the CSV folders, parser path, column numbers, symbols and separators into
        /// settings. The numeric controls already hold values within their ranges, so no clamping
        /// is needed here.
        /// </summary>
        private void SaveCsvSettings()
        {
            EslControl.Properties.Settings.Default.InputFolder = textBoxDataInput.Text;
            EslControl.Properties.Settings.Default.OutputFolder = textBoxDataOutput.Text;
            EslControl.Properties.Settings.Default.DatabaseParserUtilFile = textBoxCsvParser.Text;

            EslControl.Properties.Settings.Default.BarcodeFieldNr = numericUpDownBarcodeField.Value;
            EslControl.Properties.Settings.Default.IdFieldNr = numericUpDownIdField.Value;
            EslControl.Properties.Settings.Default.DescriptionFieldNr = numericUpDownDescrField.Value;
            EslControl.Properties.Settings.Default.GroupFieldNr = numericUpDownGroupField.Value;
            EslControl.Properties.Settings.Default.FromPriceFieldNr = numericUpDownFromPrice.Value;
            EslControl.Properties.Settings.Default.SellPriceFieldNr = numericUpDownSellPrice.Value;
            EslControl.Properties.Settings.Default.DiscountFieldNr = numericUpDownDiscountField.Value;

            // Stores the first character of the selected decimal item, or '0' when nothing is
            // selected.
            EslControl.Properties.Settings.Default.DecimalSymbol = comboBoxDecimalSymbol.SelectedItem != null ? comboBoxDecimalSymbol.SelectedItem.ToString()[0] : '0';
            EslControl.Properties.Settings.Default.CurrencySymbol = comboBoxCurrency.Text;
            EslControl.Properties.Settings.Default.CsvExtensions = textBoxCsvExtensions.Text;
            if (comboBoxFieldSeparator.SelectedItem == null)
            {
                EslControl.Properties.Settings.Default.FieldSeparator = ';';
            }
            else if (comboBoxFieldSeparator.SelectedItem.ToString().Contains("Tab"))
            {
                EslControl.Properties.Settings.Default.FieldSeparator = '\t';
            }
            else
            {
                EslControl.Properties.Settings.Default.FieldSeparator = comboBoxFieldSeparator.SelectedItem.ToString()[0];
            }
            if (comboBoxLeadingZero.SelectedItem == null)
            {
                EslControl.Properties.Settings.Default.LeadingZero = '0';
            }
            else
            {
                // An item whose text starts with ',' is stored as '\0', which InitCsvSettings
                // shows as item 1. Any other item is stored as its first character.
                EslControl.Properties.Settings.Default.LeadingZero = comboBoxLeadingZero.SelectedItem.ToString()[0] == ',' ? '\0' : comboBoxLeadingZero.SelectedItem.ToString()[0];
            }
            // CSV mode always stores ForwardPolls as on, whatever the SQL bandwidth box shows.
            EslControl.Properties.Settings.Default.ForwardPolls = true;
        }

        /// <summary>
        /// Rebuilds every table combo box from the connected database's table and view names. The
        /// boxes are cleared first, so when the last connection result is negative they stay empty.
        /// SaveSqlSettings reads empty boxes as "keep the stored names".
        /// </summary>
        public void InitSqlTablesField()
        {
            var list = new TablesAndSettings(this).List;
            foreach (var pair in list)
            {
                pair.TableBox.Items.Clear();
            }
            if (!DatabaseHelper.SqlConnectionResult(out var ex))
            {
                return;
            }

            try
            {
                // Both schema calls use the format combo box's current index, so they query the
                // provider the user has selected, not necessarily the stored one.
                DataTable tableSchema = DatabaseHelper.GetSqlSchema((DBaseType)comboBoxDbFormat.SelectedIndex, "Tables");
                DataTable viewSchema = DatabaseHelper.GetSqlSchema((DBaseType)comboBoxDbFormat.SelectedIndex, "Views");
                var items = new List<object>();
                foreach (DataRow row in tableSchema.Rows)
                {
                    items.Add(row["TABLE_NAME"].ToString());
                }
                // The view schema names its column differently by provider. Rows that have neither
                // TABLE_NAME nor VIEW_NAME are skipped.
                foreach (DataRow row in viewSchema.Rows)
                {
                    // Sqlserver
                    if (viewSchema.Columns.Contains("TABLE_NAME"))
                    {
                        items.Add(row["TABLE_NAME"].ToString());
                    }
                    // Oledb for csv and excel
                    else if (viewSchema.Columns.Contains("VIEW_NAME"))
                    {
                        items.Add(row["VIEW_NAME"].ToString());
                    }
                }

                // First time we call the control, show all Tables / Views
                foreach (var pair in list)
                {
                    // Every box receives the same combined list of tables and views.
                    pair.TableBox.Items.AddRange(items.ToArray());
                }

                // Now set the selected item of each table box
                comboBoxProductTable.SelectedIndexChanged -= comboBoxTables_SelectedIndexChanged;    // dont reload columns when changing Product table
                // Restores each stored name in three steps. An exact item match is tried first,
                // then a case-insensitive FindStringExact match, and otherwise the name is written
                // as text. For example, a stored "products" with an item "Products" is selected by
                // the second branch, while an unlisted name still appears in the box.
                foreach (var pair in list)
                {
                    if (pair.TableBox.Items.Contains(pair.Value))
                    {
                        pair.TableBox.SelectedIndex = pair.TableBox.Items.IndexOf(pair.Value);
                    }
                    // Case insensitive, so it is a little less verbose when the user selected a table he is not allowed to use
                    else if (pair.TableBox.FindStringExact(pair.Value) >= 0)
                    {
                        pair.TableBox.SelectedIndex = pair.TableBox.FindStringExact(pair.Value);
                    }
                    else
                    {
                        pair.TableBox.Text = pair.Value;
                    }
                }
                // Reattaching the handler here means only later user changes of the product table
                // reload the column lists.
                comboBoxProductTable.SelectedIndexChanged += comboBoxTables_SelectedIndexChanged;
            }
            catch (Exception ex2)
            {
                EslController.LogException(ex2.Message);
            }
        }
        
        /// <summary>
        /// Refills the six field boxes with the product table's column names and selects the stored
        /// columns. Barcode, group, from-price and sell-price get a leading "&lt;None&gt;" item;
        /// UID and description do not, so they can only map to a real column. With no product table
        /// name, all boxes stay empty.
        /// </summary>
        public void InitSqlFields()
        {
            comboBoxBarcode.Items.Clear();
            comboBoxUID.Items.Clear();
            comboBoxGroup.Items.Clear();
            comboBoxDescription.Items.Clear();
            comboBoxFromPrice.Items.Clear();
            comboBoxSellPrice.Items.Clear();
            if (string.IsNullOrEmpty(comboBoxProductTable.Text))
            {
                return;
            }
            comboBoxFromPrice.Items.Add("<None>");
            comboBoxSellPrice.Items.Add("<None>");
            comboBoxGroup.Items.Add("<None>");
            comboBoxBarcode.Items.Add("<None>");
            try
            {
                // The table is loaded only for its column list, using the currently selected
                // format.
                foreach (DataColumn col in DatabaseHelper.GetSqlTable(comboBoxProductTable.Text, (DBaseType)comboBoxDbFormat.SelectedIndex).Columns)
                {
                    comboBoxBarcode.Items.Add(col.ColumnName);
                    comboBoxUID.Items.Add(col.ColumnName);
                    comboBoxGroup.Items.Add(col.ColumnName);
                    comboBoxDescription.Items.Add(col.ColumnName);
                    comboBoxFromPrice.Items.Add(col.ColumnName);
                    comboBoxSellPrice.Items.Add(col.ColumnName);
                }
                // An empty stored barcode selects "<None>". For the other boxes, an unmatched
                // stored name gives -1, which leaves no selection, and SaveSqlSettings then keeps
                // the stored value.
                if (string.IsNullOrEmpty(EslControl.Properties.Settings.Default.SqlBarcodeField))
                {
                    comboBoxBarcode.SelectedIndex = 0;
                }
                else
                {
                    comboBoxBarcode.SelectedIndex = comboBoxBarcode.FindStringExact(EslControl.Properties.Settings.Default.SqlBarcodeField);
                }
                comboBoxUID.SelectedIndex = comboBoxUID.FindStringExact(EslControl.Properties.Settings.Default.SqlIdField);
                comboBoxGroup.SelectedIndex = comboBoxGroup.FindStringExact(EslControl.Properties.Settings.Default.SqlGroupField);
                comboBoxDescription.SelectedIndex = comboBoxDescription.FindStringExact(EslControl.Properties.Settings.Default.SqlDescriptionField);
                comboBoxFromPrice.SelectedIndex = comboBoxFromPrice.FindStringExact(EslControl.Properties.Settings.Default.SqlFromPriceField);
                comboBoxSellPrice.SelectedIndex = comboBoxSellPrice.FindStringExact(EslControl.Properties.Settings.Default.SqlSellPriceField);
            }
            catch (Exception ex)
            {
                EslController.LogException(ex.Message);
            }
        }
        #endregion SQL

        /// <summary>
        /// Folder and file button event handler for the input folder, output folder and CSV parser
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpenFolder_Click(object sender, EventArgs e)
        {
            // One handler serves three buttons, told apart by sender. Folder text passes through
            // PathHelper.GetDirectoryPath before a dialog opens. The chosen path passes through
            // SetDirectoryPath before it is shown.
            FolderBrowserDialog fbd = new FolderBrowserDialog
            {
                Description = @"Select the directory"
            };
            if (sender == buttonDataInput)
            {
                fbd.SelectedPath = EslControl.PathHelper.GetDirectoryPath(textBoxDataInput.Text);
                if (fbd.ShowDialog() == DialogResult.OK)
                {
                    textBoxDataInput.Text = EslControl.PathHelper.SetDirectoryPath(fbd.SelectedPath);
                }
            }
            if (sender == buttonDataOutput)
            {
                fbd.SelectedPath = EslControl.PathHelper.GetDirectoryPath(textBoxDataOutput.Text);
                if (fbd.ShowDialog() == DialogResult.OK)
                {
                    textBoxDataOutput.Text = EslControl.PathHelper.SetDirectoryPath(fbd.SelectedPath);
                }
            }
            if (sender == buttonCsvParser)
            {
                openFileDialog.DefaultExt = "exe";
                openFileDialog.Filter = @"CSV Parser .Exe|*.exe";
                // The parser dialog starts in the current parser's folder. If that folder does not
                // exist, it starts in the process's current directory.
                var path = EslControl.PathHelper.GetDirectoryPath(Path.GetDirectoryName(textBoxCsvParser.Text));
                if (!Directory.Exists(path))
                {
                    path = Directory.GetCurrentDirectory();
                }
                openFileDialog.InitialDirectory = path;
                openFileDialog.FileName = textBoxCsvParser.Text;
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // The result is rebuilt from the converted folder plus the chosen file name,
                    // so the file name itself is never passed through PathHelper.
                    var filePath = EslControl.PathHelper.SetDirectoryPath(Path.GetDirectoryName(openFileDialog.FileName));
                    textBoxCsvParser.Text = Path.Combine(filePath, Path.GetFileName(openFileDialog.FileName));
                }
            }
        }

        /// <summary>
        /// Apply changes button click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonApplySettings_Click(object sender, EventArgs e)
        {
            // Settings are saved first, then connection settings are applied. An apply error is
            // shown and logged, but the PHP config update and the component reload still run. If
            // permission is refused, InitSettings(true) reloads the controls and discards the
            // unsaved edits.
            if (MainForm.CheckAuthentication(EslControl.PermissionFlags.EditSettings, "Database settings changed"))
            {
                SaveSettings();
                try
                {
                    DatabaseHelper.ApplyConnectionSettings();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Strings.MessageError, true);
                    EslController.LogException($"Applying SQL settings: " + ex.Message);
                }
                // so the user doesn't have to re-enter them later
                EslController.UpdatePhpConfigFiles(EslControl.Properties.Settings.Default.WebAppFolderSql);
                // Reload the sql tables and fields, seems to be required after changing credentials
                Mainform.ReInitializeComponents();
            }
            else
            {
                InitSettings(true);
            }
        }

        /// <summary>
        /// Save links button click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonSaveLinks_Click(object sender, EventArgs e)
        {
            // Links are saved only with the link-editing permission. A refusal leaves the grid and
            // its edits as they are.
            if (MainForm.CheckAuthentication(EslControl.PermissionFlags.EditLinks, "Links saved/changed"))
            {
                SaveLinks();
            }
        }

        /// <summary>
        /// Save product data button click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonSaveData_Click(object sender, EventArgs e)
        {
            // Product data is saved only with the product-editing permission. A refusal leaves the
            // edits in place.
            if (MainForm.CheckAuthentication(EslControl.PermissionFlags.EditProducts, "Product data saved/changed"))
            {
                SaveData();
            }
        }

        private void buttonReloadLinks_Click(object sender, EventArgs e)
        {
            // Reloads the link grid from its source. The argument is passed as true, as with the
            // data reload below.
            LoadLinks(true);
        }

        private void buttonReloadData_Click(object sender, EventArgs e)
        {
            LoadData(true);
        }
        /// <summary>
        /// The reset button reloads every control from the stored settings, the same path used
        /// after a refused Apply.
        /// </summary>
        private void OnSetupResetButtonPressed(object sender, EventArgs e)
        {
            InitSettings(true);
        }

        /// <summary>
        /// Links the i-th selected label row to the i-th selected product row by copying the
        /// product's ID cell into the label row's first cell. Nothing happens without a selection
        /// or when the two selection counts differ. CSV mode uses the configured ID field number as
        /// the cell index. SQL mode uses the ordinal of the configured ID column in the product
        /// table.
        /// </summary>
        private void LinkButtonClicked(object sender, EventArgs e)
        {
            if (!MainForm.CheckAuthentication(EslControl.PermissionFlags.EditLinks, "Linked ESL to product"))
            {
                return;
            }
            try
            {
                var labelSelection = dataGridViewLabels.SelectedRows;
                var productSelection = dataGridViewProductData.SelectedRows;
                var table = DatabaseHelper.LinkTable;
                // For example, three labels and two products selected returns without linking
                // anything.
                if (labelSelection.Count == 0 || labelSelection.Count != productSelection.Count)
                {
                    return;
                }
                int idIndex;
                if (EslControl.Properties.Settings.Default.DbFormat <= 0) 
                {
                    idIndex = (int)EslControl.Properties.Settings.Default.IdFieldNr;
                }
                else
                {
                    if (string.IsNullOrEmpty(EslControl.Properties.Settings.Default.SqlIdField))
                    {
                        MessageBox.Show("ID field not configured", Strings.MessageError, true);
                        return;
                    }
                    else if (!DatabaseHelper.ProductTable.Columns.Contains(EslControl.Properties.Settings.Default.SqlIdField))
                    {
                        MessageBox.Show(EslControl.Properties.Settings.Default.SqlIdField + " unknown column", Strings.MessageError, true);
                        return;
                    }

                    // If the ID field is missing from the settings or from the product table, the
                    // method shows an error and returns before changing any row.
                    idIndex = DatabaseHelper.ProductTable.Columns[EslControl.Properties.Settings.Default.SqlIdField].Ordinal;
                }

                for (int i = 0; i < labelSelection.Count; i++)
                {
                    DataGridViewRow r = productSelection[i];
                    DataGridViewRow labelRow = labelSelection[i];
                    labelRow.Cells[0].Value = r.Cells[idIndex].Value;
                    
                    // The data row is found by the label grid row's Index. SetModified is only
                    // allowed on Unchanged rows, so AcceptChanges runs first; it also turns an
                    // Added row into Unchanged. The row is then marked Modified and the ID is
                    // written again after the commit.
                    if (table.Rows[labelSelection[i].Index].RowState == DataRowState.Unchanged || table.Rows[labelSelection[i].Index].RowState == DataRowState.Added )
                    {
                        table.Rows[labelSelection[i].Index].AcceptChanges();
                        table.Rows[labelSelection[i].Index].SetModified();
                        labelRow.Cells[0].Value = r.Cells[idIndex].Value;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Strings.MessageError, true);
            }
        }
        /// <summary>
        /// Update labels and datacount in accordance with selection in both datagridviews.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridViews_SelectionChanged(object sender, EventArgs e)
        {
            // Each selection change in either grid refreshes the selection and data count labels.
            UpdateLabelnDataCount();
        }
    }
}
