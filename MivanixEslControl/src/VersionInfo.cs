/*
 * Gives the version number of the assembly holding VersionInfo, read through reflection, as dotted
 * text.
 */
using System.Reflection;

namespace Mivanix.EslControl
{
    public static class VersionInfo
    {
        /// <summary>The library's version, e.g. "1.0.0.0".</summary>
        public static string AssemblyVersion => typeof(VersionInfo).Assembly.GetName().Version.ToString();
    }
}
