/*
 * A Windows Forms dialog for factory-line work on electronic shelf labels: it deactivates labels
 * in a MAC range, queues IEEE address changes, and runs radio (LQI), display and battery checks.
 * Work arrives two ways. Network poll and command events feed the PollEvent* and command handlers.
 * Barcode scanners on checked serial ports feed serialPort_DataReceived, which routes each scanned
 * line by its length to one of the SerialPort_* handlers. Both paths share the counters, the
 * BatteryLow set and ChangeAddressQueue, and report through AddLine and UpdateResults, which
 * marshal to the UI thread. The static network events are subscribed in the constructor and must
 * be removed on closing.
 */
using Newtonsoft.Json;
using Mivanix.EslControl;
using Mivanix.EslControl.Languages;
using Mivanix.EslControl.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace EslServer
{
  internal class DeactivateBox : Form
  {
    /// <summary>
    /// Variant comparisons are made on the variant value ANDed with this mask, so two variants that
    /// differ only outside these bits count as the same test variant.
    /// </summary>
    private const int VariantMask = (int)(EslVariant.VARIANT_MASK | EslVariant.FEATURE_MASK);
    /// <summary>
    /// Keyed by the MAC's Int64 value; the count of keys is the "Battery NG" figure. Entries loaded
    /// from the link table in the constructor have null labels; entries added during polling hold
    /// the polling label.
    /// </summary>
    private SortedList<ulong, EslLabel> BatteryLow = new SortedList<ulong, EslLabel>();
    private int DeactivatedESLs;
    private int ChangedAddresses;
    private int DisplayPassed;
    private int DisplayFailed;
    private int LqiPassed;
    private int LqiFailed;
    /// <summary>
    /// Holds the most recent line read from a scanner; the SerialPort_* handlers parse it instead
    /// of taking it as a parameter.
    /// </summary>
    private string LastScannerLine;
    /// <summary>
    /// Indices match SerialPortCheckedListBox items one to one, because Init_SerialEnumerator fills
    /// both in the same loop; Start_SerialPorts relies on this to open the checked ports.
    /// </summary>
    private List<SerialPort> serialPorts = new List<SerialPort>();
    /// <summary>
    /// Address changes scanned for labels that are not yet in the network list, keyed by the old
    /// MAC's Int64 ANDed with 268435455. PollEventChangeMacAddress consumes an entry when a label
    /// with a matching masked MAC polls.
    /// </summary>
    private Dictionary<ulong, MAC_Address> ChangeAddressQueue = new Dictionary<ulong, MAC_Address>();
    private bool DeactivateStarted;
    private bool DisplayTestStarted;
    private bool BatteryTestStarted;
    private EslVariant FactoryTestVariant;
    private IContainer components;
    private Button startDeactivateButton;
    private TextBox textBoxDeactivated;
    private CheckBox checkBoxAddressRange;
    private TextBox textBoxRangeStartAddress;
    private Label label;
    private TextBox textBoxRangeEndAddress;
    private GroupBox groupBox1;
    private GroupBox groupBoxSerialPorts;
    private GroupBox groupBox3;
    private RichTextBox richTextBoxTestResults;
    private TextBox textBoxAddressChanged;
    private Label labelRadioOk;
    private Label labelDeactivated;
    private Label labelAddressChanged;
    private TextBox textBoxLqiPassed;
    private Label labelMinRf;
    private TextBox textBoxMinLQI;
    private TextBox textBoxScanner;
    private Button buttonStartComm;
    private Button buttonStopComm;
    private CheckedListBox SerialPortCheckedListBox;
    private Button stopDeactivateButton;
    private CheckBox checkBoxDisplayTest;
    private TextBox textBoxDisplayFailed;
    private Label labelDisplayOk;
    private TextBox textBoxDisplayPassed;
    private Label labelDisplayNg;
    private Label labelRadioFailed;
    private TextBox textBoxLqiFailed;
    private TextBox textBoxBattFailed;
    private Label labelBattNG;
    private Label labelTemplateVariant;
    private ComboBox comboBoxFactoryTestVariant;
    private Label labelDash;
    private CheckBox checkBoxBatteryTest;

    public DeactivateBox()
    {
      this.InitializeComponent();
      this.DeactivatedESLs = 0;
      this.ChangedAddresses = 0;
      this.DisplayPassed = 0;
      this.DisplayFailed = 0;
      this.LqiPassed = 0;
      this.LqiFailed = 0;
      this.BatteryLow.Clear();
      this.LastScannerLine = "";
      this.DeactivateStarted = false;
      this.DisplayTestStarted = false;
      this.BatteryTestStarted = false;
      // Rebuilds the counters from the persisted links. Column 0 is the link code and column 2 is
      // the MAC text. "BILQ" counts a radio failure, "BIBL" marks a battery failure, any other
      // four-character code except "BRET" counts a display failure, and a three-character code
      // starting with "B" counts a radio pass. A MAC listed twice as "BIBL" makes SortedList.Add
      // throw, which leaves the constructor.
      foreach (DataRow row in DatabaseHelper.ReloadLinks().Rows)
      {
        object[] itemArray = row.ItemArray;
        string str = (string) itemArray[0];
        if (str.Equals("BILQ"))
          ++this.LqiFailed;
        else if (str.Equals("BIBL"))
          this.BatteryLow.Add(new MAC_Address((string) itemArray[2]).Int64, (EslLabel) null);
        else if (str.Length == 4 && !str.Equals("BRET") && !str.Equals("BILQ"))
          ++this.DisplayFailed;
        else if (str.Length == 3 && str.StartsWith("B"))
          ++this.LqiPassed;
      }
      this._UpdateResults();
      this.Init_SerialEnumerator();
      // These are static events, so the controller keeps a reference to this form until
      // DeactivateFormClosing removes the handlers.
      EslNetworkController.EslPollEvent += new EslNetworkController.EslPollDelegate(this.EslDeactivateBox_EslPollEvent);
      EslNetworkController.EslCommandEvent += new EslNetworkController.EslCommandDelegate(this.EslDeactivateBox_EslCommandEvent);
      this.checkBoxDisplayTest.Enabled = Settings.Default.DisplayTestEnabled;
      this.checkBoxBatteryTest.Enabled = Settings.Default.DisplayTestEnabled;
      this.textBoxMinLQI.Text = string.Format("{0}", Settings.Default.RfTestMinLQI);
      // The saved range strings may fail MAC parsing; that only leaves the text boxes empty, and
      // the error is logged.
      try
      {
        this.textBoxRangeStartAddress.Text = new MAC_Address(Settings.Default.DeactivateRangeStart).ToString();
        this.textBoxRangeEndAddress.Text = new MAC_Address(Settings.Default.DeactivateRangeEnd).ToString();
      }
      catch (Exception ex)
      {
        EslController.LogException("DeactivateBox init, start/end address failed: " + ex.Message);
      }
      string[] names = Enum.GetNames(typeof (EslVariants));
      Array.Sort<string>(names);
      this.comboBoxFactoryTestVariant.DataSource = names;
      try
      {
        // The variant is derived from the saved range start. Primary-battery variants lock out
        // deactivation, and comboBoxFactoryTestVariant_SelectedIndexChanged applies the same rule
        // when the variant changes later.
        this.FactoryTestVariant = EslNetworkController.EslVariantByAddress(new MAC_Address(Settings.Default.DeactivateRangeStart));
        if (EslVariantInfo.Info(this.FactoryTestVariant).BatteryType == BatteryType.Primary)
        {
          this.checkBoxAddressRange.Enabled = false;
          this.startDeactivateButton.Enabled = false;
          this.textBoxRangeStartAddress.Enabled = false;
          this.textBoxRangeEndAddress.Enabled = false;
        }
      }
      catch (Exception ex)
      {
        EslController.LogException("DeactivateBox init, disabling deactivate buttons for powered ESLs failed: " + ex.Message);
      }
      // The selection is set before the handler is attached, so restoring the saved variant does
      // not rewrite the saved range. If the name is not found, the fallback to index 0 runs after
      // attaching, so that case does fire the handler and stores the range for the first variant.
      this.comboBoxFactoryTestVariant.SelectedIndex = this.comboBoxFactoryTestVariant.FindStringExact(this.FactoryTestVariant.ToString());
      this.comboBoxFactoryTestVariant.SelectedIndexChanged += new EventHandler(this.comboBoxFactoryTestVariant_SelectedIndexChanged);
      if (this.comboBoxFactoryTestVariant.SelectedIndex < 0)
        this.comboBoxFactoryTestVariant.SelectedIndex = 0;
      this.SetUIStrings();
    }

    public void SetUIStrings()
    {
      this.Text = Strings.TitleDeactivate;
      this.groupBox1.Text = Strings.GroupBoxDeactivate;
      this.checkBoxAddressRange.Text = Strings.CheckBoxAddressRange;
      this.startDeactivateButton.Text = Strings.ButtonStart;
      this.groupBoxSerialPorts.Text = Strings.ComboBoxSerialPort;
      this.buttonStartComm.Text = Strings.ButtonStart;
      this.buttonStopComm.Text = Strings.ButtonStop;
    }

    private void DeactivateFormClosing(object sender, FormClosingEventArgs e)
    {
      // Removing the handlers keeps later controller events from reaching a closed form. Ports are
      // closed one by one so that a failure on one port does not stop the rest.
      EslNetworkController.EslPollEvent -= new EslNetworkController.EslPollDelegate(this.EslDeactivateBox_EslPollEvent);
      EslNetworkController.EslCommandEvent -= new EslNetworkController.EslCommandDelegate(this.EslDeactivateBox_EslCommandEvent);
      foreach (SerialPort serialPort in this.serialPorts)
      {
        try
        {
          if (serialPort.IsOpen)
            serialPort.Close();
        }
        catch (Exception ex)
        {
          EslController.LogException("DeactivateForm, closing serial ports failed: " + ex.Message);
        }
      }
    }

    /// <summary>
    /// Poll events fan out to every active mode in turn. One poll can deactivate a label and also
    /// be counted by the display and battery tests. The address queue is checked last and only when
    /// it holds entries.
    /// </summary>
    private void EslDeactivateBox_EslPollEvent(EslBaseStation ebs, EslEventArgs args)
    {
      if (this.DeactivateStarted)
        this.PollEventDeactivate(args);
      if (Settings.Default.DisplayTestEnabled && this.DisplayTestStarted)
        this.PollEventDisplayTest(args);
      if (Settings.Default.DisplayTestEnabled && this.BatteryTestStarted)
        this.PollEventBatteryTest(args);
      if (this.ChangeAddressQueue.Count <= 0)
        return;
      this.PollEventChangeMacAddress(args);
    }

    private void PollEventDeactivate(EslEventArgs args)
    {
      // The range is re-read from the text boxes on every poll. Labels are skipped when the range
      // check is on and either bound is invalid or the MAC lies outside the inclusive range.
      // Labels whose version has 'A' as its second character are also skipped;
      // SerialPort_BoxTesting reports these as bootloader mode.
      MAC_Address rangeStart = new MAC_Address(this.textBoxRangeStartAddress.Text);
      MAC_Address rangeEnd = new MAC_Address(this.textBoxRangeEndAddress.Text);
      if (this.checkBoxAddressRange.Checked && (!rangeStart.IsValid || !rangeEnd.IsValid || (args.esl.MAC.Int64 < rangeStart.Int64 || args.esl.MAC.Int64 > rangeEnd.Int64)) || (!string.IsNullOrEmpty(args.esl.Version) && args.esl.Version[1] == 'A'))
        return;
      // While the display test runs, a label reaching deactivation is counted as a display pass.
      // The deactivation count itself rises later, in EslDeactivateBox_EslCommandEvent, once the
      // reset command completes with status Deactivated.
      if (Settings.Default.DisplayTestEnabled && this.DisplayTestStarted)
      {
        ++this.DisplayPassed;
        this.UpdateResults();
      }
      args.esl.RequestReset(EslResetType.eslReset);
    }

    private void PollEventDisplayTest(EslEventArgs args)
    {
      string str = args.esl.MAC.ToString();
      // Only labels that have sent info, carry a factory MAC and match the selected test variant
      // under VariantMask are handled.
      if (!args.esl.HasInfo || !args.esl.MAC.IsFactoryMac || ((int) args.esl.Variant & VariantMask) != ((int) this.FactoryTestVariant & VariantMask))
        return;
      string path = System.IO.Path.Combine(Settings.Default.TemplateFolder, Settings.Default.DefaultTemplateFile);
      EslImgLayout eslImgLayout = (EslImgLayout) null;
      try
      {
        EslLink eslLink = new EslLink(args.esl.Variant);
        eslImgLayout = new EslImgLayout(path, (object[]) null, eslLink);
        // The default template must contain a template that fits this variant, checked by
        // FindMatchingTestTemplate; otherwise the label is left alone. An exception here is only
        // logged, and processing continues to the link checks.
        if (eslImgLayout.Templates == null || eslImgLayout.Templates.Count == 0 || !this.FindMatchingTestTemplate(eslImgLayout, eslLink))
          return;
      }
      catch (Exception ex)
      {
        EslController.LogException("DisplayTest exception: " + ex.Message);
      }
      DataTable linkTable = DatabaseHelper.LinkTable;
      string csvPath = System.IO.Path.Combine(Settings.Default.InputFolder, "link_" + str + ".csv");
      if (linkTable == null)
        return;
      // A label is handled only if it has no link row, or its row is "BILQ", and no link_<MAC>.csv
      // is waiting in the input folder. Labels that already passed or failed another stage are not
      // re-tested.
      if ((!linkTable.Rows.Contains(str) || linkTable.Rows.Find(str)[0].Equals("BILQ")) && !File.Exists(csvPath))
      {
        int? lqi = args.esl.lqi;
        decimal? nullable1 = lqi.HasValue ? new decimal?((decimal) lqi.GetValueOrDefault()) : new decimal?();
        decimal rfTestMinLqi = Settings.Default.RfTestMinLQI;
        // The test passes when the LQI is present and at least the configured minimum, and the
        // label is not on mains or charging. A null LQI counts as a fail because HasValue is
        // false. For example, with a minimum of 50, an LQI of 62 passes and 49 does not.
        if ((nullable1.GetValueOrDefault() >= rfTestMinLqi & nullable1.HasValue) && args.esl.BatteryStatus != BatteryLevels.MainsConnected && args.esl.BatteryStatus != BatteryLevels.Charging)
        {
          ++this.LqiPassed;
          // A label previously stored as "BILQ" moves from the failed count to the passed count,
          // so the two totals stay consistent with the link table.
          if (linkTable.Rows.Contains(str) && linkTable.Rows.Find(str)[0].Equals("BILQ"))
            --this.LqiFailed;
          this.UpdateResults();
          EslLink.LinkEsl(args.esl.Variant == EslVariant.IL0015 ? "B0C" : "B0S", new EslVariant?(args.esl.Variant), args.esl.MAC, (string) null, false);
          this.AddLine(false, str + " Started (LQI: " + args.esl.lqi + ")", Color.Green);
          return;
        }
        // Labels that miss the LQI while on battery are ignored and can pass on a later poll. Only
        // labels reporting mains or charging reach the code below, which marks them as low battery
        // and links them with "BIBL".
        if (args.esl.BatteryStatus != BatteryLevels.MainsConnected && args.esl.BatteryStatus != BatteryLevels.Charging)
          return;
        if (!this.BatteryLow.ContainsKey(args.esl.MAC.Int64))
          this.BatteryLow.Add(args.esl.MAC.Int64, args.esl);
        this.UpdateResults();
        EslLink.LinkEsl("BIBL", new EslVariant?(args.esl.Variant), args.esl.MAC, (string) null, false);
        this.AddLine(false, str + " Battery Low! (LQI: " + args.esl.lqi + ")", Color.Red);
      }
    }

    private void PollEventBatteryTest(EslEventArgs args)
    {
      string str = args.esl.MAC.ToString();
      EslLabel esl = args.esl;
      // Skipped when the variant does not match, the version is empty, the version has 'A' as its
      // second character, or the MAC is already in BatteryLow. Because of the last check, each
      // label is added and reported at most once.
      if (((int) args.esl.Variant & VariantMask) != ((int) this.FactoryTestVariant & VariantMask) || string.IsNullOrEmpty(esl.Version) || esl.Version[1] == 'A' || this.BatteryLow.ContainsKey(esl.MAC.Int64))
        return;
      float? batteryVoltage;
      // Four characters of Version starting at index 4 are compared as text, so Version needs at
      // least eight characters. Versions below "0169" use a 2.83 V limit and the rest use 2.9 V.
      // For example, 2.85 V fails under "0170" but passes under "0150".
      if (esl.Version.Substring(4, 4).CompareTo("0169") < 0)
      {
        batteryVoltage = esl.BatteryVoltage;
        float num = 2.83f;
        if (batteryVoltage.GetValueOrDefault() < num & batteryVoltage.HasValue)
        {
          this.AddLine(false, str + " Battery Low! (" + esl.BatteryVoltage + "V)", Color.Red);
          this.BatteryLow.Add(args.esl.MAC.Int64, args.esl);
          this.UpdateResults();
          return;
        }
      }
      if (esl.Version.Substring(4, 4).CompareTo("0169") >= 0)
      {
        batteryVoltage = esl.BatteryVoltage;
        float num = 2.9f;
        if (batteryVoltage.GetValueOrDefault() < num & batteryVoltage.HasValue)
        {
          this.AddLine(false, str + " Battery Low! (" + esl.BatteryVoltage + "V)", Color.Red);
          this.BatteryLow.Add(args.esl.MAC.Int64, args.esl);
          this.UpdateResults();
          return;
        }
      }
      // A label that passes the voltage limit is still marked low when its reported battery status
      // is Empty.
      if (!((BatteryLevels?) esl.BatteryStatus).HasValue || esl.BatteryStatus != BatteryLevels.Empty)
        return;
      this.AddLine(false, str + " Battery Low! (" + esl.BatteryVoltage + "V)", Color.Red);
      this.BatteryLow.Add(args.esl.MAC.Int64, args.esl);
      this.UpdateResults();
    }

    private void PollEventChangeMacAddress(EslEventArgs args)
    {
      MAC_Address mac = args.esl.MAC;
      // The lookup applies the same mask as SerialPort_ChangeMacAddress, so a queued entry matches
      // however the bits outside the mask differ. The polling label is then read from EslList by
      // its full MAC.
      if (!this.ChangeAddressQueue.ContainsKey(mac.Int64 & 268435455UL))
        return;
      MAC_Address newMac = this.ChangeAddressQueue[mac.Int64 & 268435455UL];
      EslNetworkController.EslList[mac.Int64].RequestAddressChange(newMac);
      this.ChangeAddressQueue.Remove(mac.Int64 & 268435455UL);
      // The MAC is read back from the list entry after the request, so the logged text shows the
      // address as the list holds it.
      MAC_Address currentMac = EslNetworkController.EslList[mac.Int64].MAC;
      this.AddLine(false, currentMac.ToString() + " -> " + newMac.ToString() + " Queued", Color.DarkGreen);
    }

    /// <summary>
    /// Returns true on the first template whose Variant text contains the link's short variant
    /// name. Failing that, it returns true on the first template whose known variant has the same
    /// height and width as the label's. An exception while looking up one template's info is logged
    /// and the loop moves on to the next template.
    /// </summary>
    private bool FindMatchingTestTemplate(EslImgLayout imgLayout, EslLink link)
    {
      bool flag = false;
      foreach (EslTemplate template in imgLayout.Templates)
      {
        if (template.Variant.IndexOf(link.eVariant.ToShortString()) >= 0)
        {
          flag = true;
          break;
        }
        try
        {
          VariantInfo templateInfo = EslVariantInfo.Info(template.Variant);
          VariantInfo linkInfo = EslVariantInfo.Info(link.eVariant);
          if (templateInfo.Variant != EslVariant.UNKNOWN && linkInfo.Variant != EslVariant.UNKNOWN && (templateInfo.Height == linkInfo.Height && templateInfo.Width == linkInfo.Width))
          {
            flag = true;
            break;
          }
        }
        catch (Exception ex)
        {
          EslController.LogException("DisplayTest VariantInfo check exception: " + ex.Message);
        }
      }
      return flag;
    }

    /// <summary>
    /// Uses Invoke, so a caller on a serial or network thread waits until the line has been
    /// appended on the UI thread.
    /// </summary>
    private void AddLine(bool clearbox, string line, Color color)
    {
      if (this.InvokeRequired)
      {
        this.Invoke(new DeactivateBox.AddLineDelegate(this.AddLine), clearbox, line, color);
      }
      else
      {
        if (clearbox)
          this.richTextBoxTestResults.Clear();
        this.richTextBoxTestResults.SelectionFont = new Font("Courier New", 10f, FontStyle.Bold);
        this.richTextBoxTestResults.SelectionColor = color;
        this.richTextBoxTestResults.AppendText(line + "\n");
        this.richTextBoxTestResults.ScrollToCaret();
      }
    }

    private void EslDeactivateBox_EslCommandEvent(EslBaseStation ebs, EslEventArgs args)
    {
      // Only completed commands matter. A completed command with status Deactivated or ChgAddrCmd
      // updates its counter. After an address change, a label that already has a link is relinked
      // with a null code and the final flag set, as is done for "BRET" in SerialPort_DisplayTest.
      if (!args.CommandCompleted)
        return;
      if (args.esl.Status == EslStatus.Deactivated)
      {
        ++this.DeactivatedESLs;
        this.AddLine(false, args.esl.MAC + " Deactivated", Color.Green);
        this.UpdateResults();
      }
      else
      {
        if (args.esl.Status != EslStatus.ChgAddrCmd)
          return;
        this.AddLine(false, args.esl.MAC + " Address changed", Color.Green);
        ++this.ChangedAddresses;
        this.UpdateResults();
        if (!DatabaseHelper.IndexedLinksByMac.ContainsKey(args.esl.MAC.Int64))
          return;
        EslLink.LinkEsl((string) null, new EslVariant?(), args.esl.MAC, (string) null, true);
      }
    }

    private void startDeactivateButton_Click(object sender, EventArgs e)
    {
      // Deactivation starts only after the user answers Yes. The range is then locked and saved in
      // upper case, so the next session restores it.
      if (MessageBox.Show(Strings.WarningDeactivateMessage, Strings.MessageWarning, MessageBoxButtons.YesNo) != DialogResult.Yes)
        return;
      this.DeactivateStarted = true;
      this.startDeactivateButton.Enabled = false;
      this.stopDeactivateButton.Enabled = true;
      this.checkBoxAddressRange.Enabled = false;
      this.textBoxRangeStartAddress.Enabled = false;
      this.textBoxRangeEndAddress.Enabled = false;
      Settings.Default.DeactivateRangeStart = this.textBoxRangeStartAddress.Text.ToUpper();
      Settings.Default.DeactivateRangeEnd = this.textBoxRangeEndAddress.Text.ToUpper();
      Settings.Default.Save();
    }

    private void stopDeactivateButton_Click(object sender, EventArgs e)
    {
      // Restores the controls without checking the variant's battery type.
      this.DeactivateStarted = false;
      this.startDeactivateButton.Enabled = true;
      this.stopDeactivateButton.Enabled = false;
      this.checkBoxAddressRange.Enabled = true;
      this.textBoxRangeStartAddress.Enabled = true;
      this.textBoxRangeEndAddress.Enabled = true;
    }

    private void checkBoxAddressRange_Click(object sender, EventArgs e)
    {
      this.textBoxRangeStartAddress.Enabled = this.checkBoxAddressRange.Checked;
      this.textBoxRangeEndAddress.Enabled = this.checkBoxAddressRange.Checked;
    }

    /// <summary>
    /// Runs on the serial port's event thread, so every UI update goes through AddLine, UpdateText
    /// or UpdateResults. The reply byte sequences are built fresh for each line. ReadLine stops at
    /// "\r", the NewLine set in Init_SerialEnumerator.
    /// </summary>
    private void serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
    {
      byte[] ack = new byte[1]{ (byte) 6 };
      byte[] nak = new byte[1]{ (byte) 17 };
      byte[] error = new byte[3]
      {
        (byte) 27,
        (byte) 69,
        (byte) 13
      };
      byte[] laserOff = new byte[3]
      {
        (byte) 27,
        (byte) 89,
        (byte) 13
      };
      byte[] boxPrefix = new byte[12]
      {
        (byte) 27,
        (byte) 77,
        (byte) 52,
        (byte) 81,
        (byte) 120,
        (byte) 81,
        (byte) 120,
        (byte) 81,
        (byte) 120,
        (byte) 55,
        (byte) 69,
        (byte) 13
      };
      try
      {
        SerialPort port = (SerialPort) sender;
        this.LastScannerLine = port.ReadLine();
        // The order of tests matters. A 15-character line with 'A' or 'B' at index 4 is treated as
        // a box test even while the display test runs. Only lines matching none of the earlier
        // lengths reach the display test. Any exception, such as a short line, is only logged.
        if (this.LastScannerLine.Length == 3 || this.LastScannerLine.Length == 7)
          this.SerialPort_SetBoxNumberPrefix(ack, boxPrefix, port);
        else if ((this.LastScannerLine.Length == 12 || this.LastScannerLine.Length == 15) && (this.LastScannerLine[4] == 'A' || this.LastScannerLine[4] == 'B'))
          this.SerialPort_BoxTesting(ack, nak, error, laserOff, port);
        else if (this.LastScannerLine.Length == 19 || this.LastScannerLine.Length == 22 || (this.LastScannerLine.Length == 25 || this.LastScannerLine.Length == 35))
          this.SerialPort_ChangeMacAddress(ack, port);
        else if (this.LastScannerLine.Length >= 14 && Settings.Default.DisplayTestEnabled && this.DisplayTestStarted)
          this.SerialPort_DisplayTest(ack, nak, error, port);
      }
      catch (Exception ex)
      {
        EslController.LogException("Serial Data Received: " + ex.Message);
      }
    }

    private void SerialPort_SetBoxNumberPrefix(byte[] Ack, byte[] Box_Prefix, SerialPort SerialPort)
    {
      // Bytes 4, 6 and 8 of the prefix sequence are overwritten with the last three characters of
      // the line, the box number. For "BOX123" that gives '1', '2' and '3'. The caller's array is
      // changed in place.
      Thread.Sleep(10);
      SerialPort.Write(Ack, 0, Ack.Length);
      Box_Prefix[4] = (byte) this.LastScannerLine[this.LastScannerLine.Length - 3];
      Box_Prefix[6] = (byte) this.LastScannerLine[this.LastScannerLine.Length - 2];
      Box_Prefix[8] = (byte) this.LastScannerLine[this.LastScannerLine.Length - 1];
      SerialPort.Write(Box_Prefix, 0, Box_Prefix.Length);
      this.AddLine(false, "Box changed to: " + this.LastScannerLine.Substring(this.LastScannerLine.Length - 3), Color.Green);
    }

    private void SerialPort_BoxTesting(byte[] Ack, byte[] Nak, byte[] Error, byte[] LaserOff, SerialPort SerialPort)
    {
      string boxNumber = this.LastScannerLine.Substring(0, 3);
      // The first three characters are the box number, and index 4 chooses the prefix: 'A' gives
      // "00124B" and otherwise "3889DC". A 12-character line pads its seven characters from index
      // 5 with "000", and a 15-character line uses ten characters, so both give 16 hex digits. For
      // example, "001 A1234567" gives "00124B0001234567".
      string macText = !(this.LastScannerLine.Length == 12) ? (!(this.LastScannerLine[4] == 'A') ? "3889DC" + this.LastScannerLine.Substring(5, 10).ToUpper() : "00124B" + this.LastScannerLine.Substring(5, 10).ToUpper()) : (!(this.LastScannerLine[4] == 'A') ? "3889DC000" + this.LastScannerLine.Substring(5, 7).ToUpper() : "00124B000" + this.LastScannerLine.Substring(5, 7).ToUpper());
      MAC_Address macAddress = new MAC_Address(macText);
      Thread.Sleep(10);
      string testResult;
      EslVariant key;
      // Invalid MACs and MACs with no known variant get the NAK sequence and are not logged to the
      // results file or linked.
      if (!macAddress.IsValid || (key = EslNetworkController.EslVariantByAddress(macAddress)) == EslVariant.UNKNOWN)
      {
        this.AddLine(false, boxNumber + " " + macText + " Invalid MAC (ignored)", Color.Orange);
        SerialPort.Write(Nak, 0, Nak.Length);
        SerialPort.Write(Error, 0, Error.Length);
        SerialPort.Write(Error, 0, Error.Length);
        SerialPort.Write(LaserOff, 0, LaserOff.Length);
      }
      else if (macAddress.IsValid)
      {
        if (EslNetworkController.EslList.ContainsKey(macAddress.Int64))
        {
          EslLabel esl = EslNetworkController.EslList[macAddress.Int64];
          float? batteryVoltage = esl.BatteryVoltage;
          // A label passes only if its version is non-empty, its second character is not 'A' (65),
          // four characters from index 4 are at least "0074", and its voltage is not below 3 V. A
          // missing voltage does not count as low.
          bool batteryLow = batteryVoltage.GetValueOrDefault() < 3f & batteryVoltage.HasValue;
          if (!string.IsNullOrEmpty(esl.Version) && (int) esl.Version[1] != 65 && esl.Version.Substring(4, 4).CompareTo("0074") >= 0 && !batteryLow)
          {
            testResult = "OK";
            SerialPort.Write(Ack, 0, Ack.Length);
          }
          else
          {
            if (string.IsNullOrEmpty(esl.Version))
              testResult = "No info received";
            else if (esl.Version[1] == 'A')
              testResult = "Bootloader mode (" + esl.Version + ")";
            else if (esl.Version.Substring(4, 4).CompareTo("0074") < 0)
              testResult = "Outdated firmware (" + esl.Version + ")";
            else if (batteryLow)
              testResult = "Battery low (" + esl.BatteryVoltage + ")";
            else
              testResult = "Unknown";
            SerialPort.Write(Nak, 0, Nak.Length);
            SerialPort.Write(Error, 0, Error.Length);
            SerialPort.Write(LaserOff, 0, LaserOff.Length);
          }
        }
        else
        {
          testResult = "Inactive";
          SerialPort.Write(Nak, 0, Nak.Length);
          SerialPort.Write(Error, 0, Error.Length);
          SerialPort.Write(LaserOff, 0, LaserOff.Length);
        }
        if (testResult.Equals("OK"))
          this.AddLine(false, boxNumber + " " + macText + " " + testResult, Color.Green);
        else if (testResult.Equals("Inactive"))
          this.AddLine(false, boxNumber + " " + macText + " " + testResult, Color.Orange);
        else
          this.AddLine(false, boxNumber + " " + macText + " " + testResult, Color.Red);
        // Each tested box line is appended to results.txt in the output folder, tab-separated. The
        // result text is then stored as the label's link code, so "OK" or a failure text becomes
        // its link.
        using (StreamWriter streamWriter = new StreamWriter(System.IO.Path.Combine(Settings.Default.OutputFolder, "results.txt"), true, Encoding.ASCII))
        {
          streamWriter.WriteLine(boxNumber + "\t" + macText + "\t" + testResult);
          streamWriter.Close();
        }
        EslLink.LinkEsl(testResult, new EslVariant?(key), macAddress, (string) null, false);
        this.UpdateText(this.LastScannerLine);
      }
    }

    private void SerialPort_ChangeMacAddress(byte[] Ack, SerialPort SerialPort)
    {
      int dashIndex = this.LastScannerLine.IndexOf('-');
      // The old MAC lies between index 1 and the dash; the new MAC runs from after the dash up to,
      // but not including, the last character. For "X0012-0034Y" that gives "0012" and "0034". A
      // line without a dash makes IndexOf return -1, and Substring then throws.
      MAC_Address oldMac = new MAC_Address(this.LastScannerLine.Substring(1, dashIndex - 1));
      MAC_Address newMac = new MAC_Address(this.LastScannerLine.Substring(dashIndex + 1, this.LastScannerLine.Length - dashIndex - 2));
      Thread.Sleep(10);
      SerialPort.Write(Ack, 0, Ack.Length);
      // A label already in the network list gets the change requested now. Otherwise the request
      // waits in ChangeAddressQueue under the masked key, and a repeated scan for the same key
      // replaces the earlier target.
      if (EslNetworkController.EslList.ContainsKey(oldMac.Int64))
      {
        EslNetworkController.EslList[oldMac.Int64].RequestAddressChange(newMac);
        oldMac = EslNetworkController.EslList[oldMac.Int64].MAC;
        this.AddLine(false, oldMac.ToString() + " -> " + newMac.ToString() + " Queued", Color.DarkGreen);
      }
      else
      {
        if (!this.ChangeAddressQueue.ContainsKey(oldMac.Int64 & 268435455UL))
          this.ChangeAddressQueue.Add(oldMac.Int64 & 268435455UL, newMac);
        else
          this.ChangeAddressQueue[oldMac.Int64 & 268435455UL] = newMac;
        this.AddLine(false, oldMac.ToString() + " -> " + newMac.ToString() + " Pending", Color.Orange);
      }
      this.LastScannerLine = oldMac.ToString() + " - " + newMac.ToString();
      this.UpdateText(this.LastScannerLine);
    }

    private void SerialPort_DisplayTest(byte[] Ack, byte[] Nak, byte[] Error, SerialPort SerialPort)
    {
      DataTable linkTable = DatabaseHelper.LinkTable;
      int dashIndex = this.LastScannerLine.IndexOf('-');
      // Uses the same parsing as SerialPort_ChangeMacAddress: the MAC sits before the dash and the
      // new link code after it, without the first and last characters. A known label's stored MAC
      // replaces the parsed one, so the text used for the link table and file name matches that
      // label.
      MAC_Address macAddress = new MAC_Address(this.LastScannerLine.Substring(1, dashIndex - 1));
      string newLink = this.LastScannerLine.Substring(dashIndex + 1, this.LastScannerLine.Length - dashIndex - 2);
      if (EslNetworkController.EslList.ContainsKey(macAddress.Int64))
        macAddress = EslNetworkController.EslList[macAddress.Int64].MAC;
      string macText = macAddress.ToString();
      string path = System.IO.Path.Combine(Settings.Default.InputFolder, "link_" + macText + ".csv");
      Thread.Sleep(10);
      // The scan is accepted only when the label has a link row whose code differs from the
      // scanned one and no link file is waiting. A four-character code other than "BRET" or "BILQ"
      // counts as a display failure.
      if (linkTable.Rows.Contains(macText) && !linkTable.Rows.Find(macText)[0].Equals(newLink) && !File.Exists(path))
      {
        SerialPort.Write(Ack, 0, Ack.Length);
        if (newLink.Length == 4 && !newLink.Equals("BRET") && !newLink.Equals("BILQ"))
          ++this.DisplayFailed;
        this.UpdateResults();
        // The variant comes from the image updater's list when the label is there. Otherwise it is
        // the first character of column 1 of the link row, cast to EslVariant.
        EslVariant variant = !EslImageUpdater.EslList.ContainsKey(macAddress) ? (EslVariant) linkTable.Rows.Find(macText)[1].ToString()[0] : EslImageUpdater.EslList.GetItem(macAddress).Variant;
        if (!newLink.Equals("BRET"))
          EslLink.LinkEsl(newLink, new EslVariant?(variant), macAddress, (string) null, false);
        else
          EslLink.LinkEsl((string) null, new EslVariant?(variant), macAddress, (string) null, true);
        this.AddLine(false, macText + " Next State: " + newLink + " ", newLink.Length == 3 ? Color.Green : Color.Red);
      }
      else
      {
        // "BRET" on a label that was not accepted above still clears its display when the label is
        // in the updater's list.
        if (newLink.Equals("BRET") && EslImageUpdater.EslList.ContainsKey(macAddress))
          EslImageUpdater.EslList.GetItem(macAddress).Esl.RequestReset(EslResetType.clearDisplay);
        if (!linkTable.Rows.Contains(macText))
        {
          this.AddLine(false, macText + " Unknown!", Color.Red);
          SerialPort.Write(Nak, 0, Nak.Length);
          SerialPort.Write(Error, 0, Error.Length);
          Thread.Sleep(100);
          SerialPort.Write(Error, 0, Error.Length);
        }
        else if (linkTable.Rows.Find(macText)[0].Equals(newLink) || File.Exists(path))
        {
          SerialPort.Write(Nak, 0, Nak.Length);
          if (EslImageUpdater.EslList.ContainsKey(macAddress))
          {
            // ImageStatus ANDed with 28 equal to zero, or a waiting link file, is reported as busy
            // with one error sequence. Other states are reported as a wrong image with two error
            // sequences.
            if (((int) EslImageUpdater.EslList.GetItem(macAddress).ImageStatus & 28) == 0 || File.Exists(path))
            {
              this.AddLine(false, macText + " Busy updating", Color.Orange);
              SerialPort.Write(Error, 0, Error.Length);
            }
            else
            {
              this.AddLine(false, macText + " Image not correct", Color.Red);
              SerialPort.Write(Error, 0, Error.Length);
              Thread.Sleep(300);
              SerialPort.Write(Error, 0, Error.Length);
            }
          }
        }
      }
      // Shows the parsed pair in the scanner box rather than the raw line.
      this.LastScannerLine = macText + " - " + newLink;
      this.UpdateText(this.LastScannerLine);
    }

    private void UpdateText(string ScannerText)
    {
      // BeginInvoke does not wait, so serial threads are not blocked on the UI thread. AddLine, by
      // contrast, uses Invoke.
      if (this.InvokeRequired)
        this.BeginInvoke(new DeactivateBox.UpdateTextDelegate(this._UpdateText), ScannerText);
      else
        this._UpdateText(ScannerText);
    }

    private void _UpdateText(string ScannerText)
    {
      this.textBoxScanner.Text = ScannerText;
    }

    private void UpdateResults()
    {
      // Same non-blocking marshalling as UpdateText. The counters are read when the UI thread runs
      // _UpdateResults, not at the time of the call.
      if (this.InvokeRequired)
        this.BeginInvoke(new DeactivateBox.UpdateResultsDelegate(this._UpdateResults));
      else
        this._UpdateResults();
    }

    private void _UpdateResults()
    {
      this.textBoxDeactivated.Text = string.Concat(this.DeactivatedESLs);
      this.textBoxAddressChanged.Text = string.Concat(this.ChangedAddresses);
      this.textBoxDisplayFailed.Text = string.Concat(this.DisplayFailed);
      this.textBoxDisplayPassed.Text = string.Concat(this.DisplayPassed);
      this.textBoxLqiPassed.Text = string.Concat(this.LqiPassed);
      this.textBoxLqiFailed.Text = string.Concat(this.LqiFailed);
      // The battery figure is the number of keys in BatteryLow, not a separate counter.
      this.textBoxBattFailed.Text = string.Concat(this.BatteryLow.Count);
    }

    private void Init_SerialEnumerator()
    {
      // Unhooking the list handler stops rebuilding the items from re-entering this method through
      // SerialPortCheckedListBox_SelectedIndexChanged. Every port is closed before the lists are
      // cleared. The designer's placeholder channel items are replaced by the port names found on
      // the system.
      string[] portNames = SerialPort.GetPortNames();
      this.SerialPortCheckedListBox.SelectedIndexChanged -= new EventHandler(this.SerialPortCheckedListBox_SelectedIndexChanged);
      this.Stop_SerialPorts();
      this.SerialPortCheckedListBox.Items.Clear();
      this.serialPorts.Clear();
      if (portNames != null)
      {
        foreach (string portName in portNames)
        {
          // A port is checked when its name is among the saved port names. Each port gets 115200
          // baud and "\r" as NewLine, which ReadLine in serialPort_DataReceived relies on.
          this.SerialPortCheckedListBox.Items.Add(portName, Settings.Default.SerialComports.Contains(portName));
          SerialPort serialPort = new SerialPort(portName)
          {
            BaudRate = 115200,
            NewLine = "\r"
          };
          serialPort.DataReceived += new SerialDataReceivedEventHandler(this.serialPort_DataReceived);
          this.serialPorts.Add(serialPort);
        }
      }
      this.Start_SerialPorts();
      this.SerialPortCheckedListBox.SelectedIndexChanged += new EventHandler(this.SerialPortCheckedListBox_SelectedIndexChanged);
    }

    private void Save()
    {
      // The saved list is rebuilt from the checked items, so unchecked ports are dropped and
      // settings survive a restart.
      Settings.Default.SerialComports.Clear();
      for (int index = 0; index < this.SerialPortCheckedListBox.Items.Count; ++index)
      {
        if (this.SerialPortCheckedListBox.CheckedIndices.Contains(index))
          Settings.Default.SerialComports.Add(this.SerialPortCheckedListBox.Items[index].ToString());
      }
      Settings.Default.Save();
    }

    private void Start_SerialPorts()
    {
      try
      {
        // Opens only the ports whose list items are checked. If one Open throws, the later ports
        // are not opened, the buttons keep their state, and the error is logged.
        for (int index = 0; index < this.serialPorts.Count; ++index)
        {
          if (this.SerialPortCheckedListBox.CheckedIndices.Contains(index))
            this.serialPorts[index].Open();
        }
        this.buttonStartComm.Enabled = false;
        this.buttonStopComm.Enabled = true;
      }
      catch (Exception ex)
      {
        EslController.LogException("DeactivateBox, Start_SerialPorts: " + ex.Message);
      }
    }

    private void Stop_SerialPorts()
    {
      try
      {
        foreach (SerialPort serialPort in this.serialPorts)
        {
          if (serialPort.IsOpen)
            serialPort.Close();
        }
        this.buttonStartComm.Enabled = true;
        this.buttonStopComm.Enabled = false;
      }
      catch (Exception ex)
      {
        EslController.LogException("DeactivateBox, Stop_SerialPorts: " + ex.Message);
      }
    }

    private void buttonStartComm_Click(object sender, EventArgs e)
    {
      this.Start_SerialPorts();
    }

    private void buttonStopComm_Click(object sender, EventArgs e)
    {
      this.Stop_SerialPorts();
    }

    private void textBoxMinLQI_TextChanged(object sender, EventArgs e)
    {
      try
      {
        decimal result;
        // Text that does not parse as a decimal, or equals the saved value, is ignored. Typing "5"
        // then "55" saves twice, and typing "abc" saves nothing.
        if (!decimal.TryParse(this.textBoxMinLQI.Text, out result) || result == Settings.Default.RfTestMinLQI)
          return;
        Settings.Default.RfTestMinLQI = result;
        Settings.Default.Save();
      }
      catch (Exception ex)
      {
        EslController.LogException("DeactivateBox, LQI_TextChanged: " + ex.Message);
      }
    }

    private void SerialPortCheckedListBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Any selection change saves the checked ports and then rebuilds and reopens every port
      // through Init_SerialEnumerator.
      this.Save();
      this.Init_SerialEnumerator();
    }

    private void checkBoxDisplayTest_CheckedChanged(object sender, EventArgs e)
    {
      if (this.checkBoxDisplayTest.Checked)
        this.DisplayTestStarted = true;
      else
        this.DisplayTestStarted = false;
    }

    private void checkBoxBatteryTest_CheckedChanged(object sender, EventArgs e)
    {
      if (this.checkBoxBatteryTest.Checked)
        this.BatteryTestStarted = true;
      else
        this.BatteryTestStarted = false;
    }

    private void comboBoxFactoryTestVariant_SelectedIndexChanged(object sender, EventArgs e)
    {
      try
      {
        // The list holds names of EslVariants but each name is parsed as EslVariant. If the
        // controller knows no address range for the variant, the handler returns before changing
        // the range or controls.
        this.FactoryTestVariant = (EslVariant) Enum.Parse(typeof (EslVariant), this.comboBoxFactoryTestVariant.SelectedItem.ToString());
        MAC_Address StartAddr;
        MAC_Address EndAddr;
        if (!EslNetworkController.EslRangeByVariant(this.FactoryTestVariant, out StartAddr, out EndAddr))
          return;
        this.textBoxRangeStartAddress.Text = StartAddr.ToString();
        this.textBoxRangeEndAddress.Text = EndAddr.ToString();
        // Primary-battery variants cannot be deactivated, so the start button and range controls
        // are disabled. Other variants re-enable them, with the range boxes following the range
        // check box.
        if (EslVariantInfo.Info(this.FactoryTestVariant).BatteryType == BatteryType.Primary)
        {
          this.startDeactivateButton.Enabled = false;
          this.checkBoxAddressRange.Enabled = false;
          this.textBoxRangeStartAddress.Enabled = false;
          this.textBoxRangeEndAddress.Enabled = false;
        }
        else
        {
          this.startDeactivateButton.Enabled = true;
          this.checkBoxAddressRange.Enabled = true;
          this.textBoxRangeStartAddress.Enabled = this.checkBoxAddressRange.Checked;
          this.textBoxRangeEndAddress.Enabled = this.checkBoxAddressRange.Checked;
        }
        // The new range is saved as shown, without the upper-casing done in
        // startDeactivateButton_Click.
        Settings.Default.DeactivateRangeStart = this.textBoxRangeStartAddress.Text;
        Settings.Default.DeactivateRangeEnd = this.textBoxRangeEndAddress.Text;
        Settings.Default.Save();
      }
      catch (Exception ex)
      {
        EslController.LogException("DeactivateBox, TestVariant_SelectedIndexChanged: " + ex.Message);
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout and event wiring. The SelectedIndexChanged subscription on
    /// SerialPortCheckedListBox is removed and re-added once by Init_SerialEnumerator, so the
    /// constructor leaves exactly one handler attached.
    /// </summary>
    private void InitializeComponent()
    {
      this.startDeactivateButton = new Button();
      this.textBoxDeactivated = new TextBox();
      this.checkBoxAddressRange = new CheckBox();
      this.textBoxRangeStartAddress = new TextBox();
      this.textBoxRangeEndAddress = new TextBox();
      this.label = new Label();
      this.groupBox1 = new GroupBox();
      this.labelDash = new Label();
      this.stopDeactivateButton = new Button();
      this.groupBoxSerialPorts = new GroupBox();
      this.SerialPortCheckedListBox = new CheckedListBox();
      this.textBoxScanner = new TextBox();
      this.buttonStartComm = new Button();
      this.buttonStopComm = new Button();
      this.groupBox3 = new GroupBox();
      this.labelTemplateVariant = new Label();
      this.comboBoxFactoryTestVariant = new ComboBox();
      this.labelBattNG = new Label();
      this.labelRadioFailed = new Label();
      this.textBoxLqiFailed = new TextBox();
      this.textBoxBattFailed = new TextBox();
      this.labelDisplayNg = new Label();
      this.textBoxDisplayFailed = new TextBox();
      this.labelDisplayOk = new Label();
      this.textBoxDisplayPassed = new TextBox();
      this.checkBoxDisplayTest = new CheckBox();
      this.labelMinRf = new Label();
      this.textBoxMinLQI = new TextBox();
      this.labelRadioOk = new Label();
      this.labelDeactivated = new Label();
      this.labelAddressChanged = new Label();
      this.textBoxLqiPassed = new TextBox();
      this.richTextBoxTestResults = new RichTextBox();
      this.textBoxAddressChanged = new TextBox();
      this.checkBoxBatteryTest = new CheckBox();
      this.groupBox1.SuspendLayout();
      this.groupBoxSerialPorts.SuspendLayout();
      this.groupBox3.SuspendLayout();
      this.SuspendLayout();
      this.startDeactivateButton.Location = new Point(8, 68);
      this.startDeactivateButton.Name = "startDeactivateButton";
      this.startDeactivateButton.Size = new Size(63, 25);
      this.startDeactivateButton.TabIndex = 26;
      this.startDeactivateButton.TabStop = false;
      this.startDeactivateButton.Text = "Start";
      this.startDeactivateButton.Click += new EventHandler(this.startDeactivateButton_Click);
      this.textBoxDeactivated.Location = new Point(217, 88);
      this.textBoxDeactivated.Name = "textBoxDeactivated";
      this.textBoxDeactivated.ReadOnly = true;
      this.textBoxDeactivated.Size = new Size(48, 20);
      this.textBoxDeactivated.TabIndex = 28;
      this.textBoxDeactivated.Text = "0";
      this.textBoxDeactivated.TextAlign = HorizontalAlignment.Center;
      this.checkBoxAddressRange.AutoSize = true;
      this.checkBoxAddressRange.Checked = true;
      this.checkBoxAddressRange.CheckState = CheckState.Checked;
      this.checkBoxAddressRange.Location = new Point(8, 19);
      this.checkBoxAddressRange.Name = "checkBoxAddressRange";
      this.checkBoxAddressRange.Size = new Size(119, 17);
      this.checkBoxAddressRange.TabIndex = 29;
      this.checkBoxAddressRange.Text = "MAC address range";
      this.checkBoxAddressRange.UseVisualStyleBackColor = true;
      this.checkBoxAddressRange.Click += new EventHandler(this.checkBoxAddressRange_Click);
      this.textBoxRangeStartAddress.CharacterCasing = CharacterCasing.Upper;
      this.textBoxRangeStartAddress.Location = new Point(8, 42);
      this.textBoxRangeStartAddress.Name = "textBoxRangeStartAddress";
      this.textBoxRangeStartAddress.Size = new Size(75, 20);
      this.textBoxRangeStartAddress.TabIndex = 30;
      this.textBoxRangeEndAddress.CharacterCasing = CharacterCasing.Upper;
      this.textBoxRangeEndAddress.Location = new Point(105, 42);
      this.textBoxRangeEndAddress.Name = "textBoxRangeEndAddress";
      this.textBoxRangeEndAddress.Size = new Size(75, 20);
      this.textBoxRangeEndAddress.TabIndex = 31;
      this.label.AutoSize = true;
      this.label.Location = new Point(123, 87);
      this.label.Name = "label";
      this.label.Size = new Size(10, 13);
      this.label.TabIndex = 32;
      this.label.Text = "-";
      this.groupBox1.Controls.Add((Control) this.labelDash);
      this.groupBox1.Controls.Add((Control) this.stopDeactivateButton);
      this.groupBox1.Controls.Add((Control) this.checkBoxAddressRange);
      this.groupBox1.Controls.Add((Control) this.startDeactivateButton);
      this.groupBox1.Controls.Add((Control) this.textBoxRangeStartAddress);
      this.groupBox1.Controls.Add((Control) this.textBoxRangeEndAddress);
      this.groupBox1.Location = new Point(4, 12);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new Size(244, 110);
      this.groupBox1.TabIndex = 75;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "Deactivate";
      this.labelDash.AutoSize = true;
      this.labelDash.Location = new Point(89, 45);
      this.labelDash.Name = "labelDash";
      this.labelDash.Size = new Size(10, 13);
      this.labelDash.TabIndex = 85;
      this.labelDash.Text = "-";
      this.stopDeactivateButton.Enabled = false;
      this.stopDeactivateButton.Location = new Point(77, 68);
      this.stopDeactivateButton.Name = "stopDeactivateButton";
      this.stopDeactivateButton.Size = new Size(57, 25);
      this.stopDeactivateButton.TabIndex = 75;
      this.stopDeactivateButton.Text = "Stop";
      this.stopDeactivateButton.UseVisualStyleBackColor = true;
      this.stopDeactivateButton.Click += new EventHandler(this.stopDeactivateButton_Click);
      this.groupBoxSerialPorts.Controls.Add((Control) this.SerialPortCheckedListBox);
      this.groupBoxSerialPorts.Controls.Add((Control) this.textBoxScanner);
      this.groupBoxSerialPorts.Controls.Add((Control) this.buttonStartComm);
      this.groupBoxSerialPorts.Controls.Add((Control) this.buttonStopComm);
      this.groupBoxSerialPorts.Location = new Point(4, 128);
      this.groupBoxSerialPorts.Name = "groupBoxSerialPorts";
      this.groupBoxSerialPorts.Size = new Size(244, 139);
      this.groupBoxSerialPorts.TabIndex = 76;
      this.groupBoxSerialPorts.TabStop = false;
      this.groupBoxSerialPorts.Text = "Serial Ports";
      this.SerialPortCheckedListBox.CheckOnClick = true;
      this.SerialPortCheckedListBox.FormattingEnabled = true;
      this.SerialPortCheckedListBox.Items.AddRange(new object[16]
      {
        (object) "Channel 11",
        (object) "Channel 12",
        (object) "Channel 13",
        (object) "Channel 14",
        (object) "Channel 15",
        (object) "Channel 16",
        (object) "Channel 17",
        (object) "Channel 18",
        (object) "Channel 19",
        (object) "Channel 20",
        (object) "Channel 21",
        (object) "Channel 22",
        (object) "Channel 23",
        (object) "Channel 24",
        (object) "Channel 25",
        (object) "Channel 26"
      });
      this.SerialPortCheckedListBox.Location = new Point(11, 19);
      this.SerialPortCheckedListBox.Name = "SerialPortCheckedListBox";
      this.SerialPortCheckedListBox.Size = new Size(123, 64);
      this.SerialPortCheckedListBox.TabIndex = 78;
      this.SerialPortCheckedListBox.SelectedIndexChanged += new EventHandler(this.SerialPortCheckedListBox_SelectedIndexChanged);
      this.textBoxScanner.Location = new Point(9, 97);
      this.textBoxScanner.Name = "textBoxScanner";
      this.textBoxScanner.ReadOnly = true;
      this.textBoxScanner.Size = new Size(218, 20);
      this.textBoxScanner.TabIndex = 75;
      this.textBoxScanner.TabStop = false;
      this.buttonStartComm.Location = new Point(160, 19);
      this.buttonStartComm.Name = "buttonStartComm";
      this.buttonStartComm.Size = new Size(67, 23);
      this.buttonStartComm.TabIndex = 73;
      this.buttonStartComm.Text = "Start";
      this.buttonStartComm.UseVisualStyleBackColor = true;
      this.buttonStartComm.Click += new EventHandler(this.buttonStartComm_Click);
      this.buttonStopComm.Location = new Point(160, 48);
      this.buttonStopComm.Name = "buttonStopComm";
      this.buttonStopComm.Size = new Size(67, 23);
      this.buttonStopComm.TabIndex = 74;
      this.buttonStopComm.Text = "Stop";
      this.buttonStopComm.UseVisualStyleBackColor = true;
      this.buttonStopComm.Click += new EventHandler(this.buttonStopComm_Click);
      this.groupBox3.Controls.Add((Control) this.checkBoxBatteryTest);
      this.groupBox3.Controls.Add((Control) this.labelTemplateVariant);
      this.groupBox3.Controls.Add((Control) this.comboBoxFactoryTestVariant);
      this.groupBox3.Controls.Add((Control) this.labelBattNG);
      this.groupBox3.Controls.Add((Control) this.labelRadioFailed);
      this.groupBox3.Controls.Add((Control) this.textBoxLqiFailed);
      this.groupBox3.Controls.Add((Control) this.textBoxBattFailed);
      this.groupBox3.Controls.Add((Control) this.labelDisplayNg);
      this.groupBox3.Controls.Add((Control) this.textBoxDisplayFailed);
      this.groupBox3.Controls.Add((Control) this.labelDisplayOk);
      this.groupBox3.Controls.Add((Control) this.textBoxDisplayPassed);
      this.groupBox3.Controls.Add((Control) this.checkBoxDisplayTest);
      this.groupBox3.Controls.Add((Control) this.textBoxDeactivated);
      this.groupBox3.Controls.Add((Control) this.labelMinRf);
      this.groupBox3.Controls.Add((Control) this.textBoxMinLQI);
      this.groupBox3.Controls.Add((Control) this.labelRadioOk);
      this.groupBox3.Controls.Add((Control) this.labelDeactivated);
      this.groupBox3.Controls.Add((Control) this.labelAddressChanged);
      this.groupBox3.Controls.Add((Control) this.textBoxLqiPassed);
      this.groupBox3.Controls.Add((Control) this.richTextBoxTestResults);
      this.groupBox3.Controls.Add((Control) this.textBoxAddressChanged);
      this.groupBox3.Location = new Point(263, 12);
      this.groupBox3.Name = "groupBox3";
      this.groupBox3.Size = new Size(417, 322);
      this.groupBox3.TabIndex = 77;
      this.groupBox3.TabStop = false;
      this.groupBox3.Text = "Results";
      this.labelTemplateVariant.AutoSize = true;
      this.labelTemplateVariant.Location = new Point(141, 21);
      this.labelTemplateVariant.Name = "labelTemplateVariant";
      this.labelTemplateVariant.Size = new Size(43, 13);
      this.labelTemplateVariant.TabIndex = 99;
      this.labelTemplateVariant.Text = "Variant:";
      this.comboBoxFactoryTestVariant.DropDownStyle = ComboBoxStyle.DropDownList;
      this.comboBoxFactoryTestVariant.DropDownWidth = 85;
      this.comboBoxFactoryTestVariant.FormattingEnabled = true;
      this.comboBoxFactoryTestVariant.Location = new Point(188, 17);
      this.comboBoxFactoryTestVariant.Name = "comboBoxFactoryTestVariant";
      this.comboBoxFactoryTestVariant.Size = new Size(70, 21);
      this.comboBoxFactoryTestVariant.TabIndex = 98;
      this.labelBattNG.AutoSize = true;
      this.labelBattNG.Location = new Point(146, 121);
      this.labelBattNG.Name = "labelBattNG";
      this.labelBattNG.Size = new Size(59, 13);
      this.labelBattNG.TabIndex = 97;
      this.labelBattNG.Text = "Battery NG";
      this.labelRadioFailed.AutoSize = true;
      this.labelRadioFailed.Location = new Point(13, 121);
      this.labelRadioFailed.Name = "labelRadioFailed";
      this.labelRadioFailed.Size = new Size(54, 13);
      this.labelRadioFailed.TabIndex = 95;
      this.labelRadioFailed.Text = "Radio NG";
      this.textBoxLqiFailed.Location = new Point(15, 138);
      this.textBoxLqiFailed.Name = "textBoxLqiFailed";
      this.textBoxLqiFailed.ReadOnly = true;
      this.textBoxLqiFailed.Size = new Size(48, 20);
      this.textBoxLqiFailed.TabIndex = 94;
      this.textBoxLqiFailed.Text = "0";
      this.textBoxLqiFailed.TextAlign = HorizontalAlignment.Center;
      this.textBoxBattFailed.Location = new Point(150, 138);
      this.textBoxBattFailed.Name = "textBoxBattFailed";
      this.textBoxBattFailed.ReadOnly = true;
      this.textBoxBattFailed.Size = new Size(51, 20);
      this.textBoxBattFailed.TabIndex = 96;
      this.textBoxBattFailed.Text = "0";
      this.textBoxBattFailed.TextAlign = HorizontalAlignment.Center;
      this.labelDisplayNg.AutoSize = true;
      this.labelDisplayNg.Location = new Point(77, 121);
      this.labelDisplayNg.Name = "labelDisplayNg";
      this.labelDisplayNg.Size = new Size(60, 13);
      this.labelDisplayNg.TabIndex = 93;
      this.labelDisplayNg.Text = "Display NG";
      this.textBoxDisplayFailed.Location = new Point(82, 138);
      this.textBoxDisplayFailed.Name = "textBoxDisplayFailed";
      this.textBoxDisplayFailed.ReadOnly = true;
      this.textBoxDisplayFailed.Size = new Size(48, 20);
      this.textBoxDisplayFailed.TabIndex = 92;
      this.textBoxDisplayFailed.Text = "0";
      this.textBoxDisplayFailed.TextAlign = HorizontalAlignment.Center;
      this.labelDisplayOk.AutoSize = true;
      this.labelDisplayOk.Location = new Point(76, 71);
      this.labelDisplayOk.Name = "labelDisplayOk";
      this.labelDisplayOk.Size = new Size(59, 13);
      this.labelDisplayOk.TabIndex = 91;
      this.labelDisplayOk.Text = "Display OK";
      this.textBoxDisplayPassed.Location = new Point(81, 88);
      this.textBoxDisplayPassed.Name = "textBoxDisplayPassed";
      this.textBoxDisplayPassed.ReadOnly = true;
      this.textBoxDisplayPassed.Size = new Size(48, 20);
      this.textBoxDisplayPassed.TabIndex = 90;
      this.textBoxDisplayPassed.Text = "0";
      this.textBoxDisplayPassed.TextAlign = HorizontalAlignment.Center;
      this.checkBoxDisplayTest.AutoSize = true;
      this.checkBoxDisplayTest.Location = new Point(11, 20);
      this.checkBoxDisplayTest.Name = "checkBoxDisplayTest";
      this.checkBoxDisplayTest.Size = new Size(108, 17);
      this.checkBoxDisplayTest.TabIndex = 89;
      this.checkBoxDisplayTest.Text = "Display / LQI test";
      this.checkBoxDisplayTest.UseVisualStyleBackColor = true;
      this.checkBoxDisplayTest.CheckedChanged += new EventHandler(this.checkBoxDisplayTest_CheckedChanged);
      this.labelMinRf.AutoSize = true;
      this.labelMinRf.Location = new Point(283, 20);
      this.labelMinRf.Name = "labelMinRf";
      this.labelMinRf.Size = new Size(50, 13);
      this.labelMinRf.TabIndex = 85;
      this.labelMinRf.Text = "Min. LQI:";
      this.textBoxMinLQI.Location = new Point(339, 16);
      this.textBoxMinLQI.Name = "textBoxMinLQI";
      this.textBoxMinLQI.Size = new Size(37, 20);
      this.textBoxMinLQI.TabIndex = 86;
      this.textBoxMinLQI.Text = "50";
      this.textBoxMinLQI.TextChanged += new EventHandler(this.textBoxMinLQI_TextChanged);
      this.labelRadioOk.AutoSize = true;
      this.labelRadioOk.Location = new Point(12, 71);
      this.labelRadioOk.Name = "labelRadioOk";
      this.labelRadioOk.Size = new Size(53, 13);
      this.labelRadioOk.TabIndex = 83;
      this.labelRadioOk.Text = "Radio OK";
      this.labelDeactivated.AutoSize = true;
      this.labelDeactivated.Location = new Point(211, 71);
      this.labelDeactivated.Name = "labelDeactivated";
      this.labelDeactivated.Size = new Size(65, 13);
      this.labelDeactivated.TabIndex = 82;
      this.labelDeactivated.Text = "Deactivated";
      this.labelAddressChanged.AutoSize = true;
      this.labelAddressChanged.Location = new Point(141, 71);
      this.labelAddressChanged.Name = "labelAddressChanged";
      this.labelAddressChanged.Size = new Size(63, 13);
      this.labelAddressChanged.TabIndex = 81;
      this.labelAddressChanged.Text = "Address OK";
      this.textBoxLqiPassed.Location = new Point(14, 88);
      this.textBoxLqiPassed.Name = "textBoxLqiPassed";
      this.textBoxLqiPassed.ReadOnly = true;
      this.textBoxLqiPassed.Size = new Size(48, 20);
      this.textBoxLqiPassed.TabIndex = 80;
      this.textBoxLqiPassed.Text = "0";
      this.textBoxLqiPassed.TextAlign = HorizontalAlignment.Center;
      this.richTextBoxTestResults.BackColor = Color.White;
      this.richTextBoxTestResults.DetectUrls = false;
      this.richTextBoxTestResults.Location = new Point(11, 171);
      this.richTextBoxTestResults.Name = "richTextBoxTestResults";
      this.richTextBoxTestResults.ReadOnly = true;
      this.richTextBoxTestResults.ScrollBars = RichTextBoxScrollBars.Vertical;
      this.richTextBoxTestResults.Size = new Size(382, 110);
      this.richTextBoxTestResults.TabIndex = 78;
      this.richTextBoxTestResults.Text = "";
      this.textBoxAddressChanged.Location = new Point(149, 88);
      this.textBoxAddressChanged.Name = "textBoxAddressChanged";
      this.textBoxAddressChanged.ReadOnly = true;
      this.textBoxAddressChanged.Size = new Size(48, 20);
      this.textBoxAddressChanged.TabIndex = 77;
      this.textBoxAddressChanged.Text = "0";
      this.textBoxAddressChanged.TextAlign = HorizontalAlignment.Center;
      this.checkBoxBatteryTest.AutoSize = true;
      this.checkBoxBatteryTest.Location = new Point(11, 45);
      this.checkBoxBatteryTest.Name = "checkBoxBatteryTest";
      this.checkBoxBatteryTest.Size = new Size(79, 17);
      this.checkBoxBatteryTest.TabIndex = 100;
      this.checkBoxBatteryTest.Text = "Battery test";
      this.checkBoxBatteryTest.UseVisualStyleBackColor = true;
      this.checkBoxBatteryTest.CheckedChanged += new EventHandler(this.checkBoxBatteryTest_CheckedChanged);
      this.ClientSize = new Size(692, 346);
      this.Controls.Add((Control) this.groupBox3);
      this.Controls.Add((Control) this.groupBoxSerialPorts);
      this.Controls.Add((Control) this.groupBox1);
      this.Controls.Add((Control) this.label);
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = nameof (DeactivateBox);
      this.Padding = new Padding(9);
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = FormStartPosition.CenterParent;
      this.Text = "Deactivate ESLs / Change IEEE address";
      this.FormClosing += new FormClosingEventHandler(this.DeactivateFormClosing);
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.groupBoxSerialPorts.ResumeLayout(false);
      this.groupBoxSerialPorts.PerformLayout();
      this.groupBox3.ResumeLayout(false);
      this.groupBox3.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    /// <summary>
    /// Signatures used to marshal AddLine, _UpdateResults and _UpdateText onto the UI thread.
    /// </summary>
    private delegate void AddLineDelegate(bool clearbox, string line, Color color);

    private delegate void UpdateResultsDelegate();

    private delegate void UpdateTextDelegate(string ScannerText);
  }
}
