/*
 * Backs an editable list of MainScoreAspect support elements; each row holds a label, notes,
 * minimum, maximum, steps, a chosen pipe field and an above-range score. The user picks a field of
 * the pipe element type from a cached, sorted choice list. SelectedDomainElementField resolves
 * that choice by name against a second cached, filtered field collection. NotifyFormatChanged
 * copies that field's formatter, storage unit and data type into the Minimum and Maximum
 * definitions, and CalculateRange fills Minimum and Maximum from the field's statistics or from a
 * scan of its values. Row deletion runs through an undoable action, and moving the position raises
 * BeforePositionChanged before the base position changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Syrofen.Drawing.Control;
using Syrofen.Framework.Adapting;
using Syrofen.Framework.Application;
using Syrofen.Framework.Manager;
using Syrofen.Framework.Support;
using Syrofen.Support.Support;
using Syrofen.Domain;
using Syrofen.Mapping;
using Syrofen.Mapping.Adapting;
using Syrofen.Support.Units;
using Syrofen.Framework;
using Syrofen.Water.PipeRenewalPlanner.Domain;
using Syrofen.Water.PipeRenewalPlanner.Adapting;

namespace Syrofen.Water.PipeRenewalPlanner.EditorModel
{
		/// <summary>
		/// Besides the base table behaviour, implements IListViewEditorModel with fixed capability
		/// flags: sorting, row label editing and column width resizing are on; check boxes, column
		/// label editing, reordering and row height resizing are off.
		/// </summary>
		public class MainScoreAspectListViewEditorModel : SelectableDomainElementTableEditorModelBase, 					   
			IListViewEditorModel
	{
		#region Constants

		/// <summary>
		/// Element type ID passed to DomainDataSet.DomainElementManager for every pipe lookup in
		/// this class: the choice list, the filtered field collection, range calculation and the
		/// statistics filter for result fields.
		/// </summary>
		private const int PipeElementTypeID = 69;
		/// <summary>
		/// Sentinel element type ID that AvailableFieldsCore compares against before gathering
		/// fields.
		/// </summary>
		private const int IllegalElementTypeID = -1;

		#endregion Constants

		#region Events 

		/// <summary>
		/// Raised by the Position setter with the old position, only when the position actually
		/// changes, and before the base class stores the new value.
		/// </summary>
		public event PositionChangeHandler BeforePositionChanged;

		#endregion Events
		#region Constructors

		/// <summary>
		/// Column definitions are created here rather than in the base initialisation, after the
		/// base constructor has run with the "MainScoreAspect" name and the other shared services.
		/// </summary>
		public MainScoreAspectListViewEditorModel(IModelingElementManager manager, 
			NumericPresentationManager npm, 
			DomainElementEventChannel channel, 
			UndoManager undomanager,
			IDomainProject project) : base("MainScoreAspect", 150, manager, npm, channel, undomanager, project)
		{
			// Looks up the "Label" field definition by name, so field definitions must already
			// exist when the constructor body runs.
			InitializeColumnDefinitions();
		}

		#endregion Constructors

		#region Public Methods

		/// <summary>
		/// Deletes the rows at the given indices as one undoable action registered with
		/// UndoManager; an empty table returns without creating an action.
		/// </summary>
		public override void RemoveIndices(IList aindices)
		{
            if (Count == 0)
            {
                return;
            }

            // Row indices are converted to element IDs before the action is built, so the action
            // works on IDs rather than on table positions.
            MainScoreAspectUndoableDeleteAction deleteAction = 
                new MainScoreAspectUndoableDeleteAction(ElementTypeID, m_manager, DomainElementEventChannel, Project, 
                ConvertIndicesToIds(aindices));

            deleteAction.DoAction(this.UndoManager);
		}
		/// <summary>
		/// Wraps the currently selected field in the matching FieldNameProperties subtype and
		/// stores it as the FieldName value. The interface checks run in order: domain element,
		/// then result, then modeling element, so a field implementing several interfaces gets the
		/// first match. A field matching none stores null.
		/// </summary>
		public void ResetFieldNameProperty()
		{
			IField ifield = SelectedDomainElementField;
			FieldNameProperties fieldname = null;
			if (ifield is IDomainElementField)
			{
				fieldname = new DomainElementFieldNameProperties((IDomainElementField)ifield);
			}
			else if (ifield is IResultField)
			{
				fieldname = new ResultFieldNameProperties((IResultField)ifield);
			}
			else if (ifield is IModelingElementField)
			{
				fieldname = new ModelingElementFieldNameProperties(ifield);
			}

			( (IBindingFieldDefinition)FieldDefinitionNamed("MainScoreAspect_FieldName") ).Value = fieldname;
		}
		/// <summary>
		/// Pushes the selected field's formatting into the Minimum and Maximum definitions so their
		/// values display like the chosen field. FormatChanged is raised first. Each definition
		/// then receives the storage unit, the formatter and the data type, in that order. Nothing
		/// happens when either the formatter or the field is null.
		/// </summary>
		public void NotifyFormatChanged()
		{
			IField field = SelectedDomainElementField;
			NumericFormatter numericformatter = GetNumericFormatter(field);

			if (numericformatter != null && field != null)
			{
				FieldDataType dt = field.FieldDataType;

				OnFormatChanged(new FormatChangeEventArgs(numericformatter));

				// Unitized fields pass their own storage unit index; any other field gets
				// UnitIndex.Unassigned. The same choice is repeated for Maximum below.
				if (field is IUnitizedField)
				{
					( (MainScoreDynamicUnitizedDomainFieldDefinition)FieldDefinitionNamed("MainScoreAspect_Minimum") ).SetFieldStorageUnit(((IUnitizedField)field).StorageUnitIndex, numericformatter);
				}
				else
				{
					( (MainScoreDynamicUnitizedDomainFieldDefinition)FieldDefinitionNamed("MainScoreAspect_Minimum") ).SetFieldStorageUnit(UnitConversionManager.UnitIndex.Unassigned, numericformatter);
				}

				( (MainScoreDynamicUnitizedDomainFieldDefinition)FieldDefinitionNamed("MainScoreAspect_Minimum") ).SetNumericFormatter(numericformatter);
				( (MainScoreDynamicUnitizedDomainFieldDefinition)FieldDefinitionNamed("MainScoreAspect_Minimum") ).SetFieldDataType(dt);

				if (field is IUnitizedField)
				{
					( (MainScoreDynamicUnitizedDomainFieldDefinition)FieldDefinitionNamed("MainScoreAspect_Maximum") ).SetFieldStorageUnit(((IUnitizedField)field).StorageUnitIndex, numericformatter);
				}
				else
				{
					( (MainScoreDynamicUnitizedDomainFieldDefinition)FieldDefinitionNamed("MainScoreAspect_Maximum") ).SetFieldStorageUnit(UnitConversionManager.UnitIndex.Unassigned, numericformatter);
				}

				( (MainScoreDynamicUnitizedDomainFieldDefinition)FieldDefinitionNamed("MainScoreAspect_Maximum") ).SetNumericFormatter(numericformatter);
				( (MainScoreDynamicUnitizedDomainFieldDefinition)FieldDefinitionNamed("MainScoreAspect_Maximum") ).SetFieldDataType(dt);
			}

		}

		/// <summary>
		/// Unitized fields use the formatter named by their field type; the cast assumes such
		/// fields also implement IDomainField. Non-unitized DateTime fields get a new
		/// DateTimeNumericFormatter. Every other case falls back to the "coefficient" formatter,
		/// including a null field or a name lookup that yields null. Example: a non-unitized Int32
		/// field gets "coefficient".
		/// </summary>
		public virtual NumericFormatter GetNumericFormatter(IField field)
		{
			NumericFormatter nf = null;

			if (field != null)
			{
				if (field is IUnitizedField)
				{
					IDomainField domain = (IDomainField)field;
					IFieldType ft = domain.FieldType;

					nf = NumericPresentationManager[ft.NumericFormatterName];
				}
				else if (field.FieldDataType == FieldDataType.DateTime)
				{
					nf = new DateTimeNumericFormatter();
				}

			}

			if (nf == null)
			{
				nf = NumericPresentationManager["coefficient"];
			}

			return nf;
		}
		/// <summary>
		/// Sets Minimum and Maximum to the value range of the field chosen in FieldName, so a field
		/// name must be chosen first. The field is re-resolved through the pipe element manager
		/// rather than taken from SelectedDomainElementField. quick only matters for result fields,
		/// where it selects the estimate instead of the full statistics.
		/// </summary>
		public void CalculateRange(bool quick)
		{
			IDomainElementManager manager = Manager.DomainDataSet.DomainElementManager(PipeElementTypeID);
			FieldNameProperties fieldname = (FieldNameProperties)( ( (IBindingFieldDefinition)FieldDefinitionNamed("MainScoreAspect_FieldName") ).Value );
			IField field = GetField(fieldname, manager);

			double[] results = null;

			// Points an alternative field at the alternative the active scenario uses for that
			// field's alternative type, so the values measured next belong to the active scenario.
			if (field is IAlternativeField)
			{
				int scenarioid = manager.DomainDataSet.ScenarioManager.ActiveScenarioID;
				IAlternativeField alternativefield = (IAlternativeField)field;
				IScenario activescenario =  (IScenario)manager.DomainDataSet.ScenarioManager.Element(scenarioid);
				alternativefield.ActiveAlternativeID = activescenario.AlternativeID( ((IDomainElementField)alternativefield).AlternativeType.Id);

			}

			if (field is IFieldStatistics)
			{

				// Result field statistics are limited to the active scenario and the pipe element
				// type. The statistics are requested as Min then Max, which fixes the order of the
				// returned array.
				if (field is IResultField)
				{
					int activescenarioid = manager.DomainDataSet.ScenarioManager.ActiveScenarioID;
					HmIDCollection elementtypeids = new HmIDCollection(new int[] {PipeElementTypeID});
					StatisticType[] statistics = new StatisticType[] {StatisticType.Min, StatisticType.Max};
					if (quick)
					{
						results = ((IResultFieldStatistics)field).GetStatisticsEstimate(activescenarioid, elementtypeids, statistics, null);
					}
					else
					{
						results = ((IResultFieldStatistics)field).GetStatistics(activescenarioid, elementtypeids, statistics, null);
					}
				}
				else
				{
					// Non-result fields that provide statistics compute Min and Max themselves,
					// with no scenario or element type filter.
					results = ((IFieldStatistics)field).GetStatistics(new StatisticType[] {StatisticType.Min, StatisticType.Max});
				}

			}
			else
			{
				// Fields without statistics support are scanned value by value.
				results = CalculateMinMax(field);
			}

			// Index 0 is the minimum and index 1 the maximum, matching the order requested in
			// every branch.
			double minimum = results[0];
			double maximum = results[1];
			( (IBindingFieldDefinition)FieldDefinitionNamed("MainScoreAspect_Minimum") ).Value = double.IsNaN(minimum) ? 0 : minimum;
			( (IBindingFieldDefinition)FieldDefinitionNamed("MainScoreAspect_Maximum") ).Value = double.IsNaN(maximum) ? 0 : maximum;
		}

		#region IListViewEditorModel Members

		/// <summary>
		/// Gets a value indicating whether this instance supports check boxes.
		/// </summary>
		/// <value><c>true</c> if this instance supports check boxes; otherwise, <c>false</c>.</value>
		public bool SupportsCheckBoxes
		{
			[System.Diagnostics.DebuggerStepThrough]
			get{ return false; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance supports row label editing.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance supports row label editing; otherwise, <c>false</c>.
		/// </value>
		public bool SupportsRowLabelEditing
		{
			[System.Diagnostics.DebuggerStepThrough]
			get{ return true; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance supports column label editing.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance supports column label editing; otherwise, <c>false</c>.
		/// </value>
		public bool SupportsColumnLabelEditing
		{
			[System.Diagnostics.DebuggerStepThrough]
			get{ return false; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance supports column reordering.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance supports column reordering; otherwise, <c>false</c>.
		/// </value>
		public bool SupportsColumnReordering
		{
			[System.Diagnostics.DebuggerStepThrough]
			get{ return false; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance supports column width resizing.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance supports column width resizing; otherwise, <c>false</c>.
		/// </value>
		public bool SupportsColumnWidthResizing
		{
			[System.Diagnostics.DebuggerStepThrough]
			get{ return true; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance supports row height resizing.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance supports row height resizing; otherwise, <c>false</c>.
		/// </value>
		public bool SupportsRowHeightResizing
		{
			[System.Diagnostics.DebuggerStepThrough]
			get{ return false; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance supports row reordering.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance supports row reordering; otherwise, <c>false</c>.
		/// </value>
		public bool SupportsRowReordering
		{
			[System.Diagnostics.DebuggerStepThrough]
			get{ return false; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance supports sorting.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance supports sorting; otherwise, <c>false</c>.
		/// </value>
		public bool SupportsSorting
		{
			[System.Diagnostics.DebuggerStepThrough]
			get{ return true; }
		}

		/// <summary>
		/// Gets the current collection of display configuration for the columns.
		/// </summary>
		/// <value>The column definitions.</value>
		public IList ColumnDefinitions
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{ 
				// Created lazily, so the constructor's InitializeColumnDefinitions can add to it
				// without prior setup.
				if (m_listColumnDefinitions == null) m_listColumnDefinitions = new System.Collections.ArrayList();
				return m_listColumnDefinitions; 
			}
		}

		/// <summary>
		/// Gets a value indicating whether the check box is checked for a specified position.
		/// </summary>
		/// <param name="aposition">The position.</param>
		/// <returns>
		/// 	<c>true</c> if the check box is checked for position; otherwise, <c>false</c>.
		/// </returns>
		public bool GetCheckedAt(int aposition)
		{
			return false;
		}

		/// <summary>
		/// Gets the index of the image for the row item at the specified position.
		/// </summary>
		/// <param name="aposition">The position.</param>
		/// <returns>The index of the image for the row item at the specified position.</returns>
		public int GetIndexOfImageAt(int aposition)
		{
			return 0;
		}

		/// <summary>
		/// Sets a value indicating whether the check box is checked for a specified position.
		/// </summary>
		/// <param name="aposition">The position.</param>
		/// <param name="aboolchecked">if set to <c>true</c> [aboolchecked].</param>
		/// <returns>True if successfully set; False otherwise.</returns>
		public bool SetCheckedAt(int aposition, bool aboolchecked)
		{
			// Check boxes are unsupported, so every row reports unchecked and setting a check
			// state reports failure.
			return false;
		}

		/// <summary>
		/// Writes the label through the Label positioning field definition at the given row, and
		/// always reports success.
		/// </summary>
		public bool SetRowLabelAt(int aposition, string alabel)
		{
			IPositioningFieldDefinition pfd = FieldDefinitionNamed("Label") as IPositioningFieldDefinition;

			pfd.SetValueAt(aposition, alabel);

			return true;
		}

		/// <summary>
		/// Converts the row index to an element ID and reads the Label modeling field straight from
		/// the manager, not through the field definition.
		/// </summary>
		public string GetRowLabelAt(int aindex)
		{
			IField ifield = Manager.ModelingElementField("Label");

			return (string)ifield.GetValue(ElementIdAt(aindex));
		}

		#endregion

		#endregion Public Methods
		#region Properties

		/// <summary>
		/// Gets or sets the position.
		/// </summary>
		/// <value>The position.</value>
		public override int Position
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return base.Position;
			}
			[System.Diagnostics.DebuggerStepThrough]
			set
			{ 
				// The comparison runs while the base class still holds the old position, so
				// handlers receive and can inspect the row being left.
				if (Position != value) OnBeforePositionChanged(Position);

				base.Position = value; 
			}
		}

		public override bool AllowNew
		{ 
			get{ return true; }
		}

		public override bool AllowEdit
		{ 
			get{ return true; }
		}

		public override bool AllowRemove
		{ 
			get{ return true; }
		}

		/// <summary>
		/// Returns a NullDomainField with empty names instead of null in three cases: no row is
		/// selected (Position -1), no field is chosen, or the chosen name is not in the filtered
		/// pipe field collection. Matching is by name only, so if a supported field and a result
		/// field share a name, the supported field wins because it comes first in the collection.
		/// </summary>
		public IField SelectedDomainElementField
		{
			get
			{
				if (Position > -1)
				{
					ChoiceDomainFieldDefinition cfd = ((ChoiceDomainFieldDefinition)FieldDefinitionNamed("MainScoreAspect_FieldName"));
					if (cfd.Value != null)
					{
						string name = ( (FieldNameProperties)cfd.Value ).Name;

						IField df = DomainElementFieldNamed(name);

						if (df == null)
						{
							return new NullDomainField(String.Empty, String.Empty);
						}
						else
						{
							return df;
						}
					}
					else
					{
						return new NullDomainField(String.Empty, String.Empty);
					}

				}
				else return new NullDomainField(String.Empty, String.Empty);
			}
		}
		#endregion Properties

		#region Protected Methods

		protected override string NextElementLabel()
		{
			// New rows get an untitled label built from the localized "MainScoreAspect" text and
			// the element manager.
			return Syrofen.Domain.UntitledNameLibrary.NewElementLabel(TextManager.Current["MainScoreAspect"], Manager);
		}
		/// <summary>
		/// The order of the adds matters: the choice definition is configured through
		/// FieldDefinitions[Count-1] right after it is added. Minimum and Maximum are wrapped in
		/// DynamicUnitizedField and use MainScoreDynamicUnitizedDomainFieldDefinition so
		/// NotifyFormatChanged can change their unit, formatter and type later. They start with the
		/// formatter of the support field's own type.
		/// </summary>
		protected override void InitializeFieldDefinitions()
		{
			IField f = null;

			f = Manager.ModelingElementField("ElementID");
			// ElementID is given a default of 0 instead of the field's edit default.
			FieldDefinitions.Add(new DomainFieldDefinition(this, f, f.Name, 0));

			f = Manager.ModelingElementField("Label");
			FieldDefinitions.Add(new DomainFieldDefinition(this, f, f.Name, ((IEditField)f).DefaultValue));

			f = Manager.ModelingElementField("Notes");
			FieldDefinitions.Add(new DomainFieldDefinition(this, f, f.Name, ((IEditField)f).DefaultValue));

			IField field = SupportElementField("MainScoreAspect_Minimum");
			f = new DynamicUnitizedField((IUnitizedField)field);
			FieldDefinitions.Add(new MainScoreDynamicUnitizedDomainFieldDefinition(this, f, f.Name, ((IEditField)f).DefaultValue, NumericPresentationManager[((IDomainField)f).FieldType.NumericFormatterName]));

			field = SupportElementField("MainScoreAspect_Maximum");
			f = new DynamicUnitizedField((IUnitizedField)field);
			FieldDefinitions.Add(new MainScoreDynamicUnitizedDomainFieldDefinition(this, f, f.Name, ((IEditField)f).DefaultValue, NumericPresentationManager[((IDomainField)f).FieldType.NumericFormatterName]));

			f = SupportElementField("MainScoreAspect_Steps");
			FieldDefinitions.Add(new DomainFieldDefinition(this, f, f.Name, ((IEditField)f).DefaultValue));

			// A pick-only choice: AvailableFields entries supply the display text from Key (the
			// field label) and the stored value from Value (a FieldNameProperties).
			f = new MainScoreAspectFieldNameField("MainScoreAspect_FieldName", Manager.DomainDataSet);
			FieldDefinitions.Add(new ChoiceDomainFieldDefinition(this, f, f.Name, ((IEditField)f).DefaultValue));
			( (ChoiceDomainFieldDefinition)FieldDefinitions[FieldDefinitions.Count-1] ).PickOnly = true;
			(((ChoiceDomainFieldDefinition)FieldDefinitions[FieldDefinitions.Count-1])).ChoiceDisplayMember = "Key";
			(((ChoiceDomainFieldDefinition)FieldDefinitions[FieldDefinitions.Count-1])).ChoiceValueMember = "Value";
			(((ChoiceDomainFieldDefinition)FieldDefinitions[FieldDefinitions.Count-1])).ChoicesDelegate = new ChoicesDelegate( AvailableFields );
			FieldDefinitions[FieldDefinitions.Count-1].ExtraEditCommands.Add( new CommandItem( TextManager.Current["Select"], new SimpleCommand(new CommandDelegate(this.QuickAttributeSelect))));

			// AboveRangeScore uses a plain UnitizedDomainFieldDefinition, so NotifyFormatChanged
			// never retargets its formatting.
			f = SupportElementField("MainScoreAspect_AboveRangeScore");
			FieldDefinitions.Add(new UnitizedDomainFieldDefinition(this, f, f.Name, ((IEditField)f).DefaultValue, NumericPresentationManager[((IDomainField)f).FieldType.NumericFormatterName]));
		}
		#endregion Protected Methods

		#region Private Methods

		private void OnBeforePositionChanged(int position)
		{
			if (BeforePositionChanged != null) BeforePositionChanged( this,  new PositionEventArgs(position));
		}
		/// <summary>
		/// Assumes Manager is an ISupportElementManager; the cast throws otherwise.
		/// </summary>
		private IField SupportElementField(string fieldName)
		{
			return( (ISupportElementManager)Manager ).SupportElementField(fieldName);
		}
		private void InitializeColumnDefinitions()
		{
			ColumnDefinitions.Add(new ColumnDefinition( FieldDefinitionNamed("Label"), 25));
		}
		/// <summary>
		/// Linear search of the filtered pipe field collection; the first field with an exactly
		/// equal name is returned, and null if none matches.
		/// </summary>
		private IField DomainElementFieldNamed(string name)
		{
			IEnumerable aenum = AvailableFieldsCore(null, Position);

			foreach (IField field in aenum)
			{
				if (field.Name == name)
				{
					return field;
				}
			}
			return null;
		}
		/// <summary>
		/// Builds the pipe field collection once and caches it; nothing in this class resets the
		/// cache. Supported fields come first, then result fields. Only Boolean, Date, DateTime,
		/// Double, Float, General, Int32 and Int64 fields are kept. Unlike AvailableFields, this
		/// collection also keeps Date fields and the ElementID and Label fields.
		/// </summary>
		private FieldCollection AvailableFieldsCore(IFieldDefinition fielddef, int position)
		{
			if (m_listPipeFields == null)
			{
				m_listPipeFields = new FieldCollection();
				FieldCollection filteredfields = new FieldCollection();

				int elementtypeid = PipeElementTypeID;

				if (elementtypeid == IllegalElementTypeID) return new FieldCollection();
				filteredfields = Manager.DomainDataSet.DomainElementManager(elementtypeid).SupportedFields();
				filteredfields.AddRange(Manager.DomainDataSet.DomainElementManager(elementtypeid).SupportedResultFields());

				for (int i = 0; i < filteredfields.Count; i++)
				{
					IField field = filteredfields[i];

					switch (field.FieldDataType)
					{
						case FieldDataType.Boolean:
						case FieldDataType.Date:
						case FieldDataType.DateTime:
						case FieldDataType.Double:
						case FieldDataType.Float:
						case FieldDataType.General:
						case FieldDataType.Int32:
						case FieldDataType.Int64:
							m_listPipeFields.Add(field);

							break;
					}
				}
			}

			return m_listPipeFields;
		}
		private double[] CalculateMinMax(IField afield)
		{
			double alowvalue = 0.0;
			double ahighvalue = 0.0;
			double[] results = new double[2];
			IDictionary values = afield.GetValues();
			IDictionaryEnumerator enumerator = values.GetEnumerator();

			if (enumerator.MoveNext())
			{
				double first = (afield.FieldDataType == Syrofen.Support.Support.FieldDataType.DateTime) ? ((DateTime)(enumerator.Value)).ToOADate() : Convert.ToDouble((enumerator.Value), CultureInfo.CurrentCulture);
				ahighvalue = first;
				alowvalue = first;

				while (enumerator.MoveNext())
				{
					double newvalue = (afield.FieldDataType == Syrofen.Support.Support.FieldDataType.DateTime) ? ((DateTime)(enumerator.Value)).ToOADate() : Convert.ToDouble((enumerator.Value), CultureInfo.CurrentCulture);
					if (newvalue < alowvalue)
					{
						alowvalue = newvalue;
					}
					else if (newvalue > ahighvalue)
					{
						ahighvalue = newvalue;
					}
				}
			}
			results[0] = alowvalue;
			results[1] = ahighvalue;

			return results;
		}
		/// <summary>
		/// Dispatches on the properties' field type. Domain element fields are looked up by name
		/// plus alternative type name, result fields by name plus record type name, and anything
		/// else as a modeling element field by name. The casts expect the subclass that
		/// AvailableFields and ResetFieldNameProperty build for each kind.
		/// </summary>
		private IField GetField(FieldNameProperties afieldName, IDomainElementManager pipeManager)
		{
			string fieldname = afieldName.Name;
			IField field = null;
			switch (afieldName.FieldType)
			{
				case FieldType.DomainElement:
				{
					string alternativetypename = ((DomainElementFieldNameProperties)afieldName).AlternativeTypeName;
					field = pipeManager.DomainElementField(fieldname, alternativetypename);
					break;
				}
				case FieldType.Result:
				{
					string recordtypename = ((ResultFieldNameProperties)afieldName).RecordTypeName;
					field = pipeManager.ResultField(fieldname, recordtypename);
					break;
				}
				default:
				{
					field = pipeManager.ModelingElementField(fieldname);
					break;
				}
			}
			return field;
		}
		/// <summary>
		/// Supplies the FieldName choices and caches them after the first call. ElementID and Label
		/// are excluded. The type filter matches AvailableFieldsCore except that Date is left out.
		/// Fields that are not domain element, result or modeling element fields are dropped. Each
		/// entry pairs the properties' label with the properties object.
		/// </summary>
		private IList AvailableFields(IFieldDefinition fd, int id)
		{
			if (m_listAvailableFields == null)
			{
				IDomainElementManager pipeManager = Manager.DomainDataSet.DomainElementManager(PipeElementTypeID);

				FieldCollection fields = pipeManager.SupportedFields();
				fields.AddRange(pipeManager.SupportedResultFields());

				IList ilist = new System.Collections.ArrayList(fields.Count);

				for (int i = 0; i < fields.Count; i++)
				{
					IField field = fields[i];

					if (field.Name != "ElementID" && field.Name != "Label")
					{
						FieldNameProperties fieldproperties = null;

						switch (field.FieldDataType)
						{
							case FieldDataType.Boolean:
							case FieldDataType.DateTime:
							case FieldDataType.Double:
							case FieldDataType.Float:
							case FieldDataType.General:
							case FieldDataType.Int32:
							case FieldDataType.Int64:

								if (field is IDomainElementField)
								{
									fieldproperties = new DomainElementFieldNameProperties((IDomainElementField)field);
								}
								else if (field is IResultField)
								{
									fieldproperties = new ResultFieldNameProperties((IResultField)field);
								}
								else if (field is IModelingElementField)
								{
									fieldproperties = new ModelingElementFieldNameProperties(field);
								}

								break;
						}

						if (fieldproperties != null)
						{
							ilist.Add(new DictionaryEntryEx(fieldproperties.Label, fieldproperties));
						}
					}
				}

				( (System.Collections.ArrayList)ilist ).Sort(new StringKeyDictionaryEntryExComparer());
				m_listAvailableFields = ilist;
			}

			return m_listAvailableFields;
		}
		private void QuickAttributeSelect()
		{
		}

		#endregion Private Methods

		#region Private Member Variables

		/// <summary>
		/// Lazily created list behind ColumnDefinitions.
		/// </summary>
		IList m_listColumnDefinitions;
		/// <summary>
		/// Cached, sorted choice entries for the FieldName definition.
		/// </summary>
		IList m_listAvailableFields;
		/// <summary>
		/// Cached filtered pipe fields used by the name lookups in SelectedDomainElementField.
		/// </summary>
		FieldCollection m_listPipeFields;

		#endregion Private Member Variables
	}
}
