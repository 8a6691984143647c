/*
 * Lists the base stations held by EslNetworkController and lets an operator add, configure, reset,
 * scan, update and remove them. A background thread started in the constructor calls UpdateList
 * about once a second. UpdateList hands _UpdateList to the UI thread, which re-tags each row from
 * the controller's list and drops untagged rows. Rows are keyed by the station's IP string, and
 * SelectedBaseStation turns the selected row's key back into a station object for the per-station
 * handlers. Selecting a row fills the configuration fields from the database row, Apply writes
 * them back, Reset restores them from the station, and EslBaseStationForm_Closing must be called
 * to stop the refresh thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.Net;
using Mivanix.EslControl;
using Mivanix.EslControl.Languages;
using System.Data;
using System.Drawing;

namespace EslServer
{
    /// <summary>
    /// Besides the designer controls, the class holds the refresh thread and its stop flag, the
    /// station whose firmware update was started from the Open button, and the last instance of
    /// each dialog.
    /// </summary>
    public class EslBaseStationForm : UserControl
    {
        /// <summary>
        /// Runs DoBaseStationList; EslBaseStationForm_Closing interrupts it and waits until it is
        /// no longer alive.
        /// </summary>
        private Thread BaseStationListThread;
        /// <summary>
        /// volatile because the UI thread clears it in EslBaseStationForm_Closing while the refresh
        /// thread reads it on each pass; the flag makes that write visible to the loop.
        /// </summary>
        private volatile bool running;
        /// <summary>
        /// Set by OnFirmwareOpenButtonClicked once a file is chosen and cleared by DoUpdateBar on
        /// success or failure; while it is set, the next Open click stops and restarts this station
        /// first.
        /// </summary>
        private EslBaseStation FirmwareUpdateStation;
        /// <summary>
        /// Each dialog field keeps the last instance so it can still be read after ShowDialog
        /// returns; opening the same dialog again disposes the previous one first.
        /// </summary>
        private DiscoverBox Discover;
        private RfScan Scan;
        private ReactivateBox ReactivateBox;
        private DeactivateBox Deactivate;
        /// <summary>
        /// Built on the first right-click over a row and reused after that.
        /// </summary>
        private ContextMenu DeleteContextMenu;

        #region UI Elements

        private SplitContainer HorizontalSplitContainer;
        private SplitContainer VerticalSplitContainer;
        /// <summary>
        /// Each row's Name is the station's IP string, and its Tag holds the station while a
        /// refresh pass runs.
        /// </summary>
        private ListViewEx lvBaseStations;
        private GroupBox addBaseStationBox;
        private ComboBox ModelComboBox;
        private Button AddButton;
        private Label ModelLabel;
        private Label PortNumberLabel;
        private TextBox PortNumberTextBox;
        private Button FindButton;
        private TextBox IpAddressTextBox;
        private Label IpAddressLabel;
        private GroupBox ConfigurationGroupBox;
        private System.Windows.Forms.Label labelSlash;
        private TextBox LanIdTextBox;
        private Label labelMAC;
        private TextBox textBoxMAC;
        private Button SettingsButton;
        private Label EthernetSettingsLabel;
        private TextBox PanIdTextBox;
        private Button ResetButton;
        private Button ApplyButton;
        private TextBox LocalNameTextBox;
        /// <summary>
        /// The designer sets the range to 11..26; _InitSettings or a stored channel of 27 or 28 can
        /// raise Maximum.
        /// </summary>
        private NumericUpDown numericUpDownChannel;
        private Label ChannelLabel;
        private Label LocalNameLabel;
        private Label PanIdlabel;
        private GroupBox CommunicationGroupBox;
        private GroupBox FirmwareUpdateGroupBox;
        private Button OpenButton;
        private ProgressBar progressBar1;
        private Button buttonDeactivate;
        private Button RfTestButton;
        private Button ReactivateButton;
        private Button buttonReset;
        private Button buttonScan;
        private CheckBox checkBoxDynamicPollIntervals;
        private RadioButton radioButtonSERange;
        private ToolTip toolTip1;
        private System.ComponentModel.IContainer components;
        private RadioButton radioButtonEERange;
        private Label labelRadioTuning;
        #endregion

        /// <summary>
        /// One entry per list column in display order; the constructor adds columns from this array
        /// and SetUIStrings renames them by the same index. Names are resource keys resolved each
        /// time Name is read, so captions follow Strings.Culture when SetUIStrings runs again.
        /// </summary>
        private static COLUMN_ITEM[] COLUMNS = new COLUMN_ITEM[]
        {
            new COLUMN_ITEM("ColumnHeaderIpAddress", 100, HorizontalAlignment.Center, true),
            new COLUMN_ITEM("ColumnHeaderPort", 50, HorizontalAlignment.Center, true),
            new COLUMN_ITEM("ColumnHeaderMacAddress", 120, HorizontalAlignment.Center, true),
            new COLUMN_ITEM("ColumnHeaderModel", 60, HorizontalAlignment.Center, true),
            new COLUMN_ITEM("ColumnHeaderName", 120, HorizontalAlignment.Center, true),
            new COLUMN_ITEM("ColumnHeaderLanId", 50, HorizontalAlignment.Center, true),
            new COLUMN_ITEM("ColumnHeaderPanId", 50, HorizontalAlignment.Center, true),
            new COLUMN_ITEM("ColumnHeaderChannel", 60, HorizontalAlignment.Center, true),
            new COLUMN_ITEM("ColumnHeaderVersion", 100, HorizontalAlignment.Center, true),
            new COLUMN_ITEM("ColumnHeaderStatus", 100, HorizontalAlignment.Center, true),
            new COLUMN_ITEM("ColumnHeaderEsls", 50, HorizontalAlignment.Center, true),
            new COLUMN_ITEM("ColumnHeaderRoaming", 50, HorizontalAlignment.Center, true)
        };

        /// <summary>
        /// Layout of one list column; only the resource key is stored, and the caption is looked up
        /// when Name is read.
        /// </summary>
        private class COLUMN_ITEM
        {
            private readonly string NameKey;
            public int Width;
            public HorizontalAlignment Alignment;
            public bool Visible;

            public string Name
            {
                get
                {
                    // A null key gives a null Name, and both loops that read COLUMNS skip such an
                    // entry.
                    if (NameKey != null)
                        return Strings.ResourceManager.GetString(NameKey, Strings.Culture);
                    return null;
                }
            }

            public COLUMN_ITEM(string nameKey, int width, HorizontalAlignment alignment, bool visible)
            {
                NameKey = nameKey;
                Width = width;
                Alignment = alignment;
                Visible = visible;
            }
        }

        /// <summary>
        /// Signature used to queue _UpdateList through BeginInvoke.
        /// </summary>
        public delegate void UpdateListViewEventDelegate();

        /// <summary>
        /// The list settings after InitializeComponent override the designer's: the designer turns
        /// CheckBoxes on, and this turns them off and forces single, full-row selection.
        /// </summary>
        public EslBaseStationForm()
        {
            this.InitializeComponent();
            lvBaseStations.View = View.Details;
            lvBaseStations.FullRowSelect = true;
            lvBaseStations.MultiSelect = false;
            lvBaseStations.CheckBoxes = false;
            lvBaseStations.HideSelection = false;

            for(int index = 0; index < EslBaseStationForm.COLUMNS.Length; index++)
            {
                var item = EslBaseStationForm.COLUMNS[index];
                if (item.Name != null)
                {
                    // A column whose resource string is missing is skipped, so later columns slide
                    // down one place and Columns[index] no longer matches COLUMNS[index].
                    lvBaseStations.Columns.Add(item.Name, item.Width, item.Alignment);
                    lvBaseStations.Columns[index].Visible = item.Visible;
                }
            }

            // The refresh thread starts here and runs until EslBaseStationForm_Closing clears
            // running, so that method has to be called for this thread to end.
            this.running = true;
            // Until the control has a window handle, UpdateList skips each pass, so the thread
            // does no work before the control is shown.
            this.BaseStationListThread = new Thread(new ThreadStart(DoBaseStationList));
            this.BaseStationListThread.Name = "BaseStationListThread";
            this.BaseStationListThread.Start();

            // In the constructor no handle exists yet, so InvokeRequired is false and
            // _InitSettings runs at once on this thread.
            InitSettings();
        }

        /// <summary>
        /// Reapplies every caption from Strings for its current culture; only the column header
        /// loop depends on the columns already existing.
        /// </summary>
        public void SetUIStrings()
        {
            IpAddressLabel.Text = Strings.LabelIpAddress;
            FindButton.Text = Strings.ButtonFind;
            PortNumberLabel.Text = Strings.LabelPortNumber;
            ModelLabel.Text = Strings.LabelModel;
            ModelComboBox.Text = Strings.ComboBoxModel;
            AddButton.Text = Strings.ButtonAdd;
            ConfigurationGroupBox.Text = Strings.GroupBoxConfiguration;
            ChannelLabel.Text = Strings.LabelChannel;
            LocalNameLabel.Text = Strings.LabelLocalName;
            PanIdlabel.Text = Strings.LabelPanId;
            EthernetSettingsLabel.Text = Strings.LabelEthernetSettings;
            SettingsButton.Text = Strings.ButtonView;
            ApplyButton.Text = Strings.ButtonApply;
            ResetButton.Text = Strings.ButtonReset;
            labelMAC.Text = Strings.LabelMac;
            CommunicationGroupBox.Text = Strings.GroupBoxCommunication;
            buttonScan.Text = Strings.ButtonEnergyScan;
            // The communication Reset button and the configuration Reset button share one caption
            // string.
            buttonReset.Text = Strings.ButtonReset;
            ReactivateButton.Text = Strings.ButtonReactivateEsl;
            buttonDeactivate.Text = Strings.ButtonDeactivate;
            RfTestButton.Text = Strings.ButtonRfTest;
            FirmwareUpdateGroupBox.Text = Strings.GroupBoxFirmwareUpdate;
            // Headers are only renamed once the columns exist; below 10 columns the loop would
            // index past the end of Columns.
            if (lvBaseStations.Columns.Count >= 10)
            {
                for (int i = 0; i < EslBaseStationForm.COLUMNS.Length; i++)
                {
                    if(EslBaseStationForm.COLUMNS[i].Name != null)
                    {
                        lvBaseStations.Columns[i].Text = EslBaseStationForm.COLUMNS[i].Name;
                    }
                }
            }
        }

        /// <summary>
        /// May be called from any thread; off the UI thread the work is queued with BeginInvoke and
        /// this call returns before the settings are applied.
        /// </summary>
        public void InitSettings()
        {
            if (InvokeRequired)
            {
                BeginInvoke((Action)delegate { _InitSettings(); });
                return;
            }
            _InitSettings();
        }

        /// <summary>
        /// Optional controls take their visibility from application settings. The three radio
        /// tuning controls start hidden and are shown again only by lvSelectedIndexChanged for an
        /// EBS30X.
        /// </summary>
        private void _InitSettings()
        {
            // buttonDeactivate and RfTestButton sit at the same position in the layout, so these
            // two settings decide which of them appears.
            buttonDeactivate.Visible = Mivanix.EslControl.Properties.Settings.Default.AllowDeactivation;
            RfTestButton.Visible = Mivanix.EslControl.Properties.Settings.Default.EnableRfTestMode;
            labelMAC.Visible = Mivanix.EslControl.Properties.Settings.Default.AllowMacProgramming;
            textBoxMAC.Visible = Mivanix.EslControl.Properties.Settings.Default.AllowMacProgramming;
            checkBoxDynamicPollIntervals.Visible = Mivanix.EslControl.Properties.Settings.Default.AllowDynamicPollIntervals;
            labelRadioTuning.Visible = false;
            radioButtonEERange.Visible = false;
            radioButtonSERange.Visible = false;
            // The designer limits the channel to 11..26; this setting raises the upper bound to
            // 28.
            if (Mivanix.EslControl.Properties.Settings.Default.AllowChannel27_28) numericUpDownChannel.Maximum = 28;
        }

        /// <summary>
        /// Returns null when nothing is selected or the row key does not parse as an IP address; a
        /// parse failure is logged instead of thrown.
        /// </summary>
        private EslBaseStation SelectedBaseStation()
        {
            EslBaseStation result = null;

            try
            {
                if (lvBaseStations.SelectedItems.Count > 0)
                {
                    // The row's Name holds the IP string set in AddListViewRow; FindBaseStation
                    // maps it back to the controller's station object.
                    result = EslNetworkController.FindBaseStation(IPAddress.Parse(lvBaseStations.SelectedItems[0].Name));
                }
            }
            catch (Exception e)
            {
                EslController.LogException(e.Message);
            }

            return result;
        }

        /// <summary>
        /// Opens the discovery dialog modally and copies the chosen station's IP, model and port
        /// into the add fields, then adds it unless a station with that IP is already listed.
        /// </summary>
        private void buttonFindClick(object sender, EventArgs e)
        {
            if (this.Discover != null)
                this.Discover.Dispose();
            this.Discover = new DiscoverBox();
            this.Discover.ShowDialog();

            // Closing the dialog without a choice leaves SelectedItem null and changes nothing.
            if (this.Discover.SelectedItem != null)
            {
                // An EBS50 found on a port other than 1002 is refused before any field is filled
                // in.
                if(Discover.SelectedItem.MODEL.Equals("EBS50") && Discover.SelectedItem.PORT != 1002)
                {
                    MessageBox.Show("Remote connections are disabled on this EBS-50. Use IBGV0104 or higher and allow remote connections", Strings.MessageError, true);
                    return;
                }
                // An EBS4x that reports channel 0 only triggers a warning; the add still goes
                // ahead.
                if(Discover.SelectedItem.MODEL.Contains("EBS4") && Discover.SelectedItem.CHANNEL == 0)
                {
                    MessageBox.Show("It appears the selected EBS4x has a faulty radio and may not connect", Strings.MessageError, true);
                }
                this.IpAddressTextBox.Text = this.Discover.SelectedItem.IP;
                // FindStringExact gives -1 for an unknown model, which clears the selection so
                // GetVariantFromComboBox returns Unknown and the automatic add stops early.
                this.ModelComboBox.SelectedIndex = this.ModelComboBox.FindStringExact(this.Discover.SelectedItem.MODEL ?? "");
                // After the model, whose change sets the model's default port.
                this.PortNumberTextBox.Text = this.Discover.SelectedItem.PORT.ToString();

                // Parse throws on an empty or malformed IP text; the trace line records the
                // message and no add happens.
                try
                {
                    // The automatic add only runs when no station is listed at that address, so
                    // Find does not reset a station that is already known.
                    if (EslNetworkController.FindBaseStation(IPAddress.Parse(this.IpAddressTextBox.Text)) == null)
                        this.AddButtonClicked(sender, e);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("EslBaseStationForm, buttonFindClick: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Orange marks a disconnected station and light green a connected one; only the CONNECTED
        /// cell is coloured with it.
        /// </summary>
        private System.Drawing.Color BaseStationStatusToColor(EslBaseStation basestation)
        {
            if (!basestation.Connected)
                return Color.Orange;
            else
                return Color.LightGreen;
        }

        /// <summary>
        /// Adds a station from the IP, port and model fields. The order matters: the model is
        /// checked first, then the port is parsed, and the TBS1000 case returns before any IP is
        /// read.
        /// </summary>
        private void AddButtonClicked(object sender, EventArgs e)
        {
            try
            {
                var variant = GetVariantFromComboBox();
                // With no model chosen the click does nothing and shows no message.
                if (variant == EslBaseStationVariant.Unknown) return;

                // Throws on an empty, non-numeric or out-of-range port; the outer catch logs it
                // and nothing is added.
                ushort port = ushort.Parse(this.PortNumberTextBox.Text);
                IPAddress ipaddress = null;
                EslBaseStation basestation = null;

                // Only one TBS1000 is kept. A second Add finds the existing one and does nothing.
                // The IP box is disabled for this model, so no address is parsed.
                if (variant == EslBaseStationVariant.TBS1000)
                {
                    // Example: with one TBS1000 already in the controller's list, Find returns it,
                    // the add is skipped and the method returns without touching the list.
                    basestation = EslNetworkController.BaseStations.Find(
                        delegate(EslBaseStation obj) { return obj.Variant == EslBaseStationVariant.TBS1000; });
                    if (basestation == null)
                    {
                        basestation = EbsController.AddLargeStoreBaseStation();
                        AddListViewRow(basestation);
                    }
                    return;
                }

                // For every other model the IP text must parse; a bad address throws into the
                // outer catch and is only logged.
                ipaddress = IPAddress.Parse(this.IpAddressTextBox.Text);

                // Port 68 takes a firmware-loading path. A temporary station is registered with
                // the typed MAC, the update is started if a file is chosen, and the station is
                // removed again. The code then falls through to the normal lookup and add.
                if (port == 68)
                {
                    if (!MainForm.CheckAuthentication(PermissionFlags.BaseStations, "Base station firmware updated"))
                        return;
                    MAC_Address mac = new MAC_Address(this.textBoxMAC.Text);
                    basestation = EslNetworkController.AddBaseStation(ipaddress, mac, port, variant);
                    // The MAC is assigned again after AddBaseStation so the station carries the
                    // value parsed from the MAC box.
                    basestation.MAC = mac;
                    var fw = new System.Windows.Forms.OpenFileDialog()
                    {
                        CheckFileExists = true,
                        Filter = "EBSxx Firmware file|*.hex;*.bin"
                    };
                    // BeginFirmwareUpdate is handed UpdateProgress, so this path also moves
                    // progressBar1; FirmwareUpdateStation is not set here, unlike the Open button
                    // path.
                    if (fw.ShowDialog() == DialogResult.OK)
                        basestation.BeginFirmwareUpdate(fw.FileName, new FirmwareUpdateProgress(this.UpdateProgress));
                    // The temporary station is removed whether or not a file was chosen.
                    EslNetworkController.RemoveBaseStation(basestation);
                }

                // Adding an address that is already listed does not make a duplicate; it resets
                // that station and refreshes its status.
                basestation = EslNetworkController.FindBaseStation(ipaddress);
                if (basestation == null)
                {
                    // AddListViewRow shows the new station at once instead of waiting for the next
                    // refresh pass.
                    basestation = EbsController.AddBaseStation(ipaddress, port, variant);
                    AddListViewRow(basestation);
                }
                else
                {
                    // Basestation already active -> send reset
                    basestation.SendReset();
                    EbsController.UpdateStatus(basestation, false);
                }
            }
            catch (Exception exc)
            {
                EslController.LogException(exc.Message);
            }
        }

        /// <summary>
        /// Returns Unknown when nothing is selected or the text is not an enum name; TryParse
        /// leaves the default in place in both cases.
        /// </summary>
        private EslBaseStationVariant GetVariantFromComboBox()
        {
            EslBaseStationVariant variant = EslBaseStationVariant.Unknown;

            // The two-argument TryParse matches names case-sensitively, so each combo item has to
            // match an EslBaseStationVariant name exactly for Add to go ahead.
            Enum.TryParse<EslBaseStationVariant>(this.ModelComboBox.SelectedItem?.ToString(), out variant);

            return variant;
        }

        /// <summary>
        /// Choosing a model sets that model's default port and enables Add, which starts out
        /// disabled in the designer.
        /// </summary>
        private void ModelComboBoxChanged(object sender, EventArgs e)
        {
            // The null-conditional and the ?? false send an empty selection to the else branch.
            if (ModelComboBox.SelectedItem?.ToString().Equals("TBS1000")??false)
            {
                // The IP box is disabled because AddButtonClicked finds or creates the TBS1000
                // without parsing an address.
                PortNumberTextBox.Text = "22";
                IpAddressTextBox.Enabled = false;
            }
            else
            {
                // Any other model resets the port to 1002 and overwrites a typed port, which is
                // why buttonFindClick sets the port after the model.
                PortNumberTextBox.Text = "1002";
                IpAddressTextBox.Enabled = true;
            }
            AddButton.Enabled = true;
        }

        /// <summary>
        /// Called from the refresh thread, so the real work is marshalled to the UI thread. Before
        /// the handle exists BeginInvoke would throw, so that pass is skipped.
        /// </summary>
        private void UpdateList()
        {
            if (this.IsHandleCreated)
                this.BeginInvoke(new UpdateListViewEventDelegate(this._UpdateList));
        }

        /// <summary>
        /// Mark-and-sweep refresh on the UI thread. Every row's Tag is cleared, each listed station
        /// re-tags its own row, and rows still untagged afterwards are dropped because their
        /// station is no longer in the controller's list.
        /// </summary>
        private void _UpdateList()
        {
            List<EslBaseStation> basestations = EslNetworkController.BaseStations;

            // Example: rows A, B and C are listed and the controller now holds A and C; after the
            // second loop B is still untagged, so the third loop removes it.
            foreach (ListViewItem row in lvBaseStations.Items)
            {
                row.Tag = null;
            }

            foreach (var basestation in basestations)
            {
                UpdateListViewRow(basestation);
            }

            // Walks by index and steps back after each removal so the row that slides into the
            // freed slot is checked too; a foreach here would throw once the collection changes.
            for(int row = 0; row < lvBaseStations.Items.Count; row++)
            {
                if (lvBaseStations.Items[row].Tag == null)
                {
                    lvBaseStations.Items.RemoveAt(row);
                    row--;
                }
            }
        }

        /// <summary>
        /// Finds the row by its IP key, creating it when missing, then copies each column's value
        /// from the station or its database row into the matching cell. The Tag write in finally is
        /// what keeps the row through the sweep.
        /// </summary>
        private void UpdateListViewRow(EslBaseStation ebs)
        {
            // A station without an address has no key, so it gets no row.
            if (ebs.IpAddress == null) return;

            var ip = ebs.IpAddress.ToString();
            // The string indexer looks up by key and gives null when no row has that Name.
            ListViewItem item = lvBaseStations.Items[ip];
            if (item == null)
            {
                item = AddListViewRow(ebs);
            }

            if (item != null)
            {
                try
                {
                    // Rows of stations with no MAC yet keep blank cells until the MAC is known,
                    // but are still tagged through finally.
                    if (ebs.MAC == null) return;
                    // The database row supplies every column not taken from the station object;
                    // with no row the cells keep what AddListViewRow put in them.
                    var row = DatabaseHelper.ReadBaseStationRow(ebs);
                    if (row == null) return;

                    // Sub-item indexes come from the EBS_COLUMN value cast to int, so the enum
                    // order has to match the slots built in AddListViewRow.
                    foreach (var column in EbsController.ColumnProperty.Keys)
                    {
                        string value = null;
                        var property = column.ToString();
                        // IP, CONNECTED and ROAMING come from the live station object; every other
                        // column is read from the database row, using the enum name as the column
                        // name.
                        switch (column)
                        {
                            case EBS_COLUMN.IP: value = ebs.IpAddress.ToString(); break;
                            case EBS_COLUMN.CONNECTED:
                                // AddListViewRow turned UseItemStyleForSubItems off; otherwise
                                // this per-cell colour would not show.
                                item.SubItems[(int)column].BackColor = BaseStationStatusToColor(ebs);
                                value = ebs.Connected ? "Connected" : "Disconnected"; break;
                            case EBS_COLUMN.ROAMING:
                                // LanId is nullable, and a null LanId counts as not equal to 0
                                // under the lifted comparison, so it also shows On when roaming is
                                // enabled.
                                if (Mivanix.EslControl.Properties.Settings.Default.RoamingEnabled && ebs.LanId != 0)
                                    value = "On";
                                else
                                    value = "Off";
                                break;
                            default: if (row[property] != null) value = row[property].ToString(); break;
                        }

                        // A null value leaves the cell's previous text in place rather than
                        // blanking it.
                        if (value != null)
                        {
                            item.SubItems[(int)column].Text = value;
                        }
                    }
                }
                catch (Exception exc)
                {
                    EslController.LogException(ebs, "UpdateListViewRow: " + exc.Message);
                }
                finally
                {
                    // Tagging sits in finally so a row survives the sweep even when reading its
                    // database row or filling a cell throws; an early return inside the try still
                    // passes through here.
                    item.Tag = ebs;
                }
            }
        }

        /// <summary>
        /// Creates a row keyed by the IP string whose cells are blank except for the MAC, and tags
        /// it at once.
        /// </summary>
        private ListViewItem AddListViewRow(EslBaseStation ebs)
        { 
            // The IP string is both the row text and the row's key; SelectedBaseStation and
            // RemoveByKey look rows up by that key.
            var item = lvBaseStations.Items.Add(ebs.IpAddress.ToString());
            // Lets each cell keep its own BackColor, which the CONNECTED cell uses.
            item.UseItemStyleForSubItems = false;
            item.Name = ebs.IpAddress.ToString();
            // One sub-item is made per EbsController column and placed at the index of its
            // EBS_COLUMN value, so each later write by (int)column hits the matching cell.
            var subitems = new ListViewItem.ListViewSubItem[EbsController.ColumnProperty.Count];
            foreach(var column in EbsController.ColumnProperty.Keys)
            {
                // The EBS_COLUMN keys' int values have to run from 0 to Count-1 so that every slot
                // of the array is filled and in range.
                subitems[(int)column] = new ListViewItem.ListViewSubItem()
                {
                    Name = column.ToString()
                };
            }
            item.SubItems.AddRange(subitems);
            // The MAC goes into its own column; index 1 would be the Port column.
            if (ebs.MAC != null)
                item.SubItems[(int)EBS_COLUMN.MAC].Text = ebs.MAC.ToHex48String();
            // A new row is tagged at once; without it the sweep in _UpdateList would delete a row
            // added during the same pass.
            item.Tag = ebs; // item.Tag to prevent removal in next UpdateList iteration
            return item;
        }

        /// <summary>
        /// Loads the selected station's settings into the configuration fields and decides which
        /// group boxes can be used. selected records whether that succeeded; when it did not, all
        /// three group boxes are disabled at the end.
        /// </summary>
        private void lvSelectedIndexChanged(object sender, EventArgs e)
        {
            EslBaseStation ebs = SelectedBaseStation();
            bool selected = false;
            // TBS350 and TBS1000 can be configured without a MAC; other models need one before
            // their settings can be read.
            if (ebs != null && (ebs.MAC != null || ebs.Variant == EslBaseStationVariant.TBS350 || ebs.Variant == EslBaseStationVariant.TBS1000))
            {
                try
                {
                    var row = DatabaseHelper.ReadBaseStationRow(ebs);
                    // Returning here skips the fallback at the end, so the group boxes keep
                    // whatever state the previous selection left them in.
                    if (row == null) return;

                    // For a disconnected station only the LAN box and the range buttons are
                    // changed here; the channel, PAN Id and name keep the previous selection's
                    // values, and the configuration group box is disabled below.
                    if (ebs.Connected)
                    {
                        if (ebs.Variant != EslBaseStationVariant.TBS350 && ebs.Variant != EslBaseStationVariant.TBS1000)
                        {
                            // An empty or non-numeric channel cell falls back to 11, the lowest
                            // channel the control accepts.
                            if (!UInt16.TryParse(row[EBS_COLUMN.CHANNEL.ToString()].ToString(), out ushort channel))
                                channel = 11;
                            numericUpDownChannel.Enabled = true;
                            // A stored channel of 27 or 28 widens the control even when that
                            // setting is off, so the current value can still be shown. Values
                            // outside the final range leave the control unchanged.
                            if (channel > numericUpDownChannel.Maximum && channel <= 28)
                                numericUpDownChannel.Maximum = channel;
                            // Example: a stored 27 with Maximum 26 first raises Maximum to 27,
                            // then Value becomes 27; a stored 30 leaves Maximum at 26 and fails
                            // this check.
                            if (channel >= numericUpDownChannel.Minimum && channel <= numericUpDownChannel.Maximum)
                                numericUpDownChannel.Value = channel;
                            LanIdTextBox.Text = row[EBS_COLUMN.LAN_ID.ToString()].ToString();
                            PanIdTextBox.Text = row[EBS_COLUMN.PAN_ID.ToString()].ToString();
                            checkBoxDynamicPollIntervals.Visible = Mivanix.EslControl.Properties.Settings.Default.AllowDynamicPollIntervals;
                            // A null flag is shown as checked, the same default ResetButtonClicked
                            // uses.
                            checkBoxDynamicPollIntervals.Checked = ebs.DynamicPollIntervals ?? true;

                            var firmwareVersion = row[EBS_COLUMN.VERSION.ToString()].ToString();
                            // LAN Id editing is allowed for EBS71, for any IBU firmware, or for
                            // IBM firmware whose text from the fifth character on sorts at or
                            // above "0014c". This is an ordinal string comparison, not a numeric
                            // one: "0015a" passes and "0009z" fails.
                            LanIdTextBox.Enabled = !string.IsNullOrEmpty(firmwareVersion) &&
                                (ebs.Variant == EslBaseStationVariant.EBS71 || firmwareVersion.Substring(0, 3).Equals("IBU") ||
                                firmwareVersion.Substring(0, 3).Equals("IBM") && firmwareVersion.Substring(4).CompareTo("0014c") >= 0);
                            PanIdTextBox.Enabled = true;
                            LocalNameTextBox.Enabled = true;
                            // Only EBS30X shows the radio tuning row; for every other connected
                            // model it is hidden again.
                            labelRadioTuning.Visible = ebs.Variant == EslBaseStationVariant.EBS30X;
                            radioButtonEERange.Visible = ebs.Variant == EslBaseStationVariant.EBS30X;
                            radioButtonSERange.Visible = ebs.Variant == EslBaseStationVariant.EBS30X;
                            radioButtonSERange.Checked = ebs.RadioTuning_SERange ?? false;
                            // When the stored flag is null, EE-range is checked and SE-range is
                            // not, which matches the designer default.
                            radioButtonEERange.Checked = !ebs.RadioTuning_SERange ?? true;
                        }
                        else 
                        {
                            numericUpDownChannel.Enabled = false;
                            LanIdTextBox.Enabled = false;
                            PanIdTextBox.Enabled = false;
                            LocalNameTextBox.Enabled = false;
                            labelRadioTuning.Visible = false;
                            radioButtonSERange.Visible = false;
                            radioButtonEERange.Visible = false;
                        }

                        // The name is filled in for every connected station, TBS350 and TBS1000
                        // included, even though their name box was just disabled.
                        LocalNameTextBox.Text = row[EBS_COLUMN.NAME.ToString()].ToString();                        

                    }
                    else
                    {
                        LanIdTextBox.Enabled = false;
                        radioButtonSERange.Visible = false;
                        radioButtonEERange.Visible = false;
                    }

                    ConfigurationGroupBox.Enabled = ebs.Connected;
                    CommunicationGroupBox.Enabled = ebs.Connected;
                    // Firmware update stays available even for a disconnected station;
                    // configuration and communication need a live connection.
                    FirmwareUpdateGroupBox.Enabled = true;
                    // Reached only when nothing above threw, so a logged exception falls through
                    // to the block that disables all three group boxes.
                    selected = true;
                }
                catch (Exception exc)
                {
                    EslController.LogException(ebs, "lvSelectedIndexChanged: " + exc.Message);
                }
            }

            if (!selected)
            {
                ConfigurationGroupBox.Enabled = false;
                CommunicationGroupBox.Enabled = false;
                FirmwareUpdateGroupBox.Enabled = false;
            }
        }

        /// <summary>
        /// Discards unapplied edits by refilling the fields from the station object, not from the
        /// database row the selection handler read.
        /// </summary>
        private void ResetButtonClicked(object sender, EventArgs e)
        {
            try
            {
                EslBaseStation ebs = SelectedBaseStation();
                if (ebs != null)
                {
                    // Fills the edit fields back from the station's current values, falling back
                    // to the same defaults the selection handler uses.
                    this.numericUpDownChannel.Value = ebs.Channel ?? 11;
                    // Example: a PanId of 0x1A2 becomes "01A2", four upper-case hex digits that
                    // ApplyButtonClicked parses back with base 16.
                    this.PanIdTextBox.Text = ebs.PanId.HasValue ? string.Format("{0:X04}", ebs.PanId) : "";
                    this.LanIdTextBox.Text = ebs.LanId.HasValue ? string.Format("{0:X04}", ebs.LanId) : "";
                    this.checkBoxDynamicPollIntervals.Checked = ebs.DynamicPollIntervals ?? true;
                    // A null name leaves the box empty.
                    this.LocalNameTextBox.Text = ebs.Name;
                    radioButtonSERange.Checked = ebs.RadioTuning_SERange ?? false;
                    radioButtonEERange.Checked = !ebs.RadioTuning_SERange ?? true;
                }
            }
            catch (BaseStationException exc)
            {
                EslController.LogException(exc.BaseStation, exc.Message);
            }
            catch (Exception exc)
            {
                EslController.LogException(exc.Message);
            }
        }

        /// <summary>
        /// Writes the field values to the selected station and then calls
        /// EbsController.UpdateStatus with true. Nothing is written when the permission check
        /// fails.
        /// </summary>
        private void ApplyButtonClicked(object sender, EventArgs e)
        {
            if (MainForm.CheckAuthentication(PermissionFlags.BaseStations, "Base station settings changed"))
            {
                try
                {
                    EslBaseStation ebs = SelectedBaseStation();
                    // The name is set before the parses below, so a bad PAN or LAN Id still leaves
                    // the new name on the station while UpdateStatus is skipped.
                    ebs.Name = LocalNameTextBox.Text;
                    if (ebs.Variant != EslBaseStationVariant.TBS350 && ebs.Variant != EslBaseStationVariant.TBS1000)
                    {
                        // The value comes from the control, which always holds a value within its
                        // Minimum..Maximum.
                        ebs.Channel = (ushort)numericUpDownChannel.Value; ;
                        // PAN and LAN Id are read as hexadecimal, matching the {0:X04} format used
                        // by Reset; an empty or non-hex box throws and the whole apply is only
                        // logged.
                        ebs.PanId = Convert.ToUInt16(PanIdTextBox.Text, 16);
                        // Assignments happen one by one: if only the LAN Id text is bad, Channel
                        // and PanId are already on the station when the exception leaves the
                        // block.
                        ebs.LanId = Convert.ToUInt16(LanIdTextBox.Text, 16);
                        checkBoxDynamicPollIntervals.Visible = Mivanix.EslControl.Properties.Settings.Default.AllowDynamicPollIntervals;
                        if (Mivanix.EslControl.Properties.Settings.Default.AllowDynamicPollIntervals)
                            ebs.DynamicPollIntervals = checkBoxDynamicPollIntervals.Checked;
                        // SE-range is only saved as true when its radio button is shown, which
                        // happens for EBS30X alone; every other model gets false.
                        ebs.RadioTuning_SERange = radioButtonSERange.Visible && radioButtonSERange.Checked ? true : false;
                    }

                    // A MAC is only written when the text has exactly 12 characters.
                    if (Mivanix.EslControl.Properties.Settings.Default.AllowMacProgramming && textBoxMAC.Text.Length == 12)
                        ebs.MAC = new MAC_Address(textBoxMAC.Text);

                    // Reached only when every assignment above succeeded.
                    EbsController.UpdateStatus(ebs, true);

                }
                catch (BaseStationException exc)
                {
                    EslController.LogException(exc.BaseStation, exc.Message);
                }
                catch (Exception exc)
                {
                    EslController.LogException(exc.Message);
                }
            }
        }

        /// <summary>
        /// Fills the list when the control loads, so stations already known show before the first
        /// refresh pass.
        /// </summary>
        private void OnFormLoaded(object sender, System.EventArgs e)
        {
            foreach(EslBaseStation ebs in EslNetworkController.BaseStations)
            {
                AddListViewRow(ebs);
            }
        }

        /// <summary>
        /// Opens the energy scan dialog for the selected station after a permission check; the
        /// dialog is modal, and the previous instance is disposed first.
        /// </summary>
        private void ScanButtonClicked(object sender, EventArgs e)
        {
            if (!MainForm.CheckAuthentication(PermissionFlags.BaseStations, "Base station energy scan started")) return;
            EslBaseStation ebs = SelectedBaseStation();
            if (ebs != null)
            {
                if (this.Scan != null)
                    this.Scan.Dispose();
                this.Scan = new RfScan(ebs);
                this.Scan.ShowDialog();
            }
        }

        /// <summary>
        /// Any exception while the dialog is built or shown produces the same fixed warning,
        /// whatever the exception says.
        /// </summary>
        private void ReactivateButtonClicked(object sender, EventArgs e)
        {
            if (!MainForm.CheckAuthentication(PermissionFlags.ActivateEsls, "Reactivation started")) return;

            EslBaseStation ebs = SelectedBaseStation();
            try
            {
                if (ebs != null)
                {
                    if (this.ReactivateBox != null)
                        this.ReactivateBox.Dispose();
                    this.ReactivateBox = new ReactivateBox(ebs);
                    this.ReactivateBox.ShowDialog();
                }
            }
            catch(Exception)
            {
                MessageBox.Show("Selected baseStation does not support Label activation (by range).", Strings.MessageWarning, true);
            }
        }

        /// <summary>
        /// DeactivateBox is built without a station, so this dialog does not depend on the list
        /// selection.
        /// </summary>
        private void DeactivateButtonClicked(object sender, EventArgs e)
        {
            if (!MainForm.CheckAuthentication(PermissionFlags.ActivateEsls, "ESL deactivation / test dialog opened")) return;

            try
            {
                if (this.Deactivate != null)
                    this.Deactivate.Dispose();
                this.Deactivate = new DeactivateBox();
                this.Deactivate.ShowDialog();
            }
            catch (Exception)
            {
                MessageBox.Show("Selected baseStation does not support Label deactivation.", Strings.MessageWarning, true);
            }
        }

        /// <summary>
        /// The RF test dialog is shown non-modally and is not kept in a field, so several can be
        /// open at once.
        /// </summary>
        private void RfTestButtonClicked(object sender, EventArgs e)
        {
            EslBaseStation ebs = SelectedBaseStation();
            if (ebs != null)
            {
                try
                {
                    RfTestDialog rfTest = new RfTestDialog(ebs);
                    rfTest.Show();
                }
                catch (Exception exception)
                {
                    Trace.WriteLine("EslBaseStationForm, RfTestButtonClicked: " + exception.Message);
                }
            }
        }

        /// <summary>
        /// Sends a reset to the selected station without a permission check or confirmation.
        /// </summary>
        private void ResetButtonPressed(object sender, EventArgs e)
        {
            EslBaseStation ebs = SelectedBaseStation();
            if (ebs != null) ebs.SendReset();
        }

        /// <summary>
        /// Signature used by UpdateProgress to move progress reports onto the UI thread.
        /// </summary>
        public delegate void DoUpdateBarDelegate(int progress, FirmwareUpdateParams p, FirmwareUpdateState state);

        /// <summary>
        /// A failure or success clears FirmwareUpdateStation; any other state only moves the bar to
        /// the reported percentage.
        /// </summary>
        private void DoUpdateBar(int progress, FirmwareUpdateParams p, FirmwareUpdateState state)
        {
            if (state == FirmwareUpdateState.FileTransferFailed || 
                state == FirmwareUpdateState.StartFailed)
            {
                FirmwareUpdateStation = null;
                MessageBox.Show((p.BaseStation != null && p.BaseStation.IpAddress!=null ? p.BaseStation.IpAddress.ToString() + ": " : "" ) + p.Message, "Firmware update failed!", true);
            }
            else
            {
                if (state == FirmwareUpdateState.Success)
                {
                    FirmwareUpdateStation = null;
                    this.progressBar1.Value = 100;
                }
                else
                {
                    // The value goes straight to the bar, whose range is left at its default of
                    // 0..100; a value outside Minimum..Maximum makes the setter throw.
                    this.progressBar1.Value = progress;
                }
            }
        }

        /// <summary>
        /// Progress callbacks can come from another thread, so the bar is updated through
        /// BeginInvoke.
        /// </summary>
        private void UpdateProgress(FirmwareUpdateParams fup, FirmwareUpdateState state, uint progress)
        {
            // The arguments are passed in DoUpdateBar's order, progress first, which differs from
            // this method's own parameter order.
            this.BeginInvoke(new DoUpdateBarDelegate(this.DoUpdateBar), (int)progress, fup, state);
        }

        private void OnFirmwareOpenButtonClicked(object sender, System.EventArgs e)
        {
            if (!MainForm.CheckAuthentication(PermissionFlags.BaseStations, "Base station firmware updated")) return;

            EslBaseStation basestation = SelectedBaseStation();
            // A previous update still marked busy is stopped and the station restarted before a
            // new file is picked, even when no station is selected now.
            if (FirmwareUpdateStation != null)
            {
                FirmwareUpdateStation.Stop();
                FirmwareUpdateStation.Start();
                FirmwareUpdateStation = null;
            }
            if (basestation != null)
            {
                var fw = new System.Windows.Forms.OpenFileDialog()
                {
                    CheckFileExists = true,
                    Filter = "EBSxx Firmware file|*.hex;*.bin"
                };
                if (fw.ShowDialog() == DialogResult.OK)
                {
                    // Only a chosen file records the station in FirmwareUpdateStation; cancelling
                    // leaves it null.
                    basestation.BeginFirmwareUpdate(fw.FileName, new FirmwareUpdateProgress(this.UpdateProgress));
                    this.FirmwareUpdateStation = basestation;
                }
            }
        }

        /// <summary>
        /// The Delete key removes the selected station from the controller and its row by IP key,
        /// the same as the Delete item of the context menu.
        /// </summary>
        private void OnLvBaseStation_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                if(MainForm.CheckAuthentication(PermissionFlags.BaseStations, "Base station removed from list"))
                {
                    EslBaseStation ebs = SelectedBaseStation();
                    if (ebs != null)
                    {
                        EbsController.RemoveBaseStation(ebs);                        
                        // The next refresh pass would also drop the row, but removing it here
                        // makes it disappear at once.
                        lvBaseStations.Items.RemoveByKey(ebs.IpAddress.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Opens the station's web page with the shell's default handler after a permission check.
        /// </summary>
        private void OnEthernetConfigClicked(object sender, EventArgs e)
        {
            if (MainForm.CheckAuthentication(PermissionFlags.BaseStations, "Ethernet configuration changed or viewed"))
            {
                EslBaseStation ebs = SelectedBaseStation();
                var ip = "http://" + ebs.IpAddress.ToString();
                try
                {
                    System.Diagnostics.Process.Start(ip);
                }
                catch (System.ComponentModel.Win32Exception ex)
                {
                    // -2147467259 is the generic failure HRESULT; any other Win32Exception raised
                    // while opening the page is ignored without a message.
                    if (ex.ErrorCode == -2147467259)
                        MessageBox.Show(ex.Message, Strings.MessageError, true);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Strings.MessageError, true);
                }
            }
        }

        /// <summary>
        /// Must run on a thread other than the refresh thread; it waits for that thread to finish.
        /// running is cleared before Interrupt so the woken loop does not go round again.
        /// </summary>
        public void EslBaseStationForm_Closing()
        {
            this.running = false;
            BaseStationListThread.Interrupt();
            // Busy-waits in 1 ms steps. The interrupt wakes the thread from its sleep, the loop
            // then sees running false and returns, and IsAlive turns false.
            while (BaseStationListThread.IsAlive)
                Thread.Sleep(1);
            BaseStationListThread.Abort();
        }

        /// <summary>
        /// Background loop that asks for a list refresh about once a second. Exceptions from
        /// UpdateList are swallowed so one failed pass does not end the thread.
        /// </summary>
        private void DoBaseStationList()
        {
            // running is checked once per pass, so after it is cleared the loop ends after the
            // current sleep, or at once when that sleep is interrupted.
            while (running)
            {
                try
                {
                    UpdateList();
                }
                catch { }
                try
                {
                    Thread.Sleep(1000);
                }
                catch (ThreadInterruptedException exception)
                {
                    Trace.WriteLine("EslBaseStationForm, DoBaseStationList: " + exception.Message);
                }
            }
        }

        /// <summary>
        /// Same removal as the Delete key, reached from the menu built in
        /// lvBaseStations_MouseClick.
        /// </summary>
        private void DeleteMenuItemClick(object sender, System.EventArgs e)
        {
            if (!MainForm.CheckAuthentication(PermissionFlags.BaseStations, "Base station removed from list")) return;
            EslBaseStation ebs = SelectedBaseStation();
            if (ebs != null)
            {
                EbsController.RemoveBaseStation(ebs);
                lvBaseStations.Items.RemoveByKey(ebs.IpAddress.ToString());
            }
        }

        /// <summary>
        /// DeleteMenuItemClick acts on the selected row, not on the coordinates of this click.
        /// </summary>
        private void lvBaseStations_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // The delete menu is only attached after a right-click on a row. Once attached it
                // stays, so later right-clicks on empty space still show it.
                if (lvBaseStations.GetItemAt(e.X, e.Y) != null)
                {
                    if (DeleteContextMenu == null)
                    {
                        DeleteContextMenu = new ContextMenu();
                        MenuItem deleteMenuItem = new MenuItem("Delete", new EventHandler(DeleteMenuItemClick));
                        DeleteContextMenu.MenuItems.Add(deleteMenuItem);
                    }
                    lvBaseStations.ContextMenu = this.DeleteContextMenu;
                }
            }
        }

        /// <summary>
        /// The two range buttons clear each other by hand, so exactly one stays checked when one is
        /// set from code.
        /// </summary>
        private void radioButtonEERange_CheckedChanged(object sender, EventArgs e)
        {
            // The Checked guard stops the chain: unchecking the other button fires its handler
            // with Checked false, and that handler then does nothing.
            if (radioButtonEERange.Checked) radioButtonSERange.Checked = false;
        }

        private void radioButtonSERange_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonSERange.Checked) radioButtonEERange.Checked = false;
        }

        /// <summary>
        /// Designer layout: the list and the add box in the top pane, configuration on the left and
        /// communication plus firmware update on the right of the bottom pane. Add and all three
        /// group boxes start disabled. The model list offers six names that GetVariantFromComboBox
        /// parses as enum names. The constructor and _InitSettings override some values at run
        /// time, such as CheckBoxes, radio tuning visibility and the channel Maximum.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.HorizontalSplitContainer = new System.Windows.Forms.SplitContainer();
            this.lvBaseStations = new ListViewEx();
            this.addBaseStationBox = new System.Windows.Forms.GroupBox();
            this.ModelComboBox = new System.Windows.Forms.ComboBox();
            this.AddButton = new System.Windows.Forms.Button();
            this.ModelLabel = new System.Windows.Forms.Label();
            this.PortNumberLabel = new System.Windows.Forms.Label();
            this.PortNumberTextBox = new System.Windows.Forms.TextBox();
            this.FindButton = new System.Windows.Forms.Button();
            this.IpAddressTextBox = new System.Windows.Forms.TextBox();
            this.IpAddressLabel = new System.Windows.Forms.Label();
            this.VerticalSplitContainer = new System.Windows.Forms.SplitContainer();
            this.ConfigurationGroupBox = new System.Windows.Forms.GroupBox();
            this.radioButtonSERange = new System.Windows.Forms.RadioButton();
            this.radioButtonEERange = new System.Windows.Forms.RadioButton();
            this.checkBoxDynamicPollIntervals = new System.Windows.Forms.CheckBox();
            this.labelSlash = new System.Windows.Forms.Label();
            this.LanIdTextBox = new System.Windows.Forms.TextBox();
            this.labelMAC = new System.Windows.Forms.Label();
            this.textBoxMAC = new System.Windows.Forms.TextBox();
            this.SettingsButton = new System.Windows.Forms.Button();
            this.EthernetSettingsLabel = new System.Windows.Forms.Label();
            this.PanIdTextBox = new System.Windows.Forms.TextBox();
            this.ResetButton = new System.Windows.Forms.Button();
            this.ApplyButton = new System.Windows.Forms.Button();
            this.LocalNameTextBox = new System.Windows.Forms.TextBox();
            this.numericUpDownChannel = new System.Windows.Forms.NumericUpDown();
            this.ChannelLabel = new System.Windows.Forms.Label();
            this.LocalNameLabel = new System.Windows.Forms.Label();
            this.PanIdlabel = new System.Windows.Forms.Label();
            this.FirmwareUpdateGroupBox = new System.Windows.Forms.GroupBox();
            this.OpenButton = new System.Windows.Forms.Button();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.CommunicationGroupBox = new System.Windows.Forms.GroupBox();
            this.buttonDeactivate = new System.Windows.Forms.Button();
            this.RfTestButton = new System.Windows.Forms.Button();
            this.ReactivateButton = new System.Windows.Forms.Button();
            this.buttonReset = new System.Windows.Forms.Button();
            this.buttonScan = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.labelRadioTuning = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.HorizontalSplitContainer)).BeginInit();
            this.HorizontalSplitContainer.Panel1.SuspendLayout();
            this.HorizontalSplitContainer.Panel2.SuspendLayout();
            this.HorizontalSplitContainer.SuspendLayout();
            this.addBaseStationBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.VerticalSplitContainer)).BeginInit();
            this.VerticalSplitContainer.Panel1.SuspendLayout();
            this.VerticalSplitContainer.Panel2.SuspendLayout();
            this.VerticalSplitContainer.SuspendLayout();
            this.ConfigurationGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownChannel)).BeginInit();
            this.FirmwareUpdateGroupBox.SuspendLayout();
            this.CommunicationGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // HorizontalSplitContainer
            // 
            this.HorizontalSplitContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.HorizontalSplitContainer.Location = new System.Drawing.Point(26, 3);
            this.HorizontalSplitContainer.Name = "HorizontalSplitContainer";
            this.HorizontalSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.HorizontalSplitContainer.Panel1.Controls.Add(this.lvBaseStations);
            this.HorizontalSplitContainer.Panel1.Controls.Add(this.addBaseStationBox);
            this.HorizontalSplitContainer.Panel2.Controls.Add(this.VerticalSplitContainer);
            this.HorizontalSplitContainer.Size = new System.Drawing.Size(929, 636);
            this.HorizontalSplitContainer.SplitterDistance = 467;
            this.HorizontalSplitContainer.TabIndex = 26;
            // 
            // lvBaseStations
            // 
            this.lvBaseStations.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvBaseStations.CheckBoxes = true;
            this.lvBaseStations.GridLines = true;
            this.lvBaseStations.HideSelection = false;
            this.lvBaseStations.Location = new System.Drawing.Point(2, 68);
            this.lvBaseStations.Name = "lvBaseStations";
            this.lvBaseStations.Size = new System.Drawing.Size(924, 397);
            this.lvBaseStations.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lvBaseStations.TabIndex = 4;
            this.lvBaseStations.UseCompatibleStateImageBehavior = false;
            this.lvBaseStations.View = System.Windows.Forms.View.Details;
            this.lvBaseStations.SelectedIndexChanged += new System.EventHandler(this.lvSelectedIndexChanged);
            this.lvBaseStations.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnLvBaseStation_KeyDown);
            this.lvBaseStations.MouseClick += new System.Windows.Forms.MouseEventHandler(this.lvBaseStations_MouseClick);
            // 
            // addBaseStationBox
            // 
            this.addBaseStationBox.AutoSize = true;
            this.addBaseStationBox.Controls.Add(this.ModelComboBox);
            this.addBaseStationBox.Controls.Add(this.AddButton);
            this.addBaseStationBox.Controls.Add(this.ModelLabel);
            this.addBaseStationBox.Controls.Add(this.PortNumberLabel);
            this.addBaseStationBox.Controls.Add(this.PortNumberTextBox);
            this.addBaseStationBox.Controls.Add(this.FindButton);
            this.addBaseStationBox.Controls.Add(this.IpAddressTextBox);
            this.addBaseStationBox.Controls.Add(this.IpAddressLabel);
            this.addBaseStationBox.Location = new System.Drawing.Point(2, 3);
            this.addBaseStationBox.Name = "addBaseStationBox";
            this.addBaseStationBox.Size = new System.Drawing.Size(924, 77);
            this.addBaseStationBox.TabIndex = 3;
            this.addBaseStationBox.TabStop = false;
            // 
            // ModelComboBox
            // 
            this.ModelComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ModelComboBox.FormattingEnabled = true;
            this.ModelComboBox.Items.AddRange(new object[] {
            "EBS30",
            "EBS40",
            "EBS41",
            "EBS50",
            "TBS350",
            "TBS1000"});
            this.ModelComboBox.Location = new System.Drawing.Point(476, 21);
            this.ModelComboBox.Name = "ModelComboBox";
            this.ModelComboBox.Size = new System.Drawing.Size(117, 21);
            this.ModelComboBox.TabIndex = 7;
            this.ModelComboBox.SelectedIndexChanged += new System.EventHandler(this.ModelComboBoxChanged);
            // 
            // AddButton
            // 
            this.AddButton.Enabled = false;
            this.AddButton.Location = new System.Drawing.Point(626, 21);
            this.AddButton.Name = "AddButton";
            this.AddButton.Size = new System.Drawing.Size(75, 24);
            this.AddButton.TabIndex = 6;
            this.AddButton.Text = "Add";
            this.AddButton.UseVisualStyleBackColor = true;
            this.AddButton.Click += new System.EventHandler(this.AddButtonClicked);
            // 
            // ModelLabel
            // 
            this.ModelLabel.AutoSize = true;
            this.ModelLabel.Location = new System.Drawing.Point(419, 25);
            this.ModelLabel.Name = "ModelLabel";
            this.ModelLabel.Size = new System.Drawing.Size(42, 13);
            this.ModelLabel.TabIndex = 5;
            this.ModelLabel.Text = "Model :";
            // 
            // PortNumberLabel
            // 
            this.PortNumberLabel.AutoSize = true;
            this.PortNumberLabel.Location = new System.Drawing.Point(310, 25);
            this.PortNumberLabel.Name = "PortNumberLabel";
            this.PortNumberLabel.Size = new System.Drawing.Size(32, 13);
            this.PortNumberLabel.TabIndex = 4;
            this.PortNumberLabel.Text = "Port :";
            // 
            // PortNumberTextBox
            // 
            this.PortNumberTextBox.Location = new System.Drawing.Point(351, 22);
            this.PortNumberTextBox.Name = "PortNumberTextBox";
            this.PortNumberTextBox.Size = new System.Drawing.Size(45, 20);
            this.PortNumberTextBox.TabIndex = 3;
            this.PortNumberTextBox.Text = "1002";
            // 
            // FindButton
            // 
            this.FindButton.Location = new System.Drawing.Point(217, 22);
            this.FindButton.Name = "FindButton";
            this.FindButton.Size = new System.Drawing.Size(75, 24);
            this.FindButton.TabIndex = 2;
            this.FindButton.Text = "Find";
            this.FindButton.UseVisualStyleBackColor = true;
            this.FindButton.Click += new System.EventHandler(this.buttonFindClick);
            // 
            // IpAddressTextBox
            // 
            this.IpAddressTextBox.Location = new System.Drawing.Point(106, 23);
            this.IpAddressTextBox.Name = "IpAddressTextBox";
            this.IpAddressTextBox.Size = new System.Drawing.Size(100, 20);
            this.IpAddressTextBox.TabIndex = 1;
            // 
            // IpAddressLabel
            // 
            this.IpAddressLabel.AutoSize = true;
            this.IpAddressLabel.Location = new System.Drawing.Point(26, 26);
            this.IpAddressLabel.Name = "IpAddressLabel";
            this.IpAddressLabel.Size = new System.Drawing.Size(64, 13);
            this.IpAddressLabel.TabIndex = 0;
            this.IpAddressLabel.Text = "IP Address :";
            // 
            // VerticalSplitContainer
            // 
            this.VerticalSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.VerticalSplitContainer.IsSplitterFixed = true;
            this.VerticalSplitContainer.Location = new System.Drawing.Point(0, 0);
            this.VerticalSplitContainer.Name = "VerticalSplitContainer";
            this.VerticalSplitContainer.Panel1.Controls.Add(this.ConfigurationGroupBox);
            this.VerticalSplitContainer.Panel2.Controls.Add(this.FirmwareUpdateGroupBox);
            this.VerticalSplitContainer.Panel2.Controls.Add(this.CommunicationGroupBox);
            this.VerticalSplitContainer.Size = new System.Drawing.Size(929, 165);
            this.VerticalSplitContainer.SplitterDistance = 486;
            this.VerticalSplitContainer.TabIndex = 0;
            // 
            // ConfigurationGroupBox
            // 
            this.ConfigurationGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ConfigurationGroupBox.Controls.Add(this.labelRadioTuning);
            this.ConfigurationGroupBox.Controls.Add(this.radioButtonSERange);
            this.ConfigurationGroupBox.Controls.Add(this.radioButtonEERange);
            this.ConfigurationGroupBox.Controls.Add(this.checkBoxDynamicPollIntervals);
            this.ConfigurationGroupBox.Controls.Add(this.labelSlash);
            this.ConfigurationGroupBox.Controls.Add(this.LanIdTextBox);
            this.ConfigurationGroupBox.Controls.Add(this.labelMAC);
            this.ConfigurationGroupBox.Controls.Add(this.textBoxMAC);
            this.ConfigurationGroupBox.Controls.Add(this.SettingsButton);
            this.ConfigurationGroupBox.Controls.Add(this.EthernetSettingsLabel);
            this.ConfigurationGroupBox.Controls.Add(this.PanIdTextBox);
            this.ConfigurationGroupBox.Controls.Add(this.ResetButton);
            this.ConfigurationGroupBox.Controls.Add(this.ApplyButton);
            this.ConfigurationGroupBox.Controls.Add(this.LocalNameTextBox);
            this.ConfigurationGroupBox.Controls.Add(this.numericUpDownChannel);
            this.ConfigurationGroupBox.Controls.Add(this.ChannelLabel);
            this.ConfigurationGroupBox.Controls.Add(this.LocalNameLabel);
            this.ConfigurationGroupBox.Controls.Add(this.PanIdlabel);
            this.ConfigurationGroupBox.Enabled = false;
            this.ConfigurationGroupBox.Location = new System.Drawing.Point(2, 6);
            this.ConfigurationGroupBox.Margin = new System.Windows.Forms.Padding(0);
            this.ConfigurationGroupBox.Name = "ConfigurationGroupBox";
            this.ConfigurationGroupBox.Size = new System.Drawing.Size(483, 154);
            this.ConfigurationGroupBox.TabIndex = 7;
            this.ConfigurationGroupBox.TabStop = false;
            this.ConfigurationGroupBox.Text = "Configuration";
            // 
            // radioButtonSERange
            // 
            this.radioButtonSERange.AutoSize = true;
            this.radioButtonSERange.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.radioButtonSERange.Location = new System.Drawing.Point(154, 89);
            this.radioButtonSERange.Name = "radioButtonSERange";
            this.radioButtonSERange.Size = new System.Drawing.Size(57, 17);
            this.radioButtonSERange.TabIndex = 77;
            this.radioButtonSERange.Text = "SE-xxx";
            this.toolTip1.SetToolTip(this.radioButtonSERange, "Select which ESL series is used the most for optimal performance");
            this.radioButtonSERange.UseVisualStyleBackColor = true;
            this.radioButtonSERange.CheckedChanged += new System.EventHandler(this.radioButtonSERange_CheckedChanged);
            // 
            // radioButtonEERange
            // 
            this.radioButtonEERange.AutoSize = true;
            this.radioButtonEERange.Checked = true;
            this.radioButtonEERange.Location = new System.Drawing.Point(98, 89);
            this.radioButtonEERange.Name = "radioButtonEERange";
            this.radioButtonEERange.Size = new System.Drawing.Size(57, 17);
            this.radioButtonEERange.TabIndex = 76;
            this.radioButtonEERange.TabStop = true;
            this.radioButtonEERange.Text = "EE-xxx";
            this.toolTip1.SetToolTip(this.radioButtonEERange, "Select which ESL series is used the most for optimal performance");
            this.radioButtonEERange.UseVisualStyleBackColor = true;
            this.radioButtonEERange.CheckedChanged += new System.EventHandler(this.radioButtonEERange_CheckedChanged);
            // 
            // checkBoxDynamicPollIntervals
            // 
            this.checkBoxDynamicPollIntervals.AutoSize = true;
            this.checkBoxDynamicPollIntervals.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxDynamicPollIntervals.Location = new System.Drawing.Point(228, 89);
            this.checkBoxDynamicPollIntervals.Name = "checkBoxDynamicPollIntervals";
            this.checkBoxDynamicPollIntervals.Size = new System.Drawing.Size(133, 17);
            this.checkBoxDynamicPollIntervals.TabIndex = 75;
            this.checkBoxDynamicPollIntervals.Text = "Dynamic Poll Intervals:";
            this.checkBoxDynamicPollIntervals.UseVisualStyleBackColor = true;
            // 
            // labelSlash
            // 
            this.labelSlash.AutoSize = true;
            this.labelSlash.Location = new System.Drawing.Point(158, 60);
            this.labelSlash.Name = "labelSlash";
            this.labelSlash.Size = new System.Drawing.Size(12, 13);
            this.labelSlash.TabIndex = 74;
            this.labelSlash.Text = "/";
            // 
            // LanIdTextBox
            // 
            this.LanIdTextBox.Location = new System.Drawing.Point(170, 58);
            this.LanIdTextBox.Name = "LanIdTextBox";
            this.LanIdTextBox.Size = new System.Drawing.Size(45, 20);
            this.LanIdTextBox.TabIndex = 73;
            // 
            // labelMAC
            // 
            this.labelMAC.AutoSize = true;
            this.labelMAC.Location = new System.Drawing.Point(271, 122);
            this.labelMAC.Name = "labelMAC";
            this.labelMAC.Size = new System.Drawing.Size(33, 13);
            this.labelMAC.TabIndex = 68;
            this.labelMAC.Text = "MAC:";
            this.labelMAC.Visible = false;
            // 
            // textBoxMAC
            // 
            this.textBoxMAC.Location = new System.Drawing.Point(317, 119);
            this.textBoxMAC.Name = "textBoxMAC";
            this.textBoxMAC.Size = new System.Drawing.Size(144, 20);
            this.textBoxMAC.TabIndex = 67;
            // 
            // SettingsButton
            // 
            this.SettingsButton.Location = new System.Drawing.Point(371, 57);
            this.SettingsButton.Name = "SettingsButton";
            this.SettingsButton.Size = new System.Drawing.Size(77, 24);
            this.SettingsButton.TabIndex = 8;
            this.SettingsButton.Text = "View";
            this.SettingsButton.UseVisualStyleBackColor = true;
            this.SettingsButton.Click += new System.EventHandler(this.OnEthernetConfigClicked);
            // 
            // EthernetSettingsLabel
            // 
            this.EthernetSettingsLabel.AutoSize = true;
            this.EthernetSettingsLabel.Location = new System.Drawing.Point(225, 60);
            this.EthernetSettingsLabel.Name = "EthernetSettingsLabel";
            this.EthernetSettingsLabel.Size = new System.Drawing.Size(97, 13);
            this.EthernetSettingsLabel.TabIndex = 9;
            this.EthernetSettingsLabel.Text = "Ethernet Settings : ";
            // 
            // PanIdTextBox
            // 
            this.PanIdTextBox.Location = new System.Drawing.Point(111, 57);
            this.PanIdTextBox.Name = "PanIdTextBox";
            this.PanIdTextBox.Size = new System.Drawing.Size(45, 20);
            this.PanIdTextBox.TabIndex = 66;
            // 
            // ResetButton
            // 
            this.ResetButton.Location = new System.Drawing.Point(115, 116);
            this.ResetButton.Name = "ResetButton";
            this.ResetButton.Size = new System.Drawing.Size(75, 22);
            this.ResetButton.TabIndex = 64;
            this.ResetButton.Text = "Reset";
            this.ResetButton.UseVisualStyleBackColor = true;
            this.ResetButton.Click += new System.EventHandler(this.ResetButtonClicked);
            // 
            // ApplyButton
            // 
            this.ApplyButton.Location = new System.Drawing.Point(19, 116);
            this.ApplyButton.Name = "ApplyButton";
            this.ApplyButton.Size = new System.Drawing.Size(75, 22);
            this.ApplyButton.TabIndex = 63;
            this.ApplyButton.Text = "Apply";
            this.ApplyButton.UseVisualStyleBackColor = true;
            this.ApplyButton.Click += new System.EventHandler(this.ApplyButtonClicked);
            // 
            // LocalNameTextBox
            // 
            this.LocalNameTextBox.Location = new System.Drawing.Point(315, 24);
            this.LocalNameTextBox.Name = "LocalNameTextBox";
            this.LocalNameTextBox.Size = new System.Drawing.Size(144, 20);
            this.LocalNameTextBox.TabIndex = 62;
            // 
            // numericUpDownChannel
            // 
            this.numericUpDownChannel.Location = new System.Drawing.Point(111, 26);
            this.numericUpDownChannel.Maximum = new decimal(new int[] {
            26,
            0,
            0,
            0});
            this.numericUpDownChannel.Minimum = new decimal(new int[] {
            11,
            0,
            0,
            0});
            this.numericUpDownChannel.Name = "numericUpDownChannel";
            this.numericUpDownChannel.Size = new System.Drawing.Size(43, 20);
            this.numericUpDownChannel.TabIndex = 61;
            this.numericUpDownChannel.Value = new decimal(new int[] {
            11,
            0,
            0,
            0});
            // 
            // ChannelLabel
            // 
            this.ChannelLabel.AutoSize = true;
            this.ChannelLabel.Location = new System.Drawing.Point(16, 27);
            this.ChannelLabel.Name = "ChannelLabel";
            this.ChannelLabel.Size = new System.Drawing.Size(69, 13);
            this.ChannelLabel.TabIndex = 3;
            this.ChannelLabel.Text = "RF Channel :";
            // 
            // LocalNameLabel
            // 
            this.LocalNameLabel.AutoSize = true;
            this.LocalNameLabel.Location = new System.Drawing.Point(225, 27);
            this.LocalNameLabel.Name = "LocalNameLabel";
            this.LocalNameLabel.Size = new System.Drawing.Size(68, 13);
            this.LocalNameLabel.TabIndex = 2;
            this.LocalNameLabel.Text = "Local name :";
            // 
            // PanIdlabel
            // 
            this.PanIdlabel.AutoSize = true;
            this.PanIdlabel.Location = new System.Drawing.Point(16, 61);
            this.PanIdlabel.Name = "PanIdlabel";
            this.PanIdlabel.Size = new System.Drawing.Size(82, 13);
            this.PanIdlabel.TabIndex = 1;
            this.PanIdlabel.Text = "PAN / LAN Id : ";
            // 
            // FirmwareUpdateGroupBox
            // 
            this.FirmwareUpdateGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.FirmwareUpdateGroupBox.Controls.Add(this.OpenButton);
            this.FirmwareUpdateGroupBox.Controls.Add(this.progressBar1);
            this.FirmwareUpdateGroupBox.Enabled = false;
            this.FirmwareUpdateGroupBox.Location = new System.Drawing.Point(4, 90);
            this.FirmwareUpdateGroupBox.Name = "FirmwareUpdateGroupBox";
            this.FirmwareUpdateGroupBox.Size = new System.Drawing.Size(429, 70);
            this.FirmwareUpdateGroupBox.TabIndex = 28;
            this.FirmwareUpdateGroupBox.TabStop = false;
            this.FirmwareUpdateGroupBox.Text = "Firmware Update";
            // 
            // OpenButton
            // 
            this.OpenButton.Location = new System.Drawing.Point(312, 19);
            this.OpenButton.Name = "OpenButton";
            this.OpenButton.Size = new System.Drawing.Size(63, 22);
            this.OpenButton.TabIndex = 26;
            this.OpenButton.Text = "...";
            this.OpenButton.UseVisualStyleBackColor = true;
            this.OpenButton.Click += new System.EventHandler(this.OnFirmwareOpenButtonClicked);
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(6, 19);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(296, 22);
            this.progressBar1.Step = 0;
            this.progressBar1.TabIndex = 24;
            // 
            // CommunicationGroupBox
            // 
            this.CommunicationGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.CommunicationGroupBox.Controls.Add(this.buttonDeactivate);
            this.CommunicationGroupBox.Controls.Add(this.RfTestButton);
            this.CommunicationGroupBox.Controls.Add(this.ReactivateButton);
            this.CommunicationGroupBox.Controls.Add(this.buttonReset);
            this.CommunicationGroupBox.Controls.Add(this.buttonScan);
            this.CommunicationGroupBox.Enabled = false;
            this.CommunicationGroupBox.Location = new System.Drawing.Point(4, 6);
            this.CommunicationGroupBox.Margin = new System.Windows.Forms.Padding(0);
            this.CommunicationGroupBox.Name = "CommunicationGroupBox";
            this.CommunicationGroupBox.Size = new System.Drawing.Size(429, 74);
            this.CommunicationGroupBox.TabIndex = 8;
            this.CommunicationGroupBox.TabStop = false;
            this.CommunicationGroupBox.Text = "Communication";
            // 
            // buttonDeactivate
            // 
            this.buttonDeactivate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonDeactivate.Location = new System.Drawing.Point(311, 21);
            this.buttonDeactivate.Name = "buttonDeactivate";
            this.buttonDeactivate.Size = new System.Drawing.Size(101, 22);
            this.buttonDeactivate.TabIndex = 27;
            this.buttonDeactivate.Text = "Deactivate ESLs";
            this.buttonDeactivate.UseVisualStyleBackColor = true;
            this.buttonDeactivate.Click += new System.EventHandler(this.DeactivateButtonClicked);
            // 
            // RfTestButton
            // 
            this.RfTestButton.Location = new System.Drawing.Point(311, 21);
            this.RfTestButton.Name = "RfTestButton";
            this.RfTestButton.Size = new System.Drawing.Size(101, 22);
            this.RfTestButton.TabIndex = 23;
            this.RfTestButton.Text = "RF Test mode";
            this.RfTestButton.UseVisualStyleBackColor = true;
            this.RfTestButton.Visible = false;
            this.RfTestButton.Click += new System.EventHandler(this.RfTestButtonClicked);
            // 
            // ReactivateButton
            // 
            this.ReactivateButton.Location = new System.Drawing.Point(204, 21);
            this.ReactivateButton.Name = "ReactivateButton";
            this.ReactivateButton.Size = new System.Drawing.Size(101, 22);
            this.ReactivateButton.TabIndex = 26;
            this.ReactivateButton.Text = "Reactivate ESLs";
            this.ReactivateButton.UseVisualStyleBackColor = true;
            this.ReactivateButton.Click += new System.EventHandler(this.ReactivateButtonClicked);
            // 
            // buttonReset
            // 
            this.buttonReset.Location = new System.Drawing.Point(121, 21);
            this.buttonReset.Name = "buttonReset";
            this.buttonReset.Size = new System.Drawing.Size(77, 22);
            this.buttonReset.TabIndex = 20;
            this.buttonReset.Text = "Reset";
            this.buttonReset.UseVisualStyleBackColor = true;
            this.buttonReset.Click += new System.EventHandler(this.ResetButtonPressed);
            // 
            // buttonScan
            // 
            this.buttonScan.Location = new System.Drawing.Point(14, 21);
            this.buttonScan.Name = "buttonScan";
            this.buttonScan.Size = new System.Drawing.Size(101, 22);
            this.buttonScan.TabIndex = 21;
            this.buttonScan.Text = "Energy Scan";
            this.buttonScan.UseVisualStyleBackColor = true;
            this.buttonScan.Click += new System.EventHandler(this.ScanButtonClicked);
            // 
            // labelRadioTuning
            // 
            this.labelRadioTuning.AutoSize = true;
            this.labelRadioTuning.Location = new System.Drawing.Point(16, 90);
            this.labelRadioTuning.Name = "labelRadioTuning";
            this.labelRadioTuning.Size = new System.Drawing.Size(70, 13);
            this.labelRadioTuning.TabIndex = 78;
            this.labelRadioTuning.Text = "Radio tuning:";
            // 
            // EslBaseStationForm
            // 
            this.Controls.Add(this.HorizontalSplitContainer);
            this.Name = "EslBaseStationForm";
            this.Size = new System.Drawing.Size(982, 642);
            this.Load += new System.EventHandler(this.OnFormLoaded);
            this.HorizontalSplitContainer.Panel1.ResumeLayout(false);
            this.HorizontalSplitContainer.Panel1.PerformLayout();
            this.HorizontalSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.HorizontalSplitContainer)).EndInit();
            this.HorizontalSplitContainer.ResumeLayout(false);
            this.addBaseStationBox.ResumeLayout(false);
            this.addBaseStationBox.PerformLayout();
            this.VerticalSplitContainer.Panel1.ResumeLayout(false);
            this.VerticalSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.VerticalSplitContainer)).EndInit();
            this.VerticalSplitContainer.ResumeLayout(false);
            this.ConfigurationGroupBox.ResumeLayout(false);
            this.ConfigurationGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownChannel)).EndInit();
            this.FirmwareUpdateGroupBox.ResumeLayout(false);
            this.CommunicationGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
