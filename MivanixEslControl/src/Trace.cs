/*
 * Forwards messages to System.Diagnostics.Trace; WriteLineIf writes only when its condition is
 * true.
 */
using System.Diagnostics;

namespace Mivanix.EslControl
{
    public class Trace
    {
        public static void WriteLineIf(bool condition, string message)
        {
            if (condition)
            {
                WriteLine(message);
            }
        }

        public static void WriteLine(string message)
        {
            // The full name is needed: inside this class a bare Trace.WriteLine would call itself.
            System.Diagnostics.Trace.WriteLine(message);
        }
    }
}
