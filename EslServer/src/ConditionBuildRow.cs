/*
 * One editable condition row: a left field picker, a match type and a right field picker. The
 * constructor fills both pickers from Condition.GetColumns and restores a saved condition. Every
 * edit goes through UpdateCondition, which sets the right picker's enabled state and raises
 * ConditionRowChangedEvent. getColumns reads the row back as a tuple.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace EslServer
{
    public partial class ConditionBuildRow : UserControl
    {
        /// <summary>
        /// Both events pass the row itself, so a host holding many rows knows which one changed or
        /// asked to be removed.
        /// </summary>
        public delegate void ConditionRowChangedDelegate(ConditionBuildRow Row);
        public event ConditionRowChangedDelegate ConditionRowChangedEvent = null;
        public delegate void RemoveConditionRowDelegate(ConditionBuildRow Row);
        public event RemoveConditionRowDelegate RemoveConditionRowEvent = null;

        /// <summary>
        /// Calendar must match the flag given to the constructor, or selected indexes map into a
        /// different column set.
        /// </summary>
        public (bool, string, bool, string, int) getColumns(bool Calendar = false)
        {
            bool IsText1 = true;
            bool IsText2 = true;
            string Column1 = $"{comboBoxField.Text}";
            string Column2 = $"{comboBoxField2.Text}";
            int conditionType = comboBoxMatch.SelectedIndex;
            var columns = Mivanix.EslControl.Condition.GetColumns(Calendar);

            // A picked item gives the column value, without the % wrapping. Index -1 means typed
            // text, which is returned as is with its flag left true.
            if (comboBoxField.SelectedIndex > -1)
            {
                IsText1 = false;
                // Items were added in the dictionary's key order, so the value at that same
                // position is the picked column's.
                Column1 = columns.Values.ToArray<string>()[comboBoxField.SelectedIndex];
            }
            if (comboBoxField2.SelectedIndex > -1)
            {
                IsText2 = false;
                Column2 = columns.Values.ToArray<string>()[comboBoxField2.SelectedIndex];
            }

            return (IsText1, Column1, IsText2, Column2, conditionType);
        }

        public ConditionBuildRow((int, string, int, string, int) condition, bool calendar = false)
        {
            InitializeComponent();

            var columns = Mivanix.EslControl.Condition.GetColumns(calendar);

            foreach (var col in columns.Keys)
            {
                comboBoxField.Items.Add(new Mivanix.EslControl.ComboBoxExItem(col, $"%{columns[col]}%"));
                comboBoxField2.Items.Add(new Mivanix.EslControl.ComboBoxExItem(col, $"%{columns[col]}%"));
            }

            // No subscriber can be attached yet, so the change events raised during these
            // assignments reach no one.
            comboBoxMatch.SelectedIndex = condition.Item5;
            comboBoxField.SelectedIndex = condition.Item1;
            // An index of -1 marks a free-text operand held in the string item.
            if (condition.Item1 == -1)
                comboBoxField.Text = condition.Item2;
            comboBoxField2.SelectedIndex = condition.Item3;
            if (condition.Item3 == -1)
                comboBoxField2.Text = condition.Item4;
            UpdateCondition();
        }

        private void UpdateCondition()
        {
            // Indexes 0 and 1 ("Not Empty", "Empty") need no second operand, so its text is
            // cleared.
            if (comboBoxMatch.SelectedIndex > 1)
                comboBoxField2.Enabled = true;
            else
            {
                comboBoxField2.Enabled = false;
                comboBoxField2.Text = "";
            }
            ConditionRowChangedEvent?.Invoke(this);
        }
        private void buttonRemove_Click(object sender, EventArgs e)
        {
            RemoveConditionRowEvent?.Invoke(this);
        }
        private void comboBoxMatch_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateCondition();
        }
        private void comboBoxField_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateCondition();
        }

        private void comboBoxField2_TextChanged(object sender, EventArgs e)
        {
            UpdateCondition();
        }

        private void comboBoxField2_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateCondition();
        }

        private void comboBoxField_TextChanged(object sender, EventArgs e)
        {
            UpdateCondition();
        }
    }
}
