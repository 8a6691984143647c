using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Mivanix.EslControl.Properties;

namespace Mivanix.EslControl
{
    /// <summary>
    /// Product data and label links, from CSV files (DbFormat 0) or an SQL database (DbFormat 1-7),
    /// plus the status, user, image and log tables the screens and the web service show.
    /// CSV: the products are every file in InputFolder with one of the CsvExtensions (except the
    /// link file links.csv and pending link_*.csv files), the first line of each a header; the
    /// links are InputFolder\links.csv, a header and rows ID;variant letter;MAC[;Layer]. Both use
    /// FieldSeparator. SQL: the tables the SQL settings name.
    /// Start() hooks the log tables to the library's log and loads everything.
    /// </summary>
    public static partial class DatabaseHelper
    {
        /// <summary>The link table's file in CSV mode, in the input folder.</summary>
        public const string LinkFileName = "links.csv";

        static readonly object dataLock = new object();
        static bool started;

        /// <summary>The product rows, as loaded; the Data tab's grid edits it.</summary>
        public static DataTable ProductTable { get; private set; } = new DataTable("Products");

        /// <summary>Product ID → its rows, keyed by their position in ProductTable.</summary>
        public static Dictionary<string, SortedList<string, DataRow>> IndexedIDs { get; private set; } = new Dictionary<string, SortedList<string, DataRow>>();

        /// <summary>Name of the product ID column (IdFieldNr for CSV, SqlIdField for SQL).</summary>
        public static string IdField { get; private set; }

        /// <summary>Name of the description column (DescriptionFieldNr / SqlDescriptionField).</summary>
        public static string DescriptionField { get; private set; }

        /// <summary>CSV mode: the file each product row came from, and the file for new rows.</summary>
        static Dictionary<DataRow, string> productFiles = new Dictionary<DataRow, string>();
        static string newProductFile;

        /// <summary>The data format in force; DbFormat 0 or less is CSV.</summary>
        internal static DBaseType Format
        {
            get { return Settings.Default.DbFormat <= 0 ? DBaseType.CSV : (DBaseType)(int)Settings.Default.DbFormat; }
        }

        /// <summary>The CSV field separator; a tab may come back from the stored settings as '\0'.</summary>
        internal static char Separator
        {
            get { return Settings.Default.FieldSeparator == '\0' ? '\t' : Settings.Default.FieldSeparator; }
        }

        internal static string InputFolder
        {
            get { return PathHelper.GetDirectoryPath(Settings.Default.InputFolder); }
        }

        /// <summary>
        /// Hooks the log tables to the library's log and loads products, links and the other tables
        /// from the source the settings name. Errors are logged; the tables stay empty then.
        /// </summary>
        public static void Start()
        {
            lock (dataLock)
            {
                if (!started)
                {
                    started = true;
                    EslNetworkController.MessageLogged += (sender, e) => AddLogMessage(e);
                    EslController.UserActionLogged += (sender, e) => AddChangeLog(e);
                    EslNetworkController.EslPollEvent += UpdateLabelStatus;
                    EslNetworkController.EslCommandEvent += AddEvent;
                }
            }
            try
            {
                ApplyConnectionSettings();
            }
            catch (Exception ex)
            {
                EslController.LogException("Loading data: " + ex.Message);
            }
        }

        /// <summary>
        /// Takes the data settings in force: for an SQL format tests the connection they describe
        /// (throwing with the reason when it fails), then reloads products, links (which find their
        /// products) and the other tables.
        /// </summary>
        public static void ApplyConnectionSettings()
        {
            DBaseType type = Format;
            if (type != DBaseType.CSV)
            {
                SqlTestConnection(Settings.Default.SqlServer, Settings.Default.SqlDatabase, Settings.Default.SqlUserId,
                    Settings.Default.SqlPassword.DecryptString().ToInsecureString(), type);
                if (!SqlConnectionResult(out string error))
                    throw new InvalidOperationException("SQL connection failed: " + error);
            }
            ReloadProductData();
            ReloadLinks();
            ReadStatusTables();
        }

