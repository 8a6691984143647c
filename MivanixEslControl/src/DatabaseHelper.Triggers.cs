using System;
using System.Data;
using System.IO;

namespace Mivanix.EslControl
{
    public static partial class DatabaseHelper
    {
        /// <summary>
        /// The file the external triggers are kept in: the trigger table as XML with its schema,
        /// in the user's local application data folder, where the user's settings are kept too.
        /// </summary>
        public static string TriggerFile { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "EslServer", "Triggers.xml");

        /// <summary>The external triggers, one row each (see ExtTrigger).</summary>
        public static DataTable TriggerTable { get; private set; } = NewTriggerTable();

        private static DataTable NewTriggerTable()
        {
            var table = new DataTable("Triggers");
            table.Columns.Add("Trigger", typeof(string));
            table.Columns.Add("TriggerEvent", typeof(string));
            table.Columns.Add("ID", typeof(string));
            table.Columns.Add("Enabled", typeof(bool)).DefaultValue = false;
            table.Columns.Add("Condition", typeof(string));
            table.Columns.Add("Action", typeof(string));
            table.Columns.Add("Parameters", typeof(string));
            table.PrimaryKey = new[] { table.Columns["ID"] };
            return table;
        }

        /// <summary>
        /// Reads TriggerFile into a new TriggerTable (empty when there is no file yet) and hands
        /// the triggers to the part that fires them. Unsaved edits of the old table are dropped.
        /// </summary>
        public static DataTable ReadTriggerTable()
        {
            var table = NewTriggerTable();
            if (File.Exists(TriggerFile))
                table.ReadXml(TriggerFile);
            table.AcceptChanges();
            TriggerTable = table;
            EslController.LoadTriggers(table);
            return table;
        }

        /// <summary>
        /// Writes TriggerTable to TriggerFile, and the saved triggers take effect.
        /// </summary>
        public static void SaveTriggerTable()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(TriggerFile)));
            TriggerTable.WriteXml(TriggerFile, XmlWriteMode.WriteSchema);
            TriggerTable.AcceptChanges();
            EslController.LoadTriggers(TriggerTable);
        }

        /// <summary>
        /// Adds a trigger with a new ID to TriggerTable: enabled, on a base station connecting,
        /// with no condition, script or parameters.
        /// </summary>
        public static DataRow NewTriggerRow()
        {
            DataRow row = TriggerTable.NewRow();
            row["ID"] = Guid.NewGuid().ToString("N");
            row["Trigger"] = TriggerSource.BaseStationEvent.ToString();
            row["TriggerEvent"] = BaseStationEvent.BaseStationConnected.ToString();
            row["Enabled"] = true;
            row["Condition"] = "";
            row["Action"] = "";
            row["Parameters"] = "";
            TriggerTable.Rows.Add(row);
            return row;
        }
    }
}
