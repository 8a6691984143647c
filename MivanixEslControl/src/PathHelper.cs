using System;
using System.IO;

namespace Mivanix.EslControl
{
    /// <summary>
    /// Folder settings are stored relative to the current directory when they lie inside it, so
    /// that a copy of the program with its data folders can move. Stored values are read back
    /// against the current directory as well.
    /// </summary>
    public static class PathHelper
    {
        /// <summary>
        /// The absolute folder for a stored value; an empty value is the current directory.
        /// </summary>
        public static string GetDirectoryPath(string stored)
        {
            if (string.IsNullOrWhiteSpace(stored))
                return Directory.GetCurrentDirectory();
            return Path.GetFullPath(stored);
        }

        /// <summary>
        /// The form of a folder to store: relative to the current directory when it lies inside it
        /// ("." for the current directory itself), else the absolute path.
        /// </summary>
        public static string SetDirectoryPath(string absolute)
        {
            if (string.IsNullOrWhiteSpace(absolute))
                return absolute;
            string full = Path.GetFullPath(absolute).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string current = Directory.GetCurrentDirectory().TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            if (string.Equals(full, current, StringComparison.Ordinal))
                return ".";
            if (full.StartsWith(current + Path.DirectorySeparatorChar, StringComparison.Ordinal))
                return full.Substring(current.Length + 1);
            return full;
        }
    }
}
