// Stand-in for the host application's framework: Syrofen.Framework.Adapting editor-model bases (domain element lists and collection tables). Plain in-memory replacement, not the real host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Syrofen.Domain;
using Syrofen.Framework.Application;
using Syrofen.Framework.Manager;
using Syrofen.Framework.Support;
using Syrofen.Support.Support;

namespace Syrofen.Framework.Adapting
{
	/// <summary>Common part of the editor models: an ordered list of element ids (rows), the current position,
	/// the field definitions and the change events.</summary>
	public abstract class ElementEditorModelBase : IElementEditorModel, IFieldDefinitionHost
	{
		private readonly string m_name;
		private readonly NumericPresentationManager m_npm;
		private readonly FieldDefinitionCollection m_fieldDefinitions = new FieldDefinitionCollection();
		private List<int> m_rowIds = new List<int>();
		private int m_position = -1;
		private IFieldDefinition m_sortField;
		private bool m_sortAscending = true;

		protected ElementEditorModelBase(string name, NumericPresentationManager npm)
		{
			m_name = name;
			m_npm = npm;
		}

		public event PositionChangeHandler PositionChanged;
		public event ItemsChangedEventHandler ItemsChanged;
		public event FormatChangeHandler FormatChanged;

		public string Name { get { return m_name; } }
		public NumericPresentationManager NumericPresentationManager { get { return m_npm; } }
		public FieldDefinitionCollection FieldDefinitions { get { return m_fieldDefinitions; } }
		public int Count { get { return m_rowIds.Count; } }

		public virtual int Position
		{
			get { return m_position; }
			set
			{
				int p = Math.Max(-1, Math.Min(value, Count - 1));
				if (p == m_position) return;
				m_position = p;
				OnPositionChanged(new PositionEventArgs(p));
			}
		}

		public int ElementId { get { return ElementIdAt(Position); } }

		public int ElementIdAt(int position)
		{
			return position >= 0 && position < m_rowIds.Count ? m_rowIds[position] : -1;
		}

		public int IndexOfElementId(int id) { return m_rowIds.IndexOf(id); }

		public IFieldDefinition FieldDefinitionNamed(string name) { return m_fieldDefinitions.Named(name); }

		public IBindingFieldDefinition BindingFieldDefinitionNamed(string name)
		{
			return m_fieldDefinitions.Named(name) as IBindingFieldDefinition;
		}

		public virtual bool AllowNew { get { return true; } }
		public virtual bool AllowEdit { get { return true; } }
		public virtual bool AllowRemove { get { return true; } }

		/// <summary>Run by Commit of a collection table model: writes the collection back to its owner element.</summary>
		internal Action CommitAction { get; set; }

		internal void SetSort(IFieldDefinition fieldDefinition, bool ascending)
		{
			m_sortField = fieldDefinition;
			m_sortAscending = ascending;
			ApplySortFilter();
			OnItemsChanged(new ItemsChangedEventArgs(ItemChangeType.ChangeAll));
		}

		/// <summary>Re-orders the rows by the sort set with Sort, keeping the current element selected.</summary>
		public virtual void ApplySortFilter()
		{
			SetRowIds(new List<int>(m_rowIds), false);
		}

		public virtual void Dispose()
		{
			CommitAction = null;
			PositionChanged = null;
			ItemsChanged = null;
			FormatChanged = null;
		}

		protected void OnPositionChanged(PositionEventArgs e)
		{
			if (PositionChanged != null) PositionChanged(this, e);
		}

		protected void OnItemsChanged(ItemsChangedEventArgs e)
		{
			if (ItemsChanged != null) ItemsChanged(this, e);
		}

		protected void OnFormatChanged(FormatChangeEventArgs e)
		{
			if (FormatChanged != null) FormatChanged(this, e);
		}

