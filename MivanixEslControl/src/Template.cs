using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mivanix.EslControl.Properties;

namespace Mivanix.EslControl
{
    /// <summary>
    /// The template files of the template folder, with their order and enabled flags. These are
    /// kept in the folder's template selection file, one line per file: the file name, a tab, and
    /// True or False.
    /// </summary>
    public static class Template
    {
        public const string SelectionFileName = "TemplateSelection.txt";

        static string SelectionFile => Path.Combine(Settings.Default.TemplateFolder, SelectionFileName);

        /// <summary>
        /// The first layer of every template file (*.xml) in the template folder, with its enabled
        /// flag: first the files the selection file lists, in its order, then the others, disabled,
        /// by name. A file that cannot be read, or whose first layer has no variant group, is
        /// logged and left out.
        /// </summary>
        public static List<(EslTemplate, bool)> InitTemplateSelector()
        {
            var list = new List<(EslTemplate, bool)>();
            string folder = Settings.Default.TemplateFolder;
            if (!Directory.Exists(folder))
                return list;
            List<string> files = Directory.GetFiles(folder, "*.xml").Select(Path.GetFileName).OrderBy(f => f, StringComparer.OrdinalIgnoreCase).ToList();
            List<(string, bool)> selection = ReadSelectionFile().Where(s => files.Contains(s.Item1)).ToList();
            selection.AddRange(files.Where(f => !selection.Exists(s => s.Item1 == f)).Select(f => (f, false)));
            foreach ((string file, bool enabled) in selection)
            {
                try
                {
                    EslTemplate first = new EslImgLayout(Path.Combine(folder, file)).Templates.FirstOrDefault();
                    if (first == null || string.IsNullOrEmpty(first.Variant) || first.Variant[0] == 0 || !Enum.IsDefined(typeof(EslVariantGroup), (int)first.Variant[0]))
                        throw new InvalidDataException("its first layer has no variant group.");
                    list.Add((first, enabled));
                }
                catch (Exception ex)
                {
                    EslController.LogException("Template file \"" + file + "\" cannot be read: " + ex.Message);
                }
            }
            return list;
        }

        /// <summary>
        /// Writes the order and enabled flags of the templates; false (and logged) when the file
        /// cannot be written.
        /// </summary>
        public static bool SaveTemplateSelectionFile(List<(EslTemplate, bool)> templates)
        {
            try
            {
                File.WriteAllLines(SelectionFile, templates.Where(t => t.Item1?.FileName != null).Select(t => t.Item1.FileName + "\t" + t.Item2));
                return true;
            }
            catch (Exception ex)
            {
                EslController.LogException("Template selection file not saved: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Makes the first enabled template the default template (DefaultTemplateFile, used by
        /// the display test). Throws FileNotFoundException when no template is enabled.
        /// </summary>
        public static void SetTemplateFile()
        {
            string file = ReadSelectionFile().Where(s => s.Item2 && File.Exists(Path.Combine(Settings.Default.TemplateFolder, s.Item1))).Select(s => s.Item1).FirstOrDefault();
            if (file == null)
                throw new FileNotFoundException("No template is enabled.");
            Settings.Default.DefaultTemplateFile = file;
            Settings.Default.Save();
        }

        static List<(string, bool)> ReadSelectionFile()
        {
            if (!File.Exists(SelectionFile))
                return new List<(string, bool)>();
            return File.ReadAllLines(SelectionFile)
                .Select(line => line.Split('\t'))
                .Where(parts => parts[0].Length > 0)
                .Select(parts => (parts[0], parts.Length > 1 && bool.TryParse(parts[1], out bool enabled) && enabled))
                .ToList();
        }
    }
}
