/*
 * Edits one ExtTrigger, built from a DataRow, as a single row of controls for source, event,
 * condition, action file and parameters. Each control's change handler writes its value straight
 * back into the ExtTrigger, and the read-only properties pass its current values on. Choosing a
 * source refills the event list and, for TimeEvent, swaps the condition box for a time picker
 * whose value is turned into a %TIME% condition. The remove button only raises
 * RemoveTriggerRowEvent, so taking the row away is up to whoever subscribes.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;

using Mivanix.EslControl;
using static Mivanix.EslControl.EslController;

namespace EslServer
{
  public partial class ExtTriggerRow : UserControl
  {
    #region ExtTrigger GUI

    public class EventAction
    {
      public EslVariant Variant { get; set; }
      public ActionEvent Event { get; set; }
    }

    /// <summary>
    /// These names are offered by the parameter selector and are appended to Parameters as %NAME%
    /// tokens.
    /// </summary>
    public enum EventFields { ID, VARIANT, MAC, EVENT, VALUE, MESSAGE, USER, TIME };
    public delegate void RemoveTriggerRowDelegate(ExtTriggerRow TriggerRow);
    public event RemoveTriggerRowDelegate RemoveTriggerRowEvent;

    ExtTrigger ExtTrigger;
    public TriggerSource Trigger
    {
      get
      {
        return ExtTrigger.Trigger;
      }
    }

    public ActionEvent TriggerEvent
    {
      get
      {
        return ExtTrigger.TriggerEvent;
      }
    }

    public string ID
    {
      get
      {
        return ExtTrigger.ID;
      }
    }

    public bool Enabled
    {
      get
      {
        return ExtTrigger.Enabled;
      }
    }

    public string Condition
    {
      get
      {
        return ExtTrigger.Condition;
      }
    }

    public string Action
    {
      get
      {
        return ExtTrigger.Action;
      }
    }

    public string Parameters
    {
      get
      {
        return ExtTrigger.Parameters;
      }
    }

    public DataRow EventActionRow { get; set; }
    
    private ExtTriggerRow()
    {
    }

    /// <summary>
    /// InitializeComponent must run before Init, because Init writes into the controls it creates.
    /// </summary>
    public ExtTriggerRow(DataRow Row)
    {
      InitializeComponent();
      Init(Row);
    }
    #endregion

    private void Init(DataRow Row)
    {
      ExtTrigger = new ExtTrigger(Row);
      checkBoxEnabled.Checked = ExtTrigger.Enabled;

      // The handlers are detached while the lists are bound and selected, so filling them does not
      // reparse the selection and overwrite the stored trigger or event.
      comboBoxTrigger.SelectedIndexChanged -= comboBoxTrigger_SelectedIndexChanged;
      comboBoxEvent.SelectedIndexChanged -= comboBoxEvent_SelectedIndexChanged;

      comboBoxTrigger.DataSource = Enum.GetNames(typeof(TriggerSource));
      // FindStringExact returns -1 when the stored name is not in the list, which leaves the combo
      // box with no selection.
      comboBoxTrigger.SelectedIndex = comboBoxTrigger.FindStringExact(ExtTrigger.Trigger.ToString());
      FillComboBoxEvent(ExtTrigger.Trigger);
      comboBoxEvent.SelectedIndex = comboBoxEvent.FindStringExact(ExtTrigger.TriggerEvent.ToString());
      comboBoxTrigger.SelectedIndexChanged += comboBoxTrigger_SelectedIndexChanged;
      comboBoxEvent.SelectedIndexChanged += comboBoxEvent_SelectedIndexChanged;

      // This runs after FillComboBoxEvent, so the stored condition replaces any default text it
      // wrote. Each assignment raises TextChanged, which copies the same value back into
      // ExtTrigger.
      textBoxCondition.Text = ExtTrigger.Condition ?? "";
      textBoxActionFile.Text = ExtTrigger.Action ?? "";
      textBoxParameters.Text = ExtTrigger.Parameters ?? "";
    }

    private void checkBoxEnabled_CheckedChanged(object sender, EventArgs e)
    {
      ExtTrigger.Enabled = checkBoxEnabled.Checked;
    }

    /// <summary>
    /// The switch picks the event enum whose names fill the event list. A source with no case keeps
    /// the previous list.
    /// </summary>
    private void FillComboBoxEvent(TriggerSource Source)
    {
      try
      {
        dateTimePicker.Visible = (Source == TriggerSource.TimeEvent);
        textBoxCondition.Visible = (Source != TriggerSource.TimeEvent);
        buttonFieldSelector.Visible = (Source != TriggerSource.TimeEvent);

        switch (Source)
        {
          case TriggerSource.BaseStationEvent:
            comboBoxEvent.DataSource = Enum.GetNames(typeof(BaseStationEvent));
            break;
          case TriggerSource.ButtonEvent:
            comboBoxEvent.DataSource = Enum.GetNames(typeof(ButtonEvent));
            break;
          case TriggerSource.EslEvent:
            comboBoxEvent.DataSource = Enum.GetNames(typeof(EslEvent));
            break;
          case TriggerSource.NFCEvent:
            comboBoxEvent.DataSource = Enum.GetNames(typeof(NFCEvent));
            break;
          case TriggerSource.UserAction:
            comboBoxEvent.DataSource = Enum.GetNames(typeof(ApplicationEvent));
            break;
          case TriggerSource.TimeEvent:
            comboBoxEvent.DataSource = Enum.GetNames(typeof(ScheduledEvent));
            // With no condition, the default "%TIME%=*00:00:*" is written. Its TextChanged handler
            // stores it in ExtTrigger.Condition.
            if (String.IsNullOrEmpty(ExtTrigger.Condition))
            {
              textBoxCondition.Text = "%TIME%=*00:00:*";
              dateTimePicker.Checked = true;
            }
            else
            {
              try
              {
                DateTime Time;
                // Takes the five characters that start two before the first colon. For
                // "%TIME%=*08:30:*" that is "08:30". If there is no colon, the start index is -3
                // and Substring throws, which leads to the wildcard condition below.
                DateTime.TryParse(ExtTrigger.Condition.Substring(ExtTrigger.Condition.IndexOf(':') - 2, 5), out Time);
                dateTimePicker.Value = Time;
                dateTimePicker.Checked = true;
              }
              catch
              {
                textBoxCondition.Text = "%TIME%=*:*:*";
                dateTimePicker.Checked = false;
              }
            }
            break;
        }
      }
      catch (Exception ex)
      {
        LogMessage("ExtTriggerRow, FillComboBoxEvent: " + ex.Message);
      }
    }

    private void comboBoxTrigger_SelectedIndexChanged(object sender, EventArgs e)
    {
      // The index is parsed as a number, so index 2 becomes the TriggerSource whose value is 2.
      // This matches the listed names only while the enum values run 0, 1, 2… in declaration
      // order.
      ExtTrigger.Trigger = (TriggerSource)Enum.Parse(typeof(TriggerSource), comboBoxTrigger.SelectedIndex.ToString());
      FillComboBoxEvent(ExtTrigger.Trigger);
    }

    private void buttonFieldSelector_Click(object sender, EventArgs e)
    {
      ConditionBuildBox BuildBox = new ConditionBuildBox("Condition editor", ExtTrigger.Condition, false);

      try
      {
        if (BuildBox.ShowDialog() == DialogResult.OK)
        {
          // The condition is stored only when the editor closes with OK.
          textBoxCondition.Text = ExtTrigger.Condition = BuildBox.Condition;
        }
        BuildBox.Dispose();
      }
      catch (Exception ex)
      {
        LogMessage("ExtTriggerRow, buttonFieldSelector: " + ex.Message);
      }
    }

    private void buttonBrowse_Click(object sender, EventArgs e)
    {
      OpenFileDialog OpenDialog = new OpenFileDialog()
      {
        CheckFileExists = true,
        Filter = "Script file|*.sql;*.bat;*.exe"
      };

      if (OpenDialog.ShowDialog() == DialogResult.OK)
      {
        string directoryName = PathHelper.SetDirectoryPath(Path.GetDirectoryName(OpenDialog.FileName));
        // The chosen file's directory is passed through PathHelper.SetDirectoryPath and then
        // rejoined with the file name.
        textBoxActionFile.Text = ExtTrigger.Action = Path.Combine(directoryName, Path.GetFileName(OpenDialog.FileName));
      }
    }

    private void buttonRemove_Click(object sender, EventArgs e)
    {
      RemoveTriggerRowEvent?.Invoke(this);
    }

    private void textBoxActionFile_TextChanged(object sender, EventArgs e)
    {
      ExtTrigger.Action = textBoxActionFile.Text;
    }

    private void textBoxParameters_TextChanged(object sender, EventArgs e)
    {
      ExtTrigger.Parameters = textBoxParameters.Text;
    }

    private void comboBoxEvent_SelectedIndexChanged(object sender, EventArgs e)
    {
      try
      {
        // The selected name comes from a source-specific enum, so it must also exist as an
        // ActionEvent name. Otherwise Enum.Parse throws, the error is logged and TriggerEvent
        // keeps its old value.
        ExtTrigger.TriggerEvent = (ActionEvent)Enum.Parse(typeof(ActionEvent), comboBoxEvent.SelectedItem.ToString());
      }
      catch (Exception ex)
      {
        LogMessage("ExtTriggerRow, comboBoxIndexChanged: " + ex.Message);
      }
    }

    private void textBoxCondition_TextChanged(object sender, EventArgs e)
    {
      ExtTrigger.Condition = textBoxCondition.Text;
    }

    private void buttonParameterSelector_Click(object sender, EventArgs e)
    {
      // The dialog is reopened after each pick. Yes appends a token and asks again, Cancel ends
      // the loop, and an exception is logged and ends it.
      while (true)
      {
        ParameterSelectBox ParamBox = new ParameterSelectBox(
          Enum.GetNames(typeof(EventFields)));

        try
        {
          var result = ParamBox.ShowDialog();

          if (result == DialogResult.Yes)
          {
            // If _Text is "MAC", "%MAC% " is appended. An empty or null Parameters then becomes
            // "%MAC% ", and the text box is set to the whole string.
            textBoxParameters.Text = ExtTrigger.Parameters += "%" + ParamBox._Text + "% ";
            ParamBox.Dispose();
            continue;
          }
          else if(result == DialogResult.Cancel)
          {
            ParamBox.Dispose();
            break;
          }
        }
        catch (Exception ex)
        {
          LogMessage("ExtTriggerRow, buttonParamSelector: " + ex.Message);
          break;
        }
      }
    }

    private void dateTimePicker_ValueChanged(object sender, EventArgs e)
    {
      // A checked picker at 08:30 gives "%TIME%=*08:30:*". Unchecked gives "%TIME%=*:*:*", which
      // the tooltip describes as firing every minute.
      if (dateTimePicker.Checked)
      {
        ExtTrigger.Condition = "%TIME%=*" + dateTimePicker.Value.ToString("HH:mm") + ":*";
      }
      else
      {
        ExtTrigger.Condition = "%TIME%=*:*:*";
      }
      textBoxCondition.Text = ExtTrigger.Condition;
    }    
  }
}
