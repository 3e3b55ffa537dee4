/*
 * Builds a read-only grid of main-score results for pipes in the active topology, for one chosen
 * main score and one scenario. Field setup runs in two stages. First, the base class's definitions
 * are collected into a name-keyed cache and removed from the visible lists. Then a fixed set of
 * ID, label, score, physical and length definitions is added, and column definitions are built
 * from them, plus up to two columns for each aspect the main score uses. Result values and
 * alternative fields are read for the aspect scenario, and alternative IDs are resolved through a
 * per-scenario cache that UpdateMainScoreID clears when the scenario changes. A separate comparer
 * orders FieldNameProperties items by their label.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Syrofen.Framework.Adapting;
using Syrofen.Framework.Support;
using Syrofen.Domain;
using Syrofen.Framework.Manager;
using Syrofen.Support.Library;
using Syrofen.Support.Support;
using Syrofen.Water.PipeRenewalPlanner.Adapting;
using Syrofen.Drawing.Control.EditorModel.Domain;
using Syrofen.Drawing.Domain;
using Syrofen.Framework.Application;
using Syrofen.Framework.Common.Reporting;
using Syrofen.Framework.EditorModel;

namespace Syrofen.Water.PipeRenewalPlanner.EditorModel
{
	/// <summary>
	/// Each row is a pipe element ID. Rows cannot be added, edited or removed, but sorting and
	/// column width resizing are allowed. While MainScoreID is 0 the field and column lists stay
	/// empty.
	/// </summary>
	public class MainScorePipeResultsTableEditorModel : GraphicalDomainElementEditorModelBase, ITableEditorModel, IFlexGridTableEditorModel
	{
		/// <summary>
		/// Created empty on first read through ColumnDefinitions, so callers can Add or Clear
		/// without a null check.
		/// </summary>
		private IList m_listColumnDefinitions;
		/// <summary>
		/// Scenario whose results and alternatives are shown. A 0 passed in is replaced by the
		/// active scenario.
		/// </summary>
		private int m_intAspectScenarioID;
		/// <summary>
		/// A value of 0 means no main score is chosen, and InitializeFieldDefinitions and
		/// InitializeColumnDefinitions then add nothing.
		/// </summary>
		private int m_intMainScoreID;
		/// <summary>
		/// Base-class definitions keyed by name. An entry is removed once an aspect has claimed it
		/// as a column.
		/// </summary>
		private IDictionary<string, IFieldDefinition> m_listPipeFieldDefinitions;
		/// <summary>
		/// Alternative ID per alternative type name, valid only for the current aspect scenario.
		/// </summary>
		private IDictionary<string, int> m_alternativeIDs;
		// Class Constructors
		public MainScorePipeResultsTableEditorModel(int mainScoreID, int aspectScenarioID, IModelingElementManager manager, NumericPresentationManager npm, DomainElementEventChannel channel, UndoManager undomanager, IDomainProject project)
			: base("IdahoPipe", (int)FlexTableContentType.MainScorePipeResults, manager, npm, channel, undomanager, project, project.ProjectManager.ApplicationModel, null)
		{
			m_intAspectScenarioID = aspectScenarioID;
            // The ID is resolved before GetPipeFieldDefinitions runs, because AlternativeIDFor,
            // which the DomainElementField override calls, looks up the scenario by this ID.
            if (AspectScenarioID == 0)
            {
                m_intAspectScenarioID = manager.DomainDataSet.ScenarioManager.ActiveScenarioID;
            }
			// Must run before InitializeFieldDefinitions. It fills the pipe-definition cache and
			// then empties FieldDefinitions, so the override below adds only the table's own set.
			GetPipeFieldDefinitions();
            m_intMainScoreID = mainScoreID;
			// With aspectScenarioID 0 the field already holds the active scenario, so this returns
			// false and changes nothing. A nonzero ID is simply stored again.
			UpdateAspectScenarioID(aspectScenarioID);
            InitializeFieldDefinitions();
            

			// Columns look definitions up by the names registered on the line above, so this has
			// to come after it.
			InitializeColumnDefinitions();
		}

		/// <summary>
		/// Rebuilds the whole table for another main score and scenario, clearing and refilling
		/// everything in the same order as the constructor. The alternative-ID cache is kept only
		/// when UpdateAspectScenarioID reports no change, since its IDs belong to one scenario.
		/// </summary>
		public void UpdateMainScoreID(int mainScoreID, int aspectScenarioID)
		{
			m_intMainScoreID = mainScoreID;
			FieldDefinitions.Clear();
			ColumnDefinitions.Clear();
			PipeFieldDefinitions.Clear();
			if (UpdateAspectScenarioID(aspectScenarioID))
			{
				// For example, a cached Physical alternative ID taken from the old scenario would
				// otherwise be reused for the new one.
				AlternativeIDMap.Clear();
			}
			GetPipeFieldDefinitions();
			InitializeFieldDefinitions();
			InitializeColumnDefinitions();
			// Runs last, so listeners reload only after the new field and column definitions
			// exist.
			FullRefresh();
		}

        /// <summary>
        /// Raises a ManagerReset items-changed event with no item list, which tells listeners the
        /// whole item set has changed.
        /// </summary>
        public void FullRefresh()
        {
            OnItemsChanged(new ItemsChangedEventArgs(ItemChangeType.ManagerReset, null));
        }

       public override void ApplySortFilter()
		{
			base.ApplySortFilter();
		}



        /// <summary>
        /// Row header text comes from a localized format that is given the ElementID value and the
        /// Label value of the element at the given row index.
        /// </summary>
        public string GetRowLabelAt(int aindex)
		{
			
			IField field = Manager.ModelingElementField(ModelingElementField.ElementID.ToString());
			IField labelField = Manager.ModelingElementField(ModelingElementField.Label.ToString());

            return TextManager.Current["hfe.FlexTableEditorModelElementIDElementValue", field.GetValue(ElementIdAt(aindex)).ToString(), labelField.GetValue(ElementIdAt(aindex)).ToString()];
		}

		#region IEditable Properties

		/// <summary>
		/// The table only displays results, so all three IEditable permissions return false.
		/// </summary>
		public override bool AllowNew
		{
			get { return false; }
		}

		public override bool AllowEdit
		{
			get { return false; }
		}

		public override bool AllowRemove
		{
			get { return false; }
		}

		#endregion IEditable Members


        #region ITableEditorModel Members

        public IList ColumnDefinitions
        {
            get
            {
                if (m_listColumnDefinitions == null)
                {
                    m_listColumnDefinitions = new System.Collections.ArrayList();
                }

                return m_listColumnDefinitions;
            }
        }

        public bool SupportsColumnLabelEditing
        {
            get { return false; }
        }

        public bool SupportsColumnReordering
        {
            get { return false; }
        }

        public bool SupportsColumnWidthResizing
        {
            get { return true; }
        }

        public bool SupportsRowHeightResizing
		{
			get { return false; }
		}

		public bool SupportsRowReordering
		{
			get { return false; }
		}

		public bool SupportsSorting
		{
			get { return true; }
		}

		public int RowHeaderColumnWidthInCharacters
		{
			get { return 15; }
		}
        #endregion
        
        #region DomainElementEditorModelBase Overrides

        /// <summary>
        /// Rows are the pipes whose HMIActiveTopologyIsActive field equals true. The IDs are copied
        /// into a new collection so the selection result can be disposed in the finally block even
        /// if copying throws. SelectedIds is assigned the same collection, so every row starts
        /// selected.
        /// </summary>
        protected override void InitializeElementIds()
        {
            IField active = Manager.DomainDataSet.FieldManager.DomainElementField("HMIActiveTopologyIsActive", "HMIActiveTopology", DomainElementType.IdahoPipe);
            FilterContextCollection filterContexts = new FilterContextCollection();
            filterContexts.Add(active, ComparisonOperator.EqualTo, true);
            HmIDCollection activePipeIds = Manager.SelectElementIDs(new SortContextCollection(), filterContexts);

            HmIDCollection elementIDs;
            elementIDs = new HmIDCollection(activePipeIds.Count);
            try
            {

                for (int i = 0; i < activePipeIds.Count; i++)
                {
                    elementIDs.Add(activePipeIds[i]);
                }
            }
            finally
            {
                DisposeLibrary.SafeDispose(ref activePipeIds);
            }
            ElementIds = elementIDs;
            SelectedIds = ElementIds;
        }

        /// <summary>
        /// Adds the fixed definitions: ElementID and Label, nine main-score result fields, then
        /// diameter, material, unified length and installation year. It returns at once while
        /// MainScoreID is 0, which leaves the table without fields.
        /// </summary>
        protected override void InitializeFieldDefinitions()
        {
            if (MainScoreID == 0)
            {
                return;
            }
            IField field = null;
            field = Manager.ModelingElementField(ModelingElementField.ElementID.ToString());
            // ElementID and Label are marked with SetSupportsSetValues(false), like the physical
            // fields below, so grid cells cannot write values back to them.
            FieldDefinitions.Add(new DomainFieldDefinition(this, field, field.Name,
                                                            0));
            (FieldDefinitions[FieldDefinitions.Count - 1] as DomainFieldDefinition).SetSupportsSetValues(false);

            field = Manager.ModelingElementField(ModelingElementField.Label.ToString());
            FieldDefinitions.Add(new DomainFieldDefinition(this, field, field.Name,
                                                            (field as IEditField).DefaultValue));
            (FieldDefinitions[FieldDefinitions.Count - 1] as DomainFieldDefinition).SetSupportsSetValues(false);


            field = Manager.DomainDataSet.FieldManager.ResultField(FieldsNativeMainScore.MainScoreResults_PipeScore.ToString(), NumericalEngineType.MainScoreNumericalEngine.ToString(), ResultRecordType.MainScoreResults.ToString());
            // Each score definition gets GetAspectScenarioID as its scenario source, so values
            // follow the aspect scenario, and the field type's NumericFormatterName picks the
            // number formatter.
            FieldDefinitions.Add(new MainScoreUnitizedResultFieldDefinition(this, field as IResultNonTimeVariantField, Manager.DomainDataSet.ScenarioManager, NumericPresentationManager[(field as IDomainField).FieldType.NumericFormatterName], null, new ElementIdDelegate(GetAspectScenarioID)));

            field = Manager.DomainDataSet.FieldManager.ResultField(FieldsNativeMainScore.MainScoreResults_PipeBreakRawScore.ToString(), NumericalEngineType.MainScoreNumericalEngine.ToString(), ResultRecordType.MainScoreResults.ToString());
            FieldDefinitions.Add(new MainScoreUnitizedResultFieldDefinition(this, field as IResultNonTimeVariantField, Manager.DomainDataSet.ScenarioManager, NumericPresentationManager[(field as IDomainField).FieldType.NumericFormatterName], null, new ElementIdDelegate(GetAspectScenarioID)));

            field = Manager.DomainDataSet.FieldManager.ResultField(FieldsNativeMainScore.MainScoreResults_PipeBreakScore.ToString(), NumericalEngineType.MainScoreNumericalEngine.ToString(), ResultRecordType.MainScoreResults.ToString());
            FieldDefinitions.Add(new MainScoreUnitizedResultFieldDefinition(this, field as IResultNonTimeVariantField, Manager.DomainDataSet.ScenarioManager, NumericPresentationManager[(field as IDomainField).FieldType.NumericFormatterName], null, new ElementIdDelegate(GetAspectScenarioID)));

            field = Manager.DomainDataSet.FieldManager.ResultField(FieldsNativeMainScore.MainScoreResults_CriticalityRawScore.ToString(), NumericalEngineType.MainScoreNumericalEngine.ToString(), ResultRecordType.MainScoreResults.ToString());
            FieldDefinitions.Add(new MainScoreUnitizedResultFieldDefinition(this, field as IResultNonTimeVariantField, Manager.DomainDataSet.ScenarioManager, NumericPresentationManager[(field as IDomainField).FieldType.NumericFormatterName], null, new ElementIdDelegate(GetAspectScenarioID)));

            field = Manager.DomainDataSet.FieldManager.ResultField(FieldsNativeMainScore.MainScoreResults_CriticalityScore.ToString(), NumericalEngineType.MainScoreNumericalEngine.ToString(), ResultRecordType.MainScoreResults.ToString());
            FieldDefinitions.Add(new MainScoreUnitizedResultFieldDefinition(this, field as IResultNonTimeVariantField, Manager.DomainDataSet.ScenarioManager, NumericPresentationManager[(field as IDomainField).FieldType.NumericFormatterName], null, new ElementIdDelegate(GetAspectScenarioID)));

            field = Manager.DomainDataSet.FieldManager.ResultField(FieldsNativeMainScore.MainScoreResults_CapacityRawScore.ToString(), NumericalEngineType.MainScoreNumericalEngine.ToString(), ResultRecordType.MainScoreResults.ToString());
            FieldDefinitions.Add(new MainScoreUnitizedResultFieldDefinition(this, field as IResultNonTimeVariantField, Manager.DomainDataSet.ScenarioManager, NumericPresentationManager[(field as IDomainField).FieldType.NumericFormatterName], null, new ElementIdDelegate(GetAspectScenarioID)));

            // Both capacity raw variants are defined. InitializeColumnDefinitions shows only one
            // of them, depending on IsCapacityVelocityScore.
            field = Manager.DomainDataSet.FieldManager.ResultField(FieldsNativeMainScore.MainScoreResults_CapacityRawGradientScore.ToString(), NumericalEngineType.MainScoreNumericalEngine.ToString(), ResultRecordType.MainScoreResults.ToString());
            FieldDefinitions.Add(new MainScoreUnitizedResultFieldDefinition(this, field as IResultNonTimeVariantField, Manager.DomainDataSet.ScenarioManager, NumericPresentationManager[(field as IDomainField).FieldType.NumericFormatterName], null, new ElementIdDelegate(GetAspectScenarioID)));

            field = Manager.DomainDataSet.FieldManager.ResultField(FieldsNativeMainScore.MainScoreResults_CapacityScore.ToString(), NumericalEngineType.MainScoreNumericalEngine.ToString(), ResultRecordType.MainScoreResults.ToString());
            FieldDefinitions.Add(new MainScoreUnitizedResultFieldDefinition(this, field as IResultNonTimeVariantField, Manager.DomainDataSet.ScenarioManager, NumericPresentationManager[(field as IDomainField).FieldType.NumericFormatterName], null, new ElementIdDelegate(GetAspectScenarioID)));

            field = Manager.DomainDataSet.FieldManager.ResultField(FieldsNativeMainScore.MainScoreResults_HydraulicRiskScore.ToString(), NumericalEngineType.MainScoreNumericalEngine.ToString(), ResultRecordType.MainScoreResults.ToString());
            FieldDefinitions.Add(new MainScoreUnitizedResultFieldDefinition(this, field as IResultNonTimeVariantField, Manager.DomainDataSet.ScenarioManager, NumericPresentationManager[(field as IDomainField).FieldType.NumericFormatterName], null, new ElementIdDelegate(GetAspectScenarioID)));


            // Physical fields come from the Physical alternative of the aspect scenario through
            // AlternativeIDFor. Diameter uses a unitized definition, while material and year use
            // plain ones.
            field = Manager.DomainDataSet.FieldManager.AlternativeField("Physical_PipeDiameter", AlternativeType.Physical.ToString(), DomainElementType.IdahoPipe, AlternativeIDFor(AlternativeType.Physical.ToString()));
            FieldDefinitions.Add(new UnitizedDomainFieldDefinition(this, field, field.Name, (field as IEditField).DefaultValue, NumericPresentationManager[(field as IDomainField).FieldType.NumericFormatterName]));
            (FieldDefinitions[FieldDefinitions.Count - 1] as DomainFieldDefinition).SetSupportsSetValues(false);

            field = Manager.DomainDataSet.FieldManager.AlternativeField("Physical_PipeMaterial", AlternativeType.Physical.ToString(), DomainElementType.IdahoPipe , AlternativeIDFor(AlternativeType.Physical.ToString()));
            FieldDefinitions.Add(new DomainFieldDefinition(this, field, field.Name, (field as IEditField).DefaultValue));
            (FieldDefinitions[FieldDefinitions.Count - 1] as DomainFieldDefinition).SetSupportsSetValues(false);

            // Unified length is an EpaNet engine result, wrapped in a pipe result definition that
            // also reads the aspect scenario.
            field = Manager.DomainDataSet.FieldManager.ResultField("IdahoPipeLengthResults_PipeUnifiedLength", NumericalEngineType.EpaNetEngine.ToString(), ResultRecordType.IdahoPipeLengthResults.ToString());
            FieldDefinitions.Add(new PipeUnitizedResultFieldDefinition(this, field as IResultNonTimeVariantField, Manager.DomainDataSet.ScenarioManager, NumericPresentationManager[(field as IDomainField).FieldType.NumericFormatterName], null, new ElementIdDelegate(GetAspectScenarioID)));
            // The cached base definition of this name is replaced by the new one, so an aspect
            // whose source field is the unified length reuses this definition in
            // AddResultFieldDefinitions.
            if (PipeFieldDefinitions.ContainsKey("IdahoPipeLengthResults_PipeUnifiedLength"))
            {
                PipeFieldDefinitions["IdahoPipeLengthResults_PipeUnifiedLength"] = FieldDefinitions[FieldDefinitions.Count - 1];
            }
            field = Manager.DomainDataSet.FieldManager.AlternativeField("Physical_InstallationYear", AlternativeType.Physical.ToString(), DomainElementType.IdahoPipe, AlternativeIDFor(AlternativeType.Physical.ToString()));
            FieldDefinitions.Add(new DomainFieldDefinition(this, field, field.Name, (field as IEditField).DefaultValue));
            (FieldDefinitions[FieldDefinitions.Count - 1] as DomainFieldDefinition).SetSupportsSetValues(false);
        }

        /// <summary>
        /// Alternative fields for pipes are taken from the alternative that the aspect scenario
        /// uses for that type, not the one the active scenario uses.
        /// </summary>
        protected override IField DomainElementField(string astringName, string astringAlternativeTypeName)
        {
            return Manager.DomainDataSet.FieldManager.AlternativeField(astringName, astringAlternativeTypeName, DomainElementType.IdahoPipe, AlternativeIDFor(astringAlternativeTypeName));
        }

        protected override FieldCollection GetSupportedFieldsCollection()
        {
            return base.GetSupportedFieldsCollection();
        }
        #endregion


        #region IPromptCalculateEditorModel Implementations

        protected override string HasCalculationMessagesNowFieldName
        {
            get
            {
                return string.Empty;
            }
        }
        #endregion


        #region Private Methods

        /// <summary>
        /// Looks the scenario up by AspectScenarioID only on a cache miss. For example, the first
        /// call for "Physical" asks the scenario, and later calls return the stored ID until
        /// UpdateMainScoreID clears the map.
        /// </summary>
        private int AlternativeIDFor(string astringAlternativeTypeName)
        {
            if (!AlternativeIDMap.ContainsKey(astringAlternativeTypeName))
            {
                IScenario scenario = Manager.DomainDataSet.ScenarioManager.Element(AspectScenarioID) as IScenario;
                AlternativeIDMap.Add(astringAlternativeTypeName, scenario.AlternativeID(astringAlternativeTypeName));
            }

            return AlternativeIDMap[astringAlternativeTypeName];
        }

        /// <summary>
        /// Lets the base class build its usual definitions, then keeps them only as a name-keyed
        /// cache. The first definition with a name wins and later duplicates are skipped. Result
        /// definitions get GetResultFieldValue as their value delegate. Emptying the three base
        /// lists afterwards means these definitions appear only when an aspect claims them.
        /// </summary>
        private void GetPipeFieldDefinitions()
        {
            base.InitializeFieldDefinitions();
            for (int i = 0; i < FieldDefinitions.Count; i++)
            {
                IFieldDefinition fieldDef = FieldDefinitions[i];
                if (!PipeFieldDefinitions.ContainsKey(fieldDef.Name))
                {
                    if(fieldDef is ResultFieldDefinitionBase)
                    {
                        (fieldDef as ResultFieldDefinitionBase).GetValueDelegate = new GetValueDelegate(GetResultFieldValue);
                    }
                    PipeFieldDefinitions.Add(fieldDef.Name, fieldDef);
                }
            }
            FieldDefinitions.Clear();
            ResultFieldDefinitions.Clear();
            FieldDefinitionsUDX.Clear();
        }
        
        /// <summary>
        /// Column order is ID, label, pipe score, hydraulic risk, break raw and break score,
        /// criticality raw and criticality score, one capacity raw column, capacity score, aspect
        /// columns, then diameter, length, material and installation year. The ID column gets 8 and
        /// every other column 15.
        /// </summary>
        private void InitializeColumnDefinitions()
        {
            if (MainScoreID == 0)
            {
                return;
            }
			ColumnDefinitions.Clear();
			ColumnDefinitions.Add(new ColumnDefinition(FieldDefinitionNamed(ModelingElementField.ElementID.ToString()), 8));
			ColumnDefinitions.Add(new ColumnDefinition(FieldDefinitionNamed(ModelingElementField.Label.ToString()), 15));
			ColumnDefinitions.Add(new ColumnDefinition(FieldDefinitionNamed(FieldsNativeMainScore.MainScoreResults_PipeScore.ToString()), 15));
            ColumnDefinitions.Add(new ColumnDefinition(FieldDefinitionNamed(FieldsNativeMainScore.MainScoreResults_HydraulicRiskScore.ToString()), 15));
			ColumnDefinitions.Add(new ColumnDefinition(FieldDefinitionNamed(FieldsNativeMainScore.MainScoreResults_PipeBreakRawScore.ToString()), 15));
			ColumnDefinitions.Add(new ColumnDefinition(FieldDefinitionNamed(FieldsNativeMainScore.MainScoreResults_PipeBreakScore.ToString()), 15));
			ColumnDefinitions.Add(new ColumnDefinition(FieldDefinitionNamed(FieldsNativeMainScore.MainScoreResults_CriticalityRawScore.ToString()), 15));
			ColumnDefinitions.Add(new ColumnDefinition(FieldDefinitionNamed(FieldsNativeMainScore.MainScoreResults_CriticalityScore.ToString()), 15));
            // The velocity type shows CapacityRawScore, and any other type shows the raw gradient
            // score instead.
            if (IsCapacityVelocityScore())
            {
                ColumnDefinitions.Add(new ColumnDefinition(FieldDefinitionNamed(FieldsNativeMainScore.MainScoreResults_CapacityRawScore.ToString()), 15));
            }
            else
            {
                ColumnDefinitions.Add(new ColumnDefinition(FieldDefinitionNamed(FieldsNativeMainScore.MainScoreResults_CapacityRawGradientScore.ToString()), 15));
            }
            ColumnDefinitions.Add(new ColumnDefinition(FieldDefinitionNamed(FieldsNativeMainScore.MainScoreResults_CapacityScore.ToString()), 15));
            // Aspect columns sit between capacity score and the physical columns. AddResultColumns
            // also appends the matching field definitions.
            AddResultColumns();

            ColumnDefinitions.Add(new ColumnDefinition(FieldDefinitionNamed("Physical_PipeDiameter"), 15));

			ColumnDefinitions.Add(new ColumnDefinition(FieldDefinitionNamed("IdahoPipeLengthResults_PipeUnifiedLength"), 15));
			ColumnDefinitions.Add(new ColumnDefinition(FieldDefinitionNamed("Physical_PipeMaterial"), 15));
			ColumnDefinitions.Add(new ColumnDefinition(FieldDefinitionNamed("Physical_InstallationYear"), 15));
        }

		/// <summary>
		/// Returns whether the stored scenario may have changed. Example: stored 5, active 7,
		/// request 0 gives 7 and true; stored 7, active 7, request 0 gives false; any nonzero
		/// request is stored and returns true even if unchanged.
		/// </summary>
		private bool UpdateAspectScenarioID(int aspectScenarioID)
		{
			if ((aspectScenarioID == 0) && (AspectScenarioID == Manager.DomainDataSet.ScenarioManager.ActiveScenarioID))
            {
				return false;
            }
            if (aspectScenarioID == 0)
            {
				m_intAspectScenarioID = Manager.DomainDataSet.ScenarioManager.ActiveScenarioID;
            }
            else
            { 
                m_intAspectScenarioID = aspectScenarioID;
            }
			return true;
		}

		/// <summary>
		/// Selects the main score's aspect summary rows with UseAspect true and AspectID greater
		/// than 0. Nothing is added when MainScoreID is 0 or that main score no longer exists. The
		/// selected IDs are disposed in the finally block even if adding columns throws.
		/// </summary>
		private void AddResultColumns()
		{
			if ((MainScoreID > 0) && Manager.DomainDataSet.Exists(MainScoreID))
			{
                IField aspectCollectionField = Manager.DomainDataSet.FieldManager.SupportElementField(FieldsMainScore.AspectSummaryCollection.ToString(), SupportElementRecordType.MainScore.ToString());
                ICollectionFieldListManager aspectManager = (ICollectionFieldListManager)aspectCollectionField.GetValue(MainScoreID);
                IField idField = aspectManager.Field(FieldsMainScoreAggregation.AspectSummaryCollection_AspectID.ToString());
				IField useField = aspectManager.Field(FieldsMainScoreAggregation.AspectSummaryCollection_UseAspect.ToString());
				FilterContextCollection filterContexts = new FilterContextCollection();
                filterContexts.Add(useField, ComparisonOperator.EqualTo, true);
                filterContexts.Add(idField, ComparisonOperator.GreaterThan, 0);
                HmIDCollection aspectSummaryIDs = aspectManager.SelectElementIDs(new SortContextCollection(), filterContexts);
				IField labelField = Manager.DomainDataSet.FieldManager.ModelingElementField(ModelingElementField.Label.ToString(), DomainElementType.AspectSummary, 150);
                try
                {
                    for (int i = 0; i < aspectSummaryIDs.Count; i++)
                    {
                        // The selected row ID differs from the aspect ID, which is read from the
                        // row's AspectID field and skipped when no such element exists.
                        int aspectSummaryID = (int)idField.GetValue(aspectSummaryIDs[i]);
                        if (Manager.DomainDataSet.Exists(aspectSummaryID))
                        {
                            AddResultFieldDefinitions(aspectSummaryID, labelField);
                        }
                    }
                }
                finally
                {
                     DisposeLibrary.SafeDispose(ref aspectSummaryIDs);
                }
			}
		}

		/// <summary>
		/// Adds columns for one aspect only when the main-score result record type defines a field
		/// named like MainScoreResults_CustomAspect_12_Score for aspect 12. The aspect's source
		/// field comes first, taken from the pipe-definition cache, and the aspect's score column
		/// follows it.
		/// </summary>
		private void AddResultFieldDefinitions(int aspectID, IField labelField)
		{
            IField field = GetField(aspectID);
            IField aspectLabelField = Manager.DomainDataSet.FieldManager.ModelingElementField(ModelingElementField.Label.ToString(), DomainElementType.AspectSummary, 150);
            string resultName = FieldsMainScoreResults.MainScoreResults_CustomAspect_.ToString() + aspectID.ToString() + "_Score";

            IResultRecordType resultRecord = Manager.DomainDataSet.DomainDataSetType().ResultRecordType(ResultRecordType.MainScoreResults.ToString());
            if (resultRecord.FieldTypeExists(resultName))
            {
                if (field != null && PipeFieldDefinitions.ContainsKey(field.Name))
                {
                    // The reused definition is relabelled with the localized "AspectFieldLabel"
                    // format, which combines the field label with the aspect's label.
                    FieldDefinitions.Add(PipeFieldDefinitions[field.Name]);
                    (FieldDefinitions[FieldDefinitions.Count - 1] as FieldDefinitionBase).Label = TextManager.Current["AspectFieldLabel", field.Label, (aspectLabelField.GetValue(aspectID) as string)];
                    ColumnDefinitions.Add(new ColumnDefinition(PipeFieldDefinitions[field.Name], 15));
                    // Removing the entry means a later aspect with the same source field adds only
                    // its score column.
                    PipeFieldDefinitions.Remove(field.Name);
                }
            }

			string aspectLabel = labelField.GetValue(aspectID) as string;

            IField resultField = null;
            if (resultRecord.FieldTypeExists(resultName))
            {
                resultField = Manager.DomainDataSet.FieldManager.ResultField(resultName, NumericalEngineType.MainScoreNumericalEngine.ToString(), ResultRecordType.MainScoreResults.ToString());
                FieldDefinitions.Add(new MainScoreUnitizedResultFieldDefinition(this, resultField as IResultNonTimeVariantField, Manager.DomainDataSet.ScenarioManager, NumericPresentationManager[(resultField as IDomainField).FieldType.NumericFormatterName], null, new ElementIdDelegate(GetAspectScenarioID)));
                // The score definition was appended on the line above, so Count - 1 addresses it.
                ColumnDefinitions.Add(new ColumnDefinition(FieldDefinitions[FieldDefinitions.Count - 1], 15));
            }
		}

        /// <summary>
        /// Finds the pipe field an aspect is based on from its MainScoreAspect record. Only an
        /// alternative type name gives an alternative field in the aspect scenario's alternative.
        /// Only a result record type name gives a result field. Any other combination, including
        /// both set, both empty or a null value, gives a modeling element field. Returns null when
        /// the field name is null or empty.
        /// </summary>
        private IField GetField(int aspectID)
        {
            ISupportElementManager supportManager = Manager.DomainDataSet.SupportElementManager(SupportElementRecordType.MainScoreAspect);
            IField aspectField = null;

            IField fieldNameField = supportManager.SupportElementField(FieldsMainScoreAspect.MainScoreAspect_FieldName.ToString());
            IField alternativeTypeNameField = supportManager.SupportElementField(FieldsMainScoreAspect.MainScoreAspect_AlternativeTypeName.ToString());
            IField resultRecordTypeNameField = supportManager.SupportElementField(FieldsMainScoreAspect.MainScoreAspect_ResultRecordTypeName.ToString());

            string fieldName = fieldNameField.GetValue(aspectID) as string;
            string altTypeName = alternativeTypeNameField.GetValue(aspectID) as string;
            string resultRecordName = resultRecordTypeNameField.GetValue(aspectID) as string;

            IDomainElementManager dem = Manager as IDomainElementManager;
            
            if(fieldName != null && fieldName != string.Empty)
            {

                if(altTypeName != string.Empty && resultRecordName == string.Empty)
                {
                    //alternative field
                    aspectField = Manager.DomainDataSet.FieldManager.AlternativeField(fieldName, altTypeName, DomainElementType.IdahoPipe, AlternativeIDFor(altTypeName));
                }
                else if (altTypeName == string.Empty && resultRecordName != string.Empty)
                {
                    aspectField = dem.ResultField(fieldName, resultRecordName);
                }
                else
                {
                    aspectField = dem.ModelingElementField(fieldName);
                }
            }
            
            return aspectField;
        }

        /// <summary>
        /// True when the main score's CapacityScoreType equals 0, and also when MainScoreID is 0 or
        /// that element no longer exists, so the velocity layout is the default.
        /// </summary>
        private bool IsCapacityVelocityScore()
        {
            if (MainScoreID > 0 && Manager.DomainDataSet.Exists(MainScoreID))
            {
                IField capacityScoreTypeField = Manager.DomainDataSet.FieldManager.SupportElementField(FieldsMainScore.CapacityScoreType.ToString(), SupportElementRecordType.MainScore.ToString());
                return ((int)capacityScoreTypeField.GetValue(MainScoreID) == 0);
            }

            return true;
        }

        #endregion

		#region Private Properties

        private int AspectScenarioID
		{
			get { return m_intAspectScenarioID; }
		}

        private int MainScoreID
		{
			get { return m_intMainScoreID; }
		}

        private IDictionary<string, IFieldDefinition> PipeFieldDefinitions
		{
			get
			{
				if (m_listPipeFieldDefinitions == null)
				{
					m_listPipeFieldDefinitions = new Dictionary<string, IFieldDefinition>();
                }

				return m_listPipeFieldDefinitions;
			}
		}

        private IDictionary<string, int> AlternativeIDMap
		{
			get
			{
				if (m_alternativeIDs == null)
				{
					m_alternativeIDs = new Dictionary<string, int>();
                }
				
                return m_alternativeIDs;
			}
		}

		#endregion // Private Properties

        /// <summary>
        /// Passed as the scenario source to each result definition built in this class. It returns
        /// the stored aspect scenario, or the active scenario when the stored ID is 0.
        /// </summary>
        private int GetAspectScenarioID()
        {
            if (AspectScenarioID == 0)
            {
                return Manager.DomainDataSet.ScenarioManager.ActiveScenarioID;
            }
            else
            {
                return AspectScenarioID;
            }
        }

        /// <summary>
        /// Value delegate for cached result definitions. It reads results for the aspect scenario,
        /// and when that scenario has no results for the field it returns the localized
        /// "notAvailable_short" text, so the cell holds a string rather than a number. Time-variant
        /// fields are read at the scenario's active time step.
        /// </summary>
        private object GetResultFieldValue(IFieldDefinition fd, int id)
        {
            IResultField resultField = (fd as ResultFieldDefinitionBase).GetResultField();
            IScenario scenario = Manager.DomainDataSet.ScenarioManager.Element(AspectScenarioID) as IScenario;
            if(!resultField.HasResults(AspectScenarioID))
            {
                return TextManager.Current["notAvailable_short"];
            }
            else if (resultField is IResultTimeVariantField)
            {
                return (resultField as IResultTimeVariantField).GetValue(id, AspectScenarioID, scenario.ActiveTimeStep);
            }
            else
            {
                return (resultField as IResultNonTimeVariantField).GetValue(id, AspectScenarioID);
            }
        }
	}

	#region StringKeyComparer

	/// <summary>
	/// Comparer class that compares the Label property (a string value) of two FieldNameProperties items. 
	/// </summary>
	class StringKeyFieldNamePropertiesComparer : IComparer
	{
		#region IComparer Members

		/// <summary>
		/// Both arguments must be FieldNameProperties or the cast throws. Order follows
		/// string.CompareTo, and a null Label on x throws.
		/// </summary>
		public int Compare(Object x, Object y)
		{
			string label1 = ((FieldNameProperties)x).Label;
            string label2 = ((FieldNameProperties)y).Label;
            return (label1.CompareTo(label2));


		}

		#endregion
	}
	#endregion
}