        #region Products
        /// <summary>
        /// Reads the products again from the CSV files or the SQL product table (the linked-products
        /// table when LoadOnlyLinkedProducts is set) and rebuilds IndexedIDs.
        /// </summary>
        public static DataTable ReloadProductData()
        {
            EslController.OnDatabaseLocked();
            try
            {
                var files = new Dictionary<DataRow, string>();
                DataTable table;
                string idField, descriptionField;
                if (Format == DBaseType.CSV)
                {
                    table = ReadProductFiles(files, out string newFile);
                    newProductFile = newFile;
                    idField = ColumnName(table, Settings.Default.IdFieldNr);
                    descriptionField = ColumnName(table, Settings.Default.DescriptionFieldNr);
                }
                else
                {
                    string source = Settings.Default.LoadOnlyLinkedProducts ? Settings.Default.SqlLinkedProductTable : Settings.Default.SqlProductTable;
                    table = SqlSelect("SELECT * FROM " + TableName(source));
                    idField = Settings.Default.SqlIdField;
                    descriptionField = Settings.Default.SqlDescriptionField;
                }
                table.TableName = "Products";
                table.AcceptChanges();
                lock (dataLock)
                {
                    ProductTable = table;
                    productFiles = files;
                    IdField = idField;
                    DescriptionField = descriptionField;
                    IndexedIDs = IndexProducts(table, idField);
                }
            }
            finally
            {
                EslController.OnDatabaseUnlocked();
            }
            EslController.OnDatabaseChanged();
            return ProductTable;
        }

        /// <summary>
        /// Writes the edits of ProductTable back: CSV rewrites each file that holds a changed row
        /// (new rows go to the first file); SQL updates the product table by its ID field, unless
        /// the table is read-only (public, or only the linked products are loaded).
        /// </summary>
        public static void SaveData()
        {
            DataTable table = ProductTable;
            if (table.GetChanges() == null)
                return;
            EslController.OnDatabaseLocked();
            try
            {
                if (Format == DBaseType.CSV)
                {
                    WriteProductFiles(table);
                }
                else
                {
                    if (Settings.Default.ReadOnlyProductTable || Settings.Default.LoadOnlyLinkedProducts)
                        throw new InvalidOperationException("The product table is read-only.");
                    if (string.IsNullOrEmpty(IdField) || !table.Columns.Contains(IdField))
                        throw new InvalidOperationException("ID field not configured");
                    SqlSaveChanges(table, Settings.Default.SqlProductTable, IdField);
                }
                table.AcceptChanges();
                lock (dataLock)
                {
                    productFiles = table.Rows.Cast<DataRow>().Where(r => productFiles.ContainsKey(r)).ToDictionary(r => r, r => productFiles[r]);
                    IndexedIDs = IndexProducts(table, IdField);
                }
            }
            finally
            {
                EslController.OnDatabaseUnlocked();
            }
            EslController.OnDatabaseChanged();
        }

        /// <summary>
        /// The product rows of an ID: those loaded, or, when only the linked products are loaded
        /// from SQL (or reload is set), those the SQL product table holds. Never null.
        /// </summary>
        public static List<DataRow> GetProductData(string id, bool reload)
        {
            if (string.IsNullOrWhiteSpace(id))
                return new List<DataRow>();
            id = id.Trim();
            if (!reload && IndexedIDs.TryGetValue(id, out SortedList<string, DataRow> rows))
                return rows.Values.ToList();
            if (Format != DBaseType.CSV && (reload || Settings.Default.LoadOnlyLinkedProducts) && !string.IsNullOrEmpty(Settings.Default.SqlIdField))
            {
                DataTable found = SqlSelect("SELECT * FROM " + TableName(Settings.Default.SqlProductTable) + " WHERE "
                    + Quote(Settings.Default.SqlIdField) + " = " + ParameterMarker(0), id);
                found.TableName = "Products";
                return found.Rows.Cast<DataRow>().ToList();
            }
            return new List<DataRow>();
        }

        static Dictionary<string, SortedList<string, DataRow>> IndexProducts(DataTable table, string idField)
        {
            var index = new Dictionary<string, SortedList<string, DataRow>>();
            if (string.IsNullOrEmpty(idField) || !table.Columns.Contains(idField))
                return index;
            for (int i = 0; i < table.Rows.Count; i++)
            {
                DataRow row = table.Rows[i];
                if (row.RowState == DataRowState.Deleted)
                    continue;
                string id = Convert.ToString(row[idField], CultureInfo.InvariantCulture).Trim();
                if (id.Length == 0)
                    continue;
                if (!index.TryGetValue(id, out SortedList<string, DataRow> rows))
                    index[id] = rows = new SortedList<string, DataRow>(StringComparer.Ordinal);
                rows.Add(i.ToString("D9"), row);
            }
            return index;
        }

