/*
 * Asks for a MAC address for the given label and shows the address range of the selected variant.
 * Picking a variant fills the two read-only range boxes and prefills the MAC box with the range
 * end. OK or Enter parses the text. Invalid input keeps the dialog open; otherwise a Yes/No
 * confirmation decides whether MAC stays set when the form closes. Callers read MAC after the
 * dialog closes, and null means nothing was accepted.
 */
using Mivanix.EslControl;
using System;
using System.Windows.Forms;

namespace EslServer
{
    public partial class EnterMacBox : Form
    {
        public MAC_Address MAC { get; private set; }
        private readonly EslLabel _Esl;

        public EnterMacBox(string title, EslLabel Esl)
        {
            InitializeComponent();

            _Esl = Esl;
            this.Text = $"{title} ({_Esl.MAC})";

            textBoxMacAddress.Focus();
            textBoxMacAddress.SelectAll();

            string[] varNames = Enum.GetNames(typeof(EslVariants));
            Array.Sort(varNames);
            comboBoxVariant.DataSource = varNames;
            // When this changes the index, it raises comboBoxVariant_SelectedIndexChanged, which
            // fills the range boxes and overwrites the MAC text box.
            comboBoxVariant.SelectedIndex = comboBoxVariant.FindStringExact(Esl.Variant.ToString());
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // MAC is assigned before validation, so every rejecting path below must reset it to
            // null.
            MAC = new MAC_Address(textBoxMacAddress.Text);

            if (!MAC.IsValid)
            {
                MAC = null;
                MessageBox.Show("Please enter a unique 8-digit MAC address", Mivanix.EslControl.Languages.Strings.MessageWarning, true);
                // Returning without Close leaves the dialog open for another try.
                return;
            }

            try
            {
                if (MessageBox.Show($"The MAC address is one-time-programmable. Are you sure \"{MAC}\" is unique and correct?", Mivanix.EslControl.Languages.Strings.MessageWarning, MessageBoxButtons.YesNo) != DialogResult.Yes)
                {
                    // Answering No closes the dialog with MAC null, the same result as cancelling.
                    MAC = null;
                }
            }
            catch (Exception ex)
            {
                EslController.LogException("EnterMacBox, buttonOk confirm dialog: " + ex.Message);
            }

            Close();
        }

        private void textBoxMacAddress_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Enter takes the same validation and confirmation path as the OK button.
                buttonOk_Click(null, new EventArgs());
            }
        }

        private void comboBoxVariant_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // If no range is known for the variant, the range boxes and MAC text keep their
                // previous contents.
                if (EslNetworkController.EslRangeByVariant((EslVariant)Enum.Parse(typeof(EslVariant), comboBoxVariant.SelectedItem.ToString()), out MAC_Address start, out MAC_Address end))
                {
                    textBoxRangeStartAddress.Text = start.ToString();
                    textBoxRangeEndAddress.Text = end.ToString();
                    // The end of the range becomes the suggested MAC, already selected so typing
                    // replaces it.
                    textBoxMacAddress.Text = end.ToString();
                }
                textBoxMacAddress.Focus();
                textBoxMacAddress.SelectAll();
            }
            catch (Exception ex)
            {
                EslController.LogMessage("ReactivateBox, VariantSelectedIndex: " + ex.Message);
            }
        }
    }
}
