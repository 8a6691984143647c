using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace Mivanix.EslControl
{
    /// <summary>
    /// One layer of a template file ("Background", "Product_n" or "Event_n"). Variant starts with
    /// the EslVariantGroup letter; Width and Height are the label's pixels, swapped for portrait.
    /// Objects are drawn in list order, so the last one is on top.
    /// </summary>
    [XmlType("Template")]
    public class EslTemplate
    {
        /// <summary>
        /// The file name inside the template folder; set on load, not stored in the file.
        /// </summary>
        [XmlIgnore]
        public string FileName { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Variant { get; set; }

        [XmlAttribute]
        public ushort Width { get; set; }

        [XmlAttribute]
        public ushort Height { get; set; }

        [XmlAttribute]
        public bool IsCalendar { get; set; }

        /// <summary>
        /// Slide-show time of this layer in ms (TFT labels).
        /// </summary>
        [XmlAttribute]
        public int Duration { get; set; }

        /// <summary>
        /// "#aarrggbb", "#rrggbb" or a colour name; empty is white.
        /// </summary>
        [XmlAttribute]
        public string BackGroundColor { get; set; }

        /// <summary>
        /// BackGroundColor as a colour.
        /// </summary>
        [XmlIgnore]
        public SKColor Background
        {
            get => EslImgLayout.ParseColor(BackGroundColor);
            set => BackGroundColor = value.ToString();
        }

        [XmlElement("Object")]
        public List<EslImgLayout.EslObject> Objects { get; set; } = new List<EslImgLayout.EslObject>();

        /// <summary>
        /// Names this layer after baseName with the next free number: "Product_2" gives "Product_3",
        /// or "Product_4" when "Product_3" is taken. A background base name gives "Product_n".
        /// </summary>
        public void SetUniqueName(string baseName, List<EslTemplate> existing)
        {
            Match match = Regex.Match(baseName ?? "", @"^(.*?)_?(\d*)$");
            string prefix = match.Groups[1].Value;
            if (prefix.Length == 0 || prefix.Equals("background", StringComparison.OrdinalIgnoreCase))
                prefix = "Product";
            int.TryParse(match.Groups[2].Value, out int number);
            do
            {
                Name = prefix + "_" + ++number;
            }
            while (existing.Exists(t => t != this && Name.Equals(t.Name, StringComparison.OrdinalIgnoreCase)));
        }
    }
}
