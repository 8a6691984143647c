/*
 * Tests the Templates tab's create box, template list form and image editor. xUnit builds a new
 * instance per test, so each test gets its own temp folder, set as Settings.Default.TemplateFolder
 * in the constructor and restored and deleted in Dispose. Field and Call reach private fields and
 * handlers by reflection. Drag replays a mouse down, move and up on an editor field, and Key sends
 * a key combination through ProcessCommandKey. SaveTemplate writes a one-layer 296x128 template;
 * the editor tests load it by name, draw, undo, redo, save, and then read the file back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EslServer;
using Mivanix.EslControl;
using Mivanix.EslControl.Properties;
using SkiaSharp;
using Xunit;

namespace EslServer.Tests
{
    /// <summary>
    /// The Templates tab's create box and editor. Both move the template folder setting, so they
    /// are in one class.
    /// </summary>
    public class TemplateEditorTests : IDisposable
    {
        /// <summary>
        /// A random folder name keeps runs from seeing each other's templates.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "esl-editor-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the folder from before
        /// the test changed it.
        /// </summary>
        readonly string savedFolder = Settings.Default.TemplateFolder;

        public TemplateEditorTests()
        {
            Directory.CreateDirectory(folder);
            Settings.Default.TemplateFolder = folder;
        }

        public void Dispose()
        {
            Settings.Default.TemplateFolder = savedFolder;
            // Deletes recursively, taking every template and image the test wrote.
            Directory.Delete(folder, true);
        }

        static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        /// <summary>
        /// A wrong method name gives a NullReferenceException; an exception in the handler arrives
        /// wrapped in a TargetInvocationException.
        /// </summary>
        static void Call(object owner, string name, params object[] args) => owner.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, args);

        /// <summary>
        /// Coordinates are picture-box pixels, equal to template pixels at 100% zoom; down and up
        /// carry a click count of 1 and the move 0.
        /// </summary>
        static void Drag(EslImageEditorField field, int x1, int y1, int x2, int y2)
        {
            Call(field, "pictureBoxEditor_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, x1, y1, 0));
            Call(field, "pictureBoxEditor_MouseMove", null, new MouseEventArgs(MouseButtons.Left, 0, x2, y2, 0));
            Call(field, "pictureBoxEditor_MouseUp", null, new MouseEventArgs(MouseButtons.Left, 1, x2, y2, 0));
        }

        static bool Key(EslImageEditor editor, Keys keys)
        {
            // 0x0100 is WM_KEYDOWN; ProcessCommandKey returns true when the editor handles the
            // keys, which the tests assert to show that a shortcut was taken.
            var msg = new Message { Msg = 0x0100 };
            return editor.ProcessCommandKey(ref msg, keys);
        }

        /// <summary>A one-layer EE29x template in the test's folder.</summary>
        void SaveTemplate(string name) =>
            EslImgLayout.SaveTemplates(Path.Combine(folder, name), new List<EslTemplate> { new EslTemplate { Name = "Product_1", Variant = "V", Width = 296, Height = 128 } });

        /// <summary>
        /// The variant combo lists display names, which GetSortedEnumNames maps from the enum
        /// names.
        /// </summary>
        static string Display(EslVariantGroup group) => EnumHelper<EslVariantGroup>.GetSortedEnumNames()[group.ToString()];

        [Fact]
        public void ANewTemplateGetsTheChosenVariantOrientationLayersAndBackground()
        {
            using (var box = new CreateTemplateBox())
            {
                Field<TextBox>(box, "FilenameTextBox").Text = "shelf";
                Field<ComboBox>(box, "comboBoxVariants").SelectedItem = Display(EslVariantGroup.EE29x_PE29x);
                Field<CheckBox>(box, "checkBoxPortrait").Checked = true;
                Field<CheckBox>(box, "checkBoxBackground").Checked = true;
                Field<NumericUpDown>(box, "numericUpDownLayers").Value = 2;

                // OnClose builds FileName and Templates without the box being shown.
                Call(box, "OnClose");

                // ".xml" is appended to the name typed.
                Assert.Equal("shelf.xml", box.FileName);
                // The background layer comes first; the two requested layers are then numbered
                // from 1.
                Assert.Equal(new[] { "Background", "Product_1", "Product_2" }, box.Templates.Select(t => t.Name));
                // Portrait swaps the group's size, so every layer is 128 wide and 296 high.
                Assert.All(box.Templates, t => Assert.Equal(("V", 128, 296), (t.Variant, (int)t.Width, (int)t.Height)));
            }
        }

        [Fact]
        public void EveryButtonOfATemplateRowIsInsideTheListBesideItsScrollBar()
        {
            SaveTemplate("t.xml");
            using (var form = new XmlTemplateForm())
            {
                // The room a row has is the panel's client width less the width of a vertical
                // scroll bar.
                int width = Field<Panel>(form, "panelFoundTemplates").ClientSize.Width - SystemInformation.VerticalScrollBarWidth;
                TemplateSelectRow row = Assert.Single(form.FoundTemplates);
                // A button's right edge in panel coordinates is the list's Left plus the row's
                // Left plus the button's Right.
                Assert.All(row.Controls.OfType<Button>(), b => Assert.True(row.Parent.Left + row.Left + b.Right <= width, b.Text + " ends at " + (row.Parent.Left + row.Left + b.Right) + " of " + width));
            }
        }

        [Fact]
        public void DownMovesADisabledTemplateRowBelowTheNextOne()
        {
            foreach (string name in new[] { "a.xml", "b.xml" })
                SaveTemplate(name);
            using (var form = new XmlTemplateForm())
            {
                // Without a selection file both rows are disabled, in name order.
                form.MoveTemplateRowDownEvent(form.FoundTemplates[0]);
                // Moving the first row down swaps it with the second.
                Assert.Equal(new[] { "b.xml", "a.xml" }, form.FoundTemplates.Select(r => r.Template.FileName));
            }
        }

        [Fact]
        public void TheSettingsBoxShowsTheVariantOfAnExistingTemplate()
        {
            var templates = new List<EslTemplate> { new EslTemplate { Name = "Product_1", Variant = "S", Width = 480, Height = 320 } };
            // A 480x320 template of variant "S" must preselect the ET350 group.
            using (var box = new CreateTemplateBox("shelf.xml", templates))
                Assert.Equal(Display(EslVariantGroup.ET350), Field<ComboBox>(box, "comboBoxVariants").SelectedItem);
        }

        [Fact]
        public void AnEditUndoneAndRedoneLeavesTheTemplateModified()
        {
            SaveTemplate("t.xml");
            // LoadTemplate reads the file by name from the template folder set in the constructor.
            var editor = new EslImageEditor(null) { CurrentTemplateName = "t.xml" };
            Assert.True(editor.LoadTemplate());
            editor.DrawMode = DrawingMode.TEXT;
            // In TEXT mode a drag draws a text object, which marks the template modified.
            Drag(editor.ActiveEditorField, 10, 10, 110, 40);

            // Undoing the only edit brings the template back to unmodified, and redo marks it
            // modified again.
            Assert.True(Key(editor, Keys.Control | Keys.Z));
            Assert.False(editor.TemplateModified);
            Assert.True(Key(editor, Keys.Control | Keys.Y));
            Assert.True(editor.TemplateModified);
        }

        [Fact]
        public void ObjectsDrawnMovedResizedUndoneAndPastedAreSavedToTheFile()
        {
            // A 20x10 PNG is written into the folder to be imported as an image object.
            string png = Path.Combine(folder, "logo.png");
            using (var logo = new SKBitmap(20, 10))
            using (var stream = File.Create(png))
                logo.Encode(stream, SKEncodedImageFormat.Png, 100);
            SaveTemplate("t.xml");
            var editor = new EslImageEditor(null) { CurrentTemplateName = "t.xml" };
            Assert.True(editor.LoadTemplate());
            EslImageEditorField field = editor.ActiveEditorField;

            editor.DrawMode = DrawingMode.TEXT;
            // The text object spans (10,10) to (110,40): 100x30 at (10,10).
            Drag(field, 10, 10, 110, 40);
            editor.DrawMode = DrawingMode.BARCODE;
            Drag(field, 10, 50, 150, 100);
            editor.ImportImages(new[] { png }, field);
            editor.DrawMode = DrawingMode.MOVE;
            // A drag inside the text object moves it from (10,10) to (30,15).
            Drag(field, 60, 25, 80, 30);               // moves the text by (20, 5)
            editor.DrawMode = DrawingMode.TEXT;
            // The moved text ends at x = 30 + 100 = 130; dragging that edge to 170 gives width
            // 140.
            Drag(field, 130, 30, 170, 30);             // drags its right edge
            // The object is looked up again on each call rather than held in a variable.
            EslImgLayout.EslObject Text() => editor.CurrentTemplates[0].Objects.Single(o => o.Text != null);
            Assert.Equal((30, 15, 140, 30), (Text().X, Text().Y, Text().Width, Text().Height));

            Assert.True(Key(editor, Keys.Control | Keys.Z));
            // Undo reverts only the last step, the resize, so the width is 100 again.
            Assert.Equal(100, Text().Width);
            Assert.True(Key(editor, Keys.Control | Keys.Y));
            Assert.Equal(140, Text().Width);

            // The field is read again after undo and redo rather than reusing the earlier
            // reference.
            field = editor.ActiveEditorField;
            field.SelectedObject = field.Template.Objects.Single(o => o.Barcode != null);
            Assert.True(Key(editor, Keys.Control | Keys.C));
            // Pasted where the pointer is, at (170, 30) on the screen: (85, 15) on the template at 200%.
            Field<ToolStripComboBox>(editor, "zoomComboBox").SelectedItem = "200%";
            // A move with no button only records the pointer position for the paste.
            Call(editor.ActiveEditorField, "pictureBoxEditor_MouseMove", null, new MouseEventArgs(MouseButtons.None, 0, 170, 30, 0));
            Assert.True(Key(editor, Keys.Control | Keys.V));
            Assert.True(Key(editor, Keys.Control | Keys.S));

            // The file is read back from disk, not from the editor's objects.
            List<EslImgLayout.EslObject> saved = new EslImgLayout(Path.Combine(folder, "t.xml")).Templates[0].Objects;
            // Objects are saved in the order made: text, barcode, imported image, then the pasted
            // barcode copy.
            Assert.Equal(new[] { "Text: Text", "Barcode: 12345678", "Image: logo.png", "Barcode: 12345678" }, saved.Select(o => o.ToString()));
            Assert.Equal((30, 15, 140, 30), (saved[0].X, saved[0].Y, saved[0].Width, saved[0].Height));
            Assert.Equal((85, 15), (saved[3].X, saved[3].Y));
            // Saving clears the modified flag.
            Assert.False(editor.TemplateModified);
        }
    }
}
