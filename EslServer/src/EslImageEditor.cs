using Mivanix.EslControl;
using Mivanix.EslControl.Languages;
using Mivanix.EslControl.Properties;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Mivanix.EslTemplate
{
    // TemplateEditor.cs and IServiceXml.cs import this namespace; nothing in it is needed.
}

namespace EslServer
{
    public class TabEventArgs : EventArgs
    {
    }

    public class TabCancelEventArgs : CancelEventArgs
    {
    }

    /// <summary>
    /// The template editor of the Templates tab: a tool bar, one EslImageEditorField page per
    /// layer of the open template file, and a property grid for the selected objects. Every change
    /// goes through UpdateXmlTemplate, which keeps the file's text in the undo buffer.
    /// </summary>
    public class EslImageEditor : UserControl
    {
        public delegate void TemplateUpdateDelegate(bool success, string message);
        public event TemplateUpdateDelegate TemplateUpdateEvent;
        public delegate void TemplateFileDelegate(TemplateEvent Event, string fileName);
        public event TemplateFileDelegate TemplateFileEvent;
        public delegate void UpdateSelectedObjectsDelegate();
        /// <summary>
        /// Raised when the property grid changed the selected objects; each layer's field then
        /// stores and redraws its selection.
        /// </summary>
        public event UpdateSelectedObjectsDelegate UpdateSelectedObjectsEvent;

        readonly XmlTemplateForm templateForm;
        readonly UndoBuffer undoBuffer = new UndoBuffer();
        ToolStrip toolStrip;
        ToolStripButton previewButton;
        ToolStripButton hideLayersButton;
        ToolStripComboBox zoomComboBox;
        ToolStripComboBox fieldComboBox;
        TabControl layerTabs;
        PropertyGrid propertyGrid;
        public ColorDialog colorDlg = new ColorDialog();

        public ImgObjectClipboard Clipboard { get; } = new ImgObjectClipboard();

        public string SampleID { get; set; }

        /// <summary>
        /// Example data by field number; null is a field left empty.
        /// </summary>
        public string[] SampleData { get; set; } = new string[50];

        /// <summary>
        /// The open template's file name in the template folder; null when none is open.
        /// </summary>
        public string CurrentTemplateName { get; set; }

        public bool TemplateModified
        {
            get => undoBuffer.Modified;
            set => undoBuffer.Modified = value;
        }

        public List<EslTemplate> CurrentTemplates { get; private set; } = new List<EslTemplate>();

        public DrawingMode DrawMode { get; set; } = DrawingMode.MOVE;

        public bool PreviewMode => previewButton.Checked;

        public bool HideLayerMode => hideLayersButton.Checked;

        public EslImageEditorField ActiveEditorField => layerTabs.SelectedTab?.Controls.OfType<EslImageEditorField>().FirstOrDefault();

        IEnumerable<EslImageEditorField> Fields => layerTabs.TabPages.Cast<TabPage>().SelectMany(page => page.Controls.OfType<EslImageEditorField>());

        public EslImageEditor(XmlTemplateForm parent)
        {
            templateForm = parent;
            InitializeComponent();
        }

        /// <summary>
        /// Fills the space above the form's status box.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (Parent != null)
            {
                Bounds = new Rectangle(0, 0, Parent.ClientSize.Width, Parent.ClientSize.Height - 26);
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            }
        }

        /// <summary>
        /// Reads the template file CurrentTemplateName and shows its layers; with reload false
        /// only redraws the open template (after the example data changed).
        /// </summary>
        public bool LoadTemplate(bool reload = true)
        {
            if (CurrentTemplateName == null)
                return false;
            if (reload)
            {
                try
                {
                    SetTemplates(new EslImgLayout(Path.Combine(Settings.Default.TemplateFolder, CurrentTemplateName)).Templates);
                }
                catch (Exception ex)
                {
                    TemplateUpdateEvent?.Invoke(false, "Could not load template \"" + CurrentTemplateName + "\" (" + ex.Message + ")");
                    CloseTemplate();
                    return false;
                }
                undoBuffer.Text = EslImgLayout.ToXml(CurrentTemplates);
                undoBuffer.EmptyUndoBuffer();
                Clipboard.Clear();
                TemplateUpdateEvent?.Invoke(true, "Template \"" + CurrentTemplateName + "\" loaded");
            }
            DoRefresh();
            return true;
        }

