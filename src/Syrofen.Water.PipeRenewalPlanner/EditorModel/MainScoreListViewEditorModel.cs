/*
 * Provides the editor model for MainScore elements shown in a list view with a single Label
 * column. Each element's properties are exposed as field definitions built in
 * InitializeFieldDefinitions, and some of them get dropdown choices and a read-only rule through
 * delegates. New elements are seeded with four aspect summary rows, and copied elements have their
 * representative scenario reset to 0. Each public Calculate...Range method reads a scenario ID
 * from a fixed row of the aspect summary collection and makes that scenario active while it
 * computes a minimum and maximum. It writes that pair into the element's matching minimum/maximum
 * fields, calls Commit, and restores the previously active scenario in a finally block.
 */
using System;
using System.Collections;
using System.Globalization;

namespace Syrofen.Water.PipeRenewalPlanner.EditorModel {
	using Support = Syrofen.Support.Support;
	using Domain = Syrofen.Domain;

	/// <summary>
	/// Binds MainScore domain elements to a list view: rows are elements, row labels come from the
	/// Label field, and every other property is reached through the field definitions registered on
	/// the base class.
	/// </summary>
	public class MainScoreListViewEditorModel : Framework.Adapting.DomainElementEditorModelBase, Framework.Adapting.IListViewEditorModel  {
		#region Member Variables

		/// <summary>
		/// Column list for the list view, created lazily by ColumnDefinitions; after construction
		/// it holds the one Label column added by InitializeColumnDefinitions.
		/// </summary>
		private IList m_listColumnDefinitions;

		#endregion

		#region Constructors

		/// <summary>
		/// Passes "MainScore" as the element name to the base class together with the element type
		/// and the shared managers, event channel, undo manager and project.
		/// </summary>
		public MainScoreListViewEditorModel(int elementTypeID, Domain.IModelingElementManager manager, Framework.Manager.NumericPresentationManager npm, Framework.Support.DomainElementEventChannel channel, Framework.Support.UndoManager undomanager, Framework.Application.IDomainProject project)
			: base("MainScore", elementTypeID, manager, npm, channel, undomanager, project) {
			
			// Runs after the base constructor and looks up the "Label" field definition by name,
			// so that definition has to be resolvable at this point or the column is built around
			// a null definition.
			InitializeColumnDefinitions();
		}

		#endregion

		#region IDisposable Implementation

		/// <summary>
		/// Holds nothing of its own to release; disposal is left entirely to the base class.
		/// </summary>
		public override void Dispose() {
			base.Dispose();
		}

		#endregion

		#region IListViewEditorModel Implementation

		/// <summary>
		/// Checkboxes are not supported (see SupportsCheckBoxes), so every row reports unchecked
		/// regardless of position.
		/// </summary>
		public bool GetCheckedAt(int aposition) {
			return false;
		}

		/// <summary>
		/// Every row uses image index 0; no per-row image is chosen.
		/// </summary>
		public int GetIndexOfImageAt(int aposition) {
			return 0;
		}

		/// <summary>
		/// Ignores the requested state and returns false to report that no checkbox was changed.
		/// </summary>
		public bool SetCheckedAt(int aposition, bool aboolchecked) {
			return false;
		}

		/// <summary>
		/// Row label edits go through the same Label field definition used for display, so an edit
		/// in the list view is written straight into the element's Label field at that row
		/// position.
		/// </summary>
		public bool SetRowLabelAt(int aposition, string alabel) {
			Framework.Adapting.IPositioningFieldDefinition fd = FieldDefinitionNamed("Label") as Framework.Adapting.IPositioningFieldDefinition;
			// Stores the new label at the row position; the method then reports success
			// unconditionally because SetValueAt returns nothing to check.
			fd.SetValueAt(aposition, alabel);

			return true;
		}

		/// <summary>
		/// Reads the label through the positioning Label definition; because of the "as string"
		/// cast, a non-string stored value comes back as null rather than throwing.
		/// </summary>
		public string GetRowLabelAt(int aindex) {
			Framework.Adapting.IPositioningFieldDefinition fd = FieldDefinitionNamed("Label") as Framework.Adapting.IPositioningFieldDefinition;
			return fd.GetValueAt(aindex) as string;
		}

		/// <summary>
		/// New, edit and remove are all permitted for MainScore rows; these three overrides only
		/// answer the base class's questions and enforce nothing themselves.
		/// </summary>
		public override bool AllowNew {
			get {
				return true;
			}
		}

		public override bool AllowEdit {
			get {
				return true;
			}
		}

		public override bool AllowRemove {
			get {
				return true;
			}
		}

		/// <summary>
		/// Pairs with GetCheckedAt and SetCheckedAt, which therefore never see a real checkbox
		/// state.
		/// </summary>
		public bool SupportsCheckBoxes {
			get {
				return false;
			}
		}

		/// <summary>
		/// Enables in-place label editing, which is routed to SetRowLabelAt above.
		/// </summary>
		public bool SupportsRowLabelEditing {
			get {
				return true;
			}
		}

		#endregion

		#region ITableEditorModel Implementation

		/// <summary>
		/// Lazily creates the list on first access, so callers, including the constructor, always
		/// get a non-null list; the list is shared and callers add to it directly.
		/// </summary>
		public IList ColumnDefinitions {
			get {
				if (m_listColumnDefinitions == null) {
					m_listColumnDefinitions = new ArrayList();
				}
				return m_listColumnDefinitions;
			}
		}

		/// <summary>
		/// Of the table capabilities below, only column width resizing is enabled; column labels,
		/// column order, row height, row order and sorting are all fixed.
		/// </summary>
		public bool SupportsColumnLabelEditing {
			get {
				return false;
			}
		}

		public bool SupportsColumnReordering {
			get {
				return false;
			}
		}

		public bool SupportsColumnWidthResizing {
			get {
				return true;
			}
		}

		public bool SupportsRowHeightResizing {
			get {
				return false;
			}
		}

		public bool SupportsRowReordering {
			get {
				return false;
			}
		}

		public bool SupportsSorting {
			get {
				return false;
			}
		}

		#endregion

		#region Overriden Methods

