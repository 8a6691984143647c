/*
 * Lets the user link an ESL, identified by its MAC address, to a product unique ID with a variant
 * and an optional layer, or unlink it. A link passed to a constructor or to ActiveLink fills the
 * controls through InitLink and disables the MAC field. Later handlers test that disabled field to
 * tell editing an existing link from free entry. Apply, Unlink and the Enter key in the product or
 * layer box all lead into buttonSubmit_Click, which checks the product ID through ValidateProduct,
 * builds EslLink objects and passes them to EslLink.LinkEsls. The two Find buttons open a FindBox
 * over live ESLs or the product table and copy the chosen row back into the fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mivanix.EslControl;

namespace EslServer
{
    public partial class LinkBox : Form
    {
		/// <summary>
		/// Loaded once in Init. ValidateProduct only checks it for null, so if loading failed every
		/// product ID is treated as not found.
		/// </summary>
		Dictionary<string, SortedList<string, DataRow>> SortedIDs;
        /// <summary>
        /// Holds the last validated product ID, or the raw text after Ignore. Unlinking skips
        /// validation and reuses this value unchanged.
        /// </summary>
        private string ID = null;
		private MAC_Address MAC;
		private string Layer = null;
		/// <summary>
		/// The links being edited. With more than one entry, buttonSubmit_Click takes the MAC and
		/// variant from each link instead of from the controls.
		/// </summary>
		private List<EslLink> Links = new List<EslLink>();
		private EslVariant Variant = EslVariant.UNKNOWN;
        public LinkBox()
        {
            InitializeComponent();
            Init();

            Links.Add(new EslLink());
			// A blank link means free entry: the MAC field stays enabled, so Apply leaves the
			// dialog open for further links.
			comboBoxVariant.SelectedIndex = comboBoxVariant.FindStringExact("EE201");
        }
		public LinkBox(EslLink Link)
		{
            InitializeComponent();
            Init();

			Links.Add(Link);
			InitLink(Link);

		}
		public LinkBox(List<EslLink> Links)
		{
            InitializeComponent();
            Init();
			// The caller's list is held by reference, not copied, so the ActiveLink setter's Clear
			// also empties it. The list must hold at least one link, or Links[0] throws.
			this.Links = Links;
			InitLink(Links[0]);
		}
		/// <summary>
		/// Getter: returns current (first) EslLink and its properties
		/// </summary>
		public EslLink ActiveLink
		{
			get { if (Links.Count > 0) { return Links[0]; } return null; }
			// Replaces all links with the single given value and reloads the controls, which puts
			// the dialog into existing-link mode.
			set {Links.Clear();Links.Add(value);InitLink(Links[0]);}
		}
		/// <summary>
		/// Initialise the UI with parameters from EslLink 
		/// </summary>
		/// <param name="Link">EslLink, containing mac, variant and id</param>
		private void InitLink(EslLink Link)
		{
			comboBoxVariant.SelectedIndex = comboBoxVariant.FindStringExact(Link.Variant);
			textBoxEnterEsl.Enabled = false;	// Don't allow changing MAC_Address
            buttonFindEsl.Enabled = false;
			// Unlink is only offered for a link that already exists. buttonUnlink_Click forwards
			// its sender so buttonSubmit_Click knows to unlink.
			buttonUnlink.Visible = true;
			// Setting Checked raises checkBoxLayer_CheckedChanged, which enables the layer box.
			// The SupportsLayers test below runs afterwards and can disable both controls again.
			if (!string.IsNullOrEmpty(Link.Layer)) { textBoxLayer.Text = Link.Layer;checkBoxLayer.Checked = true; }
			else checkBoxLayer.Checked = false;
			if (DatabaseHelper.SupportsLayers)	// Don't allow layer editing if layer is not in master table
			{
				checkBoxLayer.Enabled = false;
				textBoxLayer.Enabled = false;
			}
			if (Link.MAC.IsValid)
                textBoxEnterEsl.Text = Link.MAC.ToString();
			string Desc = null;
            if (!string.IsNullOrEmpty(Link.UniqueId))
            {
                // A valid ID is replaced by the canonical value from its product row. For example,
                // input matching one row shows that row's IdField value, with its description in
                // the status bar.
                ID = ValidateProduct(Link.UniqueId, out Desc);
                if (ID != null)
                {
                    textBoxProductId.Text = ID;
                    labelEnterProduct.ForeColor = Color.Black;
                    if (Desc != null)
                        toolStripStatusLabel1.Text = Desc;
                    else
                        toolStripStatusLabel1.Text = "";
                    return;
                }
            }

			// Reached when the ID is empty or matched zero or several rows. A non-empty unmatched
			// ID is kept as typed and flagged red.
			if (!string.IsNullOrEmpty(Link.UniqueId))
			{	// Had an invalid unique id
				labelEnterProduct.ForeColor = Color.Red;
				textBoxProductId.Text = Link.UniqueId;
				toolStripStatusLabel1.Text = "";
			}
			else
			{
                labelEnterProduct.ForeColor = Color.Black;
				toolStripStatusLabel1.Text = "";
				textBoxProductId.Text = "";
			}
        }
        private void Init()
        {
            try
            {
                // On failure SortedIDs stays null, the error is only logged, and construction
                // continues.
                SortedIDs = DatabaseHelper.IndexedIDs;
            }
            catch (Exception e)
            {
				EslController.LogMessage("LinkBox, Init: " + e.Message);
            }

            SetUIStrings();
            // Variant names are sorted alphabetically, so items are always selected by
            // FindStringExact on the name, never by enum position.
            string[] Variants = Enum.GetNames(typeof(EslVariants));
            Array.Sort(Variants);
            comboBoxVariant.DataSource = Variants;
			// Layer entry needs a link table with more than three columns. Three or fewer columns,
			// or no table, leaves the checkbox disabled.
			checkBoxLayer.Enabled = DatabaseHelper.LinkTable != null && DatabaseHelper.LinkTable.Columns.Count > 3;
		}
        /// <summary>
        /// Replaces the designer texts with localized ones; each label gets a trailing colon.
        /// </summary>
        public void SetUIStrings()
        {
            buttonApply.Text = Languages.Strings.ButtonApply;
            labelEnterEsl.Text = Languages.Strings.ColumnHeaderMacAddress + ":";
            labelVariant.Text = Languages.Strings.ColumnHeaderVariant + ":";
            labelEnterProduct.Text = Languages.Strings.ColumnHeaderId + ":";
        }
        private string ValidateProduct(string Input, out string Description)
        {
			string Id = null;
            // The query runs before the empty-input check. Only a single matching row counts as
            // valid; zero rows or two or more give null. Exceptions while reading the rows are
            // logged and also give null, with Description left null.
            List<DataRow> Rows = DatabaseHelper.GetProductData(Input, false);
            Description = null;
			if (string.IsNullOrEmpty(Input))
				return null;
            if (SortedIDs != null)
            {
                try
                {
                    if (Rows.Count == 1)
                    {
                        Id = Rows[0][DatabaseHelper.IdField].ToString();
                        Description = Rows[0][DatabaseHelper.DescriptionField].ToString();
                    }
                }
                catch (Exception e)
                {
					EslController.LogMessage("LinkBox, ValidateProduct: " + e.Message);
				}
            }
			return Id;
		}
        /// <summary>
        /// Handles Apply, Unlink (through buttonUnlink_Click) and Enter from the product and layer
        /// boxes, which pass a null sender. Only the Unlink button as sender makes this an unlink.
        /// </summary>
        private void buttonSubmit_Click(object sender, EventArgs e)
        {
			DialogResult Result = DialogResult.Ignore;
			bool IsUnlinking = sender == buttonUnlink;
			if (comboBoxVariant.SelectedItem == null)
				return;
			// Unchecked means no layer. Checked with an empty layer box stops with a warning
			// before anything is linked.
			if (checkBoxLayer.Checked == false)	Layer = null;
			else
			{
				if (textBoxLayer.Text == "")
				{
					labelEnterLayer.ForeColor = Color.Red;
					MessageBox.Show("Please input a layer value.", "Warning", MessageBoxButtons.OK);
					return;
				}
				else Layer = textBoxLayer.Text;
			}
			bool WarnIf = false;
			List<EslLink> WorkingLinks = new List<EslLink>();
			foreach (EslLink Link in Links)
			{	// This is normally the one and only link being changed
				// With several links, each keeps its own MAC and variant, and only the product ID
				// and layer come from the form. With one link, the MAC text box and the variant
				// combo are used.
				if (Links.Count > 1)
					MAC = Link.MAC;
				else
					MAC = new MAC_Address(textBoxEnterEsl.Text);
				// One invalid MAC ends the whole batch without a message, and the links already
				// built in WorkingLinks are discarded.
				if (!MAC.IsValid)
					return;
				if (!IsUnlinking)
				{
					string Description;
					ID = ValidateProduct(textBoxProductId.Text, out Description);
					if (ID != null)
					{	// Valid Form
						textBoxProductId.Text = ID;
						labelEnterProduct.ForeColor = Color.Black;
						if (Description != null)
							toolStripStatusLabel1.Text = Description;
						else
							toolStripStatusLabel1.Text = "";
					}
					else
					{
						labelEnterProduct.ForeColor = Color.Red;
						if (!WarnIf)
						{	// Only warn once per multi-link
							WarnIf = true;
							// Retry only shows the same question again and does not re-run
							// validation. The loop ends on Abort or Ignore.
							do
							{
								Result = MessageBox.Show("\"" + textBoxProductId.Text + "\" " + Languages.Strings.MessageNotFound, "Warning", MessageBoxButtons.AbortRetryIgnore);
							} while (Result == DialogResult.Retry);
						}
						// Abort cancels the batch. Result starts as Ignore and keeps the user's
						// answer, so later links in a multi-link batch go on without asking again.
						if (Result != DialogResult.Ignore) { toolStripStatusLabel1.Text = (textBoxProductId.Text + " (" + Languages.Strings.MessageNotFound + ")"); return; }

						// After Ignore, the unmatched text is linked exactly as typed.
						ID = textBoxProductId.Text;
						toolStripStatusLabel1.Text = "";
					}
				}
				if (Links.Count > 1)
				{
					Variant = Link.eVariant;
				}
				else
					Variant = (EslVariant)Enum.Parse(typeof(EslVariant), comboBoxVariant.SelectedItem.ToString());
                WorkingLinks.Add(new EslLink(ID, Variant, MAC, Layer));
				
			}
			try
			{
				// All links are sent in one call. On an exception, the dialog stays open and "
				// (Failed)" is appended to the current status text.
				EslLink.LinkEsls(WorkingLinks, IsUnlinking);
			}
			catch (Exception Exception)
			{
				toolStripStatusLabel1.Text += " (Failed)";
				EslController.LogException("(Un)Linking failed: " + Exception.Message);
				return;
			}
			if (IsUnlinking)
                toolStripStatusLabel1.Text += " (Unlinked)";
			else
                toolStripStatusLabel1.Text += " (Linked)";
            // The MAC box is disabled only in existing-link mode, so only then does a successful
            // apply close the dialog with OK. In free-entry mode it stays open for the next ESL.
            if (!textBoxEnterEsl.Enabled)
			{	// Don't close if this is not a single link
                DialogResult = DialogResult.OK;
				Close();
			}
		}

        private void buttonFindEsl_Click(object sender, EventArgs e)
        {
            try
            {
                // Builds a table of known ESLs for the picker, keyed by MAC string. A duplicate
                // MAC would break the primary key; the inner catch then logs it and the picker
                // shows the rows added so far.
                Dictionary<ulong, EslImageInfo> EslList = EslImageUpdater.EslList.List;
                DataTable Table = new DataTable();
                Table.Clear();
                try
                {
                    Table.Columns.Add("ID");
                    Table.Columns.Add("MAC");
                    Table.Columns.Add("Variant");
                    Table.PrimaryKey = new DataColumn[1] { Table.Columns["MAC"] };
                    foreach (KeyValuePair<ulong, EslImageInfo> Item in EslList)
                    {
                        DataRow Row = Table.NewRow();
                        EslImageInfo EslInfo = Item.Value;
                        Row["ID"] = (EslInfo.Id != null) ? EslInfo.Id : "";
                        Row["MAC"] = EslInfo.MAC.ToString();
                        Row["Variant"] = EslInfo.Variant.ToString();
                        Table.Rows.Add(Row);
                    }
                }
                catch (Exception exception)
                {
					EslController.LogException("Creating ESL List:" + exception.Message);
                }
                FindBox Find = new FindBox("Find ESLs", Table, FindBox.FindMode.Links);
                Find.ShowDialog();
                if (Find.SelectedRowIndex >= 0)
                {
                    try
                    {
                        // Setting Text in code does not raise Validating, so the MAC check and
                        // variant lookup from textBoxEnterEsl_Validating are repeated here.
                        string Mac = Find.SelectedRow.Cells["MAC"].Value.ToString();
                        if (Mac != null)
                        {
                            textBoxEnterEsl.Text = Mac;
                            MAC_Address MAC = new MAC_Address(textBoxEnterEsl.Text);
                            if (!MAC.IsValid)
                                labelEnterEsl.ForeColor = Color.Red;
                            else
                            {
                                // Only a known variant changes the combo; UNKNOWN leaves the
                                // user's selection as it is.
                                EslVariant Variant = EslNetworkController.EslVariantByAddress(MAC);
                                if (Variant != EslVariant.UNKNOWN)
                                    comboBoxVariant.SelectedIndex = comboBoxVariant.FindStringExact(Variant.ToString());
                            }
                        }
                    }
                    catch (Exception exception)
                    {
						EslController.LogException("Unique ID not found: " + exception.Message);
                    }
                }
                Find.Dispose();
            }
            catch (Exception exception)
            {
				EslController.LogMessage("LinkBox, FindEsl_Click: " + exception.Message);
            }
        }
        private void buttonFindProduct_Click(object sender, EventArgs e)
        {
			try
			{
				// Uses the same display rules as InitLink: a single match shows the canonical ID
				// and its description, otherwise the picked ID is shown in red.
				FindBox Find = new FindBox("Find Products", DatabaseHelper.ProductTable, FindBox.FindMode.Products);
				Find.ShowDialog();
				if (Find.SelectedRowIndex >= 0)
				{
					try
					{
						string Id = Find.SelectedRow.Cells[DatabaseHelper.IdField].Value.ToString();
						if (!string.IsNullOrEmpty(Id))
						{
							string Description;
							if ((ID = ValidateProduct(Id, out Description)) != null)
							{	// Valid form
								textBoxProductId.Text = ID;
								labelEnterProduct.ForeColor = Color.Black;
								if (Description != null)
									toolStripStatusLabel1.Text = Description;
								else
									toolStripStatusLabel1.Text = "";
							}
							else
							{
								labelEnterProduct.ForeColor = Color.Red;
								textBoxProductId.Text = Id;
								toolStripStatusLabel1.Text = "";
							}
						}
					}
					catch (Exception exception)
					{
						EslController.LogException("Unique ID not found: " + exception.Message);
					}
				}
				Find.Dispose();
			}
			catch (Exception exception)
			{
				EslController.LogMessage("LinkBox, FindProduct_Click: " + exception.Message);
			}
			// Focus returns to the product box even after a failure, so Enter can submit straight
			// away.
			textBoxProductId.Focus();
			textBoxProductId.SelectAll();
		}
        private void textBoxEnterEsl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                textBoxProductId.Focus();
                textBoxProductId.SelectAll();
            }
        }
		private void textBoxProductId_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				// With layer entry on, Enter moves to the layer box and that box's Enter submits;
				// otherwise Enter submits from here.
				if (checkBoxLayer.Checked && checkBoxLayer.Enabled)
				{	// User used Input Layer
					textBoxLayer.Focus();
					textBoxLayer.SelectAll();
				}
				else
				{
					// A null sender means this path always links and never unlinks.
					buttonSubmit_Click(null, new EventArgs());
					// In free-entry mode focus goes back to the MAC box for the next ESL; in
					// existing-link mode the product text is reselected.
					if (textBoxEnterEsl.Enabled)
					{	// Don't jump to MAC address if in single link mode
						textBoxEnterEsl.Focus();
						textBoxEnterEsl.SelectAll();
					}
					else
						textBoxProductId.SelectAll();
				}
			}
		}

		/// <summary>
		/// Runs when focus leaves the MAC box. Invalid input only turns the label red; e.Cancel is
		/// not set, so focus still moves on.
		/// </summary>
		private void textBoxEnterEsl_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (textBoxEnterEsl.Text.Length == 0)
			{
				labelEnterEsl.ForeColor = Color.Black;
				return;
			}
			MAC_Address MAC = new MAC_Address(textBoxEnterEsl.Text);
			if (!MAC.IsValid)
			{
				labelEnterEsl.ForeColor = Color.Red;
				return;
			}
			labelEnterEsl.ForeColor = Color.Black;
			// For a valid MAC, the variant known for that address is preselected when it is not
			// UNKNOWN.
			EslVariant Variant = EslNetworkController.EslVariantByAddress(MAC);
			if (Variant != EslVariant.UNKNOWN)
				comboBoxVariant.SelectedIndex = comboBoxVariant.FindStringExact(Variant.ToString());
		}
		/// <summary>
		/// Follows the same submit-and-refocus steps as the product box's Enter path.
		/// </summary>
		private void textBoxLayer_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				buttonSubmit_Click(null, new EventArgs());
				if (textBoxEnterEsl.Enabled)
				{	// Don't jump to MAC address if in single link mode
					textBoxEnterEsl.Focus();
					textBoxEnterEsl.SelectAll();
				}
				else
					textBoxProductId.SelectAll();
			}
		}

		/// <summary>
		/// Also raised when InitLink sets Checked in code.
		/// </summary>
		private void checkBoxLayer_CheckedChanged(object sender, EventArgs e)
		{	// Enable or disable layer editing
			textBoxLayer.Enabled = checkBoxLayer.Checked;
		}

		private void buttonUnlink_Click(object sender, EventArgs e)
		{
			// Passing the sender through is what makes buttonSubmit_Click treat this as an unlink.
			buttonSubmit_Click(sender, e);
		}
	}
}
