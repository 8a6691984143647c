using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using Mivanix.EslControl;

namespace EslServer
{
    /// <summary>
    /// The external triggers of the Settings tab: one ExtTriggerRow per row of
    /// DatabaseHelper.TriggerTable, a button that adds one, and saving them.
    /// </summary>
    partial class ConfigForm
    {
        private FlowLayoutPanel panelTriggerRows;

        /// <summary>
        /// Shows the triggers as saved in host (the first call adds the list and the Add button
        /// to it). Unsaved edits are dropped. For the constructor and InitSettings.
        /// </summary>
        internal void InitTriggerRows(Control host)
        {
            if (panelTriggerRows == null)
            {
                panelTriggerRows = new FlowLayoutPanel()
                {
                    Dock = DockStyle.Fill,
                    FlowDirection = FlowDirection.TopDown,
                    WrapContents = false,
                    AutoScroll = true
                };
                var buttonAddTrigger = new Button() { Text = "Add trigger", AutoSize = true, Dock = DockStyle.Top };
                buttonAddTrigger.Click += buttonAddTrigger_Click;
                // Docked in reverse order of adding: the button on top, the list below it.
                host.Controls.Add(panelTriggerRows);
                host.Controls.Add(buttonAddTrigger);
            }

            foreach (var row in panelTriggerRows.Controls.OfType<ExtTriggerRow>().ToList())
                row.Dispose();
            try
            {
                foreach (DataRow row in DatabaseHelper.ReadTriggerTable().Rows)
                    AddTriggerRow(row);
            }
            catch (Exception ex)
            {
                EslController.LogException("ConfigForm, InitTriggerRows: " + ex.Message);
            }
        }

        /// <summary>
        /// Saves the triggers as the rows show them; they take effect at once.
        /// </summary>
        internal void SaveTriggerRows()
        {
            try
            {
                DatabaseHelper.SaveTriggerTable();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "External triggers");
            }
        }

        private void AddTriggerRow(DataRow row)
        {
            var triggerRow = new ExtTriggerRow(row) { EventActionRow = row };
            triggerRow.RemoveTriggerRowEvent += RemoveTriggerRow;
            panelTriggerRows.Controls.Add(triggerRow);
        }

        private void buttonAddTrigger_Click(object sender, EventArgs e)
        {
            AddTriggerRow(DatabaseHelper.NewTriggerRow());
        }

        private void RemoveTriggerRow(ExtTriggerRow TriggerRow)
        {
            TriggerRow.EventActionRow.Delete();
            panelTriggerRows.Controls.Remove(TriggerRow);
            TriggerRow.Dispose();
        }
    }
}
