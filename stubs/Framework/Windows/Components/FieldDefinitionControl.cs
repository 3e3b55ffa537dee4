// Stand-in for the host application's framework: FieldDefinitionControl (label + editor + unit bound to one field definition). Plain in-memory replacement, not the real host.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Syrofen.Framework.Adapting;

namespace Syrofen.Framework.Windows.Forms.Components
{
	// Children, in this order: [0] label, [1] text box, [2] combo box, [3] check box, [4] extra-edit button, [5] unit label.
	public class FieldDefinitionControl : UserControl
	{
		private readonly Label m_label = new Label();
		private readonly TextBox m_text = new TextBox();
		private readonly ComboBox m_combo = new ComboBox();
		private readonly CheckBox m_check = new CheckBox();
		private readonly Button m_extra = new Button();
		private readonly Label m_unit = new Label();
		private readonly ToolTip m_toolTip = new ToolTip();
		private IBindingFieldDefinition m_fieldDefinition;
		private List<ChoiceItem> m_choices = new List<ChoiceItem>();
		private Control m_input;
		private bool m_updating, m_textDirty, m_wantExtra;
		private int m_labelPercent = 40, m_controlPercent = 60, m_unitWidth;

		public FieldDefinitionControl()
		{
			m_label.TextAlign = ContentAlignment.MiddleLeft;
			m_unit.TextAlign = ContentAlignment.MiddleLeft;
			m_combo.DropDownStyle = ComboBoxStyle.DropDownList;
			m_extra.Text = "...";
			m_extra.Visible = false;
			m_combo.Visible = false;
			m_check.Visible = false;
			m_input = m_text;
			Controls.Add(m_label);
			Controls.Add(m_text);
			Controls.Add(m_combo);
			Controls.Add(m_check);
			Controls.Add(m_extra);
			Controls.Add(m_unit);
			Size = new Size(250, 22);

			m_text.TextChanged += delegate { if (!m_updating) m_textDirty = true; };
			m_text.Validating += delegate { CommitText(); };
			m_text.Leave += delegate { CommitText(); };
			m_text.KeyDown += Text_KeyDown;
			m_combo.SelectionChangeCommitted += Combo_SelectionChangeCommitted;
			m_combo.DropDownClosed += Combo_SelectionChangeCommitted;
			m_check.CheckedChanged += Check_CheckedChanged;
			m_extra.Click += delegate { RunExtraEdit(); };
		}

		#region Properties
		public IBindingFieldDefinition FieldDefinition
		{
			get { return m_fieldDefinition; }
			set
			{
				m_fieldDefinition = value;
				RefreshControls();
			}
		}

		public string FieldDefinitionName { get; set; }
		public bool ManualSizing { get; set; }
		public ReadOnlyDelegate ReadOnlyDelegate { get; set; }
		public bool UseDropdownButton { get; set; }
		public bool StandardCheckBox { get; set; }

		public int LabelWidthPercent
		{
			set { m_labelPercent = Math.Max(0, Math.Min(100, value)); LayoutChildren(); }
		}

		public int ControlWidthPercent
		{
			set { m_controlPercent = Math.Max(0, Math.Min(100, value)); LayoutChildren(); }
		}

		public int UnitWidth
		{
			set { m_unitWidth = Math.Max(0, value); LayoutChildren(); }
		}

		private bool m_expandOverUnit;
		public bool ExpandInputControlOverUnitLabel
		{
			set { m_expandOverUnit = value; LayoutChildren(); }
		}

		private bool m_useExtra2;
		public bool UseExtraEditButton2
		{
			set { m_useExtra2 = value; RefreshControls(); }
		}

		public Color InputBackColor
		{
			set
			{
				// Empty keeps the system colours, so a read-only text box shows greyed.
				if (value.IsEmpty)
					return;
				m_text.BackColor = value;
				m_combo.BackColor = value;
			}
		}

		private bool m_supportsTooltips;
		public bool SupportsTooltips
		{
			set { m_supportsTooltips = value; ApplyToolTips(); }
		}

		public int TooltipAutoPopDelay
		{
			set
			{
				if (value > 0)
					m_toolTip.AutoPopDelay = value;
			}
		}

		public Control ExtraEditButton
		{
			get { return m_extra; }
		}
		#endregion

		public event EventHandler ExtraEditCommandExecuted;
		public event ComboSelectionCommittedHandler ComboSelectionCommitted;

