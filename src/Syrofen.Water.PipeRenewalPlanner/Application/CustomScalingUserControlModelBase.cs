/*
 * Forms the common base for the custom scaling panel models, each of which scales one kind of main
 * score. It stores the main score editor model given at construction and passes the fixed name
 * CustomScaling to the base user control model. Subclasses decide which named field definitions
 * hold the range, steps and above-range score, how the score table is filled or inverted, and
 * which range calculation the editor model runs.
 */
using Syrofen.Framework.Adapting;
using Syrofen.Framework.Application;
using Syrofen.Framework.Support;
using Syrofen.Water.PipeRenewalPlanner.EditorModel;

namespace Syrofen.Water.PipeRenewalPlanner.Application
{
    public abstract class CustomScalingUserControlModelBase : SyrofenUserControlModel
    {
        public CustomScalingUserControlModelBase( IApplicationModel aapplicationModel, MainScoreListViewEditorModel editorModel )
            : base( "CustomScaling", aapplicationModel )
        {
            m_editorModel = editorModel;
        }

        public MainScoreListViewEditorModel MainScoreEditorModel
        {
            get { return m_editorModel; }
        }

        #region Abstract Methods and Properties
        public abstract void InitializeScores( ITableEditorModel iTableEditorModel );

        public abstract void InvertScores( ITableEditorModel iTableEditorModel );

        public abstract void CalculateRange( bool quick );

        public abstract IBindingFieldDefinition MinimumFieldDefinition
        {
            get;
        }

        public abstract IBindingFieldDefinition MaximumFieldDefinition
        {
            get;
        }

        public abstract IBindingFieldDefinition StepsFieldDefinition
        {
            get;
        }

        public abstract IBindingFieldDefinition AboveRangeScoreFieldDefinition
        {
            get;
        }

        public abstract CollectionDomainFieldDefinition ScoreMappingFieldDefinition
        {
            get;
        }        

        #endregion

        #region Private Members

        /// <summary>
        /// Set once in the constructor and never replaced by this class.
        /// </summary>
        private MainScoreListViewEditorModel m_editorModel;

        #endregion


    }
}
