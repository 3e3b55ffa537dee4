/*
 * Shows and edits the score map for one field in a grid with a toolbar. BindScoreMap picks a score
 * collection kind from the field's data type, gets a table model for it from the control's model,
 * and attaches it to the grid. It then raises RangeUnitsChanged to say which range inputs that
 * kind needs. Toolbar edits change the table and then go through Commit. The table's format
 * changes are passed on through FormatChanged. m_scoreTable and m_boundField hold the current
 * binding that every method reads.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Syrofen.Domain;
using Syrofen.Framework.Support;
using Syrofen.Framework.Windows.Forms.Components;
using Syrofen.Framework.Windows.Forms.Grid.Components;
using Syrofen.Support.Support;

using Syrofen.Water.PipeRenewalPlanner.Application;
using Syrofen.Water.PipeRenewalPlanner.Domain;
using Syrofen.Water.PipeRenewalPlanner.EditorModel.Collections;

namespace Syrofen.Water.PipeRenewalPlanner.UserControls
{
	public delegate void RangeUnitsChangedDelegate(RangeUnitsChangedEventArgs e);

	/// <summary>
	/// Says which range inputs the newly bound map needs: units on the minimum and maximum, the
	/// minimum/maximum pair, the calculate-range control and steps. The values are fixed when the
	/// object is created.
	/// </summary>
	public class RangeUnitsChangedEventArgs : EventArgs
	{
		private bool m_boolMinimumHasUnits;
		private bool m_boolMaximumHasUnits;
		private bool m_boolShowMinMax;
		private bool m_boolShowCalculateRange;
		private bool m_boolShowSteps;

		public RangeUnitsChangedEventArgs(bool minimumHasUnits, bool maximumHasUnits, bool showMinMax, bool showCalculateRange, bool showSteps)
		{
			m_boolMinimumHasUnits = minimumHasUnits;
			m_boolMaximumHasUnits = maximumHasUnits;
			m_boolShowMinMax = showMinMax;
			m_boolShowCalculateRange = showCalculateRange;
			m_boolShowSteps = showSteps;
		}

		public bool MinimumHasUnits { get { return m_boolMinimumHasUnits; } }
		public bool MaximumHasUnits { get { return m_boolMaximumHasUnits; } }
		public bool ShowMinMax { get { return m_boolShowMinMax; } }
		public bool ShowCalculateRange { get { return m_boolShowCalculateRange; } }
		public bool ShowSteps { get { return m_boolShowSteps; } }
	}

	public class ScoreMappingUserControl : SyrofenUserControl
	{
		#region Member Variables
		private FieldDataType m_fieldDataType = FieldDataType.TXT;
		/// <summary>
		/// Field bound by RefreshActiveScoreMap and InitializeBindings; it has to be set before
		/// either is called.
		/// </summary>
		private IDomainField m_selectedField;
		/// <summary>
		/// Field of the last bind, even when it had no collection. A reset compares against it to
		/// decide whether to commit, and Commit passes it to NotifyFormatChanged.
		/// </summary>
		private IField m_boundField;
		/// <summary>
		/// Null when the field has no collection or the control model is not a
		/// ScoreMappingUserControlModel; the toolbar is then disabled.
		/// </summary>
		private ScoreCollectionTableModelBase m_scoreTable;
		private ToolStrip toolStripScoreMap;
		private ToolStripButton toolStripButtonNew;
		private ToolStripButton toolStripButtonDelete;
		private ToolStripButton toolStripButtonInitialize;
		private ToolStripButton toolStripButtonInvert;
		private FlexGridControl flexGridControlScoreMap;
		#endregion

		#region Events
		public event EventHandler FormatChanged;
		public event RangeUnitsChangedDelegate RangeUnitsChanged;
		#endregion

		#region Constructors
		public ScoreMappingUserControl()
		{
			InitializeComponent();
		}
		#endregion

		#region Public Properties
		public FieldDataType FieldDataType
		{
			get { return m_fieldDataType; }
			set { m_fieldDataType = value; }
		}

		public IDomainField SelectedDomainElementField
		{
			get { return m_selectedField; }
			set { m_selectedField = value; }
		}
		#endregion

		#region Public Methods
		/// <summary>Name of the aspect's score collection that scores a field of this kind (null: none).</summary>
		public static string ScoreCollectionName(IField field)
		{
			if (field == null || field is NullDomainField)
				return null;
			// Boolean and date types are matched before the interface checks, so a Boolean field
			// that is also IEnumeratedField still gets BooleanScoreCollection.
			switch (field.FieldDataType)
			{
				case FieldDataType.Boolean:
					return "BooleanScoreCollection";
				case FieldDataType.Date:
				case FieldDataType.DateTime:
					return "DateTimeScoreCollection";
			}
			if (field is IEnumeratedField)
				return "EnumeratedScoreCollection";
			if (field is IReferenceField)
				return "ReferenceScoreCollection";
			// Unitized is checked before integer, so a unitized Int32 field maps to
			// UnitizedScoreCollection. A plain Double field that is not IUnitizedField maps there
			// too.
			if (field is IUnitizedField || field.FieldDataType == FieldDataType.Double || field.FieldDataType == FieldDataType.Float)
				return "UnitizedScoreCollection";
			if (field.FieldDataType == FieldDataType.Int32 || field.FieldDataType == FieldDataType.Int64)
				return "IntegerScoreCollection";
			// Every other type, such as String or General, is scored as text.
			return "TextScoreCollection";
		}

		/// <summary>
		/// Binds the given field without resetting its map.
		/// </summary>
		public void RefreshBindings(IField field)
		{
			BindScoreMap(field, false);
		}

		public void RefreshActiveScoreMap(bool reset)
		{
			BindScoreMap(SelectedDomainElementField, reset);
		}

		public void Commit()
		{
			if (m_scoreTable == null)
				return;
			// Reports a format change for the bound field before committing; does nothing when no
			// table is bound.
			m_scoreTable.NotifyFormatChanged(m_boundField);
			m_scoreTable.Commit();
		}

		public override void RefreshUserControl()
		{
			RefreshBoundControls();
		}
		#endregion

		#region Protected Methods
		/// <summary>Binds the map of the field set before loading, and tells which range controls it needs.</summary>
		protected override void InitializeBindings()
		{
			RefreshBindings(SelectedDomainElementField);
		}

		protected override void InitializeText()
		{
			toolStripButtonNew.Text = TextManager.Current["toolBarButtonNew"];
			toolStripButtonDelete.Text = TextManager.Current["toolBarButtonDelete"];
			toolStripButtonInitialize.Text = TextManager.Current["toolBarButtonInitialize"];
			toolStripButtonInvert.Text = TextManager.Current["toolBarButtonInvert"];
		}

		protected override void RefreshBoundControls()
		{
			// Clearing the model first makes the assignment a change even when m_scoreTable is the
			// same object, so the grid reloads it.
			flexGridControlScoreMap.TableModel = null;
			flexGridControlScoreMap.TableModel = m_scoreTable;
			toolStripScoreMap.Enabled = m_scoreTable != null;
		}
		#endregion

		#region Private Methods
		private ScoreMappingUserControlModel ScoreMappingUserControlModel
		{
			get { return UserControlModel as ScoreMappingUserControlModel; }
		}

		private void BindScoreMap(IField field, bool reset)
		{
			// Detaches the old table so it stops raising FormatChanged into this control once it
			// is replaced.
			if (m_scoreTable != null)
				m_scoreTable.FormatChanged -= new FormatChangeHandler(ScoreTable_FormatChanged);
			m_scoreTable = null;
			string name = ScoreCollectionName(field);
			if (name != null && ScoreMappingUserControlModel != null)
			{
				m_scoreTable = ScoreMappingUserControlModel.NewColorMappingTableEditorModel(name, field);
				// Sets the numeric format from the field, then gives enumerated and reference
				// tables their typed field.
				m_scoreTable.SetDynamicNumericFormatting(field);
				if (m_scoreTable is EnumeratedScoreCollectionTableModel)
					((EnumeratedScoreCollectionTableModel)m_scoreTable).EnumeratedField = field as IEnumeratedField;
				if (m_scoreTable is ReferenceScoreCollectionTableModel)
					((ReferenceScoreCollectionTableModel)m_scoreTable).ReferenceField = field as IReferenceField;
				if (reset)
					m_scoreTable.ResetElements();
				// A new field starts a new map: the reset reaches the aspect's stored map (the same field again keeps it).
				if (reset && field != m_boundField)
					m_scoreTable.Commit();
				// Subscribing last keeps any events raised by the reset and commit above away from
				// FormatChanged listeners.
				m_scoreTable.FormatChanged += new FormatChangeHandler(ScoreTable_FormatChanged);
			}
			m_boundField = field;
			RefreshBoundControls();

			// For a Double field that is not IUnitizedField, the flags come out as: no units on
			// the limits, min/max shown, calculate range shown, steps shown. For a DateTime field:
			// no units, min/max shown, calculate range shown, no steps.
			bool unitized = name == "UnitizedScoreCollection";
			bool dated = name == "DateTimeScoreCollection";
			if (RangeUnitsChanged != null)
				RangeUnitsChanged(new MainScoreRangeUnitsChangedEventArgs(unitized && field is IUnitizedField, unitized && field is IUnitizedField,
					unitized || dated, unitized || dated, unitized, reset));
		}

		/// <summary>
		/// Passes the table's format change on with this control as sender and empty arguments.
		/// </summary>
		private void ScoreTable_FormatChanged(object sender, FormatChangeEventArgs e)
		{
			if (FormatChanged != null)
				FormatChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Does nothing without a table. Otherwise, after any clicked item, it commits and
		/// refreshes the grid. Delete acts on the grid's selected rows rather than calling the
		/// table directly.
		/// </summary>
		private void toolStripScoreMap_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			if (m_scoreTable == null)
				return;
			if (e.ClickedItem == toolStripButtonNew)
				m_scoreTable.AddNew();
			else if (e.ClickedItem == toolStripButtonDelete)
				flexGridControlScoreMap.DeleteSelectedItems();
			else if (e.ClickedItem == toolStripButtonInitialize)
				ScoreMappingUserControlModel.InitializeScoreMaps(m_scoreTable);
			else if (e.ClickedItem == toolStripButtonInvert)
				m_scoreTable.Invert();
			Commit();
			RefreshBoundControls();
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// ItemClicked sends all four buttons through toolStripScoreMap_ItemClicked; the grid fills
		/// whatever space the toolbar leaves.
		/// </summary>
		private void InitializeComponent()
		{
			this.toolStripScoreMap = new ToolStrip();
			this.toolStripButtonNew = new ToolStripButton();
			this.toolStripButtonDelete = new ToolStripButton();
			this.toolStripButtonInitialize = new ToolStripButton();
			this.toolStripButtonInvert = new ToolStripButton();
			this.flexGridControlScoreMap = new FlexGridControl();
			this.toolStripScoreMap.SuspendLayout();
			this.SuspendLayout();
			this.toolStripScoreMap.GripStyle = ToolStripGripStyle.Hidden;
			this.toolStripScoreMap.Items.AddRange(new ToolStripItem[] {
				this.toolStripButtonNew, this.toolStripButtonDelete, this.toolStripButtonInitialize, this.toolStripButtonInvert });
			this.toolStripScoreMap.Name = "toolStripScoreMap";
			this.toolStripScoreMap.ItemClicked += new ToolStripItemClickedEventHandler(this.toolStripScoreMap_ItemClicked);
			this.flexGridControlScoreMap.Dock = DockStyle.Fill;
			this.flexGridControlScoreMap.Name = "flexGridControlScoreMap";
			this.Controls.Add(this.flexGridControlScoreMap);
			this.Controls.Add(this.toolStripScoreMap);
			this.Name = "ScoreMappingUserControl";
			this.Size = new Size(279, 233);
			this.toolStripScoreMap.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
