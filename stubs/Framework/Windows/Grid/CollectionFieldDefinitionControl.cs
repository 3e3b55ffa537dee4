// Stand-in for the host application's framework: CollectionFieldDefinitionControl (a FlexGridControl on the current element's collection). Plain in-memory replacement, not the real host.
using System;
using System.Drawing;
using System.Windows.Forms;
using Syrofen.Framework.Adapting;

namespace Syrofen.Framework.Windows.Forms.Grid.Components
{
	public class CollectionFieldDefinitionControl : UserControl
	{
		private readonly FlexGridControl m_flexGrid = new FlexGridControl();
		private readonly Label m_noCollection = new Label();
		private CollectionDomainFieldDefinition m_fieldDefinition;
		private ITableEditorModel m_tableModel;

		public CollectionFieldDefinitionControl()
		{
			m_flexGrid.Dock = DockStyle.Fill;
			m_noCollection.Dock = DockStyle.Fill;
			m_noCollection.TextAlign = ContentAlignment.MiddleCenter;
			m_noCollection.Text = "<No Collection>";
			Controls.Add(m_flexGrid);
			Controls.Add(m_noCollection);
			ShowCollection(false);
		}

		public CollectionDomainFieldDefinition CollectionDomainFieldDefinition
		{
			get { return m_fieldDefinition; }
			set
			{
				if (m_fieldDefinition != null)
					m_fieldDefinition.EditorModelChanged -= FieldDefinition_EditorModelChanged;
				m_fieldDefinition = value;
				if (m_fieldDefinition != null)
					m_fieldDefinition.EditorModelChanged += FieldDefinition_EditorModelChanged;
				Bind(false);
			}
		}

		public string NoCollectionDisplayText
		{
			set { m_noCollection.Text = value; }
		}

		public ITableEditorModel CollectionTableModel
		{
			get { return m_tableModel; }
		}

		public FlexGridControl FlexGridControl
		{
			get { return m_flexGrid; }
		}

		public event PositionChangeHandler PositionChanged;

		// Re-binds to the field definition's current collection and re-reads the grid.
		public void RefeshControls()
		{
			if (!Bind(false))
				m_flexGrid.Rebuild();
		}

		// Writes the edit in progress and commits the collection.
		public void HandleLeave()
		{
			m_flexGrid.EndCellEdit();
			if (m_tableModel != null)
				m_tableModel.Commit();
		}

		public void ForceRefreshBindings()
		{
			Bind(true);
		}

		// Binds the grid to the field definition's editor model; true when the model changed (or force).
		private bool Bind(bool force)
		{
			ITableEditorModel model = m_fieldDefinition == null ? null : m_fieldDefinition.EditorModel;
			if (model == m_tableModel && !force)
				return false;
			if (m_tableModel != null)
				m_tableModel.PositionChanged -= TableModel_PositionChanged;
			m_tableModel = model;
			if (m_tableModel != null)
				m_tableModel.PositionChanged += TableModel_PositionChanged;
			m_flexGrid.TableModel = m_tableModel;
			ShowCollection(m_tableModel != null);
			if (m_tableModel != null)
				OnPositionChanged(m_tableModel.Position);
			return true;
		}

		private void ShowCollection(bool show)
		{
			m_flexGrid.Visible = show;
			m_noCollection.Visible = !show;
		}

		private void FieldDefinition_EditorModelChanged(object sender, EventArgs e)
		{
			Bind(false);
		}

		private void TableModel_PositionChanged(object sender, PositionEventArgs e)
		{
			OnPositionChanged(e.Position);
		}

		private void OnPositionChanged(int position)
		{
			PositionChangeHandler handler = PositionChanged;
			if (handler != null)
				handler(this, new PositionEventArgs(position));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_fieldDefinition != null)
					m_fieldDefinition.EditorModelChanged -= FieldDefinition_EditorModelChanged;
				if (m_tableModel != null)
					m_tableModel.PositionChanged -= TableModel_PositionChanged;
			}
			base.Dispose(disposing);
		}
	}
}
