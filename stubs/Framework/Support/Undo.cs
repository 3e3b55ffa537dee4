// Stand-in for the host application's framework: undo/redo (undo manager, undoable actions, element removal).
// Plain in-memory replacement, not the real host.
using System;
using System.Collections.Generic;
using Syrofen.Domain;
using Syrofen.Framework.Application;
using Syrofen.Support.Support;

namespace Syrofen.Framework.Support
{
	public interface IUndoableAction
	{
		void Undo();
		void Redo();
	}

	public delegate void UndoChangeHandler(object sender, UndoChangedEventArgs e);

	public class UndoChangedEventArgs : EventArgs
	{
	}

	public class DelegateUndoableAction : IUndoableAction
	{
		private readonly Action m_undo;
		private readonly Action m_redo;

		public DelegateUndoableAction(Action undo, Action redo)
		{
			m_undo = undo;
			m_redo = redo;
		}

		public void Undo()
		{
			m_undo();
		}

		public void Redo()
		{
			m_redo();
		}
	}

	public class UndoManager
	{
		private readonly Stack<IUndoableAction> m_undoStack = new Stack<IUndoableAction>();
		private readonly Stack<IUndoableAction> m_redoStack = new Stack<IUndoableAction>();
		private bool m_busy;

		public event UndoChangeHandler UndoChanged;

		public bool CanUndo
		{
			get { return m_undoStack.Count > 0; }
		}

		public bool CanRedo
		{
			get { return m_redoStack.Count > 0; }
		}

		// Records an action that has already been done; the redo list is dropped. Actions added while an undo or
		// redo runs are part of it and are not recorded.
		public void Add(IUndoableAction action)
		{
			if (action == null || m_busy)
				return;
			m_undoStack.Push(action);
			m_redoStack.Clear();
			OnUndoChanged();
		}

		public void Undo()
		{
			if (!CanUndo)
				return;
			IUndoableAction action = m_undoStack.Pop();
			Run(action.Undo);
			m_redoStack.Push(action);
			OnUndoChanged();
		}

		public void Redo()
		{
			if (!CanRedo)
				return;
			IUndoableAction action = m_redoStack.Pop();
			Run(action.Redo);
			m_undoStack.Push(action);
			OnUndoChanged();
		}

		private void Run(Action step)
		{
			m_busy = true;
			try
			{
				step();
			}
			finally
			{
				m_busy = false;
			}
		}

		private void OnUndoChanged()
		{
			UndoChangeHandler handler = UndoChanged;
			if (handler != null)
				handler(this, new UndoChangedEventArgs());
		}
	}

	// Removes domain elements so that the removal can be undone (the elements come back with their ids and values).
	public class UndoableDomainElementRemoveAction : IUndoableAction
	{
		protected HmIDCollection m_elementids;
		protected IModelingElementManager m_manager;
		private readonly int m_elementTypeId;
		private readonly DomainElementEventChannel m_channel;
		private readonly IDomainProject m_project;
		private readonly List<object> m_snapshots = new List<object>();

		public UndoableDomainElementRemoveAction(int elementTypeID, IModelingElementManager manager,
			DomainElementEventChannel channel, IDomainProject project, HmIDCollection elementIds)
		{
			m_elementTypeId = elementTypeID;
			m_manager = manager;
			m_channel = channel;
			m_project = project;
			m_elementids = elementIds;
		}

		public void DoAction(UndoManager undoManager)
		{
			RemoveElements();
			DoActionComplete();
			if (undoManager != null)
				undoManager.Add(this);
			Notify(ElementChangeType.Removed);
		}

		public void Undo()
		{
			foreach (object snapshot in m_snapshots)
				m_manager.RestoreElement(snapshot);
			UndoActionComplete();
			Notify(ElementChangeType.Added);
		}

		public void Redo()
		{
			RemoveElements();
			RedoActionComplete();
			Notify(ElementChangeType.Removed);
		}

		protected virtual void DoActionComplete()
		{
		}

		protected virtual void UndoActionComplete()
		{
		}

		protected virtual void RedoActionComplete()
		{
		}

		private void RemoveElements()
		{
			m_snapshots.Clear();
			for (int i = 0; i < m_elementids.Count; i++)
			{
				int id = m_elementids[i];
				if (!m_manager.Exists(id))
					continue;
				m_snapshots.Add(m_manager.CaptureElement(id));
				m_manager.Delete(id);
			}
		}

		private void Notify(ElementChangeType type)
		{
			if (m_channel != null)
				m_channel.NotifyElementsChanged(this, m_project, m_elementTypeId, type);
		}
	}
}
