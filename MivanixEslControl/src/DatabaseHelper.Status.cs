using System;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using Mivanix.EslControl.Properties;

namespace Mivanix.EslControl
{
    public static partial class DatabaseHelper
    {
        /// <summary>
        /// The tables of the Log tab (in its list's order) and of the web service's Logs/{name}
        /// route, which names three of them differently; those names are aliases of the same
        /// values.
        /// </summary>
        public enum LoggingTables
        {
            [Display(Name = "Event log")]
            EventLog = 0,
            [Display(Name = "Change log")]
            ChangeLog = 1,
            [Display(Name = "Log messages")]
            LogMessage = 2,
            [Display(Name = "Label status")]
            LabelStatus = 3,
            [Display(Name = "Base stations")]
            BaseStation = 4,

            [Display(Name = "Event log")]
            Eventlog = EventLog,
            [Display(Name = "Log messages")]
            LogMessages = LogMessage,
            [Display(Name = "Base stations")]
            BaseStationStatus = BaseStation,
        }

        /// <summary>The log tables keep this many rows, the newest.</summary>
        const int MaxLogRows = 10000;

        static readonly DataTable eventLog = NewTable("EventLog", "TIME", "BASESTATION", "MAC", "EVENT");
        static readonly DataTable changeLog = NewTable("ChangeLog", "TIME", "USER", "ACTION", "FROM", "TO");
        static readonly DataTable logMessages = NewTable("LogMessages", "TIME", "BASESTATION", "MAC", "MESSAGE");
        static readonly DataTable labelStatus = NewTable("LabelStatus", "MAC", "VARIANT", "STATUS", "BATTERY", "LQI", "BASESTATION", "LAST_POLL");
        /// <summary>Columns named as EBS_COLUMN names them; MAC in the stations' 6-byte form.</summary>
        static readonly DataTable baseStations = NewTable("BaseStationStatus", "IP", "PORT", "MAC", "MODEL", "NAME", "LAN_ID", "PAN_ID", "CHANNEL", "VERSION", "CONNECTED", "ESLS", "ROAMING");

        /// <summary>Label events (commands completed, timed out, ...), newest last. A copy.</summary>
        public static DataTable EventLogTable => Snapshot(eventLog);

        /// <summary>User actions (EslController.LogUserAction). A copy.</summary>
        public static DataTable ChangeLogTable => Snapshot(changeLog);

        /// <summary>Every line of the log. A copy.</summary>
        public static DataTable LogMessageTable => Snapshot(logMessages);

        /// <summary>The last poll of each label. A copy.</summary>
        public static DataTable LabelStatusTable => Snapshot(labelStatus);

        /// <summary>A row per base station, as ReadBaseStationRow last read it. A copy.</summary>
        public static DataTable BaseStationTable => Snapshot(baseStations);

        /// <summary>
        /// Users and their rights; empty (no login needed) for CSV or when the SQL user table can't
        /// be read. The empty table has the columns USER, PASSWORD, PERMISSIONS.
        /// </summary>
        public static DataTable UserTable { get; private set; } = NewTable("Users", "USER", "PASSWORD", "PERMISSIONS");

        /// <summary>Label images kept in the database: primary key MAC (short form), column IMAGE (bytes).</summary>
        public static DataTable ImagesTable { get; private set; } = NewImagesTable();

        /// <summary>Whether ImagesTable holds the SQL image table (StoreImagesInDb, SQL format).</summary>
        public static bool UpdateImagesEnabled { get; private set; }

        static DataTable NewTable(string name, params string[] columns)
        {
            var table = new DataTable(name);
            foreach (string column in columns)
                table.Columns.Add(column, column == "TIME" || column == "LAST_POLL" ? typeof(DateTime) : typeof(string));
            if (table.Columns.Contains("MAC") && columns[0] != "TIME")
                table.PrimaryKey = new[] { table.Columns["MAC"] };
            return table;
        }

        static DataTable NewImagesTable()
        {
            var table = new DataTable("Images");
            table.Columns.Add("MAC");
            table.Columns.Add("IMAGE", typeof(byte[]));
            table.PrimaryKey = new[] { table.Columns["MAC"] };
            return table;
        }

        static DataTable Snapshot(DataTable table)
        {
            lock (table)
                return table.Copy();
        }

        static void AddLogRow(DataTable table, params object[] values)
        {
            lock (table)
            {
                table.Rows.Add(values);
                if (table.Rows.Count > MaxLogRows)
                    table.Rows.RemoveAt(0);
            }
        }

        static void AddLogMessage(EslLogEventArgs e)
        {
            AddLogRow(logMessages, e.TimeStamp, e.Ebs?.IpAddress?.ToString() ?? "", e.Esl?.MAC?.ToString() ?? "", e.Message);
        }

        static void AddChangeLog(EslLogEventArgs e)
        {
            AddLogRow(changeLog, e.TimeStamp, e.User ?? "", e.Message, e.From ?? "", e.To ?? "");
        }

        static void AddEvent(EslBaseStation ebs, EslEventArgs e)
        {
            try
            {
                var what = typeof(EslEventArgs).GetProperties()
                    .Where(p => p.PropertyType == typeof(bool) && (bool)p.GetValue(e))
                    .Select(p => p.Name).ToList();
                if (e.error != EslCmdError.UNKNOWN)
                    what.Add(e.error.ToString());
                AddLogRow(eventLog, DateTime.Now, ebs?.IpAddress?.ToString() ?? "", e.esl?.MAC?.ToString() ?? "", string.Join(", ", what));
            }
            catch (Exception ex)
            {
                EslController.LogException("Event log: " + ex.Message);
            }
        }

