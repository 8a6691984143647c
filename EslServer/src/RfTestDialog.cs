/*
 * Runs an RF test from one dialog, either through a label's base station or directly on a base
 * station, depending on which constructor built it. The start button reads the mode from the radio
 * buttons, saves the channel and sends the request. In the label path, an RF test event confirms
 * the start and launches a one-second countdown; PER responses report progress and then an error
 * rate. In the base station path, the button toggles between starting the test and sending a
 * reset, and the reset event re-enables the controls.
 */
using System;
using System.Windows.Forms;
using Mivanix.EslControl;
using Mivanix.EslControl.Languages;
using System.Reflection;
using Mivanix.EslControl.Properties;

namespace EslServer
{
	public partial class RfTestDialog : Form
	{
	  /// <summary>
	  /// Only one of Esl and Ebs is set, by whichever constructor ran; the other stays null and
	  /// selects the code path.
	  /// </summary>
	  private EslLabel Esl;
	  private EslBaseStation Ebs;
	  /// <summary>
	  /// Only the base station path sets this, so only that path reaches the stop branch.
	  /// </summary>
	  private bool Started;
	  /// <summary>
	  /// Seconds left in the label test, shown in labelCountDown and decremented by the timer.
	  /// </summary>
	  private int countDown;
    public RfTestDialog(EslLabel esl)
    {
      InitializeComponent();
      this.Esl = esl;
      this.timer1.Interval = 1000;
      timer1.Enabled = false;
      this.radioButtonTxRx.Enabled = true;
		  this.radioButtonPER.Enabled = true;
      // countDown is still 0 here, so the label starts out showing "0".
      this.labelCountDown.Text = countDown.ToString();
      if (Settings.Default.AllowChannel27_28)
      {
        this.numericUpDownChannel.Maximum = 28;
      }
      else
      {
        this.numericUpDownChannel.Maximum = 26;
      }
      // A saved channel above the current maximum falls back to 11; for example, a saved 27 with
      // the 27/28 setting off gives 11.
      this.numericUpDownChannel.Value = Settings.Default.RfTestChannel <= this.numericUpDownChannel.Maximum ? Settings.Default.RfTestChannel : 11;
      this.Text = this.Text + Esl.MAC.ToString();
      SetUIStrings();
    }

    public RfTestDialog(EslBaseStation ebs)
    {
      try
      {
        InitializeComponent();
        this.Ebs = ebs;
        this.labelCountDown.Text = "";
        this.Text = this.Text + " " + Ebs.MAC.ToHex48String();
        if (Settings.Default.AllowChannel27_28)
        {
          this.numericUpDownChannel.Maximum = 28;
        }
        else
        {
          this.numericUpDownChannel.Maximum = 26;
        }
        // A null Channel makes the comparison false, so a station without a channel also gets 11.
        numericUpDownChannel.Value = (Ebs?.Channel <= numericUpDownChannel.Maximum) ? (Ebs.Channel ?? 11) : 11;
        // The duration is fixed at 600 and locked, and the start handler passes this value to
        // RfTestmode.
        numericUpDownDuration.Enabled = false;
	      numericUpDownDuration.Value = 600;
  		  this.radioButtonTxRx.Enabled = false;
  		  this.radioButtonPER.Enabled = false;
        // The reset event is the only thing that re-enables the start button after a stop click.
        ebs.BaseStationResetEvent += new EventHandler<EslEventArgs>(BS_ResetEvent);
      }
      catch (BaseStationException ex)
      {
        EslController.LogException(ex.BaseStation, ex.Message);
      }
    }

    public void SetUIStrings()
    {
      this.Text = Strings.TitleRfTest;
      this.label2.Text = Strings.LabelDurationSelect;
      this.label1.Text = Strings.LabelChannelSelect;
      this.TestModeGroupBox.Text = Strings.GroupBoxTestMode;
      this.radioButtonTx.Text = Strings.RadioButtonTransmit;
      this.radioButtonRx.Text = Strings.RadioButtonReveive;
      this.radioButtonTxRx.Text = Strings.RadioButtonEcho;
      this.btnStartEcho.Text = Strings.ButtonStartRfTest;
      this.ScanButton.Text = Strings.ButtonScan;
    }
    
    private void BS_RfTestEvent(object sender, EslEventArgs e)
    {
      if (this.InvokeRequired)
      {
        this.BeginInvoke((MethodInvoker)(() =>
        {
          // Byte 3 of the event data carries the mode; the handler runs on the UI thread via
          // BeginInvoke.
          HandleRfEvent((RfTestMode)e.data[3], e.data);
        }));
      }
      else
      {
        HandleRfEvent((RfTestMode)e.data[3], e.data);
      }
    }