		/// <summary>Replaces the row ids (sorted when a sort is set); the current element stays selected when it is still
		/// there, else the position is kept within range. PositionChanged is raised when the current element changed.</summary>
		protected void SetRowIds(IEnumerable<int> ids, bool selectFirst)
		{
			int current = ElementId;
			List<int> list = ids == null ? new List<int>() : new List<int>(ids);
			FieldDefinitionBase sort = m_sortField as FieldDefinitionBase;
			if (sort != null)
			{
				Dictionary<int, object> keys = new Dictionary<int, object>();
				foreach (int id in list) keys[id] = sort.ValueForId(id);
				list = (m_sortAscending ? list.OrderBy(id => keys[id], Comparer<object>.Create(ValueText.Compare))
					: list.OrderByDescending(id => keys[id], Comparer<object>.Create(ValueText.Compare))).ToList();
			}
			m_rowIds = list;
			int p = current >= 0 ? list.IndexOf(current) : -1;
			if (p < 0) p = Math.Min(m_position, list.Count - 1);
			if (p < 0 && selectFirst && list.Count > 0) p = 0;
			if (p != m_position || ElementIdAt(p) != current)
			{
				m_position = p;
				OnPositionChanged(new PositionEventArgs(p));
			}
		}

		void IFieldDefinitionHost.NotifyValueWritten(IFieldDefinition fd, int elementId)
		{
			OnItemsChanged(new ItemsChangedEventArgs(ItemChangeType.ItemChanged));
		}
	}

	/// <summary>Editor model over the elements of one modeling-element manager (one row per element).</summary>
	public class DomainElementEditorModelBase : ElementEditorModelBase
	{
		protected IModelingElementManager m_manager;
		private readonly int m_elementTypeId;
		private readonly DomainElementEventChannel m_channel;
		private readonly UndoManager m_undoManager;
		private readonly IDomainProject m_project;

		public DomainElementEditorModelBase(string name, int elementTypeID, IModelingElementManager manager, NumericPresentationManager npm,
			DomainElementEventChannel channel, UndoManager undoManager, IDomainProject project)
			: base(name, npm)
		{
			m_manager = manager;
			m_elementTypeId = elementTypeID;
			m_channel = channel;
			m_undoManager = undoManager;
			m_project = project;
			if (m_channel != null) m_channel.ElementsChanged += Channel_ElementsChanged;
			InitializeElementIds();
			InitializeFieldDefinitions();
			if (Position < 0 && Count > 0) SetRowIds(ElementIdsInOrder(), true);
		}

		public IModelingElementManager Manager { get { return m_manager; } }

		/// <summary>Sorts the rows by a field definition's values (null = creation order), keeping the current element.</summary>
		public void Sort(IFieldDefinition fieldDefinition, bool ascending) { SetSort(fieldDefinition, ascending); }
		public int ElementTypeID { get { return m_elementTypeId; } }
		public DomainElementEventChannel DomainElementEventChannel { get { return m_channel; } }
		public UndoManager UndoManager { get { return m_undoManager; } }
		public IDomainProject Project { get { return m_project; } }

		/// <summary>Fills the rows: every element of the manager, in creation order.</summary>
		protected virtual void InitializeElementIds()
		{
			SetRowIds(m_manager.ElementIDs(), true);
		}

		/// <summary>Definitions for the element id and label.</summary>
		protected virtual void InitializeFieldDefinitions()
		{
			IField id = m_manager.ModelingElementField("ElementID");
			if (id != null) FieldDefinitions.Add(new DomainFieldDefinition(this, id, id.Name, 0));
			IField label = m_manager.ModelingElementField("Label");
			if (label != null) FieldDefinitions.Add(new DomainFieldDefinition(this, label, label.Name, DefaultOf(label)));
		}

		internal static object DefaultOf(IField field)
		{
			IEditField ef = field as IEditField;
			return ef != null ? ef.DefaultValue : null;
		}

		/// <summary>Hook for subclasses: sets up a new element (after its label is set).</summary>
		protected virtual void InitializeNewElement(int id) { }
		/// <summary>Hook for subclasses: adjusts a copied element (after its label is set).</summary>
		protected virtual void InitializeCopiedElement(int id) { }

		protected virtual string NextElementLabel()
		{
			return UntitledNameLibrary.NewElementLabel(Name, m_manager);
		}

