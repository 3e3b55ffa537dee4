/*
 * Builds the score mapping tables for a main score aspect and fills their score maps from the
 * range the user entered. NewColorMappingTableEditorModel looks up the project's support element
 * field for the given collection name. It takes the aspect's stored collection, or an empty one
 * when the editor model has no element id, and picks a table model type by that same name. Every
 * table gets GetAspectID as a callback, so it reads the editor model's element id when it needs
 * it. InitializeScoreMaps reads minimum, maximum and step count from the editor model and passes
 * them to a table. The project and editor model are fixed at construction.
 */
namespace Syrofen.Water.PipeRenewalPlanner.Application
{
    using Syrofen.Domain;
    using Syrofen.Domain.ModelingObjects;
    using Syrofen.Framework.Adapting;
    using Syrofen.Framework.Application;
    using Syrofen.Mapping.Adapting;
    using Syrofen.Support.Support;
    using Syrofen.Support.Units;
    using Syrofen.Water.PipeRenewalPlanner.Domain;
    using Syrofen.Water.PipeRenewalPlanner.EditorModel.Collections;
    using Syrofen.Water.PipeRenewalPlanner.EditorModel;

    using System;

    public class ScoreMappingUserControlModel : SyrofenUserControlModel
    {
        /// <summary>
        /// Both stored references are only read afterwards; nothing in this class replaces them.
        /// </summary>
        public ScoreMappingUserControlModel(IApplicationModel aapplicationModel, IDomainProject assignedProject, MainScoreAspectListViewEditorModel aspectEditorModel)
            : base("MainScoreAspect", aapplicationModel)
        {
            m_assignedProject = assignedProject;
            m_editorModel = aspectEditorModel;
        }

        /// <summary>
        /// The editor model must expose MainScoreAspect_Minimum and MainScoreAspect_Maximum as
        /// DynamicUnitizedDomainFieldDefinition. Otherwise the as-casts give null and reading Value
        /// throws NullReferenceException.
        /// </summary>
        public void InitializeScoreMaps(ScoreCollectionTableModelBase currentScoreMappingTable)
        {
            // These NaN starting values are always overwritten below, before they are used.
            double dblMinimum = double.NaN;
            double dblMaximum = double.NaN;
            DynamicUnitizedDomainFieldDefinition minimumField = MainScoreAspectEditorModel.FieldDefinitionNamed("MainScoreAspect_Minimum") as DynamicUnitizedDomainFieldDefinition;
            DynamicUnitizedDomainFieldDefinition maximumField = MainScoreAspectEditorModel.FieldDefinitionNamed("MainScoreAspect_Maximum") as DynamicUnitizedDomainFieldDefinition;

            // For date-time tables, Value must be a string that parses in the current culture.
            // ToOADate turns it into a day count whose fractional part is the time of day, so 6
            // a.m. adds 0.25. Other tables convert Value with the current culture, so under a
            // comma-decimal culture "1,5" becomes 1.5.
            dblMinimum = (currentScoreMappingTable.FieldDataType == FieldDataType.dataDateTime ? DateTime.Parse((string)minimumField.Value, System.Globalization.CultureInfo.CurrentCulture).ToOADate() : Convert.ToDouble(minimumField.Value, System.Globalization.CultureInfo.CurrentCulture));
            dblMaximum = (currentScoreMappingTable.FieldDataType == FieldDataType.dataDateTime ? DateTime.Parse((string)maximumField.Value, System.Globalization.CultureInfo.CurrentCulture).ToOADate() : Convert.ToDouble(maximumField.Value, System.Globalization.CultureInfo.CurrentCulture));
            // int.Parse throws FormatException for text such as "2.5".
            int intNumberSteps = int.Parse(MainScoreAspectEditorModel.BindingFieldDefinitionNamed("MainScoreAspect_Steps").Value.ToString());//this seems to be the only way to get the final user entered Value. 

            // The table receives the range already as doubles, so it does not need to know whether
            // the bounds came from dates or numbers.
            currentScoreMappingTable.InitializeScoreMaps(dblMinimum, dblMaximum, intNumberSteps);
        }

        public virtual ScoreCollectionTableModelBase NewColorMappingTableEditorModel(string name, IField initialField)
        {
            // The support element field is looked up under the collection name on the
            // MainScoreAspect element type, so name must be one of the collection field names
            // known to the field manager.
            var scoreCollectionField = AssignedProject.DomainDataSet.FieldManager.SupportElementField(name, "MainScoreAspect");
            ICollectionFieldListManager collectionFieldListManager = null;

            // Any id of zero or more counts as an existing aspect whose stored collection is read.
            // Ids of -1 or lower get an empty list manager from the field instead.
            if (MainScoreAspectEditorModel.ElementId > -1)
            {
                collectionFieldListManager = (ICollectionFieldListManager)scoreCollectionField.GetValue(MainScoreAspectEditorModel.ElementId);
            }
            else
            {
                // Throws InvalidCastException if the field found by name is not an
                // ICollectionField.
                collectionFieldListManager = ((ICollectionField)scoreCollectionField).GetEmptyCollectionFieldListManager();
            }

            ScoreCollectionTableModelBase scoreCollectionTableModel = null;

            // A name matching no case leaves the result null, so callers must handle a null table.
            // Every branch receives the same list manager and initial field.
            switch (name)
            {
                case "DateTimeScoreCollection":
                    scoreCollectionTableModel = NewDateTimeScoringTableModel(collectionFieldListManager, initialField);
                    break;

                case "EnumeratedScoreCollection":
                    scoreCollectionTableModel = NewEnumeratedScoringTableModel(collectionFieldListManager, initialField);
                    break;

                case "TextScoreCollection":
                    scoreCollectionTableModel = NewTextScoringTableModel(collectionFieldListManager, initialField);
                    break;

                case "ReferenceScoreCollection":
                    scoreCollectionTableModel = NewReferenceScoringTableModel(collectionFieldListManager, initialField);
                    break;

                case "BooleanScoreCollection":
                    scoreCollectionTableModel = NewBooleanScoringTableModel(collectionFieldListManager, initialField);
                    break;

                case "UnitizedScoreCollection":
                    scoreCollectionTableModel = NewUnitizedScoringTableModel(collectionFieldListManager, initialField);
                    break;
                case "IntegerScoreCollection":
                    scoreCollectionTableModel = NewIntegerScoringTableModel(collectionFieldListManager, initialField);
                    break;
            }

            return scoreCollectionTableModel;
        }