		// Re-reads label, value, unit and read-only state from the field definition.
		public void RefreshControls()
		{
			m_updating = true;
			try
			{
				IBindingFieldDefinition fd = m_fieldDefinition;
				IChoiceFieldDefinition cfd = fd as IChoiceFieldDefinition;
				object value = fd == null ? null : fd.Value;
				m_wantExtra = m_useExtra2 || ControlSupport.CommandCount(fd as IFieldDefinition) > 0;
				m_label.Text = fd == null ? "" : fd.Label;
				m_unit.Text = fd != null && fd.NumericFormatter != null ? (fd.NumericFormatter.UnitLabel ?? "") : "";
				m_combo.Items.Clear();
				m_choices.Clear();
				if (cfd != null)
				{
					m_input = m_combo;
					m_choices = ControlSupport.Choices(cfd, -1);
					foreach (ChoiceItem item in m_choices)
						m_combo.Items.Add(item);
					m_combo.SelectedIndex = ControlSupport.IndexOfValue(m_choices, value);
				}
				else if (value is bool)
				{
					m_input = m_check;
					m_check.Checked = (bool)value;
				}
				else
				{
					m_input = m_text;
					m_text.Text = fd == null ? "" : fd.Text;
				}
				m_textDirty = false;
				bool readOnly = fd == null || fd.IsReadOnly;
				IFieldDefinition ifd = fd as IFieldDefinition;
				if (!readOnly && ReadOnlyDelegate != null && ifd != null && fd.EditorModel != null)
					readOnly = ReadOnlyDelegate(ifd, fd.EditorModel.ElementId);
				m_text.ReadOnly = readOnly;
				m_combo.Enabled = !readOnly;
				m_check.Enabled = !readOnly;
				m_extra.Enabled = fd != null;
				m_text.Visible = m_input == m_text;
				m_combo.Visible = m_input == m_combo;
				m_check.Visible = m_input == m_check;
				m_extra.Visible = m_wantExtra;
				ApplyToolTips();
				LayoutChildren();
			}
			finally
			{
				m_updating = false;
			}
		}

		// Writes a pending text edit back (Mono's ContainerControl.Validate does nothing).
		public new bool Validate()
		{
			CommitText();
			return true;
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			LayoutChildren();
		}

		// A control shown again (e.g. its tab page selected) re-reads its field definition: the current element may
		// have changed while it was hidden.
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (Visible && m_fieldDefinition != null)
				RefreshControls();
		}

		// Label | input | extra-edit button | unit label, by LabelWidthPercent / ControlWidthPercent / UnitWidth.
		private void LayoutChildren()
		{
			if (m_label == null)
				return;
			int width = ClientSize.Width, height = ClientSize.Height;
			if (!ManualSizing && m_input != null && m_input.Height != height && m_input.Height > 0)
			{
				height = m_input.Height;
				Height = height + (Height - ClientSize.Height);
			}
			int extraWidth = m_wantExtra ? Math.Min(24, height) : 0;
			int unitWidth = m_unitWidth;
			if (unitWidth == 0 && m_unit.Text.Length > 0)
				unitWidth = TextRenderer.MeasureText(m_unit.Text, m_unit.Font).Width + 4;
			if (m_expandOverUnit && m_unit.Text.Length == 0)
				unitWidth = 0;
			int available = Math.Max(0, width - extraWidth - unitWidth);
			int labelWidth = available * m_labelPercent / 100;
			int inputWidth = Math.Max(0, Math.Min(available - labelWidth, available * m_controlPercent / 100));
			if (m_expandOverUnit && unitWidth == 0)
				inputWidth = available - labelWidth;
			m_label.SetBounds(0, 0, labelWidth, height);
			foreach (Control input in new Control[] { m_text, m_combo, m_check })
				input.SetBounds(labelWidth, 0, inputWidth, height);
			m_extra.SetBounds(labelWidth + inputWidth, 0, extraWidth, height);
			m_unit.SetBounds(labelWidth + inputWidth + extraWidth, 0, unitWidth, height);
		}

		private void ApplyToolTips()
		{
			string tip = m_supportsTooltips && m_fieldDefinition != null ? m_fieldDefinition.Label : null;
			m_toolTip.SetToolTip(m_label, tip);
			m_toolTip.SetToolTip(m_input, tip);
		}

		private void CommitText()
		{
			if (m_updating || !m_textDirty || m_fieldDefinition == null || m_text.ReadOnly || m_input != m_text)
				return;
			m_textDirty = false;
			try
			{
				m_fieldDefinition.Text = m_text.Text;
			}
			catch (Exception ex)
			{
				// Text that does not parse is refused: the control shows the stored value again.
				if (!(ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is ArgumentException))
					throw;
			}
			RefreshControls();
		}

		private void Text_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				CommitText();
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Escape)
			{
				RefreshControls();
				e.Handled = true;
			}
		}

		private void Combo_SelectionChangeCommitted(object sender, EventArgs e)
		{
			if (m_updating || m_fieldDefinition == null)
				return;
			ChoiceItem item = m_combo.SelectedItem as ChoiceItem;
			// Mono commits a keyboard choice only when the list closes; the same value chosen again is no new choice.
			if (item == null || ValueText.SameValue(item.Value, m_fieldDefinition.Value))
				return;
			m_fieldDefinition.Value = item.Value;
			ComboSelectionCommittedHandler handler = ComboSelectionCommitted;
			if (handler != null)
				handler(this, new ComboSelectionCommittedEventArgs());
		}

		private void Check_CheckedChanged(object sender, EventArgs e)
		{
			if (m_updating || m_fieldDefinition == null)
				return;
			m_fieldDefinition.Value = m_check.Checked;
		}

		private void RunExtraEdit()
		{
			IFieldDefinition fd = m_fieldDefinition as IFieldDefinition;
			if (ControlSupport.CommandCount(fd) > 0)
				ControlSupport.ExecuteCommand(ControlSupport.CommandAt(fd, 0));
			EventHandler handler = ExtraEditCommandExecuted;
			if (handler != null)
				handler(this, EventArgs.Empty);
			RefreshControls();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				m_toolTip.Dispose();
			base.Dispose(disposing);
		}
	}
}
