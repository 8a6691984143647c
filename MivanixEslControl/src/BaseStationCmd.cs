/*
 * Base-station commands. The building constructors set Type to BS and expose the command id as
 * BsCmdId. The byte-array constructor instead takes type, id and data from a received packet
 * through Cmd's parser.
 */
using System;

namespace Mivanix.EslControl
{
    internal class BaseStationCmd : Cmd
    {
        /// <summary>
        /// Hides the int CmdId of Cmd. Reads and writes both go through the base field, so the two
        /// views always agree.
        /// </summary>
        internal new BsCmdId CmdId
        {
            get { return (BsCmdId)base.CmdId; }
            set { base.CmdId = (int)value; }
        }

        internal BaseStationCmd()
        {
            Type = CmdType.BS;
        }
        internal BaseStationCmd(BsCmdId cmd)
        {
            Type = CmdType.BS;
            CmdId = cmd;
            // An empty array rather than null, because Cmd.ToByteArray and Length read
            // Data.Length.
            Data = new byte[0];
        }
        internal BaseStationCmd(BsCmdId cmd, int length)
        {
            Type = CmdType.BS;
            CmdId = cmd;
            Data = new byte[length];
        }
        internal BaseStationCmd(BsCmdId cmd, byte[] data)
        {
            Type = CmdType.BS;
            CmdId = cmd;
            Data = data;
        }
        internal BaseStationCmd(byte[] cmd) : base(cmd)
        {
        }
    }
}
