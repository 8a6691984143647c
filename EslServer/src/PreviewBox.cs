/*
 * Draws every template in the list into one bitmap with the example data, turns it from a
 * SkiaSharp bitmap into a System.Drawing image and shows it at twice its size. The image lives as
 * long as the window, since each repaint draws it again.
 */
using Mivanix.EslControl;
using SkiaSharp;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

namespace EslServer
{
    /// <summary>
    /// A window with every layer of a template drawn with the example data, as the label shows
    /// it, at twice its size.
    /// </summary>
    public class PreviewBox : Form
    {
        public PreviewBox(List<EslTemplate> templates, string fileName, string sampleId, string[] sampleData)
        {
            // The bitmap goes by ref into each CreateBitmap call, so every call gets the bitmap
            // left by the one before, in list order; if it is still null afterwards, for example
            // with an empty list, the window stays empty.
            SKBitmap bitmap = null;
            var layout = new EslImgLayout();
            // The link takes the first template's variant, or an empty string when there are no
            // templates, and carries the sample id as UniqueId.
            var link = new EslLink(templates.Count > 0 ? templates[0].Variant : "") { UniqueId = sampleId };
            foreach (EslTemplate template in templates)
                layout.CreateBitmap(ref bitmap, template, sampleData, true, 0, link);

            Text = "Preview " + fileName;
            StartPosition = FormStartPosition.CenterParent;
            BackColor = Color.Gray;
            if (bitmap == null)
                return;
            Image image;
            // A PNG at quality 100 carries the pixels from SkiaSharp to System.Drawing; the
            // MemoryStream stays open because a GDI+ Bitmap needs its stream for the image's whole
            // life.
            using (SKData png = bitmap.Encode(SKEncodedImageFormat.Png, 100))
                image = new Bitmap(new MemoryStream(png.ToArray()));
            var picture = new PictureBox { Size = new Size(image.Width * 2, image.Height * 2), Location = new Point(10, 10) };
            picture.Paint += (s, e) =>
            {
                // Nearest-neighbour with a half-pixel offset turns each label pixel into a sharp
                // 2x2 block, with no blur and no shift at the edges.
                e.Graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
                e.Graphics.PixelOffsetMode = PixelOffsetMode.Half;
                e.Graphics.DrawImage(image, new Rectangle(Point.Empty, picture.Size));
            };
            Controls.Add(picture);
            ClientSize = new Size(picture.Width + 20, picture.Height + 20);
            // The image is released only on close, because the Paint handler above draws it on
            // every repaint.
            FormClosed += (s, e) => image.Dispose();
        }
    }
}
