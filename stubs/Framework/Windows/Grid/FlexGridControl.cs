// Stand-in for the host application's framework: FlexGridControl (a DataGridView bound to a table editor model). Plain in-memory replacement, not the real host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using Syrofen.Framework.Adapting;
using Syrofen.Framework.Application;
using Syrofen.Framework.Support;
using Syrofen.Framework.Windows.Forms.Components;

namespace Syrofen.Framework.Windows.Forms.Grid.Components
{
	public delegate void AfterGlobalEditHandler(EventArgs e);

	public class FlexGridControl : UserControl
	{
		private readonly DataGridView m_grid = new DataGridView();
		private readonly List<IFieldDefinition> m_fields = new List<IFieldDefinition>();
		private ITableEditorModel m_model;
		private bool m_filling, m_inEdit, m_refillPending;
		private int m_updateDepth;
		private int m_sortColumn = -1;
		private bool m_sortAscending = true;

		public FlexGridControl()
		{
			m_grid.Dock = DockStyle.Fill;
			m_grid.AllowUserToAddRows = false;
			m_grid.AllowUserToDeleteRows = false;
			m_grid.AllowUserToOrderColumns = false;
			m_grid.RowHeadersWidth = 60;
			m_grid.BackgroundColor = SystemColors.Window;
			Controls.Add(m_grid);
			m_grid.CellValueChanged += Grid_CellValueChanged;
			m_grid.CurrentCellDirtyStateChanged += Grid_CurrentCellDirtyStateChanged;
			m_grid.CurrentCellChanged += Grid_CurrentCellChanged;
			m_grid.ColumnHeaderMouseClick += Grid_ColumnHeaderMouseClick;
			m_grid.CellMouseClick += Grid_CellMouseClick;
			m_grid.CellDoubleClick += Grid_CellDoubleClick;
			m_grid.EditingControlShowing += Grid_EditingControlShowing;
			m_grid.SortCompare += Grid_SortCompare;
			m_grid.DataError += delegate(object sender, DataGridViewDataErrorEventArgs e) { e.ThrowException = false; };
			m_grid.KeyDown += delegate(object sender, KeyEventArgs e) { if (e.KeyCode == Keys.Delete && !m_grid.IsCurrentCellInEditMode) DeleteSelectedItems(); };
		}

		#region Properties
		public ITableEditorModel TableModel
		{
			get { return m_model; }
			set
			{
				if (m_model != null)
				{
					m_model.ItemsChanged -= Model_ItemsChanged;
					m_model.PositionChanged -= Model_PositionChanged;
				}
				m_model = value;
				m_sortColumn = -1;
				if (m_model != null)
				{
					m_model.ItemsChanged += Model_ItemsChanged;
					m_model.PositionChanged += Model_PositionChanged;
				}
				Rebuild();
			}
		}

		public bool AllowGlobalEdit { get; set; }
		public bool AllowQueryBasedFiltering { get; set; }
		public IApplicationModel ApplicationModel { get; set; }
		public bool IsDockingWindow { get; set; }
		public Syrofen.Domain.ModelingElementType QueryModelingElementType { get; set; }
		public bool RefreshAfterGlobalEdit { get; set; }

		public bool ListViewMode
		{
			set { m_grid.SelectionMode = value ? DataGridViewSelectionMode.FullRowSelect : DataGridViewSelectionMode.RowHeaderSelect; }
		}

		private bool m_columnTooltips;
		public bool SupportsColumnTooltips
		{
			set { m_columnTooltips = value; m_grid.ShowCellToolTips = value; Rebuild(); }
		}
		#endregion

		public event EventHandler BeforeSortAndFilter;
		public event EventHandler AfterSortAndFilter;
		public event AfterGlobalEditHandler AfterGlobalEdit;

		public void BeginUpdate()
		{
			if (m_updateDepth++ == 0)
				SuspendLayout();
		}

		public void EndUpdate()
		{
			if (m_updateDepth == 0)
				return;
			if (--m_updateDepth == 0)
			{
				ResumeLayout();
				if (m_refillPending)
					Rebuild();
			}
		}

