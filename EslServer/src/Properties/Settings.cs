namespace EslServer.Properties
{
    /// <summary>
    /// Inside namespace EslServer a bare "Properties.Settings" (DBForm.cs) binds here, since
    /// EslServer.Properties exists for Resources. It hands on the library's one settings store.
    /// </summary>
    internal static class Settings
    {
        public static Mivanix.EslControl.Properties.Settings Default => Mivanix.EslControl.Properties.Settings.Default;
    }
}