		/// <summary>Adds a new element (undoable) and selects it; returns its position.</summary>
		public virtual int AddNew()
		{
			string label = NextElementLabel();
			int id = m_manager.Add();
			SetLabel(id, label);
			InitializeNewElement(id);
			RecordCreation(id);
			return Position;
		}

		/// <summary>Copies an element (undoable), labels the copy with the next free label and selects it.</summary>
		public void Copy(int elementId)
		{
			if (elementId < 0 || !m_manager.Exists(elementId)) return;
			string label = NextElementLabel();
			int id = m_manager.Copy(elementId);
			SetLabel(id, label);
			InitializeCopiedElement(id);
			RecordCreation(id);
		}

		/// <summary>Removes the elements at the positions (undoable).</summary>
		public virtual void RemoveIndices(IList indices)
		{
			HmIDCollection ids = ConvertIndicesToIds(indices);
			if (ids.Count == 0) return;
			new UndoableDomainElementRemoveAction(m_elementTypeId, m_manager, m_channel, m_project, ids).DoAction(m_undoManager);
			if (m_channel == null) RefreshElementIds();
		}

		public HmIDCollection ConvertIndicesToIds(IList indices)
		{
			HmIDCollection ids = new HmIDCollection();
			if (indices == null) return ids;
			foreach (object o in indices)
			{
				int id = ElementIdAt(Convert.ToInt32(o));
				if (id >= 0 && !ids.Contains(id)) ids.Add(id);
			}
			return ids;
		}

		/// <summary>Values are written as they are edited; Commit writes back the collection tables being edited and tells everyone that the current element was updated.</summary>
		public virtual int Commit()
		{
			foreach (IFieldDefinition fd in FieldDefinitions)
			{
				CollectionDomainFieldDefinition cfd = fd as CollectionDomainFieldDefinition;
				if (cfd != null) cfd.CommitEditorModel();
			}
			if (m_channel != null) m_channel.NotifyElementsChanged(this, m_project, m_elementTypeId, ElementChangeType.Updated);
			return 0;
		}

		public override void Dispose()
		{
			if (m_channel != null) m_channel.ElementsChanged -= Channel_ElementsChanged;
			base.Dispose();
		}

		/// <summary>Re-reads the element ids (InitializeElementIds) and tells the views.</summary>
		protected void RefreshElementIds()
		{
			InitializeElementIds();
			OnItemsChanged(new ItemsChangedEventArgs(ItemChangeType.ChangeAll));
		}

		private IEnumerable<int> ElementIdsInOrder()
		{
			List<int> ids = new List<int>();
			for (int i = 0; i < Count; i++) ids.Add(ElementIdAt(i));
			return ids;
		}

		private void SetLabel(int id, string label)
		{
			IEditField field = m_manager.ModelingElementField("Label") as IEditField;
			if (field != null) field.SetValue(id, label);
		}

		private void RecordCreation(int id)
		{
			object snapshot = m_manager.CaptureElement(id);
			if (m_undoManager != null)
			{
				m_undoManager.Add(new DelegateUndoableAction(
					delegate
					{
						if (m_manager.Exists(id)) m_manager.Delete(id);
						Notify(ElementChangeType.Removed);
					},
					delegate
					{
						if (!m_manager.Exists(id)) m_manager.RestoreElement(snapshot);
						Notify(ElementChangeType.Added);
					}));
			}
			Notify(ElementChangeType.Added);
			Position = IndexOfElementId(id);
		}

		private void Notify(ElementChangeType type)
		{
			if (m_channel != null) m_channel.NotifyElementsChanged(this, m_project, m_elementTypeId, type);
			else RefreshElementIds();
		}

		private void Channel_ElementsChanged(object sender, DomainElementsChangedEventArgs e)
		{
			if (e.ElementTypeID != m_elementTypeId) return;
			if (m_project != null && e.Project != null && !ReferenceEquals(e.Project, m_project)) return;
			if (e.ElementChangeType == ElementChangeType.Added || e.ElementChangeType == ElementChangeType.Removed) RefreshElementIds();
			else if (!ReferenceEquals(sender, this)) OnItemsChanged(new ItemsChangedEventArgs(ItemChangeType.ChangeAll));
		}
	}

