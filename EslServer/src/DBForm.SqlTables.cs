using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using Mivanix.EslControl;

namespace EslServer
{
    /// <summary>
    /// The SQL page
    /// </summary>
    public partial class DBForm : UserControl
    {
        /// <summary>
        /// Serves as a means to get from the column box to the setting
        /// </summary>
        internal class BoxSettingList
        {
            /// <summary>
            /// The combo box for the table name
            /// </summary>
            internal ComboBox TableBox = null;

            /// <summary>
            /// Name of the setting to store this
            /// </summary>
            internal string Setting = null;

            /// <summary>
            /// Current value of the setting
            /// </summary>
            internal string Value = null;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="table">The combo box for the table name</param>
            /// <param name="setting">The setting name</param>
            /// <param name="value">Current setting</param>
            internal BoxSettingList(ComboBox table, string setting, string value)
            {
                // The box, setting name and value are stored as given; a null value is kept as
                // null.
                TableBox = table;
                Setting = setting;
                Value = value;
            }
        }

        /// <summary>
        /// Contains an array of table name and setting names
        /// </summary>
        internal class TablesAndSettings
        {
            /// <summary>
            /// List of values
            /// </summary>
            internal BoxSettingList[] List = null;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="parent">DBForm reference</param>
            internal TablesAndSettings(DBForm parent)
            {
                // Settings.Default values are read once, here, so each Value is a snapshot from
                // when this object is built; a setting saved later does not update it, and a fresh
                // TablesAndSettings is needed to see the new value.
                List = new BoxSettingList[]
                {
                    new BoxSettingList(parent.comboBoxProductTable, "SqlProductTable", Mivanix.EslControl.Properties.Settings.Default.SqlProductTable),
                    new BoxSettingList(parent.comboBoxProductStagingTable, "SqlProductStagingTable", Mivanix.EslControl.Properties.Settings.Default.SqlProductStagingTable),
                    new BoxSettingList(parent.comboBoxLinkTable, "SqlLinkTable", Mivanix.EslControl.Properties.Settings.Default.SqlLinkTable),
                    new BoxSettingList(parent.comboBoxLinkStagingTable, "SqlLinkStagingTable", Mivanix.EslControl.Properties.Settings.Default.SqlLinkStagingTable),
                    new BoxSettingList(parent.comboBoxEslStatusTable, "SqlEslStatusTable", Mivanix.EslControl.Properties.Settings.Default.SqlEslStatusTable),
                    new BoxSettingList(parent.comboBoxBaseStationTable, "SqlBaseStationTable", Mivanix.EslControl.Properties.Settings.Default.SqlBaseStationTable),
                    new BoxSettingList(parent.comboBoxLogMessageTable, "SqlLogMessageTable", Mivanix.EslControl.Properties.Settings.Default.SqlLogMessageTable),
                    new BoxSettingList(parent.comboBoxUserTable, "SqlUserTable", Mivanix.EslControl.Properties.Settings.Default.SqlUserTable),
                    new BoxSettingList(parent.comboBoxChangeLog, "SqlChangeLogTable", Mivanix.EslControl.Properties.Settings.Default.SqlChangeLogTable),
                    new BoxSettingList(parent.comboBoxActionPendingTable, "SqlActionPendingTable", Mivanix.EslControl.Properties.Settings.Default.SqlActionPendingTable),
                    new BoxSettingList(parent.comboBoxActionStagingTable, "SqlActionStagingTable", Mivanix.EslControl.Properties.Settings.Default.SqlActionStagingTable),
                    new BoxSettingList(parent.comboBoxActionResultsTable, "SqlActionResultTable", Mivanix.EslControl.Properties.Settings.Default.SqlActionResultTable),
                    new BoxSettingList(parent.comboBoxLinkedProductsTable, "SqlLinkedProductTable", Mivanix.EslControl.Properties.Settings.Default.SqlLinkedProductTable),
                    new BoxSettingList(parent.comboBoxImageTable, "SqlImageTable", Mivanix.EslControl.Properties.Settings.Default.SqlImageTable),
                };
            }
        }
    }
}
