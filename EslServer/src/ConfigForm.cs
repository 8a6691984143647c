/*
 * Copies the stored program settings into the tab's controls and writes them back on Apply. The
 * constructor fills the font list and then calls InitSettings, which Reload and a refused Apply
 * also use to show the stored values again. Apply checks the EditSettings permission first. It
 * then copies every control into Settings.Default, saves the trigger rows and the settings, and
 * restarts the web service. Last, it applies the stored font to the main form and rebuilds it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Mivanix.EslControl;
using Mivanix.EslControl.Languages;

namespace EslServer
{
    /// <summary>
    /// The Settings tab: the settings no other screen writes (web service, tray, font, password
    /// session, test and template options) and, in groupBoxTriggers, the external-trigger rows,
    /// which ConfigForm.Triggers.cs shows and saves. Apply saves and restarts the web service.
    /// </summary>
    public partial class ConfigForm : UserControl
    {
        /// <summary>
        /// Used only by Apply, to set the main form's font and rebuild its controls.
        /// </summary>
        private readonly MainForm Mainform;

        public ConfigForm(MainForm mainForm)
        {
            Mainform = mainForm;
            InitializeComponent();
            // The font list is filled before InitSettings sets comboBoxFont.Text.
            foreach (FontFamily family in FontFamily.Families)
            {
                comboBoxFont.Items.Add(family.Name);
            }
            InitSettings();
        }

        public void SetUIStrings()
        {
            labelWebServicePort.Text = Strings.LabelPortNumber;
            buttonApply.Text = Strings.ButtonApply;
            buttonReload.Text = Strings.ButtonReload;
        }

        public void InitSettings()
        {
            var settings = Mivanix.EslControl.Properties.Settings.Default;

            checkBoxWebServiceEnabled.Checked = settings.WebServiceEnabled;
            // NumericUpDown.Value throws when it is given a value outside Minimum..Maximum, so the
            // stored value is clamped first. For example, if Maximum were 65535, a stored 70000
            // would show as 65535.
            numericUpDownWebServicePort.Value = Math.Max(numericUpDownWebServicePort.Minimum, Math.Min(numericUpDownWebServicePort.Maximum, settings.WebServicePort));
            radioButtonXml.Checked = settings.WebServiceProtocolXml;
            // Both radio buttons are set, so that exactly one of them ends up checked.
            radioButtonJson.Checked = !settings.WebServiceProtocolXml;
            labelWebServiceState.Text = EslWebService.State();
            // In designer mode the web service options are shown but cannot be changed.
            groupBoxWebService.Enabled = !Program.DesignerMode;

            checkBoxMinimizeToTray.Checked = settings.MinimizeToTray;
            checkBoxCloseToTray.Checked = settings.CloseToTray;
            comboBoxFont.Text = settings.Font;
            numericUpDownPasswordTimeout.Value = Math.Max(numericUpDownPasswordTimeout.Minimum, Math.Min(numericUpDownPasswordTimeout.Maximum, settings.PassWordSessionTimeout));

            checkBoxEnableRfTestMode.Checked = settings.EnableRfTestMode;
            checkBoxAllowMacProgramming.Checked = settings.AllowMacProgramming;
            checkBoxDisplayTest.Checked = settings.DisplayTestEnabled;
            checkBoxLayering.Checked = settings.Layering;
            comboBoxImageFormat.Text = settings.Default24bppFormat;
            textBoxDefaultTemplate.Text = settings.DefaultTemplateFile;

            InitTriggerRows(groupBoxTriggers);
        }

        private void buttonApply_Click(object sender, EventArgs e)
        {
            if (!MainForm.CheckAuthentication(PermissionFlags.EditSettings, "Program settings changed"))
            {
                // A refused change puts the stored values back into the controls, so unsaved edits
                // are not left on screen.
                InitSettings();
                return;
            }
            var settings = Mivanix.EslControl.Properties.Settings.Default;

            settings.WebServiceEnabled = checkBoxWebServiceEnabled.Checked;
            settings.WebServicePort = (int)numericUpDownWebServicePort.Value;
            settings.WebServiceProtocolXml = radioButtonXml.Checked;

            settings.MinimizeToTray = checkBoxMinimizeToTray.Checked;
            settings.CloseToTray = checkBoxCloseToTray.Checked;
            // A blank font box keeps the stored font.
            if (!string.IsNullOrWhiteSpace(comboBoxFont.Text)) settings.Font = comboBoxFont.Text.Trim();
            settings.PassWordSessionTimeout = (int)numericUpDownPasswordTimeout.Value;

            settings.EnableRfTestMode = checkBoxEnableRfTestMode.Checked;
            settings.AllowMacProgramming = checkBoxAllowMacProgramming.Checked;
            settings.DisplayTestEnabled = checkBoxDisplayTest.Checked;
            settings.Layering = checkBoxLayering.Checked;
            // A blank box keeps the stored format; " .png " is stored as "png".
            if (!string.IsNullOrWhiteSpace(comboBoxImageFormat.Text)) settings.Default24bppFormat = comboBoxImageFormat.Text.Trim().TrimStart('.');
            settings.DefaultTemplateFile = textBoxDefaultTemplate.Text.Trim();

            // This runs before settings.Save, so whatever the trigger rows write to the settings
            // goes out in the same save.
            SaveTriggerRows();
            settings.Save();

            // Start closes a running host first, so this is also the restart; with the service
            // switched off it only stops it.
            if (!Program.DesignerMode) EslWebService.Start();

            // A new Font is built from the stored name, keeping the main form's size, style and
            // unit.
            Mainform.Font = new Font(settings.Font, Mainform.Font.Size, Mainform.Font.Style, Mainform.Font.Unit);
            Mainform.ReInitializeComponents();
        }

        private void buttonReload_Click(object sender, EventArgs e)
        {
            // Drops unsaved edits.
            InitSettings();
        }
    }
}
