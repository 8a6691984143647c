/*
 * Picks a label variant and a MAC range, then starts or stops reactivation on one base station for
 * the chosen minutes. Choosing a variant fills the range boxes from
 * EslNetworkController.EslRangeByVariant. Start checks the range, calls ReactivateESLs and marks
 * the station Reactivating; Stop calls it with false. Labels that come back arrive through the
 * station's EslReactivateEvent and go to the list through BeginInvoke on the UI thread; the
 * handler is removed when the form closes.
 */
using Mivanix.EslControl;
using System;
using System.Linq;
using System.Windows.Forms;

namespace EslServer
{
    /// <summary>
    /// Reactivates the deactivated labels of one variant within a MAC range through a base
    /// station, for a number of minutes; the labels that answer are listed. EnterMacBox is its
    /// sibling (same variant and range boxes).
    /// </summary>
    public partial class ReactivateBox : Form
    {
        private readonly EslBaseStation Ebs;

        /// <summary>
        /// With no range and UNKNOWN, no variant is selected and the range boxes stay empty.
        /// </summary>
        public ReactivateBox(EslBaseStation ebs) : this(ebs, null, null, EslVariant.UNKNOWN)
        {
        }

        /// <summary>
        /// Starts with the given range and variant; without them the variant's whole range.
        /// </summary>
        public ReactivateBox(EslBaseStation ebs, MAC_Address start, MAC_Address end, EslVariant variant)
        {
            InitializeComponent();
            Ebs = ebs;
            Text = "Reactivate ESLs (" + (ebs.Name ?? ebs.IpAddress?.ToString()) + ")";

            // Only names the label variants share with the variant letters.
            string[] names = Enum.GetNames(typeof(EslVariants)).Where(n => Enum.IsDefined(typeof(EslVariant), n)).ToArray();
            Array.Sort(names);
            comboBoxVariant.Items.AddRange(names);
            // Selecting a listed variant raises SelectedIndexChanged, which fills the boxes with
            // that variant's whole range; the lines below overwrite them only when both start and
            // end are given. FindStringExact gives -1 for an unlisted name, which leaves nothing
            // selected.
            comboBoxVariant.SelectedIndex = variant == EslVariant.UNKNOWN ? -1 : comboBoxVariant.FindStringExact(variant.ToString());
            if (start != null && end != null)
            {
                textBoxRangeStartAddress.Text = start.ToString();
                textBoxRangeEndAddress.Text = end.ToString();
            }
            // Stop starts from the station's Reactivating flag, so reopening the box still allows
            // stopping a reactivation that is running.
            buttonStop.Enabled = ebs.Reactivating;
            Ebs.EslReactivateEvent += OnReactivated;
            // Without this the station would keep calling OnReactivated on a closed form.
            FormClosed += (s, e) => Ebs.EslReactivateEvent -= OnReactivated;
        }

        private void comboBoxVariant_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxVariant.SelectedItem != null &&
                EslNetworkController.EslRangeByVariant(Variant, out MAC_Address start, out MAC_Address end))
            {
                textBoxRangeStartAddress.Text = start.ToString();
                textBoxRangeEndAddress.Text = end.ToString();
            }
        }

        /// <summary>
        /// The list holds only names defined in EslVariant, so parsing the selected text back
        /// always finds a value; no selection gives UNKNOWN.
        /// </summary>
        private EslVariant Variant => comboBoxVariant.SelectedItem == null ? EslVariant.UNKNOWN :
            (EslVariant)Enum.Parse(typeof(EslVariant), comboBoxVariant.SelectedItem.ToString());

        private void buttonStart_Click(object sender, EventArgs e)
        {
            var start = new MAC_Address(textBoxRangeStartAddress.Text);
            var end = new MAC_Address(textBoxRangeEndAddress.Text);
            // The range is compared as numbers through Int64, so a start above its end is refused
            // before the station is asked.
            if (!start.IsValid || !end.IsValid || start.Int64 > end.Int64)
            {
                labelStatus.Text = "Enter a valid MAC address range";
                return;
            }
            int result = Ebs.ReactivateESLs(true, (int)numericUpDownTime.Value, start, end, Variant);
            labelStatus.Text = Result(result);
            // Only a result of zero or more counts as started; negative results are the codes that
            // Result turns into text.
            if (result >= 0)
            {
                Ebs.Reactivating = true;
                buttonStop.Enabled = true;
                EslController.LogMessage("Reactivation of " + Variant + " " + start + " - " + end + " started on " + Ebs.IpAddress);
            }
        }

        private void buttonStop_Click(object sender, EventArgs e)
        {
            int result = Ebs.ReactivateESLs(false, 0, new MAC_Address(textBoxRangeStartAddress.Text), new MAC_Address(textBoxRangeEndAddress.Text), Variant);
            // Stop clears the flag and the button even when the station answers with an error,
            // while Start sets them only on success.
            Ebs.Reactivating = false;
            buttonStop.Enabled = false;
            labelStatus.Text = result >= 0 ? "Reactivation stopped" : Result(result);
        }

        /// <summary>The text for a result of EslBaseStation.ReactivateESLs.</summary>
        private static string Result(int result)
        {
            switch (result)
            {
                case -1: return "The base station did not answer";
                case -2: return "The base station does not support reactivation (firmware 0014 or later needed)";
                case -3: return "The base station does not support reactivation by range (firmware 0021/0054 or later needed)";
                case -4: return "The base station has no LAN id";
                case -5: return "Select a variant";
                // Unlisted negative codes are shown with their number; zero or more reads as
                // started.
                default: return result < 0 ? "Reactivation failed (" + result + ")" : "Reactivation started";
            }
        }

        private void OnReactivated(object sender, EslEventArgs e)
        {
            // The event can come after the form has closed or before its handle exists, and
            // BeginInvoke would throw in both cases.
            if (IsDisposed || !IsHandleCreated)
                return;
            BeginInvoke(new MethodInvoker(() => listBoxReactivated.Items.Add(e.esl.MAC.ToString())));
        }
    }
}
