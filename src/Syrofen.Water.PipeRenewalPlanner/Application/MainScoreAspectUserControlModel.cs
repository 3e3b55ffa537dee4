/*
 * Holds the project and list-view editor model it is given and hands out two child user-control
 * models, each built on its first read. The score-mapping child gets the same application model,
 * project and editor model. The quick attribute selection child is built with fixed arguments.
 * Dispose disposes only the children this class created, then clears them before the base dispose
 * runs.
 */
using Syrofen.Framework.Application;
using Syrofen.Framework.Windows.Forms.Application;
using Syrofen.Water.PipeRenewalPlanner.EditorModel;

namespace Syrofen.Water.PipeRenewalPlanner.Application
{
    public class MainScoreAspectUserControlModel : SyrofenUserControlModel
    {
        #region Fields

        /// <summary>
        /// Read only through AssignedProject, when the score-mapping child is first built.
        /// </summary>
        private IDomainProject m_assignedProject;
        private MainScoreAspectListViewEditorModel m_editorModel;
        /// <summary>
        /// Null until ScoreMappingControlModel is first read. Dispose checks it before disposing.
        /// </summary>
        private ScoreMappingUserControlModel m_controlModel;
        private QuickAttributeSelectionUserControlModel m_controlModelQuickSelection;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Only stores its arguments; neither child model is created here.
        /// </summary>
        public MainScoreAspectUserControlModel(IApplicationModel aapplicationModel, IDomainProject assignedProject, MainScoreAspectListViewEditorModel editorModel)
            : base("MainScoreAspect", aapplicationModel)
        {
            m_assignedProject = assignedProject;
            m_editorModel = editorModel;
        }

        #endregion Constructors

        #region Properties

        public MainScoreAspectListViewEditorModel MainScoreAspectEditorModel
        {
            get
            {
                return m_editorModel;
            }
        }

        public ScoreMappingUserControlModel ScoreMappingControlModel
        {
            get
            {
                // Repeated reads return the same instance. After Dispose sets the field to null, a
                // later read would build a fresh one.
                if (m_controlModel == null)
                {
                    m_controlModel = new ScoreMappingUserControlModel(DomainApplicationModel, AssignedProject, MainScoreAspectEditorModel);
                }

                return m_controlModel;
            }
        }

        public QuickAttributeSelectionUserControlModel QuickAttributeSelectionUserControlModel
        {
            get
            {
                if (m_controlModelQuickSelection == null)
                {
                    // The integer and flag arguments are fixed, so every instance of this model
                    // sets up the quick selection the same way.
                    m_controlModelQuickSelection = new QuickAttributeSelectionUserControlModel(DomainApplicationModel, 69, false, true, false);
                }

                return m_controlModelQuickSelection;
            }
        }

        private IDomainProject AssignedProject
        {
            get
            {
                return m_assignedProject;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// The editor model passed to the constructor is not disposed here. Only the lazily created
        /// children are.
        /// </summary>
        public override void Dispose()
        {
            if (m_controlModel != null)
            {
                m_controlModel.Dispose();
            }

            // Clearing the field after disposal means a second Dispose call skips that child
            // instead of disposing it again.
            m_controlModel = null;
            if (m_controlModelQuickSelection != null)
            {
                m_controlModelQuickSelection.Dispose();
            }

            m_controlModelQuickSelection = null;
            base.Dispose();
        }

        #endregion Methods
    }
}
