/*
 * Pairs a minimum and a maximum load; ToString gives "min;max", e.g. "10;200".
 */
using System;

namespace Mivanix.EslControl
{
    public class EslLoadVars
    {
        public UInt16 MinLoad { get; set; }
        public UInt16 MaxLoad { get; set; }

        public override string ToString()
        {
            return String.Format("{0};{1}", MinLoad, MaxLoad);
        }
    }
}