	/// <summary>Domain element editor model for list/table views; remembers the selected element ids.</summary>
	public class SelectableDomainElementTableEditorModelBase : DomainElementEditorModelBase
	{
		private HmIDCollection m_selectedIds = new HmIDCollection();

		public SelectableDomainElementTableEditorModelBase(string name, int elementTypeID, IModelingElementManager manager, NumericPresentationManager npm,
			DomainElementEventChannel channel, UndoManager undoManager, IDomainProject project)
			: base(name, elementTypeID, manager, npm, channel, undoManager, project) { }

		public HmIDCollection SelectedIds
		{
			set { m_selectedIds = value == null ? new HmIDCollection() : new HmIDCollection(value); }
		}
	}

	/// <summary>Table editor model over the rows of a collection field value (row index = element id).</summary>
	public class CollectionElementTableEditorModelBase : ElementEditorModelBase, ITableEditorModel
	{
		private readonly ICollectionFieldListManager m_cflm;
		private readonly IList m_columnDefinitions = new ArrayList();

		public CollectionElementTableEditorModelBase(ICollectionFieldListManager cflm, string name, NumericPresentationManager npm)
			: base(name, npm)
		{
			m_cflm = cflm;
			RefreshRows(true);
			InitializeFieldDefinitions();
			InitializeColumnDefinitions();
		}

		public ICollectionFieldListManager CollectionFieldListManager { get { return m_cflm; } }
		public IList ColumnDefinitions { get { return m_columnDefinitions; } }

		public virtual bool SupportsColumnLabelEditing { get { return false; } }
		public virtual bool SupportsColumnReordering { get { return false; } }
		public virtual bool SupportsColumnWidthResizing { get { return true; } }
		public virtual bool SupportsRowHeightResizing { get { return false; } }
		public virtual bool SupportsRowReordering { get { return false; } }
		public virtual bool SupportsSorting { get { return false; } }

		/// <summary>Hook for subclasses: adds the field definitions of the collection's sub-fields.</summary>
		protected virtual void InitializeFieldDefinitions() { }

		/// <summary>One column per field definition.</summary>
		protected virtual void InitializeColumnDefinitions()
		{
			foreach (IFieldDefinition fd in FieldDefinitions) m_columnDefinitions.Add(new ColumnDefinition(fd, 15));
		}

		/// <summary>Appends a row and selects it; returns its position.</summary>
		public virtual int AddNew()
		{
			int row = m_cflm.Add();
			RefreshRows(false);
			OnItemsChanged(new ItemsChangedEventArgs(ItemChangeType.ItemAdded));
			Position = row;
			return row;
		}

		/// <summary>Removes the rows at the positions.</summary>
		public virtual void RemoveIndices(IList indices)
		{
			if (indices == null || indices.Count == 0) return;
			List<int> rows = new List<int>();
			foreach (object o in indices) rows.Add(Convert.ToInt32(o));
			foreach (int row in rows.Distinct().OrderByDescending(r => r))
			{
				if (row >= 0 && row < m_cflm.Count) m_cflm.RemoveAt(row);
			}
			RefreshRows(false);
			OnItemsChanged(new ItemsChangedEventArgs(ItemChangeType.ItemIndicesRemoved));
		}

		/// <summary>Writes the collection back to its owner element when this model came from a CollectionDomainFieldDefinition.</summary>
		public virtual int Commit()
		{
			if (CommitAction != null) CommitAction();
			return 0;
		}

		/// <summary>Re-reads the rows of the collection.</summary>
		public override void ApplySortFilter()
		{
			RefreshRows(false);
		}

		private void RefreshRows(bool selectFirst)
		{
			SetRowIds(Enumerable.Range(0, m_cflm == null ? 0 : m_cflm.Count), selectFirst);
		}
	}

	public class SelectableCollectionElementTableEditorModelBase : CollectionElementTableEditorModelBase
	{
		public SelectableCollectionElementTableEditorModelBase(ICollectionFieldListManager cflm, string name, NumericPresentationManager npm)
			: base(cflm, name, npm) { }
	}
}
