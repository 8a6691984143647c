using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;

namespace Mivanix.EslControl
{
    /// <summary>
    /// Every label the base stations report or the links name, one EslImageInfo each, and the
    /// filtered, sorted view of them that the label screen's virtual list shows. The view is
    /// replaced as a whole, so a reader on any thread always sees one consistent list.
    /// </summary>
    public class EslList
    {
        public enum StatusFilter
        {
            SHOW_ALL,
            SHOW_LINKED,
            SHOW_UNLINKED,
            SHOW_ACTIVE,
            SHOW_INACTIVE,
            SHOW_ACTIVE_N_LINKED,
            SHOW_PENDING,
        }

        public delegate void UpdateListDelegate(int startIndex, int endIndex);
        public delegate void UpdateListCountDelegate();

        /// <summary>Rows startIndex..endIndex of FilteredList changed.</summary>
        public event UpdateListDelegate UpdateListEvent;
        /// <summary>FilteredList was rebuilt (rows came, went or moved).</summary>
        public event UpdateListCountDelegate UpdateListCountEvent;

        private readonly Dictionary<ulong, EslImageInfo> items = new Dictionary<ulong, EslImageInfo>();
        private volatile IList<EslImageInfo> filtered = new ReadOnlyCollection<EslImageInfo>(new List<EslImageInfo>());

        private string filterText = "";
        private ESL_COLUMNS? filterColumn;
        private MatchType filterMatch;
        private StatusFilter filterStatus;
        private ESL_COLUMNS? sortColumn;
        private bool sortDescending;

        /// <summary>A copy of all rows by MAC.</summary>
        public Dictionary<ulong, EslImageInfo> List
        {
            get { lock (items) return new Dictionary<ulong, EslImageInfo>(items); }
        }

        public IList<EslImageInfo> FilteredList => filtered;

        public bool ContainsKey(MAC_Address mac)
        {
            lock (items) return items.ContainsKey(mac.Int64);
        }

        /// <summary>The row of a label, or null.</summary>
        public EslImageInfo GetItem(MAC_Address mac)
        {
            lock (items) return items.TryGetValue(mac.Int64, out EslImageInfo info) ? info : null;
        }

        /// <summary>
        /// Shows the rows whose column (any column when null) holds the text, and that pass the
        /// status filter. An empty text passes every row.
        /// </summary>
        public void Filter(string text, ESL_COLUMNS? column, MatchType match, StatusFilter status)
        {
            lock (items)
            {
                filterText = text ?? "";
                filterColumn = column;
                filterMatch = match;
                filterStatus = status;
            }
            Rebuild();
        }

        /// <summary>Sorts the view by a column; rows without a value come first.</summary>
        public void Sort(ESL_COLUMNS column, bool descending)
        {
            lock (items)
            {
                sortColumn = column;
                sortDescending = descending;
            }
            Rebuild();
        }

        internal EslImageInfo GetOrAdd(MAC_Address mac, out bool added)
        {
            lock (items)
            {
                added = !items.TryGetValue(mac.Int64, out EslImageInfo info);
                if (added)
                    items.Add(mac.Int64, info = new EslImageInfo(mac));
                return info;
            }
        }

        internal void Remove(ulong mac)
        {
            bool removed;
            lock (items) removed = items.Remove(mac);
            if (removed)
                Rebuild();
        }

        /// <summary>
        /// Tells the view a row changed: the row is redrawn, or the view rebuilt when the row
        /// now enters or leaves it.
        /// </summary>
        internal void Changed(EslImageInfo info)
        {
            var view = filtered;
            int index = view.IndexOf(info);
            bool passes;
            lock (items) passes = items.ContainsKey(info.MAC64) && Passes(info);
            if (passes != (index >= 0))
                Rebuild();
            else if (index >= 0)
                UpdateListEvent?.Invoke(index, index);
        }

        internal void Rebuild()
        {
            List<EslImageInfo> rows;
            lock (items)
            {
                rows = items.Values.Where(Passes).ToList();
                if (sortColumn is ESL_COLUMNS column)
                {
                    var keys = rows.ToDictionary(r => r, r => r.ColumnValue(column));
                    rows.Sort((a, b) =>
                    {
                        int c = Compare(keys[a], keys[b]);
                        return c != 0 ? c : a.MAC64.CompareTo(b.MAC64);
                    });
                    if (sortDescending)
                        rows.Reverse();
                }
                filtered = new ReadOnlyCollection<EslImageInfo>(rows);
            }
            UpdateListCountEvent?.Invoke();
        }

        static int Compare(object a, object b)
        {
            if (a == null || b == null)
                return (a == null ? 0 : 1) - (b == null ? 0 : 1);
            if (a is string || b is string)
                return string.Compare(Convert.ToString(a, CultureInfo.CurrentCulture), Convert.ToString(b, CultureInfo.CurrentCulture), StringComparison.CurrentCultureIgnoreCase);
            if (a is DateTime ta && b is DateTime tb)
                return ta.CompareTo(tb);
            return Convert.ToDouble(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(b, CultureInfo.InvariantCulture));
        }

        private bool Passes(EslImageInfo info)
        {
            bool linked = !string.IsNullOrEmpty(info.Id);
            switch (filterStatus)
            {
                case StatusFilter.SHOW_LINKED: if (!linked) return false; break;
                case StatusFilter.SHOW_UNLINKED: if (linked) return false; break;
                case StatusFilter.SHOW_ACTIVE: if (!info.IsActive) return false; break;
                case StatusFilter.SHOW_INACTIVE: if (info.IsActive) return false; break;
                case StatusFilter.SHOW_ACTIVE_N_LINKED: if (!linked || !info.IsActive) return false; break;
                case StatusFilter.SHOW_PENDING:
                    if ((info.ImageStatus & (UpdateFlags.Queued | UpdateFlags.Pending | UpdateFlags.Updating)) == 0) return false;
                    break;
            }
            if (filterText.Length == 0)
                return true;
            if (filterColumn is ESL_COLUMNS column)
                return Matches(info.ColumnValue(column));
            foreach (ESL_COLUMNS c in Enum.GetValues(typeof(ESL_COLUMNS)))
                if (Matches(info.ColumnValue(c)))
                    return true;
            return false;
        }

        private bool Matches(object value)
        {
            string text = value is float f ? f.ToString("0.00", CultureInfo.CurrentCulture) : Convert.ToString(value, CultureInfo.CurrentCulture);
            if (string.IsNullOrEmpty(text))
                return false;
            var comparison = (filterMatch & MatchType.MatchCase) != 0 ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase;
            if ((filterMatch & MatchType.ExactMatch) != 0)
                return string.Equals(text, filterText, comparison);
            return text.IndexOf(filterText, comparison) >= 0;
        }
    }
}