    /// <summary>
    /// Any start confirmation, including STOP, starts the countdown. Every mode except PER
    /// unsubscribes after the first event, because PER keeps sending progress responses.
    /// </summary>
    private void HandleRfEvent( RfTestMode Mode, byte[] data)
    {
      switch (Mode)
      {
        case RfTestMode.RFTEST_MODE_TX:
        case RfTestMode.RFTEST_MODE_RX:
        case RfTestMode.RFTEST_MODE_TXRX:
        case RfTestMode.RFTEST_MODE_STOP:
        case RfTestMode.RFTEST_MODE_PER:
        case RfTestMode.RFTEST_MODE_CW:
          this.toolStripStatusLabel.Text = Strings.LabelTestStarted;
          timer1.Start();
          if(Mode != RfTestMode.RFTEST_MODE_PER)
            Esl.BaseStation.EslRfTestEvent -= new EventHandler<EslEventArgs>(BS_RfTestEvent);
          break;
        case RfTestMode.RFTEST_MODE_PER_RESPONSE:
          // The counts are big-endian 16-bit values: bytes 4–5 are packets sent and bytes 6–7 are
          // packets received.
          int rx = data[6] << 8 | data[7];
          int send = data[4] << 8 | data[5];
          int nrOfPackets = int.Parse(comboBoxNrOfPackets.SelectedItem.ToString());
          // For example, with 1000 selected, send 1000 and rx 950 gives 100 − 95 = 5%. The handler
          // then unsubscribes, resets the base station and restores the controls.
          if (send >= nrOfPackets)
          {
            toolStripStatusLabel.Text = string.Format("Error rate: {0}%", 100f - ((float)rx / send*100));
            Esl.BaseStation.EslRfTestEvent -= new EventHandler<EslEventArgs>(BS_RfTestEvent);
            Esl.BaseStation.SendReset();
            numericUpDownChannel.Enabled = true;
            numericUpDownDuration.Enabled = true;
            btnStartEcho.Enabled = true;
            ScanButton.Enabled = true;
            labelCountDown.Text = countDown.ToString();
            timer1.Stop();
          }
          else
            toolStripStatusLabel.Text = string.Format("Progress (RX/TX): {0}/{1}", rx, send);
          break;
      }
    }

    private void BS_ResetEvent(object sender, EslEventArgs e)
    {
      if (this.InvokeRequired)
      {
        this.BeginInvoke((MethodInvoker)(() =>
          {
            this.btnStartEcho.Enabled = true;
            this.ScanButton.Enabled = true;
            this.toolStripStatusLabel.Text = "";
            this.numericUpDownChannel.Enabled = true;
          }));
      }
      else
      {
        this.btnStartEcho.Enabled = true;
        this.ScanButton.Enabled = true;
        this.toolStripStatusLabel.Text = "";
        this.numericUpDownChannel.Enabled = true;
      }
    }

