using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Mivanix.EslControl.Properties;

namespace Mivanix.EslControl
{
    public static partial class DatabaseHelper
    {
        /// <summary>
        /// The links: column 0 the product ID, 1 the variant letter, 2 the MAC, and 3 "Layer" when
        /// layering is on. The primary key is the MAC, or MAC and Layer with layering (a label then
        /// shows one product per layer).
        /// </summary>
        public static DataTable LinkTable { get; private set; } = NewLinkTable(false);

        /// <summary>Label MAC (MAC_Address.Int64) → its links, one per layer.</summary>
        public static Dictionary<ulong, List<EslLink>> IndexedLinksByMac { get; private set; } = new Dictionary<ulong, List<EslLink>>();

        /// <summary>Whether the link table has the Layer column.</summary>
        public static bool SupportsLayers
        {
            get { return LayerColumn(LinkTable) != null; }
        }

        static string LinkFile
        {
            get { return Path.Combine(InputFolder, LinkFileName); }
        }

        static DataTable NewLinkTable(bool layers)
        {
            var table = new DataTable("Links");
            table.Columns.Add("ID");
            table.Columns.Add("VARIANT");
            table.Columns.Add("MAC");
            if (layers)
                table.Columns.Add("Layer");
            SetLinkKey(table);
            return table;
        }

        static DataColumn LayerColumn(DataTable table)
        {
            return table.Columns.Contains("Layer") ? table.Columns["Layer"] : null;
        }

        static void SetLinkKey(DataTable table)
        {
            DataColumn layer = LayerColumn(table);
            table.PrimaryKey = layer == null ? new[] { table.Columns[2] } : new[] { table.Columns[2], layer };
        }

        /// <summary>
        /// Reads the links again (links.csv, or the SQL link table) and rebuilds IndexedLinksByMac.
        /// </summary>
        public static DataTable ReloadLinks()
        {
            EslController.OnDatabaseLocked();
            try
            {
                DataTable table = Format == DBaseType.CSV ? ReadLinkFile() : ReadLinkSql();
                table.TableName = "Links";
                table.AcceptChanges();
                lock (dataLock)
                {
                    LinkTable = table;
                    IndexedLinksByMac = IndexLinks(table);
                }
            }
            finally
            {
                EslController.OnDatabaseUnlocked();
            }
            EslController.OnLinkDataChanged();
            return LinkTable;
        }

        /// <summary>
        /// Writes the changes of LinkTable to links.csv or the SQL link table, and rebuilds
        /// IndexedLinksByMac. Everyone is told the links changed when there were changes, or
        /// always with reprocess (so the labels are drawn again).
        /// </summary>
        public static void SaveLinks(bool reprocess)
        {
            DataTable table = LinkTable;
            bool changed = table.GetChanges() != null;
            if (changed)
            {
                EslController.OnDatabaseLocked();
                try
                {
                    if (Format == DBaseType.CSV)
                        WriteLinkFile(table);
                    else
                        SqlSaveChanges(table, Settings.Default.SqlLinkTable, table.PrimaryKey.Select(c => c.ColumnName).ToArray());
                    table.AcceptChanges();
                    lock (dataLock)
                        IndexedLinksByMac = IndexLinks(table);
                }
                finally
                {
                    EslController.OnDatabaseUnlocked();
                }
            }
            if (changed || reprocess)
                EslController.OnLinkDataChanged();
        }

