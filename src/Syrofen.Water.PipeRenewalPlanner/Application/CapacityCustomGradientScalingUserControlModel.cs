/*
 * Binds the custom scaling panel to the capacity gradient settings of the main score editor model.
 * The minimum, maximum and steps definitions are looked up by name on that editor model each time
 * they are read. InitializeScores reads their current values and hands them to the gradient
 * collection table so it can rebuild its score rows. InvertScores passes straight through to the
 * table, and CalculateRange passes straight through to the editor model's head loss gradient range
 * calculation.
 */
using System;

using Syrofen.Framework.Adapting;
using Syrofen.Framework.Application;
using Syrofen.Framework.Support;
using Syrofen.Water.PipeRenewalPlanner.EditorModel;
using Syrofen.Support.Support;
using Syrofen.Support.Units;
using Syrofen.Mapping.Adapting;
using Syrofen.Water.PipeRenewalPlanner.EditorModel.Collections;

namespace Syrofen.Water.PipeRenewalPlanner.Application
{
    public class CapacityCustomGradientScalingUserControlModel : CustomScalingUserControlModelBase
    {
        public CapacityCustomGradientScalingUserControlModel( IApplicationModel aapplicationModel, MainScoreListViewEditorModel editorModel )
            : base( aapplicationModel, editorModel )
        {
        }

        #region CustomScalingUserControlModelBase Methods and Properties

        /// <summary>
        /// The caller must pass a CapacityGradientCollectionTableEditorModel; any other table model
        /// makes the final cast throw InvalidCastException.
        /// </summary>
        public override void InitializeScores( Syrofen.Framework.Adapting.ITableEditorModel tableModel )
        {
            DynamicUnitizedDomainFieldDefinition udfdMin = (DynamicUnitizedDomainFieldDefinition)MinimumFieldDefinition;
            DynamicUnitizedDomainFieldDefinition udfdMax = (DynamicUnitizedDomainFieldDefinition)MaximumFieldDefinition;
            double min = Convert.ToDouble( udfdMin.Value );
            double max = Convert.ToDouble( udfdMax.Value );
            // When the steps value is a double, Convert.ToInt32 rounds to the nearest integer with
            // halves going to even, so 4.5 becomes 4.
            int steps = Convert.ToInt32( StepsFieldDefinition.Value );

            ( (CapacityGradientCollectionTableEditorModel)tableModel ).InitializeData( min, max, steps );

        }

        public override void InvertScores( ITableEditorModel tableModel )
        {
            ( (CapacityGradientCollectionTableEditorModel)tableModel ).Invert();
        }

        public override void CalculateRange( bool quick )
        {

            MainScoreEditorModel.CalculateHeadLossGradientRange( quick );
        }

        #endregion

        public override IBindingFieldDefinition MinimumFieldDefinition
        {
            get { return MainScoreEditorModel.BindingFieldDefinitionNamed( "MainScore_CapacityGradientMinimum" ); }
        }

        public override IBindingFieldDefinition MaximumFieldDefinition
        {
            get { return MainScoreEditorModel.BindingFieldDefinitionNamed( "MainScore_CapacityGradientMaximum" ); }
        }

        public override IBindingFieldDefinition StepsFieldDefinition
        {
            get { return MainScoreEditorModel.BindingFieldDefinitionNamed( "MainScore_CapacityGradientSteps" ); }
        }

        public override CollectionDomainFieldDefinition ScoreMappingFieldDefinition
        {
            get { return MainScoreEditorModel.FieldDefinitionNamed( "CapacityGradientCollection" ) as CollectionDomainFieldDefinition; }
        }

        /// <summary>
        /// Unlike the three range definitions, InitializeScores does not read this one; it is only
        /// exposed through the base class.
        /// </summary>
        public override IBindingFieldDefinition AboveRangeScoreFieldDefinition
        {
            get
            {
                return MainScoreEditorModel.BindingFieldDefinitionNamed("MainScore_CapacityGradientAboveRangeScore");
            }
        }

    }
}
