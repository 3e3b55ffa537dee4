// Stand-in for the host application's framework: ListViewControlEx (a ListView bound to a list-view editor model). Plain in-memory replacement, not the real host.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Syrofen.Framework.Adapting;
using Syrofen.Framework.Support;

namespace Syrofen.Framework.Windows.Forms.Components
{
	public delegate void ListViewControlMenuRequestedHandler(object sender, ListViewControlMenuEventArgs e);

	public class ListViewControlMenuEventArgs : EventArgs
	{
		private readonly ContextMenu m_contextMenu;

		public ListViewControlMenuEventArgs(ContextMenu contextMenu)
		{
			m_contextMenu = contextMenu;
		}

		public ContextMenu ContextMenu
		{
			get { return m_contextMenu; }
		}
	}

	public class ListViewControlEx : UserControl
	{
		private readonly ListView m_listView = new ListView();
		private readonly ColumnHeader m_column = new ColumnHeader();
		private IListViewEditorModel m_model;
		private bool m_subscribed, m_syncing;
		private Delegate m_formatHandler;

		public ListViewControlEx()
		{
			m_listView.Dock = DockStyle.Fill;
			m_listView.View = View.Details;
			m_listView.HeaderStyle = ColumnHeaderStyle.None;
			m_listView.FullRowSelect = true;
			m_listView.HideSelection = false;
			m_listView.MultiSelect = false;
			m_listView.Columns.Add(m_column);
			Controls.Add(m_listView);
			m_listView.SelectedIndexChanged += ListView_SelectedIndexChanged;
			m_listView.BeforeLabelEdit += ListView_BeforeLabelEdit;
			m_listView.AfterLabelEdit += ListView_AfterLabelEdit;
			m_listView.MouseUp += ListView_MouseUp;
			m_listView.DoubleClick += ListView_DoubleClick;
			m_listView.KeyDown += ListView_KeyDown;
			m_listView.ItemChecked += ListView_ItemChecked;
			m_listView.Resize += delegate { FitColumn(); };
		}

		#region Properties
		public ListView ListView
		{
			get { return m_listView; }
		}

		public IListViewEditorModel ListViewModel
		{
			get { return m_model; }
			set
			{
				if (value == m_model)
					return;
				Unsubscribe();
				m_model = value;
				if (m_model == null)
					m_listView.Items.Clear();
			}
		}

		public ImageList ListViewLargeImageList
		{
			set { m_listView.LargeImageList = value; }
		}

		public ImageList ListViewSmallImageList
		{
			set { m_listView.SmallImageList = value; }
		}

		// Asked before a row label is edited (position → may edit); null lets the model decide.
		public Func<int, bool> CanEditDelegate { get; set; }
		public bool IncludeEditContextMenuItem { get; set; }
		public bool OverrideDoubleClick { get; set; }

		public int Position
		{
			set
			{
				if (m_model != null && m_model.Position != value && value < m_model.Count)
					m_model.Position = value;
				SelectRow(value);
			}
		}
		#endregion

		public event PositionChangeHandler PositionChanged;
		public event FormatChangeHandler FormatChanged;
		public event ListViewControlMenuRequestedHandler MenuRequested;
		public event CancelEventHandler ConfirmDeleteRequested;

		// Fills the list from the model and follows its changes.
		public void BindToListViewModel()
		{
			Unsubscribe();
			if (m_model == null)
			{
				m_listView.Items.Clear();
				return;
			}
			m_model.ItemsChanged += Model_ItemsChanged;
			m_model.PositionChanged += Model_PositionChanged;
			EventInfo formatEvent = m_model.GetType().GetEvent("FormatChanged");
			if (formatEvent != null && formatEvent.EventHandlerType == typeof(FormatChangeHandler))
			{
				m_formatHandler = new FormatChangeHandler(Model_FormatChanged);
				formatEvent.AddEventHandler(m_model, m_formatHandler);
			}
			m_subscribed = true;
			m_listView.LabelEdit = m_model.SupportsRowLabelEditing;
			Refill(false);
		}