        /// <summary>
        /// Adds the Layer column to the link table (links.csv or the SQL table). False when it
        /// could not.
        /// </summary>
        public static bool ManageLayering()
        {
            if (SupportsLayers)
                return true;
            try
            {
                if (Format == DBaseType.CSV)
                {
                    DataTable table = LinkTable;
                    table.PrimaryKey = null;
                    DataColumn layer = table.Columns.Add("Layer");
                    foreach (DataRow row in table.Rows)
                    {
                        if (row.RowState != DataRowState.Deleted)
                            row[layer] = "";
                    }
                    SetLinkKey(table);
                    WriteLinkFile(table);
                    table.AcceptChanges();
                    lock (dataLock)
                        IndexedLinksByMac = IndexLinks(table);
                    EslController.OnLinkDataChanged();
                }
                else
                {
                    SqlExecute("ALTER TABLE " + TableName(Settings.Default.SqlLinkTable) + " ADD " + Quote("Layer") + " VARCHAR(32) DEFAULT '' NOT NULL");
                    ReloadLinks();
                }
                return true;
            }
            catch (Exception ex)
            {
                EslController.LogException("Layering: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Links a label to product id, or unlinks it, in LinkTable (not saved). A label links with
        /// one row, or one per layer with layering; unlinking with no layer given removes all of
        /// its rows.
        /// </summary>
        internal static void SetLink(string id, EslVariant? variant, MAC_Address mac, string layer, bool unlink)
        {
            if (mac == null || !mac.IsValid)
                throw new ArgumentException("Invalid MAC address");
            DataTable table = LinkTable;
            DataColumn layerColumn = LayerColumn(table);
            string macText = mac.ToString();
            layer = layer ?? "";
            List<DataRow> rows = table.Rows.Cast<DataRow>()
                .Where(r => r.RowState != DataRowState.Deleted && MacOf(r) == mac.Int64
                         && (layerColumn == null || (unlink && layer.Length == 0) || Convert.ToString(r[layerColumn]) == layer))
                .ToList();
            if (unlink)
            {
                foreach (DataRow row in rows)
                    row.Delete();
                return;
            }
            string letter = variant.HasValue && variant.Value != EslVariant.UNKNOWN ? variant.Value.ToShortString() : null;
            DataRow link = rows.FirstOrDefault();
            if (link == null)
            {
                link = table.NewRow();
                link[2] = macText;
                if (layerColumn != null)
                    link[layerColumn] = layer;
                link[1] = letter ?? EslNetworkController.EslVariantByAddress(mac).ToShortString();
                link[0] = id ?? "";
                table.Rows.Add(link);
            }
            else
            {
                link[0] = id ?? "";
                if (letter != null)
                    link[1] = letter;
            }
        }

        static ulong MacOf(DataRow row)
        {
            return new MAC_Address(Convert.ToString(row[2])).Int64;
        }

        static Dictionary<ulong, List<EslLink>> IndexLinks(DataTable table)
        {
            var index = new Dictionary<ulong, List<EslLink>>();
            DataColumn layer = LayerColumn(table);
            foreach (DataRow row in table.Rows)
            {
                if (row.RowState == DataRowState.Deleted)
                    continue;
                var link = new EslLink(new object[] { row[0], row[1], row[2], layer != null ? row[layer] : null }, 0);
                if (!link.MAC.IsValid)
                    continue;
                if (!index.TryGetValue(link.MAC.Int64, out List<EslLink> links))
                    index[link.MAC.Int64] = links = new List<EslLink>();
                links.Add(link);
            }
            return index;
        }

        /// <summary>
        /// links.csv: a header line, then ID;variant letter;MAC[;Layer]. A header with a fourth
        /// field, or any row with one, turns layering on. MACs are kept in their short form. A file
        /// that does not exist is an empty table.
        /// </summary>
        static DataTable ReadLinkFile()
        {
            string folder = InputFolder;
            if (!Directory.Exists(folder))
                throw new DirectoryNotFoundException("Input folder not found: " + folder);
            var rows = new List<string[]>();
            if (File.Exists(LinkFile))
            {
                foreach (string line in File.ReadAllLines(LinkFile))
                {
                    if (line.Trim().Length > 0)
                        rows.Add(DatabaseHelper.SplitCsv(line, Separator).Select(f => f.Trim()).ToArray());
                }
            }
            // The first line is the header unless it already holds a label's MAC.
            bool hasHeader = rows.Count > 0 && (rows[0].Length < 3 || !new MAC_Address(rows[0][2]).IsValid);
            DataTable table = NewLinkTable(rows.Any(r => r.Length > 3));
            foreach (string[] fields in rows.Skip(hasHeader ? 1 : 0))
            {
                if (fields.Length < 3)
                    continue;
                var mac = new MAC_Address(fields[2]);
                var values = new object[table.Columns.Count];
                values[0] = fields[0];
                values[1] = fields[1];
                values[2] = mac.IsValid ? mac.ToString() : fields[2];
                if (values.Length > 3)
                    values[3] = fields.Length > 3 ? fields[3] : "";
                // A later row for the same label (and layer) replaces the earlier one.
                DataRow existing = table.Rows.Find(values.Skip(2).ToArray());
                if (existing != null)
                    existing.ItemArray = values;
                else
                    table.Rows.Add(values);
            }
            return table;
        }

        static void WriteLinkFile(DataTable table)
        {
            var lines = new List<string> { JoinCsv(table.Columns.Cast<DataColumn>().Select(c => (object)c.ColumnName), Separator) };
            foreach (DataRow row in table.Rows)
            {
                if (row.RowState != DataRowState.Deleted)
                    lines.Add(JoinCsv(row.ItemArray, Separator));
            }
            File.WriteAllLines(LinkFile, lines, new UTF8Encoding(false));
        }

        /// <summary>
        /// The SQL link table: its first three columns are taken as ID, variant and MAC, and a
        /// column named Layer as the layer.
        /// </summary>
        static DataTable ReadLinkSql()
        {
            DataTable table = SqlSelect("SELECT * FROM " + TableName(Settings.Default.SqlLinkTable));
            if (table.Columns.Count < 3)
                throw new InvalidOperationException(Settings.Default.SqlLinkTable + ": a link table needs the columns ID, variant and MAC");
            DataColumn layer = LayerColumn(table);
            if (layer != null)
            {
                foreach (DataRow row in table.Rows)
                {
                    if (row[layer] is DBNull)
                        row[layer] = "";
                }
            }
            SetLinkKey(table);
            return table;
        }
    }
}