        /// <summary>
        /// Shows a list of layers, one page each, keeping the selected page.
        /// </summary>
        void SetTemplates(List<EslTemplate> templates)
        {
            int page = Math.Max(0, layerTabs.SelectedIndex);
            CurrentTemplates = templates;
            UpdateSelectedObjectsEvent = null;
            foreach (TabPage old in layerTabs.TabPages.Cast<TabPage>().ToList())
                old.Dispose();
            layerTabs.TabPages.Clear();
            foreach (EslTemplate template in templates)
            {
                var tab = new TabPage(template.Name);
                tab.Controls.Add(new EslImageEditorField(this, template) { ZoomLevel = Zoom });
                layerTabs.TabPages.Add(tab);
            }
            if (layerTabs.TabCount > 0)
                layerTabs.SelectedIndex = Math.Min(page, layerTabs.TabCount - 1);
            UpdateControls();
            UpdateObjectFields();
        }

        float Zoom => float.Parse(zoomComboBox.Text.TrimEnd('%')) / 100;

        public void DoRefresh()
        {
            foreach (EslImageEditorField field in Fields)
                field.Refresh();
        }

        public void UpdateControls()
        {
            ActiveEditorField?.Update(true);
        }

        /// <summary>
        /// Asks whether to save a modified template. Yes saves it, No drops the changes, and
        /// Cancel (returned) keeps it open.
        /// </summary>
        public DialogResult SaveTemplate()
        {
            if (CurrentTemplateName == null || !TemplateModified)
                return DialogResult.OK;
            DialogResult result = MessageBox.Show("Save the changes to template \"" + CurrentTemplateName + "\"?", Strings.MessageWarning, MessageBoxButtons.YesNoCancel);
            if (result == DialogResult.Yes)
                Save(Path.Combine(Settings.Default.TemplateFolder, CurrentTemplateName));
            else if (result == DialogResult.No)
                TemplateModified = false;
            return result;
        }

        public void CloseTemplate()
        {
            CurrentTemplateName = null;
            SetTemplates(new List<EslTemplate>());
            undoBuffer.EmptyUndoBuffer();
            Clipboard.Clear();
        }

        /// <summary>
        /// Writes the template to path: in the template folder a save (under a new name a "save
        /// as", which the editor then goes on with), elsewhere an export.
        /// </summary>
        void Save(string path)
        {
            string fileName = Path.GetFileName(path);
            if (!MainForm.CheckAuthentication(PermissionFlags.TemplatePermission, "Template saved", null, fileName))
                return;
            bool inFolder = string.Equals(Path.GetFullPath(Path.GetDirectoryName(path)), Path.GetFullPath(Settings.Default.TemplateFolder), StringComparison.OrdinalIgnoreCase);
            TemplateEvent result = !inFolder ? TemplateEvent.EXPORTED : fileName == CurrentTemplateName ? TemplateEvent.SAVED : TemplateEvent.SAVED_AS;
            try
            {
                EslImgLayout.SaveTemplates(path, CurrentTemplates);
            }
            catch (Exception ex)
            {
                EslController.LogException("Template not saved: " + ex.Message);
                TemplateFileEvent?.Invoke(TemplateEvent.ERROR, fileName);
                return;
            }
            if (inFolder)
            {
                CurrentTemplateName = fileName;
                foreach (EslTemplate template in CurrentTemplates)
                    template.FileName = fileName;
                TemplateModified = false;
            }
            TemplateFileEvent?.Invoke(result, fileName);
        }