		public void DeleteSelectedItems()
		{
			if (m_model == null || !m_model.AllowRemove)
				return;
			ArrayList indices = SelectedIndices();
			if (indices.Count == 0)
				return;
			CancelEventArgs cancel = new CancelEventArgs();
			CancelEventHandler handler = ConfirmDeleteRequested;
			if (handler != null)
				handler(this, cancel);
			if (cancel.Cancel)
				return;
			m_model.RemoveIndices(indices);
			if (m_listView.Items.Count != m_model.Count)
				Refill(true);
		}

		public void RenameFocusedItem()
		{
			if (m_model == null || !m_model.SupportsRowLabelEditing)
				return;
			ListViewItem item = m_listView.FocusedItem;
			if (item == null || !item.Selected)
				item = m_listView.SelectedItems.Count > 0 ? m_listView.SelectedItems[0] : null;
			if (item == null && m_model.Position >= 0 && m_model.Position < m_listView.Items.Count)
				item = m_listView.Items[m_model.Position];
			if (item == null)
				return;
			m_listView.LabelEdit = true;
			if (m_listView.IsHandleCreated)
				item.BeginEdit();
		}

		#region Filling and selection
		// Re-reads all rows; raisePosition: tell listeners the (possibly new) position afterwards.
		private void Refill(bool raisePosition)
		{
			m_syncing = true;
			try
			{
				m_listView.BeginUpdate();
				m_listView.Items.Clear();
				if (m_model != null)
				{
					m_listView.CheckBoxes = m_model.SupportsCheckBoxes;
					for (int i = 0; i < m_model.Count; i++)
					{
						ListViewItem item = new ListViewItem(m_model.GetRowLabelAt(i) ?? "", m_model.GetIndexOfImageAt(i));
						if (m_model.SupportsCheckBoxes)
							item.Checked = m_model.GetCheckedAt(i);
						m_listView.Items.Add(item);
					}
					SelectRow(m_model.Position);
				}
				m_listView.EndUpdate();
				FitColumn();
			}
			finally
			{
				m_syncing = false;
			}
			if (raisePosition)
				OnPositionChanged(m_model == null ? -1 : m_model.Position);
		}

		private void SelectRow(int position)
		{
			bool old = m_syncing;
			m_syncing = true;
			try
			{
				foreach (ListViewItem item in m_listView.Items)
					item.Selected = item.Index == position;
				if (position >= 0 && position < m_listView.Items.Count)
				{
					m_listView.Items[position].Focused = true;
					m_listView.Items[position].EnsureVisible();
				}
			}
			finally
			{
				m_syncing = old;
			}
		}

		private ArrayList SelectedIndices()
		{
			ArrayList indices = new ArrayList();
			foreach (int index in m_listView.SelectedIndices)
				indices.Add(index);
			if (indices.Count == 0 && m_model != null && m_model.Position >= 0 && m_model.Position < m_model.Count)
				indices.Add(m_model.Position);
			indices.Sort();
			return indices;
		}

		private void FitColumn()
		{
			m_column.Width = Math.Max(60, m_listView.ClientSize.Width - 4);
		}

		private void OnPositionChanged(int position)
		{
			PositionChangeHandler handler = PositionChanged;
			if (handler != null)
				handler(this, new PositionEventArgs(position));
		}

		private void Unsubscribe()
		{
			if (m_model == null || !m_subscribed)
				return;
			m_model.ItemsChanged -= Model_ItemsChanged;
			m_model.PositionChanged -= Model_PositionChanged;
			if (m_formatHandler != null)
				m_model.GetType().GetEvent("FormatChanged").RemoveEventHandler(m_model, m_formatHandler);
			m_formatHandler = null;
			m_subscribed = false;
		}
		#endregion

		#region Event handlers
		private void Model_ItemsChanged(object sender, ItemsChangedEventArgs e)
		{
			// A value written to a row does not move the selection: the rows are re-read without a position change.
			Refill(e.ChangeType != ItemChangeType.ItemChanged);
		}

		private void Model_PositionChanged(object sender, PositionEventArgs e)
		{
			if (m_syncing)
				return;
			if (m_listView.Items.Count != m_model.Count)
			{
				Refill(true);
				return;
			}
			SelectRow(e.Position);
			OnPositionChanged(e.Position);
		}

