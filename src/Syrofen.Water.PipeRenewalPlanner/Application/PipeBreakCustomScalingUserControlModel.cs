/*
 * Pipe-break version of the custom scaling model. It points the base class at the main score
 * editor's pipe-break fields by fixed names: minimum, maximum, steps, above-range score and score
 * collection. InitializeScores reads the minimum, maximum and step count from those definitions
 * and passes them to the pipe-break score table. Inversion goes to the table, and range
 * calculation goes to the editor model's break-rate range.
 */
using System;

using Syrofen.Framework.Adapting;
using Syrofen.Framework.Application;

using Syrofen.Mapping.Adapting;

using Syrofen.Water.PipeRenewalPlanner.EditorModel;
using Syrofen.Water.PipeRenewalPlanner.EditorModel.Collections;

namespace Syrofen.Water.PipeRenewalPlanner.Application
{
    public class PipeBreakCustomScalingUserControlModel : CustomScalingUserControlModelBase
    {
        public PipeBreakCustomScalingUserControlModel(IApplicationModel aapplicationModel, MainScoreListViewEditorModel editorModel)
            : base(aapplicationModel, editorModel)
        {
        }

        /// <summary>
        /// The table model must be a PipeBreakScoreCollectionTableEditorModel, and the minimum and
        /// maximum definitions must be DynamicUnitizedDomainFieldDefinition, or the casts throw
        /// InvalidCastException. The values are passed on unchanged; for example, minimum 0,
        /// maximum 10 and 5 steps reach InitializeData as 0, 10 and 5.
        /// </summary>
        public override void InitializeScores(ITableEditorModel tableModel)
        {
            double dblMinValue = Convert.ToDouble(((DynamicUnitizedDomainFieldDefinition)MinimumFieldDefinition).Value);
            double dblMaxValue = Convert.ToDouble(((DynamicUnitizedDomainFieldDefinition)MaximumFieldDefinition).Value);
            // If the stored value is a double, Convert.ToInt32 rounds to the nearest integer with
            // ties to even, so 4.5 becomes 4. A null value converts to 0.
            int intSteps = Convert.ToInt32(StepsFieldDefinition.Value);

            ((PipeBreakScoreCollectionTableEditorModel)tableModel).InitializeData(dblMinValue, dblMaxValue, intSteps);
        }

        public override void InvertScores(ITableEditorModel tableModel)
        {
            ((PipeBreakScoreCollectionTableEditorModel)tableModel).Invert();
        }

        public override void CalculateRange(bool quick)
        {
            // The quick flag is passed straight through to the editor model.
            MainScoreEditorModel.CalculateBreakRateRange(quick);
        }

        public override IBindingFieldDefinition MinimumFieldDefinition
        {
            get
            {
                return MainScoreEditorModel.BindingFieldDefinitionNamed("MainScore_PipeBreakMinimum");
            }
        }

        public override IBindingFieldDefinition MaximumFieldDefinition
        {
            get
            {
                return MainScoreEditorModel.BindingFieldDefinitionNamed("MainScore_PipeBreakMaximum");
            }
        }

        public override IBindingFieldDefinition StepsFieldDefinition
        {
            get
            {
                return MainScoreEditorModel.BindingFieldDefinitionNamed("MainScore_PipeBreakSteps");
            }
        }

        public override CollectionDomainFieldDefinition ScoreMappingFieldDefinition
        {
            get
            {
                // The "as" cast yields null, instead of throwing, when the named field is not a
                // collection definition.
                return MainScoreEditorModel.FieldDefinitionNamed("PipeBreakScoreCollection") as CollectionDomainFieldDefinition;
            }
        }

        public override IBindingFieldDefinition AboveRangeScoreFieldDefinition
        {
            get
            {
                return MainScoreEditorModel.BindingFieldDefinitionNamed("MainScore_PipeBreakAboveRangeScore");
            }
        }
    }
}