        public MainScoreAspectListViewEditorModel MainScoreAspectEditorModel
        {
            get
            {
                return m_editorModel;
            }
        }

        /// <summary>
        /// These factories are virtual so a subclass can substitute its own table type for any
        /// collection name.
        /// </summary>
        protected virtual ScoreCollectionTableModelBase NewDateTimeScoringTableModel(
            ICollectionFieldListManager cflm, IField initialField)
        {
            // GetAspectID is passed as a delegate rather than as a value, so the table reads the
            // aspect id at the moment it needs it.
            var scoreCollectionTableModel = new DateTimeScoreCollectionTableModel(cflm, "DateTimeScoreCollection",
                AssignedProject.NumericPresentationManager, GetAspectID, AssignedProject.DomainDataSet);

            // Dynamic formatting is set after construction here, using the field the caller
            // supplied.
            scoreCollectionTableModel.SetDynamicNumericFormatting(initialField);
            return scoreCollectionTableModel;
        }

        protected virtual ScoreCollectionTableModelBase NewEnumeratedScoringTableModel(ICollectionFieldListManager cflm, IField initialField)
        {
            var scoreCollectionTableModel = new EnumeratedScoreCollectionTableModel(cflm, "EnumeratedScoreCollection",
                AssignedProject.NumericPresentationManager, GetAspectID, AssignedProject.DomainDataSet);

            scoreCollectionTableModel.SetDynamicNumericFormatting(initialField);
            return scoreCollectionTableModel;
        }

        protected virtual ScoreCollectionTableModelBase NewTextScoringTableModel(ICollectionFieldListManager cflm, IField initialField)
        {
            var scoreCollectionTableModel = new TextScoreCollectionTableModel(cflm, "TextScoreCollection",
                AssignedProject.NumericPresentationManager, GetAspectID, AssignedProject.DomainDataSet);

            scoreCollectionTableModel.SetDynamicNumericFormatting(initialField);
            return scoreCollectionTableModel;
        }

        protected virtual ScoreCollectionTableModelBase NewReferenceScoringTableModel(ICollectionFieldListManager cflm, IField initialField)
        {
            var scoreCollectionTableModel = new ReferenceScoreCollectionTableModel(cflm, "ReferenceScoreCollection",
                AssignedProject.NumericPresentationManager, GetAspectID, AssignedProject.DomainDataSet);

            scoreCollectionTableModel.SetDynamicNumericFormatting(initialField);
            return scoreCollectionTableModel;
        }

        protected virtual ScoreCollectionTableModelBase NewBooleanScoringTableModel(ICollectionFieldListManager cflm, IField initialField)
        {
            var scoreCollectionTableModel = new BooleanScoreCollectionTableModel(cflm, "BooleanScoreCollection",
                AssignedProject.NumericPresentationManager, GetAspectID, AssignedProject.DomainDataSet);

            scoreCollectionTableModel.SetDynamicNumericFormatting(initialField);
            return scoreCollectionTableModel;
        }

        protected virtual ScoreCollectionTableModelBase NewUnitizedScoringTableModel(ICollectionFieldListManager cflm, IField initialField)
        {
            // The unitized table takes the initial field through its constructor and does not call
            // SetDynamicNumericFormatting afterwards.
            var scoreCollectionTableModel = new UnitizedScoreCollectionTableModel(cflm, "UnitizedScoreCollection",
                AssignedProject.NumericPresentationManager, GetAspectID, AssignedProject.DomainDataSet, initialField);

            return scoreCollectionTableModel;
        }

        protected virtual ScoreCollectionTableModelBase NewIntegerScoringTableModel(ICollectionFieldListManager cflm, IField initialField)
        {
            var scoreCollectionTableModel = new IntegerScoreCollectionTableModel(cflm, "IntegerScoreCollection",
                AssignedProject.NumericPresentationManager, GetAspectID, AssignedProject.DomainDataSet);

            return scoreCollectionTableModel;
        }

        private IDomainProject AssignedProject
        {
            get {return m_assignedProject;}
        }

        /// <summary>
        /// Each call reads the editor model's current ElementId, so tables created earlier see any
        /// later change to that id.
        /// </summary>
        private int GetAspectID()
        {
            return this.MainScoreAspectEditorModel.ElementId;
        }

        private IDomainProject m_assignedProject;
        private MainScoreAspectListViewEditorModel m_editorModel;
    }
}
