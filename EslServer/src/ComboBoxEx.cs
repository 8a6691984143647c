using System.Drawing;
using System.Windows.Forms;

namespace Mivanix.EslControl
{
    /// <summary>
    /// A combo box for DrawMode OwnerDrawFixed: it draws each item's text itself, selected items
    /// in the highlight colours.
    /// </summary>
    public class ComboBoxEx : ComboBox
    {
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0 && e.Index < Items.Count)
            {
                Color color = (e.State & DrawItemState.Selected) != 0 ? SystemColors.HighlightText : e.ForeColor;
                TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), e.Font, e.Bounds, color,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
            }
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }
    }

    /// <summary>An item of a ComboBoxEx: a key and the text shown for it.</summary>
    public class ComboBoxExItem
    {
        public ComboBoxExItem(object key, string text)
        {
            Key = key;
            Text = text;
        }

        public object Key { get; }
        public string Text { get; }

        public override string ToString()
        {
            return Text;
        }
    }
}
