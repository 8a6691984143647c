/*
 * Lets the user choose the template and image folders, shows the templates from the template
 * selection as rows grouped by variant group, hosts an EslImageEditor for the open template, and
 * feeds 50 example data fields into that editor as sample data. Init builds the field boxes,
 * creates the editor, then InitSettings loads the folders from settings, fills placeholder text
 * and rebuilds the rows. FoundTemplates holds the current row order and enabled flags, and the
 * templates property turns it back into the list passed to Template.SaveTemplateSelectionFile.
 * Editor file events come back through TemplateEditor_TemplateFileEvent, which reports status and
 * rebuilds the list after every event but SAVED.
 */
using Mivanix.EslControl;
using Mivanix.EslControl.Languages;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace EslServer
{
    public partial class XmlTemplateForm : UserControl
    {
        /// <summary>
        /// Index n of both arrays is field n, so label n and text box n always describe the same
        /// sample data slot; the length 50 caps the fields copied from a product row.
        /// </summary>
        Label[] FieldLabels = new Label[50];
        TextBox[] FieldTextBoxes = new TextBox[50];

        /// <summary>
        /// Found templates on startup with its checkbox
        /// </summary>
        public List<TemplateSelectRow> FoundTemplates = new List<TemplateSelectRow>();

        /// <summary>
        /// Found template groupboxes on startup
        /// </summary>
        List<GroupBox> FoundTemplatesGroupBoxes = new List<GroupBox>();

        /// <summary>
        /// Backup list
        /// </summary>
        List<(EslTemplate, bool)> _templates = new List<(EslTemplate, bool)>();

        /// <summary>
        /// Get and set ordered list of templates
        ///  - used on save, and when changing things in the GroupBox settings. We need to rebuild/replace the list
        /// </summary>
        List<(EslTemplate, bool)> templates
        {
            // When rows exist, _templates is cleared and refilled from them in their current order
            // with each row's Enabled flag; when FoundTemplates is empty it returns _templates as
            // last set. The same list object is returned each time, so a caller holding it sees
            // later refills.
            get
            {
                if (FoundTemplates.Count != 0)
                {
                    _templates.Clear();
                    foreach (TemplateSelectRow item in FoundTemplates)
                    {
                        _templates.Add((item.Template, item.Enabled));
                    }
                }
               
                return _templates;
            }
            // Clearing FoundTemplates here makes the getter hand back exactly this new list until
            // rows are built from it again.
            set
            {
                _templates = value;
                FoundTemplates.Clear();
            }
        }

        /// <summary>
        /// Read from the text box, so it follows an unapplied folder edit rather than the stored
        /// setting.
        /// </summary>
        public String InitialDirectory { get { return PathHelper.GetDirectoryPath(TemplateFolderTextBox.Text); } }

        /// <summary>
        /// InitializeComponent must come first, because Init adds controls to ExampleDataPanel and
        /// panelImageEditor, which it creates.
        /// </summary>
        public XmlTemplateForm()
        {
            InitializeComponent();
            Init();
        }

        /// <summary>
        /// Creates the example data labels and textboxes, initializes the image editor and loads the settings
        /// </summary>
        public void Init()
        {
            // Pairs sit 25 px apart: field 2 has its label at y 54 and its box at y 52, and field
            // 49 lands at y 1227, well below the panel's 539 px, which is why ExampleDataPanel
            // scrolls.
            for (int n = 0; n < FieldTextBoxes.Length; n++)
            {
                FieldLabels[n] = new Label() { Location = new System.Drawing.Point(0, 4 + 25 * n), Name = n.ToString(), Size = new Size(24, 20), Text = n.ToString() + ":" };
                FieldTextBoxes[n] = new TextBox() { Location = new System.Drawing.Point(24, 2 + 25 * n), Name = "Field " + n, Size = new Size(86, 20), TabIndex = n, Text = "" };
                // Leaving a box and pressing Return in it both end in ProcessTextBoxes for that
                // one box.
                FieldTextBoxes[n].Leave += new EventHandler(OnFieldTextBox_Leave);
                FieldTextBoxes[n].KeyDown += XmlTemplateFormOnKeyDown;
                ExampleDataPanel.Controls.Add(FieldLabels[n]);
                ExampleDataPanel.Controls.Add(FieldTextBoxes[n]);
            }

            // The editor must exist before InitSettings, since ProcessTextBoxes and
            // UpdateExampleData call into TemplateEditor.
            CreateEslImageEditor();
            ResumeLayout(false);
            InitSettings();
        }

        /// <summary>
        /// Of the two assignments to TemplatesGroupBox.Text, the later one, GroupBoxFoundTemplates,
        /// is the text that stays.
        /// </summary>
        public void SetUIStrings()
        {
            TemplatesGroupBox.Text = Strings.GroupBoxConfiguration;
            TemplateFolderLabel.Text = Strings.LabelTemplateFolder;
            labelImages.Text = Strings.LabelImageFolder;
            buttonApply.Text = Strings.ButtonApply;
            buttonReset.Text = Strings.ButtonReset;
            TemplatesGroupBox.Text = Strings.GroupBoxFoundTemplates;
            ExampleDataGroupBox.Text = Strings.GroupBoxExampleData;
        }

        /// <summary>
        /// The editor is placed in panelImageEditor, which starts disabled, so it stays inert until
        /// a TemplateUpdateEvent reports success; form resizes are forwarded to the editor's
        /// UpdateControls.
        /// </summary>
        void CreateEslImageEditor()
        { 
            TemplateEditor = new EslImageEditor(this);

            TemplateEditor.TemplateUpdateEvent += TemplateEditor_TemplateUpdateEvent;
            TemplateEditor.TemplateFileEvent += TemplateEditor_TemplateFileEvent;
            Resize += XmlTemplateForm_Resize;

            panelImageEditor.Controls.Add(this.TemplateEditor);
        }

        /// <summary>
        /// Event from the EslImageEditor, for when the template is saved
        /// </summary>
        /// <param name="success"></param>
        /// <param name="message"></param>
        void TemplateEditor_TemplateUpdateEvent(bool success, string message)
        {
            // Success enables the editor panel and failure disables it, so DELETED and ERROR
            // reports also lock the editor.
            panelImageEditor.Enabled = success;
            XmlStatusTextBox.Text = message;
        }

        /// <summary>
        /// Refresh and save template list
        /// </summary>
        /// <param name="Event"></param>
        void TemplateEditor_TemplateFileEvent(TemplateEvent Event, string Filename)
        {
            // If any filestuff was done, update form

            try
            {
                // Each case reports through TemplateEditor_TemplateUpdateEvent, so its success
                // flag also decides whether the editor panel stays enabled.
                switch (Event)
                {
                    case TemplateEvent.DELETED:
                        TemplateEditor_TemplateUpdateEvent(false, "Template \"" + Filename + "\" " + Event.ToString().ToLower() + "!");

                        // Removing from FoundTemplates inside the foreach works only because the
                        // break right after stops the loop before the enumerator moves on; the
                        // save then writes the list rebuilt from the remaining rows.
                        foreach (TemplateSelectRow item in FoundTemplates)
                        {
                            if (item.Filename.Equals(Filename))
                            {
                                FoundTemplates.Remove(item);
                                Template.SaveTemplateSelectionFile(templates);
                                break;
                            }
                        }

                        break;
                    // No selection save here; OnNewTemplateButton saves the selection before it
                    // raises this event.
                    case TemplateEvent.CREATED:
                        
                        MessageBox.Show("Template \"" + Filename + "\" " + Event.ToString().ToLower() + "!" + "\n\n(Don't forget to enable this template when it's ready!)", "Info", true);
                       
                        TemplateEditor_TemplateUpdateEvent(true, "Template \"" + Filename + "\" " + Event.ToString().ToLower() + "!");
                        
                        
                        break;
                    // The selection file is written from the current rows before the rebuild at
                    // the end replaces them.
                    case TemplateEvent.SAVED_AS:
                        Template.SaveTemplateSelectionFile(templates);
                        
                        
                        TemplateEditor_TemplateUpdateEvent(true, "Template \"" + Filename + "\" saved!");
                        break;
                    case TemplateEvent.SAVED:
                        TemplateEditor_TemplateUpdateEvent(true, "Template \"" + Filename + "\" " + Event.ToString().ToLower() + "!");
                        break;
                    case TemplateEvent.EXPORTED:
                        TemplateEditor_TemplateUpdateEvent(true, "Template \"" + Filename + "\" " + Event.ToString().ToLower() + "!");
                        break;
                    case TemplateEvent.ERROR:
                        TemplateEditor_TemplateUpdateEvent(false, "Template error \"" + Filename + "\"!");
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, and the rebuild below still runs.
                EslController.LogException("Template File Error: " + ex.Message);
            }

            // A plain save leaves the rows as they are; every other event rebuilds them from
            // Template.InitTemplateSelector, dropping unsaved order and enable changes.
            if (Event != TemplateEvent.SAVED) { updateTemplates(); }
        }

        /// <summary>
        /// Safe for cross thread updates
        /// </summary>
        public void InitSettings()
        {
            // Off the UI thread, BeginInvoke only queues _InitSettings, so this returns before the
            // settings are applied.
            if (this.InvokeRequired)
            {
                BeginInvoke(new Action(() => this._InitSettings()));
            }
            else
            {
                _InitSettings();
            }
        }
        /// <summary>
        /// Update folder location and template list
        /// </summary>
        public void _InitSettings()
        {
            // The text boxes take the stored settings, discarding unapplied folder edits; this is
            // what makes Reset work.
            TemplateFolderTextBox.Text = Mivanix.EslControl.Properties.Settings.Default.TemplateFolder;
            textBoxImages.Text = Mivanix.EslControl.Properties.Settings.Default.ImageFolder;

            // A null sender resets all 50 example fields to placeholders and refreshes the
            // editor's field selector.
            ProcessTextBoxes(null);
            updateTemplates();
        }

        /// <summary>
        /// Used from MainForm to refresh template list when new file was created
        /// </summary>
        public void FileImported()
        {
            // Same thread handling as InitSettings: from another thread the rebuild is queued and
            // this returns at once.
            if (this.InvokeRequired)
            {
                BeginInvoke(new Action(() => updateTemplates()));
            }
            else
            {
                updateTemplates();
            }
        }

        /// <summary>
        /// Rebuilds the template selection groupboxes
        /// </summary>
        void updateTemplates()
        {
            // Order matters: the setter stores the new list and empties FoundTemplates,
            // resetGroupBoxes disposes the old boxes, createGroupBoxes reads the getter while
            // FoundTemplates is empty and so walks the new list, and updateGroupBoxes lays the
            // boxes out.
            templates = Template.InitTemplateSelector();
            resetGroupBoxes();
            createGroupBoxes();
            updateGroupBoxes();
        }

        /// <summary>
        /// Save form data
        /// </summary>
        public void Save()
        {
            // Forward slashes become the platform separator, so "C:/esl/img" is stored as
            // "C:\esl\img" on Windows, and "Completed" is a subfolder of that path.
            string imagePath = textBoxImages.Text.Replace('/', Path.DirectorySeparatorChar);
            string completedPath = Path.Combine(imagePath, "Completed");

            // If creating a folder fails, only a message is shown; the settings below are still
            // written.
            if (Directory.Exists(imagePath) == false)
            {
                try { Directory.CreateDirectory(imagePath); }
                catch { MessageBox.Show("The folder '" + imagePath + "' does not exist, and could not be created. Please create this folder manually, or run ESL Server with administrator rights.", "Folder not found", MessageBoxButtons.OK); }
            }

            if (Directory.Exists(completedPath) == false)
            {
                try { Directory.CreateDirectory(completedPath); }
                catch { MessageBox.Show("The folder '" + completedPath + "' does not exist, and could not be created. Please create this folder manually, or run ESL Server with administrator rights.", "Folder not found", MessageBoxButtons.OK); }
            }

            Mivanix.EslControl.Properties.Settings.Default.ImageFolder = imagePath;
            // An empty template folder is stored as ".", the current directory.
            Mivanix.EslControl.Properties.Settings.Default.TemplateFolder = String.IsNullOrEmpty(TemplateFolderTextBox.Text) ? "." : TemplateFolderTextBox.Text;
            Mivanix.EslControl.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Controls are detached from the panel before the boxes are disposed, and both lists are
        /// emptied so the rebuild starts from nothing.
        /// </summary>
        void resetGroupBoxes()
        {
            panelFoundTemplates.Controls.Clear();
            foreach (GroupBox item in FoundTemplatesGroupBoxes)
            {
                item.Dispose();
            }

            FoundTemplatesGroupBoxes.Clear();
            foreach (TemplateSelectRow item in FoundTemplates)
            {
                item.Dispose();
            }
            FoundTemplates.Clear();
        }

        void createGroupBoxes()
        {
            // Null entries are skipped; list order sets row order within a group and the order in
            // which group boxes are first created.
            foreach ((EslTemplate Template, bool enabled) in templates)
            {
                if (Template != null) AddTemplateSelectionRow(Template, enabled);
            }
        }

        /// <summary>
        /// Updates groupboxes, should be called after a groupbox value has been changed, or after the groupboxes has been recreated
        /// </summary>
        void updateGroupBoxes()
        {
            // Boxes stack at x 4 from y 5, each given a height of rows × 22 + 16 and followed by a
            // 2 px gap: a group of 3 rows is at most 82 px tall and the next box starts 84 px
            // lower, at y 89. A MaximumSize width of 0 leaves the width unlimited.
            int yPos = 5;

            panelFoundTemplates.SuspendLayout();
            try
            {
                foreach (GroupBox item in FoundTemplatesGroupBoxes)
                {
                    item.Location = new Point(4, yPos);
                    item.MaximumSize = new Size(0, item.Controls.Count * 22 + 16);
                    item.AutoSize = true;
                    item.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                    panelFoundTemplates.Controls.Add(item);
                    yPos += item.Controls.Count * 22 + 18;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("updateGroupBoxes: " + ex.Message);
            }

            // ResumeLayout sits after the catch, so layout resumes even when a box fails; errors
            // are only traced.
            panelFoundTemplates.ResumeLayout();
        }

        private void AddTemplateSelectionRow(EslTemplate Template, bool enabled)
        {
            // InsertIndex ends one past the last row with the same first Variant value, or -1 if
            // there is none. With rows [A1, B1, A2], adding A3 gives InsertIndex 3, equal to
            // Index, so it is appended; adding B2 gives 2, so the list becomes [A1, B1, B2, A2].
            int Index = 0;
            int InsertIndex = -1;
            Template.Width = 0;
            Template.Height = 0;
            bool Warning = false;

            foreach (TemplateSelectRow item in FoundTemplates)
            {
                if (item.Template.Variant[0] == Template.Variant[0])
                {
                    InsertIndex = Index + 1;
                }
                Index++;
            }

            TemplateSelectRow TemplateRow = new TemplateSelectRow(Template, enabled);

            TemplateRow.EditTemplateRowEvent += EditTemplateRowEvent;
            TemplateRow.RemoveTemplateRowEvent += RemoveTemplateRowEvent;
            TemplateRow.PreviewTemplateRowEvent += PreviewTemplateRowEvent;
            TemplateRow.MoveTemplateRowDownEvent += MoveTemplateRowDownEvent;

            TemplateRow.Warning = Warning;
            Template.Width = 0;
            Template.Height = 0;

            if ((InsertIndex == -1) || (InsertIndex == Index))
                FoundTemplates.Add(TemplateRow);
            else
                FoundTemplates.Insert(InsertIndex, TemplateRow);


            GroupBox MyGroupBox = null;
            // The group box is matched by display text looked up by the enum name of Variant[0]
            // cast to EslVariantGroup; a name missing from sortedList makes the indexer throw.
            SortedList<string, string> sortedList = EnumHelper<EslVariantGroup>.GetSortedEnumNames();

            foreach (GroupBox item in FoundTemplatesGroupBoxes)
            {
                string variantGroupName = sortedList[((EslVariantGroup)Template.Variant[0]).ToString()];

                if (item.Text.Equals(variantGroupName))
                {
                    MyGroupBox = item;
                    break;
                }
            }

            // No box for this group yet, so one is created and appended, which fixes the group's
            // place in the stacking order.
            if (MyGroupBox == null)
            {
                MyGroupBox = new GroupBox() { Text = sortedList[((EslVariantGroup)Template.Variant[0]).ToString()], Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right, AutoSize = true };
                FoundTemplatesGroupBoxes.Add(MyGroupBox);
            }

            // Rows stack by count inside their box: with row height h, the third row goes to y 13
            // + 2h.
            TemplateRow.Location = new Point(4, 13 + TemplateRow.Size.Height * MyGroupBox.Controls.Count);
            MyGroupBox.Controls.Add(TemplateRow);
        }

        /// <summary>
        /// Opens template in editor
        /// </summary>
        /// <param name="Template"></param>
        public void EditTemplateRowEvent(EslTemplate Template)
        {
            // CloseTemplate offers to save the open template; Cancel keeps it open and aborts the
            // switch.
            if (CloseTemplate() == DialogResult.Cancel) return;

            TemplateEditor.CurrentTemplateName = Template.FileName;

            // After a successful load, every row except the opened template gets
            // EnableEditing(true), and the opened one gets false.
            if (TemplateEditor.LoadTemplate())
            {
                foreach (TemplateSelectRow item in FoundTemplates)
                {
                    item.EnableEditing(!Template.FileName.Equals(item.Filename));
                }
            }
        }

        /// <summary>
        /// Deletes template and all alterations to it
        /// </summary>
        /// <param name="Template"></param>
        public void RemoveTemplateRowEvent(EslTemplate Template)
        {
            // Steps run in this order: save prompt, null file name check, confirmation where
            // anything but No goes ahead, then the permission check.
            if (CloseTemplate() == DialogResult.Cancel) return;
            if (Template.FileName is null) return;

            if (MessageBox.Show("Are sure you want to delete \"" + Template.FileName + "\"?",
                    Strings.MessageWarning, MessageBoxButtons.YesNo) != DialogResult.No)
            {
                if (MainForm.CheckAuthentication(PermissionFlags.TemplatePermission, "Template deleted", Template.FileName, null))
                {
                    // The modified flag is cleared before CloseTemplate is called on the editor
                    // for the file just deleted.
                    TemplateEditor.TemplateModified = false;

                    // The file is deleted from the stored TemplateFolder setting, not the text
                    // box, so an unapplied folder edit has no effect here.
                    if (string.IsNullOrEmpty(Template.FileName) == false)
                        File.Delete(Path.Combine(Mivanix.EslControl.Properties.Settings.Default.TemplateFolder, Template.FileName));

                    TemplateEditor.CloseTemplate();
                    // The DELETED event removes the row, saves the selection and rebuilds the
                    // list.
                    TemplateEditor_TemplateFileEvent(TemplateEvent.DELETED, Template.FileName);
                }
            }
        }

        /// <summary>
        /// Previews template with example data in new window
        /// </summary>
        /// <param name="Template"></param>
        public void PreviewTemplateRowEvent(EslTemplate Template)
        {
            // Rows without a file name have nothing to load.
            if (Template.FileName is null) return;

            PreviewTemplate(Template);
        }

        /// <summary>
        /// Moves template towards bottom of list
        /// </summary>
        /// <param name="TemplateRow"></param>
        public void MoveTemplateRowDownEvent(TemplateSelectRow TemplateRow)
        {
            EslTemplate Template = TemplateRow.Template;
            if (Template.FileName is null) return;

            int Index = FoundTemplates.IndexOf(TemplateRow);
            // For an enabled row, InsertIndex is the first disabled row of the same group, minus
            // one, so enabled rows stay above disabled ones. With no disabled row, or for a
            // disabled row, the row can go to the end of the list.
            int InsertIndex = FoundTemplates.FindIndex(obj => TemplateRow.Enabled && obj.Enabled == false && obj.Template.Variant[0] == TemplateRow.Template.Variant[0]);

            // InsertIndex is taken before the row is removed, and Math.Min caps the move at one
            // place. With enabled A1 and A2 above disabled A3, moving A1 gives Index 0 and
            // InsertIndex 1, so the list becomes [A2, A1, A3]; moving A2 then gives InsertIndex 1
            // again and it stays put above A3.
            if (InsertIndex == -1)
                InsertIndex = FoundTemplates.Count - 1;
            else
                InsertIndex--;

            FoundTemplates.Remove(TemplateRow);
            FoundTemplates.Insert(Math.Min(InsertIndex, Index + 1), TemplateRow);

            SortedList<string, string> sortedList = EnumHelper<EslVariantGroup>.GetSortedEnumNames();

            // Only the box of this template's group is refilled, with its rows re-added in the new
            // FoundTemplates order and placed by count, each with its warning cleared and its
            // combo box text selection removed.
            foreach (GroupBox item in FoundTemplatesGroupBoxes)
            {
                if (item.Text.Equals(sortedList[((EslVariantGroup)Template.Variant[0]).ToString()]))
                {
                    item.SuspendLayout();
                    item.Controls.Clear();

                    foreach (TemplateSelectRow row in FoundTemplates)
                    {
                        if (Template.Variant[0] == row.Template.Variant[0])
                        {
                            row.Location = new Point(4, 13 + TemplateRow.Size.Height * item.Controls.Count);
                            item.Controls.Add(row);
                            row.Warning = false;

                            foreach (var comboBox in row.Controls)
                            {
                                if (comboBox is ComboBox)
                                {
                                    ((ComboBox)comboBox).SelectionLength = 0;
                                }
                            }
                        }
                    }

                    item.ResumeLayout();
                }
            }
        }

        /// <summary>
        /// Reloads folders from settings, resets the example data and rebuilds the rows, discarding
        /// unapplied changes.
        /// </summary>
        void OnResetButtonClicked(object sender, EventArgs e)
        {
            InitSettings();
        }

        /// <summary>
        /// The selection is saved from the current rows first, because updateTemplates replaces
        /// them; the folders are saved before the rebuild reads them.
        /// </summary>
        void OnApplyButtonClicked(object sender, EventArgs e)
        {
            if (MainForm.CheckAuthentication(PermissionFlags.TemplatePermission, "Changed template settings"))
            {
                Template.SaveTemplateSelectionFile(templates);
                Save();
                updateTemplates();

                // A missing default template is reported; other exceptions from SetTemplateFile
                // are not caught here.
                try { Template.SetTemplateFile(); }
                catch (FileNotFoundException) { MessageBox.Show("Default template does not exist", Strings.MessageError, true); }
            }
        }

        /// <summary>
        /// All fields are reset to placeholders first, so fields beyond the row's cell count keep
        /// their placeholders; cells are copied in column order and copying stops after the 50th
        /// box.
        /// </summary>
        public void OnCopyExampleDataEvent(DataGridViewRow row)
        {
            ProcessTextBoxes(null);

            int Index = 0;
            foreach (DataGridViewCell item in row.Cells)
            {
                FieldTextBoxes[Index].Text = item.Value.ToString();
                if (++Index >= FieldTextBoxes.Length) break;
            }

            UpdateExampleData();
        }

        /// <summary>
        /// The template is read from the stored TemplateFolder plus its file name and previewed
        /// with the editor's current sample ID and data; load failures are shown in a message box.
        /// </summary>
        void PreviewTemplate(EslTemplate Template)
        {
            if (Template.FileName is null) return;

            try
            {
                PreviewBox PreviewBox = new PreviewBox(new EslImgLayout(System.IO.Path.Combine(Mivanix.EslControl.Properties.Settings.Default.TemplateFolder, Template.FileName)).Templates, Template.FileName, TemplateEditor.SampleID, TemplateEditor.SampleData);
                PreviewBox.Show();
            }
            catch (Exception ex) { MessageBox.Show("Could not load template: " + Template.FileName + " (" + ex.Message + ")", Strings.MessageError); }
        }

        /// <summary>
        /// Both "..." buttons share this handler, and the sender decides which text box is read and
        /// written; cancelling the dialog leaves the text unchanged.
        /// </summary>
        public void OpenFolderClick(object sender, EventArgs e)
        {
            folderBrowserDialog.RootFolder = Environment.SpecialFolder.Desktop;

            if (sender == TemplateFolderButton)
            {
                folderBrowserDialog.SelectedPath = PathHelper.GetDirectoryPath(TemplateFolderTextBox.Text);
                if (folderBrowserDialog.ShowDialog() == DialogResult.OK) TemplateFolderTextBox.Text = PathHelper.SetDirectoryPath(folderBrowserDialog.SelectedPath);
            }
            else if (sender == buttonImages)
            {
                folderBrowserDialog.SelectedPath = PathHelper.GetDirectoryPath(textBoxImages.Text);
                if (folderBrowserDialog.ShowDialog() == DialogResult.OK) textBoxImages.Text = PathHelper.SetDirectoryPath(folderBrowserDialog.SelectedPath);
            }

        }

        /// <summary>
        /// If there's an open template, ask if user wants to save it
        /// </summary>
        /// <returns>Cancel if user clicked Cancel</returns>
        public DialogResult CloseTemplate()
        {
            // The result decides whether callers go on; Cancel means the open template should
            // stay.
            return TemplateEditor.SaveTemplate();
        }

        /// <summary>
        /// The ID column comes from IdFieldNr when DbFormat is 0 or less, otherwise from the
        /// ordinal of the SqlIdField column if the product table has it; when neither applies
        /// IndexID stays -1 and SampleID is left unchanged.
        /// </summary>
        void UpdateExampleData()
        {
            DataTable items = null;
            items = DatabaseHelper.ProductTable;

            int IndexID = -1;

            try
            {
                if (Mivanix.EslControl.Properties.Settings.Default.DbFormat <= 0)
                {
                    IndexID = (int)Mivanix.EslControl.Properties.Settings.Default.IdFieldNr;
                }
                else if (items != null && items.Columns.Contains(Mivanix.EslControl.Properties.Settings.Default.SqlIdField))
                {
                    IndexID = items.Columns[Mivanix.EslControl.Properties.Settings.Default.SqlIdField].Ordinal;
                }
            }
            catch (Exception ex)
            {
                EslController.LogMessage("XmlTemplateForm, UpdateExampleData: " + ex.Message);
            }

            for (int n = 0; n < TemplateEditor.SampleData.Length; n++)
            {
                // A box still showing its placeholder gives null sample data: with column 3 named
                // Price, "<3:Price>" contains ":Price>" and yields null, while any other text is
                // passed through; without a matching column the test is for "<Field".
                if (items != null && n < items.Columns.Count)
                    TemplateEditor.SampleData[n] = FieldTextBoxes[n].Text.Contains(":" + items.Columns[n].ColumnName + ">") ? null : FieldTextBoxes[n].Text;

                else TemplateEditor.SampleData[n] = FieldTextBoxes[n].Text.Contains("<Field") ? null : FieldTextBoxes[n].Text;

                // SampleID follows the ID field, so it becomes null while that field shows its
                // placeholder.
                if (n == IndexID)
                {
                    TemplateEditor.SampleID = TemplateEditor.SampleData[n];
                }
            }

            // The editor reloads its template and redraws so the preview uses the new sample data.
            TemplateEditor.LoadTemplate(false);
            TemplateEditor.DoRefresh();
        }

        void OnFieldTextBox_Leave(object sender, EventArgs e)
        {
            ProcessTextBoxes(sender);
        }

        /// <summary>
        /// A null sender resets every box; otherwise only the sender is touched, and only when
        /// empty. Clearing box 4 and leaving it refills "&lt;4:Name&gt;" when column 4 of the
        /// product table is Name, or "&lt;Field 4&gt;" when there is no such column.
        /// </summary>
        void ProcessTextBoxes(object sender)
        {
            DataTable items = null;

            try
            {
                // If reading the product table fails, the error is logged and items stays null, so
                // generic "<Field n>" placeholders are used.
                items = DatabaseHelper.ProductTable;
            }
            catch (Exception ex)
            {
                EslController.LogMessage("XmlTemplateForm, ProcessTextBoxes: " + ex.Message);
            }
            

            for (int n = 0; n < FieldTextBoxes.Length; n++)
            {
                if ((sender == null) || (sender == FieldTextBoxes[n] && String.IsNullOrEmpty(FieldTextBoxes[n].Text)))
                {
                    if (items != null && n < items.Columns.Count)
                        FieldTextBoxes[n].Text = String.Format("<{0}:{1}>", n, items.Columns[n].ColumnName);

                    else FieldTextBoxes[n].Text = String.Format("<Field {0}>", n);

                    // Tooltips show the placeholder text, so long column names stay readable in
                    // the narrow boxes.
                    TemplateFormToolTip.SetToolTip(FieldLabels[n], FieldTextBoxes[n].Text);
                    TemplateFormToolTip.SetToolTip(FieldTextBoxes[n], FieldTextBoxes[n].Text);

                    FieldTextBoxes[n].MouseEnter += new EventHandler(XmlTemplateForm_MouseEnter);
                }            
            }

            // The field selector is refreshed only on a full reset; every path then ends in
            // UpdateExampleData, so each leave or Return refreshes the preview.
            if(sender == null) TemplateEditor.UpdateComboxBoxFieldSelector();

            UpdateExampleData();
        }

        /// <summary>
        /// Forces the tooltip to show
        /// </summary>
        void XmlTemplateForm_MouseEnter(object sender, EventArgs e)
        {
            TemplateFormToolTip.Active = false;
            TemplateFormToolTip.Active = true;
        }

        /// <summary>
        /// Processes the example data textboxes when return is entered.
        /// It's a performance killer to process KeyDown, once for every letter you type, so we only listen to return.
        /// </summary>
        void XmlTemplateFormOnKeyDown(object sender, KeyEventArgs e)
        {
            // Only update direct edits that did Enter
            if (e.KeyCode == Keys.Return) ProcessTextBoxes(sender);
        }

        /// <summary>
        /// Keys reach the editor only while a template is open; otherwise normal handling applies.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (TemplateEditor.CurrentTemplateName == null) return base.ProcessCmdKey(ref msg, keyData);

            // Control combinations and Delete go to the editor, and fall back to normal handling
            // when it does not consume them.
            if ((keyData & Keys.Control) == Keys.Control || keyData == Keys.Delete)
            {
                if (TemplateEditor.ProcessCommandKey(ref msg, keyData))
                {
                    return true;
                }
            }
            else
            {
                switch (keyData)
                {
                    case Keys.Up:
                    case Keys.Down:
                    case Keys.Left:
                    case Keys.Right:
                        if (TemplateEditor.ProcessCommandKey(ref msg, keyData))
                            return true;
                        break;
                    // Escape is always consumed here and clears the editor's selection.
                    case Keys.Escape:
                        TemplateEditor.DeSelectObject();
                        return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override bool ProcessKeyPreview(ref Message m)
        {

            // On each key-up the editor gets a fixed combined key value; the message still goes on
            // to the base handler.
            if (m.Msg == 0x0101) // WM_KEYUP
            {
                TemplateEditor.ProcessCommandKey(ref m, Keys.RButton | Keys.MButton | Keys.Back | Keys.Space | Keys.Control);
            }

            return base.ProcessKeyPreview(ref m);
        }

        /// <summary>
        /// Lets the editor fit its controls to the new size.
        /// </summary>
        void XmlTemplateForm_Resize(object sender, EventArgs e)
        {
            TemplateEditor.UpdateControls();
        }

        private void buttonSelect_Click(object sender, EventArgs e)
        {
            try
            {
                // A selected row index of 0 or more means the user picked a product, whose cells
                // are copied into the example fields; failures are logged.
                FindBox findbox = new FindBox("Find Products", DatabaseHelper.ProductTable, FindBox.FindMode.Products);
                findbox.ShowDialog();

                if (findbox.SelectedRowIndex >= 0)
                {
                    OnCopyExampleDataEvent(findbox.SelectedRow);
                }

                findbox.Dispose();
               

            }
            catch (Exception ex)
            {
                EslController.LogMessage("XmlTemplateForm, buttonSelect_Click: " + ex.Message);
            }

        }

        private void OnNewTemplateButton(object sender, EventArgs e)
        {
            // The open template gets a chance to be saved first; Cancel stops creation.
            if (CloseTemplate() == DialogResult.Cancel) return;

            CreateTemplateBox CreateTemplateBox = new CreateTemplateBox();

            if (CreateTemplateBox.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // The new file goes into the stored TemplateFolder, and an existing file is
                    // never overwritten.
                    string templatePath = System.IO.Path.Combine(Mivanix.EslControl.Properties.Settings.Default.TemplateFolder, CreateTemplateBox.FileName);

                    if (!File.Exists(templatePath))
                    {
                        if (MainForm.CheckAuthentication(PermissionFlags.TemplatePermission, "Template created", null, CreateTemplateBox.FileName))
                        {
                            EslImgLayout.SaveTemplates(templatePath, CreateTemplateBox.Templates);
                            TemplateEditor.CurrentTemplateName = System.IO.Path.GetFileName(templatePath);
                            TemplateEditor.LoadTemplate();

                            // CREATED is raised only when the selection file saves, and its
                            // handler's rebuild reloads the list from
                            // Template.InitTemplateSelector.
                            if (Template.SaveTemplateSelectionFile(templates)) TemplateEditor_TemplateFileEvent(TemplateEvent.CREATED, System.IO.Path.GetFileName(templatePath));
                        }
                    }
                    else MessageBox.Show("Template already exists!",Strings.MessageWarning);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Could not create template! (" + ex.Message + ")", Strings.MessageError);
                }
            }
        }

        /// <summary>
        /// Same as Apply except that the template selection is not saved and SetTemplateFile is not
        /// called.
        /// </summary>
        private void buttonChangeFolder_Click(object sender, EventArgs e)
        {
            if (MainForm.CheckAuthentication(PermissionFlags.TemplatePermission, "Changed template settings"))
            {
                Save();
                updateTemplates();
            }
        }
    }
}
