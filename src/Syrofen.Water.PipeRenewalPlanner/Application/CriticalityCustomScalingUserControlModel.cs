/*
 * Connects the custom scaling panel to the criticality score settings held by the main score
 * editor model. The minimum, maximum, steps and above-range score definitions are fetched by fixed
 * names from that editor model whenever they are read. The score mapping collection is fetched by
 * name as a CollectionDomainFieldDefinition. InitializeScores gathers the range and step count and
 * has the criticality score table regenerate its rows. InvertScores forwards to the table, and
 * CalculateRange forwards to the editor model's criticality range calculation.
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
    public class CriticalityCustomScalingUserControlModel : CustomScalingUserControlModelBase
    {
        public CriticalityCustomScalingUserControlModel( IApplicationModel aapplicationModel, MainScoreListViewEditorModel editorModel )
            : base( aapplicationModel, editorModel )
        {
        }

        #region CustomScalingUserControlModelBase Methods and Properties

        /// <summary>
        /// Expects a CriticalityScoreCollectionTableEditorModel; any other table model type makes
        /// the final cast throw, though the field values have already been read by then.
        /// </summary>
        public override void InitializeScores( Syrofen.Framework.Adapting.ITableEditorModel tableModel )
        {
            DynamicUnitizedDomainFieldDefinition udfdMin = (DynamicUnitizedDomainFieldDefinition)MinimumFieldDefinition;
            DynamicUnitizedDomainFieldDefinition udfdMax = (DynamicUnitizedDomainFieldDefinition)MaximumFieldDefinition;
            double min = Convert.ToDouble( udfdMin.Value );
            double max = Convert.ToDouble( udfdMax.Value );
            // Convert.ToInt32 turns a null value into 0 and rounds a fractional double to the
            // nearest integer, halves to even.
            int steps = Convert.ToInt32( StepsFieldDefinition.Value );

            ( (CriticalityScoreCollectionTableEditorModel)tableModel ).InitializeData( min, max, steps );
            
        }
        
        public override void InvertScores( ITableEditorModel tableModel )
        {
            ( (CriticalityScoreCollectionTableEditorModel)tableModel ).Invert();
        }

        public override void CalculateRange( bool quick )
        {

            MainScoreEditorModel.CalculateCriticalityRange(quick);
        }


        #endregion

        public override IBindingFieldDefinition MinimumFieldDefinition
        {
            get { return MainScoreEditorModel.BindingFieldDefinitionNamed( "MainScore_CriticalityMinimum" ); }
        }

        public override IBindingFieldDefinition MaximumFieldDefinition
        {
            get { return MainScoreEditorModel.BindingFieldDefinitionNamed( "MainScore_CriticalityMaximum" ); }
        }

        public override IBindingFieldDefinition StepsFieldDefinition
        {
            get { return MainScoreEditorModel.BindingFieldDefinitionNamed( "MainScore_CriticalitySteps" ); }
        }

        public override IBindingFieldDefinition AboveRangeScoreFieldDefinition
        {
            get
            {
                return MainScoreEditorModel.BindingFieldDefinitionNamed("MainScore_CriticalityAboveRangeScore");
            }
        }

        public override CollectionDomainFieldDefinition ScoreMappingFieldDefinition
        {
            // The as cast yields null, instead of throwing, when the field named
            // CriticalityScoreCollection is not a CollectionDomainFieldDefinition.
            get { return MainScoreEditorModel.FieldDefinitionNamed( "CriticalityScoreCollection" ) as CollectionDomainFieldDefinition; }
        }
    }
}
