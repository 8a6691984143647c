using SkiaSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using ZXing;
using ZXing.Common;

namespace Mivanix.EslControl
{
    /// <summary>
    /// A template file and the renderer that draws its layers with a product's data into a label
    /// bitmap. The file is plain XML:
    /// <code>
    /// &lt;Templates&gt;
    ///   &lt;Template Name="Product_1" Variant="V" Width="296" Height="128" IsCalendar="false" Duration="0"&gt;
    ///     &lt;Object X="4" Y="4" Width="200" Height="30" Rotation="0"&gt;
    ///       &lt;Text Content="{1}" Lines="1" ShrinkToFit="1" Align="Left" Color="Black"&gt;&lt;Font Name="Arial" Size="24" Bold="true"/&gt;&lt;/Text&gt;
    ///     &lt;/Object&gt;
    ///   &lt;/Template&gt;
    /// &lt;/Templates&gt;
    /// </code>
    /// An object has one part: Text, Barcode, LastUpdate (a date/time format), Image (File),
    /// Section (its number), Line, Rectangle or Ellipse. "{n}" in a content or file name is field n
    /// of the product row.
    /// </summary>
    public class EslImgLayout
    {
        static readonly XmlSerializer Serializer = new XmlSerializer(typeof(List<EslTemplate>), new XmlRootAttribute("Templates"));

        static readonly XmlSerializer ObjectSerializer = new XmlSerializer(typeof(EslObject));

        /// <summary>
        /// Decoded image files by full path, with the file time they were read at; the editor
        /// redraws on every mouse move.
        /// </summary>
        static readonly Dictionary<string, (DateTime, SKBitmap)> ImageCache = new Dictionary<string, (DateTime, SKBitmap)>();

        readonly object[] Data;

        readonly EslLink Link;

        public List<EslTemplate> Templates { get; } = new List<EslTemplate>();

        public EslImgLayout()
        {
        }

        /// <summary>
        /// Loads a template file. Throws when it is missing or is not a template file.
        /// </summary>
        public EslImgLayout(string path)
        {
            Templates = FromXml(File.ReadAllText(path));
            foreach (EslTemplate template in Templates)
                template.FileName = Path.GetFileName(path);
        }

        /// <summary>
        /// Loads a template file to draw a label's image with CreateBitmap(): data is the product
        /// row (null for none) and link the label's link.
        /// </summary>
        public EslImgLayout(string path, object[] data, EslLink link) : this(path)
        {
            Data = data;
            Link = link;
        }

        public static void SaveTemplates(string path, List<EslTemplate> templates)
        {
            File.WriteAllText(path, ToXml(templates), Encoding.UTF8);
        }

