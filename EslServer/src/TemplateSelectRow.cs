using Mivanix.EslControl;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EslServer
{
    /// <summary>
    /// One template file in the Templates tab: its enabled check box (with the file name) and
    /// buttons to edit, preview, move down and remove it.
    /// </summary>
    public class TemplateSelectRow : UserControl
    {
        public delegate void TemplateRowDelegate(EslTemplate Template);
        public event TemplateRowDelegate EditTemplateRowEvent;
        public event TemplateRowDelegate RemoveTemplateRowEvent;
        public event TemplateRowDelegate PreviewTemplateRowEvent;
        public delegate void MoveTemplateRowDownDelegate(TemplateSelectRow TemplateRow);
        public event MoveTemplateRowDownDelegate MoveTemplateRowDownEvent;

        readonly CheckBox checkBoxEnabled;
        readonly Button buttonEdit;

        public EslTemplate Template { get; }

        public string Filename => Template.FileName;

        /// <summary>
        /// Whether the template is enabled (its check box), not whether the row can be used.
        /// </summary>
        public new bool Enabled
        {
            get => checkBoxEnabled.Checked;
            set => checkBoxEnabled.Checked = value;
        }

        public bool Warning
        {
            set => checkBoxEnabled.ForeColor = value ? Color.Red : SystemColors.ControlText;
        }

        public TemplateSelectRow(EslTemplate template, bool enabled)
        {
            Template = template;
            SuspendLayout();
            Size = new Size(324, 22);
            checkBoxEnabled = new CheckBox { Location = new Point(0, 1), Size = new Size(108, 20), Text = template.FileName, Checked = enabled, AutoEllipsis = true };
            Controls.Add(checkBoxEnabled);
            buttonEdit = AddButton("Edit", 108, (s, e) => EditTemplateRowEvent?.Invoke(Template));
            AddButton("Preview", 162, (s, e) => PreviewTemplateRowEvent?.Invoke(Template));
            AddButton("Down", 216, (s, e) => MoveTemplateRowDownEvent?.Invoke(this));
            AddButton("Remove", 270, (s, e) => RemoveTemplateRowEvent?.Invoke(Template));
            ResumeLayout(false);
        }

        Button AddButton(string text, int x, EventHandler click)
        {
            var button = new Button { Location = new Point(x, 0), Size = new Size(54, 22), Text = text, FlatStyle = FlatStyle.Flat };
            button.Click += click;
            Controls.Add(button);
            return button;
        }

        /// <summary>
        /// False while this template is open in the editor.
        /// </summary>
        public void EnableEditing(bool enable)
        {
            buttonEdit.Enabled = enable;
        }
    }
}