		// Removes the model rows of the selected cells (or of the current row).
		public void DeleteSelectedItems()
		{
			if (m_model == null || !m_model.AllowRemove)
				return;
			SortedDictionary<int, bool> rows = new SortedDictionary<int, bool>();
			foreach (DataGridViewCell cell in m_grid.SelectedCells)
				rows[ModelIndex(cell.RowIndex)] = true;
			foreach (DataGridViewRow row in m_grid.SelectedRows)
				rows[ModelIndex(row.Index)] = true;
			if (rows.Count == 0 && m_model.Position >= 0 && m_model.Position < m_model.Count)
				rows[m_model.Position] = true;
			rows.Remove(-1);
			if (rows.Count == 0)
				return;
			if (m_grid.IsCurrentCellInEditMode)
				m_grid.CancelEdit();
			m_model.RemoveIndices(new ArrayList(rows.Keys));
			if (m_grid.Rows.Count != m_model.Count)
				Rebuild();
		}

		// Ends the cell edit in progress (writing it back).
		internal void EndCellEdit()
		{
			if (m_grid.IsCurrentCellInEditMode)
				m_grid.EndEdit();
		}

		#region Filling
		// Columns from the model's ColumnDefinitions, one row per model row.
		internal void Rebuild()
		{
			if (m_updateDepth > 0 || m_inEdit)
			{
				m_refillPending = true;
				return;
			}
			m_refillPending = false;
			m_filling = true;
			try
			{
				m_grid.Rows.Clear();
				m_grid.Columns.Clear();
				m_fields.Clear();
				if (m_model == null)
					return;
				int charWidth = Math.Max(6, TextRenderer.MeasureText("0", m_grid.Font, Size.Empty, TextFormatFlags.NoPadding).Width);
				IFlexGridTableEditorModel flexModel = m_model as IFlexGridTableEditorModel;
				if (flexModel != null && flexModel.RowHeaderColumnWidthInCharacters > 0)
					m_grid.RowHeadersWidth = Math.Max(30, flexModel.RowHeaderColumnWidthInCharacters * charWidth);
				foreach (object o in m_model.ColumnDefinitions)
				{
					ColumnDefinition cd = o as ColumnDefinition;
					if (cd == null || cd.FieldDefinition == null)
						continue;
					DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
					column.Name = cd.FieldDefinition.Name;
					column.HeaderText = cd.FieldDefinition.Label;
					column.Width = Math.Max(40, cd.WidthInCharacters * charWidth);
					column.SortMode = m_model.SupportsSorting ? DataGridViewColumnSortMode.Programmatic : DataGridViewColumnSortMode.NotSortable;
					if (m_columnTooltips)
						column.ToolTipText = cd.FieldDefinition.Label;
					m_grid.Columns.Add(column);
					m_fields.Add(cd.FieldDefinition);
				}
				if (m_fields.Count == 0)
					return;
				for (int r = 0; r < m_model.Count; r++)
				{
					DataGridViewRow row = new DataGridViewRow();
					row.Tag = r;
					for (int c = 0; c < m_fields.Count; c++)
						row.Cells.Add(NewCell(m_fields[c], r));
					if (flexModel != null)
						row.HeaderCell.Value = flexModel.GetRowLabelAt(r);
					m_grid.Rows.Add(row);
					for (int c = 0; c < m_fields.Count; c++)
						row.Cells[c].ReadOnly = IsReadOnly(m_fields[c], r);
				}
				if (m_sortColumn >= 0 && m_sortColumn < m_grid.Columns.Count && !HasModelSort())
					m_grid.Sort(m_grid.Columns[m_sortColumn], m_sortAscending ? ListSortDirection.Ascending : ListSortDirection.Descending);
			}
			finally
			{
				m_filling = false;
			}
			SelectModelRow(m_model.Position);
		}

		// A combo cell for choice definitions, a check box for bool values, else a text cell.
		private DataGridViewCell NewCell(IFieldDefinition fd, int row)
		{
			IPositioningFieldDefinition pfd = fd as IPositioningFieldDefinition;
			if (pfd == null)
				return new DataGridViewTextBoxCell { Value = "" };
			IChoiceFieldDefinition cfd = fd as IChoiceFieldDefinition;
			if (cfd != null)
			{
				DataGridViewComboBoxCell cell = new DataGridViewComboBoxCell();
				FillComboCell(cell, cfd, pfd, row);
				return cell;
			}
			object value = pfd.GetValueAt(row);
			if (value is bool)
				return new DataGridViewCheckBoxCell { Value = (bool)value };
			return new DataGridViewTextBoxCell { Value = pfd.GetTextAt(row) ?? "" };
		}

