/*
 * Backs the main score editor form for one project. The constructor subscribes to support-element
 * changes and undo changes, and Dispose removes both handlers. A list-view editor model and a pipe
 * results table are built on first read, but only while the assigned project is the current one.
 * Validate and Compute both fetch the numerical engine and initialise it. They then gather main
 * score elements, throw away the results table, clear user notifications and run the engine, and
 * any engine exception is turned into notifications plus a warning box. Change events go to
 * UpdateResults, which points the results table at the selected score's representative scenario.
 * SetActiveScenario and ResetActiveScenario are meant to be called as a pair.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

using Syrofen.Framework.Support;
using Syrofen.Framework.Application;
using Syrofen.Framework.Adapting;
using Syrofen.Framework.Windows.Forms.Library;

using Syrofen.Support.User;
using Syrofen.Support.Support;

using Syrofen.Calculations.Support;
using Syrofen.Domain;
using Syrofen.Domain.ModelingObjects;
using Syrofen.Water.PipeRenewalPlanner.EditorModel;
using Syrofen.Water.PipeRenewalPlanner.Calculations.Domain;
using Syrofen.Water.PipeRenewalPlanner.Calculations;

namespace Syrofen.Water.PipeRenewalPlanner.Application
{
    public class MainScoreEditorFormModel : SyrofenFormModel, IMessageHandler
    {
        #region Fields

        /// <summary>
        /// Stays null while the assigned project is not current, because NewMainScoreEditorModel
        /// returns null then. The property getter retries on each read until a model is built.
        /// </summary>
        private MainScoreListViewEditorModel m_editorModel;
        private IDomainProject m_assignedProject;
        /// <summary>
        /// Disposed and nulled at the start of each Validate or Compute run. The next read of
        /// MainScorePipeResultsTableModel therefore builds a fresh table.
        /// </summary>
        private MainScorePipeResultsTableEditorModel m_resultsTableModel;
        /// <summary>
        /// Scenario that was active when SetActiveScenario ran. ResetActiveScenario writes it back,
        /// and it holds 0 if Reset runs before any Set.
        /// </summary>
        private int m_intActiveScenarioID;
        /// <summary>
        /// Handed to the engine's Initialize in both Validate and Compute. It is null unless the
        /// form sets it first.
        /// </summary>
        private ProgressIndicatorDelegate m_progressIndicatorDelegate;
        /// <summary>
        /// Cached after the first read of PipeAssetPlannerLicense and only cleared in Dispose.
        /// </summary>
        private ActiveLicenseFeatureModel m_licenseModel;

        /// <summary>
        /// Name used both to look up the support element manager and as the owner of the
        /// representative-scenario field.
        /// </summary>
        private const string MainScore = "MainScore";

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Both subscriptions hold a reference to this model until Dispose removes them, so Dispose
        /// must run when the form closes.
        /// </summary>
        public MainScoreEditorFormModel(IApplicationModel aapplicationModel, IDomainProject assignedProject)
            : base("MainScore", aapplicationModel)
        {
            m_assignedProject = assignedProject;
            DomainApplicationModel.SupportElementEventChannel.ElementsChanged += SupportElementEventChannel_ElementsChanged;
            AssignedProject.UndoManager.UndoChanged += UndoManager_UndoChanged;

        }
      
        #endregion Constructors

        #region Properties
        
        public IScenarioEventChannel ScenarioEventChannel
        {
            get
            {
                return DomainApplicationModel.ScenarioEventChannel;
            }
        }

        public override string Label
        {
            get
            {
                // The project's label is passed as an argument to the localized title text.
                return TextManager.Current["MainScoreEditorFormTitle", AssignedProject.Label];
            }
        }

        public MainScoreListViewEditorModel MainScoreEditorModel
        {
            get
            {
                if (m_editorModel == null)
                {
                    // May return null when the project is not current. In that case the field
                    // stays null and the next read tries again.
                    m_editorModel = NewMainScoreEditorModel();
                }

                return m_editorModel;
            }
        }

        public IDomainProject AssignedProject
        {
            get
            {
                return m_assignedProject;
            }
        }

        public MainScorePipeResultsTableEditorModel MainScorePipeResultsTableModel
        {
            get
            {
                if (m_resultsTableModel == null)
                {
                    // Building the table reads MainScoreEditorModel, so this can also create the
                    // editor model.
                    m_resultsTableModel = NewResultsTableModel();
                }

                return m_resultsTableModel;
            }
        }

        public ProgressIndicatorDelegate ProgressIndicatorDelegate
        {
            get
            {
                return m_progressIndicatorDelegate;
            }
            set
            {
                m_progressIndicatorDelegate = value;
            }
        }

        public override string HelpId
        {
            get
            {
                return "75000";
            }
        }

        #endregion Properties

        #region Methods

        public override void Dispose()
        {
            // The handlers are removed before the children are disposed, so no change event
            // reaches UpdateResults while the models are being torn down.
            DomainApplicationModel.SupportElementEventChannel.ElementsChanged -= SupportElementEventChannel_ElementsChanged;
            AssignedProject.UndoManager.UndoChanged -= UndoManager_UndoChanged;
            if (m_editorModel != null)
            {
                m_editorModel.Dispose();
            }

            m_editorModel = null;
            if (m_resultsTableModel != null)
            {
                m_resultsTableModel.Dispose();
            }

            m_resultsTableModel = null;
            m_progressIndicatorDelegate = null;
            // Only the cached reference is dropped; the license model is not disposed here.
            m_licenseModel = null;
            base.Dispose();
        }

        /// <summary>
        /// Validates only the selected main score, and initialises the engine without a license.
        /// </summary>
        public void Validate()
        {
            IPipeRenewalPlannerNumericalEngine numEngine = (IPipeRenewalPlannerNumericalEngine)AssignedProject.DomainDataSet.NumericalEngine("MainScoreNumericalEngine");            
            numEngine.Initialize(ProgressIndicatorDelegate, null);

            ISupportElementManager mainScoreManager = AssignedProject.DomainDataSet.SupportElementManager(MainScore);
            ModelingElementCollection elements = new ModelingElementCollection();
            elements.Add(mainScoreManager.Element(MainScoreEditorModel.ElementId));
            
            try
            {
                // The old table is released before validation, and TableModelsChanged tells
                // listeners to drop their references to it.
                if (m_resultsTableModel != null)
                {
                    m_resultsTableModel.Dispose();
                }

                m_resultsTableModel = null;
                DomainApplicationModel.ApplicationEventChannel.NotifyApplicationChanged(this, ApplicationChangeType.TableModelsChanged);
                // Clearing first leaves only this validation's messages in the list.
                AssignedProject.UserNotificationManager.Clear();
                AssignedProject.UserNotificationManager.Refresh();
                numEngine.Validate(elements);
            }
            catch (EngineFatalErrorException ex)
            {
                // Fatal and warning exceptions are handled the same way here. The engine's
                // notifications are added, the list is refreshed, listeners are told, and one
                // shared warning text is shown.
                AssignedProject.UserNotificationManager.AddRange(ex.UserNotifications);
                AssignedProject.UserNotificationManager.Refresh();
                DomainApplicationModel.ApplicationEventChannel.NotifyApplicationChanged(this, ApplicationChangeType.UserNotificationsRefreshed);
                MessageBoxLibrary.ShowWarning(TextManager.Current["MainScoreValidationReturnedMessages"], ApplicationModel.Description.Label);
            }
            catch (EngineWarningsException ex)
            {
                AssignedProject.UserNotificationManager.AddRange(ex.UserNotifications);
                AssignedProject.UserNotificationManager.Refresh();
                DomainApplicationModel.ApplicationEventChannel.NotifyApplicationChanged(this, ApplicationChangeType.UserNotificationsRefreshed);
                MessageBoxLibrary.ShowWarning(TextManager.Current["MainScoreValidationReturnedMessages"], ApplicationModel.Description.Label);
            }
            finally
            {
                // Runs on success and on failure. Exceptions that are not engine exceptions still
                // propagate after the cursor reset.
                DomainApplicationModel.ApplicationEventChannel.NotifyApplicationChanged(this, ApplicationChangeType.CursorReset);
            }
        }

        /// <summary>
        /// With batch false, only the selected main score is run. With batch true, every row in the
        /// editor list is run. For example, a list of 3 rows sends 3 elements to the engine.
        /// </summary>
        public void Compute(bool batch)
        {
            IPipeRenewalPlannerNumericalEngine numEngine = (IPipeRenewalPlannerNumericalEngine)AssignedProject.DomainDataSet.NumericalEngine("MainScoreNumericalEngine");                        
            
            // Under test units no license is looked up, and the engine gets null in its place.
            if (!TestUnitPermission.IsTestUnitRunning())
            {
                var licenseModel = PipeAssetPlannerLicense;
                numEngine.Initialize(ProgressIndicatorDelegate, licenseModel.GetActiveLicense());
            }
            else
            {
                numEngine.Initialize(ProgressIndicatorDelegate, null);
            }            
           
            ISupportElementManager mainScoreManager = AssignedProject.DomainDataSet.SupportElementManager(MainScore);
            ModelingElementCollection elements = new ModelingElementCollection();
            if (!batch)
            {
                elements.Add(mainScoreManager.Element(MainScoreEditorModel.ElementId));
            }
            else
            {
                // Rows are read by index from 0 to Count - 1, through ElementIdAt.
                for (int iRow = 0; iRow < MainScoreEditorModel.Count; iRow++)
                {
                    elements.Add(mainScoreManager.Element(MainScoreEditorModel.ElementIdAt(iRow)));
                }
            }

            try
            {
                if (m_resultsTableModel != null)
                {
                    m_resultsTableModel.Dispose();
                }

                m_resultsTableModel = null;
                DomainApplicationModel.ApplicationEventChannel.NotifyApplicationChanged(this, ApplicationChangeType.TableModelsChanged);
                // The selected score's scenario ID is read before the run. It is used for the
                // notification in the non-batch case.
                ReferenceField activeScenarioIDField = new ReferenceField(AssignedProject.DomainDataSet.FieldManager.SupportElementField("MainScore_RepresentativeScenarioID", MainScore) as IEditField);
                // The cast needs an integer stored in the field. A null or non-integer value
                // throws here, and that is not an engine exception, so only the finally block runs
                // before it propagates.
                int activeMainScoreScenarioID = (int)activeScenarioIDField.GetValue(MainScoreEditorModel.ElementId);
                AssignedProject.UserNotificationManager.Clear();
                AssignedProject.UserNotificationManager.Refresh();
                // Any element in the collection can raise an engine exception. If that happens,
                // the results table is not rebuilt and no scenario notifications are sent.
                numEngine.Run(elements);
                // The field was nulled above, so this read builds a new table for the selected
                // score before refreshing it.
                MainScorePipeResultsTableModel.FullRefresh();
                if (!batch)
                {
                    // In single mode only the selected score's scenario is reported as modified.
                    DomainApplicationModel.ScenarioEventChannel.NotifyScenarioChanged(this, ScenarioChangeType.Modified, activeMainScoreScenarioID);
                }
                else
                {
                    // In batch mode every integer entry in the field's values triggers a
                    // notification. Null or non-integer entries are skipped, and there is no
                    // de-duplication. For example, entries 5, 5 and null give two notifications
                    // for scenario 5.
                    System.Collections.IDictionary scenarioValues = activeScenarioIDField.GetValues();
                    System.Collections.IDictionaryEnumerator scenarioEnumerator = scenarioValues.GetEnumerator();
                    while (scenarioEnumerator.MoveNext())
                    {
                        if (scenarioEnumerator.Value != null && scenarioEnumerator.Value is int)
                        {
                            DomainApplicationModel.ScenarioEventChannel.NotifyScenarioChanged(this, ScenarioChangeType.Modified, (int)scenarioEnumerator.Value);
                        }
                    }
                }
            }
            catch (EngineFatalErrorException ex)
            {
                AssignedProject.UserNotificationManager.AddRange(ex.UserNotifications);
                AssignedProject.UserNotificationManager.Refresh();
                DomainApplicationModel.ApplicationEventChannel.NotifyApplicationChanged(this, ApplicationChangeType.UserNotificationsRefreshed);
                // Unlike Validate, fatal errors and warnings show different messages here.
                MessageBoxLibrary.ShowWarning(TextManager.Current["MainScoreFailed"], ApplicationModel.Description.Label);
            }
            catch (EngineWarningsException ex)
            {
                AssignedProject.UserNotificationManager.AddRange(ex.UserNotifications);
                AssignedProject.UserNotificationManager.Refresh();
                DomainApplicationModel.ApplicationEventChannel.NotifyApplicationChanged(this, ApplicationChangeType.UserNotificationsRefreshed);
                MessageBoxLibrary.ShowWarning(TextManager.Current["MainScoreWarnings"], ApplicationModel.Description.Label);
            }
            finally
            {
                DomainApplicationModel.ApplicationEventChannel.NotifyApplicationChanged(this, ApplicationChangeType.CursorReset);
            }
        }

        public void UpdateResults()
        {
            // This could be due to a domain update, if the editor hasn't been updated yet.
            // Ignore the event and wait until it gets updated
            if (MainScoreEditorModel.Position < 0 || MainScoreEditorModel.ElementId == -1)
            {
                return;
            }
            
            if (AssignedProject == null)
            {
                return;
            }

            // Check if it's opened
            if(!AssignedProject.IsOpen)
            {
                return;
            }

            // Check if the assigned project is the current project
            if (AssignedProject != DomainApplicationModel.ProjectManager.CurrentProject)
            {
                return;
            }

            // Get the main score scenario id associated with the main score property
            ReferenceField activeScenarioIDField = new ReferenceField(AssignedProject.DomainDataSet.FieldManager.SupportElementField("MainScore_RepresentativeScenarioID", MainScore) as IEditField);
            // Reading MainScorePipeResultsTableModel may build the table here if Compute or
            // Validate has just discarded it.
            MainScorePipeResultsTableModel.UpdateMainScoreID(MainScoreEditorModel.ElementId, (int)(activeScenarioIDField.GetValue(MainScoreEditorModel.ElementId)));
        }

        /// <summary>
        /// Each of these factory methods returns a new instance that shares this form's editor
        /// model. The instances are not cached or disposed by this class.
        /// </summary>
        public CustomScalingUserControlModelBase NewCapacityCustomScalingUserControlModel()
        {
            return new CapacityCustomScalingUserControlModel(DomainApplicationModel, MainScoreEditorModel);
        }

        public CustomScalingUserControlModelBase NewCapacityCustomGradientScalingUserControlModel()
        {
            return new CapacityCustomGradientScalingUserControlModel(DomainApplicationModel, MainScoreEditorModel);
        }

        public CustomScalingUserControlModelBase NewCriticalityCustomScalingUserControlModel()
        {
            return new CriticalityCustomScalingUserControlModel(DomainApplicationModel, MainScoreEditorModel);
        }

        public CustomScalingUserControlModelBase NewPipeBreakCustomScalingUserControlModel()
        {
            return new PipeBreakCustomScalingUserControlModel(DomainApplicationModel, MainScoreEditorModel);
        }

        /// <summary>
        /// Saves the project's active scenario, then switches to the scenario stored on the
        /// selected main score. Calling it twice before ResetActiveScenario saves the already
        /// switched scenario, so the first one would not be restored.
        /// </summary>
        public void SetActiveScenario()
        {
            m_intActiveScenarioID = AssignedProject.DomainDataSet.ScenarioManager.ActiveScenarioID;
            ReferenceField activeScenarioIDField = new ReferenceField(AssignedProject.DomainDataSet.FieldManager.SupportElementField("MainScore_RepresentativeScenarioID", MainScore) as IEditField);
            int scenarioId = (int)(activeScenarioIDField.GetValue(MainScoreEditorModel.ElementId));

            AssignedProject.DomainDataSet.ScenarioManager.ActiveScenarioID = scenarioId;
        }

        public void ResetActiveScenario()
        {
            // Restores whatever the last SetActiveScenario saved.
            AssignedProject.DomainDataSet.ScenarioManager.ActiveScenarioID = m_intActiveScenarioID;
        }

        public void ShowWarning(string astringMessage)
        {
            MessageBoxLibrary.ShowWarning(astringMessage, ApplicationModel.Description.Label);
        }

        private MainScoreListViewEditorModel NewMainScoreEditorModel()
        {
            // Check if it's the current project
            if (AssignedProject != DomainApplicationModel.ProjectManager.CurrentProject)
            {
                return null;
            }

            // Past the check above, this is the same project as AssignedProject.
            IDomainProject currentProject = DomainApplicationModel.ProjectManager.CurrentProject;
            ISupportElementManager
                mainScoreManager = currentProject.DomainDataSet.SupportElementManager(MainScore);

            return new MainScoreListViewEditorModel(
                mainScoreManager.SupportElementTypeID,
                mainScoreManager,
                CurrentNumericPresentationManager,
                DomainApplicationModel.SupportElementEventChannel,
                currentProject.UndoManager,
                currentProject);

        }

        private MainScorePipeResultsTableEditorModel NewResultsTableModel()
        {
            // Check if it's the current project
            if (AssignedProject != DomainApplicationModel.ProjectManager.CurrentProject)
            {
                // Returns null outside the current project. Past this check the editor model is
                // non-null, because its own factory uses the same test.
                return null;
            }

            int mainScoreElementId = MainScoreEditorModel.ElementId;
            IDomainElementManager
                pressureMainManager = AssignedProject.DomainDataSet.DomainElementManager(69);
            ReferenceField activeScenarioIDField = new ReferenceField(AssignedProject.DomainDataSet.FieldManager.SupportElementField("MainScore_RepresentativeScenarioID", MainScore) as IEditField);
            // The table is bound to the selected score and to its stored representative scenario
            // at creation. UpdateResults can later retarget it through UpdateMainScoreID.
            int activeMainScoreScenarioID = (int)(activeScenarioIDField.GetValue(MainScoreEditorModel.ElementId));

            return new MainScorePipeResultsTableEditorModel(mainScoreElementId, activeMainScoreScenarioID, pressureMainManager,
                CurrentNumericPresentationManager,
                DomainApplicationModel.DomainElementEventChannel,
                AssignedProject.UndoManager,
                AssignedProject);

        }

        private string SchemaVersionBinPath
        {
            get
            {
                //Since the help is located differently during tests, we assume that
                //PipeAssetPlanner.SchemaVersion.bin will also be located different.
                if (TestUnitPermission.IsTestUnitRunning())
                {
                    // Resolved against the process's working directory.
                    return Path.GetFullPath("Syrofen.Water.PipeAssetPlanner.SchemaVersion.bin");
                }
                else
                {
                    return Path.Combine(ProjectProperties.DefaultAppFilesDir, "Syrofen.Water.PipeAssetPlanner.SchemaVersion.bin");
                }
            }
        }

        private ActiveLicenseFeatureModel PipeAssetPlannerLicense
        {
            get
            {
                if (m_licenseModel == null)
                {
                    // When the active product ID matches, the application's feature set itself is
                    // used as the license model. Otherwise a separate model is built for the owner
                    // window's handle.
                    if (ApplicationModel.LicensedFeatureSet.GetActiveLicense().Product.ID == 1249)
                    {
                        // Casting through object lets this compile. It only succeeds at runtime if
                        // the feature set really is an ActiveLicenseFeatureModel.
                        m_licenseModel = (ActiveLicenseFeatureModel)(object)ApplicationModel.LicensedFeatureSet;
                    }
                    else
                    {
                        m_licenseModel = new ActiveLicenseFeatureModel(((IWin32Window)ApplicationModel.UserInterface.OwnerWindow).Handle.ToInt32(), new NullProject(), true, 1895, ApplicationModel.Description.DisplayVersion, this);
                    }
                }

                return m_licenseModel;
            }
        }

        private void SupportElementEventChannel_ElementsChanged(object sender, DomainElementsChangedEventArgs e)
        {
            // Reacts only to updates for this project and the given element type ID. Additions,
            // deletions and other projects' changes are ignored.
            if (e.Project == AssignedProject && e.ElementTypeID == 150 && e.ElementChangeType == ElementChangeType.Updated)
            {
                UpdateResults();
            }
        }

        private void UndoManager_UndoChanged(object aobject, UndoChangedEventArgs e)
        {
            // Check if it's the current project
            if (AssignedProject != DomainApplicationModel.ProjectManager.CurrentProject)
            {
                return;
            }
            
            // Any undo or redo in the current project refreshes the results, whatever element it
            // touched.
            UpdateResults();
        }
        
        #endregion Methods
    }
}
