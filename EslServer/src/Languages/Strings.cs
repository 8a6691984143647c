namespace EslServer.Languages
{
    /// <summary>
    /// Inside namespace EslServer a bare "Languages.Strings" (DBForm.cs, LinkBox.cs) binds here.
    /// It adds nothing: its static properties are the library's strings.
    /// </summary>
    internal class Strings : Mivanix.EslControl.Languages.Strings
    {
    }
}
