// ReSharper disable once CheckNamespace

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mivanix.EslControl;

namespace EslServer
{
	partial class DBForm
	{
        #region Helper Methods

        void UpdateLabelnDataCount ()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() =>
                {
                    labelLinkCount.Text = String.Format(Mivanix.EslControl.Languages.Strings.LabelCountTotal, dataGridViewLabels.SelectedRows.Count, dataGridViewLabels.RowCount);
                    labelProductCount.Text = String.Format(Mivanix.EslControl.Languages.Strings.LabelCountTotal, dataGridViewProductData.SelectedRows.Count, dataGridViewProductData.RowCount);
                }));
            }
            else
            {
                labelLinkCount.Text = String.Format(Mivanix.EslControl.Languages.Strings.LabelCountTotal, dataGridViewLabels.SelectedRows.Count, dataGridViewLabels.RowCount);
                labelProductCount.Text = String.Format(Mivanix.EslControl.Languages.Strings.LabelCountTotal, dataGridViewProductData.SelectedRows.Count, dataGridViewProductData.RowCount);
            }
        }

        #endregion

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

		#region Eventhandlers
		private void comboBoxDbFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            InitSettings( false );
        }

        private void comboBoxTables_SelectedIndexChanged(object sender, EventArgs e)
        {
            InitSqlFields();
        }

        private void buttonTestConnect_Click(object sender, EventArgs e)
        {
            if ( ! Program.DesignerMode && !MainForm.CheckAuthentication( Mivanix.EslControl.PermissionFlags.CanSave, "SQL Connection tested" ) ) return;

            try
            {
                // Test database connection
                DatabaseHelper.SqlTestConnection(textBoxServerAddress.Text, textBoxDatabase.Text, textBoxUserId.Text, textBoxPassword.Text, (DBaseType)comboBoxDbFormat.SelectedIndex);

                if ( ! DatabaseHelper.SqlConnectionResult( out string connectionResult ) )
                {
                    MessageBox.Show("SQL Connection failed. Please verify that the Database/SQL is online, the database exists, the username/password are correct and the access rights are sufficient!\r\n\r\nError: " + connectionResult, "Test failed");
                    return;
                }

                MessageBox.Show("Connection OK", Mivanix.EslControl.Languages.Strings.MessageInformation, true);

                if ( Program.DesignerMode ) return;

                // Connection OK! Save settings and update links
                UpdateSettingsOnSuccesfullTest();
            }
            catch (Exception error)
            {
                MessageBox.Show(error.Message, "Test failed", true);
            }
        }

        private void UpdateSettingsOnSuccesfullTest()
        {
            // Save selection
            Mivanix.EslControl.Properties.Settings.Default.DbFormat = comboBoxDbFormat.SelectedIndex >= 0 ? comboBoxDbFormat.SelectedIndex : 0;
            Mivanix.EslControl.Properties.Settings.Default.LogDbFormat = comboBoxDbFormat.SelectedIndex >= 0 ? comboBoxDbFormat.SelectedIndex : 0;

            if (comboBoxDbFormat.SelectedIndex != (int)DBaseType.ODBC_DSN && comboBoxDbFormat.SelectedIndex != (int)DBaseType.NFC_HTTPS && comboBoxDbFormat.SelectedIndex != (int)DBaseType.SQLite)
            {
                Mivanix.EslControl.Properties.Settings.Default.SqlServer = textBoxServerAddress.Text;
            }
            bool hasExtensionSQLite = textBoxDatabase.Text.ToLower().EndsWith(".sqlite3");
            if(comboBoxDbFormat.SelectedIndex == (int)DBaseType.SQLite)
            {
                if (!hasExtensionSQLite)
                {
                    textBoxDatabase.Text += ".sqlite3";
                }
            }
            else{
                if (hasExtensionSQLite)
                {
                    textBoxDatabase.Text = System.IO.Path.GetFileNameWithoutExtension(textBoxDatabase.Text);
                }
                Mivanix.EslControl.Properties.Settings.Default.SqlUserId = textBoxUserId.Text;
                Mivanix.EslControl.Properties.Settings.Default.SqlPassword = SecureStringExt.ToSecureString(null, textBoxPassword.Text).EncryptString();
            }
            
            Mivanix.EslControl.Properties.Settings.Default.SqlDatabase = textBoxDatabase.Text;

            LoadLinks(true);
            DatabaseHelper.ReadStatusTables();
            InitSqlTablesField();
            if (comboBoxProductTable.SelectedIndex != -1)
            {
                InitSqlFields();
            }
        }

        private void UnlinkActionCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (UnlinkActionCheckBox.Checked)
            {
                var result = MessageBox.Show("Enabling this option can cause all linked ESLs to show the default image if at any point the link/image data is deleted, missing or inaccessible. Are you sure you wish to enable this option? (Not recommended during installation, trial or test phase!)", Mivanix.EslControl.Languages.Strings.MessageWarning, MessageBoxButtons.YesNo);
                UnlinkActionCheckBox.Checked = result.Equals(DialogResult.Yes);
            }
        }

        #endregion

        private void buttonWebAppFolder_Click(object sender, EventArgs e)
        {
            var folderBrowser = new FolderBrowserDialog
            {
                Description = "Select the directory",
                RootFolder = Environment.SpecialFolder.Desktop,
                SelectedPath = Mivanix.EslControl.PathHelper.GetDirectoryPath(textBoxWebAppFolder.Text)
            };

            if (folderBrowser.ShowDialog() == DialogResult.OK)
            {
                if (!System.IO.Directory.Exists(Mivanix.EslControl.PathHelper.SetDirectoryPath(folderBrowser.SelectedPath)))
                {
                    MessageBox.Show("Directory does not exist!", Mivanix.EslControl.Languages.Strings.MessageError, true);
                    return;
                }

                textBoxWebAppFolder.Text = Mivanix.EslControl.PathHelper.SetDirectoryPath(folderBrowser.SelectedPath);
                MessageBox.Show("Make sure that the HTTP-server is running and configured to use this folder as 'Document Root'!", Mivanix.EslControl.Languages.Strings.MessageWarning, true);
            }
        }

        private void buttonWebAppTest_Click(object sender, EventArgs e)
        {
            var folder = textBoxWebAppFolder.Text;
            if (!System.IO.Directory.Exists(folder))
            {
                MessageBox.Show("Directory does not exist!", Mivanix.EslControl.Languages.Strings.MessageError, true);
                return;
            }
            try
            {
                if(System.Diagnostics.Process.GetProcessesByName("httpd").Length == 0)
                    if (MessageBox.Show("Apache HTTP service not running. Do you wish to continue?", Mivanix.EslControl.Languages.Strings.MessageWarning, MessageBoxButtons.YesNo) != DialogResult.Yes)
                        return;
            }
            catch(Exception ex) {
                MessageBox.Show("This error occurred while looking for the Apache service: " + ex.Message, Mivanix.EslControl.Languages.Strings.Error);
            }

            // Save settings
            Mivanix.EslControl.Properties.Settings.Default.OdbcDSN = checkBoxUseODBC.Checked && !string.IsNullOrEmpty(textBoxWebAppDSN.Text) ? textBoxWebAppDSN.Text : "";

            // Update webapp files
            Mivanix.EslControl.EslController.UpdatePhpConfigFiles(folder);

            // Test connection
            var path = textBoxURL.Text;

            // Open the submitted path in the default browser.
            try
            {
                System.Diagnostics.Process.Start(path);
            }
            catch (System.ComponentModel.Win32Exception win32Exception)
            {
                //An error occurred when opening the associated file.
                if (win32Exception.ErrorCode == -2147467259)
                    MessageBox.Show(win32Exception.Message, Mivanix.EslControl.Languages.Strings.MessageError, true);
            }
            catch (Exception otherException)
            {
                MessageBox.Show(otherException.Message, Mivanix.EslControl.Languages.Strings.MessageError, true);
            }
        }

        private void buttonFind_Click( object sender, EventArgs e )
        {
            var finder = new FindBox("Find Products", dataGridViewProductData, FindBox.FindMode.Products);
            try
            {
                finder.ShowDialog();
                if (finder.SelectedRowIndex >= 0)
                {
                    dataGridViewProductData.CurrentCell = dataGridViewProductData.Rows[finder.SelectedRowIndex].Cells[0];
                }
                finder.Dispose();
            }
            catch (Exception error)
            {
                EslController.LogException("Finding products crashed: " + error.Message);
            }
        }

        private void buttonLinkFind_Click(object sender, EventArgs e)
        {
            var finder = new FindBox("Find Links", dataGridViewLabels, FindBox.FindMode.Links);
            try
            {
                finder.ShowDialog();
                if (finder.SelectedRowIndex >= 0)
                {
                    dataGridViewLabels.CurrentCell = dataGridViewLabels.Rows[finder.SelectedRowIndex].Cells[0];
                }
                finder.Dispose();
            }
            catch (Exception error)
            {
                EslController.LogException("Finding links crashed: " + error.Message);
            }
        }

        private void buttonAddLink_Click(object sender, EventArgs e)
        {
            if ( ! MainForm.CheckAuthentication( Mivanix.EslControl.PermissionFlags.CanUseESLs, "Linked ESls" ) ) return;

            var linkBox = new LinkBox();
            try
            {
                linkBox.ShowDialog();
                linkBox.Dispose();
            }
            catch (Exception error)
            {
                EslController.LogException("Adding link crashed: " + error.Message);
            }
        }

        private void dataGridViewLabels_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if ( Program.DesignerMode ) return;
            string mac = null;
            string esl = null;
            string pos = null;
            string ndx = null;

            if ( ! MainForm.CheckAuthentication( Mivanix.EslControl.PermissionFlags.CanUseESLs, "Linked ESls" ) ) return;

            try
            {
                if (e.RowIndex >= 0 && e.RowIndex < dataGridViewLabels.Rows.Count)
                {
                    var selectedIndex = e.RowIndex;

                    if (dataGridViewLabels.ColumnCount >= 3)
                    {
                        mac = dataGridViewLabels.Rows[selectedIndex].Cells[0].Value.ToString();
                        esl = dataGridViewLabels.Rows[selectedIndex].Cells[1].Value.ToString();
                        pos = dataGridViewLabels.Rows[selectedIndex].Cells[2].Value.ToString();
                    }

                    if (dataGridViewLabels.ColumnCount > 3)
                    {
                        ndx = dataGridViewLabels.Rows[selectedIndex].Cells[3].Value.ToString();
                    }

                    var linkBox = new LinkBox(new EslLink(new object[] { mac, esl, pos, ndx }, 0));
                    linkBox.ShowDialog();
                    linkBox.Dispose();
                }
            }
            catch (Exception error)
            {
                EslController.LogException("Handling double-click in links view crashed: " + error.Message);
            }
        }

        #region nfc

        private void checkBoxNFC_CheckedChanged( object sender, EventArgs e )
        {
            panelNFC.Enabled = checkBoxNFC.Checked;
        }

        private void buttonNfcTest_Click( object sender, EventArgs e )
        {
	        if ( ! MainForm.CheckAuthentication( Mivanix.EslControl.PermissionFlags.CanSave, "NFC Connection tested" ) ) return;

            try
            {
                // Login
                var result = EslDatabaseWatcher.SendNfcHTTPSPost(textBoxNfcServer.Text, textBoxNfcUser.Text, textBoxNfcPassword.Text,null, null, null , out var htmlResponse );
                if ( result == System.Net.HttpStatusCode.OK && htmlResponse.ToLower().Contains( "succes" ))
                    MessageBox.Show("Connection OK", Mivanix.EslControl.Languages.Strings.MessageInformation, true);
                else
                {
                    MessageBox.Show("Connection failed", "Test failed", true);
                }
            }
            catch (Exception error)
            {
                MessageBox.Show(error.Message, "Test failed", true);
            }
        }

        private void UpdateNfcProgress(int progress)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() =>
                {
                    NfcProgressBar.Value = progress;
                }));
            }
            else
            {
                NfcProgressBar.Value = progress;
            }
        }

        private void buttonNfcUpload_Click(object sender, EventArgs e)
        {
	        if ( ! MainForm.CheckAuthentication( Mivanix.EslControl.PermissionFlags.CanSave, "NFC Upload started" ) ) return;

            var items = DatabaseHelper.IndexedLinksByMac;
            if ( items == null || items.Count == 0 )
            {
                MessageBox.Show("Nothing to upload", Mivanix.EslControl.Languages.Strings.MessageWarning, true);
                return;
            }

            try
            {
                // Login
                var result = EslDatabaseWatcher.SendNfcHTTPSPost(textBoxNfcServer.Text, textBoxNfcUser.Text, textBoxNfcPassword.Text, null, null, null, out var htmlResponse);
                if (result != System.Net.HttpStatusCode.OK || !htmlResponse.ToLower().Contains( "succes" ))
                {
                    MessageBox.Show("Connection failed", "Login failed", true);
                    return;
                }
            }
            catch (Exception error)
            {
                MessageBox.Show(error.Message, "Login failed", true);
                return;
            }

            // Save settings
            SaveSettings();

            var links = new List<EslLink>();
            foreach ( var label in items.Values )
            {
                foreach ( var link in label )
                {
                    links.Add(link);
                }
            }
                
            EslDatabaseWatcher.UploadNfcRedirectLinks(links, UpdateNfcProgress, true);
        }

        #endregion
        #region layering support

        private void buttonLayeringSupport_Click(object sender, EventArgs e)
        {
	        if ( ! MainForm.CheckAuthentication( Mivanix.EslControl.PermissionFlags.CanSave, "Enable layering" ) ) return;

            if (DatabaseHelper.ManageLayering() == true)
            {
                if (Mivanix.EslControl.Properties.Settings.Default.DbFormat > 0)
                {
                    LoadLinks(true);
                    LoadData(true);
                    InitSettings( true );
                }
                MessageBox.Show("Layering column generated.", "Generation succesfull!");
            }
            else
            {
                MessageBox.Show("Failed to generate Layering column.", "Generation unsuccesfull.");
            }
        }

        private void checkBoxReadOnlyProducts_CheckedChanged(object sender, EventArgs e)
        {
            comboBoxLinkedProductsTable.Enabled = checkBoxReadOnlyLinkedProducts.Checked;
        }

        private void checkBoxUseODBC_CheckedChanged(object sender, EventArgs e)
        {
            textBoxWebAppDSN.Enabled = checkBoxUseODBC.Checked;
        }

        private void radioButtonPrivateProductTable_CheckedChanged(object sender, EventArgs e)
        {
            radioButtonPublicProductTable.CheckedChanged -= radioButtonPublicProductTable_CheckedChanged;
            radioButtonPublicProductTable.Checked = !radioButtonPrivateProductTable.Checked;
            radioButtonPublicProductTable.CheckedChanged += radioButtonPublicProductTable_CheckedChanged;
        }

        private void radioButtonPublicProductTable_CheckedChanged(object sender, EventArgs e)
        {
            radioButtonPrivateProductTable.CheckedChanged -= radioButtonPrivateProductTable_CheckedChanged;
            radioButtonPrivateProductTable.Checked = !radioButtonPublicProductTable.Checked;
            radioButtonPrivateProductTable.CheckedChanged += radioButtonPrivateProductTable_CheckedChanged;
        }

        private void checkBoxImageInDb_CheckedChanged(object sender, EventArgs e)
        {
            comboBoxImageTable.Enabled = checkBoxImageInDb.Checked;
        }

        private void checkBoxReadOnlyLinkedProducts_CheckedChanged(object sender, EventArgs e)
        {
            bool prodEnabled = checkBoxReadOnlyLinkedProducts.Checked;
            comboBoxLinkedProductsTable.Enabled = prodEnabled;
            if (prodEnabled)
            {
                radioButtonPrivateProductTable.Checked = false;
                radioButtonPublicProductTable.Checked = true;
            }
            radioButtonPrivateProductTable.Enabled = !prodEnabled;
            radioButtonPublicProductTable.Enabled = !prodEnabled;
        }

        #endregion

        #region Template Designer specifically

        private void buttonEdit_Click(object sender, EventArgs e)
        {
            MessageBox.Show("Please use the ESL Server Application to change database settings.", "Editing disabled in ESL Template designer", true);
        }

        #endregion

        #region easycode

        private void buttonBrowseInput_Click(object sender, EventArgs e)
        {
            var folderBrowser = new FolderBrowserDialog()
            {
                Description = "Select the directory",
                RootFolder = Environment.SpecialFolder.Desktop,
                SelectedPath = Mivanix.EslControl.PathHelper.GetDirectoryPath(this.textBoxDataInput.Text)
            };

            if (folderBrowser.ShowDialog() == DialogResult.OK)
            {
                if (!System.IO.Directory.Exists(Mivanix.EslControl.PathHelper.SetDirectoryPath(folderBrowser.SelectedPath)))
                {
                    MessageBox.Show("Directory does not exist!", Mivanix.EslControl.Languages.Strings.MessageError, true);
                    return;
                }

                this.textBoxDataInput.Text = Mivanix.EslControl.PathHelper.SetDirectoryPath(folderBrowser.SelectedPath);
            }
        }

        private void buttonBrowseOutput_Click(object sender, EventArgs e)
        {
            var folderBrowser = new FolderBrowserDialog()
            {
                Description = "Select the directory",
                RootFolder = Environment.SpecialFolder.Desktop,
                SelectedPath = Mivanix.EslControl.PathHelper.GetDirectoryPath(this.textBoxDataOutput.Text)
            };

            if (folderBrowser.ShowDialog() == DialogResult.OK)
            {
                if (!System.IO.Directory.Exists(Mivanix.EslControl.PathHelper.SetDirectoryPath(folderBrowser.SelectedPath)))
                {
                    MessageBox.Show("Directory does not exist!", Mivanix.EslControl.Languages.Strings.MessageError, true);
                    return;
                }

                this.textBoxDataOutput.Text = Mivanix.EslControl.PathHelper.SetDirectoryPath(folderBrowser.SelectedPath);
            }
        }

        private void buttonBrowseCsvParser_Click(object sender, EventArgs e)
        {
            var folderBrowser = new FolderBrowserDialog()
            {
                Description = "Select the directory",
                RootFolder = Environment.SpecialFolder.Desktop,
                SelectedPath = Mivanix.EslControl.PathHelper.GetDirectoryPath(this.textBoxCsvParser.Text)
            };

            if (folderBrowser.ShowDialog() == DialogResult.OK)
            {
                if (!System.IO.Directory.Exists(Mivanix.EslControl.PathHelper.SetDirectoryPath(folderBrowser.SelectedPath)))
                {
                    MessageBox.Show("Directory does not exist!", Mivanix.EslControl.Languages.Strings.MessageError, true);
                    return;
                }

                textBoxCsvParser.Text = Mivanix.EslControl.PathHelper.SetDirectoryPath(folderBrowser.SelectedPath);
            }
        }

        #endregion
    }
}
