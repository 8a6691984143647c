/*
 * Shows the label records in a virtual-mode list, with preview, configuration, action, firmware
 * and balancing panels under it. Rows are never stored in the list: RetrieveVirtualItem and
 * CacheVirtualItems build them on demand from EslImageUpdater.EslList.FilteredList and keep them
 * in ListViewCache, keyed by MAC64. UpdateList refilters, and list events plus a ten-second
 * background thread keep VirtualListSize in step. The first selected row fills the panels, while
 * Apply, Start and the firmware button act on every selected index. Work from other threads
 * reaches the UI through BeginInvoke.
 */
using Mivanix.EslControl;
using Mivanix.EslControl.Languages;
using Mivanix.EslControl.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace EslServer
{
    public class EslLabelForm : UserControl
    {
        /// <summary>
        /// Background thread that runs DoLabelList; the constructor starts it last and
        /// EslLabelForm_Closing stops it.
        /// </summary>
        private Thread LabelListThread;
        /// <summary>
        /// Loop flag read by the background thread and volatile so the write from
        /// EslLabelForm_Closing is seen without a lock; it is cleared before the interrupt, so the
        /// woken loop exits instead of sleeping again.
        /// </summary>
        private volatile bool running;
        /// <summary>
        /// Owning form; it is only used by the key shortcut that toggles channels 27 and 28, which
        /// asks it to rebuild its components.
        /// </summary>
        private MainForm Mainform;

        /// <summary>
        /// Signature that UpdateProgress uses to post firmware progress reports to DoUpdateBar on
        /// the UI thread through BeginInvoke.
        /// </summary>
        public delegate void DoUpdateBarDelegate(int progress, FirmwareUpdateParams p, FirmwareUpdateState state);

        /// <summary>
        /// Values equal the item positions of ShowComboBox, whose SelectedIndex is compared against
        /// them in UpdateList and stored as SelectedFilterMode; reordering either side changes
        /// which status filter an index selects.
        /// </summary>
        private enum SHOW_ESLS
        {
            SHOW_ALL = 0,
            SHOW_LINKED = 1,
            SHOW_UNLINKED = 2,
            SHOW_ACTIVE = 3,
            SHOW_INACTIVE = 4,
            SHOW_LINKED_N_ACTIVE = 5,
            SHOW_PENDING = 6
        }

        /// <summary>
        /// Describes one list column. The display name is looked up on every read of Name, so
        /// SetUIStrings picks up new text after a language change. A null key gives a null Name,
        /// which every loop here treats as no list column.
        /// </summary>
        public class COLUMN_ITEM
        {
            private readonly string NameKey;
            public string Name => NameKey == null ? null : Strings.ResourceManager.GetString(NameKey, Strings.Culture);
            public int Width { get; set; }
            public HorizontalAlignment Alignment { get; set; }

            public bool Visible { get; set; }
            public COLUMN_ITEM(string nameKey, int width, HorizontalAlignment alignment, bool visible)
            {
                NameKey = nameKey;
                Width = width;
                Alignment = alignment;
                Visible = visible;
            }
        };

        /// <summary>
        /// Column table in list order. An entry's index is its list column index, the filter combo
        /// index minus one, and the value cast to ESL_COLUMNS for sorting and filtering. The six
        /// null entries sit at the end, so skipping them never shifts named indices.
        /// SetListViewItemColumns addresses cells by these positions; index 7, for example, holds
        /// AssociateInterval. The bool is the default visibility used when no saved column list
        /// exists.
        /// </summary>
        private static COLUMN_ITEM[] COLUMNS = new COLUMN_ITEM[]
        {
            new COLUMN_ITEM("ColumnHeaderId",                   72,  HorizontalAlignment.Left,   true),
            new COLUMN_ITEM("ColumnHeaderMacAddress",           72,  HorizontalAlignment.Left,   true),
            new COLUMN_ITEM("ColumnHeaderGroup",                60,  HorizontalAlignment.Left,   true),
            new COLUMN_ITEM("ColumnHeaderDescription",          200, HorizontalAlignment.Left,   true),
            new COLUMN_ITEM("ColumnHeaderImageFile",            100, HorizontalAlignment.Left,   true),
            new COLUMN_ITEM("ColumnHeaderPollInterval",         70,  HorizontalAlignment.Center, true),
            new COLUMN_ITEM("ColumnHeaderPollTimeout",          70,  HorizontalAlignment.Center, false),
            new COLUMN_ITEM("ColumnHeaderScanInterval",         85,  HorizontalAlignment.Center, false),
            new COLUMN_ITEM("ColumnHeaderChannel",              40,  HorizontalAlignment.Center, false),
            new COLUMN_ITEM("ColumnHeaderScanChannels",         85,  HorizontalAlignment.Center, false),
            new COLUMN_ITEM("ColumnHeaderBatteryStatus",        50,  HorizontalAlignment.Center, true),
            new COLUMN_ITEM("ColumnHeaderBatteryVoltage",       50,  HorizontalAlignment.Center, false),
            new COLUMN_ITEM("ColumnHeaderVariant",              80,  HorizontalAlignment.Center, true),
            new COLUMN_ITEM("ColumnHeaderFirmwareVersion",      70,  HorizontalAlignment.Left,   true),
            new COLUMN_ITEM("ColumnHeaderFirmwareSubVersion",   70,  HorizontalAlignment.Left,   false),
            new COLUMN_ITEM("ColumnHeaderImageIdEsl",           50,  HorizontalAlignment.Center, false),
            new COLUMN_ITEM("ColumnHeaderImageIdLocal",         50,  HorizontalAlignment.Center, false),
            new COLUMN_ITEM("ColumnHeaderBacklight",            50,  HorizontalAlignment.Center, false),
            new COLUMN_ITEM("ColumnHeaderDisplayOptions",       85,  HorizontalAlignment.Center, false),
            new COLUMN_ITEM("ColumnHeaderLqi",                  40,  HorizontalAlignment.Center, true),
            new COLUMN_ITEM("ColumnHeaderLqiRx",                40,  HorizontalAlignment.Center, false),
            new COLUMN_ITEM("ColumnHeaderLastPoll",             150, HorizontalAlignment.Left,   true),
            new COLUMN_ITEM("ColumnHeaderLastInfo",             150, HorizontalAlignment.Left,   false),
            new COLUMN_ITEM("ColumnHeaderLastImage",            150, HorizontalAlignment.Left,   false),
            new COLUMN_ITEM("ColumnHeaderBaseStation",          150, HorizontalAlignment.Left,   true),
            new COLUMN_ITEM("ColumnHeaderStatus",               200, HorizontalAlignment.Left,   false),
            new COLUMN_ITEM("ColumnHeaderImageStatus",          200, HorizontalAlignment.Left,   false),
            new COLUMN_ITEM("ColumnHeaderFirmwareStatus",       200, HorizontalAlignment.Left,   false),
            new COLUMN_ITEM("ColumnHeaderBootCounter",          50,  HorizontalAlignment.Center, false),
            new COLUMN_ITEM("ColumnHeaderTemperature",          40,  HorizontalAlignment.Center, false),
            new COLUMN_ITEM("ColumnHeaderLanId",                50,  HorizontalAlignment.Center, false),
            new COLUMN_ITEM("ColumnHeaderPanId",                50,  HorizontalAlignment.Center, false),
            new COLUMN_ITEM("ColumnHeaderLedOptions",           50,  HorizontalAlignment.Center, false),
            new COLUMN_ITEM("ColumnHeaderNfcOptions",           50,  HorizontalAlignment.Center, false),
            new COLUMN_ITEM(null,                               50,  HorizontalAlignment.Center, false),
            new COLUMN_ITEM(null,                               50,  HorizontalAlignment.Center, false),
            new COLUMN_ITEM(null,                               50,  HorizontalAlignment.Center, false),
            new COLUMN_ITEM(null,                               50,  HorizontalAlignment.Center, false),
            new COLUMN_ITEM(null,                               50,  HorizontalAlignment.Center, false),
            new COLUMN_ITEM(null,                               50,  HorizontalAlignment.Center, false)
        };
        /// <summary>
        /// Index of the column last used for sorting; -1 means none, so the first header click
        /// always sorts ascending.
        /// </summary>
        private int sortColumn = -1;
        /// <summary>
        /// Rows built for the virtual list, keyed by MAC64 rather than row index so re-sorting
        /// keeps entries valid; UpdateList clears it after refiltering, and _UpdateListViewItem
        /// replaces only entries that already exist.
        /// </summary>
        private Dictionary<ulong, ListViewItem> ListViewCache = new Dictionary<ulong, ListViewItem>();

        /// <summary>
        /// Texts of the action combo. Order matters because EslActionComboBox.SelectedIndex is cast
        /// straight to ESL_ACTION, so entry k must line up with ESL_ACTION value k (13 is
        /// Reactivate, 19 the waveform update). Built once from the Strings values current at
        /// construction.
        /// </summary>
        private string[] ESL_ACTION_STR = new string[] {
            Strings.ComboBoxEslActionReset,
            Strings.ComboBoxEslActionDefaultImage,
            Strings.ComboBoxEslActionRefreshImage,
            Strings.ComboBoxEslActionResendImage,
            Strings.ComboBoxEslActionStoreImage,
            Strings.ComboBoxEslActionRequestSettings,
            Strings.ComboBoxEslActionLink,
            Strings.ComboBoxEslActionUnlink,
            Strings.ComboBoxEslActionReassociate,
            Strings.ComboBoxEslActionKickFromBs,
            Strings.ComboBoxEslActionMoveToBs,
            Strings.ComboBoxEslActionSetLanId,
            Strings.ComboBoxEslActionClearLanId,
            "Reactivate",
            Strings.ComboBoxEslActionDeactivate,
            Strings.ComboBoxEslActionFactoryDefault,
            Strings.ComboBoxEslActionRfTest,
            Strings.ComboBoxEslActionProgramMac,
            Strings.ComboBoxEslActionDelete,
            "Update Waveform"
        };

        /// <summary>
        /// Record whose details the panels show; the selection handlers compare it by reference to
        /// skip reloading when the first selected row has not changed, and it is set to null when
        /// the selection stays empty.
        /// </summary>
        private volatile EslImageInfo CurrentSelectedEsl;

        /// <summary>
        /// Copy menu for the list, created on the first right-click over a row and reused
        /// afterwards.
        /// </summary>
        private ContextMenu CopyContextMenu;

        /// <summary>
        /// Progress of each base station in the current firmware upload, keyed by its IP address
        /// text; filled when the upload starts and cleared once every entry reports Completed.
        /// </summary>
        private SortedList<string, FirmwareProgress> InvolvedBaseStations = new SortedList<string, FirmwareProgress>();

        /// <summary>
        /// Backing field for CultureInfo, set by InitSettings or lazily from the SqlCultureInfo
        /// setting.
        /// </summary>
        private CultureInfo _cultureInfo;

        /// <summary>
        /// Last reported percentage and state of one base station; new entries start InProgress at
        /// 0, so DoUpdateBar's average counts stations that have not reported yet as zero.
        /// </summary>
        public class FirmwareProgress
        {
            public int Progress { get; set; }
            public FirmwareUpdateState State { get; set; } = FirmwareUpdateState.InProgress;
        }

        /// <summary>
        /// Applicable items in the owner-drawn action combo use the regular font, inapplicable ones
        /// the italic font.
        /// </summary>
        private Font EslActionComboBox_Font_Active = new Font("Arial", 10, FontStyle.Regular);
        private Font EslActionComboBox_Font_Inactive = new Font("Arial", 10, FontStyle.Italic);

        /// <summary>
        /// Last RF test dialog, disposed before a new one is opened.
        /// </summary>
        private RfTestDialog RfTest;

        private IContainer components;
        private ComboBox ShowComboBox;
        private ListViewEx lvEslLabels;
        private GroupBox EslConfigGroupBox;
        private NumericUpDown AssociateIntervalUpdown;
        private Label AssociateIntervalLabel;
        private NumericUpDown PollInfoRatioUpDown;
        private Label InfoRatioLabel;
        private NumericUpDown PollTimeOutUpDown;
        private Label PollTimeoutLabel;
        private NumericUpDown PollIntervalUpdown;
        private Label PollIntervalLabel;
        private ComboBox DisplayOptionComboBox;
        private Label DisplayOptionLabel;
        private CheckedListBox ScanChannelCheckedListBox;
        private Label ScanChannelsLabels;
        private Button ResetButton;
        private Button ApplyButton;
        private Label labelEslCount;
        private ComboBox comboBoxFilterVariable;
        private TextBox textBoxFilterValue;
        private Label labelTemparature;
        private ComboBox comboBoxTempRange;
        private CheckBox checkBoxExactMatch;
        private CheckBox checkBoxMatchCase;
        private Button buttonLinkFind;
        private SplitContainer HorizontalSplitContainer;
        private Label CurrentImageLabel;
        private GroupBox EslActionGroupBox;
        private Button buttonLink;
        private GroupBox FirmwareUpdateGroupBox;
        private Button OpenButton;
        private ProgressBar progressBar1;
        private Button StartButton;
        private ComboBox EslActionComboBox;
        private Label SelectActionLabel;
        private PictureBox picturePreview;
        private Label labelImageStatus;
        private GroupBox GroupBoxBalancing;
        private ComboBox comboBoxBalancingInterval;
        private Label labelInterval;
        private DateTimePicker dateTimePicker;
        private Button buttonBalanceNow;
        private ComboBox comboBoxPowerSaving;
        private Label labelPowerSaving;
        private CheckBox checkBoxRoaming;
        private CheckBox checkBoxBalancing;
        private Label label1;

        /// <summary>
        /// Setup order matters: the designer controls must exist before the list and combos are
        /// filled, columns are added before InitSettings sets their visibility by index, and the
        /// background thread starts last, once every control it touches is ready.
        /// </summary>
        public EslLabelForm(MainForm parent)
        {
            Mainform = parent;
            InitializeComponent();
            lvEslLabels.View = View.Details;
            lvEslLabels.FullRowSelect = true;
            lvEslLabels.AllowColumnReorder = false;
            lvEslLabels.MultiSelect = true;
            lvEslLabels.HideSelection = false;
            lvEslLabels.Sorting = SortOrder.None;

            // Replaces the designer's placeholder items; item 0 means any column and item k+1
            // names named column k, the offset UpdateList removes again.
            comboBoxFilterVariable.Items.Clear();
            comboBoxFilterVariable.Items.Add(Strings.ComboBoxAll);
            ColumnHeaderEx.AutoColumnID = 13;
            for (int i = 0; i < COLUMNS.Length; ++i)
            {
                var item = COLUMNS[i];

                // Null-named entries get neither a list column nor a filter item.
                if (item.Name == null)
                    continue;
                // The list is a ListViewEx whose Columns.Add yields ColumnHeaderEx headers; their
                // menu event is where the user toggles column visibility, and
                // Header_MenuItemClickedEvent saves each toggle.
                var c = lvEslLabels.Columns.Add(item.Name, item.Width, item.Alignment) as ColumnHeaderEx;
                c.MenuItemClickedEvent += Header_MenuItemClickedEvent;
                comboBoxFilterVariable.Items.Add(item.Name);
            }

            // The handle does not exist yet, so OnSelectedShowIndexChanged ignores this
            // assignment.
            ShowComboBox.SelectedIndex = 0;
            comboBoxFilterVariable.SelectedIndex = 0; //Show All

            // The handler is detached while items are added and drawing is set up, then attached
            // before SelectedIndex = 0, so only that last assignment runs the check in
            // EslActionComboBox_SelectedIndexChanged.
            EslActionComboBox.SelectedIndexChanged -= EslActionComboBox_SelectedIndexChanged;

            EslActionComboBox.Items.Clear();
            for (int i = 0; i < ESL_ACTION_STR.Length; ++i)
                EslActionComboBox.Items.Add(ESL_ACTION_STR[i]);

            // Owner drawing lets EslActionComboBox_DrawItem grey out actions that do not apply to
            // the selected record.
            EslActionComboBox.DrawMode = DrawMode.OwnerDrawFixed;
            EslActionComboBox.DrawItem += EslActionComboBox_DrawItem;
            EslActionComboBox.SelectedIndexChanged += EslActionComboBox_SelectedIndexChanged;
            EslActionComboBox.SelectedIndex = 0;

            DisplayOptionComboBox.SelectedIndex = 0;

            comboBoxTempRange.SelectedIndex = 0;

            // Runs after the combos are filled, because it sets ShowComboBox by index and column
            // visibility by position.
            InitSettings();

            running = true;
            // Usually runs before the handle exists, in which case UpdateListViewCount returns
            // without doing anything.
            UpdateListViewCount();

            LabelListThread = new Thread(DoLabelList);
            LabelListThread.Name = "LabelListThread";
            LabelListThread.Start();
        }

        /// <summary>
        /// Applies stored settings to the controls. It is public and written to be repeatable: the
        /// channel list only grows from 16 items or shrinks from 18, and handlers are detached
        /// around programmatic changes so restoring values triggers no saves or prompts.
        /// </summary>
        public void InitSettings()
        {
            List<int> columns = new List<int>();

            try
            {
                // EslVisibleColumns holds column IDs separated by commas, such as "0,1,3"; an
                // empty string leaves the list empty, so the defaults in COLUMNS apply. A
                // malformed entry stops parsing and is logged, the IDs read before it still decide
                // visibility, and the balancing settings are skipped.
                if (Settings.Default.EslVisibleColumns.Length > 0)
                {
                    foreach (var item in Settings.Default.EslVisibleColumns.Split(','))
                    {
                        columns.Add(int.Parse(item));
                    }
                }

                dateTimePicker.Value = Settings.Default.AutoBalancingTime;

                // The interval combo items read like "6h", "12h" and "24h", so the stored hour
                // count is turned back into that text to select the matching item.
                comboBoxBalancingInterval.SelectedItem = Settings.Default.AutoBalancingInt + "h";
                dateTimePicker.Enabled = Settings.Default.AutoBalancing;
                comboBoxBalancingInterval.Enabled = Settings.Default.AutoBalancing;
            }
            catch (Exception ex)
            {
                EslController.LogException("EslLabelForm, InitSettings: " + ex.Message);
            }

            for (int i = 0; i < COLUMNS.Length; ++i)
            {
                if (COLUMNS[i].Name == null)
                    continue;
                // With a saved list, a column is visible when its ColumnID is in the list;
                // otherwise the default flag from COLUMNS applies. Indexing lvEslLabels.Columns by
                // i depends on the named entries being the first ones in COLUMNS.
                if (columns.Count > 0)
                    lvEslLabels.Columns[i].Visible = columns.Contains(lvEslLabels.Columns[i].ColumnID);
                else
                    lvEslLabels.Columns[i].Visible = COLUMNS[i].Visible;
            }

            // The designer loads 16 channel items, 11 to 26; the setting adds 27 and 28 as items
            // 16 and 17 or removes them again, and the count checks keep repeated calls from doing
            // either twice. RemoveAt(17) runs first so index 16 still points at channel 27.
            if (Settings.Default.AllowChannel27_28 && ScanChannelCheckedListBox.Items.Count == 16)
            {
                ScanChannelCheckedListBox.Items.Add(string.Format(Strings.ListBoxScanChannel, 27));
                ScanChannelCheckedListBox.Items.Add(string.Format(Strings.ListBoxScanChannel, 28));
            }
            else if (!Settings.Default.AllowChannel27_28 && ScanChannelCheckedListBox.Items.Count == 18)
            {
                ScanChannelCheckedListBox.Items.RemoveAt(17);
                ScanChannelCheckedListBox.Items.RemoveAt(16);
            }

            // Detached so restoring the saved mode neither saves it again nor refilters the list.
            ShowComboBox.SelectedIndexChanged -= OnSelectedShowIndexChanged;
            ShowComboBox.SelectedIndex = (int)Settings.Default.SelectedFilterMode;
            ShowComboBox.SelectedIndexChanged += OnSelectedShowIndexChanged;

            comboBoxBalancingInterval.Enabled = Settings.Default.AutoBalancing;
            // Detaching keeps the restored values from running the authentication prompts, message
            // boxes and saves that a user change triggers.
            checkBoxBalancing.CheckedChanged -= checkBoxBalancing_CheckedChanged;
            checkBoxBalancing.Checked = Settings.Default.AutoBalancing;
            checkBoxBalancing.CheckedChanged += checkBoxBalancing_CheckedChanged;
            checkBoxRoaming.CheckedChanged -= checkBoxRoaming_CheckedChanged;
            checkBoxRoaming.Checked = Settings.Default.RoamingEnabled;
            checkBoxRoaming.CheckedChanged += checkBoxRoaming_CheckedChanged;
            // The culture used for dates and voltages in list cells is rebuilt from the setting on
            // every call.
            CultureInfo = CultureInfo.CreateSpecificCulture(Settings.Default.SqlCultureInfo);

            SetUIStrings();
        }

        /// <summary>
        /// Saves the visible columns as a comma list of their ColumnIDs, which InitSettings reads
        /// back; columns 0, 1 and 3 shown, for example, give "0,1,3". Failures are ignored and the
        /// previous setting stays.
        /// </summary>
        private void Header_MenuItemClickedEvent(object sender)
        {
            try
            {
                List<int> columns = new List<int>();
                foreach (ColumnHeaderEx header in lvEslLabels.Columns)
                {
                    if (header.Visible)
                        columns.Add(header.ColumnID);
                }

                StringBuilder sb = new StringBuilder();
                // The break before the separator leaves no trailing comma after the last ID.
                for (int i = 0; i < columns.Count; ++i)
                {
                    sb.Append(columns[i]);
                    if (i == columns.Count - 1)
                        break;
                    sb.Append(",");
                }

                Settings.Default.EslVisibleColumns = sb.ToString();
                Settings.Default.Save();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Re-applies translated text to every control. Items are overwritten in place, not
        /// re-added, so counts and positions stay as set up elsewhere. Also resets the action combo
        /// to its first item.
        /// </summary>
        public void SetUIStrings()
        {
            // The count reads 0 of 0 until UpdateEslCounters posts real figures.
            labelEslCount.Text = string.Format(Strings.LabelCountTotal, 0, 0);
            AssociateIntervalLabel.Text = Strings.LabelAssociateInterval;
            PollIntervalLabel.Text = Strings.LabelPollInterval;
            PollTimeoutLabel.Text = Strings.LabelPollTimeout;
            DisplayOptionLabel.Text = Strings.LabelDisplayOrientation;
            InfoRatioLabel.Text = Strings.LabelPollInfoRatio;
            ScanChannelsLabels.Text = Strings.LabelScanChannels;
            ApplyButton.Text = Strings.ButtonApply;
            ResetButton.Text = Strings.ButtonReset;
            CurrentImageLabel.Text = Strings.LabelCurrentImage;
            SelectActionLabel.Text = Strings.LabelSelectAction;
            buttonLink.Text = Strings.ButtonCopyMAC;
            FirmwareUpdateGroupBox.Text = Strings.GroupBoxFirmwareUpdate;

            DisplayOptionComboBox.Items[0] = Strings.ComboBoxDisplayOptionNormal;
            DisplayOptionComboBox.Items[1] = Strings.ComboBoxDisplayOptionFlipped;

            for (int i = 0; i < ScanChannelCheckedListBox.Items.Count; ++i)
            {
                // Item i shows channel i + 11, so 16 items read 11 to 26 and 18 items read 11 to
                // 28.
                ScanChannelCheckedListBox.Items[i] = string.Format(Strings.ListBoxScanChannel, i + 11);
            }

            for (int i = 0; i < ESL_ACTION_STR.Length; ++i)
                EslActionComboBox.Items[i] = ESL_ACTION_STR[i];
            EslActionComboBox.SelectedIndex = 0;

            ShowComboBox.Items[0] = Strings.ComboBoxShowAll;
            ShowComboBox.Items[1] = Strings.ComboBoxShowLinked;
            ShowComboBox.Items[2] = Strings.ComboBoxShowUnlinked;
            ShowComboBox.Items[3] = Strings.ComboBoxShowActive;
            ShowComboBox.Items[4] = Strings.ComboBoxShowInactive;
            ShowComboBox.Items[5] = Strings.ComboBoxShowActiveLinked;
            ShowComboBox.Items[6] = Strings.ComboBoxShowPending;

            comboBoxFilterVariable.Items[0] = Strings.ComboBoxAll;
            for (int i = 0; i < COLUMNS.Length; ++i)
            {
                if (COLUMNS[i].Name == null)
                    continue;
                // Sets the list header text and filter item k + 1 for named column k together,
                // keeping the two in step.
                comboBoxFilterVariable.Items[i + 1] = (lvEslLabels.Columns[i].Text = COLUMNS[i].Name);
            }

            checkBoxBalancing.Text = Strings.labelDaily;
            checkBoxRoaming.Text = Strings.labelRoaming;
            labelInterval.Text = Strings.labelInterval;
        }

        /// <summary>
        /// Every ten seconds, resizes the virtual list when it no longer matches the filtered
        /// count, which catches changes not reported through UpdateListCountEvent. Exceptions are
        /// swallowed so the loop keeps running. An interrupt only cuts the sleep short; running
        /// then decides whether to loop again.
        /// </summary>
        private void DoLabelList()
        {
            while (running)
            {
                try
                {
                    if (lvEslLabels.VirtualListSize != EslImageUpdater.EslList.FilteredList.Count)
                    {
                        UpdateVirtualListViewCount();
                    }
                }
                catch (Exception) { }

                try { Thread.Sleep(10000); }
                catch (ThreadInterruptedException ex) { Trace.WriteLine("DoLabelList thread interrupted: " + ex.Message); }
            }
        }

        /// <summary>
        /// Callable from any thread: it does nothing before the handle exists and otherwise posts
        /// the resize to the UI thread.
        /// </summary>
        private void UpdateVirtualListViewCount()
        {
            if (!this.IsHandleCreated)
                return;

            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => _UpdateVirtualListViewCount()));
                return;
            }
            _UpdateVirtualListViewCount();
        }

        private void _UpdateVirtualListViewCount()
        {
            // Setting VirtualListSize makes the list request rows again through
            // RetrieveVirtualItem; a failure is ignored and retried on the next poll.
            try { lvEslLabels.VirtualListSize = EslImageUpdater.EslList.FilteredList.Count; }
            catch (Exception) { }
        }

        /// <summary>
        /// Target of UpdateListCountEvent; marshals to the UI thread like
        /// UpdateVirtualListViewCount but only refreshes the count label.
        /// </summary>
        private void UpdateListViewCount()
        {
            if (!this.IsHandleCreated)
                return;

            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => _UpdateListViewCount()));
                return;
            }
            _UpdateListViewCount();
        }

        private void _UpdateListViewCount()
        {
            UpdateEslCounters();
        }

        /// <summary>
        /// Target of UpdateListEvent, which reports a changed index range; the work is posted to
        /// the UI thread when the event is raised on another thread.
        /// </summary>
        private void UpdateListViewItems(int startIndex, int endIndex)
        {
            if (!this.IsHandleCreated)
                return;

            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => _UpdateListViewItem(startIndex, endIndex)));
                return;
            }
            _UpdateListViewItem(startIndex, endIndex);
        }

        private void _UpdateListViewItem(int startIndex, int endIndex)
        {
            // A range reaching past the current virtual size is skipped as a whole; those rows are
            // built fresh once the size catches up.
            if (endIndex >= lvEslLabels.VirtualListSize) return;

            for (int index = startIndex; index <= endIndex; ++index)
            {
                if (index >= EslImageUpdater.EslList.FilteredList.Count)
                    continue;
                var e = EslImageUpdater.EslList.FilteredList[index];
                // Only rows already cached are rebuilt; rows the list has not asked for are built
                // later on demand, so updates for off-screen ranges cost little.
                if (ListViewCache.ContainsKey(e.MAC64))
                    ListViewCache[e.MAC64] = CreateListViewItem(e);
            }
            // Repainting the range calls RetrieveVirtualItem, which hands out the replaced cache
            // entries.
            lvEslLabels.RedrawItems(startIndex, endIndex, false);
        }

        /// <summary>
        /// Reads the filter controls, refilters the shared list and resets the view. Runs on every
        /// keystroke in the filter box and on each change of the other filter controls.
        /// </summary>
        private void UpdateList()
        {
            int column = comboBoxFilterVariable.SelectedIndex;
            lvEslLabels.BeginUpdate();

            // The flags combine one choice from each pair; exact match with match case, for
            // example, gives ExactMatch | MatchCase.
            MatchType matchType = checkBoxExactMatch.Checked ? MatchType.ExactMatch : MatchType.PartialMatch;
            matchType |= checkBoxMatchCase.Checked ? MatchType.MatchCase : MatchType.IgnoreCase;

            // Filter item 0 means all columns (null); item k maps to column k - 1, so item 3
            // filters on ESL_COLUMNS value 2, the group column.
            ESL_COLUMNS? esl_column = comboBoxFilterVariable.SelectedIndex > 0 ? (ESL_COLUMNS)(column - 1) : null as ESL_COLUMNS?;

            EslList.StatusFilter statusFilter;

            switch (ShowComboBox.SelectedIndex)
            {
                // Any index outside the enum, such as -1, falls back to showing everything.
                default:
                case (int)SHOW_ESLS.SHOW_ALL: statusFilter = EslList.StatusFilter.SHOW_ALL; break;
                case (int)SHOW_ESLS.SHOW_LINKED: statusFilter = EslList.StatusFilter.SHOW_LINKED; break;
                case (int)SHOW_ESLS.SHOW_UNLINKED: statusFilter = EslList.StatusFilter.SHOW_UNLINKED; break;
                case (int)SHOW_ESLS.SHOW_ACTIVE: statusFilter = EslList.StatusFilter.SHOW_ACTIVE; break;
                case (int)SHOW_ESLS.SHOW_INACTIVE: statusFilter = EslList.StatusFilter.SHOW_INACTIVE; break;
                case (int)SHOW_ESLS.SHOW_LINKED_N_ACTIVE: statusFilter = EslList.StatusFilter.SHOW_ACTIVE_N_LINKED; break;
                case (int)SHOW_ESLS.SHOW_PENDING: statusFilter = EslList.StatusFilter.SHOW_PENDING; break;
            }

            EslImageUpdater.EslList.Filter(textBoxFilterValue.Text, esl_column, matchType, statusFilter);
            // The cache is dropped so every visible row is rebuilt from the refiltered list.
            ListViewCache.Clear();
            UpdateVirtualListViewCount();
            lvEslLabels.EndUpdate();
            UpdateEslCounters();
        }

        /// <summary>
        /// Culture for dates and voltages in the list; created on first use when InitSettings has
        /// not set it yet.
        /// </summary>
        internal CultureInfo CultureInfo
        {
            get
            {
                if (_cultureInfo == null)
                    _cultureInfo = CultureInfo.CreateSpecificCulture(Settings.Default.SqlCultureInfo);
                return _cultureInfo;
            }
            set { _cultureInfo = value; }
        }

        /// <summary>
        /// Builds a row with one sub-item for each COLUMNS entry after the first, each named after
        /// its column so SetListViewItemColumns can address cells by name. Sub-items keep their own
        /// style so cells can have their own colours. A null record gives a blank row of the same
        /// shape, used for indexes past the end of the filtered list.
        /// </summary>
        private ListViewItem CreateListViewItem(EslImageInfo EslInfo)
        {
            ListViewItem lvi = new ListViewItem { UseItemStyleForSubItems = false };
            if (EslInfo != null)
                lvi.Name = EslInfo.MAC.ToString();
            ListViewItem.ListViewSubItem[] subItems = new ListViewItem.ListViewSubItem[COLUMNS.Length - 1];
            for (int i = 0; i < COLUMNS.Length - 1; ++i)
            {
                subItems[i] = new ListViewItem.ListViewSubItem { Name = COLUMNS[i + 1].Name };
            }
            lvi.SubItems.AddRange(subItems);

            if (EslInfo == null)
                return lvi;

            SetListViewItemColumns(EslInfo, lvi);

            return lvi;
        }

        private void SetListViewItemColumns(EslImageInfo EslInfo, ListViewItem lvi)
        {
            try
            {
                // Cells show "-" (or "N/A" in the first column) when a value is null, zero or
                // unknown, so a missing value looks different from an empty one.
                lvi.Text = string.IsNullOrEmpty(EslInfo.Id) ? "N/A" : EslInfo.Id;
                lvi.BackColor = ImageIdToColor(EslInfo);
                lvi.SubItems[COLUMNS[1].Name].Text = EslInfo.MAC.ToString();
                lvi.SubItems[COLUMNS[2].Name].Text = EslInfo.Group ?? "";
                // A note wins; without one, a linked record (Id set) reports that no product was
                // found and an unlinked one that it is not linked.
                if (!string.IsNullOrEmpty(EslInfo.Note))
                    lvi.SubItems[COLUMNS[3].Name].Text = EslInfo.Note;
                else
                {
                    if (!string.IsNullOrEmpty(EslInfo.Id))
                        lvi.SubItems[COLUMNS[3].Name].Text = "<Product Not Found>";
                    else
                        lvi.SubItems[COLUMNS[3].Name].Text = "<Label Not Linked>";
                }

                lvi.SubItems[COLUMNS[3].Name].BackColor = ImageStatusToColor(EslInfo);
                lvi.SubItems[COLUMNS[4].Name].Text = EslInfo.Content ?? "";
                lvi.SubItems[COLUMNS[4].Name].BackColor = ImageStatusToColor(EslInfo);
                // Cells are filled by COLUMNS position, not display order. The whole method shares
                // one try, so an exception leaves the later cells as they were and is only logged.
                lvi.SubItems[COLUMNS[26].Name].Text = EslInfo.ImageStatus.ToString();
                lvi.SubItems[COLUMNS[27].Name].Text = EslInfo.FirmwareUpdateStatus.ToString();
                lvi.SubItems[COLUMNS[5].Name].Text = EslInfo.PollInterval == null ? "-" : EslInfo.PollInterval.ToString();
                // White means no info received yet; light green marks a dynamic poll interval and
                // lime green a fixed one.
                lvi.SubItems[COLUMNS[5].Name].BackColor = !EslInfo.HasInfo ? System.Drawing.Color.White :
                    (EslInfo.DynamicPollInterval ? System.Drawing.Color.LightGreen : System.Drawing.Color.LimeGreen);
                lvi.SubItems[COLUMNS[6].Name].Text = EslInfo.PollTimeout == 0 ? "-" : EslInfo.PollTimeout.ToString();
                lvi.SubItems[COLUMNS[7].Name].Text = EslInfo.AssociateInterval == 0 ? "-" : EslInfo.AssociateInterval.ToString();
                lvi.SubItems[COLUMNS[12].Name].Text = EslInfo.Variant == EslVariant.UNKNOWN ? "-" : EslInfo.Variant.ToString();
                lvi.SubItems[COLUMNS[12].Name].ForeColor = VariantToColor(EslInfo);
                lvi.SubItems[COLUMNS[8].Name].Text = EslInfo.Channel == null ? "-" : EslInfo.Channel.ToString();
                lvi.SubItems[COLUMNS[9].Name].Text = EslInfo.ScanChannels == EslScanChannelType.None ? "-" : EslInfo.ScanChannels.ToString();
                lvi.SubItems[COLUMNS[10].Name].Text = EslInfo.BatteryStatus == null ? "-" : EslInfo.BatteryStatus.ToString();
                lvi.SubItems[COLUMNS[13].Name].Text = string.IsNullOrEmpty(EslInfo.Version) ? "-" : EslInfo.Version;
                lvi.SubItems[COLUMNS[13].Name].BackColor = FirmwareStatusToColor(EslInfo);
                lvi.SubItems[COLUMNS[14].Name].Text = string.IsNullOrEmpty(EslInfo.SubVersion) ? "-" : EslInfo.SubVersion;
                lvi.SubItems[COLUMNS[15].Name].Text = EslInfo.ImageId_ESL == null ? "-" : EslInfo.ImageId_ESL.ToString();
                lvi.SubItems[COLUMNS[16].Name].Text = EslInfo.ImageId_Local == null ? "-" : EslInfo.ImageId_Local.ToString();
                lvi.SubItems[COLUMNS[17].Name].Text = EslInfo.BackLight == null ? "-" : EslInfo.BackLight.ToString();
                lvi.SubItems[COLUMNS[18].Name].Text = EslInfo.DisplayOptions == EslDisplayOptionType.UNKNOWN ? "-" : EslInfo.DisplayOptions.ToString();
                // Printed with two decimals in the configured culture: 2.9 becomes "2.90", or
                // "2,90" under a culture with decimal commas.
                lvi.SubItems[COLUMNS[11].Name].Text = EslInfo.BatteryVoltage == null ?
                     "-" : ((float)EslInfo.BatteryVoltage).ToString("0.00", CultureInfo);
                lvi.SubItems[COLUMNS[19].Name].Text = EslInfo.Lqi == null ? "-" : EslInfo.Lqi.ToString();
                lvi.SubItems[COLUMNS[19].Name].BackColor = LqiToColor(EslInfo.Lqi);
                lvi.SubItems[COLUMNS[20].Name].Text = EslInfo.Lqi_Rx == null ? "-" : EslInfo.Lqi_Rx.ToString();
                lvi.SubItems[COLUMNS[20].Name].BackColor = LqiToColor(EslInfo.Lqi_Rx);
                // ToBinary() is zero for default(DateTime), whose kind is unspecified, and that
                // value is shown as never happened.
                lvi.SubItems[COLUMNS[21].Name].Text = EslInfo.LastPoll.ToBinary() == 0 ? "-" : EslInfo.LastPoll.ToString(CultureInfo);
                lvi.SubItems[COLUMNS[22].Name].Text = EslInfo.LastInfo.ToBinary() == 0 ? "-" : EslInfo.LastInfo.ToString(CultureInfo);
                lvi.SubItems[COLUMNS[23].Name].Text = EslInfo.LastImage.ToBinary() == 0 ? "-" : EslInfo.LastImage.ToString(CultureInfo);
                
                // Shows the name of the base station found by MAC lookup, or "-" when the lookup
                // finds none.
                lvi.SubItems[COLUMNS[24].Name].Text = EslNetworkController.FindBaseStation(new MAC_Address(EslInfo.BaseStation))?.Name ?? "-";
                lvi.SubItems[COLUMNS[24].Name].BackColor = BaseStationStatusToColor(EslInfo);
                lvi.SubItems[COLUMNS[25].Name].Text = EslInfo.Status == EslStatus.Invalid ? "-" : EslInfo.Status.ToString();
                lvi.SubItems[COLUMNS[28].Name].Text = EslInfo.BootCounter == null ? "-" : EslInfo.BootCounter.ToString();
                // LED options read "-" both when unknown and while the default image is shown.
                lvi.SubItems[COLUMNS[32].Name].Text = EslInfo.CurrentLedOptions == null ? "-" : (EslInfo.HasDefaultImage ? "-" : EslInfo.CurrentLedOptions.ToString());
                lvi.SubItems[COLUMNS[33].Name].Text = (EslInfo.NfcOptions == null || (byte)EslInfo.NfcOptions == 0) ? "-" : EslInfo.NfcOptions.ToString();

                // The LED cell's colour follows the configuration update command: light green for
                // Success, green for Completed, orange for Busy and white otherwise.
                switch (EslInfo.CommandStatus(EslCmdType.SUB_UPDATE_CFG))
                {
                    case EslStatus.Success:
                        lvi.SubItems[COLUMNS[32].Name].BackColor = Color.LightGreen; break;
                    case EslStatus.Completed:
                        lvi.SubItems[COLUMNS[32].Name].BackColor = Color.Green; break;
                    case EslStatus.Busy:
                        lvi.SubItems[COLUMNS[32].Name].BackColor = Color.Orange; break;
                    default:
                        lvi.SubItems[COLUMNS[32].Name].BackColor = Color.White; break;
                }

                // A measured temperature is shown before the configured setting; with neither, the
                // cell shows "-".
                if (EslInfo.TemperatureSetting != null || EslInfo.Temperature != null)
                {
                    if (EslInfo.Temperature != null)
                        lvi.SubItems[COLUMNS[29].Name].Text = EslInfo.Temperature.ToString();
                    else
                        lvi.SubItems[COLUMNS[29].Name].Text = EslInfo.TemperatureSetting.ToString();
                }
                else
                    lvi.SubItems[COLUMNS[29].Name].Text = "-";

                lvi.SubItems[COLUMNS[30].Name].Text = EslInfo.LanId;
                lvi.SubItems[COLUMNS[31].Name].Text = EslInfo.PanId;
            }
            catch (Exception ex)
            {
                EslController.LogMessage(ex.Message);
            }
        }

        /// <summary>
        /// Refreshes the preview and enables the configuration panel only when the record has info;
        /// without info, UpdateEslConfigs still runs and keeps the panel disabled. Both selection
        /// handlers call UpdateEslConfigs again afterwards.
        /// </summary>
        private void UpdateEslInfo(EslImageInfo EslInfo)
        {
            ShowCurrentImage(EslInfo);
            EslConfigGroupBox.Enabled = EslInfo.HasInfo;
            if (!EslConfigGroupBox.Enabled)
                UpdateEslConfigs(EslInfo);
        }

        /// <summary>
        /// Loads the configuration panel from the record. Spinner values are clamped to their
        /// ranges, and the variant decides which of orientation, temperature range and power saving
        /// are shown. An exception is logged and leaves the panel as filled so far.
        /// </summary>
        private void UpdateEslConfigs(EslImageInfo EslInfo)
        {
            try
            {
                if (!EslInfo.HasInfo)
                {
                    EslConfigGroupBox.Enabled = false;
                    return;
                }

                EslConfigGroupBox.Enabled = true;
                NumericUpdownSetValue(ref AssociateIntervalUpdown, (int?)EslInfo.AssociateInterval);
                NumericUpdownSetValue(ref PollIntervalUpdown, (int?)EslInfo.MinPollInterval);
                NumericUpdownSetValue(ref PollTimeOutUpDown, (int?)EslInfo.PollTimeout);
                NumericUpdownSetValue(ref PollInfoRatioUpDown, (int?)EslInfo.PollInfoRatio);

                // EtIxxV12 hides only the orientation controls; the temperature and power-saving
                // controls keep whatever state the last record left.
                if (EslInfo.Variant == EslVariant.EtIxxV12)
                {
                    DisplayOptionLabel.Visible = false;
                    DisplayOptionComboBox.Visible = false;
                }
                else if (((int)EslInfo.Variant & (int)EslVariant.HasPowerSaving) == (int)EslVariant.HasPowerSaving)
                {
                    labelTemparature.Visible = false;
                    labelPowerSaving.Visible = true;
                    comboBoxTempRange.Visible = false;
                    comboBoxPowerSaving.Visible = true;
                    comboBoxPowerSaving.SelectedIndex = EslInfo.PowerSaving == null ? -1 : (int)EslInfo.PowerSaving;
                    try
                    {
                        DisplayOptionComboBox.SelectedIndex = EslInfo.DisplayOptions.HasFlag(EslDisplayOptionType.Flipped) ? 1 : 0;
                    }
                    catch (Exception ex)
                    {
                        EslController.LogException("Could not properly set DisplayOptionComboBox. In: " + EslInfo.DisplayOptions.ToString() + ". Exception: " + ex.Message);
                    }
                }
                else
                    UpdateEslConfigs_NoLedNoEt1002(EslInfo);

                // Only EtIxxV8, V9 and V4 with a stored temperature setting get an editable range;
                // all others show item 0 in a disabled combo.
                if (EslInfo.TemperatureSetting != null)
                {
                    if (EslInfo.Variant == EslVariant.EtIxxV8 || EslInfo.Variant == EslVariant.EtIxxV9 || EslInfo.Variant == EslVariant.EtIxxV4)
                        UpdateEslConfigs_EnableTempSetting(EslInfo);
                    else
                    {
                        comboBoxTempRange.SelectedIndex = 0;
                        comboBoxTempRange.Enabled = false;
                    }
                }
                else
                {
                    comboBoxTempRange.SelectedIndex = 0;
                    comboBoxTempRange.Enabled = false;
                }

                // List item k stands for flag Channel11 shifted left by k, so item 0 is channel 11
                // and item 5 is channel 16. The loop stops at the end of the list or after
                // Channel28, whichever comes first, so a 16-item list never reads the bits for 27
                // and 28.
                uint scanChan = (uint)ESLChannelFlags.Channel11;
                for (int channelIndex = 0; scanChan <= (uint)ESLChannelFlags.Channel28 &&
                    channelIndex < ScanChannelCheckedListBox.Items.Count; channelIndex++, scanChan <<= 1)
                {
                    ScanChannelCheckedListBox.SetItemChecked(channelIndex,
                        ((uint)EslInfo.ScanChannels & scanChan) != 0);
                }
            }
            catch (Exception ex)
            {
                EslController.LogException(ex.Message);
            }
        }

        /// <summary>
        /// Default layout for variants without power saving: temperature and orientation are
        /// visible, and power saving is hidden and cleared.
        /// </summary>
        private void UpdateEslConfigs_NoLedNoEt1002(EslImageInfo EslInfo)
        {
            labelTemparature.Visible = true;
            labelPowerSaving.Visible = false;
            comboBoxTempRange.Visible = true;
            comboBoxPowerSaving.Visible = false;
            DisplayOptionLabel.Visible = true;
            DisplayOptionComboBox.Visible = true;
            DisplayOptionComboBox.Enabled = true;
            comboBoxPowerSaving.SelectedIndex = -1;

            // A DisplayOptions value of -1 selects Normal. Otherwise only the Flipped and Rotated
            // bits count: Flipped alone selects item 1, and any other combination, Flipped with
            // Rotated included, selects Normal.
            if ((int)EslInfo.DisplayOptions != -1)
            {
                EslDisplayOptionType display = (EslInfo.DisplayOptions & (EslDisplayOptionType.Flipped | EslDisplayOptionType.Rotated));
                if (display == EslDisplayOptionType.Flipped)
                    DisplayOptionComboBox.SelectedIndex = 1;
                else
                    DisplayOptionComboBox.SelectedIndex = 0;
            }
            else
                DisplayOptionComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Picks the range item by the first limit the stored setting does not exceed. For EtIxxV4
        /// the limits are 2, 3, 5 and 20, so 4 gives item 2; for V8 and V9 they are 5, 8 and 10, so
        /// 8 gives item 1. A value above the last limit leaves the current selection in place.
        /// </summary>
        private void UpdateEslConfigs_EnableTempSetting(EslImageInfo EslInfo)
        {
            comboBoxTempRange.Enabled = true;
            if (EslInfo.Variant == EslVariant.EtIxxV4)
            {
                if (EslInfo.TemperatureSetting <= 2) comboBoxTempRange.SelectedIndex = 0;
                else if (EslInfo.TemperatureSetting <= 3) comboBoxTempRange.SelectedIndex = 1;
                else if (EslInfo.TemperatureSetting <= 5) comboBoxTempRange.SelectedIndex = 2;
                else if (EslInfo.TemperatureSetting <= 20) comboBoxTempRange.SelectedIndex = 3;
                return;
            }

            if (EslInfo.TemperatureSetting <= 5) comboBoxTempRange.SelectedIndex = 0;
            else if (EslInfo.TemperatureSetting <= 8) comboBoxTempRange.SelectedIndex = 1;
            else if (EslInfo.TemperatureSetting <= 10) comboBoxTempRange.SelectedIndex = 2;
        }

        /// <summary>
        /// Copies a value into a spinner, clamped to its range; an associate interval of 30 against
        /// the minimum of 50 shows 50. Null leaves the spinner unchanged.
        /// </summary>
        private void NumericUpdownSetValue(ref NumericUpDown nup, int? value)
        {
            if (value == null) return;

            if (value < nup.Minimum)
                nup.Value = nup.Minimum;
            else if (value > nup.Maximum)
                nup.Value = nup.Maximum;
            else
                nup.Value = (int)value;
        }

        /// <summary>
        /// Subscribes to the shared list's change events only once the control has loaded, so
        /// updates arrive after the handle exists; both handlers marshal to the UI thread
        /// themselves.
        /// </summary>
        private void OnFormLoaded(object sender, EventArgs e)
        {
            EslImageUpdater.EslList.UpdateListEvent += UpdateListViewItems;
            EslImageUpdater.EslList.UpdateListCountEvent += UpdateListViewCount;
        }

        /// <summary>
        /// Sorts the shared list itself, not the view. A new column starts ascending and each
        /// further click on the same column toggles direction, so three clicks on column 2 give
        /// ascending, descending, ascending. The column index is cast directly to ESL_COLUMNS.
        /// </summary>
        private void lvEslLabels_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (e.Column != sortColumn)
            {
                sortColumn = e.Column;
                lvEslLabels.Sorting = SortOrder.Ascending;
            }
            else
            {
                if (lvEslLabels.Sorting == SortOrder.Ascending)
                {
                    lvEslLabels.Sorting = SortOrder.Descending;
                }
                else
                {
                    lvEslLabels.Sorting = SortOrder.Ascending;
                }
            }

            lvEslLabels.BeginUpdate();
            EslImageUpdater.EslList.Sort((ESL_COLUMNS)sortColumn, lvEslLabels.Sorting);
            lvEslLabels.EndUpdate();
            // The cache stays valid because it is keyed by MAC; Refresh repaints so the rows
            // appear in the new order.
            lvEslLabels.Refresh();
            UpdateEslCounters();
        }

        /// <summary>
        /// Shows the preview and sets the status text. notFound starts true for any linked record.
        /// When the link index holds the MAC, it is true only if some link's UniqueId is missing
        /// from IndexedIDs; otherwise only an external content system clears it.
        /// </summary>
        private void ShowCurrentImage(EslImageInfo EslInfo)
        {
            try
            {
                ShowCurrentImage_SetImagePreview(EslInfo);

                labelImageStatus.BackColor = Color.Transparent;

                bool notFound = !string.IsNullOrEmpty(EslInfo.Id);

                if (DatabaseHelper.IndexedIDs != null && DatabaseHelper.IndexedLinksByMac != null &&
                    DatabaseHelper.IndexedLinksByMac.ContainsKey(EslInfo.MAC64))
                {
                    notFound = false;
                    foreach (var link in DatabaseHelper.IndexedLinksByMac[EslInfo.MAC64])
                    {
                        if (!DatabaseHelper.IndexedIDs.ContainsKey(link.UniqueId))
                            notFound = true;
                    }
                }
                else
                {
                    if (EslImageUpdater.IsExternalContentManagmentSolution)
                        notFound = false;
                }

                ShowCurrentImage_SetPreviewText(notFound, EslInfo);
            }
            catch (Exception ex)
            {
                EslController.LogException(ex.Message);
            }
        }

        /// <summary>
        /// Chooses status text and colour. A missing product comes first, then exact ImageStatus
        /// combinations with the Forced bit masked out, then fallbacks based on link, image and
        /// activity. Inactive records turn the queued, pending and completed texts dark grey.
        /// </summary>
        private void ShowCurrentImage_SetPreviewText(bool notfound, EslImageInfo eslInfo)
        {
            if (notfound)
            {
                SetLabelImageStatus("Product not found", Color.Red);
                return;
            }

            // Cases match whole flag combinations, not single bits: Updating | Queued reads as
            // Completed, while Updating | Queued | Pending reads as Queued. Any combination not
            // listed falls through to the checks below.
            switch (eslInfo.ImageStatus & ~(UpdateFlags.Forced))
            {
                case UpdateFlags.Error:
                    if (eslInfo.Format == (ushort)DisplayTypeFormat.ESL_DISPLAY_FORMAT_NDP)
                        SetLabelImageStatus("No display/image", Color.DarkGray);
                    else if (!string.IsNullOrEmpty(eslInfo.Id) &&
                        !string.IsNullOrEmpty(eslInfo.Content) && eslInfo.Image == null)
                        SetLabelImageStatus("Missing image", Color.Red);
                    else
                        SetLabelImageStatus("Error", Color.Red);
                    return;
                case UpdateFlags.Failed:
                    SetLabelImageStatus("Failed", Color.Red);
                    return;
                case UpdateFlags.Queued:
                case UpdateFlags.Pending | UpdateFlags.Queued:
                case UpdateFlags.Updating | UpdateFlags.Queued | UpdateFlags.Pending:
                    SetLabelImageStatus("Queued", !eslInfo.IsActive ? Color.DarkGray : Color.DarkGreen);
                    return;
                case UpdateFlags.Pending:
                    SetLabelImageStatus("Pending", !eslInfo.IsActive ? Color.DarkGray : Color.Orange);
                    return;
                case UpdateFlags.Completed:
                case UpdateFlags.Updating | UpdateFlags.Queued:
                    SetLabelImageStatus("Completed", !eslInfo.IsActive ? Color.DarkGray : Color.Green);
                    return;
            }

            // With no matching status, a linked record with content shows Missing image when no
            // image is held, otherwise Completed or (Default) when active, or Offline when
            // inactive.
            if (!string.IsNullOrEmpty(eslInfo.Id) &&
                !string.IsNullOrEmpty(eslInfo.Content))
            {
                if (eslInfo.Image == null)
                    SetLabelImageStatus("Missing image", Color.Red);
                else if (eslInfo.IsActive)
                {
                    if (!eslInfo.HasDefaultImage)
                        SetLabelImageStatus("Completed", Color.Green);
                    else
                        SetLabelImageStatus("(Default)", Color.DarkGray);
                }
                else
                    SetLabelImageStatus("Offline", Color.DarkGray);
                return;
            }

            // Records without link or content show Offline when inactive, (Default) while the
            // default image is shown, and Unknown otherwise.
            if (!eslInfo.IsActive)
                SetLabelImageStatus("Offline", System.Drawing.Color.DarkGray);
            else if (eslInfo.HasDefaultImage)
                SetLabelImageStatus("(Default)", Color.DarkGray);
            else
                SetLabelImageStatus("Unknown", Color.DarkGray);
        }

        private void SetLabelImageStatus(string text, Color foreColor)
        {
            labelImageStatus.Text = text;
            labelImageStatus.ForeColor = foreColor;
        }

        /// <summary>
        /// Replaces the preview and disposes the old image first. The image comes from the database
        /// table when database storage is on and the MAC's IMAGE column is not null, otherwise from
        /// a file. Each is copied into a new Bitmap so its stream can be closed, since a GDI+ image
        /// loaded from a stream needs that stream for its lifetime.
        /// </summary>
        private void ShowCurrentImage_SetImagePreview(EslImageInfo EslInfo)
        {
            if (picturePreview.Image != null)
            {
                picturePreview.Image.Dispose();
                picturePreview.Image = null;
            }

            if (Settings.Default.StoreImagesInDb && DatabaseHelper.UpdateImagesEnabled &&
                DatabaseHelper.ImagesTable.Rows.Contains(EslInfo.MAC.ToString()) &&
                !Convert.IsDBNull(DatabaseHelper.ImagesTable.Rows.Find(EslInfo.MAC.ToString())["IMAGE"]))
            {
                using (MemoryStream m = new MemoryStream((byte[])DatabaseHelper.ImagesTable.Rows.Find(EslInfo.MAC.ToString())["IMAGE"]))
                using (Image img = Image.FromStream(m))
                    picturePreview.Image = new Bitmap(img);
            }
            else
            {
                string imageFilePath = ShowCurrentImage_GetImageFile(EslInfo);

                if (imageFilePath != null)
                {
                    // Files are not read for the LSB, BWR and NDP formats, so those records get no
                    // file preview.
                    if ((EslInfo.Format != (ushort)DisplayTypeFormat.ESL_DISPLAY_FORMAT_LSB) &&
                        EslInfo.Format != (ushort)DisplayTypeFormat.ESL_DISPLAY_FORMAT_BWR &&
                        EslInfo.Format != (ushort)DisplayTypeFormat.ESL_DISPLAY_FORMAT_NDP)
                    {
                        using (FileStream fstream = File.Open(imageFilePath, FileMode.Open, FileAccess.Read))
                        {
                            using (Image img = Image.FromStream(fstream))
                                picturePreview.Image = new Bitmap(img);
                            fstream.Close();
                        }
                    }
                }
            }

            if (picturePreview.Image != null)
            {
                // Images up to 264 by 212 pixels get a box of their own size plus 2 pixels for the
                // border; larger images are zoomed into a 266 by 214 box.
                if (picturePreview.Image.Width <= 264 && picturePreview.Image.Height <= 212)
                {
                    picturePreview.Width = picturePreview.Image.Width + 2;
                    picturePreview.Height = picturePreview.Image.Height + 2;
                }
                else
                {
                    picturePreview.SizeMode = PictureBoxSizeMode.Zoom;
                    picturePreview.Width = 264 + 2;
                    picturePreview.Height = 212 + 2;
                }
            }
            else
            {
                picturePreview.Image = null;
                picturePreview.Invalidate();
            }
        }

        /// <summary>
        /// Resolves Content to a file under ImageFolder. Content without an extension is a folder
        /// holding "1." plus the Default24bppFormat setting, so "shelf" with "png" gives
        /// ImageFolder\shelf\1.png. Otherwise the file is looked for in ImageFolder, then in its
        /// Completed subfolder. Returns null when nothing exists or Content is null.
        /// </summary>
        private string ShowCurrentImage_GetImageFile(EslImageInfo EslInfo)
        {
            string imageFilePath = null;
            if (EslInfo.Content != null)
            {
                var imageFolder = Settings.Default.ImageFolder;
                var successfulFld = Path.Combine(imageFolder, "Completed");

                if (string.IsNullOrEmpty(Path.GetExtension(EslInfo.Content)))
                {
                    if (File.Exists(Path.Combine(imageFolder,
                        Path.Combine(EslInfo.Content, "1." + Settings.Default.Default24bppFormat))))
                        imageFilePath = Path.Combine(imageFolder, Path.Combine(EslInfo.Content, "1." + Settings.Default.Default24bppFormat));
                }
                else if (File.Exists(Path.Combine(imageFolder, EslInfo.Content)))
                    imageFilePath = Path.Combine(imageFolder, EslInfo.Content);
                else if (File.Exists(Path.Combine(successfulFld, EslInfo.Content)))
                    imageFilePath = Path.Combine(successfulFld, EslInfo.Content);
            }
            return imageFilePath;
        }

        /// <summary>
        /// Colour of the description and image file cells; checks run in order and the first match
        /// wins. White when unlinked or without content; NDP format and unknown status use the
        /// activity colours. Red for a missing image or Error; Failed is yellow with Pending and
        /// red without; Queued without Updating is green; Pending is orange inactive, green active.
        /// Anything else uses the activity colours: grey, cyan when synchronised, else light green.
        /// </summary>
        private Color ImageStatusToColor(EslImageInfo EslInfo)
        {
            if (string.IsNullOrEmpty(EslInfo.Id) || string.IsNullOrEmpty(EslInfo.Content))
                return Color.White;

            if (EslInfo.Format == (ushort)DisplayTypeFormat.ESL_DISPLAY_FORMAT_NDP)
            {
                if (!EslInfo.IsActive)
                    return Color.LightGray;
                if (EslInfo.Esl?.Syncronized == true)
                    return Color.Cyan;
                return Color.LightGreen;
            }

            if (EslInfo.Image == null)
                return Color.Red;

            if (EslInfo.ImageStatus == UpdateFlags.Unknown)
            {
                if (!EslInfo.IsActive)
                    return Color.LightGray;
                if (EslInfo.Esl?.Syncronized == true)
                    return Color.Cyan;
                return Color.LightGreen;
            }

            if ((EslInfo.ImageStatus & UpdateFlags.Error) != 0)
               return Color.Red;

            if ((EslInfo.ImageStatus & UpdateFlags.Failed) != 0)
            {
                if ((EslInfo.ImageStatus & UpdateFlags.Pending) != 0)
                    return Color.Yellow;
                else return Color.Red;
            }

            // Masking both bits and comparing with Queued matches Queued with Updating clear, so
            // Queued | Pending turns green here while Updating | Queued does not.
            if ((EslInfo.ImageStatus &
                (UpdateFlags.Updating | UpdateFlags.Queued)) ==
                UpdateFlags.Queued)
            {
                return Color.Green;
            }

            if ((EslInfo.ImageStatus & UpdateFlags.Pending) != 0)
            {
                if (!EslInfo.IsActive)
                    return Color.Orange;
                else
                    return Color.Green;
            }

            if (!EslInfo.IsActive)
                return Color.LightGray;
            if (EslInfo.Esl?.Syncronized == true)
                return Color.Cyan;
            return Color.LightGreen;
        }

        /// <summary>
        /// Colour of the firmware version cell; the flags are compared as whole values, so any
        /// combination turns white.
        /// </summary>
        private Color FirmwareStatusToColor(EslImageInfo EslInfo)
        {
            switch (EslInfo.FirmwareUpdateStatus)
            {
                case UpdateFlags.Pending:
                case UpdateFlags.Queued:
                    return Color.Green;
                case UpdateFlags.Failed:
                    return Color.Orange;
                case UpdateFlags.Completed:
                    return Color.LightGreen;
                default:
                    return Color.White;
            }
        }

        /// <summary>
        /// Colour of the first column. White when unlinked, without content or in NDP format; red
        /// when the image is missing or the product lookup fails, by the same rule as
        /// ShowCurrentImage. If the lookup throws, notFound stays true and the cell turns red.
        /// </summary>
        private Color ImageIdToColor(EslImageInfo EslInfo)
        {
            if (string.IsNullOrEmpty(EslInfo.Id) || string.IsNullOrEmpty(EslInfo.Content))
                return Color.White;

            if (EslInfo.Format == (ushort)DisplayTypeFormat.ESL_DISPLAY_FORMAT_NDP)
                return Color.White;

            if (EslInfo.Image == null)
                return Color.Red;

            bool notFound = true;
            try
            {
                if (DatabaseHelper.IndexedIDs != null && DatabaseHelper.IndexedLinksByMac != null &&
                    DatabaseHelper.IndexedLinksByMac.ContainsKey(EslInfo.MAC64))
                {
                    notFound = false;
                    foreach (var link in DatabaseHelper.IndexedLinksByMac[EslInfo.MAC64])
                    {
                        if (!DatabaseHelper.IndexedIDs.ContainsKey(link.UniqueId))
                            notFound = true;
                    }
                }
                else
                {
                    if (EslImageUpdater.IsExternalContentManagmentSolution)
                        notFound = false;
                }
            }
            catch (Exception ex)
            {
                EslController.LogException("EslLabelForm, ImageIdToColor" + ex.Message);
            }

            if (notFound)
                return Color.Red;

            return Color.White;
        }

        /// <summary>
        /// Text colour of the variant cell from the LED and ET1002 flags: gold for ET1002 only, red
        /// for LED only, orange for both and black for neither.
        /// </summary>
        private Color VariantToColor(EslImageInfo EslInfo)
        {
            switch (EslInfo.Variant & (EslVariant.HasLed | EslVariant.HasET1002))
            {
                case EslVariant.HasET1002:
                    return Color.Gold;
                case EslVariant.HasLed:
                    return Color.Red;
                case EslVariant.HasLed | EslVariant.HasET1002:
                    return Color.Orange;
            }
            return Color.Black;
        }

        /// <summary>
        /// Link quality bands: null is light grey, below 4 dark orange, 4 to 7 orange, 8 to 10
        /// yellow and above 10 light green; 10 is yellow and 11 is light green.
        /// </summary>
        private Color LqiToColor(int? Lqi)
        {
            if (Lqi == null)
                return Color.LightGray;
            if (Lqi < 4)
                return Color.DarkOrange;
            if (Lqi < 8)
                return Color.Orange;
            if (Lqi <= 10)
                return Color.Yellow;
            return Color.LightGreen;
        }

        private Color BaseStationStatusToColor(EslImageInfo EslInfo)
        {
            return !EslInfo.IsActive ? Color.LightGray : Color.LightGreen;
        }

        /// <summary>
        /// Opens the RF test dialog modally after disposing any previous one.
        /// </summary>
        private void DoRfTest(EslLabel e)
        {
            if (RfTest != null)
                RfTest.Dispose();            
            RfTest = new RfTestDialog(e);
            RfTest.ShowDialog();
        }

        /// <summary>
        /// Returns the record at the first selected index, which is the one the panels show.
        /// Returns null with no selection, and null with a logged error when that index is no
        /// longer in the filtered list.
        /// </summary>
        private EslImageInfo SelectedEslLabel()
        {
            EslImageInfo EslInfo = null;
            try
            {
                if (lvEslLabels.SelectedIndices.Count > 0)
                    EslInfo = EslImageUpdater.EslList.FilteredList[lvEslLabels.SelectedIndices[0]];
            }
            catch (Exception ex)
            {
                EslController.LogException(ex.Message);
            }
            return EslInfo;
        }

        /// <summary>
        /// Writes the panel values to every selected record after one permission check, then clears
        /// the selection. The shared DialogResult lets the temperature warning be asked once, with
        /// the answer reused for the rest of the selection.
        /// </summary>
        private void OnApplyButtonClicked(object sender, EventArgs e)
        {
            if (lvEslLabels.SelectedIndices.Count == 0)
                return;
            if (!MainForm.CheckAuthentication(PermissionFlags.EditEsl, "ESL configuration changed"))
                return;

            lvEslLabels.BeginUpdate();
            DialogResult r = DialogResult.None;
            foreach (int index in lvEslLabels.SelectedIndices)
            {
                OnApply_DoApplyForIndex(index, ref r);
            }
            lvEslLabels.SelectedIndices.Clear();
            lvEslLabels.EndUpdate();
        }

        /// <summary>
        /// Applies the panel to one record. Intervals, timeout and ratio are written directly;
        /// power saving only when a level is selected; temperature only for V8, V9 and V4 and only
        /// if not declined. Scan channels are sent as a configuration action. Records without an
        /// Esl are skipped.
        /// </summary>
        private void OnApply_DoApplyForIndex(int index, ref DialogResult result)
        {
            var EslInfo = EslImageUpdater.EslList.FilteredList[index];
            if (EslInfo == null || EslInfo.Esl == null)
                return;

            var Esl = EslInfo.Esl;

            Esl.AssociateInterval = (ushort)AssociateIntervalUpdown.Value;
            Esl.PollInterval = (ushort)PollIntervalUpdown.Value;
            Esl.PollTimeout = (ushort)PollTimeOutUpDown.Value;
            Esl.PollInfoRatio = (ushort)PollInfoRatioUpDown.Value;

            // Checked before anything changes so the image is refreshed only when the chosen
            // orientation differs. The combo index is cast directly to EslDisplayOptionType, so
            // the item positions must match the enum's values.
            bool DoChangeDisplayOptions = EslAction.DisplayOptionsChanged(Esl, (EslDisplayOptionType)DisplayOptionComboBox.SelectedIndex);

            if (comboBoxPowerSaving.SelectedIndex != -1)
                Esl.PowerSaving = (EslPowerSavingType)comboBoxPowerSaving.SelectedIndex;

            if (Esl.Variant == EslVariant.EtIxxV8 || Esl.Variant == EslVariant.EtIxxV9 || Esl.Variant == EslVariant.EtIxxV4)
            {
                // Prompts run only while no answer is stored. Item 1 asks once. For V4, item 2 or
                // higher asks a stronger question. For V8 and V9, item 2 or higher is refused and
                // stored as No, so this and later records skip the setting. Item 0 asks nothing
                // and leaves result at None.
                if (result == DialogResult.None)
                {
                    if (comboBoxTempRange.SelectedIndex == 1)
                    {
                        result = MessageBox.Show("Selected operating temperature reduces battery life! Are you sure you wish to continue?",
                            Strings.MessageWarning, MessageBoxButtons.YesNo);
                    }

                    if (comboBoxTempRange.SelectedIndex >= 2 && Esl.Variant == EslVariant.EtIxxV4)
                    {
                        result = MessageBox.Show("Selected operating temperature drastically reduces battery life! Are you sure you wish to continue?",
                            Strings.MessageWarning, MessageBoxButtons.YesNo);
                    }
                    else if (comboBoxTempRange.SelectedIndex >= 2)
                    {
                        MessageBox.Show("Selected operating temperature is not supported by this model", Strings.MessageWarning, true);
                        result = DialogResult.No;
                    }
                }

                if (result != DialogResult.No)
                    OnApply_DoTempSettingForDisplay(Esl);
            }

            // Rebuilds the scan mask from the ticked items, shifting as UpdateEslConfigs does;
            // ticking channels 11 and 13 gives Channel11 | Channel13. The action receives the
            // enum's string form.
            uint scanChan = (uint)ESLChannelFlags.Channel11;
            uint scanChanFlags = (uint)ESLChannelFlags.None;
            for (int channelIndex = 0; scanChan <= (uint)ESLChannelFlags.Channel28 &&
                channelIndex < ScanChannelCheckedListBox.Items.Count; channelIndex++, scanChan <<= 1)
            {
                if (ScanChannelCheckedListBox.GetItemChecked(channelIndex))
                {
                    scanChanFlags |= scanChan;
                }
            }

            EslAction.Action(ESL_ACTION.ESL_ACTION_CFG_CHANNELS, new string[] { Esl.MAC.ToString() },
                new string[] { ((EslScanChannelType)scanChanFlags).ToString() });

            if (DoChangeDisplayOptions)
                EslImageUpdater.RefreshImage(EslInfo, false);
        }

        /// <summary>
        /// Turns the range item into the stored setting: for EtIxxV4, items 0 to 3 give 0, 3, 5 and
        /// 20; for the others, 0, 8, 10 and 20. UpdateEslConfigs_EnableTempSetting maps every V4
        /// value, and 0, 8 and 10 on the others, back to the same item. Index -1 writes nothing.
        /// </summary>
        private void OnApply_DoTempSettingForDisplay(EslLabel Esl)
        {
            if (Esl.Variant == EslVariant.EtIxxV4)
            {
                switch (comboBoxTempRange.SelectedIndex)
                {
                    case 0: Esl.TemperatureSetting = 0; break;
                    case 1: Esl.TemperatureSetting = 3; break;
                    case 2: Esl.TemperatureSetting = 5; break;
                    case 3: Esl.TemperatureSetting = 20; break;
                }
                return;
            }

            switch (comboBoxTempRange.SelectedIndex)
            {
                case 0: Esl.TemperatureSetting = 0; break;
                case 1: Esl.TemperatureSetting = 8; break;
                case 2: Esl.TemperatureSetting = 10; break;
                case 3: Esl.TemperatureSetting = 20; break;
            }
            return;
        }

        /// <summary>
        /// Saves and applies a new show mode only when it differs from the stored one and the
        /// handle exists, so assignments made during construction do nothing.
        /// </summary>
        private void OnSelectedShowIndexChanged(object sender, EventArgs e)
        {
            if (this.IsHandleCreated && Settings.Default.SelectedFilterMode != ShowComboBox.SelectedIndex)
            {
                Settings.Default.SelectedFilterMode = ShowComboBox.SelectedIndex;
                Settings.Default.Save();
                UpdateList();
            }
        }

        /// <summary>
        /// Asks for the permission tied to the chosen action and returns false when it is refused;
        /// actions not listed need none. Deactivation and RF testing ask only when their feature
        /// setting is on. Programming a MAC also needs exactly one selected row.
        /// </summary>
        private bool CheckAuthentication()
        {
            switch ((ESL_ACTION)EslActionComboBox.SelectedIndex)
            {
                case ESL_ACTION.ESL_ACTION_DEFAULT_IMAGE:
                    if (!MainForm.CheckAuthentication(PermissionFlags.EditEsl, "Showed default image on ESLs"))
                        return false;
                    break;
                case ESL_ACTION.ESL_ACTION_DEACTIVATE:
                    if (Settings.Default.AllowDeactivation && !MainForm.CheckAuthentication(PermissionFlags.EditEsl, "Deactivated ESLs"))
                        return false;
                    break;
                case ESL_ACTION.ESL_ACTION_REACTIVATE:
                    if (!MainForm.CheckAuthentication(PermissionFlags.EditEsl, "Reactivate ESL"))
                        return false;
                    break;
                case ESL_ACTION.ESL_ACTION_FACTORY_DEFAULT:
                    if (!MainForm.CheckAuthentication(PermissionFlags.EditEsl, "Set ESLs to Factory default"))
                        return false;
                    break;
                case ESL_ACTION.ESL_ACTION_UNLINK:
                    if (!MainForm.CheckAuthentication(PermissionFlags.LinkEsl, "Unlinked ESls"))
                        return false;
                    break;
                case ESL_ACTION.ESL_ACTION_LINK:
                    if (!MainForm.CheckAuthentication(PermissionFlags.LinkEsl, "Linked ESl(s)"))
                        return false;
                    break;
                case ESL_ACTION.ESL_ACTION_DELETE:
                    if (!MainForm.CheckAuthentication(PermissionFlags.DeleteEsl, "Deleted ESl(s)"))
                        return false;
                    break;
                case ESL_ACTION.ESL_ACTION_UPDATE_WAVEFORM:
                    if (!MainForm.CheckAuthentication(PermissionFlags.DeleteEsl, "Waveform Update"))
                        return false;
                    break;
                case ESL_ACTION.ESL_ACTION_CLEAR_LANID:
                    if (!MainForm.CheckAuthentication(PermissionFlags.EditEsl, "Cleared LAN-Id of ESLs"))
                        return false;
                    break;
                case ESL_ACTION.ESL_ACTION_SET_LANID:
                    if (!MainForm.CheckAuthentication(PermissionFlags.EditEsl, "Set LAN-Id of ESLs"))
                        return false;
                    break;
                case ESL_ACTION.ESL_ACTION_RF_TEST:
                    if (Settings.Default.EnableRfTestMode && !MainForm.CheckAuthentication(PermissionFlags.EditEsl, "Performed RF test ESLs"))
                        return false;
                    break;
                case ESL_ACTION.ESL_ACTION_PROGRAM_MAC:
                    if (lvEslLabels.SelectedIndices.Count != 1)
                    {
                        MessageBox.Show("Only one MAC address can be programmed at a time!", Strings.MessageWarning, true);
                        return false;
                    }
                    if (!MainForm.CheckAuthentication(PermissionFlags.EditEsl, "Program MAC address ESLs"))
                        return false;
                    break;
            }
            return true;
        }

        private void OnActionButtonClicked(object sender, EventArgs e)
        {
            OnActionButtonClicked((ESL_ACTION)EslActionComboBox.SelectedIndex);
        }

        /// <summary>
        /// Runs an action on every selected row. The selection handler is detached so clearing the
        /// selection does not reload the panels; the finally block clears it, reattaches the
        /// handler and calls it once, including after the early returns for cancelled dialogs.
        /// </summary>
        private void OnActionButtonClicked(ESL_ACTION action)
        {
            string[] parameters = null;
            if (lvEslLabels.SelectedIndices.Count == 0)
                return;
            if (!CheckAuthentication())
                return;

            try
            {
                lvEslLabels.SelectedIndexChanged -= OnSelectedEslChanged;
                lvEslLabels.BeginUpdate();
                // MACs are read in selection order before any dialog opens.
                string[] MACs = lvEslLabels.SelectedIndices.Cast<int>()
                    .Select(p => EslImageUpdater.EslList.FilteredList[p].MAC.ToString()).ToArray();
                switch (action)
                {
                    case ESL_ACTION.ESL_ACTION_LINK: //Link
                        Link(MACs);
                        break;
                    case ESL_ACTION.ESL_ACTION_MOVE_TO_BS:
                        // Dialog-driven actions supply the parameters; a null or empty result
                        // means the user cancelled, and nothing is sent.
                        if ((parameters = MoveToEBS()) == null) return;
                        break;
                    case ESL_ACTION.ESL_ACTION_PROGRAM_MAC:
                        if ((parameters = ProgramMac(MACs)) == null) return;
                        break;
                    // The waveform and firmware actions send the chosen hex file path as their
                    // only parameter.
                    case ESL_ACTION.ESL_ACTION_UPDATE_WAVEFORM:
                    case ESL_ACTION.ESL_ACTION_FIRMWARE_UPDATE:
                        parameters = Upload();
                        if (parameters.Length == 0) return;
                        break;
                    case ESL_ACTION.ESL_ACTION_RF_TEST:
                        RFTest(MACs);
                        return;
                    // Reactivation bypasses EslAction. The selected MACs are sorted as strings,
                    // and the lowest and highest become the start and end of the range.
                    // ReactivateBox then runs against the base station picked in the discovery
                    // dialog, whose MAC is parameters[3]. The variant comes from the first
                    // selected row.
                    case ESL_ACTION.ESL_ACTION_REACTIVATE:
                        MessageBox.Show("Please verify the selected MAC address range. All ESLs within the given Start and End address will be activated", Strings.MessageWarning);
                        if ((parameters = MoveToEBS()) == null)
                            return;
                        var ebs = EslNetworkController.FindBaseStation(new MAC_Address(parameters[3]));
                        if (ebs != null)
                        {
                            Array.Sort(MACs, StringComparer.InvariantCulture);
                            var variant = EslImageUpdater.EslList.FilteredList[lvEslLabels.SelectedIndices[0]].Variant;
                            new ReactivateBox(ebs, new MAC_Address(MACs[0]), new MAC_Address(MACs[MACs.Length - 1]), variant).ShowDialog();
                        }
                        return;
                    default:
                        break;
                }

                // Item1 of the result maps each MAC that reported something to its message; each
                // pair becomes a line "MAC message,".
                var results = EslAction.Action(action, MACs, parameters);

                StringBuilder sb = new StringBuilder();
                foreach (var key in results.Item1.Keys)
                {
                    sb.AppendLine(key + " " + results.Item1[key] + ",");
                }
                string error = sb.ToString();
                // Remove drops the last two characters, the line break that AppendLine adds on
                // Windows.
                if (!string.IsNullOrEmpty(error))
                    MessageBox.Show(error.Remove(error.Length - 2), Strings.MessageWarning);
            }
            finally
            {
                lvEslLabels.SelectedIndices.Clear();
                lvEslLabels.SelectedIndexChanged += OnSelectedEslChanged;
                OnSelectedEslChanged(null, null);
                lvEslLabels.EndUpdate();
            }
        }

        /// <summary>
        /// Returns the chosen hex file path, or an empty array when the dialog is cancelled, which
        /// the caller treats as cancellation.
        /// </summary>
        private string[] Upload()
        {
            OpenFileDialog dialog = null;
            dialog = new OpenFileDialog() { CheckFileExists = true, Filter = "Esl Firmware file|*.hex" };
            if (dialog.ShowDialog() != DialogResult.OK)
                return new string[0];
            return new string[] { dialog.FileName };
        }

        /// <summary>
        /// Collects each MAC's links from the link index, or builds one from the record's Id, short
        /// variant and MAC when none are stored, then flattens them. With two or more rows
        /// selected, the user picks one dialog for all links or one dialog per link; Cancel stops
        /// the sequence.
        /// </summary>
        private void Link(string[] MACs)
        {
            #region Get List of ESLs to Link
            var linkList = MACs.Select(p => EslImageUpdater.EslList.GetItem(new MAC_Address(p))).ToList().Select(m =>
            {
                if (DatabaseHelper.IndexedLinksByMac.ContainsKey(m.MAC64))
                    return DatabaseHelper.IndexedLinksByMac[m.MAC64];
                else
                    return new List<EslLink>() { new EslLink(new object[] { m.Id, m.Variant.ToShortString() ?? "", m.MAC.ToString() }, 0) };
            })
                .SelectMany((a) => a).ToList();
            #endregion
            DialogResult linkMultiple = DialogResult.No;
            if (lvEslLabels.SelectedIndices.Count >= 2)
                linkMultiple = MessageBox.Show("Do you wish to link all selected ESLs to the same product?", Strings.MessageWarning, MessageBoxButtons.YesNo);
            if (linkMultiple == DialogResult.Yes)
            {
                LinkBox lb = new LinkBox(linkList);
                lb.ShowDialog();
                lb.Dispose();
            }
            else
            {
                LinkBox lb = new LinkBox();
                foreach (var link in linkList)
                {
                    lb.ActiveLink = link;
                    if (lb.ShowDialog() == DialogResult.Cancel)
                        break;
                }
            }
        }

        /// <summary>
        /// Lets the user pick a base station. The parameters are PAN ID, LAN ID, channel and MAC in
        /// that order, or null when nothing was picked.
        /// </summary>
        private string[] MoveToEBS()
        {
            string[] parameters = null;

            DiscoverBox db = new DiscoverBox();
            db.ShowDialog();
            if (db.SelectedItem != null)
            {
                parameters = new string[] { db.SelectedItem.PANID, db.SelectedItem.LANID, db.SelectedItem.CHANNEL.ToString(), db.SelectedItem.MAC };
            }

            return parameters;
        }

        /// <summary>
        /// Only the first MAC is programmed; CheckAuthentication has already required one selected
        /// row. Returns null, which cancels the action, when the record or its Esl is missing or
        /// the entered address is invalid.
        /// </summary>
        private string[] ProgramMac(string[] MACs)
        {
            string[] parameters = null;
            if (!EslImageUpdater.EslList.ContainsKey(new MAC_Address(MACs[0])))
                return parameters;
            EslLabel EslToProgram = EslImageUpdater.EslList.GetItem(new MAC_Address(MACs[0])).Esl;
            if (EslToProgram == null)
                return parameters;
            EnterMacBox emb = new EnterMacBox("Enter new MAC address", EslToProgram);
            emb.ShowDialog();
            if (emb.MAC != null && emb.MAC.IsValid)
            {
                parameters = new string[] { emb.MAC.ToString() };
            }
            return parameters;
        }

        /// <summary>
        /// Tests only the first MAC and needs RF test mode to be on.
        /// </summary>
        private void RFTest(string[] MACs)
        {
            EslLabel Esl = EslImageUpdater.EslList.GetItem(new MAC_Address(MACs[0])).Esl;
            if (Settings.Default.EnableRfTestMode && Esl != null)
                DoRfTest(Esl);
            else
                MessageBox.Show("RF Testing is currently not available!", Strings.MessageWarning, true);
        }

        /// <summary>
        /// Reloads the panel from the selected record and discards unsaved edits, but only when
        /// that record is active.
        /// </summary>
        private void OnResetButtonClicked(object sender, EventArgs e)
        {
            var EslInfo = SelectedEslLabel();
            if (EslInfo.IsActive)
                UpdateEslConfigs(EslInfo);
        }

        /// <summary>
        /// Runs on the UI thread through UpdateProgress. The bar shows the integer average over all
        /// involved stations, so 40 and 80 give 60. A Completed report starts the label updates on
        /// that station; once every station has completed, the selection and station list are
        /// cleared. Any other state except InProgress shows a failure message.
        /// </summary>
        private void DoUpdateBar(int progress, FirmwareUpdateParams p, FirmwareUpdateState state)
        {
            string key = p.BaseStation.IpAddress.ToString();
            if (state == FirmwareUpdateState.InProgress || state == FirmwareUpdateState.Completed)
            {
                // The bar ignores reports from stations not in the list, which also prevents a
                // division by zero after the list is cleared.
                if (InvolvedBaseStations.ContainsKey(key))
                {
                    FirmwareProgress progressInfo = InvolvedBaseStations[key];
                    progressInfo.Progress = progress;
                    progressInfo.State = state;

                    int sum = 0;
                    foreach (var fp in InvolvedBaseStations.Values)
                        sum += fp.Progress;
                    progressBar1.Value = sum / InvolvedBaseStations.Count;
                }
            }
            if (state == FirmwareUpdateState.Completed)
            {
                DoUpdateBar_UpdateStatusOfEsls(p);
                bool complete = true;
                foreach (var fp in InvolvedBaseStations.Values)
                {
                    if (fp.State != FirmwareUpdateState.Completed)
                    {
                        complete = false;
                        break;
                    }
                }

                if (complete)
                {
                    lvEslLabels.SelectedIndices.Clear();
                    InvolvedBaseStations.Clear();
                }
            }
            else if (state != FirmwareUpdateState.InProgress)
            {
                MessageBox.Show("Firmware update failed: " + p.Message, Strings.MessageError, true);
            }
        }

        /// <summary>
        /// After a station finishes loading firmware, starts the update on each selected label
        /// attached to it. It uses the selection as it is now, so rows deselected during the upload
        /// are skipped. Error boxes stop after the first failure; a positive result marks the
        /// record Queued and zero marks it Pending.
        /// </summary>
        private void DoUpdateBar_UpdateStatusOfEsls(FirmwareUpdateParams p)
        {
            EslImageInfo EslInfo = null;
            bool ShowError = true;
            foreach (int index in lvEslLabels.SelectedIndices)
            {
                try
                {
                    EslInfo = EslImageUpdater.EslList.FilteredList[index];
                    if (EslInfo.Esl is EslLabel e && e.BaseStation.Equals(p.BaseStation))
                    {
                        var result = StartEslFirmwareUpdate(e, ShowError);
                        if (result < 0)
                            ShowError = false;
                        else
                            EslInfo.FirmwareUpdateStatus = result > 0 ? UpdateFlags.Queued : UpdateFlags.Pending;
                    }
                }
                catch (Exception ex)
                {
                    EslController.LogException(ex.Message);
                }
            }
        }

        /// <summary>
        /// Returns the label's update result. When ShowError is set, codes -1 to -5 get specific
        /// messages and other negative codes a generic one. An InvalidCastException, reported as an
        /// invalid file, returns -9.
        /// </summary>
        private int StartEslFirmwareUpdate(EslLabel Esl, bool ShowError)
        {
            int result = -10;
            try
            {
                result = Esl.FirmwareUpdate();
                if (result < 0 && ShowError)
                {
                    switch (result)
                    {
                        case -1: MessageBox.Show("No firmware loaded in base station"); break;
                        case -2: MessageBox.Show("Firmware loaded in base station not for specified ESL (wrong variant)", Strings.MessageError, true); break;
                        case -3: MessageBox.Show("Base station firmware needs to be updated first to update specified ESL", Strings.MessageError, true); break;
                        case -4: MessageBox.Show("Loading this firmware version is not allowed for this ESL (possible hardware incompatibility)", Strings.MessageError, true); break;
                        case -5: MessageBox.Show("Firmware updating not (yet) supported for this ESL", Strings.MessageError, true); break;
                        default: MessageBox.Show("Firmware updating failed due to unknown error: " + result + " (try updating the ESL server)", Strings.MessageError, true); break;
                    }
                }
            }
            catch (InvalidCastException ex)
            {
                MessageBox.Show("Invalid file: " + ex.Message, Strings.MessageError, true);
                EslController.LogException(ex.Message);
                result = -9;
            }
            return result;
        }

        /// <summary>
        /// Progress callback handed to BeginFirmwareUpdate; it may run off the UI thread, so it
        /// posts DoUpdateBar with the progress cast to int.
        /// </summary>
        private void UpdateProgress(FirmwareUpdateParams p, FirmwareUpdateState state, uint progress)
        {
            BeginInvoke(new DoUpdateBarDelegate(DoUpdateBar), new object[] { (int)progress, p, state });
        }

        /// <summary>
        /// Requires EditEsl permission. Offers to reuse the firmware already on the stations only
        /// when every selected label's station has firmware and at least one station was found.
        /// Otherwise, or when the user answers No, a new file is uploaded to the stations.
        /// </summary>
        private void OnFirmwareOpenButtonClicked(object sender, EventArgs e)
        {
            if (!MainForm.CheckAuthentication(PermissionFlags.EditEsl, "ESL Firmware updated"))
                return;

            bool ShowQuestion = true;
            string FirmwareLoaded = null;

            OnFirmwareOpenButton_CheckFirmwareOnBaseStationOfEsls(ref ShowQuestion, ref FirmwareLoaded);

            DialogResult r = DialogResult.No;
            if (ShowQuestion && FirmwareLoaded != null)
            {
                r = MessageBox.Show("Do you wish to use the currently loaded firmware (" + FirmwareLoaded + ")? If you are uncertain which firmware is currently loaded, then select 'No'!",
                    Strings.GroupBoxFirmwareUpdate, MessageBoxButtons.YesNo);
            }
            if (r != DialogResult.Yes)
                OnFirmwareOpenButton_UploadFirmwareFileToBaseStations();
            else
                OnFirmwareOpenButton_UpdateEslsWithFirmwareOnBaseStation();
        }

        /// <summary>
        /// Clears ShowQuestion as soon as one station has no firmware and keeps the firmware name
        /// of the last station that has one; labels without an Esl or station are skipped.
        /// </summary>
        private void OnFirmwareOpenButton_CheckFirmwareOnBaseStationOfEsls(ref bool ShowQuestion, ref string FirmwareLoaded)
        {
            foreach (var index in lvEslLabels.SelectedIndices)
            {
                try
                {
                    EslImageInfo EslInfo = EslImageUpdater.EslList.FilteredList[(int)index];
                    if (EslInfo.Esl != null)
                    {
                        EslBaseStation BaseStation = EslInfo.Esl.BaseStation;
                        if (BaseStation == null)
                            continue;
                        if (!BaseStation.HasFirmwareLoaded)
                            ShowQuestion = false;
                        else
                            FirmwareLoaded = BaseStation.FirmwareLoaded;
                    }
                }
                catch (Exception ex)
                {
                    EslController.LogException(ex.Message);
                }
            }
        }

        /// <summary>
        /// Uploads the chosen file to each base station whose Count is above zero, registering it
        /// in InvolvedBaseStations first so DoUpdateBar finds the entry. The labels are updated
        /// later from DoUpdateBar, as each station reports Completed. An exception ends the loop
        /// for the remaining stations and is logged.
        /// </summary>
        private void OnFirmwareOpenButton_UploadFirmwareFileToBaseStations()
        {
            OpenFileDialog dialog = new OpenFileDialog() { CheckFileExists = true, Filter = "Esl Firmware file|*.hex" };
            if (dialog.ShowDialog() != DialogResult.OK)
                return;
            InvolvedBaseStations.Clear();
            try
            {
                foreach (var bs in EslNetworkController.BaseStations)
                {
                    if (bs.Count > 0)
                    {
                        InvolvedBaseStations.Add(bs.IpAddress.ToString(), new FirmwareProgress());
                        bs.BeginFirmwareUpdate(dialog.FileName, UpdateProgress);
                    }
                }
            }
            catch (Exception ex)
            {
                EslController.LogException(ex.Message);
            }
        }

        /// <summary>
        /// Starts the update directly on each selected label that has a base station, using the
        /// firmware already loaded there. Results are handled as in DoUpdateBar_UpdateStatusOfEsls,
        /// and the selection is cleared at the end.
        /// </summary>
        private void OnFirmwareOpenButton_UpdateEslsWithFirmwareOnBaseStation()
        {
            bool ShowError = true;
            foreach (var index in lvEslLabels.SelectedIndices)
            {
                try
                {
                    EslImageInfo EslInfo = EslImageUpdater.EslList.FilteredList[(int)index];
                    if (EslInfo.Esl != null)
                    {
                        if (EslInfo.Esl.BaseStation == null)
                            continue;
                        var result = StartEslFirmwareUpdate(EslInfo.Esl, ShowError);
                        if (result < 0)
                            ShowError = false;
                        else
                            EslInfo.FirmwareUpdateStatus = result > 0 ? UpdateFlags.Queued : UpdateFlags.Pending;
                    }
                }
                catch (Exception ex)
                {
                    EslController.LogException(ex.Message);
                }
            }
            lvEslLabels.SelectedIndices.Clear();
        }

        /// <summary>
        /// Target of the link button and the double-click. Collects links for the selected rows as
        /// Link does, and asks whether to link all rows to one product when more than one is
        /// selected. It then clears the selection with the handler detached and runs the handler
        /// once.
        /// </summary>
        private void buttonLink_Click(object sender, EventArgs e)
        {
            if (!MainForm.CheckAuthentication(PermissionFlags.LinkEsl, "Linked ESls"))
                return;

            EslImageInfo EslInfo = null;
            List<EslLink> linkList = new List<EslLink>();
            foreach (var index in lvEslLabels.SelectedIndices)
            {
                try
                {
                    EslInfo = EslImageUpdater.EslList.FilteredList[(int)index];
                    string id = EslInfo.Id;
                    string variant = EslInfo.Variant.ToShortString();
                    List<EslLink> links;
                    if (DatabaseHelper.IndexedLinksByMac.ContainsKey(EslInfo.MAC64))
                        links = DatabaseHelper.IndexedLinksByMac[EslInfo.MAC64];
                    else
                    {
                        links = new List<EslLink>();
                        links.Add(new EslLink(new object[] { id, variant, EslInfo.MAC.ToString() }, 0));
                    }
                    foreach (var link in links)
                    {
                        linkList.Add(link);
                    }
                }
                catch (Exception ex)
                {
                    EslController.LogException("linking failed: " + ex.Message);
                }
            }

            DialogResult linkMultiple = DialogResult.No;
            if (lvEslLabels.SelectedIndices.Count > 1)
                linkMultiple = MessageBox.Show("Do you wish to link all selected ESLs to the same product?", Strings.MessageWarning, MessageBoxButtons.YesNo);

            try
            {
                if (linkMultiple == DialogResult.Yes)
                {
                    LinkBox lb = new LinkBox(linkList);
                    lb.ShowDialog();
                    lb.Dispose();
                }
                else
                {
                    LinkBox lb = new LinkBox();
                    foreach (var link in linkList)
                    {
                        lb.ActiveLink = link;
                        if (lb.ShowDialog() == DialogResult.Cancel)
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                EslController.LogException("Linking failed: " + ex.Message);
            }
            finally
            {
                lvEslLabels.SelectedIndexChanged -= OnSelectedEslChanged;
                lvEslLabels.SelectedIndices.Clear();
                lvEslLabels.SelectedIndexChanged += OnSelectedEslChanged;
                OnSelectedEslChanged(null, null);
                lvEslLabels.EndUpdate();
            }
        }

        /// <summary>
        /// Supplies a row to the virtual list, taken from the cache when its MAC is there and
        /// otherwise built and cached. An index past the filtered list's end, possible while
        /// VirtualListSize lags behind the filter, gets a blank row that is not cached.
        /// </summary>
        private void lvEslLabelsRetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            try
            {
                EslImageInfo EslInfo = null;

                if (e.ItemIndex < EslImageUpdater.EslList.FilteredList.Count)
                {
                    EslInfo = EslImageUpdater.EslList.FilteredList[e.ItemIndex];
                    if (ListViewCache.ContainsKey(EslInfo.MAC64))
                    {
                        e.Item = ListViewCache[EslInfo.MAC64];
                        return;
                    }
                }

                ListViewItem CachedItem = CreateListViewItem(EslInfo);

                if (EslInfo != null)
                    ListViewCache.Add(EslInfo.MAC64, CreateListViewItem(EslInfo));

                e.Item = CachedItem;
            }
            catch (Exception ex)
            {
                EslController.LogException(ex.Message);
            }
        }

        /// <summary>
        /// Prebuilds rows for the range the list is about to show, skipping indexes past the
        /// filtered list and MACs already cached.
        /// </summary>
        private void lvEslLabelsCacheVirtualItems(object sender, CacheVirtualItemsEventArgs e)
        {
            try
            {
                for (int i = e.StartIndex; i <= e.EndIndex; ++i)
                {
                    if (i >= EslImageUpdater.EslList.FilteredList.Count)
                        continue;
                    var info = EslImageUpdater.EslList.FilteredList[i];
                    if (!ListViewCache.ContainsKey(info.MAC64))
                        ListViewCache.Add(info.MAC64, CreateListViewItem(info));
                }
            }
            catch (Exception ex)
            {
                EslController.LogException("Error Updating Label list cache: " + ex.Message);
            }
        }

        /// <summary>
        /// Timer callback that runs on a thread-pool thread, so InvokeRequired is true and the work
        /// is posted. The panels are disabled only if the selection is still empty when the posted
        /// work runs.
        /// </summary>
        private void DeselectEsl(object dummy)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() =>
                {
                    if (lvEslLabels.SelectedIndices.Count == 0)
                    {
                        EslConfigGroupBox.Enabled = false;
                        EslActionGroupBox.Enabled = false;
                        CurrentSelectedEsl = null;
                    }
                }
                ));
            }
        }

        private void OnSelectedEslChanged(object sender, EventArgs e)
        {
            if (lvEslLabels.SelectedIndices.Count == 0)
            {
                // A one-shot timer fires after 300 ms, so a selection that is empty only briefly
                // while moving between rows does not disable the panels.
                new System.Threading.Timer(DeselectEsl, this, 300, -1);
                return;
            }

            var EslInfo = SelectedEslLabel();
            if (EslInfo != null)
            {
                EslActionGroupBox.Enabled = true;
                // The panels reload only when the first selected record changes, so extending a
                // selection keeps panel edits. An action that does not apply to the new record is
                // deselected.
                if (!ReferenceEquals(CurrentSelectedEsl, EslInfo))
                {
                    if (!EslActionComboBox_IsActive(EslInfo, EslActionComboBox.SelectedIndex))
                        EslActionComboBox.SelectedIndex = -1;
                    UpdateEslInfo(EslInfo);
                    UpdateEslConfigs(EslInfo);
                    CurrentSelectedEsl = EslInfo;
                }
            }
            UpdateEslCounters();
        }

        /// <summary>
        /// In virtual mode, range selections such as shift-click raise this event rather than one
        /// change per row; it refreshes the panels in the same way.
        /// </summary>
        private void OnEslSelectionRangeChanged(object sender, ListViewVirtualItemsSelectionRangeChangedEventArgs e)
        {
            if (lvEslLabels.SelectedIndices.Count != 0)
            {
                var EslInfo = SelectedEslLabel();
                if (EslInfo.HasInfo)
                    EslConfigGroupBox.Enabled = true;

                EslActionGroupBox.Enabled = true;

                if (!ReferenceEquals(CurrentSelectedEsl, EslInfo))
                {
                    UpdateEslInfo(EslInfo);
                    UpdateEslConfigs(EslInfo);
                    CurrentSelectedEsl = EslInfo;
                }
            }

            UpdateEslCounters();
        }

        /// <summary>
        /// Writes the configuration of the first selected active record as XML to "test.xml" in the
        /// current directory.
        /// </summary>
        private void ExportButton_Click(object sender, EventArgs e)
        {
            if (lvEslLabels.SelectedIndices.Count > 0)
            {
                var EslInfo = SelectedEslLabel();
                if (EslInfo != null && EslInfo.IsActive)
                {
                    EslConfiguration exporter = new EslConfiguration(EslInfo.Esl);
                    exporter.SerializeToXML("test.xml");
                }
            }
        }

        /// <summary>
        /// Stops the background thread: it clears the flag, interrupts the sleep, waits until the
        /// thread has ended, then calls Abort on it.
        /// </summary>
        public void EslLabelForm_Closing()
        {
            running = false;
            LabelListThread.Interrupt();
            while (LabelListThread.IsAlive)
                Thread.Sleep(1);
            LabelListThread.Abort();
        }

        /// <summary>
        /// Posts even when already on the UI thread and does nothing before the handle exists. The
        /// label shows the selected count and the filtered total.
        /// </summary>
        private void UpdateEslCounters()
        {
            if (this.IsHandleCreated)
            {
                this.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        labelEslCount.Text = string.Format(Strings.LabelCountTotal, lvEslLabels.SelectedIndices.Count, EslImageUpdater.EslList.FilteredList.Count);
                    }
                    catch (Exception ex)
                    {
                        EslController.LogException("EslLabelForm, UpdateEslCounters: " + ex.Message);
                    }
                }));
            }
        }

        private void buttonApplyFilter_Click(object sender, EventArgs e)
        {
            UpdateList();
        }

        /// <summary>
        /// Remembers a non-empty filter string for autocomplete and in the settings, saving only
        /// when the settings list gained an entry.
        /// </summary>
        private void StoreSearchString(string FilterValue1)
        {
            bool save = false;

            if (FilterValue1.Length > 0)
            {
                if (!textBoxFilterValue.AutoCompleteCustomSource.Contains(FilterValue1))
                    textBoxFilterValue.AutoCompleteCustomSource.Add(FilterValue1);
                if (!Settings.Default.EslFilterValues1.Contains(FilterValue1))
                {
                    Settings.Default.EslFilterValues1.Add(FilterValue1);
                    save = true;
                }
            }

            if (save)
            {
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Clears the chosen action when it does not apply to the selected record, so Start cannot
        /// run it.
        /// </summary>
        private void EslActionComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            var EslInfo = SelectedEslLabel();
            if (!EslActionComboBox_IsActive(EslInfo, EslActionComboBox.SelectedIndex))
                EslActionComboBox.SelectedIndex = -1;
        }

        /// <summary>
        /// Inapplicable actions are drawn in grey italics with no background. The dark blue
        /// highlight applies only in the drop-down list; the edit part of the combo keeps the
        /// normal look.
        /// </summary>
        private void EslActionComboBox_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index != -1)
            {
                var EslInfo = SelectedEslLabel();
                if (!EslActionComboBox_IsActive(EslInfo, e.Index)) //item inactive
                {
                    //draw inactive item
                    e.Graphics.DrawString(EslActionComboBox.Items[e.Index].ToString(),
                        EslActionComboBox_Font_Inactive, Brushes.LightSlateGray, e.Bounds);
                }
                else if ((e.State & (DrawItemState.ComboBoxEdit | DrawItemState.Selected)) == (DrawItemState.Selected))
                {
                    //fill selected item
                    e.Graphics.FillRectangle(Brushes.DarkBlue, e.Bounds.X, e.Bounds.Y,
                        EslActionComboBox.Width, EslActionComboBox.ItemHeight);

                    //draw selected item
                    e.Graphics.DrawString(EslActionComboBox.Items[e.Index].ToString(),
                        EslActionComboBox_Font_Active, Brushes.White, e.Bounds);
                }
                else
                {
                    //fill regular item
                    e.Graphics.FillRectangle(Brushes.White, e.Bounds.X, e.Bounds.Y,
                        EslActionComboBox.Width, EslActionComboBox.ItemHeight);

                    //draw regular item
                    e.Graphics.DrawString(EslActionComboBox.Items[e.Index].ToString(),
                        EslActionComboBox_Font_Active, Brushes.Black, e.Bounds);
                }
            }
            //draw focus rectangle
            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Decides whether an action applies to a record. Most actions need an active record.
        /// Refresh and resend also need a link, no Error status and an image; reactivation needs an
        /// inactive record; unlink needs a link. Link and delete need only a record. Deactivation
        /// and RF testing also need their settings, and MAC programming a factory MAC. A null
        /// record, or an index without a case such as -1, makes the action inactive.
        /// </summary>
        private bool EslActionComboBox_IsActive(EslImageInfo EslInfo, int index)
        {
            bool isActive = EslInfo == null ? false : EslInfo.IsActive;
            bool checkActive = false;
            switch ((ESL_ACTION)index)
            {
                case ESL_ACTION.ESL_ACTION_REFRESH_IMAGE:
                    checkActive = isActive && !string.IsNullOrEmpty(EslInfo.Id) &&
                        EslInfo.ImageStatus != UpdateFlags.Error && EslInfo.Image != null;
                    break;
                case ESL_ACTION.ESL_ACTION_RESEND_IMAGE:
                    checkActive = isActive && !string.IsNullOrEmpty(EslInfo.Id) &&
                        EslInfo.ImageStatus != UpdateFlags.Error && EslInfo.Image != null;
                    break;
                case ESL_ACTION.ESL_ACTION_DEACTIVATE:
                    checkActive = isActive && Settings.Default.AllowDeactivation;
                    break;
                case ESL_ACTION.ESL_ACTION_REACTIVATE:
                    checkActive = !isActive;
                    break;
                case ESL_ACTION.ESL_ACTION_UNLINK:
                    checkActive = (EslInfo != null) && !string.IsNullOrEmpty(EslInfo.Id);
                    break;
                case ESL_ACTION.ESL_ACTION_LINK:
                    checkActive = EslInfo != null;
                    break;
                case ESL_ACTION.ESL_ACTION_DELETE:
                    checkActive = EslInfo != null;
                    break;
                case ESL_ACTION.ESL_ACTION_RF_TEST:
                    checkActive = isActive && Settings.Default.EnableRfTestMode;
                    break;
                case ESL_ACTION.ESL_ACTION_PROGRAM_MAC:
                    checkActive = isActive && EslInfo.MAC.IsFactoryMac;
                    break;
                case ESL_ACTION.ESL_ACTION_RESET:
                case ESL_ACTION.ESL_ACTION_DEFAULT_IMAGE:
                case ESL_ACTION.ESL_ACTION_STORE_IMAGE:
                case ESL_ACTION.ESL_ACTION_REQUEST_SETTINGS:
                case ESL_ACTION.ESL_ACTION_REASSOCIATE:
                case ESL_ACTION.ESL_ACTION_KICK_FROM_BS:
                case ESL_ACTION.ESL_ACTION_MOVE_TO_BS:
                case ESL_ACTION.ESL_ACTION_SET_LANID:
                case ESL_ACTION.ESL_ACTION_CLEAR_LANID:
                case ESL_ACTION.ESL_ACTION_FACTORY_DEFAULT:
                case ESL_ACTION.ESL_ACTION_UPDATE_WAVEFORM:
                    checkActive = isActive;
                    break;
            }
            return checkActive;
        }

        /// <summary>
        /// Enter refilters, as TextChanged already does on every change.
        /// </summary>
        private void textBoxFilterValue_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                UpdateList();
            }
        }

        private void buttonBalanceNow_Click(object sender, System.EventArgs e)
        {
            if (!MainForm.CheckAuthentication(PermissionFlags.EditEsl, "Starting balancing"))
                return;
            EslNetworkController.TryBalanceLabels(10);
        }

        /// <summary>
        /// Stores the time and the interval parsed from text such as "12h" (the last character is
        /// dropped, giving 12), saves, and re-arms automatic balancing. A parse failure is logged
        /// and keeps the old interval, but the save and re-arm still run.
        /// </summary>
        private void dateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                Settings.Default.AutoBalancingTime = dateTimePicker.Value;
                if (comboBoxBalancingInterval.SelectedItem != null)
                    Settings.Default.AutoBalancingInt = int.Parse(comboBoxBalancingInterval.SelectedItem.ToString().Substring(0, comboBoxBalancingInterval.SelectedItem.ToString().Length - 1));
            }
            catch (Exception ex)
            {
                EslController.LogException("EslLabelForm, dateTimePicker_ValueChanged: " + ex.Message);
            }
            Settings.Default.Save();
            EslNetworkController.EnabledAutoBalancing(Settings.Default.AutoBalancing, Settings.Default.AutoBalancingInt, Settings.Default.AutoBalancingTime, 10);
        }

        /// <summary>
        /// Ctrl+A selects every index up to VirtualListSize, one by one.
        /// </summary>
        private void lvEslLabels_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.A && e.Control)
            {
                lvEslLabels.SelectedIndices.Clear();
                for (int i = 0; i < lvEslLabels.VirtualListSize; ++i)
                    lvEslLabels.SelectedIndices.Add(i);
            }
        }

        /// <summary>
        /// A single active, unlinked row whose MAC text starts with "A" opens MAC programming; any
        /// other double-click opens linking for the selection.
        /// </summary>
        private void lvEslLabels_DoubleClick(object sender, EventArgs e)
        {
            if (lvEslLabels.SelectedIndices.Count == 1)
            {
                var EslInfo = EslImageUpdater.EslList.FilteredList[lvEslLabels.SelectedIndices[0]];
                if (EslInfo.MAC.ToString().StartsWith("A")
                    && EslInfo.IsActive && string.IsNullOrEmpty(EslInfo.Id))
                {
                    OnActionButtonClicked(ESL_ACTION.ESL_ACTION_PROGRAM_MAC);
                    return;
                }
            }
            buttonLink_Click(null, new EventArgs());
        }

        /// <summary>
        /// Copies the selected MACs one per line; rows that cannot be read are logged and skipped.
        /// </summary>
        private void CopyMacMenuItemClick(object sender, EventArgs e)
        {
            EslImageInfo EslInfo = null;
            StringBuilder sb = new StringBuilder();
            foreach (int index in lvEslLabels.SelectedIndices)
            {
                try
                {
                    EslInfo = EslImageUpdater.EslList.FilteredList[index];
                    sb.AppendLine(EslInfo.MAC.ToString());
                }
                catch (Exception ex)
                {
                    EslController.LogException(ex.Message);
                }
            }
            Clipboard.SetText(sb.ToString());
        }

        /// <summary>
        /// Copies ID, short variant and MAC for each selected row, separated by tabs.
        /// </summary>
        private void CopyLinkMenuItemClick(object sender, EventArgs e)
        {
            EslImageInfo EslInfo = null;
            StringBuilder sb = new StringBuilder();
            foreach (int index in lvEslLabels.SelectedIndices)
            {
                try
                {
                    EslInfo = EslImageUpdater.EslList.FilteredList[index];
                    sb.AppendLine(EslInfo.Id + "\t" + EslInfo.Variant.ToShortString() + "\t" + EslInfo.MAC);
                }
                catch (Exception ex)
                {
                    EslController.LogException(ex.Message);
                }
            }
            Clipboard.SetText(sb.ToString());
        }

        /// <summary>
        /// Copies a tab-separated header line followed by each selected record's ToString, one per
        /// line.
        /// </summary>
        private void CopyInfoMenuItemClick(object sender, EventArgs e)
        {
            EslImageInfo EslInfo = null;
            StringBuilder sb = new StringBuilder();
            sb.Append("ID\t");
            sb.Append("MAC\t");
            sb.Append("Description\t");
            sb.Append("Variant\t");
            sb.Append("Version\t");
            sb.Append("LQI\t");
            sb.Append("Status\t");
            sb.AppendLine("Last Poll");
            foreach (int index in lvEslLabels.SelectedIndices)
            {
                try
                {
                    EslInfo = EslImageUpdater.EslList.FilteredList[index];
                    sb.AppendLine(EslInfo.ToString());
                }
                catch (Exception ex)
                {
                    EslController.LogException(ex.Message);
                }
            }
            Clipboard.SetText(sb.ToString());
        }

        /// <summary>
        /// Copies MAC and battery voltage for each row, separated by a tab; an unknown voltage
        /// leaves the second field empty because a null nullable gives an empty string.
        /// </summary>
        private void CopyVoltageMenuItemClick(object sender, EventArgs e)
        {
            EslImageInfo EslInfo = null;
            StringBuilder sb = new StringBuilder();
            foreach (int index in lvEslLabels.SelectedIndices)
            {
                try
                {
                    EslInfo = EslImageUpdater.EslList.FilteredList[index];
                    sb.AppendLine(string.Format("{0}\t{1}", EslInfo.MAC, EslInfo.BatteryVoltage.ToString()));
                }
                catch (Exception ex)
                {
                    EslController.LogException(ex.Message);
                }
            }
            Clipboard.SetText(sb.ToString());
        }

        /// <summary>
        /// A right-click on a row builds the copy menu once and attaches it to the list.
        /// </summary>
        private void lvEslLabels_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right
                && lvEslLabels.GetItemAt(e.X, e.Y) != null)
            {
                if (CopyContextMenu == null)
                {
                    CopyContextMenu = new ContextMenu();
                    var copies = new MenuItem("Copy MAC", CopyMacMenuItemClick);
                    CopyContextMenu.MenuItems.Add(copies);
                    copies = new MenuItem("Copy Link", CopyLinkMenuItemClick);
                    CopyContextMenu.MenuItems.Add(copies);
                    copies = new MenuItem("Copy Info", CopyInfoMenuItemClick);
                    CopyContextMenu.MenuItems.Add(copies);
                    copies = new MenuItem("Copy MAC/Voltage", CopyVoltageMenuItemClick);
                    CopyContextMenu.MenuItems.Add(copies);
                }
                lvEslLabels.ContextMenu = CopyContextMenu;
            }
        }

        #region FilterLinkEvents
        /// <summary>
        /// Every filter control refilters as soon as it changes.
        /// </summary>
        private void textBoxFilterValue_TextChanged(object sender, EventArgs e)
        {
            UpdateList();
        }

        private void checkBoxExactMatch_CheckedChanged(object sender, EventArgs e)
        {
            UpdateList();
        }

        private void comboBoxFilterVariable_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateList();
        }

        private void checkBoxMatchCase_CheckedChanged(object sender, EventArgs e)
        {
            UpdateList();
        }

        private void buttonLinkFind_Click(object sender, EventArgs e)
        {
            UpdateList();
        }
        #endregion

        /// <summary>
        /// Hidden shortcuts toggle a setting, save it and return true to consume the key. The first
        /// combination toggles channels 27 and 28 and makes the main form rebuild its components.
        /// Ctrl+Shift+D toggles deactivation, and Ctrl+Shift+P toggles dynamic poll intervals.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData ==
                (Keys.Shift | Keys.Control | Keys.Space | Keys.Back | Keys.ShiftKey))
            {
                Settings.Default.AllowChannel27_28 = !Settings.Default.AllowChannel27_28;
                Settings.Default.Save();
                Mainform?.ReInitializeComponents();
                return true;
            }
            if (keyData == (Keys.D | Keys.Shift | Keys.Control))
            {
                Settings.Default.AllowDeactivation = !Settings.Default.AllowDeactivation;
                Settings.Default.Save();
                return true;
            }
            if (keyData == (Keys.P | Keys.Shift | Keys.Control))
            {
                Settings.Default.AllowDynamicPollIntervals = !Settings.Default.AllowDynamicPollIntervals;
                Settings.Default.Save();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Requires EditEsl; a refused check returns before anything is stored. Otherwise it saves
        /// the on/off state with time and interval, re-arms balancing, confirms with a message and
        /// enables the time and interval controls to match.
        /// </summary>
        private void checkBoxBalancing_CheckedChanged(object sender, EventArgs e)
        {
            if (!MainForm.CheckAuthentication(PermissionFlags.EditEsl, "Changed balancing"))
                return;
            Settings.Default.AutoBalancing = checkBoxBalancing.Checked;
            try
            {
                Settings.Default.AutoBalancingTime = dateTimePicker.Value;
                Settings.Default.AutoBalancingInt = int.Parse(comboBoxBalancingInterval.SelectedItem.ToString().Substring(0, comboBoxBalancingInterval.SelectedItem.ToString().Length - 1));
            }
            catch (Exception ex)
            {
                EslController.LogException("EslLabelForm, checkBoxBalancing_CheckedChanged: " + ex.Message);
            }
            Settings.Default.Save();
            EslNetworkController.EnabledAutoBalancing(Settings.Default.AutoBalancing, Settings.Default.AutoBalancingInt, Settings.Default.AutoBalancingTime, 10);
            MessageBox.Show("Load balancing successfully " + (Settings.Default.AutoBalancing ? "enabled" : "disabled"), Strings.MessageInformation, false);
            dateTimePicker.Enabled = Settings.Default.AutoBalancing;
            comboBoxBalancingInterval.Enabled = Settings.Default.AutoBalancing;
        }

        /// <summary>
        /// Enabling roaming asks for confirmation. Cancel unchecks the box, which raises this
        /// handler again and runs the disable branch. Both branches keep Config.RoamingEnabled
        /// equal to the saved setting.
        /// </summary>
        private void checkBoxRoaming_CheckedChanged(object sender, EventArgs e)
        {
            if (!MainForm.CheckAuthentication(PermissionFlags.EditEsl, "Roaming configuration changed"))
                return;

            if (checkBoxRoaming.Checked)
            {
                if (MessageBox.Show("Only recommended if ESLs are not mounted on a fixed location (Shortens battery life)", Strings.MessageWarning, MessageBoxButtons.OKCancel) == DialogResult.OK)
                {
                    Settings.Default.RoamingEnabled = true;
                    Config.RoamingEnabled = Settings.Default.RoamingEnabled;
                    Settings.Default.Save();
                }
                else
                    checkBoxRoaming.Checked = false;
            }
            else
            {
                Settings.Default.RoamingEnabled = false;
                Config.RoamingEnabled = Settings.Default.RoamingEnabled;
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Parses text such as "24h" to 24, saves and re-arms balancing; errors, including having
        /// no selection, are logged.
        /// </summary>
        private void comboBoxBalancingInterval_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                Settings.Default.AutoBalancingInt = int.Parse(comboBoxBalancingInterval.SelectedItem.ToString().Substring
                    (0, comboBoxBalancingInterval.SelectedItem.ToString().Length - 1));
                Settings.Default.Save();
                EslNetworkController.EnabledAutoBalancing(Settings.Default.AutoBalancing, Settings.Default.AutoBalancingInt, Settings.Default.AutoBalancingTime, 10);
            }
            catch (Exception ex)
            {
                EslController.LogException("EslLabelForm, comboBoxBalancingInterval_SelectedIndexChanged: " + ex.Message);
            }
        }

        /// <summary>
        /// Disposes the designer components together with the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. It puts the list in virtual mode and wires its item, selection, sort,
        /// key and mouse events; the configuration and action group boxes start disabled until a
        /// row is selected.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(EslLabelForm));
            ShowComboBox = new ComboBox();
            EslConfigGroupBox = new GroupBox();
            comboBoxPowerSaving = new ComboBox();
            labelPowerSaving = new Label();
            labelTemparature = new Label();
            comboBoxTempRange = new ComboBox();
            ResetButton = new Button();
            ApplyButton = new Button();
            ScanChannelCheckedListBox = new CheckedListBox();
            ScanChannelsLabels = new Label();
            DisplayOptionLabel = new Label();
            DisplayOptionComboBox = new ComboBox();
            PollInfoRatioUpDown = new NumericUpDown();
            InfoRatioLabel = new Label();
            PollTimeOutUpDown = new NumericUpDown();
            PollTimeoutLabel = new Label();
            PollIntervalUpdown = new NumericUpDown();
            PollIntervalLabel = new Label();
            AssociateIntervalUpdown = new NumericUpDown();
            AssociateIntervalLabel = new Label();
            labelEslCount = new Label();
            comboBoxFilterVariable = new ComboBox();
            textBoxFilterValue = new TextBox();
            checkBoxExactMatch = new CheckBox();
            checkBoxMatchCase = new CheckBox();
            buttonLinkFind = new Button();
            HorizontalSplitContainer = new SplitContainer();
            lvEslLabels = new ListViewEx();
            CurrentImageLabel = new Label();
            EslActionGroupBox = new GroupBox();
            buttonLink = new Button();
            FirmwareUpdateGroupBox = new GroupBox();
            OpenButton = new Button();
            progressBar1 = new ProgressBar();
            StartButton = new Button();
            EslActionComboBox = new ComboBox();
            SelectActionLabel = new Label();
            picturePreview = new PictureBox();
            labelImageStatus = new Label();
            GroupBoxBalancing = new GroupBox();
            checkBoxRoaming = new CheckBox();
            checkBoxBalancing = new CheckBox();
            comboBoxBalancingInterval = new ComboBox();
            labelInterval = new Label();
            dateTimePicker = new DateTimePicker();
            buttonBalanceNow = new Button();
            label1 = new Label();
            EslConfigGroupBox.SuspendLayout();
            ((ISupportInitialize)PollInfoRatioUpDown).BeginInit();
            ((ISupportInitialize)PollTimeOutUpDown).BeginInit();
            ((ISupportInitialize)PollIntervalUpdown).BeginInit();
            ((ISupportInitialize)AssociateIntervalUpdown).BeginInit();
            ((ISupportInitialize)HorizontalSplitContainer).BeginInit();
            HorizontalSplitContainer.Panel1.SuspendLayout();
            HorizontalSplitContainer.Panel2.SuspendLayout();
            HorizontalSplitContainer.SuspendLayout();
            EslActionGroupBox.SuspendLayout();
            FirmwareUpdateGroupBox.SuspendLayout();
            ((ISupportInitialize)picturePreview).BeginInit();
            GroupBoxBalancing.SuspendLayout();
            this.SuspendLayout();
            // 
            // ShowComboBox
            // 
            ShowComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            ShowComboBox.DropDownWidth = 200;
            ShowComboBox.FormattingEnabled = true;
            ShowComboBox.Items.AddRange(new object[] {
                "Show All ESLs",
                "Show Linked ESLs",
                "Show Unlinked ESLs",
                "Show Active ESLs",
                "Show Inactive ESLs",
                "Show Active/Linked ESLs",
                "Show Pending/Error ESLs"});
            ShowComboBox.Location = new Point(139, 3);
            ShowComboBox.Name = "ShowComboBox";
            ShowComboBox.Size = new Size(151, 21);
            ShowComboBox.TabIndex = 8;
            ShowComboBox.SelectedIndexChanged += new EventHandler(OnSelectedShowIndexChanged);
            // 
            // EslConfigGroupBox
            // 
            EslConfigGroupBox.Controls.Add(comboBoxPowerSaving);
            EslConfigGroupBox.Controls.Add(labelPowerSaving);
            EslConfigGroupBox.Controls.Add(labelTemparature);
            EslConfigGroupBox.Controls.Add(comboBoxTempRange);
            EslConfigGroupBox.Controls.Add(ResetButton);
            EslConfigGroupBox.Controls.Add(ApplyButton);
            EslConfigGroupBox.Controls.Add(ScanChannelCheckedListBox);
            EslConfigGroupBox.Controls.Add(ScanChannelsLabels);
            EslConfigGroupBox.Controls.Add(DisplayOptionLabel);
            EslConfigGroupBox.Controls.Add(DisplayOptionComboBox);
            EslConfigGroupBox.Controls.Add(PollInfoRatioUpDown);
            EslConfigGroupBox.Controls.Add(InfoRatioLabel);
            EslConfigGroupBox.Controls.Add(PollTimeOutUpDown);
            EslConfigGroupBox.Controls.Add(PollTimeoutLabel);
            EslConfigGroupBox.Controls.Add(PollIntervalUpdown);
            EslConfigGroupBox.Controls.Add(PollIntervalLabel);
            EslConfigGroupBox.Controls.Add(AssociateIntervalUpdown);
            EslConfigGroupBox.Controls.Add(AssociateIntervalLabel);
            EslConfigGroupBox.Enabled = false;
            EslConfigGroupBox.Location = new Point(19, 18);
            EslConfigGroupBox.Name = "EslConfigGroupBox";
            EslConfigGroupBox.Size = new Size(286, 233);
            EslConfigGroupBox.TabIndex = 10;
            EslConfigGroupBox.TabStop = false;
            // 
            // comboBoxPowerSaving
            // 
            comboBoxPowerSaving.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxPowerSaving.FormattingEnabled = true;
            comboBoxPowerSaving.Items.AddRange(new object[] {
                "Disabled",
                "Low",
                "Medium",
                "High"});
            comboBoxPowerSaving.Location = new Point(167, 145);
            comboBoxPowerSaving.Name = "comboBoxPowerSaving";
            comboBoxPowerSaving.Size = new Size(74, 21);
            comboBoxPowerSaving.TabIndex = 81;
            comboBoxPowerSaving.Visible = false;
            // 
            // labelPowerSaving
            // 
            labelPowerSaving.AutoSize = true;
            labelPowerSaving.Location = new Point(7, 149);
            labelPowerSaving.Name = "labelPowerSaving";
            labelPowerSaving.Size = new Size(73, 13);
            labelPowerSaving.TabIndex = 80;
            labelPowerSaving.Text = "Power Saving";
            labelPowerSaving.Visible = false;
            // 
            // labelTemparature
            // 
            labelTemparature.AutoSize = true;
            labelTemparature.Location = new Point(6, 149);
            labelTemparature.Name = "labelTemparature";
            labelTemparature.Size = new Size(102, 13);
            labelTemparature.TabIndex = 79;
            labelTemparature.Text = "Temperature Range";
            // 
            // comboBoxTempRange
            // 
            comboBoxTempRange.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxTempRange.FormattingEnabled = true;
            comboBoxTempRange.Items.AddRange(new object[] {
                "Automatic",
                "0-15°C",
                "-20-0°C",
                "<-20°C"});
            comboBoxTempRange.Location = new Point(167, 145);
            comboBoxTempRange.Name = "comboBoxTempRange";
            comboBoxTempRange.Size = new Size(74, 21);
            comboBoxTempRange.TabIndex = 78;
            // 
            // ResetButton
            // 
            ResetButton.Location = new Point(84, 198);
            ResetButton.Name = "ResetButton";
            ResetButton.Size = new Size(57, 23);
            ResetButton.TabIndex = 77;
            ResetButton.Text = "Reset";
            ResetButton.UseVisualStyleBackColor = true;
            ResetButton.Click += new EventHandler(OnResetButtonClicked);
            // 
            // ApplyButton
            // 
            ApplyButton.Location = new Point(9, 198);
            ApplyButton.Name = "ApplyButton";
            ApplyButton.Size = new Size(68, 23);
            ApplyButton.TabIndex = 76;
            ApplyButton.Text = "Apply";
            ApplyButton.UseVisualStyleBackColor = true;
            ApplyButton.Click += new EventHandler(OnApplyButtonClicked);
            // 
            // ScanChannelCheckedListBox
            // 
            ScanChannelCheckedListBox.CheckOnClick = true;
            ScanChannelCheckedListBox.FormattingEnabled = true;
            ScanChannelCheckedListBox.Items.AddRange(new object[] {
                "Channel 11",
                "Channel 12",
                "Channel 13",
                "Channel 14",
                "Channel 15",
                "Channel 16",
                "Channel 17",
                "Channel 18",
                "Channel 19",
                "Channel 20",
                "Channel 21",
                "Channel 22",
                "Channel 23",
                "Channel 24",
                "Channel 25",
                "Channel 26"});
            ScanChannelCheckedListBox.Location = new Point(152, 174);
            ScanChannelCheckedListBox.Name = "ScanChannelCheckedListBox";
            ScanChannelCheckedListBox.Size = new Size(120, 49);
            ScanChannelCheckedListBox.TabIndex = 73;
            // 
            // ScanChannelsLabels
            // 
            ScanChannelsLabels.AutoSize = true;
            ScanChannelsLabels.Location = new Point(6, 174);
            ScanChannelsLabels.Name = "ScanChannelsLabels";
            ScanChannelsLabels.Size = new Size(78, 13);
            ScanChannelsLabels.TabIndex = 72;
            ScanChannelsLabels.Text = "Scan channels";
            // 
            // DisplayOptionLabel
            // 
            DisplayOptionLabel.AutoSize = true;
            DisplayOptionLabel.Location = new Point(6, 95);
            DisplayOptionLabel.Name = "DisplayOptionLabel";
            DisplayOptionLabel.Size = new Size(93, 13);
            DisplayOptionLabel.TabIndex = 71;
            DisplayOptionLabel.Text = "Display orientation";
            // 
            // DisplayOptionComboBox
            // 
            DisplayOptionComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            DisplayOptionComboBox.FormattingEnabled = true;
            DisplayOptionComboBox.Items.AddRange(new object[] {
                "Normal",
                "Flipped"});
            DisplayOptionComboBox.Location = new Point(167, 91);
            DisplayOptionComboBox.Name = "DisplayOptionComboBox";
            DisplayOptionComboBox.Size = new Size(74, 21);
            DisplayOptionComboBox.TabIndex = 70;
            // 
            // PollInfoRatioUpDown
            // 
            PollInfoRatioUpDown.Location = new Point(167, 120);
            PollInfoRatioUpDown.Maximum = new decimal(new int[] { 999, 0, 0, 0 });
            PollInfoRatioUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            PollInfoRatioUpDown.Name = "PollInfoRatioUpDown";
            PollInfoRatioUpDown.Size = new Size(43, 20);
            PollInfoRatioUpDown.TabIndex = 69;
            PollInfoRatioUpDown.Value = new decimal(new int[] { 39, 0, 0, 0 });
            // 
            // InfoRatioLabel
            // 
            InfoRatioLabel.AutoSize = true;
            InfoRatioLabel.Location = new Point(6, 123);
            InfoRatioLabel.Name = "InfoRatioLabel";
            InfoRatioLabel.Size = new Size(103, 13);
            InfoRatioLabel.TabIndex = 68;
            InfoRatioLabel.Text = "Poll - Info ratio (1 : x)";
            // 
            // PollTimeOutUpDown
            // 
            PollTimeOutUpDown.Location = new Point(167, 66);
            PollTimeOutUpDown.Maximum = new decimal(new int[] { 900, 0, 0, 0 });
            PollTimeOutUpDown.Minimum = new decimal(new int[] { 5, 0, 0, 0 });
            PollTimeOutUpDown.Name = "PollTimeOutUpDown";
            PollTimeOutUpDown.Size = new Size(43, 20);
            PollTimeOutUpDown.TabIndex = 67;
            PollTimeOutUpDown.Value = new decimal(new int[] { 20, 0, 0, 0 });
            // 
            // PollTimeoutLabel
            // 
            PollTimeoutLabel.AutoSize = true;
            PollTimeoutLabel.Location = new Point(6, 67);
            PollTimeoutLabel.Name = "PollTimeoutLabel";
            PollTimeoutLabel.Size = new Size(94, 13);
            PollTimeoutLabel.TabIndex = 66;
            PollTimeoutLabel.Text = "Poll time out (polls)";
            // 
            // PollIntervalUpdown
            // 
            PollIntervalUpdown.Location = new Point(167, 41);
            PollIntervalUpdown.Maximum = new decimal(new int[] { 900, 0, 0, 0 });
            PollIntervalUpdown.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            PollIntervalUpdown.Name = "PollIntervalUpdown";
            PollIntervalUpdown.Size = new Size(43, 20);
            PollIntervalUpdown.TabIndex = 65;
            PollIntervalUpdown.Value = new decimal(new int[] { 20, 0, 0, 0 });
            // 
            // PollIntervalLabel
            // 
            PollIntervalLabel.AutoSize = true;
            PollIntervalLabel.Location = new Point(6, 41);
            PollIntervalLabel.Name = "PollIntervalLabel";
            PollIntervalLabel.Size = new Size(110, 13);
            PollIntervalLabel.TabIndex = 64;
            PollIntervalLabel.Text = "Min. Poll interval (sec)";
            // 
            // AssociateIntervalUpdown
            // 
            AssociateIntervalUpdown.Location = new Point(167, 15);
            AssociateIntervalUpdown.Maximum = new decimal(new int[] { 900, 0, 0, 0 });
            AssociateIntervalUpdown.Minimum = new decimal(new int[] { 50, 0, 0, 0 });
            AssociateIntervalUpdown.Name = "AssociateIntervalUpdown";
            AssociateIntervalUpdown.Size = new Size(43, 20);
            AssociateIntervalUpdown.TabIndex = 63;
            AssociateIntervalUpdown.Value = new decimal(new int[] { 60, 0, 0, 0 });
            // 
            // AssociateIntervalLabel
            // 
            AssociateIntervalLabel.AutoSize = true;
            AssociateIntervalLabel.Location = new Point(6, 16);
            AssociateIntervalLabel.Name = "AssociateIntervalLabel";
            AssociateIntervalLabel.Size = new Size(116, 13);
            AssociateIntervalLabel.TabIndex = 62;
            AssociateIntervalLabel.Text = "Associate interval (sec)";
            // 
            // labelEslCount
            // 
            labelEslCount.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            labelEslCount.Location = new Point(870, 6);
            labelEslCount.Name = "labelEslCount";
            labelEslCount.Size = new Size(98, 21);
            labelEslCount.TabIndex = 86;
            labelEslCount.Text = "0 of 0";
            labelEslCount.TextAlign = ContentAlignment.MiddleRight;
            // 
            // comboBoxFilterVariable
            // 
            comboBoxFilterVariable.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxFilterVariable.DropDownWidth = 140;
            comboBoxFilterVariable.FormattingEnabled = true;
            comboBoxFilterVariable.Items.AddRange(new object[] {
                "Show All ESLs",
                "Show Linked ESLs",
                "Show Unlinked ESLs",
                "Show Active ESLs",
                "Show Inactive ESLs",
                "Show Active/Linked ESLs"});
            comboBoxFilterVariable.Location = new Point(492, 4);
            comboBoxFilterVariable.Name = "comboBoxFilterVariable";
            comboBoxFilterVariable.Size = new Size(100, 21);
            comboBoxFilterVariable.TabIndex = 88;
            comboBoxFilterVariable.SelectedIndexChanged += new EventHandler(comboBoxFilterVariable_SelectedIndexChanged);
            // 
            // textBoxFilterValue
            // 
            textBoxFilterValue.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            textBoxFilterValue.AutoCompleteSource = AutoCompleteSource.CustomSource;
            textBoxFilterValue.Location = new Point(353, 5);
            textBoxFilterValue.Name = "textBoxFilterValue";
            textBoxFilterValue.Size = new Size(133, 20);
            textBoxFilterValue.TabIndex = 90;
            textBoxFilterValue.TextChanged += new EventHandler(textBoxFilterValue_TextChanged);
            textBoxFilterValue.KeyDown += new KeyEventHandler(textBoxFilterValue_KeyDown);
            // 
            // checkBoxExactMatch
            // 
            checkBoxExactMatch.AutoSize = true;
            checkBoxExactMatch.Location = new Point(600, 7);
            checkBoxExactMatch.Name = "checkBoxExactMatch";
            checkBoxExactMatch.Size = new Size(86, 17);
            checkBoxExactMatch.TabIndex = 96;
            checkBoxExactMatch.Text = "Exact Match";
            checkBoxExactMatch.UseVisualStyleBackColor = true;
            checkBoxExactMatch.CheckedChanged += new EventHandler(checkBoxExactMatch_CheckedChanged);
            // 
            // checkBoxMatchCase
            // 
            checkBoxMatchCase.AutoSize = true;
            checkBoxMatchCase.Location = new Point(692, 7);
            checkBoxMatchCase.Name = "checkBoxMatchCase";
            checkBoxMatchCase.Size = new Size(83, 17);
            checkBoxMatchCase.TabIndex = 97;
            checkBoxMatchCase.Text = "Match Case";
            checkBoxMatchCase.UseVisualStyleBackColor = true;
            checkBoxMatchCase.CheckedChanged += new EventHandler(checkBoxMatchCase_CheckedChanged);
            // 
            // buttonLinkFind
            // 
            buttonLinkFind.Image = (Image)resources.GetObject("buttonLinkFind.Image");
            buttonLinkFind.Location = new Point(325, 4);
            buttonLinkFind.Name = "buttonLinkFind";
            buttonLinkFind.Size = new Size(26, 22);
            buttonLinkFind.TabIndex = 98;
            buttonLinkFind.UseVisualStyleBackColor = true;
            buttonLinkFind.Click += new EventHandler(buttonLinkFind_Click);
            // 
            // HorizontalSplitContainer
            // 
            HorizontalSplitContainer.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            HorizontalSplitContainer.FixedPanel = FixedPanel.Panel2;
            HorizontalSplitContainer.Location = new Point(3, 32);
            HorizontalSplitContainer.Name = "HorizontalSplitContainer";
            HorizontalSplitContainer.Orientation = Orientation.Horizontal;
            HorizontalSplitContainer.Panel1.Controls.Add(lvEslLabels);
            HorizontalSplitContainer.Panel2.Controls.Add(CurrentImageLabel);
            HorizontalSplitContainer.Panel2.Controls.Add(EslActionGroupBox);
            HorizontalSplitContainer.Panel2.Controls.Add(picturePreview);
            HorizontalSplitContainer.Panel2.Controls.Add(labelImageStatus);
            HorizontalSplitContainer.Panel2.Controls.Add(GroupBoxBalancing);
            HorizontalSplitContainer.Panel2.Controls.Add(EslConfigGroupBox);
            HorizontalSplitContainer.Panel2MinSize = 180;
            HorizontalSplitContainer.Size = new Size(965, 561);
            HorizontalSplitContainer.SplitterDistance = 290;
            HorizontalSplitContainer.TabIndex = 100;
            // 
            // lvEslLabels
            // 
            lvEslLabels.Dock = DockStyle.Fill;
            lvEslLabels.GridLines = true;
            lvEslLabels.HideSelection = false;
            lvEslLabels.Location = new Point(0, 0);
            lvEslLabels.Name = "lvEslLabels";
            lvEslLabels.Size = new Size(965, 290);
            lvEslLabels.TabIndex = 9;
            lvEslLabels.UseCompatibleStateImageBehavior = false;
            lvEslLabels.View = View.Details;
            lvEslLabels.VirtualListSize = 100;
            lvEslLabels.VirtualMode = true;
            lvEslLabels.CacheVirtualItems += new CacheVirtualItemsEventHandler(lvEslLabelsCacheVirtualItems);
            lvEslLabels.ColumnClick += new ColumnClickEventHandler(lvEslLabels_ColumnClick);
            lvEslLabels.RetrieveVirtualItem += new RetrieveVirtualItemEventHandler(lvEslLabelsRetrieveVirtualItem);
            lvEslLabels.SelectedIndexChanged += new EventHandler(OnSelectedEslChanged);
            lvEslLabels.VirtualItemsSelectionRangeChanged += new ListViewVirtualItemsSelectionRangeChangedEventHandler(OnEslSelectionRangeChanged);
            lvEslLabels.DoubleClick += new EventHandler(lvEslLabels_DoubleClick);
            lvEslLabels.KeyDown += new KeyEventHandler(lvEslLabels_KeyDown);
            lvEslLabels.MouseClick += new MouseEventHandler(lvEslLabels_MouseClick);
            // 
            // CurrentImageLabel
            // 
            CurrentImageLabel.AutoSize = true;
            CurrentImageLabel.Location = new Point(319, 8);
            CurrentImageLabel.Name = "CurrentImageLabel";
            CurrentImageLabel.Size = new Size(75, 13);
            CurrentImageLabel.TabIndex = 95;
            CurrentImageLabel.Text = "Current image:";
            // 
            // EslActionGroupBox
            // 
            EslActionGroupBox.Controls.Add(buttonLink);
            EslActionGroupBox.Controls.Add(FirmwareUpdateGroupBox);
            EslActionGroupBox.Controls.Add(StartButton);
            EslActionGroupBox.Controls.Add(EslActionComboBox);
            EslActionGroupBox.Controls.Add(SelectActionLabel);
            EslActionGroupBox.Enabled = false;
            EslActionGroupBox.Location = new Point(598, 18);
            EslActionGroupBox.Name = "EslActionGroupBox";
            EslActionGroupBox.Size = new Size(349, 130);
            EslActionGroupBox.TabIndex = 97;
            EslActionGroupBox.TabStop = false;
            // 
            // buttonLink
            // 
            buttonLink.Location = new Point(249, 28);
            buttonLink.Name = "buttonLink";
            buttonLink.Size = new Size(85, 23);
            buttonLink.TabIndex = 85;
            buttonLink.Text = "Link to item";
            buttonLink.UseVisualStyleBackColor = true;
            buttonLink.Click += new EventHandler(buttonLink_Click);
            // 
            // FirmwareUpdateGroupBox
            // 
            FirmwareUpdateGroupBox.Controls.Add(OpenButton);
            FirmwareUpdateGroupBox.Controls.Add(progressBar1);
            FirmwareUpdateGroupBox.Location = new Point(11, 57);
            FirmwareUpdateGroupBox.Name = "FirmwareUpdateGroupBox";
            FirmwareUpdateGroupBox.Size = new Size(323, 56);
            FirmwareUpdateGroupBox.TabIndex = 84;
            FirmwareUpdateGroupBox.TabStop = false;
            FirmwareUpdateGroupBox.Text = "Firmware Update";
            // 
            // OpenButton
            // 
            OpenButton.Location = new Point(254, 19);
            OpenButton.Name = "OpenButton";
            OpenButton.Size = new Size(63, 22);
            OpenButton.TabIndex = 26;
            OpenButton.Text = "...";
            OpenButton.UseVisualStyleBackColor = true;
            OpenButton.Click += new EventHandler(OnFirmwareOpenButtonClicked);
            // 
            // progressBar1
            // 
            progressBar1.Location = new Point(6, 19);
            progressBar1.Name = "progressBar1";
            progressBar1.Size = new Size(233, 22);
            progressBar1.Step = 0;
            progressBar1.TabIndex = 24;
            // 
            // StartButton
            // 
            StartButton.Location = new Point(173, 28);
            StartButton.Name = "StartButton";
            StartButton.Size = new Size(57, 23);
            StartButton.TabIndex = 83;
            StartButton.Text = "Start";
            StartButton.UseVisualStyleBackColor = true;
            StartButton.Click += new EventHandler(OnActionButtonClicked);
            // 
            // EslActionComboBox
            // 
            EslActionComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            EslActionComboBox.FormattingEnabled = true;
            EslActionComboBox.Location = new Point(13, 30);
            EslActionComboBox.Name = "EslActionComboBox";
            EslActionComboBox.Size = new Size(154, 21);
            EslActionComboBox.TabIndex = 78;
            EslActionComboBox.TabStop = false;
            EslActionComboBox.SelectedIndexChanged += new EventHandler(EslActionComboBox_SelectedIndexChanged);
            // 
            // SelectActionLabel
            // 
            SelectActionLabel.AutoSize = true;
            SelectActionLabel.Location = new Point(11, 11);
            SelectActionLabel.Name = "SelectActionLabel";
            SelectActionLabel.Size = new Size(72, 13);
            SelectActionLabel.TabIndex = 79;
            SelectActionLabel.Text = "Select action:";
            // 
            // picturePreview
            // 
            picturePreview.BorderStyle = BorderStyle.FixedSingle;
            picturePreview.Location = new Point(322, 24);
            picturePreview.Name = "picturePreview";
            picturePreview.Size = new Size(266, 227);
            picturePreview.SizeMode = PictureBoxSizeMode.StretchImage;
            picturePreview.TabIndex = 96;
            picturePreview.TabStop = false;
            // 
            // labelImageStatus
            // 
            labelImageStatus.AutoSize = true;
            labelImageStatus.BackColor = Color.Transparent;
            labelImageStatus.Font = new Font("Arial Narrow", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            labelImageStatus.ImageAlign = ContentAlignment.MiddleLeft;
            labelImageStatus.Location = new Point(396, 7);
            labelImageStatus.Name = "labelImageStatus";
            labelImageStatus.Size = new Size(0, 16);
            labelImageStatus.TabIndex = 99;
            // 
            // GroupBoxBalancing
            // 
            GroupBoxBalancing.Controls.Add(label1);
            GroupBoxBalancing.Controls.Add(checkBoxRoaming);
            GroupBoxBalancing.Controls.Add(checkBoxBalancing);
            GroupBoxBalancing.Controls.Add(comboBoxBalancingInterval);
            GroupBoxBalancing.Controls.Add(labelInterval);
            GroupBoxBalancing.Controls.Add(dateTimePicker);
            GroupBoxBalancing.Controls.Add(buttonBalanceNow);
            GroupBoxBalancing.Location = new Point(598, 154);
            GroupBoxBalancing.Name = "GroupBoxBalancing";
            GroupBoxBalancing.Size = new Size(348, 97);
            GroupBoxBalancing.TabIndex = 98;
            GroupBoxBalancing.TabStop = false;
            GroupBoxBalancing.Text = "Load balancing / Roaming";
            // 
            // checkBoxRoaming
            // 
            checkBoxRoaming.AutoSize = true;
            checkBoxRoaming.Location = new Point(11, 58);
            checkBoxRoaming.Name = "checkBoxRoaming";
            checkBoxRoaming.Size = new Size(250, 17);
            checkBoxRoaming.TabIndex = 10;
            checkBoxRoaming.Text = "Roaming (LAN Id must be set on EBS and ESL)";
            checkBoxRoaming.UseVisualStyleBackColor = true;
            checkBoxRoaming.CheckedChanged += new EventHandler(checkBoxRoaming_CheckedChanged);
            // 
            // checkBoxBalancing
            // 
            checkBoxBalancing.AutoSize = true;
            checkBoxBalancing.Location = new Point(11, 26);
            checkBoxBalancing.Name = "checkBoxBalancing";
            checkBoxBalancing.Size = new Size(64, 17);
            checkBoxBalancing.TabIndex = 9;
            checkBoxBalancing.Text = "Daily at:";
            checkBoxBalancing.UseVisualStyleBackColor = true;
            checkBoxBalancing.CheckedChanged += new EventHandler(checkBoxBalancing_CheckedChanged);
            // 
            // comboBoxBalancingInterval
            // 
            comboBoxBalancingInterval.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxBalancingInterval.FormattingEnabled = true;
            comboBoxBalancingInterval.Items.AddRange(new object[] {
                "6h",
                "12h",
                "24h"});
            comboBoxBalancingInterval.Location = new Point(212, 23);
            comboBoxBalancingInterval.Name = "comboBoxBalancingInterval";
            comboBoxBalancingInterval.Size = new Size(49, 21);
            comboBoxBalancingInterval.TabIndex = 8;
            comboBoxBalancingInterval.SelectedIndexChanged += new EventHandler(comboBoxBalancingInterval_SelectedIndexChanged);
            // 
            // labelInterval
            // 
            labelInterval.Location = new Point(164, 23);
            labelInterval.Name = "labelInterval";
            labelInterval.Size = new Size(66, 21);
            labelInterval.TabIndex = 5;
            labelInterval.Text = "Interval:";
            labelInterval.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // dateTimePicker
            // 
            dateTimePicker.Format = DateTimePickerFormat.Time;
            dateTimePicker.Location = new Point(85, 24);
            dateTimePicker.Name = "dateTimePicker";
            dateTimePicker.ShowUpDown = true;
            dateTimePicker.Size = new Size(74, 20);
            dateTimePicker.TabIndex = 2;
            dateTimePicker.Value = new DateTime(2014, 8, 15, 0, 0, 0, 0);
            dateTimePicker.ValueChanged += new EventHandler(dateTimePicker_ValueChanged);
            // 
            // buttonBalanceNow
            // 
            buttonBalanceNow.Location = new Point(292, 23);
            buttonBalanceNow.Name = "buttonBalanceNow";
            buttonBalanceNow.Size = new Size(47, 23);
            buttonBalanceNow.TabIndex = 0;
            buttonBalanceNow.Text = "Now!";
            buttonBalanceNow.UseVisualStyleBackColor = true;
            buttonBalanceNow.Click += new EventHandler(buttonBalanceNow_Click);
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Arial Narrow", 8.25F, FontStyle.Italic, GraphicsUnit.Point, ((byte)(0)));
            label1.Location = new Point(27, 76);
            label1.Name = "label1";
            label1.Size = new Size(170, 15);
            label1.TabIndex = 11;
            label1.Text = "(Requires firmware IxxV0164 or higher)";
            // 
            // EslLabelForm
            // 
            this.Controls.Add(HorizontalSplitContainer);
            this.Controls.Add(buttonLinkFind);
            this.Controls.Add(checkBoxMatchCase);
            this.Controls.Add(checkBoxExactMatch);
            this.Controls.Add(textBoxFilterValue);
            this.Controls.Add(comboBoxFilterVariable);
            this.Controls.Add(labelEslCount);
            this.Controls.Add(ShowComboBox);
            this.Name = "EslLabelForm";
            this.Size = new Size(982, 596);
            this.Load += new EventHandler(OnFormLoaded);
            EslConfigGroupBox.ResumeLayout(false);
            EslConfigGroupBox.PerformLayout();
            ((ISupportInitialize)PollInfoRatioUpDown).EndInit();
            ((ISupportInitialize)PollTimeOutUpDown).EndInit();
            ((ISupportInitialize)PollIntervalUpdown).EndInit();
            ((ISupportInitialize)AssociateIntervalUpdown).EndInit();
            HorizontalSplitContainer.Panel1.ResumeLayout(false);
            HorizontalSplitContainer.Panel2.ResumeLayout(false);
            HorizontalSplitContainer.Panel2.PerformLayout();
            ((ISupportInitialize)HorizontalSplitContainer).EndInit();
            HorizontalSplitContainer.ResumeLayout(false);
            EslActionGroupBox.ResumeLayout(false);
            EslActionGroupBox.PerformLayout();
            FirmwareUpdateGroupBox.ResumeLayout(false);
            ((ISupportInitialize)picturePreview).EndInit();
            GroupBoxBalancing.ResumeLayout(false);
            GroupBoxBalancing.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

}