		/// <summary>
		/// Clears the copied element's representative scenario to 0, the same value the "none"
		/// choice in GetRepresentativeScenarios carries, so a copy starts without a representative
		/// scenario instead of sharing the source's.
		/// </summary>
		protected override void InitializeCopiedElement(int id) {
			// Wrapping the support field in a ReferenceField gives the same typed access used for
			// this field in InitializeFieldDefinitions.
			Support.IEditField representativeScenarioField = new Domain.ModelingObjects.ReferenceField(Manager.DomainDataSet.FieldManager.SupportElementField("MainScore_RepresentativeScenarioID", "MainScore") as Support.IEditField);

			representativeScenarioField.SetValue(id, 0);

			// The base copy initialization runs after the reset, so whatever it does sees the
			// cleared reference.
			base.InitializeCopiedElement(id);
		}

		/// <summary>
		/// Registers one definition per MainScore property. Order matters in two ways: lines that
		/// use FieldDefinitions[Count - 1] configure whichever definition was added just before
		/// them, and FieldDefinitionNamed lookups elsewhere ("Label", "CriticalitySegmentType")
		/// rely on these names being registered.
		/// </summary>
		protected override void InitializeFieldDefinitions() {
			Support.IField field = null;

			// ElementID gets a literal default of 0 instead of a field default, unlike the other
			// plain definitions.
			field = Manager.ModelingElementField("ElementID");
			FieldDefinitions.Add(new Framework.Adapting.DomainFieldDefinition(this, field, field.Name, 0));

			// This is the definition that SetRowLabelAt, GetRowLabelAt and the Label column all
			// resolve by name.
			field = Manager.ModelingElementField("Label");
			FieldDefinitions.Add(new Framework.Adapting.DomainFieldDefinition(this, field, field.Name, (field as Support.IEditField).DefaultValue));

			field = Manager.ModelingElementField("Notes");
			FieldDefinitions.Add(new Framework.Adapting.DomainFieldDefinition(this, field, field.Name, (field as Support.IEditField).DefaultValue));

			//Representative Scenario:
			field = new Domain.ModelingObjects.ReferenceField(Manager.DomainDataSet.FieldManager.SupportElementField("MainScore_RepresentativeScenarioID", "MainScore") as Support.IEditField);
			// The choice definition is tuned by the following lines: PickOnly limits input to
			// listed entries, Key is shown and Value is stored, and GetRepresentativeScenarios
			// builds the entries each time the choices are needed. Those lines index the last
			// definition, so they must stay directly after this Add.
			FieldDefinitions.Add(new Framework.Adapting.ChoiceDomainFieldDefinition(this, field, field.Name, (field as Support.IEditField).DefaultValue));
			(FieldDefinitions[FieldDefinitions.Count - 1] as Framework.Adapting.ChoiceDomainFieldDefinition).PickOnly = true;
			(FieldDefinitions[FieldDefinitions.Count - 1] as Framework.Adapting.ChoiceDomainFieldDefinition).ChoiceDisplayMember = "Key";
			(FieldDefinitions[FieldDefinitions.Count - 1] as Framework.Adapting.ChoiceDomainFieldDefinition).ChoiceValueMember = "Value";
			(FieldDefinitions[FieldDefinitions.Count - 1] as Framework.Adapting.ChoiceDomainFieldDefinition).ChoicesDelegate = new Framework.Adapting.ChoicesDelegate(GetRepresentativeScenarios);

			//AspectSummaryCollection:
			field = Manager.DomainDataSet.FieldManager.SupportElementField("AspectSummaryCollection", "MainScore");
			// The aspect summary collection gets its own table editor model type and is also given
			// the project and its element identifier format, which the plain collection
			// definitions below do not receive.
			FieldDefinitions.Add(new Adapting.AspectSummaryCollectionFieldDefinition(field.Name, typeof(Collections.AspectSummaryCollectionTableEditorModel),
				this, NumericPresentationManager, field, field.Name, (field as Support.IEditField).DefaultValue, Project, Project.Options.ElementIdentifierFormat));

			//MinimumDiameter:
			field = Manager.DomainDataSet.FieldManager.SupportElementField("MainScore_MinimumDiameter", "MainScore");
			// Picks the numeric formatter by the field type's NumericFormatterName, so the value
			// is shown in the units and format configured for that field type.
			FieldDefinitions.Add(new Framework.Adapting.UnitizedDomainFieldDefinition(this, field, field.Name, (field as Support.IEditField).DefaultValue, NumericPresentationManager[(field as Domain.IDomainField).FieldType.NumericFormatterName]));

			//CapacityScoreType:
			field = Manager.DomainDataSet.FieldManager.SupportElementField("CapacityScoreType", "MainScore");
			// Builds the dropdown for an enumerated field through the factory instead of wiring
			// choices by hand as for the representative scenario.
			FieldDefinitions.Add(Framework.Adapting.ChoiceFieldDefinitionFactory.New(field.Name, this, (Domain.IEnumeratedField)field, true));

			//UseCustomCapacityScale:
			field = Manager.DomainDataSet.FieldManager.SupportElementField("MainScore_UseCustomCapacityScale", "MainScore");
			// Flag field shown as a plain value; it sits before the capacity minimum, maximum and
			// steps definitions it is grouped with.
			FieldDefinitions.Add(new Framework.Adapting.DomainFieldDefinition(this, field, field.Name, (field as Support.IEditField).DefaultValue));

			//CapacityMinimum:
			field = Manager.DomainDataSet.FieldManager.SupportElementField("MainScore_CapacityMinimum", "MainScore");
			// Capacity minimum and maximum are the fields CalculateVelocityRange writes; both use
			// the dynamic unitized definition rather than the plain unitized one used for
			// MinimumDiameter.
			FieldDefinitions.Add(new Mapping.Adapting.DynamicUnitizedDomainFieldDefinition(this, field, field.Name, (field as Support.IEditField).DefaultValue, NumericPresentationManager[(field as Domain.IDomainField).FieldType.NumericFormatterName]));

			//CapacityMaximum:
			field = Manager.DomainDataSet.FieldManager.SupportElementField("MainScore_CapacityMaximum", "MainScore");
			FieldDefinitions.Add(new Mapping.Adapting.DynamicUnitizedDomainFieldDefinition(this, field, field.Name, (field as Support.IEditField).DefaultValue, NumericPresentationManager[(field as Domain.IDomainField).FieldType.NumericFormatterName]));

			//CapacitySteps:
			field = Manager.DomainDataSet.FieldManager.SupportElementField("MainScore_CapacitySteps", "MainScore");
			// Step count is held without unit formatting, unlike the minimum and maximum around
			// it.
			FieldDefinitions.Add(new Framework.Adapting.DomainFieldDefinition(this, field, field.Name, (field as Support.IEditField).DefaultValue));

			//CapacityAboveRangeScore:
			field = Manager.DomainDataSet.FieldManager.SupportElementField("MainScore_CapacityAboveRangeScore", "MainScore");
			FieldDefinitions.Add(new Framework.Adapting.UnitizedDomainFieldDefinition(this, field, field.Name, (field as Support.IEditField).DefaultValue, NumericPresentationManager[(field as Domain.IDomainField).FieldType.NumericFormatterName]));

			//CapacityScoreCollection:
			field = Manager.DomainDataSet.FieldManager.SupportElementField("CapacityScoreCollection", "MainScore");
			// Capacity scores are edited as a nested table through the given collection table
			// editor model type.
			FieldDefinitions.Add(new Framework.Adapting.CollectionDomainFieldDefinition(field.Name, typeof(Collections.CapacityScoreCollectionTableEditorModel),
				this, NumericPresentationManager, field, field.Name, (field as Support.IEditField).DefaultValue));

			//UseCustomCapacityGradientScale:
			field = Manager.DomainDataSet.FieldManager.SupportElementField("MainScore_UseCustomCapacityGradientScale", "MainScore");
			// Flag preceding the gradient collection and gradient range fields.
			FieldDefinitions.Add(new Framework.Adapting.DomainFieldDefinition(this, field, field.Name, (field as Support.IEditField).DefaultValue));

			//CapacityGradientCollection:
			field = Manager.DomainDataSet.FieldManager.SupportElementField("CapacityGradientCollection", "MainScore");
			FieldDefinitions.Add(new Framework.Adapting.CollectionDomainFieldDefinition(field.Name, typeof(Collections.CapacityGradientCollectionTableEditorModel),
				this, NumericPresentationManager, field, field.Name, (field as Support.IEditField).DefaultValue));

			//CapacityGradientMinimum:
			field = Manager.DomainDataSet.FieldManager.SupportElementField("MainScore_CapacityGradientMinimum", "MainScore");
			// Gradient minimum and maximum are the fields CalculateHeadLossGradientRange writes.
			FieldDefinitions.Add(new Mapping.Adapting.DynamicUnitizedDomainFieldDefinition(this, field, field.Name, (field as Support.IEditField).DefaultValue, NumericPresentationManager[(field as Domain.IDomainField).FieldType.NumericFormatterName]));

			//CapacityGradientMaximum:
			field = Manager.DomainDataSet.FieldManager.SupportElementField("MainScore_CapacityGradientMaximum", "MainScore");
			FieldDefinitions.Add(new Mapping.Adapting.DynamicUnitizedDomainFieldDefinition(this, field, field.Name, (field as Support.IEditField).DefaultValue, NumericPresentationManager[(field as Domain.IDomainField).FieldType.NumericFormatterName]));

			//CapacityGradientSteps:
			field = Manager.DomainDataSet.FieldManager.SupportElementField("MainScore_CapacityGradientSteps", "MainScore");
			FieldDefinitions.Add(new Framework.Adapting.DomainFieldDefinition(this, field, field.Name, (field as Support.IEditField).DefaultValue));

			//CapacityGradientAboveRangeScore:
			field = Manager.DomainDataSet.FieldManager.SupportElementField("MainScore_CapacityGradientAboveRangeScore", "MainScore");
			// Unlike the other above-range score fields, which use unitized definitions, this one
			// is registered as a plain definition without a numeric formatter.
			FieldDefinitions.Add(new Framework.Adapting.DomainFieldDefinition(this, field, field.Name, (field as Support.IEditField).DefaultValue));

			//CriticalitySegmentType:
			field = Manager.DomainDataSet.FieldManager.SupportElementField("CriticalitySegmentType", "MainScore");
			// StubLengthReadOnly reads this definition by name to decide whether the stub length
			// can be edited.
			FieldDefinitions.Add(Framework.Adapting.ChoiceFieldDefinitionFactory.New(field.Name, this, (Domain.IEnumeratedField)field, true));

			//IgnoreShortStubsStubLength:
			field = Manager.DomainDataSet.FieldManager.SupportElementField("IgnoreShortStubsType_StubLength", "MainScore");
			FieldDefinitions.Add(new Framework.Adapting.UnitizedDomainFieldDefinition(this, field, field.Name, (field as Support.IEditField).DefaultValue, NumericPresentationManager[(field as Domain.IDomainField).FieldType.NumericFormatterName]));
			// Configures the stub length definition just added; its read-only state is recomputed
			// per element from the segment type, so it becomes read-only whenever that value is
			// above 0.
			FieldDefinitions[FieldDefinitions.Count - 1].ReadOnlyDelegate = new Framework.Adapting.ReadOnlyDelegate(StubLengthReadOnly);

			//UseCustomCriticalityScale:
			field = Manager.DomainDataSet.FieldManager.SupportElementField("MainScore_UseCustomCriticalityScale", "MainScore");
			FieldDefinitions.Add(new Framework.Adapting.DomainFieldDefinition(this, field, field.Name, (field as Support.IEditField).DefaultValue));

			//CriticalityMinimum:
			field = Manager.DomainDataSet.FieldManager.SupportElementField("MainScore_CriticalityMinimum", "MainScore");
			// Criticality minimum and maximum are the fields CalculateCriticalityRange writes.
			FieldDefinitions.Add(new Mapping.Adapting.DynamicUnitizedDomainFieldDefinition(this, field, field.Name, (field as Support.IEditField).DefaultValue, NumericPresentationManager[(field as Domain.IDomainField).FieldType.NumericFormatterName]));

			//CriticalityMaximum:
			field = Manager.DomainDataSet.FieldManager.SupportElementField("MainScore_CriticalityMaximum", "MainScore");
			FieldDefinitions.Add(new Mapping.Adapting.DynamicUnitizedDomainFieldDefinition(this, field, field.Name, (field as Support.IEditField).DefaultValue, NumericPresentationManager[(field as Domain.IDomainField).FieldType.NumericFormatterName]));

			//CriticalitySteps:
			field = Manager.DomainDataSet.FieldManager.SupportElementField("MainScore_CriticalitySteps", "MainScore");
			FieldDefinitions.Add(new Framework.Adapting.DomainFieldDefinition(this, field, field.Name, (field as Support.IEditField).DefaultValue));

			//CriticalityScoreCollection:
			field = Manager.DomainDataSet.FieldManager.SupportElementField("CriticalityScoreCollection", "MainScore");
			FieldDefinitions.Add(new Framework.Adapting.CollectionDomainFieldDefinition(field.Name, typeof(Collections.CriticalityScoreCollectionTableEditorModel),
				this, NumericPresentationManager, field, field.Name, (field as Support.IEditField).DefaultValue));

			//CriticalityAboveRangeScore:
			field = Manager.DomainDataSet.FieldManager.SupportElementField("MainScore_CriticalityAboveRangeScore", "MainScore");
			FieldDefinitions.Add(new Framework.Adapting.UnitizedDomainFieldDefinition(this, field, field.Name, (field as Support.IEditField).DefaultValue, NumericPresentationManager[(field as Domain.IDomainField).FieldType.NumericFormatterName]));

			//UseCustomPipeBreakScale:
			field = Manager.DomainDataSet.FieldManager.SupportElementField("MainScore_UseCustomPipeBreakScale", "MainScore");
			FieldDefinitions.Add(new Framework.Adapting.DomainFieldDefinition(this, field, field.Name, (field as Support.IEditField).DefaultValue));

			//PipeBreakMinimum:
			field = Manager.DomainDataSet.FieldManager.SupportElementField("MainScore_PipeBreakMinimum", "MainScore");
			// Pipe break minimum and maximum are the fields CalculateBreakRateRange writes.
			FieldDefinitions.Add(new Mapping.Adapting.DynamicUnitizedDomainFieldDefinition(this, field, field.Name, (field as Support.IEditField).DefaultValue, NumericPresentationManager[(field as Domain.IDomainField).FieldType.NumericFormatterName]));

			//PipeBreakMaximum:
			field = Manager.DomainDataSet.FieldManager.SupportElementField("MainScore_PipeBreakMaximum", "MainScore");
			FieldDefinitions.Add(new Mapping.Adapting.DynamicUnitizedDomainFieldDefinition(this, field, field.Name, (field as Support.IEditField).DefaultValue, NumericPresentationManager[(field as Domain.IDomainField).FieldType.NumericFormatterName]));

			//PipeBreakSteps:
			field = Manager.DomainDataSet.FieldManager.SupportElementField("MainScore_PipeBreakSteps", "MainScore");
			FieldDefinitions.Add(new Framework.Adapting.DomainFieldDefinition(this, field, field.Name, (field as Support.IEditField).DefaultValue));

			//PipeBreakAboveRangeScore:
			field = Manager.DomainDataSet.FieldManager.SupportElementField("MainScore_PipeBreakAboveRangeScore", "MainScore");
			FieldDefinitions.Add(new Framework.Adapting.UnitizedDomainFieldDefinition(this, field, field.Name, (field as Support.IEditField).DefaultValue, NumericPresentationManager[(field as Domain.IDomainField).FieldType.NumericFormatterName]));

			//PipeBreakScoreCollection:
			field = Manager.DomainDataSet.FieldManager.SupportElementField("PipeBreakScoreCollection", "MainScore");
			FieldDefinitions.Add(new Framework.Adapting.CollectionDomainFieldDefinition(field.Name, typeof(Collections.PipeBreakScoreCollectionTableEditorModel),
				this, NumericPresentationManager, field, field.Name, (field as Support.IEditField).DefaultValue));
		}