		private static void FillComboCell(DataGridViewComboBoxCell cell, IChoiceFieldDefinition cfd, IPositioningFieldDefinition pfd, int row)
		{
			List<ChoiceItem> choices = ControlSupport.Choices(cfd, row);
			object value = pfd.GetValueAt(row);
			int index = ControlSupport.IndexOfValue(choices, value);
			if (index < 0 && value != null)
			{
				choices.Add(new ChoiceItem(pfd.GetTextAt(row), value));
				index = choices.Count - 1;
			}
			cell.Items.Clear();
			foreach (ChoiceItem item in choices)
				cell.Items.Add(item.Display);
			cell.Tag = choices;
			cell.Value = index >= 0 ? choices[index].Display : null;
		}

		private bool IsReadOnly(IFieldDefinition fd, int row)
		{
			IPositioningFieldDefinition pfd = fd as IPositioningFieldDefinition;
			return !m_model.AllowEdit || pfd == null || pfd.IsReadOnlyAt(row);
		}

		// Re-reads one grid row's cells in place (the model row may have changed after an edit).
		private void RefreshRow(int gridRow)
		{
			int r = ModelIndex(gridRow);
			if (r < 0 || r >= m_model.Count)
				return;
			m_filling = true;
			try
			{
				DataGridViewRow row = m_grid.Rows[gridRow];
				for (int c = 0; c < m_fields.Count; c++)
				{
					DataGridViewCell cell = row.Cells[c];
					IPositioningFieldDefinition pfd = m_fields[c] as IPositioningFieldDefinition;
					if (pfd != null)
					{
						if (cell is DataGridViewComboBoxCell)
							FillComboCell((DataGridViewComboBoxCell)cell, (IChoiceFieldDefinition)m_fields[c], pfd, r);
						else if (cell is DataGridViewCheckBoxCell)
							cell.Value = pfd.GetValueAt(r) is bool ? pfd.GetValueAt(r) : false;
						else
							cell.Value = pfd.GetTextAt(r) ?? "";
					}
					cell.ReadOnly = IsReadOnly(m_fields[c], r);
				}
			}
			finally
			{
				m_filling = false;
			}
		}

		private int ModelIndex(int gridRow)
		{
			if (gridRow < 0 || gridRow >= m_grid.Rows.Count || !(m_grid.Rows[gridRow].Tag is int))
				return -1;
			return (int)m_grid.Rows[gridRow].Tag;
		}

		private void SelectModelRow(int position)
		{
			if (position < 0 || m_grid.Columns.Count == 0)
				return;
			foreach (DataGridViewRow row in m_grid.Rows)
				if (row.Tag is int && (int)row.Tag == position)
				{
					if (m_grid.CurrentCell != null && m_grid.CurrentCell.RowIndex == row.Index)
						return;
					bool old = m_filling;
					m_filling = true;
					try
					{
						int column = m_grid.CurrentCell != null ? m_grid.CurrentCell.ColumnIndex : 0;
						m_grid.CurrentCell = row.Cells[Math.Max(0, column)];
					}
					catch (InvalidOperationException)
					{
						// the grid refuses to move while it is busy; the position stays in the model
					}
					finally
					{
						m_filling = old;
					}
					return;
				}
		}
		#endregion

		#region Sorting
		private MethodInfo ModelSortMethod()
		{
			return m_model == null ? null : m_model.GetType().GetMethod("Sort", new Type[] { typeof(IFieldDefinition), typeof(bool) });
		}

		private bool HasModelSort()
		{
			return ModelSortMethod() != null;
		}

		private void Grid_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (m_model == null || !m_model.SupportsSorting || e.Button != MouseButtons.Left || e.ColumnIndex < 0 || e.ColumnIndex >= m_fields.Count)
				return;
			SortByColumn(e.ColumnIndex, m_sortColumn == e.ColumnIndex ? !m_sortAscending : true);
		}

