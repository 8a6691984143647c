/*
 * Shows one log table at a time in a read-only grid, picked from a combo box filled with the
 * LoggingTables display names. The selection handler maps the combo index to a table, binds it,
 * sorts it by the first column and shows its row count. The reload button reruns that handler, and
 * the find button searches the bound grid and moves to the row it returns.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

using Mivanix.EslControl;
using static Mivanix.EslControl.EslController;
using static Mivanix.EslControl.DatabaseHelper;

namespace EslServer
{
  public partial class LogForm : UserControl
  {
    DataTable SelectedLogTable;

    public LogForm()
    {
      InitializeComponent();
      Init();
    }

    public void SetUIStrings()
    {

    }

    private void Init()
    {
      // Clearing first lets InitSettings call Init again without adding the names twice.
      comboBoxLogTables.Items.Clear();
      // Items are added in enum order, and the selection handler casts SelectedIndex back to
      // LoggingTables, so the enum values must run 0, 1, 2… in that same order. The names the web
      // services use are aliases of the same values, so each value is added once.
      foreach (LoggingTables Logging in new System.Collections.Generic.SortedSet<LoggingTables>((LoggingTables[])Enum.GetValues(typeof(LoggingTables))))
      {
        comboBoxLogTables.Items.Add(EnumHelper<LoggingTables>.GetDisplayValue(Logging, "Name", true));
      }
    }

    public void InitSettings()
    {
      Init();
    }

    private void comboBoxLogTables_SelectedIndexChanged(object sender, EventArgs e)
    {
      // The grid and selection are reset first, so an unmatched index or a failure leaves an empty
      // grid and a disabled find button.
      dataGridViewLogData.DataSource = null;
      SelectedLogTable = null;

      try
      {
        // A SelectedIndex of -1 matches no case, so nothing is bound.
        switch ((LoggingTables)comboBoxLogTables.SelectedIndex)
        {
          case LoggingTables.EventLog:
            SelectedLogTable = EventLogTable;
            break;
          case LoggingTables.ChangeLog:
            SelectedLogTable = ChangeLogTable;
            break;
          case LoggingTables.LogMessage:
            SelectedLogTable = LogMessageTable;
            break;
          case LoggingTables.LabelStatus:
            SelectedLogTable = LabelStatusTable;
            break;
          case LoggingTables.BaseStation:
            SelectedLogTable = BaseStationTable;
            break;
        }

        if (SelectedLogTable != null)
        {
          dataGridViewLogData.DataSource = SelectedLogTable;
          dataGridViewLogData.ReadOnly = true;
          if (dataGridViewLogData.Columns.Count > 0) dataGridViewLogData.Sort(dataGridViewLogData.Columns[0], ListSortDirection.Ascending);
          labelRowCount.Text = SelectedLogTable.Rows.Count.ToString();
        }
        else
          labelRowCount.Text = "";
      }
      catch (Exception ex)
      {
        LogException("Reading Log Table: " + ex.Message);
        labelRowCount.Text = "";
      }
      // Find is enabled only while a table is bound.
      buttonProductFind.Enabled = (SelectedLogTable != null);
    }

    private void buttonProductFind_Click(object sender, EventArgs e)
    {
      FindBox FB = new FindBox("Find entry", dataGridViewLogData, FindBox.FindMode.Other);

      try
      {
        FB.ShowDialog();
        // A negative index means no row was chosen. Otherwise the current cell moves to that row's
        // first cell.
        if (FB.SelectedRowIndex >= 0)
        {
          dataGridViewLogData.CurrentCell = dataGridViewLogData.Rows[FB.SelectedRowIndex].Cells[0];
        }
        FB.Dispose();
      }
      catch (Exception ex)
      {
        LogMessage("LogForm, Find_Click failed: " + ex.Message);
      }
    }

    private void buttonReloadData_Click(object sender, EventArgs e)
    {
      // This reruns the selection handler for the current index, which rebinds whatever the chosen
      // table property returns at that moment.
      comboBoxLogTables_SelectedIndexChanged(null, new EventArgs());
    }
  }
}
