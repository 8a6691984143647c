using System;
using System.Data;
using System.Windows.Forms;
using Mivanix.EslControl;

namespace EslServer
{
    /// <summary>
    /// Asks for a user name and password and checks them against DatabaseHelper.UserTable
    /// (columns USER, PASSWORD, PERMISSIONS). OK only for a matching user; a wrong name or
    /// password closes the box with Abort, which the caller reports as a wrong password.
    /// </summary>
    public partial class PasswordBox : Form
    {
        public PermissionFlags Permissions { get; private set; } = PermissionFlags.None;
        public string User { get; private set; }

        public PasswordBox(string lastUser)
        {
            InitializeComponent();
            SetUIStrings();
            textBoxUser.Text = lastUser ?? "";
            ActiveControl = string.IsNullOrEmpty(lastUser) ? (Control)textBoxUser : textBoxPassword;
        }

        private void SetUIStrings()
        {
            labelUser.Text = Mivanix.EslControl.Languages.Strings.LabelUserId;
            labelPassword.Text = Mivanix.EslControl.Languages.Strings.LabelPassword;
            buttonOk.Text = Mivanix.EslControl.Languages.Strings.ButtonOk;
            buttonCancel.Text = Mivanix.EslControl.Languages.Strings.ButtonCancel;
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            DialogResult = CheckUser(textBoxUser.Text, textBoxPassword.Text) ? DialogResult.OK : DialogResult.Abort;
            Close();
        }

        /// <summary>
        /// True, with User and Permissions set, when the table has this user (any case) with this
        /// password.
        /// </summary>
        internal bool CheckUser(string user, string password)
        {
            try
            {
                foreach (DataRow row in DatabaseHelper.UserTable.Rows)
                {
                    if (string.Equals(row["USER"].ToString(), user, StringComparison.OrdinalIgnoreCase) &&
                        row["PASSWORD"].ToString() == password)
                    {
                        User = row["USER"].ToString();
                        Permissions = (PermissionFlags)Convert.ToInt32(row["PERMISSIONS"]);
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                EslController.LogException("PasswordBox, reading the user table: " + ex.Message);
            }
            return false;
        }
    }
}
