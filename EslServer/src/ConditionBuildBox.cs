using System;
using System.Linq;
using System.Windows.Forms;

namespace EslServer
{
    /// <summary>
    /// The condition editor of an external trigger: one ConditionBuildRow per condition line,
    /// all of which must hold. Condition gives the text the rows make.
    /// </summary>
    public partial class ConditionBuildBox : Form
    {
        private readonly bool Calendar;

        public string Condition
        {
            get
            {
                return Mivanix.EslControl.Condition.Build(
                    flowLayoutPanelRows.Controls.OfType<ConditionBuildRow>().Select(row => row.getColumns(Calendar)));
            }
        }

        /// <summary>
        /// Shows the lines of condition; an empty condition gets one empty line. Calendar offers
        /// the clock's fields instead of the event's.
        /// </summary>
        public ConditionBuildBox(string title, string condition, bool calendar)
        {
            InitializeComponent();

            Text = title;
            Calendar = calendar;
            foreach (var line in Mivanix.EslControl.Condition.Parse(condition, calendar))
                AddRow(line);
            if (flowLayoutPanelRows.Controls.Count == 0)
                AddRow((-1, "", -1, "", 2));
            UpdateCondition(null);
        }

        private void AddRow((int, string, int, string, int) line)
        {
            var row = new ConditionBuildRow(line, Calendar);
            row.ConditionRowChangedEvent += UpdateCondition;
            row.RemoveConditionRowEvent += RemoveRow;
            flowLayoutPanelRows.Controls.Add(row);
        }

        private void RemoveRow(ConditionBuildRow row)
        {
            flowLayoutPanelRows.Controls.Remove(row);
            row.Dispose();
            UpdateCondition(null);
        }

        private void UpdateCondition(ConditionBuildRow row)
        {
            textBoxCondition.Text = Condition;
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            AddRow((-1, "", -1, "", 2));
            UpdateCondition(null);
        }
    }
}
