/*
 * Tests template files, the template selector list and the bitmap renderer against a fresh
 * temporary folder. The constructor creates the folder and points Settings.Default.TemplateFolder
 * at it, and Dispose restores the earlier setting and deletes the folder. The helpers Layer and At
 * build templates in memory, and Write saves a file that holds one template. The tests then read
 * the files back through Template.InitTemplateSelector, or render a template with
 * EslImgLayout.CreateBitmap and inspect its pixels.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mivanix.EslControl;
using Mivanix.EslControl.Properties;
using SkiaSharp;
using Xunit;

namespace MivanixEslControl.Tests
{
    /// <summary>
    /// Template files, the template list and the renderer. The tests that move the template folder
    /// setting are in this one class, so they do not run at the same time.
    /// </summary>
    public class TemplateTests : IDisposable
    {
        /// <summary>
        /// The GUID suffix gives each test instance its own folder, so files left by one test never
        /// show up in another.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "esl-templates-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Read when the instance is built, before the constructor body changes the setting, so
        /// Dispose can put the earlier value back.
        /// </summary>
        readonly string savedFolder = Settings.Default.TemplateFolder;

        public TemplateTests()
        {
            Directory.CreateDirectory(folder);
            Settings.Default.TemplateFolder = folder;
        }

        public void Dispose()
        {
            Settings.Default.TemplateFolder = savedFolder;
            // Deleting recursively also removes every file the test wrote into the folder.
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Every template shares this name and the 296x128 size, so the tests tell listed entries
        /// apart by their FileName only.
        /// </summary>
        static EslTemplate Layer(string variant, params EslImgLayout.EslObject[] objects)
        {
            return new EslTemplate { Name = "Product_1", Variant = variant, Width = 296, Height = 128, Objects = objects.ToList() };
        }

        static EslImgLayout.EslObject At(int x, int y, int w, int h) => new EslImgLayout.EslObject { X = (short)x, Y = (short)y, Width = (short)w, Height = (short)h };

        /// <summary>
        /// Each file holds exactly one template; passing an empty variant gives a file the selector
        /// rejects, as the second test shows.
        /// </summary>
        void Write(string file, string variant)
        {
            EslImgLayout.SaveTemplates(Path.Combine(folder, file), new List<EslTemplate> { Layer(variant) });
        }

        [Fact]
        public void TheListKeepsTheSavedOrderAndEnabledFlagsAndAddsNewFilesDisabled()
        {
            Write("a.xml", "V");
            Write("b.xml", "V");
            List<(EslTemplate, bool)> list = Template.InitTemplateSelector();
            Assert.Equal(new[] { "a.xml", "b.xml" }, list.Select(t => t.Item1.FileName));

            // The user enables b and moves it above a, then a new file appears.
            Assert.True(Template.SaveTemplateSelectionFile(new List<(EslTemplate, bool)> { (list[1].Item1, true), (list[0].Item1, false) }));
            // c.xml is written after the selection was saved, so it is not in the saved list; it
            // must be appended at the end and disabled.
            Write("c.xml", "S");
            list = Template.InitTemplateSelector();

            Assert.Equal(new[] { ("b.xml", true), ("a.xml", false), ("c.xml", false) }, list.Select(t => (t.Item1.FileName, t.Item2)));
        }

        [Fact]
        public void AFileThatCannotBeReadIsReportedAndTheOthersAreListed()
        {
            Write("good.xml", "V");
            // The XML is cut off in the middle of an attribute, so parsing this file fails.
            File.WriteAllText(Path.Combine(folder, "broken.xml"), "<Templates><Template Name=");
            Write("novariant.xml", "");
            // Messages logged while this scope is open are captured, so the test can check that
            // each rejected file is named.
            using (var log = new LoggedMessages())
            {
                Assert.Equal(new[] { "good.xml" }, Template.InitTemplateSelector().Select(t => t.Item1.FileName));
                Assert.Contains(log.ToList(), m => m.Contains("\"broken.xml\" cannot be read"));
                Assert.Contains(log.ToList(), m => m.Contains("\"novariant.xml\" cannot be read"));
            }
        }

        [Fact]
        public void EverySampleTemplateReadsBackWithItsVariantsSize()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Climbs from the test output folder through its parents until one of them contains a
            // templates directory.
            while (!Directory.Exists(Path.Combine(dir, "templates")))
                dir = Path.GetDirectoryName(dir);
            string[] files = Directory.GetFiles(Path.Combine(dir, "templates"), "*.xml");

            // The number of sample files must be one less than the number of EslVariantGroup
            // members.
            Assert.Equal(Enum.GetValues(typeof(EslVariantGroup)).Length - 1, files.Length);
            foreach (string file in files)
            {
                EslTemplate layer = new EslImgLayout(file).Templates.Single();
                VariantInfo info = EslVariantInfo.Info(layer.Variant);
                // The variant's first character, taken as a number, must be a defined
                // EslVariantGroup value.
                Assert.True(Enum.IsDefined(typeof(EslVariantGroup), (int)layer.Variant[0]), file);
                Assert.Equal((info.Width, info.Height), (layer.Width, layer.Height));
                Assert.NotEmpty(layer.Objects);
            }
        }

        [Fact]
        public void ProductFieldsAreDrawnInsideTheirObjectsAndNowhereElse()
        {
            string image = Path.Combine(folder, "logo.png");
            using (var logo = new SKBitmap(20, 10))
            using (var stream = File.Create(image))
            {
                logo.Erase(SKColors.Red);
                logo.Encode(stream, SKEncodedImageFormat.Png, 100);
            }
            var text = At(4, 4, 200, 30);
            text.Text = new EslImgLayout.TextPart { Content = "{2}", Font = { Size = 24 } };
            var barcode = At(4, 40, 140, 50);
            barcode.Barcode = new EslImgLayout.BarcodePart { Content = "{1}", Type = "EAN_13", Font = { Size = 10 } };
            var logoObject = At(200, 40, 40, 40);
            logoObject.Image = new EslImgLayout.ImagePart { File = image };
            var frame = At(250, 90, 40, 30);
            frame.Rectangle = new EslImgLayout.ShapePart();
            var empty = At(150, 95, 80, 25);
            empty.Text = new EslImgLayout.TextPart { Content = "{9}" };
            EslTemplate layer = Layer("V", text, barcode, logoObject, frame, empty);
            // Placeholders index this row: {1} is the EAN and {2} is the product name. {9} lies
            // past its six entries, so that object must draw nothing and is left out of the ink
            // checks below.
            object[] row = { "1001", "8712345678906", "Apple juice 1L", "Drinks", null, "1,99" };
            var link = new EslLink(EslVariant.EE290R);
            SKBitmap bmp = null;

            // bmp starts as null and is filled by reference; the next assert expects it to have
            // the template's size.
            new EslImgLayout().CreateBitmap(ref bmp, layer, row, false, 0, link);

            Assert.Equal((296, 128), (bmp.Width, bmp.Height));
            // EE290R is a red label, so only white, black and red pixels may appear.
            Assert.All(bmp.Pixels, p => Assert.Contains(p, new[] { SKColors.White, SKColors.Black, SKColors.Red }));
            foreach (var obj in new[] { text, barcode, logoObject, frame })
            {
                SKRectI r = SKRectI.Truncate(obj.Border);
                // Each drawn object must leave at least one non-white pixel inside its truncated
                // border.
                Assert.True(Enumerable.Range(r.Left, r.Width).Any(x => Enumerable.Range(r.Top, r.Height).Any(y => bmp.GetPixel(x, y) != SKColors.White)), obj.ToString());
            }
            for (int y = 0; y < bmp.Height; y++)
                for (int x = 0; x < bmp.Width; x++)
                    if (!new[] { text, barcode, logoObject, frame }.Any(o => o.Border.Contains(x + 0.5f, y + 0.5f)))
                        Assert.True(bmp.GetPixel(x, y) == SKColors.White, $"ink at ({x},{y})");
        }

        [Fact]
        public void ColouredInkIsDrawnInTheColoursTheLabelHas()
        {
            var block = At(0, 0, 10, 10);
            block.Rectangle = new EslImgLayout.ShapePart { Fill = true, Color = "Red" };
            var yellow = At(10, 0, 10, 10);
            yellow.Rectangle = new EslImgLayout.ShapePart { Fill = true, Color = "Yellow" };
            EslTemplate layer = Layer("V", block, yellow);
            SKColor[] Draw(EslVariant variant)
            {
                SKBitmap bmp = null;
                // No row is needed, because the two filled rectangles use no fields.
                new EslImgLayout().CreateBitmap(ref bmp, layer, null, false, 0, new EslLink(variant));
                // Pixel (5,5) lies inside the red block and (15,5) lies inside the yellow one.
                return new[] { bmp.GetPixel(5, 5), bmp.GetPixel(15, 5) };
            }

            // A colour the label lacks is replaced: black on EE290, red on EE290R and gold on
            // EE293Y, while EE293RY keeps both red and yellow.
            Assert.Equal(new[] { SKColors.Black, SKColors.Black }, Draw(EslVariant.EE290));
            Assert.Equal(new[] { SKColors.Red, SKColors.Red }, Draw(EslVariant.EE290R));
            Assert.Equal(new[] { SKColors.Gold, SKColors.Gold }, Draw(EslVariant.EE293Y));
            Assert.Equal(new[] { SKColors.Red, SKColors.Yellow }, Draw(EslVariant.EE293RY));
        }
    }
}
