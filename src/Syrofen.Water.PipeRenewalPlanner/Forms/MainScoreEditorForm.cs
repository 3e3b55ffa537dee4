/*
 * Runs the main-score editor window: a list of main scores on the left and, for the selected one,
 * tabs for its aspect summary collection, the per-aspect custom scaling options and a pipe results
 * grid. The overridden Initialize methods bind the list view, field controls and scaling controls
 * to MainScoreEditorFormModel.MainScoreEditorModel. Most user actions end in RefreshBoundControls,
 * which reads model values back into panel visibility, radio buttons and control enablement. The
 * radio-button handlers write the use-custom-scale flags into the model's binding fields. Edits
 * are committed before main toolbar actions and when the form deactivates. The results grid is
 * loaded lazily: computing or validating clears its table model, and selecting the results tab
 * attaches it again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Syrofen.Domain.ModelingObjects;
using Syrofen.Support.Support;
using Syrofen.Framework.Adapting;
using Syrofen.Framework.Application;
using Syrofen.Framework.ComponentModel.Adapting;
using Syrofen.Framework.Support;
using Syrofen.Framework.Windows.Forms.Components;
using Syrofen.Framework.Windows.Forms.Forms;
using Syrofen.Framework.Windows.Forms.Gis;
using Syrofen.Framework.Windows.Forms.Library;
using Syrofen.Framework.Windows.Forms.Modeling.Scenarios;
using Syrofen.Framework.Windows.Forms.Support.HtmlHelp;
using Syrofen.Support.User;
using Syrofen.Water.PipeRenewalPlanner.Application;
using Syrofen.Water.PipeRenewalPlanner.Calculations;

namespace Syrofen.Water.PipeRenewalPlanner.Forms
{
	public partial class MainScoreEditorForm : SyrofenModelessForm
	{
		#region Constructors

		/// <summary>
		/// Only builds the controls here; bindings, text, images and events are applied in the
		/// overridden Initialize methods below.
		/// </summary>
		public MainScoreEditorForm(SyrofenFormModel formModel) : base(formModel)
		{
			InitializeComponent();
		}

		#endregion

		#region Attributes

		#region Protected Attributes

		/// <summary>
		/// The list view must be bound before the toolbar states are set because both calls read
		/// its Position. UpdateMainScoreToolbarState must run before
		/// UpdateAspectSummaryToolbarState, which reads the Delete button's Enabled state. Ends
		/// with ShowEditor, so an empty list opens on the welcome panel.
		/// </summary>
		protected override void InitializeBindings()
		{
			// Bind List View
			listViewControlMainScore.ListViewModel = MainScoreEditorFormModel.MainScoreEditorModel;
			listViewControlMainScore.BindToListViewModel();
			listViewControlMainScore.ListView.FullRowSelect = true;

			// Bind Aspect Summary Collection
			cfdcAspectSummary.CollectionDomainFieldDefinition =
				(CollectionDomainFieldDefinition)
				MainScoreEditorFormModel.MainScoreEditorModel.FieldDefinitionNamed("AspectSummaryCollection");

			// Toolbar States
			UpdateMainScoreToolbarState(listViewControlMainScore.ListViewModel.Position);
			UpdateAspectSummaryToolbarState(cfdcAspectSummary.CollectionTableModel.Position);

			// Bind General
			fieldDefinitionControlMinimumDiameter.FieldDefinition =
				MainScoreEditorFormModel.MainScoreEditorModel.BindingFieldDefinitionNamed("MainScore_MinimumDiameter");

			// IsVelocityScoreActive reads this same CapacityScoreType binding field to choose
			// between the velocity and gradient scaling controls.
			fieldDefinitionControlCapacityType.FieldDefinition =
				MainScoreEditorFormModel.MainScoreEditorModel.BindingFieldDefinitionNamed("CapacityScoreType");

			// Bind Capacity
			customScalingUserControlCapacity.LoadUserControl(
				MainScoreEditorFormModel.NewCapacityCustomScalingUserControlModel());

			// Two capacity scaling controls are loaded, but RefreshBoundControls shows only one of
			// them at a time, chosen by the capacity score type.
			customScalingUserControlGradientCapacity.LoadUserControl(
				MainScoreEditorFormModel.NewCapacityCustomGradientScalingUserControlModel());

			// Bind Criticality
			fieldDefinitionControlCriticalitySegmentType.FieldDefinition =
				MainScoreEditorFormModel.MainScoreEditorModel.BindingFieldDefinitionNamed("CriticalitySegmentType");

			// Although it sits on the criticality tab, RefreshBoundControls refreshes this control
			// on every call, unlike the segment type control.
			fieldDefinitionControlShortSegmentLength.FieldDefinition =
				MainScoreEditorFormModel.MainScoreEditorModel.BindingFieldDefinitionNamed(
					"IgnoreShortStubsType_StubLength");

			customScalingUserControlCriticality.LoadUserControl(
				MainScoreEditorFormModel.NewCriticalityCustomScalingUserControlModel());

			// Bind Pipe Break
			customScalingUserControlPipeBreak.LoadUserControl(
				MainScoreEditorFormModel.NewPipeBreakCustomScalingUserControlModel());

			// Bind Footer
			fieldDefinitionControlRepresentativeScenarioID.FieldDefinition =
				MainScoreEditorFormModel.MainScoreEditorModel.BindingFieldDefinitionNamed("MainScore_RepresentativeScenarioID");

			// Initialize Help
			InitializeHelpEx(this, FormModel.HelpId);

			// Show Editor
			ShowEditor(listViewControlMainScore.ListViewModel.Count, listViewControlMainScore.ListViewModel.Position);
		}

		/// <summary>
		/// Both toolbars share the tooltip keys. Tab pages, radio buttons and menu items look up
		/// their text by control Name, so renaming a control changes which text key is used.
		/// </summary>
		protected override void InitializeText()
		{
			// General Toolbar
			toolStripButtonMainScoreNew.ToolTipText = TextManager.Current["tooltipNew"];
			toolStripButtonMainScoreDelete.ToolTipText = TextManager.Current["tooltipDelete"];
			toolStripButtonMainScoreRename.ToolTipText = TextManager.Current["tooltipRename"];
			toolStripButtonMainScoreDuplicate.ToolTipText = TextManager.Current["tooltipDuplicate"];
			toolStripDropDownButtonMainScoreCompute.ToolTipText = TextManager.Current["tooltipCompute"];
			toolStripButtonMainScoreHelp.ToolTipText = TextManager.Current["tooltipHelp"];

			// Aspect Toolbar
			toolStripButtonAspectSummaryNew.ToolTipText = TextManager.Current["tooltipNew"];
			toolStripButtonAspectSummaryDelete.ToolTipText = TextManager.Current["tooltipDelete"];

			// Tab Pages
			tabPageMainScoreGeneral.Text = TextManager.Current[tabPageMainScoreGeneral.Name];
			tabPageMainScorePredefinedAspects.Text = TextManager.Current[tabPageMainScorePredefinedAspects.Name];
			tabPageMainScoreResults.Text = TextManager.Current[tabPageMainScoreResults.Name];

			tabPagePipeBreakOptions.Text = TextManager.Current[tabPagePipeBreakOptions.Name];
			tabPageCriticalityOptions.Text = TextManager.Current[tabPageCriticalityOptions.Name];
			tabPageCapacityOptions.Text = TextManager.Current[tabPageCapacityOptions.Name];

			// User Control Headings
			radioButtonDoNotUseCustomCriticalityScale.Text =
				TextManager.Current[radioButtonDoNotUseCustomCriticalityScale.Name];
			radioButtonUseCustomCriticalityScale.Text = TextManager.Current[radioButtonUseCustomCriticalityScale.Name];

			radioButtonDoNotUseCustomCapacityScaling.Text =
				TextManager.Current[radioButtonDoNotUseCustomCapacityScaling.Name];
			radioButtonUseCustomCapacityScaling.Text = TextManager.Current[radioButtonUseCustomCapacityScaling.Name];

			radioButtonDoNotUseCustomPipeBreakScaling.Text =
				TextManager.Current[radioButtonDoNotUseCustomPipeBreakScaling.Name];
			radioButtonUseCustomPipeBreakScaling.Text = TextManager.Current[radioButtonUseCustomPipeBreakScaling.Name];

			// Menu Items
			validateToolStripMenuItem.Text = TextManager.Current[validateToolStripMenuItem.Name];
			computeToolStripMenuItem.Text = TextManager.Current[computeToolStripMenuItem.Name];
			computeAllToolStripMenuItem.Text = TextManager.Current[computeAllToolStripMenuItem.Name];

			// Title
			this.Text = FormModel.Label;

			// Welcome
			labelWelcome.Text = TextManager.Current["pipeAssetPlannerWelcome"];
		}

		protected override void InitializeVisually()
		{
			// Build Image List
			ImageList imageList = new ImageList();
			// ImageIndex values below are positions in this list: 0 new, 1 delete, 2 rename, 3
			// duplicate, 4 compute, 5 help. Reordering these Add calls shifts every index,
			// including the two the aspect toolbar reuses.
			imageList.Images.Add(GraphicResourceManager.Current["new"]);
			imageList.Images.Add(GraphicResourceManager.Current["delete"]);
			imageList.Images.Add(GraphicResourceManager.Current["rename"]);
			imageList.Images.Add(GraphicResourceManager.Current["duplicate"]);
			imageList.Images.Add(GraphicResourceManager.Current["compute"]);
			imageList.Images.Add(GraphicResourceManager.Current["help"]);

			// General Toolbar Images
			toolStripMainScore.ImageList = imageList;
			toolStripButtonMainScoreNew.ImageIndex = 0;
			toolStripButtonMainScoreDelete.ImageIndex = 1;
			toolStripButtonMainScoreRename.ImageIndex = 2;
			toolStripButtonMainScoreDuplicate.ImageIndex = 3;
			toolStripDropDownButtonMainScoreCompute.ImageIndex = 4;
			toolStripButtonMainScoreHelp.ImageIndex = 5;

			// Aspect Toolbar
			toolStripAspectSummary.ImageList = imageList;
			toolStripButtonAspectSummaryNew.ImageIndex = 0;
			toolStripButtonAspectSummaryDelete.ImageIndex = 1;

			// List View Images
			ImageList listviewImageList = new ImageList();
			// One image serves as both the large and the small list icon.
			listviewImageList.Images.Add(GraphicResourceManager.Current["pipeasset32"]);
			listViewControlMainScore.ListViewLargeImageList = listviewImageList;
			listViewControlMainScore.ListViewSmallImageList = listviewImageList;

			// Form
			Icon = GraphicResourceManager.Current["pipeasset32"];
		}

		/// <summary>
		/// Any of the listed scenario changes leads to a full refresh of the bound controls.
		/// </summary>
		protected override void InitializeEvents()
		{
			// Event Channel
			MainScoreEditorFormModel.ScenarioEventChannel.ScenarioChanged +=
				ScenarioEventChannel_ScenarioChanged;

			// Aspect Summary Collection
			cfdcAspectSummary.FlexGridControl.AfterGlobalEdit += e =>
																	{
																		// After a global edit in the aspect grid, the aspect
																		// collection's editor model is committed first and
																		// the main score list model second.
																		this.cfdcAspectSummary.CollectionDomainFieldDefinition.EditorModel.Commit();
																		this.listViewControlMainScore.ListViewModel.Commit();
																	};
		}

		/// <summary>
		/// Detaches the scenario handler added in InitializeEvents and unloads the capacity,
		/// gradient capacity and criticality scaling controls before the base cleanup runs.
		/// </summary>
		protected override void DisposeEvents()
		{
			// Event Channel
			MainScoreEditorFormModel.ScenarioEventChannel.ScenarioChanged -=
				ScenarioEventChannel_ScenarioChanged;

			// Aspect Summary Collection
			cfdcAspectSummary.FlexGridControl.AfterGlobalEdit -= e => cfdcAspectSummary.RefeshControls();

			customScalingUserControlCapacity.UnloadUserControl();
			customScalingUserControlGradientCapacity.UnloadUserControl();
			customScalingUserControlCriticality.UnloadUserControl();

			base.DisposeEvents();
		}

		#endregion

		#endregion

		#region Implementation

		/// <summary>
		/// Position -1 means no main score is selected, and then only New is enabled. Rename,
		/// Duplicate and Compute copy Delete's state; for example, position 0 enables all five
		/// buttons.
		/// </summary>
		private void UpdateMainScoreToolbarState(int position)
		{
			toolStripButtonMainScoreNew.Enabled = true;
			toolStripButtonMainScoreDelete.Enabled = position > -1;
			toolStripButtonMainScoreRename.Enabled = toolStripButtonMainScoreDelete.Enabled;
			toolStripButtonMainScoreDuplicate.Enabled = toolStripButtonMainScoreDelete.Enabled;
			toolStripDropDownButtonMainScoreCompute.Enabled = toolStripButtonMainScoreDelete.Enabled;
		}

		/// <summary>
		/// The Delete button's Enabled flag is used here to tell whether a main score is selected,
		/// so UpdateMainScoreToolbarState has to run first.
		/// </summary>
		private void UpdateAspectSummaryToolbarState(int position)
		{
			// Disable toolbar if no Main Score is selected
			if (!toolStripButtonMainScoreDelete.Enabled)
			{
				toolStripAspectSummary.Enabled = false;
				return;
			}

			// Toolbar always functional for new
			toolStripAspectSummary.Enabled = true;
			// Rows 0 to 3 are the predefined aspects. Position 3 leaves Delete disabled, position
			// 4 (the fifth row) enables it, and -1 disables it.
			toolStripButtonAspectSummaryNew.Enabled = true;

			// Only aspects after the 4 Predefined Aspects can be deleted
			toolStripButtonAspectSummaryDelete.Enabled = position > 3;
		}

		/// <summary>
		/// Clearing the results table model first makes RefreshBoundControls skip UpdateResults.
		/// Moving from tab 0 to tab 2 then raises SelectedIndexChanged, which attaches the results
		/// model again because it is null. batch is passed straight to the model's Compute; Compute
		/// All passes true.
		/// </summary>
		private void ComputeMainScore(bool batch)
		{
			tabControlMainScore.SelectedIndex = 0;
			flexGridControlResults.TableModel = null;
			// The model gets a factory rather than an instance, so each call creates a new
			// ProgressIndicatorForm owned by this form.
			MainScoreEditorFormModel.ProgressIndicatorDelegate = GetProgressIndicator;
			MainScoreEditorFormModel.Compute(batch);
			RefreshBoundControls(this, EventArgs.Empty);
			tabControlMainScore.SelectedIndex = 2;
		}

		/// <summary>
		/// A count of 0 brings the welcome panel to the front and hides the editor; any count above
		/// zero shows the editor and hides the welcome panel.
		/// </summary>
		private void ShowEditor(int count, int position)
		{
			if (count > 0)
			{
				// Welcome Panel
				panelWelcome.SendToBack();

				// Editor Panel
				panelEditor.Visible = true;
				panelEditor.BringToFront();
				panelWelcome.Visible = false;
			}
			else
			{
				// Welcome Panel
				panelWelcome.Visible = true;
				panelWelcome.BringToFront();

				// Editor Panel
				panelEditor.SendToBack();
				panelEditor.Visible = false;
			}
		}

		/// <summary>
		/// The form expects a MainScoreEditorFormModel; the as cast yields null for any other model
		/// type.
		/// </summary>
		private MainScoreEditorFormModel MainScoreEditorFormModel
		{
			get { return FormModel as MainScoreEditorFormModel; }
		}

		private IProgressIndicator GetProgressIndicator()
		{
			return new ProgressIndicatorForm(true, this);
		}

		#endregion
		#region Protected Methods

		/// <summary>
		/// Saved form settings are restored before the base load handler runs, and
		/// SyrofenForm_Closing saves them before the base closing handler runs.
		/// </summary>
		protected override void SyrofenForm_Load(object sender, EventArgs e)
		{
			LoadFormSettings();
			base.SyrofenForm_Load(sender, e);
		}


		protected override void SyrofenForm_Closing(object sender, CancelEventArgs e)
		{
			SaveFormSettings();
			base.SyrofenForm_Closing(sender, e);
		}

		#endregion

		#region Handlers

		/// <summary>
		/// The main toolbar is updated first because the aspect toolbar check reads its Delete
		/// state. -1 is passed when no aspect collection table model exists.
		/// </summary>
		private void listViewControlMainScore_PositionChanged(object aobject, PositionEventArgs apea)
		{
			// Update Button States
			UpdateMainScoreToolbarState(apea.Position);
			if (cfdcAspectSummary.CollectionTableModel != null)
			{
				UpdateAspectSummaryToolbarState(cfdcAspectSummary.CollectionTableModel.Position);
			}
			else
			{
				UpdateAspectSummaryToolbarState(-1);
			}

			// Refresh Controls
			RefreshBoundControls(this, apea);
		}

		private void cfdcAspectSummary_PositionChanged(object aobject, PositionEventArgs apea)
		{
			UpdateAspectSummaryToolbarState(cfdcAspectSummary.CollectionTableModel.Position);
		}

		/// <summary>
		/// Any aspect grid edit is ended and the editor model committed before acting, so each
		/// action starts from committed values. Buttons are told apart by the Tag strings set in
		/// the designer; a Tag that matches no case does nothing.
		/// </summary>
		private void toolStripMainScore_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			cfdcAspectSummary.HandleLeave();
			MainScoreEditorFormModel.MainScoreEditorModel.Commit();

			switch ((string) e.ClickedItem.Tag)
			{
				case "New":
					{
						listViewControlMainScore.ListViewModel.AddNew();
						break;
					}

				case "Delete":
					{
						listViewControlMainScore.DeleteSelectedItems();
						break;
					}

				case "Rename":
					{
						listViewControlMainScore.RenameFocusedItem();
						break;
					}

				case "Duplicate":
					{
						// The list view model is cast to the editor model base so that the current
						// ElementId can be copied.
						DomainElementEditorModelBase editorModel =
							(DomainElementEditorModelBase) listViewControlMainScore.ListViewModel;
						editorModel.Copy(editorModel.ElementId);
						break;
					}

				case "Compute":
					{
						// Clicking the split button's arrow only opens its menu; clicking the main
						// part computes the selected main score without batch.
						if (!((e.ClickedItem as ToolStripSplitButton).DropDownButtonPressed))
						{
							ComputeMainScore(false);
						}

						break;
					}

				case "Help":
					{
						HtmlHelp.ShowHelp(this, HelpWindowType.LargePopup, FormModel.HelpId);
						break;
					}
			}
		}

		/// <summary>
		/// Reads everything back from the model: editor visibility, field controls, the aspect
		/// grid, the results if loaded, the three radio pairs and the capacity scaling controls.
		/// The segment type and capacity type controls refresh only while their tab is showing,
		/// which is outer tab 1 with inner tab 1 or 2.
		/// </summary>
		protected override void RefreshBoundControls(object aoSender, EventArgs aea)
		{
			// Global Splitter
			ShowEditor(listViewControlMainScore.ListViewModel.Count, listViewControlMainScore.ListViewModel.Position);
			tabControlMainScore.Enabled = listViewControlMainScore.ListViewModel.Position > -1;

			// General Controls
			fieldDefinitionControlMinimumDiameter.RefreshControls();

			// Aspect Controls
			if (tabControlMainScore.SelectedIndex == 1)
			{
				if (tabControlAspectOptions.SelectedIndex == 1)
				{
					fieldDefinitionControlCriticalitySegmentType.RefreshControls();
				}

				if (tabControlAspectOptions.SelectedIndex == 2)
				{
					fieldDefinitionControlCapacityType.RefreshControls();
				}
			}

			// Footer Controls
			fieldDefinitionControlShortSegmentLength.RefreshControls();
			fieldDefinitionControlRepresentativeScenarioID.RefreshControls();

			// Aspect Summary Collection
			cfdcAspectSummary.RefeshControls();

			// Results Collections
			if (flexGridControlResults.TableModel != null)
			{
				// Runs only once the results tab has attached its table model; right after Compute
				// or Validate that model is null, so this step is skipped.
				MainScoreEditorFormModel.UpdateResults();
			}

			// Radio Buttons
			if (
				(bool)MainScoreEditorFormModel.MainScoreEditorModel.BindingFieldDefinitionNamed(
					"MainScore_UseCustomPipeBreakScale").Value)
			{
				radioButtonUseCustomPipeBreakScaling.Checked = true;
			}
			else
			{
				radioButtonDoNotUseCustomPipeBreakScaling.Checked = true;
			}

			// Capacity uses one radio pair for two model flags, and IsCustomCapacityScalingActive
			// picks the flag from the score type.
			if (IsCustomCapacityScalingActive())
			{
				radioButtonUseCustomCapacityScaling.Checked = true;
			}
			else
			{
				radioButtonDoNotUseCustomCapacityScaling.Checked = true;
			}

			if (
				(bool)MainScoreEditorFormModel.MainScoreEditorModel.BindingFieldDefinitionNamed(
					"MainScore_UseCustomCriticalityScale").Value)
			{
				radioButtonUseCustomCriticalityScale.Checked = true;
			}
			else
			{
				radioButtonDoNotUseCustomCriticalityScale.Checked = true;
			}

			// CustomScale User Controls
			if (IsVelocityScoreActive())
			{
				// The velocity type shows the plain capacity control and any other type shows the
				// gradient control; the visible control is enabled only while Use custom scaling
				// is checked.
				customScalingUserControlCapacity.Visible = true;
				customScalingUserControlCapacity.Enabled = radioButtonUseCustomCapacityScaling.Checked;
				customScalingUserControlGradientCapacity.Visible = false;
			}
			else
			{
				customScalingUserControlCapacity.Visible = false;
				customScalingUserControlGradientCapacity.Visible = true;
				customScalingUserControlGradientCapacity.Enabled = radioButtonUseCustomCapacityScaling.Checked;
			}
		}

		/// <summary>
		/// Returns true when CapacityScoreType holds 0 and false for any other integer. It also
		/// returns true when the field or its value is null, so a value of 1 is needed to make the
		/// gradient control visible.
		/// </summary>
		private bool IsVelocityScoreActive()
		{
			IBindingFieldDefinition bindingFieldDefinition =
				MainScoreEditorFormModel.MainScoreEditorModel.BindingFieldDefinitionNamed("CapacityScoreType");

			if (bindingFieldDefinition != null)
			{
				object value = bindingFieldDefinition.Value;
				if (value != null)
				{
					return ((int) value) == 0;
				}
			}

			// Default Behavior
			return true;
		}

		/// <summary>
		/// Reads MainScore_UseCustomCapacityScale when velocity is active and
		/// MainScore_UseCustomCapacityGradientScale otherwise. The cast needs the chosen value to
		/// be a boolean.
		/// </summary>
		private bool IsCustomCapacityScalingActive()
		{
			if (IsVelocityScoreActive())
			{
				// Velocity
				return 
					(bool)
					MainScoreEditorFormModel.MainScoreEditorModel.BindingFieldDefinitionNamed(
						"MainScore_UseCustomCapacityScale").Value;
			}
			else
			{
				// Gradient
				return
					(bool)
					MainScoreEditorFormModel.MainScoreEditorModel.BindingFieldDefinitionNamed(
						"MainScore_UseCustomCapacityGradientScale").Value;
			}
		}

		/// <summary>
		/// No commit runs before these actions. New appends a row to the collection table model,
		/// and Delete removes the grid's selected rows.
		/// </summary>
		private void toolStripAspectSummary_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			switch ((string) e.ClickedItem.Tag)
			{
				case "New":
					{
						cfdcAspectSummary.CollectionTableModel.AddNew();
						break;
					}

				case "Delete":
					{
						cfdcAspectSummary.FlexGridControl.DeleteSelectedItems();
						break;
					}
			}
		}

		#endregion

		#region Private Handlers

		/// <summary>
		/// Writes false only to the flag that matches the current score type and disables only that
		/// type's control; the other type's flag keeps its value.
		/// </summary>
		private void radioButtonDoNotUseCustomCapacityScaling_CheckedChanged(object sender, EventArgs e)
		{
			if (IsVelocityScoreActive())
			{
				MainScoreEditorFormModel.MainScoreEditorModel.BindingFieldDefinitionNamed(
					"MainScore_UseCustomCapacityScale").Value = false;
				customScalingUserControlCapacity.Enabled = false;
			}
			else
			{
				MainScoreEditorFormModel.MainScoreEditorModel.BindingFieldDefinitionNamed(
					"MainScore_UseCustomCapacityGradientScale").Value = false;
				customScalingUserControlGradientCapacity.Enabled = false;
			}
		}

		/// <summary>
		/// Does the same as the handler above, but writes true and enables the control.
		/// </summary>
		private void radioButtonUseCustomCapacityScaling_CheckedChanged(object sender, EventArgs e)
		{
			if (IsVelocityScoreActive())
			{
				MainScoreEditorFormModel.MainScoreEditorModel.BindingFieldDefinitionNamed(
					"MainScore_UseCustomCapacityScale").Value = true;
				customScalingUserControlCapacity.Enabled = true;
			}
			else
			{
				MainScoreEditorFormModel.MainScoreEditorModel.BindingFieldDefinitionNamed(
					"MainScore_UseCustomCapacityGradientScale").Value = true;
				customScalingUserControlGradientCapacity.Enabled = true;
			}
		}

		/// <summary>
		/// Criticality and pipe break each have a single flag, so these handlers write it directly
		/// without checking a score type.
		/// </summary>
		private void radioButtonDoNotUseCustomCriticalityScale_CheckedChanged(object sender, EventArgs e)
		{
			MainScoreEditorFormModel.MainScoreEditorModel.BindingFieldDefinitionNamed("MainScore_UseCustomCriticalityScale").Value = false;
			customScalingUserControlCriticality.Enabled = false;
		}

		private void radioButtonUseCustomCriticalityScale_CheckedChanged(object sender, EventArgs e)
		{
			MainScoreEditorFormModel.MainScoreEditorModel.BindingFieldDefinitionNamed("MainScore_UseCustomCriticalityScale").Value = true;
			customScalingUserControlCriticality.Enabled = true;
		}

		private void radioButtonDoNotUseCustomPipeBreakScaling_CheckedChanged(object sender, EventArgs e)
		{
			MainScoreEditorFormModel.MainScoreEditorModel.BindingFieldDefinitionNamed("MainScore_UseCustomPipeBreakScale").Value = false;
			customScalingUserControlPipeBreak.Enabled = false;
		}

		private void radioButtonUseCustomPipeBreakScaling_CheckedChanged(object sender, EventArgs e)
		{
			MainScoreEditorFormModel.MainScoreEditorModel.BindingFieldDefinitionNamed("MainScore_UseCustomPipeBreakScale").Value = true;
			customScalingUserControlPipeBreak.Enabled = true;
		}

		/// <summary>
		/// When the form deactivates, any aspect grid edit is ended and the form is selected before
		/// the editor model is committed.
		/// </summary>
		private void MainScoreEditorForm_Deactivate(object sender, EventArgs e)
		{
			cfdcAspectSummary.HandleLeave();
			Select();
			MainScoreEditorFormModel.MainScoreEditorModel.Commit();
		}

		private void fieldDefinitionControlCriticalitySegmentType_ComboSelectionCommitted(object sender, ComboSelectionCommittedEventArgs e)
		{
			// Refresh to resolve Number Format
			RefreshBoundControls(this, EventArgs.Empty);
		}

		/// <summary>
		/// A new type changes which flag backs the shared radio pair. For example, moving from
		/// velocity to gradient while the gradient flag is false checks Do not use custom scaling.
		/// </summary>
		private void fieldDefinitionControlCapacityType_ComboSelectionCommitted(object sender, ComboSelectionCommittedEventArgs e)
		{
			// Check correct custom scale radio button - based on score type
			if (IsCustomCapacityScalingActive())
			{
				radioButtonUseCustomCapacityScaling.Checked = true;
			}
			else
			{
				radioButtonDoNotUseCustomCapacityScaling.Checked = true;
			}

			// Refresh to resolve Velocity and Gradient Scale
			RefreshBoundControls(this, EventArgs.Empty);
		}

		private void listViewControlMainScore_FormatChanged(object aobject, FormatChangeEventArgs afea)
		{
			// Update so Grids detect format change
			RefreshBoundControls(this, EventArgs.Empty);
		}

		/// <summary>
		/// Works with the after-handler: the model's scenario is made active only while the results
		/// grid sorts or filters.
		/// </summary>
		private void flexGridControlResults_BeforeSortAndFilter(object sender, EventArgs e)
		{
			MainScoreEditorFormModel.SetActiveScenario();
		}

		private void flexGridControlResults_AfterSortAndFilter(object sender, EventArgs e)
		{
			MainScoreEditorFormModel.ResetActiveScenario();
		}

		/// <summary>
		/// Answering No cancels the deletion; any other answer lets it go ahead.
		/// </summary>
		private void listViewControlMainScore_ConfirmDeleteRequested(object sender, CancelEventArgs e)
		{
			e.Cancel = MessageBoxLibrary.ShowDeleteUndoConfirmationResponseMessageBox(this) == DialogResult.No;
		}

		/// <summary>
		/// Attaches the results table model only when tab 2 is selected and the grid's table model
		/// is null. The try/finally makes sure EndUpdate runs even if the assignment throws.
		/// </summary>
		private void tabControlMainScore_SelectedIndexChanged(object sender, EventArgs e)
		{
			int tabSelected = tabControlMainScore.SelectedIndex;
			if (tabSelected == 2)
			{
				if (flexGridControlResults.TableModel == null)
				{
					flexGridControlResults.BeginUpdate();
					try
					{
						flexGridControlResults.TableModel = MainScoreEditorFormModel.MainScorePipeResultsTableModel;
					}
					finally
					{
						flexGridControlResults.EndUpdate();
					}
				}
			}
		}

		/// <summary>
		/// Commits as soon as a scenario is chosen, without waiting for a toolbar action or for the
		/// form to deactivate.
		/// </summary>
		private void fieldDefinitionControlRepresentativeScenarioID_ComboSelectionCommitted(object sender, ComboSelectionCommittedEventArgs e)
		{
			// Commit
			MainScoreEditorFormModel.MainScoreEditorModel.Commit();
		}

		/// <summary>
		/// Follows the same steps as ComputeMainScore but calls Validate and stays on the first
		/// tab. The results grid stays empty until the results tab is selected again.
		/// </summary>
		private void validateToolStripMenuItem_Click(object sender, EventArgs e)
		{
			tabControlMainScore.SelectedIndex = 0;
			flexGridControlResults.TableModel = null;
			MainScoreEditorFormModel.ProgressIndicatorDelegate = GetProgressIndicator;
			MainScoreEditorFormModel.Validate();
			RefreshBoundControls(this, EventArgs.Empty);
		}

		private void computeToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ComputeMainScore(false);
		}

		private void computeAllToolStripMenuItem_Click(object sender, EventArgs e)
		{
			ComputeMainScore(true);
		}

		/// <summary>
		/// Only these four change types refresh the form; all other change types are ignored.
		/// </summary>
		private void ScenarioEventChannel_ScenarioChanged(object sender, ScenarioChangedEventArgs e)
		{
			switch (e.ScenarioChangeType)
			{
				case ScenarioChangeType.ActiveScenarioChanged:
				case ScenarioChangeType.ScenarioCollectionRebuilt:
				case ScenarioChangeType.ScenarioListChanged:
				case ScenarioChangeType.SelectedCollectionRelationChanged:
					RefreshBoundControls(this, EventArgs.Empty);
					break;
			} 
		}

		/// <summary>
		/// Removes the last two context menu items when the menu has more than one item. For
		/// example, four items leave two, two items leave none, and a single item is kept.
		/// </summary>
		private void listViewControlMainScore_MenuRequested(object aobject, ListViewControlMenuEventArgs e)
		{
			if (e.ContextMenu.MenuItems.Count > 1)
			{
				e.ContextMenu.MenuItems.RemoveAt(e.ContextMenu.MenuItems.Count - 1);
				e.ContextMenu.MenuItems.RemoveAt(e.ContextMenu.MenuItems.Count - 1);
			}
		}

		#endregion
	}
}
