using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;
using Mivanix.EslControl;
using Mivanix.EslControl.Languages;

namespace EslServer
{
    public partial class MainForm : Form
    {
        private EslBaseStationForm _BaseStationsForm;
        private TabPage _BaseStationsPage;
        private EslLabelForm _EslsForm;
        private TabPage _EslsPage;
        private XmlTemplateForm _TemplateForm;
        private TabPage _TemplatePage;
        private ConfigForm _ConfigForm;
        private TabPage _ConfigPage;
        private LogForm _LogForm;
        private TabPage _LogPage;
        private DBForm _DBForm;
        private TabPage _DBPage;
        private ProgressBox CloseProgramProgressBox;
        private BackgroundWorker CloseProgramWorker;

        public static DateTime LastAuthentication { get; private set; } = DateTime.Now.AddMinutes(-Mivanix.EslControl.Properties.Settings.Default.PassWordSessionTimeout);
        public static PermissionFlags LastAuthenticationPermissions { get; private set; } = PermissionFlags.None;
        public static string LastAuthenticatedUser { get; private set; } = null;
        private EslController EslController;
        private static PasswordBox PasswordControl = null;

        #region Initialize Form and Automatic Language Management
        public MainForm(EslController controller)
        {
            EslController = controller;
            InitializeComponent();
        }

        public void SetUIStrings()
        {
            if (!string.IsNullOrEmpty(Mivanix.EslControl.Properties.Settings.Default.ConfigFile)) Text = Strings.TitleMain + " (" + System.IO.Path.GetFileNameWithoutExtension(Mivanix.EslControl.Properties.Settings.Default.ConfigFile) + ")";
            else if (Program.DesignerMode) Text = "Mivanix ESL Template designer";
            else Text = Strings.TitleMain;

            ProgressStatusLabel.Text = Strings.LabelProgressStatus;
            TrayNotifyIcon.BalloonTipText = Strings.LabelNotifyIconBalloonTip;
            foreach (TabPage t in TabControl.Controls)
            {
                if (!Program.DesignerMode)
                {
                    if (t.Controls.Contains(_BaseStationsForm)) {
                        t.Text = Strings.TabPageBaseStations;
                        _BaseStationsForm.SetUIStrings();
                    } else if (t.Controls.Contains(_EslsForm)) {
                        t.Text = Strings.TabPageEsls;
                        _EslsForm.SetUIStrings();
                    } else if (t.Controls.Contains(_LogForm)) {
                        t.Text = "Log";
                        _LogForm.SetUIStrings();
                    }
                }
                if (t.Controls.Contains(_DBForm))
                {
                    t.Text = Strings.TabPageData;
                    _DBForm.SetUIStrings();
                }
                else if (t.Controls.Contains(_TemplateForm))
                {
                    t.Text = Strings.TabPageTemplates;
                    _TemplateForm.SetUIStrings();
                }
                else if (t.Controls.Contains(_ConfigForm))
                {
                    t.Text = Strings.TabPageSettings;
                    _ConfigForm.SetUIStrings();
                }
            }
        }

        void MainForm_DatabaseLockedEvent(EventArgs e)
        {
            try
            {
                if (_DBForm != null && _DBForm.IsHandleCreated)
                {
                    _DBForm.SuspendDataView();
                }
            }
            catch (Exception ex)
            {
                EslController.LogException($"MainForm, DatabaseLockedEvent {ex.Message}");
            }
        }

        void MainForm_DatabaseUnlockedEvent(EventArgs e)
        {
            try
            {
                if (_DBForm != null && _DBForm.IsHandleCreated)
                {
                    _DBForm.ResumeDataView();
                }
            }
            catch (Exception ex)
            {
                EslController.LogException($"MainForm, DatabaseUnlockedEvent {ex.Message}");
            }
        }

        void MainForm_DatabaseChangedEvent(EventArgs e)
        {
            try
            {
                if (_DBForm != null && _DBForm.IsHandleCreated)
                {
                    _DBForm.LoadData(false);
                }
            }
            catch (Exception ex)
            {
                EslController.LogException("Database Changed Event error: " + ex.Message);
            }
        }

