namespace Mivanix.EslControl
{
    /// <summary>
    /// Where product and link data live. The values are the entries of the Data tab's format list
    /// in their order, and the numbers the DbFormat, LogDbFormat and OdbcFormat settings hold.
    /// NFC_HTTPS is no entry of that list: it names the NFC redirect server.
    /// </summary>
    public enum DBaseType
    {
        CSV = 0,
        MSSQL = 1,
        MySQL = 2,
        Oracle = 3,
        SQLite = 4,
        PostgreSQL = 5,
        ODBC_DSN = 6,
        Firebird = 7,
        NFC_HTTPS = 8,
    }

    /// <summary>
    /// The formats the Data tab compares DbFormat and LogDbFormat with to label the database box;
    /// the values are those of DBaseType.
    /// </summary>
    public enum SqlType
    {
        SqLiteFlat = DBaseType.SQLite,
        SqLiteLog = DBaseType.SQLite,
        Firebird = DBaseType.Firebird,
    }
}
