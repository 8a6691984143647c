using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Mivanix.EslControl
{
    /// <summary>
    /// The condition of an external trigger: lines "operand operator operand" joined by " &amp; ",
    /// which must all hold; an empty condition always holds. An operand is a field in percent
    /// signs (%MAC%) or text, e.g. "%TIME%=*14:30:*" or "%MAC%^B016 &amp; %VALUE%=2".
    /// </summary>
    public static class Condition
    {
        /// <summary>
        /// By the index of ConditionBuildRow's match list: Not Empty, Empty, Equals ('*' in the
        /// right operand matches any text), Contains, Starts With, Less than, Greater than, Less
        /// or equal, Greater or equal. Text is compared without case, numbers as numbers.
        /// </summary>
        private static readonly string[] Operators = { "!=\"\"", "=\"\"", "=", "~", "^", "<", ">", "<=", ">=" };
        private const string Separator = " & ";

        // The first operator of a line splits it; the two-character ones are tried first.
        private static readonly Regex LinePattern = new Regex("^(?<a>.*?)(?<op>!=\"\"$|=\"\"$|<=|>=|=|~|\\^|<|>)(?<b>.*)$");
        internal static readonly Regex FieldPattern = new Regex("%(?<name>[A-Za-z]+)%");

        // The event fields, in the order of ExtTriggerRow.EventFields, and those of the clock.
        private static readonly string[] EventColumns = { "ID", "VARIANT", "MAC", "EVENT", "VALUE", "MESSAGE", "USER", "TIME" };
        private static readonly string[] CalendarColumns = { "TIME", "DATE", "DAY" };

        /// <summary>
        /// The field names a condition can use, keyed by their list position, so Keys and Values
        /// come in the same order.
        /// </summary>
        public static IDictionary<int, string> GetColumns(bool calendar)
        {
            var columns = new SortedList<int, string>();
            foreach (string name in calendar ? CalendarColumns : EventColumns)
                columns.Add(columns.Count, name);
            return columns;
        }

        /// <summary>
        /// Builds the condition text from lines as ConditionBuildRow.getColumns gives them: typed
        /// text or a field name for each operand, and the match index. Lines without a match or
        /// a first operand are left out.
        /// </summary>
        public static string Build(IEnumerable<(bool, string, bool, string, int)> lines)
        {
            var parts = new List<string>();
            foreach (var line in lines)
            {
                string left = line.Item1 ? line.Item2 : "%" + line.Item2 + "%";
                string right = line.Item3 ? line.Item4 : "%" + line.Item4 + "%";
                if (line.Item5 < 0 || line.Item5 >= Operators.Length || String.IsNullOrEmpty(left))
                    continue;
                parts.Add(left + Operators[line.Item5] + (line.Item5 > 1 ? right : ""));
            }
            return String.Join(Separator, parts);
        }

        /// <summary>
        /// Splits a condition into lines as ConditionBuildRow takes them: for each operand the
        /// index of its field in GetColumns(calendar), or -1 and the text; then the match index
        /// (-1 for a line without an operator, whose text is kept as the first operand).
        /// </summary>
        public static List<(int, string, int, string, int)> Parse(string condition, bool calendar)
        {
            var result = new List<(int, string, int, string, int)>();
            if (String.IsNullOrEmpty(condition))
                return result;
            var names = GetColumns(calendar).Values.ToList();
            foreach (string line in condition.Split(new[] { Separator }, StringSplitOptions.RemoveEmptyEntries))
            {
                Match m = LinePattern.Match(line);
                if (!m.Success)
                {
                    result.Add((-1, line, -1, "", -1));
                    continue;
                }
                string a = m.Groups["a"].Value, b = m.Groups["b"].Value;
                int ia = FieldIndex(names, a), ib = FieldIndex(names, b);
                result.Add((ia, ia < 0 ? a : "", ib, ib < 0 ? b : "", Array.IndexOf(Operators, m.Groups["op"].Value)));
            }
            return result;
        }

        private static int FieldIndex(List<string> names, string operand)
        {
            Match m = FieldPattern.Match(operand);
            return m.Success && m.Length == operand.Length ? names.IndexOf(m.Groups["name"].Value.ToUpperInvariant()) : -1;
        }

        /// <summary>
        /// True when every line holds for the given field values (names in capitals). A line
        /// without an operator does not hold; a field without a value is left as it is written.
        /// </summary>
        public static bool Evaluate(string condition, IDictionary<string, string> fields)
        {
            if (String.IsNullOrWhiteSpace(condition))
                return true;
            foreach (string line in condition.Split(new[] { Separator }, StringSplitOptions.RemoveEmptyEntries))
            {
                Match m = LinePattern.Match(line);
                if (!m.Success)
                    return false;
                string a = Fill(m.Groups["a"].Value, fields, false), b = Fill(m.Groups["b"].Value, fields, false);
                bool holds;
                switch (Array.IndexOf(Operators, m.Groups["op"].Value))
                {
                    case 0: holds = a.Length > 0; break;
                    case 1: holds = a.Length == 0; break;
                    case 2: holds = Regex.IsMatch(a, "^" + Regex.Escape(b).Replace("\\*", ".*") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline); break;
                    case 3: holds = a.IndexOf(b, StringComparison.OrdinalIgnoreCase) >= 0; break;
                    case 4: holds = a.StartsWith(b, StringComparison.OrdinalIgnoreCase); break;
                    case 5: holds = Compare(a, b) < 0; break;
                    case 6: holds = Compare(a, b) > 0; break;
                    case 7: holds = Compare(a, b) <= 0; break;
                    default: holds = Compare(a, b) >= 0; break;
                }
                if (!holds)
                    return false;
            }
            return true;
        }

        private static int Compare(string a, string b)
        {
            if (Double.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out double x) &&
                Double.TryParse(b, NumberStyles.Float, CultureInfo.InvariantCulture, out double y))
                return x.CompareTo(y);
            return String.Compare(a, b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Puts the field values in place of their %FIELD% tokens. With quote, a value that is
        /// empty or holds a space or a quote, and is not already written in quotes, is quoted so
        /// that it stays one command-line argument.
        /// </summary>
        internal static string Fill(string text, IDictionary<string, string> fields, bool quote)
        {
            if (String.IsNullOrEmpty(text))
                return "";
            return FieldPattern.Replace(text, m =>
            {
                if (!fields.TryGetValue(m.Groups["name"].Value.ToUpperInvariant(), out string value))
                    return m.Value;
                value = value ?? "";
                bool quoted = m.Index > 0 && text[m.Index - 1] == '"';
                if (quote && !quoted && (value.Length == 0 || value.IndexOfAny(new[] { ' ', '\t', '"' }) >= 0))
                    return "\"" + value.Replace("\"", "\\\"") + "\"";
                return value;
            });
        }
    }
}