        void MainForm_TemplateChangedEvent(EventArgs e)
        {
            try
            {
                if ((_TemplateForm != null) && (_TemplateForm.IsHandleCreated)) _TemplateForm.FileImported();
            }
            catch (Exception ex)
            {
                EslController.LogException("Template imported, could not update Template form: " + ex.Message);
            }
        }

        public void ReInitializeComponents()
        {
            if (_EslsForm != null) _EslsForm.InitSettings();
            if (_DBForm != null)
            {
                _DBForm.InitSettings(true);
                _DBForm.LoadLinks(false);
                _DBForm.LoadData(false);
            }
            if (_ConfigForm != null) _ConfigForm.InitSettings();
            if (_LogForm != null) _LogForm.InitSettings();
            if (_BaseStationsForm != null) _BaseStationsForm.InitSettings();
            if (_TemplateForm != null) _TemplateForm.InitSettings();
        }

        private void MainForm_LinkDataChangedEvent(EventArgs e)
        {
            if ((_DBForm != null) && (_DBForm.IsHandleCreated))
            {
                _DBForm.LoadLinks(false);
            }
        }

        private delegate void UpdateProgressDelegate(int Pending, int Processed, int Total);

        private void UpdateProgressEvent(object sender, ProgressEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new UpdateProgressDelegate(UpdateProgress), new object[] { e.Pending, e.Processed, e.Total });
            }
            else
            {
                UpdateProgress(e.Pending, e.Processed, e.Total);
            }
        }

        private void UpdateProgress(int Pending, int Processed, int Total)
        {
            if ((Total != 0) && (Processed <= Total)) ProcessingProgressBar.Value = Processed * 100 / Total;
            ProgressTextBox.Text = "(" + Pending + "/" + Processed + ")";
        }

        private void FillTabControll()
        {
            Cursor OldCursor = Cursor;
            Cursor = Cursors.WaitCursor;
            SuspendLayout();

			TabControl.Controls.Clear();

            if (!Program.DesignerMode)
            {
                _BaseStationsForm = new EslBaseStationForm { Dock = DockStyle.Fill};
                _BaseStationsPage = new TabPage("Base Stations");
                _BaseStationsPage.Controls.Add(_BaseStationsForm);
                TabControl.Controls.Add(_BaseStationsPage);

                _DBForm = new DBForm(this) { Dock = DockStyle.Fill };
                _EslsForm = new EslLabelForm(this) { Dock = DockStyle.Fill};
                _EslsPage = new TabPage("ESLs");
                _EslsPage.Controls.Add(_EslsForm);
                TabControl.Controls.Add(_EslsPage);

                _DBPage = new TabPage("Data");
                _DBPage.Controls.Add(_DBForm);
                _DBPage.Tag = _DBForm;
                TabControl.Controls.Add(_DBPage);
            }
            try
            {
                _TemplateForm = new XmlTemplateForm { Dock = DockStyle.Fill };
                _TemplatePage = new TabPage("Templates");
                _TemplatePage.Controls.Add(_TemplateForm);
                TabControl.Controls.Add(_TemplatePage);
            }
            catch (Exception ex)
            {
                EslController.LogException("Template-tab error: " + ex.Message);
                Trace.WriteLine(ex.Message);
                if (ex.StackTrace != null)
                {
                    System.Windows.Forms.MessageBox.Show("Unknown exception, please send this error to support@company.example\r\n" + ((ex.InnerException != null) ? (ex.InnerException.Message + "\r\n") : "") + ex.StackTrace, "(" + VersionInfo.AssemblyVersion + ") " + ex.Message);
                    foreach (string s in ex.StackTrace.Split('\n'))
                    {
                        Trace.WriteLine(s);
                    }
                }
                if (ex.InnerException != null)
                {
                    Trace.WriteLine(ex.InnerException.Message);
                }
            }

			if (Program.DesignerMode)
            {
                _DBForm = new DBForm(this) {Dock = DockStyle.Fill};
                _DBPage = new TabPage("Data");
                _DBPage.Controls.Add(_DBForm);
                _DBPage.Tag = _DBForm;
                _DBPage.ToolTipText = "Use the ESL Server application to alter database settings";
                TabControl.Controls.Add(_DBPage);
            }
            else
            {
                _LogForm = new LogForm { Dock = DockStyle.Fill };
                _LogPage = new TabPage("Logging");
                _LogPage.Controls.Add(_LogForm);
                TabControl.Controls.Add(_LogPage);
            }
            _ConfigForm = new ConfigForm(this) { Dock = DockStyle.Fill };
            _ConfigPage = new TabPage("Settings");
            _ConfigPage.Controls.Add(_ConfigForm);
            TabControl.Controls.Add(_ConfigPage);

            Cursor = OldCursor;
            ResumeLayout();
        }
        #endregion

        private void MainForm_Load(object sender, EventArgs e)
        {
            FillTabControll();
            SetUIStrings();
            if (!Program.DesignerMode)
            {
                UpdateProgress(EslImageUpdater.Pending.Count, EslImageUpdater.Total.Count, EslImageUpdater.Total.Count);
                EslImageUpdater.UpdateProgressEvent += UpdateProgressEvent;
                EslController.LinkDataChangedEvent += MainForm_LinkDataChangedEvent;
                EslController.DatabaseChangedEvent += MainForm_DatabaseChangedEvent;
                EslController.DatabaseLockedEvent += MainForm_DatabaseLockedEvent;
                EslController.DatabaseUnlockedEvent += MainForm_DatabaseUnlockedEvent;
                EslController.TemplateChangedEvent += MainForm_TemplateChangedEvent;
            }
            else
            {
                ProgressTextBox.Visible = false;
                ProgressStatusLabel.Visible = false;
                ProcessingProgressBar.Visible = false;
                EslController.LinkDataChangedEvent += MainForm_LinkDataChangedEvent;
                EslController.DatabaseChangedEvent += MainForm_DatabaseChangedEvent;
                EslController.DatabaseLockedEvent += MainForm_DatabaseLockedEvent;
                EslController.DatabaseUnlockedEvent += MainForm_DatabaseUnlockedEvent;
                EslController.TemplateChangedEvent += MainForm_TemplateChangedEvent;
            }
        }

        private bool CloseForm()
        {
            try
            {
                if (CloseProgramWorker != null)
                {
                    if (CloseProgramWorker.IsBusy || (EslNetworkController.EslList.Count > 0)) return true;
                    if (CloseProgramProgressBox != null) CloseProgramProgressBox.Dispose();
                    return false;
                }
                if (!Program.SilentMode)
                {
                    if (CloseProgramProgressBox == null)
                    {
                        CloseProgramProgressBox = new ProgressBox(Strings.TitleClosing, Strings.MessageDisconnectEsls, EslNetworkController.EslList.Count);
                        try
                        {
                            CloseProgramProgressBox.Show(this);
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine(ex.Message);
                        }
                    }
                    CloseProgramWorker = new BackgroundWorker();
                    CloseProgramWorker.DoWork += (_, __) =>
                    {
                        CloseProcesses();
                    };
                    CloseProgramWorker.RunWorkerCompleted += (_, __) =>
                    {
                        if (CloseProgramProgressBox != null) CloseProgramProgressBox.Dispose();
                        Dispose();
                    };
                    CloseProgramWorker.RunWorkerAsync();
                    return true;
                }
                else
                {
                    CloseProcesses();
                    return false;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
                return false;
            }

        }

        void CloseProcesses()
        {
            EslController.Stop();
			if (!Program.DesignerMode)
			{
			    if (Mivanix.EslControl.Properties.Settings.Default.WebServiceEnabled) EslWebService.Stop();
			    if (_BaseStationsForm != null) _BaseStationsForm.EslBaseStationForm_Closing();
			    if (_EslsForm != null) _EslsForm.EslLabelForm_Closing();
			    while (EslNetworkController.EslList.Count > 0) Thread.Sleep(100);

			    if (CloseProgramProgressBox != null)
			    {
			        CloseProgramProgressBox.SetLabel("Saving Status Information");
			    }
			}
			else
			{
				EslController.LogUserAction("Default user", "Template designer closed");
			}
		}

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (Mivanix.EslControl.Properties.Settings.Default.CloseToTray && !TrayNotifyIcon.Visible && !Program.DesignerMode)
            {
                TrayNotifyIcon.Visible = true;
                TrayNotifyIcon.ShowBalloonTip(500);
                Hide();
                e.Cancel = true;
                return;
            }

            if (_TemplateForm != null)
            {
                if (_TemplateForm.CloseTemplate() == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
            }

            TrayNotifyIcon.Visible = false;
            e.Cancel = CloseForm();

        }

        #region MainFormAccessControl
        public static bool CheckAuthentication(PermissionFlags Permission, string logMessage)
        {
            return CheckAuthentication(Permission, logMessage, null, null);
        }
        public static bool CheckAuthentication(PermissionFlags Permission, string logMessage, string From, string To)
        {
            // If no users are defined all operations are allowed
            if (DatabaseHelper.UserTable.Rows.Count == 0)
            {
                EslController.LogUserAction("Default user", logMessage, From, To);
                return true;
            }
            if (Program.DesignerMode)
            {
                EslController.LogUserAction("Default user", logMessage, From, To);
                return true;
            }
            if ((DateTime.Now - LastAuthentication) < TimeSpan.FromMinutes(Mivanix.EslControl.Properties.Settings.Default.PassWordSessionTimeout))
            {
                if ((LastAuthenticationPermissions & PermissionFlags.All) == PermissionFlags.All || (LastAuthenticationPermissions & Permission) == Permission)
                {
                    LastAuthentication = DateTime.Now;
                    if (logMessage != null)
                    {
                        if (LastAuthenticatedUser != null) EslController.LogUserAction(LastAuthenticatedUser, logMessage, From, To);
                    }
                    return true;
                }
            }
            try
            {
                if (PasswordControl != null) PasswordControl.Dispose();
                PasswordControl = new PasswordBox(LastAuthenticatedUser);
                if (PasswordControl.ShowDialog() == DialogResult.OK)
                {
                    if (PasswordControl.Permissions == PermissionFlags.All || (PasswordControl.Permissions & Permission) == Permission)
                    {
                        LastAuthentication = DateTime.Now;
                        LastAuthenticationPermissions = PasswordControl.Permissions;
                        LastAuthenticatedUser = PasswordControl.User;
                        if (logMessage != null)
                        {
                            if (LastAuthenticatedUser != null) EslController.LogUserAction(LastAuthenticatedUser, logMessage, From, To);
                        }
                        return true;
                    }
                    MessageBox.Show("Insufficient rights!", Strings.MessageError, true);
                    return false;
                }
                MessageBox.Show(Strings.MessagePasswordWrong, Strings.MessageError, true);
            }
            catch (Exception) { MessageBox.Show(Strings.MessagePasswordWrong, Strings.MessageError, true); }
            return false;
        }
        #endregion

        private void MainForm_Resize(object sender, EventArgs e)
        {
            if (WindowState == FormWindowState.Minimized)
            {
                if (Mivanix.EslControl.Properties.Settings.Default.MinimizeToTray)
                {
                    TrayNotifyIcon.Visible = true;
                    TrayNotifyIcon.ShowBalloonTip(500);
                    Hide();
                    return;
                }
            }
            else if (WindowState == FormWindowState.Normal)
            {
                TrayNotifyIcon.Visible = false;
            }
        }

        private void TrayNotifyIcon_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                TrayNotifyIcon.Visible = false;
                Show();
                WindowState = FormWindowState.Normal;
            }
            else if (e.Button == MouseButtons.Right)
            {
                TrayContextMenu.Show();
            }
        }

        private void TrayContextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem.Text.Equals("Exit"))
            {
                Close();
            }
            else
            {
                TrayNotifyIcon.Visible = false;
                Show();
                WindowState = FormWindowState.Normal;
            }
        }

        private void TabControl_SelectedIndexChanged_1(object sender, EventArgs e)
        {
            if (TabControl.SelectedTab == _DBPage)
            {
                if (_DBForm != null) _DBForm.UpdateDataGridViews();
            }
        }
    }
}