		private void SortByColumn(int column, bool ascending)
		{
			EventHandler before = BeforeSortAndFilter;
			if (before != null)
				before(this, EventArgs.Empty);
			EndCellEdit();
			m_sortColumn = column;
			m_sortAscending = ascending;
			MethodInfo sort = ModelSortMethod();
			if (sort != null)
			{
				sort.Invoke(m_model, new object[] { m_fields[column], ascending });
				Rebuild();
			}
			else
			{
				m_filling = true;
				try
				{
					m_grid.Sort(m_grid.Columns[column], ascending ? ListSortDirection.Ascending : ListSortDirection.Descending);
				}
				finally
				{
					m_filling = false;
				}
			}
			m_grid.Columns[column].HeaderCell.SortGlyphDirection = ascending ? SortOrder.Ascending : SortOrder.Descending;
			EventHandler after = AfterSortAndFilter;
			if (after != null)
				after(this, EventArgs.Empty);
		}

		// Numbers compare as numbers, the rest as text.
		private void Grid_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
		{
			string a = Convert.ToString(e.CellValue1, CultureInfo.CurrentCulture) ?? "";
			string b = Convert.ToString(e.CellValue2, CultureInfo.CurrentCulture) ?? "";
			e.SortResult = ValueText.Compare(a, b);
			if (e.SortResult == 0)
				e.SortResult = ModelIndex(e.RowIndex1).CompareTo(ModelIndex(e.RowIndex2));
			e.Handled = true;
		}
		#endregion

		#region Event handlers
		private void Model_ItemsChanged(object sender, ItemsChangedEventArgs e)
		{
			Rebuild();
		}

		private void Model_PositionChanged(object sender, PositionEventArgs e)
		{
			if (!m_filling && !m_inEdit)
				SelectModelRow(e.Position);
		}

		private void Grid_CurrentCellChanged(object sender, EventArgs e)
		{
			if (m_filling || m_model == null || m_grid.CurrentCell == null)
				return;
			int r = ModelIndex(m_grid.CurrentCell.RowIndex);
			if (r >= 0 && r != m_model.Position)
			{
				m_filling = true;
				try { m_model.Position = r; }
				finally { m_filling = false; }
			}
		}

