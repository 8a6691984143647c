// The label screens' name for the scan channel bits; the library keeps them in EslScanChannelType.
global using ESLChannelFlags = Mivanix.EslControl.EslScanChannelType;

using Mivanix.EslControl;
using System.Windows.Forms;

namespace EslServer
{
    public static class EslListExtensions
    {
        /// <summary>EslList.Sort with the list view's sort direction.</summary>
        public static void Sort(this EslList list, ESL_COLUMNS column, SortOrder order)
        {
            list.Sort(column, order == SortOrder.Descending);
        }
    }
}
