using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace EslServer
{
    /// <summary>
    /// A list view whose columns are ColumnHeaderEx: a right-click on the header opens a menu to
    /// show or hide each column. A hidden column only gets width 0, so column indexes never
    /// change. Sorting only holds the sort direction for the owner, who sorts the data itself (a
    /// virtual list cannot sort its items).
    /// </summary>
    public class ListViewEx : ListView
    {
        private const int WM_CONTEXTMENU = 0x007B;

        public ListViewEx()
        {
            Columns = new ColumnHeaderCollectionEx(this);
        }

        public new ColumnHeaderCollectionEx Columns { get; }

        public new SortOrder Sorting { get; set; }

        /// <summary>
        /// A right-click on the header shows the column menu; elsewhere the list's own context
        /// menu shows as usual. (The header is a child window, so only its position tells.)
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            long lParam = m.LParam.ToInt64();
            if (m.Msg == WM_CONTEXTMENU && lParam != -1 && View == View.Details && Columns.Count > 0)
            {
                Point point = PointToClient(new Point((short)(lParam & 0xFFFF), (short)((lParam >> 16) & 0xFFFF)));
                if (point.Y >= 0 && point.Y < HeaderBottom())
                {
                    ColumnMenu().Show(this, point);
                    return;
                }
            }
            base.WndProc(ref m);
        }

        /// <summary>The first row starts below the header.</summary>
        private int HeaderBottom()
        {
            int rows = VirtualMode ? VirtualListSize : Items.Count;
            return rows > 0 ? GetItemRect(TopItem?.Index ?? 0).Top : Font.Height + 8;
        }

        /// <summary>One entry per column, checked when shown; a click shows or hides it.</summary>
        internal ContextMenu ColumnMenu()
        {
            var menu = new ContextMenu();
            foreach (ColumnHeaderEx column in Columns)
            {
                var header = column;
                menu.MenuItems.Add(new MenuItem(header.Text, (s, e) =>
                {
                    header.Visible = !header.Visible;
                    header.OnMenuItemClicked();
                })
                { Checked = header.Visible });
            }
            return menu;
        }

        /// <summary>Base.Columns, typed as ColumnHeaderEx.</summary>
        public class ColumnHeaderCollectionEx : IEnumerable<ColumnHeaderEx>
        {
            private readonly ListViewEx owner;

            internal ColumnHeaderCollectionEx(ListViewEx owner)
            {
                this.owner = owner;
            }

            private ListView.ColumnHeaderCollection Base => ((ListView)owner).Columns;

            public int Count => Base.Count;

            public ColumnHeaderEx this[int index] => (ColumnHeaderEx)Base[index];

            public ColumnHeaderEx Add(string text, int width, HorizontalAlignment textAlign)
            {
                var column = new ColumnHeaderEx(width) { Text = text, TextAlign = textAlign };
                Base.Add(column);
                return column;
            }

            public IEnumerator<ColumnHeaderEx> GetEnumerator()
            {
                foreach (ColumnHeader column in Base)
                    yield return (ColumnHeaderEx)column;
            }

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }

    /// <summary>
    /// A column with a lasting id (for the stored set of visible columns) that can be hidden.
    /// </summary>
    public class ColumnHeaderEx : ColumnHeader
    {
        public delegate void MenuItemClickedDelegate(object sender);

        /// <summary>The id the next column takes.</summary>
        public static int AutoColumnID;

        /// <summary>Raised after the header menu showed or hid this column.</summary>
        public event MenuItemClickedDelegate MenuItemClickedEvent;

        private int shownWidth;

        public ColumnHeaderEx(int width)
        {
            ColumnID = AutoColumnID++;
            Width = shownWidth = width;
        }

        public int ColumnID { get; }

        public bool Visible
        {
            get { return Width > 0; }
            set
            {
                if (value == Visible)
                    return;
                if (!value)
                    shownWidth = Width;
                Width = value ? Math.Max(shownWidth, 20) : 0;
            }
        }

        internal void OnMenuItemClicked()
        {
            MenuItemClickedEvent?.Invoke(this);
        }
    }
}