		private void Grid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			// check boxes and combo boxes write back at once
			if (m_grid.IsCurrentCellDirty && (m_grid.CurrentCell is DataGridViewCheckBoxCell || m_grid.CurrentCell is DataGridViewComboBoxCell))
				m_grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
		}

		// Writes an edited cell back to its field definition, commits the model and raises AfterGlobalEdit.
		private void Grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (m_filling || m_model == null || e.RowIndex < 0 || e.ColumnIndex < 0 || e.ColumnIndex >= m_fields.Count)
				return;
			int r = ModelIndex(e.RowIndex);
			IPositioningFieldDefinition pfd = m_fields[e.ColumnIndex] as IPositioningFieldDefinition;
			if (r < 0 || pfd == null)
				return;
			DataGridViewCell cell = m_grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
			m_inEdit = true;
			try
			{
				try
				{
					if (cell is DataGridViewCheckBoxCell)
						pfd.SetValueAt(r, Convert.ToBoolean(cell.Value));
					else if (cell is DataGridViewComboBoxCell)
					{
						List<ChoiceItem> choices = cell.Tag as List<ChoiceItem>;
						string text = Convert.ToString(cell.Value);
						ChoiceItem chosen = choices == null ? null : choices.Find(c => c.Display == text);
						if (chosen != null)
							pfd.SetValueAt(r, chosen.Value);
					}
					else
						pfd.SetTextAt(r, Convert.ToString(cell.Value) ?? "");
				}
				catch (Exception ex)
				{
					// Text that does not parse is refused: the cell shows the stored value again.
					if (!(ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is ArgumentException))
						throw;
				}
				m_model.Commit();
				AfterGlobalEditHandler handler = AfterGlobalEdit;
				if (handler != null)
					handler(EventArgs.Empty);
				if (e.RowIndex < m_grid.Rows.Count)
					RefreshRow(e.RowIndex);
			}
			finally
			{
				m_inEdit = false;
			}
			if (m_refillPending || RefreshAfterGlobalEdit || m_grid.Rows.Count != m_model.Count)
			{
				// Same rows and columns: the cells are re-read at once. A rebuild left for later runs under Mono
				// only at the next input, and takes that click or key press with it.
				if (m_grid.Rows.Count == m_model.Count && SameColumns())
				{
					m_refillPending = false;
					for (int i = 0; i < m_grid.Rows.Count; i++)
						RefreshRow(i);
					return;
				}
				m_refillPending = true;
				if (IsHandleCreated)
					BeginInvoke(new MethodInvoker(Rebuild));
				else
					Rebuild();
			}
		}

		private bool SameColumns()
		{
			int c = 0;
			foreach (object o in m_model.ColumnDefinitions)
			{
				ColumnDefinition cd = o as ColumnDefinition;
				if (cd != null && cd.FieldDefinition != null && (c >= m_fields.Count || m_fields[c++] != cd.FieldDefinition))
					return false;
			}
			return c == m_fields.Count;
		}

		// A field definition's ExtraEditCommands are offered on its cells (right click); double click runs the first.
		private void Grid_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (e.Button != MouseButtons.Right || e.RowIndex < 0 || e.ColumnIndex < 0 || e.ColumnIndex >= m_fields.Count)
				return;
			IFieldDefinition fd = m_fields[e.ColumnIndex];
			if (ControlSupport.CommandCount(fd) == 0)
				return;
			MoveTo(e.RowIndex);
			Rectangle bounds = m_grid.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
			CommandMenu(fd, e.RowIndex).Show(m_grid, new Point(bounds.Left + e.X, bounds.Top + e.Y));
		}

		// The cell being edited: its editing control (Mono's combo box takes the cell's clicks) offers the same commands on a right click.
		private void Grid_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
		{
			e.Control.MouseDown -= EditingControl_MouseDown;
			e.Control.MouseDown += EditingControl_MouseDown;
		}

		private void EditingControl_MouseDown(object sender, MouseEventArgs e)
		{
			DataGridViewCell cell = m_grid.CurrentCell;
			if (e.Button != MouseButtons.Right || cell == null || cell.ColumnIndex >= m_fields.Count || ControlSupport.CommandCount(m_fields[cell.ColumnIndex]) == 0)
				return;
			if (sender is ComboBox)
				((ComboBox)sender).DroppedDown = false;
			CommandMenu(m_fields[cell.ColumnIndex], cell.RowIndex).Show((Control)sender, e.Location);
		}

		private ContextMenu CommandMenu(IFieldDefinition fd, int gridRow)
		{
			ContextMenu menu = new ContextMenu();
			for (int i = 0; i < fd.ExtraEditCommands.Count; i++)
			{
				CommandItem command = ControlSupport.CommandAt(fd, i);
				menu.MenuItems.Add(command.Text ?? "", delegate { MoveTo(gridRow); RunCommand(command); });
			}
			return menu;
		}

		private void Grid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex < 0 || e.ColumnIndex < 0 || e.ColumnIndex >= m_fields.Count || ControlSupport.CommandCount(m_fields[e.ColumnIndex]) == 0)
				return;
			MoveTo(e.RowIndex);
			RunCommand(ControlSupport.CommandAt(m_fields[e.ColumnIndex], 0));
		}

		private void MoveTo(int gridRow)
		{
			EndCellEdit();
			int r = ModelIndex(gridRow);
			if (r >= 0 && m_model != null && m_model.Position != r)
				m_model.Position = r;
			if (m_grid.CurrentCell == null || m_grid.CurrentCell.RowIndex != gridRow)
				SelectModelRow(r);
		}

		private void RunCommand(CommandItem command)
		{
			ControlSupport.ExecuteCommand(command);
			if (m_model != null && m_grid.Rows.Count != m_model.Count)
				Rebuild();
			else
				for (int i = 0; i < m_grid.Rows.Count; i++)
					RefreshRow(i);
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && m_model != null)
			{
				m_model.ItemsChanged -= Model_ItemsChanged;
				m_model.PositionChanged -= Model_PositionChanged;
			}
			base.Dispose(disposing);
		}
	}
}
