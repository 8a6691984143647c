using System.Reflection;

namespace EslServer
{
    /// <summary>
    /// The program's version and copyright, as the project file sets them (Version, Copyright).
    /// </summary>
    public static class VersionInfo
    {
        public static string AssemblyVersion => typeof(VersionInfo).Assembly.GetName().Version.ToString();

        public static string AssemblyCopyright
        {
            get
            {
                var attribute = typeof(VersionInfo).Assembly.GetCustomAttribute<AssemblyCopyrightAttribute>();
                return attribute != null ? attribute.Copyright : "";
            }
        }
    }
}