		/// <summary>
		/// Seeds the new element's aspect summary collection with four rows before the base
		/// initialization runs. The Calculate...Range methods read their scenario from row
		/// positions 0, 1 and 2, which follow the order in which the pipe break, criticality and
		/// capacity rows are added here.
		/// </summary>
		protected override void InitializeNewElement(int id) {
			// Update the Aspect Summary Collection
			Support.IField aspectSummaryCollectionField = Manager.DomainDataSet.FieldManager.SupportElementField("AspectSummaryCollection", "MainScore");
			// Reads the collection stored on the new element; rows are appended to it and the same
			// object is written back to the field afterwards.
			Domain.ICollectionFieldListManager aspectSummaryCollectionRecord = aspectSummaryCollectionField.GetValue(id) as Domain.ICollectionFieldListManager;

			// Column accessors for the collection; each SetValue call below takes a row index
			// returned by Add.
			Support.IEditField aspectChecked = aspectSummaryCollectionRecord.Field("AspectSummaryCollection_UseAspect") as Support.IEditField;
			Support.IEditField aspectID = aspectSummaryCollectionRecord.Field("AspectSummaryCollection_AspectID") as Support.IEditField;
			Support.IEditField aspectWeight = aspectSummaryCollectionRecord.Field("AspectSummaryCollection_Weight") as Support.IEditField;

			// Pipe Break - checked = true
			int index = aspectSummaryCollectionRecord.Add();
			// Add returns the index of the appended row, and that index addresses the row in each
			// column setter.
			aspectChecked.SetValue(index, true);
			// The aspect is identified by a negative ID: -1 here, then -2, -3 and -4 for the rows
			// labelled by the comments below.
			aspectID.SetValue(index, -1);

			// Criticality - checked = true
			index = aspectSummaryCollectionRecord.Add();
			// Second row, criticality, is enabled like the first.
			aspectChecked.SetValue(index, true);
			aspectID.SetValue(index, -2);

			// Capacity - checked = true
			index = aspectSummaryCollectionRecord.Add();
			// Third row, capacity, is the row whose scenario the velocity and head loss gradient
			// calculations read.
			aspectChecked.SetValue(index, true);
			aspectID.SetValue(index, -3);

			// Hydraulic Risk - checked = false
			index = aspectSummaryCollectionRecord.Add();
			// The fourth row is the only one added unchecked.
			aspectChecked.SetValue(index, false);
			aspectID.SetValue(index, -4);
			// Only this row gets an explicit weight of 0.0; the three checked rows keep the weight
			// column's default.
			aspectWeight.SetValue(index, 0.0);

			((Support.IEditField)aspectSummaryCollectionField).SetValue(id, aspectSummaryCollectionRecord);

			// Call baseclass InitializeNewElement.
			base.InitializeNewElement(id);
		}