    private void btnStartRfTest_Click(object sender, EventArgs e)
    {
		  if (!Started)
		  {
			  // TX is the default if no radio button matches; the buttons are checked in the order
			  // shown.
			  RfTestMode Mode = RfTestMode.RFTEST_MODE_TX;
			  if (this.radioButtonRx.Checked)
				  Mode = RfTestMode.RFTEST_MODE_RX;
			  else if (this.radioButtonTx.Checked)
				  Mode = RfTestMode.RFTEST_MODE_TX;
			  else if (this.radioButtonTxRx.Checked)
				  Mode = RfTestMode.RFTEST_MODE_TXRX;
			  else if (this.radioButtonPER.Checked)
				  Mode = RfTestMode.RFTEST_MODE_PER;
		      else if (this.radioButtonCW.Checked)
                  Mode = RfTestMode.RFTEST_MODE_CW;

		      // Later code parses SelectedItem for PER, so a null selection has to stop the test
		      // here.
		      if (Mode == RfTestMode.RFTEST_MODE_PER && comboBoxNrOfPackets.SelectedItem == null)
			  {
				  MessageBox.Show("Please select nr of packets first");
                  return;
			  }
            // The saved value is the channel that both request calls pass, as a byte.
            Settings.Default.RfTestChannel = numericUpDownChannel.Value;
            Settings.Default.Save();
            if (this.Esl != null)
			    {
				    countDown = (int)this.numericUpDownDuration.Value;
				    labelCountDown.Text = countDown.ToString();
				    this.numericUpDownChannel.Enabled = false;
				    this.numericUpDownDuration.Enabled = false;
				    this.btnStartEcho.Enabled = false;
				    Esl.Purge();
				    if (Mode == RfTestMode.RFTEST_MODE_TXRX || Mode == RfTestMode.RFTEST_MODE_PER)
					    this.ScanButton.Enabled = false;
				    // For PER, the first argument is the packet count instead of the duration, and
				    // the duty cycle values are zero.
				    if (Mode != RfTestMode.RFTEST_MODE_PER)
                        Esl.RequestRfTest((ushort) countDown, (byte) Settings.Default.RfTestChannel, Mode, (Byte)this.numericUpDownOn.Value, (Byte)this.numericUpDownOff.Value);
				    else
                        Esl.RequestRfTest(UInt16.Parse(comboBoxNrOfPackets.SelectedItem.ToString()), (byte)Settings.Default.RfTestChannel, Mode, 0,0);
				    // The subscription is added after the request, and BS_RfTestEvent handles the
				    // replies. The early return leaves Started false, so each label test is a
				    // fresh start.
				    Esl.BaseStation.EslRfTestEvent += new EventHandler<EslEventArgs>(BS_RfTestEvent);
				    toolStripStatusLabel.Text = Strings.LabelWaitRf;
				    return;
			    }
			    if (this.Ebs != null)
			    {
				    this.Started = true;
				    // From here on the same button acts as a stop button for the base station
				    // test.
				    this.btnStartEcho.Text = Strings.ButtonStopRfTest;
				    this.numericUpDownChannel.Enabled = false;

				  Ebs.RfTestmode((ushort)this.numericUpDownDuration.Value, (byte) Settings.Default.RfTestChannel, Mode, (Byte)this.numericUpDownOn.Value, (Byte)this.numericUpDownOff.Value);
				  this.toolStripStatusLabel.Text = Strings.LabelTestStarted;
				  this.ScanButton.Enabled = false;
			  }
		  }
		  else
		  {
			  this.Started = false;
			  if (this.Ebs != null)
			  {
				  this.btnStartEcho.Text = Strings.ButtonStartRfTest;
				  this.toolStripStatusLabel.Text = Strings.LabelResetBaseStation;
				  // The button stays disabled until BS_ResetEvent reports that the reset finished.
				  this.btnStartEcho.Enabled = false;
				  Ebs.SendReset();
			  }
		  }
	}

    /// <summary>
    /// Shows the current value and then decrements it, so a 60-second duration takes 60 ticks to
    /// reach zero. At zero the controls come back and the label is purged.
    /// </summary>
    private void timer1_Tick(object sender, EventArgs e)
    {
      labelCountDown.Text = countDown.ToString();
      if (--countDown == 0)
      {
        this.numericUpDownChannel.Enabled = true;
        this.numericUpDownDuration.Enabled = true;
        this.btnStartEcho.Enabled = true;
        this.ScanButton.Enabled = true;
        labelCountDown.Text = countDown.ToString();
        this.toolStripStatusLabel.Text = "";
        timer1.Stop();
        if (Esl != null)
          Esl.Purge();
      }
    }

    private void ScanButton_Click(object sender, EventArgs e)
    {
      if (Esl != null)
      {
        // A label scans through its base station, while the base station path scans the station
        // itself.
        RfScan scan = new RfScan(Esl.BaseStation);
        scan.ShowDialog();
      }
      else if (Ebs != null)
      {
        RfScan scan = new RfScan(Ebs);
        scan.ShowDialog();
      }
    }

    private void radioButtonTx_CheckedChanged(object sender, EventArgs e)
    {
      // Transmit uses the on/off duty cycle inputs, which are passed as bytes to the request.
      labelDutyOnOffTime.Text = "Duty Cycle On/Off (ms):";
      labelDutyOnOffTime.Visible = true;
      numericUpDownOff.Visible = true;
      numericUpDownOn.Visible = true;
      comboBoxNrOfPackets.Visible = false;
      
    }

    private void radioButtonRx_CheckedChanged(object sender, EventArgs e)
    {
      AllUiToFalse();
    }

    private void radioButtonTxRx_CheckedChanged(object sender, EventArgs e)
    {
      AllUiToFalse();
    }

    private void radioButtonPER_CheckedChanged(object sender, EventArgs e)
    {
      // PER reuses the same label for the packet count, and the combo box sits where the duty
      // cycle inputs were.
      labelDutyOnOffTime.Text = "Nr of Packets:";
      labelDutyOnOffTime.Visible = true;
      numericUpDownOff.Visible = false;
      numericUpDownOn.Visible = false;
      comboBoxNrOfPackets.Visible = true;
    }

    private void radioButtonCW_CheckedChanged(object sender, EventArgs e)
    {
      AllUiToFalse();
    }


    /// <summary>
    /// Receive, Echo and Continuous Wave take no extra input, so every optional control is hidden.
    /// </summary>
    private void AllUiToFalse()
    {
      labelDutyOnOffTime.Visible = false;
      numericUpDownOff.Visible = false;
      numericUpDownOn.Visible = false;
      comboBoxNrOfPackets.Visible = false;
    }
  }
}
