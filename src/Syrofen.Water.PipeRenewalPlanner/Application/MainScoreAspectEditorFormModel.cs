/*
 * Form model for editing the main score aspects of one assigned project. The list view editor
 * model and the user control model are created on first access and kept until Dispose, and the
 * control model is built on top of the editor model. The editor model can only be created while
 * the assigned project is the application's current project. Dispose releases both models, clears
 * the references and then disposes the base form model.
 */
using System.Windows.Forms;

using Syrofen.Framework.Adapting;
using Syrofen.Framework.Database;
using Syrofen.Framework.Application;
using Syrofen.Framework.Support;
using Syrofen.Water.PipeRenewalPlanner.EditorModel;
using Syrofen.Domain;

namespace Syrofen.Water.PipeRenewalPlanner.Application
{
    public class MainScoreAspectEditorFormModel : PreInitializedSyrofenFormModel
    {
        #region Class Constructors

        public MainScoreAspectEditorFormModel( IDomainProject assignedProject )
            : base( "MainScoreAspect" )
        {
            m_assignedProject = assignedProject;
        }
        #endregion // Class Constructors

        #region Class Properties

        public MainScoreAspectListViewEditorModel MainScoreAspectEditorModel
        {
            // While NewMainScoreAspectEditorModel returns null nothing is cached, so every read
            // retries the creation; once a model exists it is reused.
            get { return m_editorModel == null ? m_editorModel = NewMainScoreAspectEditorModel() : m_editorModel; }
        }

        public MainScoreAspectUserControlModel MainScoreAspectControlModel
        {
            // Reading this first builds the editor model too; if that comes back null because the
            // project is not current, the control model is still created and cached with a null
            // editor model.
            get { return m_controlModel == null ? m_controlModel = new MainScoreAspectUserControlModel( DomainApplicationModel, AssignedProject, MainScoreAspectEditorModel ) : m_controlModel; }
        }
        #endregion

        #region Class Methods

        public override void Dispose()
        {
            if( null != m_editorModel )
            {
                m_editorModel.Dispose();
            }
            // Clearing the reference makes a later read of MainScoreAspectEditorModel build a new
            // model rather than return the disposed one.
            m_editorModel = null;

            if( null != m_controlModel )
            {
                m_controlModel.Dispose();
            }
            m_controlModel = null;

            base.Dispose();
        }

        #endregion // Class Methods

        #region Events and Event Handlers

        #endregion // Events and Event Handlers

        #region Tool Strip IDs

        #endregion

        #region Abstract Form Model Implementation
        public override string HelpId
        {
            get { return "75001"; }
        }

        #endregion // Abstract Form Model Implementation
        #region Private Methods and Properties
        private MainScoreAspectListViewEditorModel NewMainScoreAspectEditorModel()
        {
            // A reference comparison: a project that is not the current one gets no editor model.
            if( AssignedProject != DomainApplicationModel.ProjectManager.CurrentProject )
            {
                return null;
            }
            ISupportElementManager sem = AssignedProject.DomainDataSet.SupportElementManager( "MainScoreAspect" );
            return new MainScoreAspectListViewEditorModel( sem, AssignedProject.NumericPresentationManager, DomainApplicationModel.SupportElementEventChannel, AssignedProject.UndoManager, AssignedProject );
        }
        IDomainProject AssignedProject
        {
            get { return m_assignedProject; }
        }
        #endregion // Private Methods and Properties

        #region Private Member Variables
        private IDomainProject m_assignedProject;
        private MainScoreAspectListViewEditorModel m_editorModel;
        private MainScoreAspectUserControlModel m_controlModel;
        #endregion
    }
}
