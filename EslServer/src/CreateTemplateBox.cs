/*
 * A modal dialog that either builds a new set of template layers or reconfigures an existing set.
 * The user picks a name, a variant group, orientation, a layer count and an optional background
 * layer. Both constructors fill the variant combo from a sorted name map. The two-argument
 * constructor also pre-fills the controls from the given templates. Every control change calls
 * UpdateStatusStrip, which shows the resulting file name and pixel size. OnClose runs when OK or
 * Enter is pressed: it creates, resizes, adds or removes EslTemplate layers in Templates, sets
 * FileName and Resized, and sets DialogResult to Cancel whenever the user aborts or an error
 * occurs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using Mivanix.EslControl;
using Mivanix.EslControl.Languages;

namespace EslServer
{
    internal class CreateTemplateBox : Form
    {
        /// <summary>
        /// Set only on the update path of OnClose: true when the size changed and the user agreed
        /// to scale existing objects, false when nothing was scaled.
        /// </summary>
        public bool Resized;
        private IContainer components;
        private Button okButton;
        private Label FilenameLabel;
        private TextBox FilenameTextBox;
        private Button cancelButton;
        private Label VariantLabel;
        private ComboBox comboBoxVariants;
        private Label labelNrOfProducts;
        private NumericUpDown numericUpDownLayers;
        private ToolTip toolTip1;
        private CheckBox checkBoxPortrait;
        private CheckBox checkBoxBackground;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel toolStripStatusLabelInfo;
        private CheckBox checkBoxCalendarMode;
        /// <summary>
        /// Result name for the caller; OnClose sets it only on success, always ending in ".xml".
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// In the two-argument constructor this becomes the caller's own list object, so OnClose's
        /// inserts, removals and edits are seen by the caller directly.
        /// </summary>
        public List<EslTemplate> Templates = new List<EslTemplate>();

        public CreateTemplateBox()
        {
            this.InitializeComponent();

            comboBoxVariants.Items.Clear();
            // Keys are enum member names and values are display names; the combo shows the values,
            // and OnClose and UpdateStatusStrip map a display name back to its key with
            // IndexOfValue.
            SortedList<string, string> vgl = EnumHelper<EslVariantGroup>.GetSortedEnumNames();
            comboBoxVariants.DataSource = vgl.Values.ToList();
            // Defaults to the second entry; setting the index raises SelectedIndexChanged, which
            // refreshes the status strip.
            comboBoxVariants.SelectedIndex = 1;

            Text = "Create New Template";

            SetUIStrings();
            UpdateStatusStrip();
        }

        public CreateTemplateBox(string filename, List<EslTemplate> templates)
        {
            Templates = new List<EslTemplate>();
            this.InitializeComponent();

            comboBoxVariants.Items.Clear();
            SortedList<string, string> vgl = EnumHelper<EslVariantGroup>.GetSortedEnumNames();
            comboBoxVariants.DataSource = vgl.Values.ToList();
            comboBoxVariants.SelectedIndex = 1;


            // The extension is stripped case-insensitively so the box shows a bare name; OnClose
            // appends it again. For example, "Shelf.XML" becomes "Shelf".
            if (filename.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
            {
                FilenameTextBox.Text = filename.Substring(0, filename.LastIndexOf(".xml", StringComparison.OrdinalIgnoreCase));
            }
            else
            {
                FilenameTextBox.Text = filename;
            }

            Templates = templates;

            // The handler is detached while the box is set from code, so this setup does not run
            // UpdateStatusStrip; it is reattached for later user clicks.
            checkBoxBackground.CheckedChanged -= checkBoxBackground_CheckedChanged;
            checkBoxBackground.Checked = Templates.Find(obj => obj.Name?.Equals("background", StringComparison.OrdinalIgnoreCase) ?? false) != null;
            checkBoxBackground.CheckedChanged += checkBoxBackground_CheckedChanged;

            // The layer count excludes the background layer. For example, four templates including
            // one named "background" give 3, and an empty list gives 1.
            numericUpDownLayers.Value = (Templates.Count == 0 ? 1 : Templates.Count - (checkBoxBackground.Checked ? 1 : 0));

            Text = "Template settings";

            // Any exception here, such as a variant character with no matching enum name making
            // the vgl lookup throw, is swallowed, and the remaining controls keep their defaults.
            try
            {
                // Base settings on first existing template
                if (Templates.Count > 0 && !string.IsNullOrEmpty(Templates[0].Variant))
                {
                    // With existing templates the name is locked, and portrait is inferred when
                    // the first template is taller than it is wide.
                    FilenameTextBox.Enabled = false;
                    checkBoxPortrait.Checked = Templates[0].Width < Templates[0].Height;
                    checkBoxCalendarMode.Checked = Templates[0].IsCalendar;
                    labelNrOfProducts.Text = (!checkBoxCalendarMode.Checked ? "Nr. of products" : "Nr. of events");

                    // The first character of Variant is the enum value of the variant group. The
                    // combo shows the groups' display names. If there is no exact
                    // match, SelectedIndex becomes -1 and OnClose then cancels.
                    EslVariantGroup variantGroup = (EslVariantGroup)Templates[0].Variant[0];
                    comboBoxVariants.SelectedIndex = comboBoxVariants.FindStringExact(vgl[variantGroup.ToString()]);
                }
            }
            catch
            { }

            SetUIStrings();
            UpdateStatusStrip();
        }

        public void SetUIStrings()
        {
            okButton.Text = Strings.ButtonOk;
            cancelButton.Text = Strings.ButtonCancel;
        }

        /// <summary>
        /// Validates the input, then builds or updates Templates. Every early exit sets
        /// DialogResult to Cancel; otherwise the OK result from okButton stands.
        /// </summary>
        private void OnClose()
        {
            try
            {
                if (string.IsNullOrEmpty(FilenameTextBox.Text) || comboBoxVariants.SelectedIndex < 0)
                {
                    DialogResult = DialogResult.Cancel;
                    return;
                }

                SortedList<string, string> sl = EnumHelper<EslVariantGroup>.GetSortedEnumNames();
                // An unmatched display name makes IndexOfValue return -1, and Keys[-1] throws into
                // the outer catch, which logs the error and cancels.
                EslVariantGroup variantGroup = (EslVariantGroup)Enum.Parse(typeof(EslVariantGroup), sl.Keys[sl.IndexOfValue(comboBoxVariants.SelectedItem.ToString())]);

                // Portrait swaps the variant's native size. For example, a 200x100 variant gives a
                // 100x200 template.
                ushort templateWidth = (ushort)(!checkBoxPortrait.Checked ? EslVariantInfo.Info((char)variantGroup).Width : EslVariantInfo.Info((char)variantGroup).Height);
                ushort templateHeight = (ushort)(!checkBoxPortrait.Checked ? EslVariantInfo.Info((char)variantGroup).Height : EslVariantInfo.Info((char)variantGroup).Width);
                bool isCalendar = checkBoxCalendarMode.Checked;

                // Create new templates, together with everything in them
                if (Templates.Count == 0)
                {
                    // The bound is inclusive and starts at 0 only with a background. For 3 layers
                    // with a background this yields Background, Product_1, Product_2 and
                    // Product_3; without one it yields only the three product layers.
                    for (int idx = checkBoxBackground.Checked == true ? 0 : 1; idx <= numericUpDownLayers.Value; idx++)
                    {
                        EslTemplate t = new EslTemplate();
                        t.Variant = ((char)variantGroup).ToString() ?? "";
                        t.Width = templateWidth;
                        t.Height = templateHeight;
                        t.IsCalendar = isCalendar;
                        t.Objects = new List<EslImgLayout.EslObject>();
                        if (idx == 0)
                            t.Name = "Background";
                        else if (!checkBoxCalendarMode.Checked)
                            t.Name = "Product_" + idx;
                        else
                            t.Name = "Event_" + idx;

                        Templates.Add(t);
                    }
                }
                else // Update settings for template(s)
                {
                    EslTemplate t;
                    // The old size is read from the first template before any background insert,
                    // so ResizeContent compares against the layout as it was.
                    int oldWidth = Templates[0].Width;
                    int oldHeight = Templates[0].Height;
                    bool ResizeContent = (Templates.Count > 0 && (oldWidth != templateWidth || oldHeight != templateHeight));

                    // If the user answers No, the background stays in the list but LayersRequested
                    // does not count it. The loop below then treats it as an ordinary layer, and
                    // one trailing layer becomes surplus for the removal prompt.
                    if (!checkBoxBackground.Checked)
                    {
                        if ((t = Templates.Find(obj => obj.Name?.Equals("background", StringComparison.OrdinalIgnoreCase) ?? false)) != null)
                        {
                            DialogResult d = MessageBox.Show("Do you want to delete the current background layer", Strings.MessageWarning, MessageBoxButtons.YesNoCancel);
                            if (d == DialogResult.Cancel)
                            {
                                DialogResult = DialogResult.Cancel;
                                return;
                            }
                            else if (d == DialogResult.Yes)
                            {
                                Templates.Remove(t);
                            }
                        }
                    }

                    // An existing background keeps its position and only gets the canonical name;
                    // a new one goes to index 0, where the loop gives it the variant and size.
                    if (checkBoxBackground.Checked)
                    {
                        bool TemplateExists = true;
                        var background = Templates.Find(obj => obj.Name?.Equals("background", StringComparison.OrdinalIgnoreCase) ?? false);
                        if (background == null)
                        {
                            background = new EslTemplate();
                            background.Objects = new List<EslImgLayout.EslObject>();
                            TemplateExists = false;
                        }
                        background.Name = "Background";

                        if (!TemplateExists)
                            Templates.Insert(0, background);
                    }

                    // For example, 3 layers plus a background gives 4 requested templates.
                    int LayersRequested = (int)numericUpDownLayers.Value + (checkBoxBackground.Checked ? 1 : 0);
                    float widthFactor = 0, heightFactor = 0, areaFactor = 0;
                    if (ResizeContent == true)
                    {
                        DialogResult dr = MessageBox.Show("Would you like to resize the graphical content to fit the new dimensions?", Strings.MessageWarning, MessageBoxButtons.YesNoCancel);
                        if (dr == DialogResult.Cancel)
                        {
                            DialogResult = DialogResult.Cancel;
                            return;
                        }
                        else if (dr == DialogResult.Yes)
                        {
                            // These factors scale existing objects from the old size to the new
                            // size. For example, going from 200x100 to 100x200 gives widthFactor 0.5,
                            // heightFactor 2 and area ratio areaFactor 1. Single-line text that isn't
                            // shrink-to-fit uses the smaller axis factor (0.5), so it can't
                            // outgrow its box. Other text uses the area ratio.
                            widthFactor = (float)templateWidth / (float)oldWidth;
                            heightFactor = (float)templateHeight / (float)oldHeight;
                            areaFactor = (float)(templateWidth * templateHeight) / (float)(oldWidth * oldHeight);
                        }
                        else
                            ResizeContent = false;
                    }
                    // If the user answers No, the new size is still applied but object coordinates
                    // are left unscaled.
                    Resized = ResizeContent;

                    // Update all templates (or create them if they don't exist
                    for (int idx = 0; idx < LayersRequested; idx++)
                    {
                        // Layers beyond the current list are created empty and named by
                        // SetUniqueName from the current last template's name and the list.
                        if (idx >= Templates.Count)
                        {
                            t = new EslTemplate();
                            t.Objects = new List<EslImgLayout.EslObject>();
                            t.SetUniqueName(Templates[Templates.Count - 1].Name, Templates);
                        }
                        else
                        {
                            t = Templates[idx];
                        }

                        t.Variant = (((char)variantGroup).ToString() ?? "");
                        t.Width = templateWidth;
                        t.Height = templateHeight;
                        t.IsCalendar = isCalendar;

                        if (ResizeContent == true)
                        {
                            // Resize all subitems
                            try
                            {
                                // An exception on one object ends scaling for the rest of this
                                // template's objects; the outer loop still continues with the next
                                // template.
                                foreach (var so in t.Objects)
                                {
                                    // For example, with widthFactor 0.5, X 150 becomes 75 and
                                    // Width 41 becomes 21, because Math.Round uses banker's
                                    // rounding (20.5 rounds to 20, 21.5 to 22).
                                    so.X = (short)Math.Round(so.X * widthFactor);
                                    so.Y = (short)Math.Round(so.Y * heightFactor);
                                    so.Width = (short)Math.Round(so.Width * widthFactor);
                                    so.Height = (short)Math.Round(so.Height * heightFactor);

                                    float minFactor = Math.Min(widthFactor, heightFactor);
                                    if (so.Text?.Font != null)
                                        so.Text.Font.Size = (ushort)Math.Round(so.Text.Font.Size * (so.Text.Lines == 1 && so.Text.ShrinkToFit != 1 ? minFactor : areaFactor));
                                    // Barcode text always uses the smaller axis factor, whatever
                                    // its line settings.
                                    if (so.Barcode?.Font != null)
                                        so.Barcode.Font.Size = (ushort)Math.Round(so.Barcode.Font.Size * minFactor);
                                    if (so.LastUpdate?.Font != null)
                                        so.LastUpdate.Font.Size = (ushort)Math.Round(so.LastUpdate.Font.Size * (so.LastUpdate.Lines == 1 && so.LastUpdate.ShrinkToFit != 1 ? minFactor : areaFactor));
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }

                        // New templates are appended only after their settings are set; their
                        // empty object list makes the scaling step a no-op.
                        if (idx >= Templates.Count)
                            Templates.Add(t);
                    }

                    // Remove templates (if less requested)
                    if (LayersRequested < Templates.Count)
                    {
                        // Removal runs from the end, so the highest layers go first and a
                        // background at index 0 is kept. For example, 5 templates with 4 requested
                        // removes index 4 only. Answering No keeps the extra layers and still
                        // closes with OK.
                        DialogResult dr = MessageBox.Show("Are you sure you wish to remove " + (Templates.Count - LayersRequested) + " layer(s)", Strings.MessageWarning, MessageBoxButtons.YesNoCancel);
                        if (dr == DialogResult.Cancel)
                        {
                            DialogResult = DialogResult.Cancel;
                            return;
                        }
                        else if (dr == DialogResult.Yes)
                        {
                            for (int idx = (Templates.Count - 1); idx >= LayersRequested; idx--)
                            {
                                Templates.RemoveAt(idx);
                            }
                        }
                    }
                }

                // The check is case-insensitive, so "Shelf.XML" is kept as typed and "Shelf"
                // becomes "Shelf.xml".
                if (FilenameTextBox.Text.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
                    FileName = FilenameTextBox.Text;
                else
                    FileName = FilenameTextBox.Text + ".xml";
            }
            catch (Exception ex)
            {
                EslController.LogException("Error in OnClose of CreateTemplateBox: " + ex.Message);
                DialogResult = DialogResult.Cancel;
            }
        }

        private void OnOkClicked(object sender, EventArgs e)
        {
            OnClose();
        }

        /// <summary>
        /// Enter in the name box applies the settings through OnClose and then closes the form with
        /// whatever DialogResult OnClose left.
        /// </summary>
        private void CreateTemplateTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                OnClose();
                Close();
            }
        }

        /// <summary>
        /// Recomputes the variant's size from the combo's display name. Portrait is disabled for
        /// square variants, and an empty name is marked orange. The status shows "name.xml : W x
        /// H", with W and H swapped in portrait mode. An unknown or missing selection throws into
        /// the catch and leaves the status unchanged.
        /// </summary>
        void UpdateStatusStrip()
        {
            try
            {
                SortedList<string, string> sl = EnumHelper<EslVariantGroup>.GetSortedEnumNames();
                EslVariantGroup variantGroup = (EslVariantGroup)Enum.Parse(typeof(EslVariantGroup), sl.Keys[sl.IndexOfValue(comboBoxVariants.SelectedItem.ToString())]);

                ushort tWidth = (ushort)EslVariantInfo.Info((char)variantGroup).Width;
                ushort tHeight = (ushort)EslVariantInfo.Info((char)variantGroup).Height;

                checkBoxPortrait.Enabled = (tWidth == tHeight ? false : true);
                FilenameTextBox.BackColor = (string.IsNullOrEmpty(FilenameTextBox.Text) ? Color.Orange : Color.White);

                if (!checkBoxPortrait.Checked)
                    toolStripStatusLabelInfo.Text = (!string.IsNullOrEmpty(FilenameTextBox.Text) ? FilenameTextBox.Text + ".xml : " : "") + tWidth + " x " + tHeight;
                else
                    toolStripStatusLabelInfo.Text = (!string.IsNullOrEmpty(FilenameTextBox.Text) ? FilenameTextBox.Text + ".xml : " : "") + tHeight + " x " + tWidth;
            }
            catch (Exception)
            {
                // Unknown variant
            }
        }

        private void numericUpDownLayers_ValueChanged(object sender, EventArgs e)
        {
            UpdateStatusStrip();
        }

        private void checkBoxBackground_CheckedChanged(object sender, EventArgs e)
        {
            UpdateStatusStrip();
        }

        private void comboBoxVariants_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateStatusStrip();
        }

        private void checkBoxPortrait_CheckedChanged(object sender, EventArgs e)
        {
            UpdateStatusStrip();
        }

        private void FilenameTextBox_TextChanged(object sender, EventArgs e)
        {
            UpdateStatusStrip();
        }

        /// <summary>
        /// Only the label changes here; the calendar checkbox is created disabled, so in this form
        /// only the constructor sets it.
        /// </summary>
        private void checkBoxCalendarMode_CheckedChanged(object sender, EventArgs e)
        {
            labelNrOfProducts.Text = (!checkBoxCalendarMode.Checked ? "Nr. of products" : "Nr. of events");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout for the dialog. The layer spinner is limited to 1 through 50, and okButton
        /// carries DialogResult.OK and is the form's AcceptButton.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.okButton = new Button();
            this.FilenameLabel = new Label();
            this.FilenameTextBox = new TextBox();
            this.cancelButton = new Button();
            this.VariantLabel = new Label();
            this.comboBoxVariants = new ComboBox();
            this.labelNrOfProducts = new Label();
            this.numericUpDownLayers = new NumericUpDown();
            this.checkBoxPortrait = new CheckBox();
            this.checkBoxBackground = new CheckBox();
            this.toolTip1 = new ToolTip(this.components);
            this.statusStrip1 = new StatusStrip();
            this.toolStripStatusLabelInfo = new ToolStripStatusLabel();
            this.checkBoxCalendarMode = new CheckBox();
            ((ISupportInitialize)(this.numericUpDownLayers)).BeginInit();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.FlatAppearance.BorderColor = Color.DimGray;
            this.okButton.FlatAppearance.CheckedBackColor = Color.LightGray;
            this.okButton.FlatAppearance.MouseDownBackColor = SystemColors.ControlLight;
            this.okButton.FlatAppearance.MouseOverBackColor = SystemColors.Control;
            this.okButton.FlatStyle = FlatStyle.Flat;
            this.okButton.Location = new Point(12, 185);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(75, 25);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "&OK";
            this.okButton.Click += new EventHandler(this.OnOkClicked);
            // 
            // FilenameLabel
            // 
            this.FilenameLabel.AutoSize = true;
            this.FilenameLabel.Location = new Point(9, 15);
            this.FilenameLabel.Name = "FilenameLabel";
            this.FilenameLabel.Size = new Size(38, 13);
            this.FilenameLabel.TabIndex = 27;
            this.FilenameLabel.Text = "Name:";
            // 
            // FilenameTextBox
            // 
            this.FilenameTextBox.Location = new Point(85, 12);
            this.FilenameTextBox.MaxLength = 64;
            this.FilenameTextBox.Name = "FilenameTextBox";
            this.FilenameTextBox.Size = new Size(133, 20);
            this.FilenameTextBox.TabIndex = 0;
            this.FilenameTextBox.TextChanged += new EventHandler(this.FilenameTextBox_TextChanged);
            this.FilenameTextBox.KeyDown += new KeyEventHandler(this.CreateTemplateTextBox_KeyDown);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.FlatAppearance.BorderColor = Color.DimGray;
            this.cancelButton.FlatAppearance.CheckedBackColor = Color.LightGray;
            this.cancelButton.FlatAppearance.MouseDownBackColor = SystemColors.ControlLight;
            this.cancelButton.FlatAppearance.MouseOverBackColor = SystemColors.Control;
            this.cancelButton.FlatStyle = FlatStyle.Flat;
            this.cancelButton.Location = new Point(95, 185);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(75, 25);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "&Cancel";
            // 
            // VariantLabel
            // 
            this.VariantLabel.AutoSize = true;
            this.VariantLabel.Location = new Point(9, 42);
            this.VariantLabel.Name = "VariantLabel";
            this.VariantLabel.Size = new Size(43, 13);
            this.VariantLabel.TabIndex = 28;
            this.VariantLabel.Text = "Variant:";
            // 
            // comboBoxVariants
            // 
            this.comboBoxVariants.FormattingEnabled = true;
            this.comboBoxVariants.Location = new Point(86, 39);
            this.comboBoxVariants.Name = "comboBoxVariants";
            this.comboBoxVariants.Size = new Size(132, 21);
            this.comboBoxVariants.TabIndex = 29;
            this.comboBoxVariants.SelectedIndexChanged += new EventHandler(this.comboBoxVariants_SelectedIndexChanged);
            // 
            // labelNrOfProducts
            // 
            this.labelNrOfProducts.AutoSize = true;
            this.labelNrOfProducts.Location = new Point(9, 124);
            this.labelNrOfProducts.Name = "labelNrOfProducts";
            this.labelNrOfProducts.Size = new Size(80, 13);
            this.labelNrOfProducts.TabIndex = 30;
            this.labelNrOfProducts.Text = "Nr. of products:";
            // 
            // numericUpDownLayers
            // 
            this.numericUpDownLayers.Location = new Point(95, 122);
            this.numericUpDownLayers.Maximum = new decimal(new int[] { 50, 0, 0, 0 });
            this.numericUpDownLayers.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownLayers.Name = "numericUpDownLayers";
            this.numericUpDownLayers.Size = new Size(51, 20);
            this.numericUpDownLayers.TabIndex = 31;
            this.toolTip1.SetToolTip(this.numericUpDownLayers, "Using layers it's possible to show multiple products on a single ESL");
            this.numericUpDownLayers.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDownLayers.ValueChanged += new EventHandler(this.numericUpDownLayers_ValueChanged);
            // 
            // checkBoxPortrait
            // 
            this.checkBoxPortrait.CheckAlign = ContentAlignment.MiddleRight;
            this.checkBoxPortrait.Location = new Point(7, 66);
            this.checkBoxPortrait.Name = "checkBoxPortrait";
            this.checkBoxPortrait.RightToLeft = RightToLeft.No;
            this.checkBoxPortrait.Size = new Size(108, 24);
            this.checkBoxPortrait.TabIndex = 33;
            this.checkBoxPortrait.Text = "Portrait mode:";
            this.checkBoxPortrait.UseVisualStyleBackColor = true;
            this.checkBoxPortrait.CheckedChanged += new EventHandler(this.checkBoxPortrait_CheckedChanged);
            // 
            // checkBoxBackground
            // 
            this.checkBoxBackground.CheckAlign = ContentAlignment.MiddleRight;
            this.checkBoxBackground.Location = new Point(29, 148);
            this.checkBoxBackground.Name = "checkBoxBackground";
            this.checkBoxBackground.RightToLeft = RightToLeft.No;
            this.checkBoxBackground.Size = new Size(151, 24);
            this.checkBoxBackground.TabIndex = 34;
            this.checkBoxBackground.Text = "Background layer:";
            this.toolTip1.SetToolTip(this.checkBoxBackground, "A background layer will always be rendered, even when not all layers are linked to a product");
            this.checkBoxBackground.UseVisualStyleBackColor = true;
            this.checkBoxBackground.CheckedChanged += new EventHandler(this.checkBoxBackground_CheckedChanged);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new ToolStripItem[] { this.toolStripStatusLabelInfo });
            this.statusStrip1.Location = new Point(9, 234);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new Size(223, 22);
            this.statusStrip1.TabIndex = 35;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabelInfo
            // 
            this.toolStripStatusLabelInfo.Name = "toolStripStatusLabelInfo";
            this.toolStripStatusLabelInfo.Size = new Size(208, 17);
            this.toolStripStatusLabelInfo.Spring = true;
            // 
            // checkBoxCalendarMode
            // 
            this.checkBoxCalendarMode.CheckAlign = ContentAlignment.MiddleRight;
            this.checkBoxCalendarMode.Enabled = false;
            this.checkBoxCalendarMode.Location = new Point(8, 91);
            this.checkBoxCalendarMode.Name = "checkBoxCalendarMode";
            this.checkBoxCalendarMode.RightToLeft = RightToLeft.No;
            this.checkBoxCalendarMode.Size = new Size(107, 24);
            this.checkBoxCalendarMode.TabIndex = 36;
            this.checkBoxCalendarMode.Text = "Calendar mode:";
            this.checkBoxCalendarMode.UseVisualStyleBackColor = true;
            this.checkBoxCalendarMode.CheckedChanged += new EventHandler(this.checkBoxCalendarMode_CheckedChanged);
            // 
            // CreateTemplateBox
            // 
            this.AcceptButton = this.okButton;
            this.BackColor = Color.White;
            this.ClientSize = new Size(241, 265);
            this.Controls.Add(this.checkBoxCalendarMode);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.checkBoxBackground);
            this.Controls.Add(this.checkBoxPortrait);
            this.Controls.Add(this.numericUpDownLayers);
            this.Controls.Add(this.labelNrOfProducts);
            this.Controls.Add(this.comboBoxVariants);
            this.Controls.Add(this.VariantLabel);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.FilenameTextBox);
            this.Controls.Add(this.FilenameLabel);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CreateTemplateBox";
            this.Padding = new Padding(9);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Create New Template";
            ((ISupportInitialize)(this.numericUpDownLayers)).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