        void SaveAs()
        {
            using (var dialog = new SaveFileDialog { Filter = "Template (*.xml)|*.xml", InitialDirectory = templateForm?.InitialDirectory, FileName = CurrentTemplateName })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                    Save(dialog.FileName);
            }
        }

        /// <summary>
        /// The template settings box (size, layers, background); Cancel puts back what it may
        /// already have changed.
        /// </summary>
        void EditSettings()
        {
            using (var box = new CreateTemplateBox(CurrentTemplateName, CurrentTemplates))
            {
                if (box.ShowDialog() == DialogResult.OK)
                {
                    SetTemplates(CurrentTemplates);
                    UpdateXmlTemplate();
                }
                else
                    SetTemplates(EslImgLayout.FromXml(undoBuffer.Text));
            }
        }

        /// <summary>
        /// Fills the field selector with the product table's columns ("&lt;n:Column&gt;"), or
        /// "&lt;Field n&gt;" past them. Choosing one adds "{n}" to the selected text or barcode, or
        /// is the content of the next one drawn.
        /// </summary>
        public void UpdateComboxBoxFieldSelector()
        {
            var columns = DatabaseHelper.ProductTable?.Columns;
            fieldComboBox.Items.Clear();
            for (int n = 0; n < SampleData.Length; n++)
                fieldComboBox.Items.Add(columns != null && n < columns.Count ? string.Format("<{0}:{1}>", n, columns[n].ColumnName) : string.Format("<Field {0}>", n));
        }

        string SelectedField => fieldComboBox.SelectedIndex < 0 ? null : "{" + fieldComboBox.SelectedIndex + "}";

        void OnFieldSelected(object sender, EventArgs e)
        {
            EslImgLayout.EslObject obj = ActiveEditorField?.SelectedObject;
            if (obj?.Text != null)
                obj.Text.Content += SelectedField;
            else if (obj?.Barcode != null)
                obj.Barcode.Content += SelectedField;
            else
                return;
            UpdateSelectedObjectsEvent?.Invoke();
            UpdateObjectFields();
        }

        /// <summary>
        /// Keys from the Templates tab: Ctrl+Z/Y undo and redo, Ctrl+C/X/V/A copy, cut, paste and
        /// select all, Ctrl+S saves, Delete deletes and the arrows move the selection. While a text
        /// box or the property grid has the focus, only Ctrl+S is taken.
        /// </summary>
        public bool ProcessCommandKey(ref Message msg, Keys keyData)
        {
            EslImageEditorField field = ActiveEditorField;
            if (field == null)
                return false;
            // The form also sends every key release (WM_KEYUP), with a key value equal to
            // Ctrl+Delete; a release only ends a held Ctrl.
            if (msg.Msg == 0x0101)
            {
                field.ControlPressed = (ModifierKeys & Keys.Control) != 0;
                return false;
            }
            field.ControlPressed = (keyData & Keys.Control) != 0;
            if (keyData == (Keys.Control | Keys.S))
            {
                Save(Path.Combine(Settings.Default.TemplateFolder, CurrentTemplateName));
                return true;
            }
            if (propertyGrid.ContainsFocus || FocusedControl() is TextBoxBase)
                return false;
            switch (keyData)
            {
                case Keys.Control | Keys.Z:
                case Keys.Control | Keys.Y:
                    if (!undoBuffer.ProcessKeyEvent(ref msg, keyData))
                        return false;
                    Clipboard.Clear();
                    SetTemplates(EslImgLayout.FromXml(undoBuffer.Text));
                    return true;
                case Keys.Control | Keys.C: return Execute(field, EslImageEditorField.ContextMenuAction.Copy);
                case Keys.Control | Keys.X: return Execute(field, EslImageEditorField.ContextMenuAction.Cut);
                case Keys.Control | Keys.V: return Execute(field, EslImageEditorField.ContextMenuAction.Paste);
                case Keys.Control | Keys.A: return Execute(field, EslImageEditorField.ContextMenuAction.SelectAll);
                case Keys.Delete: return Execute(field, EslImageEditorField.ContextMenuAction.Delete);
                case Keys.Up: return MoveSelection(field, 0, -1);
                case Keys.Down: return MoveSelection(field, 0, 1);
                case Keys.Left: return MoveSelection(field, -1, 0);
                case Keys.Right: return MoveSelection(field, 1, 0);
            }
            return false;
        }

        Control FocusedControl()
        {
            Control control = FindForm();
            while (control is ContainerControl container && container.ActiveControl != null)
                control = container.ActiveControl;
            return control;
        }

        bool Execute(EslImageEditorField field, EslImageEditorField.ContextMenuAction action)
        {
            bool done = field.ExecuteContextMenuAction(action);
            UpdateObjectFields();
            return done;
        }

        bool MoveSelection(EslImageEditorField field, short x, short y)
        {
            if (field.SelectedObject == null)
                return false;
            field.MoveSelectedObjects(x, y);
            UpdateXmlTemplate();
            field.Refresh();
            UpdateObjectFields();
            return true;
        }

        public void DeSelectObject()
        {
            ActiveEditorField?.DeSelectObject();
            UpdateObjectFields();
        }

        /// <summary>
        /// Shows the active layer's selected objects in the property grid.
        /// </summary>
        public void UpdateObjectFields()
        {
            propertyGrid.SelectedObjects = ActiveEditorField?.SelectedObjects.ToArray<object>() ?? new object[0];
        }

        /// <summary>
        /// Takes a snapshot of the template for undo when it changed; a change marks the
        /// template modified.
        /// </summary>
        public void UpdateXmlTemplate()
        {
            string xml = EslImgLayout.ToXml(CurrentTemplates);
            if (xml != undoBuffer.Text)
                undoBuffer.Text = xml;
        }

        /// <summary>
        /// A new object of the current tool. A text or barcode gets the chosen field, or a
        /// sample content.
        /// </summary>
        public EslImgLayout.EslObject CreateSelectedObject()
        {
            var obj = new EslImgLayout.EslObject();
            switch (DrawMode)
            {
                case DrawingMode.TEXT: obj.Text = new EslImgLayout.TextPart { Content = SelectedField ?? "Text" }; break;
                case DrawingMode.BARCODE: obj.Barcode = new EslImgLayout.BarcodePart { Content = SelectedField ?? "12345678", Type = "CODE_128" }; break;
                case DrawingMode.TIME_STAMP: obj.LastUpdate = new EslImgLayout.TextPart { Content = "dd-MM-yyyy HH:mm" }; break;
                case DrawingMode.IMAGE: obj.Image = new EslImgLayout.ImagePart { File = "" }; break;
                case DrawingMode.SECTION: obj.Section = new EslImgLayout.SectionPart(); break;
                case DrawingMode.LINE: obj.Line = new EslImgLayout.ShapePart(); break;
                case DrawingMode.RECTANGLE: obj.Rectangle = new EslImgLayout.ShapePart(); break;
                case DrawingMode.ELLIPSE: obj.Ellipse = new EslImgLayout.ShapePart(); break;
            }
            return obj;
        }

        /// <summary>
        /// Called by a field for its primary selection (a new object, or after the grid changed
        /// it): the grid shows it. The flag is not used (the fields pass false).
        /// </summary>
        public void UpdateSelectedObject(ref EslImgLayout.EslObject obj, bool flag)
        {
            if (!propertyGrid.SelectedObjects.Contains(obj))
                propertyGrid.SelectedObject = obj;
        }

        /// <summary>
        /// Picks the image file of the selected image object. The flag is not used (the fields
        /// pass false).
        /// </summary>
        public void OpenImageFileBrowser(bool flag)
        {
            EslImgLayout.EslObject obj = ActiveEditorField?.SelectedObject;
            if (obj?.Image == null)
                return;
            using (var dialog = new OpenFileDialog { Filter = ImageFilter, InitialDirectory = templateForm?.InitialDirectory })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                    return;
                obj.Image.File = TemplateFolderPath(dialog.FileName);
            }
            UpdateSelectedObjectsEvent?.Invoke();
            UpdateObjectFields();
        }

        const string ImageFilter = "Images (*.png;*.jpg;*.jpeg;*.bmp;*.gif)|*.png;*.jpg;*.jpeg;*.bmp;*.gif";

        /// <summary>
        /// A path inside the template folder relative to it, so the folder can move.
        /// </summary>
        static string TemplateFolderPath(string file)
        {
            string folder = Path.GetFullPath(Settings.Default.TemplateFolder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return file.StartsWith(folder, StringComparison.OrdinalIgnoreCase) ? file.Substring(folder.Length) : file;
        }

        /// <summary>
        /// Adds dropped image files to a layer as image objects at the top left, at their own
        /// size or shrunk to fit the layer, and selects them. Other files are skipped.
        /// </summary>
        public void ImportImages(string[] files, EslImageEditorField target)
        {
            var added = new List<EslImgLayout.EslObject>();
            foreach (string file in files)
            {
                Size size;
                try
                {
                    using (var image = Image.FromFile(file))
                        size = image.Size;
                }
                catch (Exception)
                {
                    continue;
                }
                float scale = Math.Min(1, Math.Min((float)target.Template.Width / size.Width, (float)target.Template.Height / size.Height));
                var obj = new EslImgLayout.EslObject { Width = (short)Math.Max(1, size.Width * scale), Height = (short)Math.Max(1, size.Height * scale), Image = new EslImgLayout.ImagePart { File = TemplateFolderPath(file) } };
                target.Template.Objects.Add(obj);
                added.Add(obj);
            }
            if (added.Count == 0)
                return;
            target.SelectedObjects.Clear();
            target.SelectedObjects.AddRange(added);
            UpdateXmlTemplate();
            target.Refresh();
            UpdateObjectFields();
        }

        void OnToolClicked(object sender, EventArgs e)
        {
            var button = (ToolStripButton)sender;
            foreach (ToolStripButton tool in toolStrip.Items.OfType<ToolStripButton>().Where(b => b.Tag is DrawingMode))
                tool.Checked = tool == button;
            DrawMode = (DrawingMode)button.Tag;
        }

        void OnZoomChanged(object sender, EventArgs e)
        {
            foreach (EslImageEditorField field in Fields)
            {
                field.ZoomLevel = Zoom;
                field.Update(field == ActiveEditorField);
            }
        }

        void InitializeComponent()
        {
            toolStrip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, LayoutStyle = ToolStripLayoutStyle.Flow };
            previewButton = new ToolStripButton("Preview") { CheckOnClick = true, ToolTipText = "Show all layers as the label shows them" };
            hideLayersButton = new ToolStripButton("Hide layers") { CheckOnClick = true, ToolTipText = "Show only the background and this layer" };
            previewButton.CheckedChanged += (s, e) => DoRefresh();
            hideLayersButton.CheckedChanged += (s, e) => DoRefresh();
            zoomComboBox = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList, AutoSize = false, Width = 60, ToolTipText = "Zoom" };
            zoomComboBox.Items.AddRange(new object[] { "50%", "100%", "200%", "300%", "400%" });
            zoomComboBox.SelectedIndex = 1;
            zoomComboBox.SelectedIndexChanged += OnZoomChanged;
            fieldComboBox = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList, AutoSize = false, Width = 120, ToolTipText = "Insert a product field" };
            fieldComboBox.SelectedIndexChanged += OnFieldSelected;
            toolStrip.Items.Add(new ToolStripButton("Save", null, (s, e) => Save(Path.Combine(Settings.Default.TemplateFolder, CurrentTemplateName))));
            toolStrip.Items.Add(new ToolStripButton("Save as", null, (s, e) => SaveAs()));
            toolStrip.Items.Add(new ToolStripButton("Settings", null, (s, e) => EditSettings()) { ToolTipText = "Size, layers and background" });
            toolStrip.Items.Add(previewButton);
            toolStrip.Items.Add(hideLayersButton);
            toolStrip.Items.Add(zoomComboBox);
            toolStrip.Items.Add(new ToolStripSeparator());
            foreach ((DrawingMode mode, string text) in new[] { (DrawingMode.MOVE, "Select"), (DrawingMode.TEXT, "Text"), (DrawingMode.BARCODE, "Barcode"),
                (DrawingMode.IMAGE, "Image"), (DrawingMode.TIME_STAMP, "Time"), (DrawingMode.LINE, "Line"), (DrawingMode.RECTANGLE, "Rectangle"),
                (DrawingMode.ELLIPSE, "Ellipse"), (DrawingMode.SECTION, "Section") })
                toolStrip.Items.Add(new ToolStripButton(text, null, OnToolClicked) { Tag = mode, Checked = mode == DrawMode });
            toolStrip.Items.Add(fieldComboBox);

            layerTabs = new TabControl { Dock = DockStyle.Fill };
            layerTabs.SelectedIndexChanged += (s, e) => { UpdateControls(); UpdateObjectFields(); DoRefresh(); };
            propertyGrid = new PropertyGrid { Dock = DockStyle.Right, Width = 200, ToolbarVisible = false, HelpVisible = false };
            propertyGrid.PropertyValueChanged += (s, e) => UpdateSelectedObjectsEvent?.Invoke();

            SuspendLayout();
            Controls.Add(layerTabs);
            Controls.Add(propertyGrid);
            Controls.Add(toolStrip);
            Size = new Size(475, 570);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
