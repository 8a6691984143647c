/*
 * Searches a DataTable and lets the user pick a row by double click. dataGridViewOriginal shows
 * the whole table, and dataGridViewCurrent shows a table with the same schema that holds only the
 * matching rows; at most one grid is visible at a time. Find copies the matching rows and records
 * each one's position in the original grid in ResultsIndices, so a double click on a result maps
 * back to the source row. After the form closes, callers read SelectedRowIndex and SelectedRow,
 * which stay -1 and null if nothing was chosen.
 */
using Mivanix.EslControl;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace EslServer
{
    public partial class FindBox : Form
    {
        /// <summary>
        /// Links makes Find rewrite a valid MAC search string into MAC_Address form. Products
        /// enables the database fallback when nothing matches. Other does neither.
        /// </summary>
        public enum FindMode { Links, Products, Other }

        /// <summary>
        /// Has the same columns as Table and holds only the matches. Each Find disposes it and
        /// builds it again.
        /// </summary>
        private DataTable Results;
        private readonly DataTable Table;
        /// <summary>
        /// Runs parallel to Results: entry i is the dataGridViewOriginal row index of Results row
        /// i. Rows imported from the database get no entry, and that import only happens when no
        /// local row matched.
        /// </summary>
        private readonly List<int> ResultsIndices = new List<int>();
        private readonly FindMode Mode = FindMode.Other;

        public int SelectedRowIndex { get; private set; } = -1;
        public DataGridViewRow SelectedRow { get; private set; } = null;

        /// <summary>
        /// The original grid is bound straight to SourceTable. The result grid gets no data source
        /// until Find runs.
        /// </summary>
        public FindBox(string Title, DataTable SourceTable, FindMode Mode)
        {
            InitializeComponent();

            this.dataGridViewOriginal.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridViewOriginal_DataError);
            this.dataGridViewCurrent.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridViewCurrent_DataError);

            dataGridViewOriginal.DataSource = SourceTable;
            dataGridViewOriginal.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells;
            dataGridViewOriginal.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridViewOriginal.CellMouseDoubleClick += new DataGridViewCellMouseEventHandler(dataGridViewOriginal_CellMouseDoubleClick);

            dataGridViewCurrent.Visible = false;
            dataGridViewOriginal.Visible = true;
            dataGridViewOriginal.ReadOnly = true;
            dataGridViewCurrent.ReadOnly = true;

            Table = SourceTable;

            // With a null table the grids stay empty, the count label keeps its designer value and
            // Find returns at once.
            if (Table != null)
            {
                try
                {
                    foreach (DataGridViewColumn c in dataGridViewOriginal.Columns)
                    {
                        c.SortMode = DataGridViewColumnSortMode.NotSortable;
                    }
                    labelResultCount.Text = Table.Rows.Count.ToString();
                }
                catch (Exception ex)
                {
                    EslController.LogException(ex.Message);
                }
            }
            this.Text = Title;
            this.Mode = Mode;
        }

        /// <summary>
        /// SourceGrid.DataSource must be a DataTable or null, because this cast sits outside the
        /// try block.
        /// </summary>
        public FindBox(string Title, DataGridView SourceGrid, FindMode Mode)
        {
            InitializeComponent();

            this.dataGridViewOriginal.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridViewOriginal_DataError);
            this.dataGridViewCurrent.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridViewCurrent_DataError);

            dataGridViewOriginal.DataSource = SourceGrid.DataSource;
            dataGridViewOriginal.AutoSizeColumnsMode = SourceGrid.AutoSizeColumnsMode;
            dataGridViewOriginal.CellMouseDoubleClick += new DataGridViewCellMouseEventHandler(dataGridViewOriginal_CellMouseDoubleClick);

            dataGridViewCurrent.Visible = false;
            dataGridViewOriginal.Visible = true;
            dataGridViewOriginal.ReadOnly = true;
            dataGridViewCurrent.ReadOnly = true;

            Table = (DataTable)SourceGrid.DataSource;

            if (Table != null)
            {
                try
                {
                    // The result grid starts bound to the full table but stays hidden until a
                    // search with a non-empty string.
                    dataGridViewCurrent.DataSource = Table;
                    dataGridViewCurrent.AutoSizeColumnsMode = dataGridViewOriginal.AutoSizeColumnsMode;

                    foreach (DataGridViewColumn c in dataGridViewCurrent.Columns)
                    {
                        c.SortMode = DataGridViewColumnSortMode.NotSortable;
                    }
                    labelResultCount.Text = Table.Rows.Count.ToString();
                }
                catch (Exception ex)
                {
                    EslController.LogException(ex.Message);
                }
            }
            this.Text = Title;
            this.Mode = Mode;
        }

        private void dataGridViewOriginal_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Suppresses the grid's default error handling, so a bad cell value is logged instead
            // of raised.
            e.ThrowException = false;
            EslController.LogException("Exception dataGridViewOriginal: ( " + e.ColumnIndex + ", " + e.RowIndex + ") " + e.Exception.Message);
        }

        private void dataGridViewCurrent_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            e.ThrowException = false;
            EslController.LogException("Exception dataGridViewCurrent: ( " + e.ColumnIndex + ", " + e.RowIndex + ") " + e.Exception.Message);
        }

        private void buttonOk_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void Find()
        {
            if (Table == null)
            {
                return;
            }

            string searchString = textBoxFindString.Text;

            // When the text parses as a MAC address, its canonical ToString form is searched, so
            // differently formatted input still matches the stored values. Invalid text is
            // searched as typed.
            if (Mode == FindMode.Links)
            { //this is a MAC

                MAC_Address tempMac = new MAC_Address(searchString);

                if (tempMac.IsValid)
                {
                    searchString = tempMac.ToString();
                }
            }

            // Indices and results are discarded together so that ResultsIndices stays aligned with
            // Results row for row.
            if (Results != null)
            {
                ResultsIndices.Clear();
                Results.Dispose();
            }

            try
            {
                // Clone copies the columns only, so Results starts empty with the same schema.
                Results = Table.Clone();

                if (Table != null && !string.IsNullOrEmpty(searchString))
                {
                    Find_BuildResultsIndices(searchString);

                    // The database is queried only when nothing matched locally and the settings
                    // and Products mode allow it. Imported rows have no entry in ResultsIndices.
                    if (Results.Rows.Count == 0 &&
                        Mivanix.EslControl.Properties.Settings.Default.DbFormat > 0 &&
                        Mivanix.EslControl.Properties.Settings.Default.LoadOnlyLinkedProducts &&
                        Mode == FindMode.Products)
                    {//try autoload corresponding product from db, if nothing found in loaded data or file                        
                        try
                        {
                            List<DataRow> rdr = DatabaseHelper.GetProductData(searchString, false);

                            if (rdr.Count > 0)
                            {
                                foreach (DataRow row in rdr)
                                {
                                    Results.ImportRow(row);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            EslController.LogMessage("FindBox, Find with search string: " + ex.Message);
                        }
                    }

                    labelResultCount.Text = Results.Rows.Count.ToString();
                    dataGridViewCurrent.DataSource = Results;

                    dataGridViewCurrent.Visible = true;
                    dataGridViewOriginal.Visible = false;
                }
                else
                {
                    // An empty search string restores the full table view and its row count.
                    labelResultCount.Text = Table?.Rows.Count.ToString() ?? "0";
                    dataGridViewCurrent.Visible = false;
                    dataGridViewOriginal.Visible = true;
                }

                // Sorting is disabled so the displayed row order stays equal to the Results order,
                // which the double click handler relies on when indexing ResultsIndices.
                foreach (DataGridViewColumn c in dataGridViewCurrent.Columns)
                {
                    c.SortMode = DataGridViewColumnSortMode.NotSortable;
                }
            }
            catch (Exception ex)
            {
                EslController.LogException(ex.Message);
            }
        }

        /// <summary>
        /// Walks the original grid's rows and adds each row at most once, because the break stops
        /// at the first matching cell. Cell values are copied by position, so the grid's column
        /// order must match the table's. Example: searching "ab" without the two options over the
        /// cells "x" and "Abc" adds that row once and records its grid index.
        /// </summary>
        private void Find_BuildResultsIndices(string searchString)
        {
            foreach (DataGridViewRow r in this.dataGridViewOriginal.Rows)
            {
                foreach (DataGridViewCell c in r.Cells)
                {
                    if (c != null && !Convert.IsDBNull(c) && c.Value != null)
                    {
                        string value = c.Value.ToString();
                        Find_CheckForMatch(searchString, value, out bool match);

                        if (match)
                        {
                            DataRow newRow = Results.NewRow();

                            for (int i = 0; i < newRow.ItemArray.Length; i++)
                            {
                                newRow[i] = r.Cells[i].Value;
                            }
                            Results.Rows.Add(newRow);
                            ResultsIndices.Add(this.dataGridViewOriginal.Rows.IndexOf(r));

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compares one cell's text with the search string. The two checkboxes choose between
        /// lowercase comparison and exact text, and between equality and substring. Example: with
        /// "Shelf-12" and "shelf", the default options give a match, but Match case together with
        /// Exact match gives none.
        /// </summary>
        private void Find_CheckForMatch(string searchString, string value, out bool match)
        {
            match = false;

            if (!checkBoxCaseSensitive.Checked)
            {
                if (checkBoxExact.Checked && value.ToLower().Equals(searchString.ToLower()))
                {
                    match = true;
                }

                if (!checkBoxExact.Checked && value.ToLower().Contains(searchString.ToLower()))
                {
                    match = true;
                    return;
                }
            }
            else
            {
                if (checkBoxExact.Checked && value.Equals(searchString))
                {
                    match = true;
                }

                if (!checkBoxExact.Checked && value.Contains(searchString))
                {
                    match = true;
                }
            }
        }

        private void buttonFind_Click(object sender, EventArgs e)
        {
            // BeginInvoke queues Find on the UI message loop, so it runs after this handler, and
            // the key handler's SelectAll, have returned.
            this.BeginInvoke(new Action(() => { Find(); }));
        }

        private void dataGridViewOriginal_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // A RowIndex of -1 comes from a header double click and is ignored.
            if (e.RowIndex >= 0 && e.RowIndex < this.dataGridViewOriginal.Rows.Count)
            {
                SelectedRowIndex = e.RowIndex;
                SelectedRow = dataGridViewOriginal.Rows[SelectedRowIndex];
                Close();
            }
        }

        private void dataGridViewCurrent_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                // Rows within ResultsIndices are local matches and are mapped back to their row in
                // the original grid.
                if (e.RowIndex < ResultsIndices.Count)
                {
                    SelectedRowIndex = ResultsIndices[e.RowIndex];
                    SelectedRow = dataGridViewOriginal.Rows[SelectedRowIndex];
                    Close();
                }
                else if (e.RowIndex < Results.Rows.Count &&
                    Mivanix.EslControl.Properties.Settings.Default.DbFormat > 0 &&
                    Mivanix.EslControl.Properties.Settings.Default.LoadOnlyLinkedProducts)
                {
                    try
                    {
                        SelectedRowIndex = 0;
                        SelectedRow = dataGridViewCurrent.Rows[e.RowIndex];
                        Close();
                    }
                    catch (Exception ex)
                    {
                        EslController.LogMessage("FindBox, CellMouseDoubleClick: " + ex.Message);
                    }
                }
            }
        }

        private void textBoxFindString_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter starts the search and selects the text so the next query replaces it.
            if (e.KeyCode == Keys.Return)
            {
                buttonFind_Click(this, new EventArgs());
                textBoxFindString.SelectAll();
            }
        }
    }
}