        static void UpdateLabelStatus(EslBaseStation ebs, EslEventArgs e)
        {
            EslLabel esl = e?.esl;
            if (esl?.MAC == null)
                return;
            try
            {
                lock (labelStatus)
                {
                    string mac = esl.MAC.ToString();
                    DataRow row = labelStatus.Rows.Find(mac) ?? labelStatus.Rows.Add(mac);
                    row["VARIANT"] = esl.Variant.ToString();
                    row["STATUS"] = esl.Status.ToString();
                    row["BATTERY"] = esl.BatteryStatus?.ToString() ?? "";
                    row["LQI"] = esl.lqi?.ToString() ?? "";
                    row["BASESTATION"] = ebs?.IpAddress?.ToString() ?? "";
                    row["LAST_POLL"] = esl.LastPoll;
                }
            }
            catch (Exception ex)
            {
                EslController.LogException("Label status: " + ex.Message);
            }
        }

        /// <summary>
        /// The row of a base station in BaseStationTable, filled anew from the station.
        /// </summary>
        public static DataRow ReadBaseStationRow(EslBaseStation ebs)
        {
            if (ebs?.MAC == null)
                return null;
            lock (baseStations)
            {
                string mac = ebs.MAC.ToHex48String();
                DataRow row = baseStations.Rows.Find(mac) ?? baseStations.Rows.Add(null, null, mac);
                foreach (var column in EbsController.ColumnProperty)
                    row[column.Key.ToString()] = column.Value(ebs) ?? "";
                return row;
            }
        }

        /// <summary>
        /// The row of the base station with this MAC: filled anew when the station is registered,
        /// else the row last read (or, with create, a new row holding only the MAC; else null).
        /// </summary>
        public static DataRow ReadBaseStationRow(MAC_Address mac, bool create)
        {
            if (mac == null)
                return null;
            EslBaseStation ebs = EslNetworkController.FindBaseStation(mac);
            if (ebs != null)
                return ReadBaseStationRow(ebs);
            lock (baseStations)
            {
                DataRow row = baseStations.Rows.Find(mac.ToHex48String());
                if (row == null && create)
                    row = baseStations.Rows.Add(null, null, mac.ToHex48String());
                return row;
            }
        }

        /// <summary>
        /// For an SQL format, reads the user table, the label-status and base-station tables (their
        /// rows join those the program keeps, column by column where the names match) and, with
        /// StoreImagesInDb, the image table. A table that can't be read is logged and left out.
        /// </summary>
        public static void ReadStatusTables()
        {
            DataTable users = NewTable("Users", "USER", "PASSWORD", "PERMISSIONS");
            DataTable images = NewImagesTable();
            bool imagesEnabled = false;
            if (Format != DBaseType.CSV)
            {
                users = TrySelect(Settings.Default.SqlUserTable) ?? users;
                MergeRows(labelStatus, TrySelect(Settings.Default.SqlEslStatusTable));
                MergeRows(baseStations, TrySelect(Settings.Default.SqlBaseStationTable));
                if (Settings.Default.StoreImagesInDb)
                {
                    DataTable table = TrySelect(Settings.Default.SqlImageTable);
                    if (table != null && table.Columns.Contains("MAC") && table.Columns.Contains("IMAGE"))
                    {
                        table.PrimaryKey = new[] { table.Columns["MAC"] };
                        images = table;
                        imagesEnabled = true;
                    }
                }
            }
            users.TableName = "Users";
            images.TableName = "Images";
            UserTable = users;
            ImagesTable = images;
            UpdateImagesEnabled = imagesEnabled;
        }

        static DataTable TrySelect(string table)
        {
            if (string.IsNullOrWhiteSpace(table))
                return null;
            try
            {
                return SqlSelect("SELECT * FROM " + TableName(table));
            }
            catch (Exception ex)
            {
                EslController.LogException("Reading " + table + ": " + ex.Message);
                return null;
            }
        }

        static void MergeRows(DataTable target, DataTable source)
        {
            if (source == null || !source.Columns.Contains("MAC"))
                return;
            lock (target)
            {
                foreach (DataRow from in source.Rows)
                {
                    string mac = Convert.ToString(from["MAC"]);
                    if (mac.Length == 0)
                        continue;
                    DataRow row = target.Rows.Find(mac) ?? target.Rows.Add(target.Columns.Cast<DataColumn>().Select(c => c.ColumnName == "MAC" ? mac : null).ToArray());
                    foreach (DataColumn column in source.Columns)
                    {
                        if (target.Columns.Contains(column.ColumnName) && !(from[column] is DBNull) && column.ColumnName.ToUpperInvariant() != "MAC")
                        {
                            DataColumn to = target.Columns[column.ColumnName];
                            try
                            {
                                row[to] = to.DataType == typeof(string) ? Convert.ToString(from[column]) : from[column];
                            }
                            catch (ArgumentException)
                            {
                                // a value of another type than the program's column keeps the column's own
                            }
                        }
                    }
                }
            }
        }
    }
}
