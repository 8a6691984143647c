using System;
using System.Windows.Forms;

namespace EslServer
{
    /// <summary>
    /// Picks one event field for a trigger's parameters: Add closes with Yes and the field's name
    /// in _Text, Close with Cancel.
    /// </summary>
    public partial class ParameterSelectBox : Form
    {
        public string _Text { get; private set; }

        public ParameterSelectBox(string[] names)
        {
            InitializeComponent();

            listBoxNames.Items.AddRange(names);
            buttonAdd.Enabled = false;
        }

        private void listBoxNames_SelectedIndexChanged(object sender, EventArgs e)
        {
            buttonAdd.Enabled = listBoxNames.SelectedIndex >= 0;
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            if (listBoxNames.SelectedItem == null)
                return;
            _Text = listBoxNames.SelectedItem.ToString();
            DialogResult = DialogResult.Yes;
        }

        private void listBoxNames_DoubleClick(object sender, EventArgs e)
        {
            buttonAdd_Click(sender, e);
        }
    }
}