		/// <summary>
		/// Builds the default label for a new element from the localized "MainScore" text through
		/// the shared untitled-name helper, which is also given the element manager.
		/// </summary>
		protected override string NextElementLabel() {
			return Domain.UntitledNameLibrary.NewElementLabel(Support.TextManager.Current["MainScore"], Manager);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Fallback min/max used when a result field offers no statistics interface. It scans every
		/// value in the field's dictionary, converting dates to OLE Automation doubles and other
		/// values with the current culture, and returns {min, max}. The first value seeds both
		/// bounds, so a later value cannot be both below min and above max. Values 5, 2, 9 give min
		/// 5 then 2 and max 9, so {2, 9}; an empty field returns {0, 0}.
		/// </summary>
		protected virtual double[] CalculateMinMax(Support.IField afield) {
			double min = 0.0;
			double max = 0.0;
			double[] result = new double[2];

			IDictionary fieldvalues = afield.GetValues();

			IDictionaryEnumerator enumerator = fieldvalues.GetEnumerator();
			if (enumerator.MoveNext()) {
				double value;

				if (afield.FieldDataType == Support.FieldDataType.Date) {
					value = ((DateTime)enumerator.Value).ToOADate();
				} else {
					value = Convert.ToDouble(enumerator.Value, CultureInfo.CurrentCulture);
				}

				max = value;
				min = value;

				while (enumerator.MoveNext()) {
					if (afield.FieldDataType == Support.FieldDataType.Date) {
						value = ((DateTime)enumerator.Value).ToOADate();
					} else {
						value = Convert.ToDouble(enumerator.Value, CultureInfo.CurrentCulture);
					}

					if (value < min) {
						min = value;
					} else if (value > max) {
						max = value;
					}
				}
			}

			// Index 0 holds the minimum and index 1 the maximum, the same layout the statistics
			// calls return for the { Minimum, Maximum } request.
			result[0] = min;
			result[1] = max;

			return result;
		}

		/// <summary>
		/// Computes {min, max} of a scenario-level result across the given segment IDs. Index 0
		/// seeds both bounds, so at least one segment is required; CalculateCriticalityRange
		/// guarantees this by returning early when the segment count is 0. Each value is unboxed as
		/// double, so the field must hold doubles. Shortfalls of 4, 10 and 1 give {1, 10}.
		/// </summary>
		protected double[] CalculateShortfallMinMax(Domain.IResultNonTimeVariantField field, Support.HmIDCollection segments, int scenarioID) {
			double min = 0.0;
			double max = 0.0;
			double[] result = new double[2];

			min = max = (double)field.GetValue(segments[0], scenarioID);

			// The loop starts at 0 and so revisits the seed value, which leaves min and max
			// unchanged.
			for (int i = 0; i < segments.Count; i++) {
				double value = (double)field.GetValue(segments[i], scenarioID);

				if (value < min) {
					min = value;
				} else if (value > max) {
					max = value;
				}
			}

			result[0] = min;
			result[1] = max;

			return result;
		}

		/// <summary>
		/// Fills the capacity range from pipe velocity results of the capacity aspect's scenario.
		/// The quick flag picks a statistics estimate over a full computation when the field
		/// supports per-element-type result statistics.
		/// </summary>
		public void CalculateVelocityRange(bool quick) {
			Support.IField aspectSummaryCollectionField = Manager.DomainDataSet.FieldManager.SupportElementField("AspectSummaryCollection", "MainScore");
			// Reads the aspect summary collection of the element currently being edited
			// (ElementId), not of a row chosen in the list.
			Domain.ICollectionFieldListManager aspectSummaryCollection = aspectSummaryCollectionField.GetValue(ElementId) as Domain.ICollectionFieldListManager;

			Domain.ModelingObjects.ReferenceField aspectScenarioIDField = new Domain.ModelingObjects.ReferenceField(aspectSummaryCollection.Field("AspectSummaryCollection_ScenarioID") as Support.IEditField);

			// Row 2 is the third row added in InitializeNewElement, the capacity aspect, so its
			// scenario ID column selects the scenario to analyse.
			int scenarioIDForCalc = (int)aspectScenarioIDField.GetValue(2);

			// The active scenario is saved so the finally block can switch back after the
			// calculation.
			int currentScenarioID = Manager.DomainDataSet.ScenarioManager.ActiveScenarioID;
			// The stored scenario is used only when it is positive and still exists; otherwise the
			// calculation falls back to the active scenario. For example, a stored ID of 0
			// ("none") or a deleted scenario both use the active scenario and leave it unchanged.
			if (scenarioIDForCalc > 0 && Manager.DomainDataSet.Exists(scenarioIDForCalc)) {
				Manager.DomainDataSet.ScenarioManager.ActiveScenarioID = scenarioIDForCalc;
			} else {
				scenarioIDForCalc = Manager.DomainDataSet.ScenarioManager.ActiveScenarioID;
			}
			try {
				double[] results = null;

				// Fetched by field name and two owner names; the results come from whatever
				// scenario was made active above.
				Support.IField field = Manager.DomainDataSet.FieldManager.ResultField("IdahoPipeResults_PipeVelocity", "EpaNetEngine", "IdahoPipeResults");
				// An alternative-backed field is pointed at the alternative that the chosen
				// scenario uses for the field's alternative type, so values match that scenario
				// and not the field's previous setting.
				if (field is Domain.IAlternativeField) {
					//Set the field AlternativeID to the one associated with the scenario.
					Domain.IAlternativeField modalField = field as Domain.IAlternativeField;
					Domain.IScenario s = Manager.DomainDataSet.ScenarioManager.Element(scenarioIDForCalc) as Domain.IScenario;
					modalField.ActiveAlternativeID = s.AlternativeID(modalField.AlternativeType.Id);
				}

				// Three ways to get min/max: per-element-type result statistics limited to pipes,
				// plain field statistics over all values, or a full scan with CalculateMinMax when
				// the field has no statistics interface.
				if (field is Domain.IFieldStatistics) {
					if (field is Domain.IResultField) {
						// Get the statistics only for pipes
						Support.HmIDCollection ids = new Support.HmIDCollection(new int[] { (int)Domain.ModelingElementType.Pipe });
						Domain.StatisticType[] stats = new Domain.StatisticType[] { Domain.StatisticType.Minimum, Domain.StatisticType.Maximum };

						if (quick) {
							results = (field as Domain.IResultFieldStatistics).GetStatisticsEstimate(scenarioIDForCalc, ids, stats, null);
						} else {
							results = (field as Domain.IResultFieldStatistics).GetStatistics(scenarioIDForCalc, ids, stats, null);
						}
					} else {
						results = (field as Domain.IFieldStatistics).GetStatistics(new Domain.StatisticType[] { Domain.StatisticType.Minimum, Domain.StatisticType.Maximum });
					}
				} else {
					results = CalculateMinMax(field);
				}

				// Both statistics paths were asked for Minimum then Maximum, so index 0 is the
				// minimum and index 1 the maximum.
				double minValue = results[0];
				double maxValue = results[1];

				Support.IEditField capacityMinValueField = Manager.DomainDataSet.FieldManager.SupportElementField("MainScore_CapacityMinimum", "MainScore") as Support.IEditField;
				Support.IEditField capacityMaxValueField = Manager.DomainDataSet.FieldManager.SupportElementField("MainScore_CapacityMaximum", "MainScore") as Support.IEditField;

				// A NaN in either bound leaves both stored values untouched, so an element without
				// usable results keeps its previous range.
				if (double.IsNaN(minValue) == false && double.IsNaN(maxValue) == false) {
					capacityMinValueField.SetValue(ElementId, minValue);
					capacityMaxValueField.SetValue(ElementId, maxValue);
				}

				// Commit runs even when the NaN check skipped the writes.
				Commit();
			} finally {
				// Restores the saved active scenario. When the fallback branch was taken, the
				// scenario ID already equals the saved ID, so this assignment changes nothing.
				if (scenarioIDForCalc > 0 && Manager.DomainDataSet.Exists(scenarioIDForCalc)) {
					Manager.DomainDataSet.ScenarioManager.ActiveScenarioID = currentScenarioID;
				}
			}
		}

		/// <summary>
		/// Same steps as CalculateVelocityRange but on the pipe head loss gradient result, writing
		/// the capacity gradient minimum and maximum; it reads the same row-2 (capacity) scenario.
		/// </summary>
		public void CalculateHeadLossGradientRange(bool quick) {
			Support.IField aspectSummaryCollectionField = Manager.DomainDataSet.FieldManager.SupportElementField("AspectSummaryCollection", "MainScore");
			Domain.ICollectionFieldListManager aspectSummaryCollection = aspectSummaryCollectionField.GetValue(ElementId) as Domain.ICollectionFieldListManager;

			Domain.ModelingObjects.ReferenceField aspectScenarioIDField = new Domain.ModelingObjects.ReferenceField(aspectSummaryCollection.Field("AspectSummaryCollection_ScenarioID") as Support.IEditField);

			// Row 2 again, because gradients are part of the capacity aspect seeded third in
			// InitializeNewElement.
			int scenarioIDForCalc = (int)aspectScenarioIDField.GetValue(2);

			int currentScenarioID = Manager.DomainDataSet.ScenarioManager.ActiveScenarioID;
			if (scenarioIDForCalc > 0 && Manager.DomainDataSet.Exists(scenarioIDForCalc)) {
				Manager.DomainDataSet.ScenarioManager.ActiveScenarioID = scenarioIDForCalc;
			} else {
				scenarioIDForCalc = Manager.DomainDataSet.ScenarioManager.ActiveScenarioID;
			}
			try {
				double[] results = null;

				// Only the result field name differs from the velocity calculation; the
				// alternative and statistics handling below is the same.
				Support.IField field = Manager.DomainDataSet.FieldManager.ResultField("IdahoPipeResults_PipeHeadlossGradient", "EpaNetEngine", "IdahoPipeResults");
				if (field is Domain.IAlternativeField) {
					//Set the field AlternativeID to the one associated with the scenario.
					Domain.IAlternativeField modalField = field as Domain.IAlternativeField;
					Domain.IScenario s = Manager.DomainDataSet.ScenarioManager.Element(scenarioIDForCalc) as Domain.IScenario;
					modalField.ActiveAlternativeID = s.AlternativeID(modalField.AlternativeType.Id);
				}

				if (field is Domain.IFieldStatistics) {
					if (field is Domain.IResultField) {
						// Get the statistics only for pipes
						Support.HmIDCollection ids = new Support.HmIDCollection(new int[] { (int)Domain.ModelingElementType.Pipe });
						Domain.StatisticType[] stats = new Domain.StatisticType[] { Domain.StatisticType.Minimum, Domain.StatisticType.Maximum };

						if (quick) {
							results = (field as Domain.IResultFieldStatistics).GetStatisticsEstimate(scenarioIDForCalc, ids, stats, null);
						} else {
							results = (field as Domain.IResultFieldStatistics).GetStatistics(scenarioIDForCalc, ids, stats, null);
						}
					} else {
						results = (field as Domain.IFieldStatistics).GetStatistics(new Domain.StatisticType[] { Domain.StatisticType.Minimum, Domain.StatisticType.Maximum });
					}
				} else {
					results = CalculateMinMax(field);
				}

				double minValue = results[0];
				double maxValue = results[1];

				// These are the gradient range fields registered in InitializeFieldDefinitions,
				// not the capacity minimum and maximum.
				Support.IEditField gradientMinValueField = Manager.DomainDataSet.FieldManager.SupportElementField("MainScore_CapacityGradientMinimum", "MainScore") as Support.IEditField;
				Support.IEditField gradientMaxValueField = Manager.DomainDataSet.FieldManager.SupportElementField("MainScore_CapacityGradientMaximum", "MainScore") as Support.IEditField;

				if (double.IsNaN(minValue) == false && double.IsNaN(maxValue) == false) {
					gradientMinValueField.SetValue(ElementId, minValue);
					gradientMaxValueField.SetValue(ElementId, maxValue);
				}

				Commit();
			} finally {
				if (scenarioIDForCalc > 0 && Manager.DomainDataSet.Exists(scenarioIDForCalc)) {
					Manager.DomainDataSet.ScenarioManager.ActiveScenarioID = currentScenarioID;
				}
			}
		}

		/// <summary>
		/// Fills the criticality range from the system shortfall percent of each criticality
		/// segment in the criticality aspect's scenario. The quick flag plays no part in this path.
		/// </summary>
		public void CalculateCriticalityRange(bool quick) {
			Support.IField aspectSummaryCollectionField = Manager.DomainDataSet.FieldManager.SupportElementField("AspectSummaryCollection", "MainScore");
			Domain.ICollectionFieldListManager aspectSummaryCollection = aspectSummaryCollectionField.GetValue(ElementId) as Domain.ICollectionFieldListManager;

			Domain.ModelingObjects.ReferenceField aspectScenarioIDField = new Domain.ModelingObjects.ReferenceField(aspectSummaryCollection.Field("AspectSummaryCollection_ScenarioID") as Support.IEditField);

			// Row 1 is the second row added in InitializeNewElement, the criticality aspect.
			int scenarioIDForCalc = (int)aspectScenarioIDField.GetValue(1);

			int currentScenarioID = Manager.DomainDataSet.ScenarioManager.ActiveScenarioID;
			if (scenarioIDForCalc > 0 && Manager.DomainDataSet.Exists(scenarioIDForCalc)) {
				Manager.DomainDataSet.ScenarioManager.ActiveScenarioID = scenarioIDForCalc;
			} else {
				scenarioIDForCalc = Manager.DomainDataSet.ScenarioManager.ActiveScenarioID;
			}

			try {
				double[] results = null;

				//Determine how many segments we need to get the information for.
				Support.IField numSegmentsField = Manager.DomainDataSet.ScenarioManager.ResultField("HmiScenarioResultRecord_CritNumberOfSegments", "CriticalityNumericalEngine");

				// The segment count is a scenario-level result record, so the scenario ID is
				// passed as both the record ID and the scenario ID.
				object numSegmentsValue = (numSegmentsField as Domain.IResultNonTimeVariantField).GetValue(scenarioIDForCalc, scenarioIDForCalc);

				int numSegments = 0;
				// The count may arrive as a double or an int; NaN, or any other type, leaves it at
				// 0. A value of 12.0 becomes 12; Convert.ToInt32 rounds a fractional double to the
				// nearest integer.
				if (numSegmentsValue is double && !double.IsNaN((double)numSegmentsValue)) {
					numSegments = Convert.ToInt32(numSegmentsValue);
				} else if (numSegmentsValue is int) {
					numSegments = (int)numSegmentsValue;
				} else if (numSegmentsValue is double && double.IsNaN((double)numSegmentsValue)) {
					numSegments = 0;
				}

				// With no segments nothing is written and Commit is skipped, but the finally block
				// still restores the active scenario.
				if (numSegments == 0) return;

				// Segment IDs are assumed to run from 0 to numSegments - 1; a count of 3 yields
				// IDs 0, 1 and 2.
				Support.HmIDCollection ids = new Support.HmIDCollection(numSegments);
				for (int i = 0; i < numSegments; i++) {
					ids.Add(i);
				}

				// The shortfall percent is a non-time-variant result read per segment and
				// scenario, which is what CalculateShortfallMinMax needs.
				Domain.IResultNonTimeVariantField field = Manager.DomainDataSet.ScenarioManager.ResultField("HmiScenarioResultRecord_CritSysShortfallPercent", "CriticalityNumericalEngine") as Domain.IResultNonTimeVariantField;
				results = CalculateShortfallMinMax(field, ids, scenarioIDForCalc);

				double minValue = results[0];
				double maxValue = results[1];

				Support.IEditField criticalityMinValueField = Manager.DomainDataSet.FieldManager.SupportElementField("MainScore_CriticalityMinimum", "MainScore") as Support.IEditField;
				Support.IEditField criticalityMaxValueField = Manager.DomainDataSet.FieldManager.SupportElementField("MainScore_CriticalityMaximum", "MainScore") as Support.IEditField;

				if (double.IsNaN(minValue) == false && double.IsNaN(maxValue) == false) {
					criticalityMinValueField.SetValue(ElementId, minValue);
					criticalityMaxValueField.SetValue(ElementId, maxValue);
				}

				Commit();
			} finally {
				if (scenarioIDForCalc > 0 && Manager.DomainDataSet.Exists(scenarioIDForCalc)) {
					Manager.DomainDataSet.ScenarioManager.ActiveScenarioID = currentScenarioID;
				}
			}
		}

		/// <summary>
		/// Fills the pipe break range from the weighted break rate of the pipe break aspect's
		/// scenario, using the same statistics paths as the velocity calculation.
		/// </summary>
		public void CalculateBreakRateRange(bool quick) {
			Support.IField aspectSummaryCollectionField = Manager.DomainDataSet.FieldManager.SupportElementField("AspectSummaryCollection", "MainScore");
			Domain.ICollectionFieldListManager aspectSummaryCollection = aspectSummaryCollectionField.GetValue(ElementId) as Domain.ICollectionFieldListManager;

			Domain.ModelingObjects.ReferenceField aspectScenarioIDField = new Domain.ModelingObjects.ReferenceField(aspectSummaryCollection.Field("AspectSummaryCollection_ScenarioID") as Support.IEditField);

			// Row 0 is the first row added in InitializeNewElement, the pipe break aspect.
			int scenarioIDForCalc = (int)aspectScenarioIDField.GetValue(0);

			int currentScenarioID = Manager.DomainDataSet.ScenarioManager.ActiveScenarioID;
			if (scenarioIDForCalc > 0 && Manager.DomainDataSet.Exists(scenarioIDForCalc)) {
				Manager.DomainDataSet.ScenarioManager.ActiveScenarioID = scenarioIDForCalc;
			} else {
				scenarioIDForCalc = Manager.DomainDataSet.ScenarioManager.ActiveScenarioID;
			}
			try {
				double[] results = null;

				// The field's working unit is then set to breaks per thousand feet so the
				// statistics, and the stored minimum and maximum, come out in that unit. The
				// setting is made on the field object itself and stays on it after this method
				// returns.
				Support.IField field = Manager.DomainDataSet.FieldManager.ResultField("PipeBreakResults_WeightedBreakRate", "PipeBreakNumericalEngine", "PipeBreakResults");
				// HACK: Not the cleanest, but I don't want to create
				//       a new field just to set this spot
				((Domain.IUnitizedField)field).WorkingUnitIndex = Syrofen.Support.Units.UnitConversionManager.UnitIndex.BreakRatePerThousandFeet;
				if (field is Domain.IAlternativeField) {
					//Set the field AlternativeID to the one associated with the scenario.
					Domain.IAlternativeField modalField = field as Domain.IAlternativeField;
					Domain.IScenario s = Manager.DomainDataSet.ScenarioManager.Element(scenarioIDForCalc) as Domain.IScenario;
					modalField.ActiveAlternativeID = s.AlternativeID(modalField.AlternativeType.Id);
				}

				if (field is Domain.IFieldStatistics) {
					if (field is Domain.IResultField) {
						// Get the statistics only for pipes
						Support.HmIDCollection ids = new Support.HmIDCollection(new int[] { (int)Domain.ModelingElementType.Pipe });
						Domain.StatisticType[] stats = new Domain.StatisticType[] { Domain.StatisticType.Minimum, Domain.StatisticType.Maximum };

						if (quick) {
							results = (field as Domain.IResultFieldStatistics).GetStatisticsEstimate(scenarioIDForCalc, ids, stats, null);
						} else {
							results = (field as Domain.IResultFieldStatistics).GetStatistics(scenarioIDForCalc, ids, stats, null);
						}
					} else {
						results = (field as Domain.IFieldStatistics).GetStatistics(new Domain.StatisticType[] { Domain.StatisticType.Minimum, Domain.StatisticType.Maximum });
					}
				} else {
					results = CalculateMinMax(field);
				}

				double minValue = results[0];
				double maxValue = results[1];

				Support.IEditField breakMinValueField = Manager.DomainDataSet.FieldManager.SupportElementField("MainScore_PipeBreakMinimum", "MainScore") as Support.IEditField;
				Support.IEditField breakMaxValueField = Manager.DomainDataSet.FieldManager.SupportElementField("MainScore_PipeBreakMaximum", "MainScore") as Support.IEditField;

				// Both bounds must be real numbers before either is written, so the stored break
				// range is never half-updated.
				if (double.IsNaN(minValue) == false && double.IsNaN(maxValue) == false) {
					breakMinValueField.SetValue(ElementId, minValue);
					breakMaxValueField.SetValue(ElementId, maxValue);
				}

				Commit();
			} finally {
				if (scenarioIDForCalc > 0 && Manager.DomainDataSet.Exists(scenarioIDForCalc)) {
					Manager.DomainDataSet.ScenarioManager.ActiveScenarioID = currentScenarioID;
				}
			}
		}

		/// <summary>
		/// The list view shows only the label; every other property is edited through the field
		/// definitions.
		/// </summary>
		private void InitializeColumnDefinitions() {
			//Label:
			ColumnDefinitions.Add(new Framework.Adapting.ColumnDefinition(FieldDefinitionNamed("Label"), 20));
		}

		/// <summary>
		/// Read-only rule for the stub length: the element's CriticalitySegmentType value is
		/// unboxed as int, and any value above 0 makes the field read-only. A value of 0 keeps it
		/// editable and 1 locks it.
		/// </summary>
		private bool StubLengthReadOnly(Framework.Adapting.IFieldDefinition fd, int id) {
			Framework.Adapting.IDomainFieldDefinition segmentTypeFieldDefinition = FieldDefinitionNamed("CriticalitySegmentType") as Framework.Adapting.IDomainFieldDefinition;
			int value = (int)segmentTypeFieldDefinition.GetValue(id);

			return (value > 0);
		}

		/// <summary>
		/// Builds the representative scenario choices as label/ID pairs. First comes a "none" entry
		/// with ID 0, then the element's current scenario, then every scenario not already chosen
		/// by any MainScore element. If scenarios 5, 6 and 7 exist, this element holds 5 and
		/// another holds 6, the list is none (0), 5 and 7.
		/// </summary>
		private IList GetRepresentativeScenarios(Framework.Adapting.IFieldDefinition fd, int id) {
			IList result = new ArrayList();

			result.Add(new Support.DictionaryEntryEx(Support.TextManager.Current["noneWithBrackets"], 0, Support.DictionaryEntryExStringType.LiteralValue));

			Framework.Adapting.IDomainFieldDefinition thefd = (Framework.Adapting.IDomainFieldDefinition)fd;
			// The current value is read first because the loop below skips every referenced
			// scenario, including this element's own, so it would otherwise vanish from its own
			// choices.
			int scenarioID = (int)thefd.GetValue(id);

			// Add the scenario corresponding to the current value on the record, if it's not already in the table.
			// If the case base has been deleted, we'll have either no ID or an invalid ID.
			Support.IField scenarioLabelField = Manager.DomainDataSet.FieldManager.ModelingElementField("Label", Domain.ModelingElementType.Scenario, 0);

			// A positive ID whose scenario still exists is listed under its label; a positive ID
			// whose scenario was deleted is kept with the "element deleted" text so the stored
			// value still has an entry. An ID of 0 adds nothing here, since "none" is already
			// listed.
			if (scenarioID > 0 && Manager.DomainDataSet.Exists(scenarioID)) {
				result.Add(new Support.DictionaryEntryEx(scenarioLabelField.GetValue(scenarioID), scenarioID, Support.DictionaryEntryExStringType.LiteralValue));
			} else if (scenarioID > 0 && !(Manager.DomainDataSet.Exists(scenarioID))) {
				result.Add(new Support.DictionaryEntryEx(Support.TextManager.Current["elementDeleted"], scenarioID, Support.DictionaryEntryExStringType.LiteralValue));
			}

			// Add the existing, valid, elements if they are not currently in the list.
			Support.HmIDCollection scenarioIDs = Manager.DomainDataSet.ScenarioManager.ElementIDs();

			// Collects the representative scenario of every MainScore element, so the check below
			// excludes scenarios claimed by any element, not just this one.
			Support.IField representativeScenarioField = Manager.DomainDataSet.FieldManager.SupportElementField("MainScore_RepresentativeScenarioID", "MainScore");
			Support.HmIDToObjectHashtable scenarios = (Support.HmIDToObjectHashtable) representativeScenarioField.GetValues();

			for (int i = 0; i < scenarioIDs.Count; i++) {
				scenarioID = scenarioIDs[i];

				// ContainsValue tests against the stored scenario IDs; scenarios chosen elsewhere
				// are therefore not offered, which keeps one representative scenario per MainScore
				// element.
				if (!scenarios.ContainsValue(scenarioID)) {
					result.Add(new Support.DictionaryEntryEx(scenarioLabelField.GetValue(scenarioID), scenarioID, Support.DictionaryEntryExStringType.LiteralValue));
				}
			}

			return result;
		}

		#endregion
	}
}