		private void Model_FormatChanged(object sender, FormatChangeEventArgs e)
		{
			FormatChangeHandler handler = FormatChanged;
			if (handler != null)
				handler(this, e);
		}

		private void ListView_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (m_syncing || m_model == null || m_listView.SelectedIndices.Count == 0)
				return;
			ListViewItem focused = m_listView.FocusedItem;
			int index = focused != null && focused.Selected ? focused.Index : m_listView.SelectedIndices[0];
			if (index == m_model.Position)
				return;
			m_syncing = true;
			try
			{
				m_model.Position = index;
			}
			finally
			{
				m_syncing = false;
			}
			OnPositionChanged(index);
		}

		private void ListView_ItemChecked(object sender, ItemCheckedEventArgs e)
		{
			if (m_syncing || m_model == null || !m_model.SupportsCheckBoxes || e.Item.Index >= m_model.Count)
				return;
			if (!m_model.SetCheckedAt(e.Item.Index, e.Item.Checked))
			{
				m_syncing = true;
				e.Item.Checked = m_model.GetCheckedAt(e.Item.Index);
				m_syncing = false;
			}
		}

		private void ListView_BeforeLabelEdit(object sender, LabelEditEventArgs e)
		{
			if (m_model == null || !m_model.SupportsRowLabelEditing || (CanEditDelegate != null && !CanEditDelegate(e.Item)))
				e.CancelEdit = true;
		}

		private void ListView_AfterLabelEdit(object sender, LabelEditEventArgs e)
		{
			if (m_model == null || e.Label == null)
				return;
			// The model decides; the item then shows the model's label.
			e.CancelEdit = true;
			m_model.SetRowLabelAt(e.Item, e.Label);
			if (e.Item < m_listView.Items.Count && e.Item < m_model.Count)
				m_listView.Items[e.Item].Text = m_model.GetRowLabelAt(e.Item) ?? "";
		}

		private void ListView_DoubleClick(object sender, EventArgs e)
		{
			if (!OverrideDoubleClick)
				RenameFocusedItem();
		}

		private void ListView_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
				DeleteSelectedItems();
			else if (e.KeyCode == Keys.F2)
				RenameFocusedItem();
		}

		private void ListView_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Right || m_model == null)
				return;
			ContextMenu menu = BuildContextMenu();
			ListViewControlMenuRequestedHandler handler = MenuRequested;
			if (handler != null)
				handler(this, new ListViewControlMenuEventArgs(menu));
			if (menu.MenuItems.Count > 0)
				menu.Show(m_listView, new Point(e.X, e.Y));
		}

		// New, Duplicate, Delete, Rename, (Edit), separator, Select All.
		private ContextMenu BuildContextMenu()
		{
			bool hasSelection = m_listView.SelectedIndices.Count > 0;
			ContextMenu menu = new ContextMenu();
			MenuItem item = menu.MenuItems.Add("New", delegate { m_model.AddNew(); });
			item.Enabled = m_model.AllowNew;
			DomainElementEditorModelBase domainModel = m_model as DomainElementEditorModelBase;
			if (domainModel != null)
			{
				item = menu.MenuItems.Add("Duplicate", delegate { domainModel.Copy(domainModel.ElementId); });
				item.Enabled = m_model.AllowNew && hasSelection;
			}
			item = menu.MenuItems.Add("Delete", delegate { DeleteSelectedItems(); });
			item.Enabled = m_model.AllowRemove && hasSelection;
			item = menu.MenuItems.Add("Rename", delegate { RenameFocusedItem(); });
			item.Enabled = m_model.SupportsRowLabelEditing && hasSelection;
			if (IncludeEditContextMenuItem)
			{
				item = menu.MenuItems.Add("Edit", delegate { OnPositionChanged(m_model.Position); });
				item.Enabled = m_model.AllowEdit && hasSelection;
			}
			menu.MenuItems.Add("-");
			item = menu.MenuItems.Add("Select All", delegate { SelectAll(); });
			item.Enabled = m_listView.MultiSelect && m_listView.Items.Count > 0;
			return menu;
		}

		private void SelectAll()
		{
			foreach (ListViewItem item in m_listView.Items)
				item.Selected = true;
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Unsubscribe();
			base.Dispose(disposing);
		}
	}
}