        static string ColumnName(DataTable table, decimal fieldNr)
        {
            return fieldNr >= 0 && fieldNr < table.Columns.Count ? table.Columns[(int)fieldNr].ColumnName : null;
        }
        #endregion Products

        #region CSV files
        /// <summary>The product files of the input folder, in name order.</summary>
        static List<string> ProductFiles(string folder)
        {
            var extensions = (Settings.Default.CsvExtensions ?? "")
                .Split(new[] { '|', ';', ',', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(e => "." + e.Trim().TrimStart('*', '.'))
                .ToList();
            if (extensions.Count == 0)
                extensions.Add(".csv");
            return Directory.GetFiles(folder)
                .Where(f => extensions.Any(e => f.EndsWith(e, StringComparison.OrdinalIgnoreCase)))
                .Where(f => !Path.GetFileName(f).Equals(LinkFileName, StringComparison.OrdinalIgnoreCase)
                         && !Path.GetFileName(f).StartsWith("link_", StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => f, StringComparer.Ordinal)
                .ToList();
        }

        static DataTable ReadProductFiles(Dictionary<DataRow, string> files, out string newFile)
        {
            string folder = InputFolder;
            if (!Directory.Exists(folder))
                throw new DirectoryNotFoundException("Input folder not found: " + folder);
            var table = new DataTable("Products");
            List<string> names = ProductFiles(folder);
            newFile = names.Count > 0 ? names[0] : Path.Combine(folder, "products.csv");
            foreach (string file in names)
            {
                bool header = true;
                foreach (string line in File.ReadAllLines(file))
                {
                    if (line.Trim().Length == 0)
                        continue;
                    string[] fields = SplitCsv(line, Separator);
                    if (header)
                    {
                        header = false;
                        if (table.Columns.Count == 0)
                        {
                            foreach (string name in fields)
                                table.Columns.Add(UniqueColumnName(table, name));
                        }
                        continue;
                    }
                    while (table.Columns.Count < fields.Length)
                        table.Columns.Add(UniqueColumnName(table, null));
                    files[table.Rows.Add(fields)] = file;
                }
            }
            return table;
        }

        static void WriteProductFiles(DataTable table)
        {
            var changed = new HashSet<string>();
            foreach (DataRow row in table.Rows)
            {
                if (row.RowState != DataRowState.Unchanged)
                    changed.Add(ProductFile(row));
            }
            foreach (string file in changed)
            {
                var lines = new List<string> { JoinCsv(table.Columns.Cast<DataColumn>().Select(c => (object)c.ColumnName), Separator) };
                foreach (DataRow row in table.Rows)
                {
                    if (row.RowState != DataRowState.Deleted && ProductFile(row) == file)
                    {
                        lines.Add(JoinCsv(row.ItemArray, Separator));
                        productFiles[row] = file;
                    }
                }
                File.WriteAllLines(file, lines, new UTF8Encoding(false));
            }
        }

        static string ProductFile(DataRow row)
        {
            return productFiles.TryGetValue(row, out string file) ? file : newProductFile;
        }

        /// <summary>
        /// The fields of a CSV line; a field in double quotes may hold the separator and "" for a
        /// quote.
        /// </summary>
        internal static string[] SplitCsv(string line, char separator)
        {
            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (quoted)
                {
                    if (c == '"' && i + 1 < line.Length && line[i + 1] == '"')
                        field.Append(line[++i]);
                    else if (c == '"')
                        quoted = false;
                    else
                        field.Append(c);
                }
                else if (c == '"' && field.Length == 0)
                    quoted = true;
                else if (c == separator)
                {
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else
                    field.Append(c);
            }
            fields.Add(field.ToString());
            return fields.ToArray();
        }

        internal static string JoinCsv(IEnumerable<object> values, char separator)
        {
            return string.Join(separator.ToString(), values.Select(v =>
            {
                string text = v == null || v is DBNull ? "" : Convert.ToString(v, CultureInfo.InvariantCulture);
                return text.IndexOf(separator) >= 0 || text.IndexOf('"') >= 0 ? "\"" + text.Replace("\"", "\"\"") + "\"" : text;
            }));
        }

        /// <summary>A column name not yet in the table: the name given, else "Field" + its number.</summary>
        static string UniqueColumnName(DataTable table, string name)
        {
            name = name?.Trim();
            if (string.IsNullOrEmpty(name) || table.Columns.Contains(name))
                name = "Field" + table.Columns.Count;
            while (table.Columns.Contains(name))
                name += "_";
            return name;
        }
        #endregion CSV files
    }
}
