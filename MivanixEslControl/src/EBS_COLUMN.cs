namespace Mivanix.EslControl
{
    /// <summary>
    /// The columns of a base station: the value is the cell index in the Base Stations list (in
    /// the order of its headers, IP first at 0, no gaps) and the name is the column name in
    /// DatabaseHelper.BaseStationTable.
    /// </summary>
    public enum EBS_COLUMN
    {
        IP = 0,
        PORT,
        MAC,
        MODEL,
        NAME,
        LAN_ID,
        PAN_ID,
        CHANNEL,
        VERSION,
        CONNECTED,
        ESLS,
        ROAMING
    }
}