        public static string ToXml(List<EslTemplate> templates)
        {
            using (var writer = new Utf8StringWriter())
            {
                Serializer.Serialize(writer, templates);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Reads the layers of a template file's text. The message of the exception thrown for text
        /// that is not a template file tells where it went wrong.
        /// </summary>
        public static List<EslTemplate> FromXml(string xml)
        {
            try
            {
                using (var reader = new StringReader(xml))
                    return (List<EslTemplate>)Serializer.Deserialize(reader);
            }
            catch (InvalidOperationException ex) when (ex.InnerException != null)
            {
                throw new InvalidDataException(ex.Message + " " + ex.InnerException.Message, ex);
            }
        }

        /// <summary>
        /// A colour from "#aarrggbb", "#rrggbb" or a name such as "Red"; empty or unknown is white.
        /// </summary>
        public static SKColor ParseColor(string color)
        {
            if (string.IsNullOrWhiteSpace(color))
                return SKColors.White;
            if (SKColor.TryParse(color, out SKColor parsed))
                return parsed;
            var field = typeof(SKColors).GetField(color.Trim(), System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.IgnoreCase);
            return field != null ? (SKColor)field.GetValue(null) : SKColors.White;
        }

        /// <summary>
        /// The image of the label of the constructor's link: the background layer, then the layer
        /// the link's Layer names ("Product_2", or just "2"), or the first other layer when it names
        /// none.
        /// </summary>
        public SKBitmap CreateBitmap()
        {
            string layer = Link?.Layer;
            EslTemplate product = Templates.Find(t => !string.IsNullOrEmpty(layer) && (layer.Equals(t.Name, StringComparison.OrdinalIgnoreCase) || t.Name?.EndsWith("_" + layer) == true))
                ?? Templates.Find(t => !IsBackground(t));
            SKBitmap bmp = null;
            foreach (EslTemplate template in Templates)
            {
                if (IsBackground(template) || template == product)
                    CreateBitmap(ref bmp, template, Data, false, 0, Link);
            }
            return bmp;
        }

        static bool IsBackground(EslTemplate template) => template.Name?.Equals("background", StringComparison.OrdinalIgnoreCase) ?? false;

        /// <summary>
        /// Draws one layer with a product's data. The first call (bmp null) makes a bitmap of the
        /// layer's Width × Height filled with its background; later calls draw their layer on top.
        /// Each object draws only inside its rectangle. E-paper layers use only the label's colours
        /// (white, black, and red/yellow as the link's variant has them; all four in the editor),
        /// without anti-aliasing.
        /// </summary>
        /// <param name="data">Product row by field number; a null field is empty, or shows its
        /// "{n}" in the editor.</param>
        /// <param name="editor">True in the editor and its preview.</param>
        /// <param name="zoom">0, or the active layer in the editor: each object gets a grey
        /// outline this many pixels wide.</param>
        /// <param name="active">False draws the layer faded (an inactive layer in the editor).</param>
        public void CreateBitmap(ref SKBitmap bmp, EslTemplate template, object[] data, bool editor, int zoom, EslLink link, bool active = true)
        {
            SKColor[] palette = EslVariantInfo.Info(template.Variant).Bpp >= 8 ? null : Palette(editor || link == null ? EslVariant.COLOR_MASK : link.eVariant);
            if (bmp == null)
            {
                bmp = new SKBitmap(template.Width, template.Height);
                bmp.Erase(Nearest(template.Background, palette, true));
            }
            using (var canvas = new SKCanvas(bmp))
            using (var fade = new SKPaint { Color = SKColors.White.WithAlpha(0x60) })
            using (var outline = new SKPaint { Color = SKColors.LightGray, Style = SKPaintStyle.Stroke, StrokeWidth = zoom })
            {
                if (!active)
                    canvas.SaveLayer(fade);
                foreach (EslObject obj in template.Objects)
                {
                    canvas.Save();
                    SKRect rect = obj.Border;
                    canvas.ClipRect(rect);
                    // Rotated objects draw in a frame turned about the rectangle's centre, with
                    // width and height swapped for 90 and 270 degrees.
                    canvas.Translate(rect.MidX, rect.MidY);
                    canvas.RotateDegrees(obj.Rotation);
                    bool swap = obj.Rotation % 180 != 0;
                    float w = swap ? rect.Height : rect.Width, h = swap ? rect.Width : rect.Height;
                    DrawObject(canvas, obj, new SKRect(-w / 2, -h / 2, w / 2, h / 2), data, editor, palette);
                    canvas.Restore();
                    if (zoom > 0)
                        canvas.DrawRect(rect.Left + zoom / 2f, rect.Top + zoom / 2f, rect.Width - zoom, rect.Height - zoom, outline);
                }
                if (!active)
                    canvas.Restore();
            }
        }

        static void DrawObject(SKCanvas canvas, EslObject obj, SKRect rect, object[] data, bool editor, SKColor[] palette)
        {
            if (obj.Text != null)
                DrawText(canvas, rect, Fill(obj.Text.Content, data, editor), obj.Text, palette);
            else if (obj.LastUpdate != null)
            {
                string text;
                try { text = DateTime.Now.ToString(obj.LastUpdate.Content); }
                catch (System.FormatException) { text = obj.LastUpdate.Content; }
                DrawText(canvas, rect, text, obj.LastUpdate, palette);
            }
            else if (obj.Barcode != null)
                DrawBarcode(canvas, rect, Fill(obj.Barcode.Content, data, editor), obj.Barcode, palette);
            else if (obj.Image != null)
                DrawImage(canvas, rect, Fill(obj.Image.File, data, editor), palette);
            else
            {
                ShapePart shape = obj.Line ?? obj.Rectangle ?? obj.Ellipse;
                if (shape == null)
                    return;
                float width = Math.Max((byte)1, shape.LineWidth);
                using (var paint = new SKPaint { Color = Nearest(ParseColor(shape.Color ?? "Black"), palette, false), IsAntialias = false, StrokeWidth = width, Style = shape.Fill ? SKPaintStyle.Fill : SKPaintStyle.Stroke })
                {
                    // Strokes are drawn half their width inside the rectangle.
                    SKRect inner = shape.Fill ? rect : new SKRect(rect.Left + width / 2, rect.Top + width / 2, rect.Right - width / 2, rect.Bottom - width / 2);
                    if (obj.Line != null)
                        canvas.DrawLine(inner.Left, inner.Top, inner.Right, inner.Bottom, paint);
                    else if (obj.Rectangle != null)
                        canvas.DrawRect(inner, paint);
                    else
                        canvas.DrawOval(inner, paint);
                }
            }
        }

        /// <summary>
        /// Replaces "{n}" with field n of data.
        /// </summary>
        static string Fill(string content, object[] data, bool editor)
        {
            return Regex.Replace(content ?? "", @"\{(\d+)\}", m =>
            {
                object value = int.TryParse(m.Groups[1].Value, out int n) && data != null && n < data.Length ? data[n] : null;
                if (value == null || value is DBNull)
                    return editor ? m.Value : "";
                return Convert.ToString(value, CultureInfo.CurrentCulture);
            });
        }

        static SKPaint TextPaint(FontPart font, float size, SKColor color)
        {
            return new SKPaint
            {
                Color = color,
                IsAntialias = false,
                TextSize = size,
                Typeface = SKTypeface.FromFamilyName(font?.Name ?? "Arial", font?.Bold == true ? SKFontStyle.Bold : SKFontStyle.Normal),
            };
        }

        /// <summary>
        /// Top-aligned text, word-wrapped on up to Lines lines (the rest goes on the last line).
        /// ShrinkToFit 1 lowers the size until it fits the rectangle. A size of 0 takes the
        /// rectangle's height.
        /// </summary>
        static void DrawText(SKCanvas canvas, SKRect rect, string text, TextPart part, SKColor[] palette)
        {
            if (string.IsNullOrEmpty(text))
                return;
            int maxLines = Math.Max(1, (int)part.Lines);
            float size = part.Font?.Size > 0 ? part.Font.Size : rect.Height / maxLines;
            using (SKPaint paint = TextPaint(part.Font, size, Nearest(ParseColor(part.Color ?? "Black"), palette, false)))
            {
                List<string> lines = Wrap(text, paint, rect.Width, maxLines);
                while (part.ShrinkToFit == 1 && paint.TextSize > 6 && (lines.Count * paint.FontSpacing > rect.Height || lines.Exists(l => paint.MeasureText(l) > rect.Width)))
                {
                    paint.TextSize -= 1;
                    lines = Wrap(text, paint, rect.Width, maxLines);
                }
                float y = rect.Top - paint.FontMetrics.Ascent;
                foreach (string line in lines)
                {
                    float width = paint.MeasureText(line);
                    float x = part.Align == "Right" ? rect.Right - width : part.Align == "Center" ? rect.MidX - width / 2 : rect.Left;
                    canvas.DrawText(line, x, y, paint);
                    y += paint.FontSpacing;
                }
            }
        }

        static List<string> Wrap(string text, SKPaint paint, float width, int maxLines)
        {
            var lines = new List<string>();
            foreach (string paragraph in text.Replace("\r", "").Split('\n'))
            {
                string line = null;
                foreach (string word in paragraph.Split(' '))
                {
                    string longer = line == null ? word : line + " " + word;
                    if (line != null && lines.Count < maxLines - 1 && paint.MeasureText(longer) > width)
                    {
                        lines.Add(line);
                        line = word;
                    }
                    else
                        line = longer;
                }
                if (lines.Count == maxLines)
                    lines[maxLines - 1] += " " + line;
                else
                    lines.Add(line);
            }
            return lines;
        }

        /// <summary>
        /// A barcode of Type (a ZXing BarcodeFormat name, CODE_128 when empty) centred in the
        /// rectangle, with its text below it when Font.Size is set. Content the format cannot
        /// encode draws nothing.
        /// </summary>
        static void DrawBarcode(SKCanvas canvas, SKRect rect, string content, BarcodePart part, SKColor[] palette)
        {
            if (string.IsNullOrEmpty(content))
                return;
            if (!Enum.TryParse(part.Type, true, out BarcodeFormat format))
                format = BarcodeFormat.CODE_128;
            SKColor color = Nearest(ParseColor(part.Color ?? "Black"), palette, false);
            using (SKPaint paint = TextPaint(part.Font, part.Font?.Size ?? 0, color))
            {
                float textHeight = paint.TextSize > 0 ? paint.FontSpacing : 0;
                BitMatrix matrix;
                try
                {
                    matrix = new MultiFormatWriter().encode(content, format, (int)rect.Width, Math.Max(1, (int)(rect.Height - textHeight)),
                        new Dictionary<EncodeHintType, object> { { EncodeHintType.MARGIN, 0 } });
                }
                catch (Exception)
                {
                    return;
                }
                float left = rect.Left + (int)(rect.Width - matrix.Width) / 2;
                for (int y = 0; y < matrix.Height; y++)
                {
                    for (int x = 0; x < matrix.Width; x++)
                    {
                        if (matrix[x, y])
                            canvas.DrawRect(left + x, rect.Top + y, 1, 1, paint);
                    }
                }
                if (textHeight > 0)
                    canvas.DrawText(content, rect.MidX - paint.MeasureText(content) / 2, rect.Top + matrix.Height - paint.FontMetrics.Ascent, paint);
            }
        }

        /// <summary>
        /// An image file (relative to the template folder unless rooted) fitted into the
        /// rectangle with its aspect ratio kept; on e-paper each pixel becomes the nearest label
        /// colour.
        /// </summary>
        static void DrawImage(SKCanvas canvas, SKRect rect, string file, SKColor[] palette)
        {
            if (string.IsNullOrEmpty(file))
                return;
            string path = Path.GetFullPath(Path.Combine(Properties.Settings.Default.TemplateFolder, file));
            if (!File.Exists(path))
                return;
            DateTime time = File.GetLastWriteTimeUtc(path);
            SKBitmap source;
            lock (ImageCache)
            {
                if (!ImageCache.TryGetValue(path, out var cached) || cached.Item1 != time)
                    ImageCache[path] = cached = (time, SKBitmap.Decode(path));
                source = cached.Item2;
            }
            if (source == null)
                return;
            float scale = Math.Min(rect.Width / source.Width, rect.Height / source.Height);
            int width = Math.Max(1, (int)(source.Width * scale)), height = Math.Max(1, (int)(source.Height * scale));
            using (SKBitmap scaled = source.Resize(new SKImageInfo(width, height), SKFilterQuality.Medium))
            {
                if (scaled == null)
                    return;
                if (palette != null)
                {
                    for (int y = 0; y < height; y++)
                    {
                        for (int x = 0; x < width; x++)
                        {
                            // Transparent parts count as white.
                            SKColor c = scaled.GetPixel(x, y);
                            int a = c.Alpha, white = 255 * (255 - a);
                            var opaque = new SKColor((byte)((c.Red * a + white) / 255), (byte)((c.Green * a + white) / 255), (byte)((c.Blue * a + white) / 255));
                            scaled.SetPixel(x, y, Nearest(opaque, palette, true));
                        }
                    }
                }
                canvas.DrawBitmap(scaled, rect.Left + (rect.Width - width) / 2, rect.Top + (rect.Height - height) / 2);
            }
        }

        /// <summary>
        /// The colours of an e-paper label, by the colour bits of its variant (the same sets the
        /// label splits its image into).
        /// </summary>
        static SKColor[] Palette(EslVariant variant)
        {
            switch (variant & EslVariant.COLOR_MASK)
            {
                case EslVariant.HAS_YELLOW: return new[] { SKColors.White, SKColors.Black, SKColors.Gold };
                case EslVariant.HAS_RED: return new[] { SKColors.White, SKColors.Black, SKColors.Red };
                case EslVariant.COLOR_MASK: return new[] { SKColors.White, SKColors.Black, SKColors.Red, SKColors.Yellow };
                default: return new[] { SKColors.White, SKColors.Black };
            }
        }

        /// <summary>
        /// The nearest palette colour (the colour itself when there is no palette). Without
        /// allowWhite, only white stays white, so a light ink on a black/white label turns black
        /// rather than vanishing.
        /// </summary>
        static SKColor Nearest(SKColor color, SKColor[] palette, bool allowWhite)
        {
            if (palette == null)
                return color;
            allowWhite |= color.WithAlpha(255) == SKColors.White;
            return palette.Where(p => allowWhite || p != SKColors.White)
                .OrderBy(p => Math.Pow(p.Red - color.Red, 2) + Math.Pow(p.Green - color.Green, 2) + Math.Pow(p.Blue - color.Blue, 2))
                .First();
        }

        class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding => Encoding.UTF8;
        }

        /// <summary>
        /// One object of a layer: its rectangle, its rotation (0, 90, 180 or 270; a line of 90
        /// runs from bottom-left to top-right) and one part saying what it shows.
        /// </summary>
        public class EslObject
        {
            [XmlAttribute]
            public short X { get; set; }

            [XmlAttribute]
            public short Y { get; set; }

            [XmlAttribute]
            public short Width { get; set; }

            [XmlAttribute]
            public short Height { get; set; }

            [XmlAttribute]
            public short Rotation { get; set; }

            [XmlIgnore, Browsable(false)]
            public SKRect Border => new SKRect(X, Y, X + Width, Y + Height);

            public TextPart Text { get; set; }

            public BarcodePart Barcode { get; set; }

            /// <summary>
            /// The time of drawing, in the date/time format of its Content.
            /// </summary>
            public TextPart LastUpdate { get; set; }

            public ImagePart Image { get; set; }

            public SectionPart Section { get; set; }

            public ShapePart Line { get; set; }

            public ShapePart Rectangle { get; set; }

            public ShapePart Ellipse { get; set; }

            /// <summary>
            /// The content (or image file) of the part the object has.
            /// </summary>
            [XmlIgnore, Browsable(false)]
            public string Content => Text?.Content ?? Barcode?.Content ?? LastUpdate?.Content ?? Image?.File ?? Section?.Content;

            public EslObject Clone()
            {
                using (var writer = new StringWriter())
                {
                    ObjectSerializer.Serialize(writer, this);
                    using (var reader = new StringReader(writer.ToString()))
                        return (EslObject)ObjectSerializer.Deserialize(reader);
                }
            }

            /// <summary>
            /// What the object is and shows; empty when it has no part yet.
            /// </summary>
            public override string ToString()
            {
                if (Text != null) return "Text: " + Text.Content;
                if (Barcode != null) return "Barcode: " + Barcode.Content;
                if (LastUpdate != null) return "Time stamp: " + LastUpdate.Content;
                if (Image != null) return "Image: " + Image.File;
                if (Section != null) return "Section " + Section.Content;
                if (Line != null) return "Line";
                if (Rectangle != null) return "Rectangle";
                if (Ellipse != null) return "Ellipse";
                return "";
            }
        }

        [TypeConverter(typeof(ExpandableObjectConverter))]
        public class FontPart
        {
            [XmlAttribute]
            public string Name { get; set; }

            /// <summary>
            /// Text height in pixels.
            /// </summary>
            [XmlAttribute]
            public ushort Size { get; set; }

            [XmlAttribute]
            public bool Bold { get; set; }

            public override string ToString() => (Name ?? "Arial") + " " + Size + (Bold ? " bold" : "");
        }

        [TypeConverter(typeof(ExpandableObjectConverter))]
        public class TextPart
        {
            [XmlAttribute]
            public string Content { get; set; }

            /// <summary>
            /// Most lines the text wraps onto.
            /// </summary>
            [XmlAttribute]
            public byte Lines { get; set; } = 1;

            /// <summary>
            /// 1: the font shrinks until the text fits.
            /// </summary>
            [XmlAttribute]
            public byte ShrinkToFit { get; set; }

            /// <summary>
            /// Left, Center or Right.
            /// </summary>
            [XmlAttribute]
            public string Align { get; set; }

            [XmlAttribute]
            public string Color { get; set; }

            public FontPart Font { get; set; } = new FontPart();

            public override string ToString() => Content;
        }

        [TypeConverter(typeof(ExpandableObjectConverter))]
        public class BarcodePart
        {
            [XmlAttribute]
            public string Content { get; set; }

            /// <summary>
            /// CODE_128, EAN_13, EAN_8, QR_CODE, ...
            /// </summary>
            [XmlAttribute]
            public string Type { get; set; }

            [XmlAttribute]
            public string Color { get; set; }

            /// <summary>
            /// The text under the bars; size 0 leaves it out.
            /// </summary>
            public FontPart Font { get; set; } = new FontPart();

            public override string ToString() => Content;
        }

        [TypeConverter(typeof(ExpandableObjectConverter))]
        public class ImagePart
        {
            [XmlAttribute]
            public string File { get; set; }

            public override string ToString() => File;
        }

        [TypeConverter(typeof(ExpandableObjectConverter))]
        public class SectionPart
        {
            [XmlAttribute]
            public string Content { get; set; }

            public override string ToString() => Content;
        }

        [TypeConverter(typeof(ExpandableObjectConverter))]
        public class ShapePart
        {
            [XmlAttribute]
            public byte LineWidth { get; set; } = 1;

            [XmlAttribute]
            public string Color { get; set; }

            [XmlAttribute]
            public bool Fill { get; set; }

            public override string ToString() => (Fill ? "filled " : "") + (Color ?? "Black");
        }
    }
}
