using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Syrofen.Framework.Windows.Forms.Forms;
using Syrofen.Water.PipeRenewalPlanner.UserControls;
using Syrofen.Framework.Windows.Forms.Components;
using Syrofen.Framework.Windows.Forms.Grid.Components;
using Syrofen.Support.Support;

namespace Syrofen.Water.PipeRenewalPlanner.Forms
{
    partial class MainScoreEditorForm
    {
        #region Members

        private IContainer components;
        private SplitContainer splitContainerMainScore;
        private ToolStrip toolStripMainScore;
        private ToolStripButton toolStripButtonMainScoreNew;
        private ToolStripButton toolStripButtonMainScoreDelete;
        private ToolStripButton toolStripButtonMainScoreRename;
        private ToolStripButton toolStripButtonMainScoreDuplicate;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton toolStripButtonMainScoreHelp;
        private ListViewControlEx listViewControlMainScore;
        private TabControl tabControlMainScore;
        private TabPage tabPageMainScoreGeneral;
        private TabPage tabPageMainScorePredefinedAspects;
        private ToolStrip toolStripAspectSummary;
        private ToolStripButton toolStripButtonAspectSummaryNew;
        private ToolStripButton toolStripButtonAspectSummaryDelete;
        private CollectionFieldDefinitionControl cfdcAspectSummary;
        private TabPage tabPageMainScoreResults;
        private FlexGridControl flexGridControlResults;
        private TabControl tabControlAspectOptions;
        private TabPage tabPagePipeBreakOptions;
        private TabPage tabPageCriticalityOptions;
        private TabPage tabPageCapacityOptions;
        private FieldDefinitionControl fieldDefinitionControlMinimumDiameter;
        private CustomScalingUserControl customScalingUserControlCapacity;
        private RadioButton radioButtonUseCustomCapacityScaling;
        private RadioButton radioButtonDoNotUseCustomCapacityScaling;
        private FieldDefinitionControl fieldDefinitionControlShortSegmentLength;
        private FieldDefinitionControl fieldDefinitionControlCriticalitySegmentType;
        private RadioButton radioButtonUseCustomCriticalityScale;
        private RadioButton radioButtonDoNotUseCustomCriticalityScale;
        private CustomScalingUserControl customScalingUserControlCriticality;
        private FieldDefinitionControl fieldDefinitionControlRepresentativeScenarioID;
        private Panel panelAspectSummary;
        private ToolStripSplitButton toolStripDropDownButtonMainScoreCompute;
        private ToolStripMenuItem validateToolStripMenuItem;
        private ToolStripMenuItem computeToolStripMenuItem;
	    private ToolStripMenuItem computeAllToolStripMenuItem;
	    private Panel panelEditor;
	    private Panel panelWelcome;
	    private Label labelWelcome;
		private CustomScalingUserControl customScalingUserControlPipeBreak;
		private RadioButton radioButtonUseCustomPipeBreakScaling;
		private RadioButton radioButtonDoNotUseCustomPipeBreakScaling;
        private FieldDefinitionControl fieldDefinitionControlCapacityType;
        private CustomScalingUserControl customScalingUserControlGradientCapacity;

        #endregion

        #region Framework

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Syrofen.Water.PipeRenewalPlanner.Forms.MainScoreEditorForm));
			this.splitContainerMainScore = new System.Windows.Forms.SplitContainer();
			this.listViewControlMainScore = new Syrofen.Framework.Windows.Forms.Components.ListViewControlEx();
			this.toolStripMainScore = new System.Windows.Forms.ToolStrip();
			this.toolStripButtonMainScoreNew = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonMainScoreDelete = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonMainScoreRename = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonMainScoreDuplicate = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripDropDownButtonMainScoreCompute = new System.Windows.Forms.ToolStripSplitButton();
			this.validateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.computeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.computeAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonMainScoreHelp = new System.Windows.Forms.ToolStripButton();
			this.panelEditor = new System.Windows.Forms.Panel();
			this.tabControlMainScore = new System.Windows.Forms.TabControl();
			this.tabPageMainScoreGeneral = new System.Windows.Forms.TabPage();
			this.panelAspectSummary = new System.Windows.Forms.Panel();
			this.cfdcAspectSummary = new Syrofen.Framework.Windows.Forms.Grid.Components.CollectionFieldDefinitionControl();
			this.toolStripAspectSummary = new System.Windows.Forms.ToolStrip();
			this.toolStripButtonAspectSummaryNew = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonAspectSummaryDelete = new System.Windows.Forms.ToolStripButton();
			this.tabPageMainScorePredefinedAspects = new System.Windows.Forms.TabPage();
			this.tabControlAspectOptions = new System.Windows.Forms.TabControl();
			this.tabPagePipeBreakOptions = new System.Windows.Forms.TabPage();
			this.customScalingUserControlPipeBreak = new Syrofen.Water.PipeRenewalPlanner.UserControls.CustomScalingUserControl();
			this.radioButtonUseCustomPipeBreakScaling = new System.Windows.Forms.RadioButton();
			this.radioButtonDoNotUseCustomPipeBreakScaling = new System.Windows.Forms.RadioButton();
			this.tabPageCriticalityOptions = new System.Windows.Forms.TabPage();
			this.customScalingUserControlCriticality = new Syrofen.Water.PipeRenewalPlanner.UserControls.CustomScalingUserControl();
			this.radioButtonUseCustomCriticalityScale = new System.Windows.Forms.RadioButton();
			this.radioButtonDoNotUseCustomCriticalityScale = new System.Windows.Forms.RadioButton();
			this.fieldDefinitionControlShortSegmentLength = new Syrofen.Framework.Windows.Forms.Components.FieldDefinitionControl();
			this.fieldDefinitionControlCriticalitySegmentType = new Syrofen.Framework.Windows.Forms.Components.FieldDefinitionControl();
			this.tabPageCapacityOptions = new System.Windows.Forms.TabPage();
			this.fieldDefinitionControlCapacityType = new Syrofen.Framework.Windows.Forms.Components.FieldDefinitionControl();
			this.radioButtonUseCustomCapacityScaling = new System.Windows.Forms.RadioButton();
			this.radioButtonDoNotUseCustomCapacityScaling = new System.Windows.Forms.RadioButton();
			this.fieldDefinitionControlMinimumDiameter = new Syrofen.Framework.Windows.Forms.Components.FieldDefinitionControl();
			this.customScalingUserControlCapacity = new Syrofen.Water.PipeRenewalPlanner.UserControls.CustomScalingUserControl();
			this.customScalingUserControlGradientCapacity = new Syrofen.Water.PipeRenewalPlanner.UserControls.CustomScalingUserControl();
			this.tabPageMainScoreResults = new System.Windows.Forms.TabPage();
			this.flexGridControlResults = new Syrofen.Framework.Windows.Forms.Grid.Components.FlexGridControl();
			this.fieldDefinitionControlRepresentativeScenarioID = new Syrofen.Framework.Windows.Forms.Components.FieldDefinitionControl();
			this.panelWelcome = new System.Windows.Forms.Panel();
			this.labelWelcome = new System.Windows.Forms.Label();
			this.panelTopLevelClientArea.SuspendLayout();
			this.splitContainerMainScore.Panel1.SuspendLayout();
			this.splitContainerMainScore.Panel2.SuspendLayout();
			this.splitContainerMainScore.SuspendLayout();
			this.toolStripMainScore.SuspendLayout();
			this.panelEditor.SuspendLayout();
			this.tabControlMainScore.SuspendLayout();
			this.tabPageMainScoreGeneral.SuspendLayout();
			this.panelAspectSummary.SuspendLayout();
			this.toolStripAspectSummary.SuspendLayout();
			this.tabPageMainScorePredefinedAspects.SuspendLayout();
			this.tabControlAspectOptions.SuspendLayout();
			this.tabPagePipeBreakOptions.SuspendLayout();
			this.tabPageCriticalityOptions.SuspendLayout();
			this.tabPageCapacityOptions.SuspendLayout();
			this.tabPageMainScoreResults.SuspendLayout();
			this.panelWelcome.SuspendLayout();
			this.SuspendLayout();
			//
			// panelTopLevelClientArea
			//
			this.panelTopLevelClientArea.Controls.Add(this.splitContainerMainScore);
			this.helpProviderSyrofenForm.SetShowHelp(this.panelTopLevelClientArea, ((bool)(resources.GetObject("panelTopLevelClientArea.ShowHelp"))));
			resources.ApplyResources(this.panelTopLevelClientArea, "panelTopLevelClientArea");
			//
			// splitContainerMainScore
			//
			resources.ApplyResources(this.splitContainerMainScore, "splitContainerMainScore");
			this.splitContainerMainScore.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.splitContainerMainScore.Name = "splitContainerMainScore";
			//
			// splitContainerMainScore.Panel1
			//
			this.splitContainerMainScore.Panel1.Controls.Add(this.listViewControlMainScore);
			this.splitContainerMainScore.Panel1.Controls.Add(this.toolStripMainScore);
			this.helpProviderSyrofenForm.SetShowHelp(this.splitContainerMainScore.Panel1, ((bool)(resources.GetObject("splitContainerMainScore.Panel1.ShowHelp"))));
			//
			// splitContainerMainScore.Panel2
			//
			this.splitContainerMainScore.Panel2.Controls.Add(this.panelEditor);
			this.splitContainerMainScore.Panel2.Controls.Add(this.panelWelcome);
			this.helpProviderSyrofenForm.SetShowHelp(this.splitContainerMainScore.Panel2, ((bool)(resources.GetObject("splitContainerMainScore.Panel2.ShowHelp"))));
			this.helpProviderSyrofenForm.SetShowHelp(this.splitContainerMainScore, ((bool)(resources.GetObject("splitContainerMainScore.ShowHelp"))));
			//
			// listViewControlMainScore
			//
			this.listViewControlMainScore.BackColor = System.Drawing.SystemColors.Window;
			this.listViewControlMainScore.CanEditDelegate = null;
			resources.ApplyResources(this.listViewControlMainScore, "listViewControlMainScore");
			this.listViewControlMainScore.IncludeEditContextMenuItem = true;
			this.listViewControlMainScore.ListViewLargeImageList = null;
			this.listViewControlMainScore.ListViewModel = null;
			this.listViewControlMainScore.ListViewSmallImageList = null;
			this.listViewControlMainScore.Name = "listViewControlMainScore";
			this.listViewControlMainScore.OverrideDoubleClick = false;
			this.listViewControlMainScore.Position = -1;
			this.helpProviderSyrofenForm.SetShowHelp(this.listViewControlMainScore, ((bool)(resources.GetObject("listViewControlMainScore.ShowHelp"))));
			this.listViewControlMainScore.PositionChanged += new Syrofen.Framework.Adapting.PositionChangeHandler(this.listViewControlMainScore_PositionChanged);
			this.listViewControlMainScore.FormatChanged += new Syrofen.Framework.Support.FormatChangeHandler(this.listViewControlMainScore_FormatChanged);
			this.listViewControlMainScore.MenuRequested += new Syrofen.Framework.Windows.Forms.Components.ListViewControlMenuRequestedHandler(this.listViewControlMainScore_MenuRequested);
			this.listViewControlMainScore.ConfirmDeleteRequested += new System.ComponentModel.CancelEventHandler(this.listViewControlMainScore_ConfirmDeleteRequested);
			//
			// toolStripMainScore
			//
			this.toolStripMainScore.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStripMainScore.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonMainScoreNew,
            this.toolStripButtonMainScoreDelete,
            this.toolStripButtonMainScoreRename,
            this.toolStripButtonMainScoreDuplicate,
            this.toolStripSeparator1,
            this.toolStripDropDownButtonMainScoreCompute,
            this.toolStripSeparator2,
            this.toolStripButtonMainScoreHelp});
			resources.ApplyResources(this.toolStripMainScore, "toolStripMainScore");
			this.toolStripMainScore.Name = "toolStripMainScore";
			this.toolStripMainScore.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.helpProviderSyrofenForm.SetShowHelp(this.toolStripMainScore, ((bool)(resources.GetObject("toolStripMainScore.ShowHelp"))));
			this.toolStripMainScore.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolStripMainScore_ItemClicked);
			//
			// toolStripButtonMainScoreNew
			//
			this.toolStripButtonMainScoreNew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonMainScoreNew, "toolStripButtonMainScoreNew");
			this.toolStripButtonMainScoreNew.Name = "toolStripButtonMainScoreNew";
			this.toolStripButtonMainScoreNew.Tag = "New";
			//
			// toolStripButtonMainScoreDelete
			//
			this.toolStripButtonMainScoreDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonMainScoreDelete, "toolStripButtonMainScoreDelete");
			this.toolStripButtonMainScoreDelete.Name = "toolStripButtonMainScoreDelete";
			this.toolStripButtonMainScoreDelete.Tag = "Delete";
			//
			// toolStripButtonMainScoreRename
			//
			this.toolStripButtonMainScoreRename.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonMainScoreRename, "toolStripButtonMainScoreRename");
			this.toolStripButtonMainScoreRename.Name = "toolStripButtonMainScoreRename";
			this.toolStripButtonMainScoreRename.Tag = "Rename";
			//
			// toolStripButtonMainScoreDuplicate
			//
			this.toolStripButtonMainScoreDuplicate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonMainScoreDuplicate, "toolStripButtonMainScoreDuplicate");
			this.toolStripButtonMainScoreDuplicate.Name = "toolStripButtonMainScoreDuplicate";
			this.toolStripButtonMainScoreDuplicate.Tag = "Duplicate";
			//
			// toolStripSeparator1
			//
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			//
			// toolStripDropDownButtonMainScoreCompute
			//
			this.toolStripDropDownButtonMainScoreCompute.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripDropDownButtonMainScoreCompute.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.validateToolStripMenuItem,
            this.computeToolStripMenuItem,
            this.computeAllToolStripMenuItem});
			resources.ApplyResources(this.toolStripDropDownButtonMainScoreCompute, "toolStripDropDownButtonMainScoreCompute");
			this.toolStripDropDownButtonMainScoreCompute.Name = "toolStripDropDownButtonMainScoreCompute";
			this.toolStripDropDownButtonMainScoreCompute.Tag = "Compute";
			//
			// validateToolStripMenuItem
			//
			this.validateToolStripMenuItem.Name = "validateToolStripMenuItem";
			resources.ApplyResources(this.validateToolStripMenuItem, "validateToolStripMenuItem");
			this.validateToolStripMenuItem.Click += new System.EventHandler(this.validateToolStripMenuItem_Click);
			//
			// computeToolStripMenuItem
			//
			this.computeToolStripMenuItem.Name = "computeToolStripMenuItem";
			resources.ApplyResources(this.computeToolStripMenuItem, "computeToolStripMenuItem");
			this.computeToolStripMenuItem.Click += new System.EventHandler(this.computeToolStripMenuItem_Click);
			//
			// computeAllToolStripMenuItem
			//
			this.computeAllToolStripMenuItem.Name = "computeAllToolStripMenuItem";
			resources.ApplyResources(this.computeAllToolStripMenuItem, "computeAllToolStripMenuItem");
			this.computeAllToolStripMenuItem.Click += new System.EventHandler(this.computeAllToolStripMenuItem_Click);
			//
			// toolStripSeparator2
			//
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			//
			// toolStripButtonMainScoreHelp
			//
			this.toolStripButtonMainScoreHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonMainScoreHelp, "toolStripButtonMainScoreHelp");
			this.toolStripButtonMainScoreHelp.Name = "toolStripButtonMainScoreHelp";
			this.toolStripButtonMainScoreHelp.Tag = "Help";
			//
			// panelEditor
			//
			this.panelEditor.Controls.Add(this.tabControlMainScore);
			this.panelEditor.Controls.Add(this.fieldDefinitionControlRepresentativeScenarioID);
			resources.ApplyResources(this.panelEditor, "panelEditor");
			this.panelEditor.Name = "panelEditor";
			this.helpProviderSyrofenForm.SetShowHelp(this.panelEditor, ((bool)(resources.GetObject("panelEditor.ShowHelp"))));
			//
			// tabControlMainScore
			//
			resources.ApplyResources(this.tabControlMainScore, "tabControlMainScore");
			this.tabControlMainScore.Controls.Add(this.tabPageMainScoreGeneral);
			this.tabControlMainScore.Controls.Add(this.tabPageMainScorePredefinedAspects);
			this.tabControlMainScore.Controls.Add(this.tabPageMainScoreResults);
			this.tabControlMainScore.Name = "tabControlMainScore";
			this.tabControlMainScore.SelectedIndex = 0;
			this.helpProviderSyrofenForm.SetShowHelp(this.tabControlMainScore, ((bool)(resources.GetObject("tabControlMainScore.ShowHelp"))));
			this.tabControlMainScore.SelectedIndexChanged += new System.EventHandler(this.tabControlMainScore_SelectedIndexChanged);
			//
			// tabPageMainScoreGeneral
			//
			this.tabPageMainScoreGeneral.Controls.Add(this.panelAspectSummary);
			resources.ApplyResources(this.tabPageMainScoreGeneral, "tabPageMainScoreGeneral");
			this.tabPageMainScoreGeneral.Name = "tabPageMainScoreGeneral";
			this.helpProviderSyrofenForm.SetShowHelp(this.tabPageMainScoreGeneral, ((bool)(resources.GetObject("tabPageMainScoreGeneral.ShowHelp"))));
			//
			// panelAspectSummary
			//
			this.panelAspectSummary.Controls.Add(this.cfdcAspectSummary);
			this.panelAspectSummary.Controls.Add(this.toolStripAspectSummary);
			resources.ApplyResources(this.panelAspectSummary, "panelAspectSummary");
			this.panelAspectSummary.Name = "panelAspectSummary";
			this.helpProviderSyrofenForm.SetShowHelp(this.panelAspectSummary, ((bool)(resources.GetObject("panelAspectSummary.ShowHelp"))));
			//
			// cfdcAspectSummary
			//
			this.cfdcAspectSummary.CollectionDomainFieldDefinition = null;
			resources.ApplyResources(this.cfdcAspectSummary, "cfdcAspectSummary");
			this.cfdcAspectSummary.Name = "cfdcAspectSummary";
			this.cfdcAspectSummary.NoCollectionDisplayText = "<No Collection>";
			this.helpProviderSyrofenForm.SetShowHelp(this.cfdcAspectSummary, ((bool)(resources.GetObject("cfdcAspectSummary.ShowHelp"))));
			this.cfdcAspectSummary.PositionChanged += new Syrofen.Framework.Adapting.PositionChangeHandler(this.cfdcAspectSummary_PositionChanged);
			//
			// toolStripAspectSummary
			//
			this.toolStripAspectSummary.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStripAspectSummary.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonAspectSummaryNew,
            this.toolStripButtonAspectSummaryDelete});
			resources.ApplyResources(this.toolStripAspectSummary, "toolStripAspectSummary");
			this.toolStripAspectSummary.Name = "toolStripAspectSummary";
			this.toolStripAspectSummary.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.helpProviderSyrofenForm.SetShowHelp(this.toolStripAspectSummary, ((bool)(resources.GetObject("toolStripAspectSummary.ShowHelp"))));
			this.toolStripAspectSummary.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolStripAspectSummary_ItemClicked);
			//
			// toolStripButtonAspectSummaryNew
			//
			this.toolStripButtonAspectSummaryNew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonAspectSummaryNew, "toolStripButtonAspectSummaryNew");
			this.toolStripButtonAspectSummaryNew.Name = "toolStripButtonAspectSummaryNew";
			this.toolStripButtonAspectSummaryNew.Tag = "New";
			//
			// toolStripButtonAspectSummaryDelete
			//
			this.toolStripButtonAspectSummaryDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.toolStripButtonAspectSummaryDelete, "toolStripButtonAspectSummaryDelete");
			this.toolStripButtonAspectSummaryDelete.Name = "toolStripButtonAspectSummaryDelete";
			this.toolStripButtonAspectSummaryDelete.Tag = "Delete";
			//
			// tabPageMainScorePredefinedAspects
			//
			this.tabPageMainScorePredefinedAspects.Controls.Add(this.tabControlAspectOptions);
			resources.ApplyResources(this.tabPageMainScorePredefinedAspects, "tabPageMainScorePredefinedAspects");
			this.tabPageMainScorePredefinedAspects.Name = "tabPageMainScorePredefinedAspects";
			this.helpProviderSyrofenForm.SetShowHelp(this.tabPageMainScorePredefinedAspects, ((bool)(resources.GetObject("tabPageMainScorePredefinedAspects.ShowHelp"))));
			//
			// tabControlAspectOptions
			//
			this.tabControlAspectOptions.Controls.Add(this.tabPagePipeBreakOptions);
			this.tabControlAspectOptions.Controls.Add(this.tabPageCriticalityOptions);
			this.tabControlAspectOptions.Controls.Add(this.tabPageCapacityOptions);
			resources.ApplyResources(this.tabControlAspectOptions, "tabControlAspectOptions");
			this.tabControlAspectOptions.Name = "tabControlAspectOptions";
			this.tabControlAspectOptions.SelectedIndex = 0;
			this.helpProviderSyrofenForm.SetShowHelp(this.tabControlAspectOptions, ((bool)(resources.GetObject("tabControlAspectOptions.ShowHelp"))));
			//
			// tabPagePipeBreakOptions
			//
			this.tabPagePipeBreakOptions.Controls.Add(this.customScalingUserControlPipeBreak);
			this.tabPagePipeBreakOptions.Controls.Add(this.radioButtonUseCustomPipeBreakScaling);
			this.tabPagePipeBreakOptions.Controls.Add(this.radioButtonDoNotUseCustomPipeBreakScaling);
			resources.ApplyResources(this.tabPagePipeBreakOptions, "tabPagePipeBreakOptions");
			this.tabPagePipeBreakOptions.Name = "tabPagePipeBreakOptions";
			this.helpProviderSyrofenForm.SetShowHelp(this.tabPagePipeBreakOptions, ((bool)(resources.GetObject("tabPagePipeBreakOptions.ShowHelp"))));
			//
			// customScalingUserControlPipeBreak
			//
			resources.ApplyResources(this.customScalingUserControlPipeBreak, "customScalingUserControlPipeBreak");
			this.customScalingUserControlPipeBreak.SyrofenContainerControlModel = null;
			this.customScalingUserControlPipeBreak.Name = "customScalingUserControlPipeBreak";
			this.helpProviderSyrofenForm.SetShowHelp(this.customScalingUserControlPipeBreak, ((bool)(resources.GetObject("customScalingUserControlPipeBreak.ShowHelp"))));
			//
			// radioButtonUseCustomPipeBreakScaling
			//
			resources.ApplyResources(this.radioButtonUseCustomPipeBreakScaling, "radioButtonUseCustomPipeBreakScaling");
			this.radioButtonUseCustomPipeBreakScaling.Name = "radioButtonUseCustomPipeBreakScaling";
			this.helpProviderSyrofenForm.SetShowHelp(this.radioButtonUseCustomPipeBreakScaling, ((bool)(resources.GetObject("radioButtonUseCustomPipeBreakScaling.ShowHelp"))));
			this.radioButtonUseCustomPipeBreakScaling.UseVisualStyleBackColor = true;
			this.radioButtonUseCustomPipeBreakScaling.CheckedChanged += new System.EventHandler(this.radioButtonUseCustomPipeBreakScaling_CheckedChanged);
			//
			// radioButtonDoNotUseCustomPipeBreakScaling
			//
			resources.ApplyResources(this.radioButtonDoNotUseCustomPipeBreakScaling, "radioButtonDoNotUseCustomPipeBreakScaling");
			this.radioButtonDoNotUseCustomPipeBreakScaling.Checked = true;
			this.radioButtonDoNotUseCustomPipeBreakScaling.Name = "radioButtonDoNotUseCustomPipeBreakScaling";
			this.helpProviderSyrofenForm.SetShowHelp(this.radioButtonDoNotUseCustomPipeBreakScaling, ((bool)(resources.GetObject("radioButtonDoNotUseCustomPipeBreakScaling.ShowHelp"))));
			this.radioButtonDoNotUseCustomPipeBreakScaling.TabStop = true;
			this.radioButtonDoNotUseCustomPipeBreakScaling.UseVisualStyleBackColor = true;
			this.radioButtonDoNotUseCustomPipeBreakScaling.CheckedChanged += new System.EventHandler(this.radioButtonDoNotUseCustomPipeBreakScaling_CheckedChanged);
			//
			// tabPageCriticalityOptions
			//
			this.tabPageCriticalityOptions.Controls.Add(this.customScalingUserControlCriticality);
			this.tabPageCriticalityOptions.Controls.Add(this.radioButtonUseCustomCriticalityScale);
			this.tabPageCriticalityOptions.Controls.Add(this.radioButtonDoNotUseCustomCriticalityScale);
			this.tabPageCriticalityOptions.Controls.Add(this.fieldDefinitionControlShortSegmentLength);
			this.tabPageCriticalityOptions.Controls.Add(this.fieldDefinitionControlCriticalitySegmentType);
			resources.ApplyResources(this.tabPageCriticalityOptions, "tabPageCriticalityOptions");
			this.tabPageCriticalityOptions.Name = "tabPageCriticalityOptions";
			this.helpProviderSyrofenForm.SetShowHelp(this.tabPageCriticalityOptions, ((bool)(resources.GetObject("tabPageCriticalityOptions.ShowHelp"))));
			//
			// customScalingUserControlCriticality
			//
			resources.ApplyResources(this.customScalingUserControlCriticality, "customScalingUserControlCriticality");
			this.customScalingUserControlCriticality.SyrofenContainerControlModel = null;
			this.customScalingUserControlCriticality.Name = "customScalingUserControlCriticality";
			this.helpProviderSyrofenForm.SetShowHelp(this.customScalingUserControlCriticality, ((bool)(resources.GetObject("customScalingUserControlCriticality.ShowHelp"))));
			//
			// radioButtonUseCustomCriticalityScale
			//
			resources.ApplyResources(this.radioButtonUseCustomCriticalityScale, "radioButtonUseCustomCriticalityScale");
			this.radioButtonUseCustomCriticalityScale.Name = "radioButtonUseCustomCriticalityScale";
			this.helpProviderSyrofenForm.SetShowHelp(this.radioButtonUseCustomCriticalityScale, ((bool)(resources.GetObject("radioButtonUseCustomCriticalityScale.ShowHelp"))));
			this.radioButtonUseCustomCriticalityScale.UseVisualStyleBackColor = true;
			this.radioButtonUseCustomCriticalityScale.CheckedChanged += new System.EventHandler(this.radioButtonUseCustomCriticalityScale_CheckedChanged);
			//
			// radioButtonDoNotUseCustomCriticalityScale
			//
			resources.ApplyResources(this.radioButtonDoNotUseCustomCriticalityScale, "radioButtonDoNotUseCustomCriticalityScale");
			this.radioButtonDoNotUseCustomCriticalityScale.Checked = true;
			this.radioButtonDoNotUseCustomCriticalityScale.Name = "radioButtonDoNotUseCustomCriticalityScale";
			this.helpProviderSyrofenForm.SetShowHelp(this.radioButtonDoNotUseCustomCriticalityScale, ((bool)(resources.GetObject("radioButtonDoNotUseCustomCriticalityScale.ShowHelp"))));
			this.radioButtonDoNotUseCustomCriticalityScale.TabStop = true;
			this.radioButtonDoNotUseCustomCriticalityScale.UseVisualStyleBackColor = true;
			this.radioButtonDoNotUseCustomCriticalityScale.CheckedChanged += new System.EventHandler(this.radioButtonDoNotUseCustomCriticalityScale_CheckedChanged);
			//
			// fieldDefinitionControlShortSegmentLength
			//
			this.fieldDefinitionControlShortSegmentLength.FieldDefinition = null;
			this.fieldDefinitionControlShortSegmentLength.FieldDefinitionName = null;
			this.fieldDefinitionControlShortSegmentLength.InputBackColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.fieldDefinitionControlShortSegmentLength, "fieldDefinitionControlShortSegmentLength");
			this.fieldDefinitionControlShortSegmentLength.Name = "fieldDefinitionControlShortSegmentLength";
			this.fieldDefinitionControlShortSegmentLength.ReadOnlyDelegate = null;
			this.helpProviderSyrofenForm.SetShowHelp(this.fieldDefinitionControlShortSegmentLength, ((bool)(resources.GetObject("fieldDefinitionControlShortSegmentLength.ShowHelp"))));
			this.fieldDefinitionControlShortSegmentLength.SupportsTooltips = false;
			this.fieldDefinitionControlShortSegmentLength.TooltipAutoPopDelay = 0;
			this.fieldDefinitionControlShortSegmentLength.UseDropdownButton = false;
			this.fieldDefinitionControlShortSegmentLength.UseExtraEditButton2 = false;
			//
			// fieldDefinitionControlCriticalitySegmentType
			//
			this.fieldDefinitionControlCriticalitySegmentType.ExpandInputControlOverUnitLabel = true;
			this.fieldDefinitionControlCriticalitySegmentType.FieldDefinition = null;
			this.fieldDefinitionControlCriticalitySegmentType.FieldDefinitionName = null;
			this.fieldDefinitionControlCriticalitySegmentType.InputBackColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.fieldDefinitionControlCriticalitySegmentType, "fieldDefinitionControlCriticalitySegmentType");
			this.fieldDefinitionControlCriticalitySegmentType.Name = "fieldDefinitionControlCriticalitySegmentType";
			this.fieldDefinitionControlCriticalitySegmentType.ReadOnlyDelegate = null;
			this.helpProviderSyrofenForm.SetShowHelp(this.fieldDefinitionControlCriticalitySegmentType, ((bool)(resources.GetObject("fieldDefinitionControlCriticalitySegmentType.ShowHelp"))));
			this.fieldDefinitionControlCriticalitySegmentType.SupportsTooltips = false;
			this.fieldDefinitionControlCriticalitySegmentType.TooltipAutoPopDelay = 0;
			this.fieldDefinitionControlCriticalitySegmentType.UseDropdownButton = false;
			this.fieldDefinitionControlCriticalitySegmentType.UseExtraEditButton2 = false;
			this.fieldDefinitionControlCriticalitySegmentType.ComboSelectionCommitted += new Syrofen.Framework.Adapting.ComboSelectionCommittedHandler(this.fieldDefinitionControlCriticalitySegmentType_ComboSelectionCommitted);
			//
			// tabPageCapacityOptions
			//
			this.tabPageCapacityOptions.Controls.Add(this.fieldDefinitionControlCapacityType);
			this.tabPageCapacityOptions.Controls.Add(this.radioButtonUseCustomCapacityScaling);
			this.tabPageCapacityOptions.Controls.Add(this.radioButtonDoNotUseCustomCapacityScaling);
			this.tabPageCapacityOptions.Controls.Add(this.fieldDefinitionControlMinimumDiameter);
			this.tabPageCapacityOptions.Controls.Add(this.customScalingUserControlCapacity);
			this.tabPageCapacityOptions.Controls.Add(this.customScalingUserControlGradientCapacity);
			resources.ApplyResources(this.tabPageCapacityOptions, "tabPageCapacityOptions");
			this.tabPageCapacityOptions.Name = "tabPageCapacityOptions";
			this.helpProviderSyrofenForm.SetShowHelp(this.tabPageCapacityOptions, ((bool)(resources.GetObject("tabPageCapacityOptions.ShowHelp"))));
			//
			// fieldDefinitionControlCapacityType
			//
			this.fieldDefinitionControlCapacityType.ExpandInputControlOverUnitLabel = true;
			this.fieldDefinitionControlCapacityType.FieldDefinition = null;
			this.fieldDefinitionControlCapacityType.FieldDefinitionName = null;
			this.fieldDefinitionControlCapacityType.InputBackColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.fieldDefinitionControlCapacityType, "fieldDefinitionControlCapacityType");
			this.fieldDefinitionControlCapacityType.Name = "fieldDefinitionControlCapacityType";
			this.fieldDefinitionControlCapacityType.ReadOnlyDelegate = null;
			this.helpProviderSyrofenForm.SetShowHelp(this.fieldDefinitionControlCapacityType, ((bool)(resources.GetObject("fieldDefinitionControlCapacityType.ShowHelp"))));
			this.fieldDefinitionControlCapacityType.SupportsTooltips = false;
			this.fieldDefinitionControlCapacityType.TooltipAutoPopDelay = 0;
			this.fieldDefinitionControlCapacityType.UseDropdownButton = false;
			this.fieldDefinitionControlCapacityType.UseExtraEditButton2 = false;
			this.fieldDefinitionControlCapacityType.ComboSelectionCommitted += new Syrofen.Framework.Adapting.ComboSelectionCommittedHandler(this.fieldDefinitionControlCapacityType_ComboSelectionCommitted);
			//
			// radioButtonUseCustomCapacityScaling
			//
			resources.ApplyResources(this.radioButtonUseCustomCapacityScaling, "radioButtonUseCustomCapacityScaling");
			this.radioButtonUseCustomCapacityScaling.Name = "radioButtonUseCustomCapacityScaling";
			this.helpProviderSyrofenForm.SetShowHelp(this.radioButtonUseCustomCapacityScaling, ((bool)(resources.GetObject("radioButtonUseCustomCapacityScaling.ShowHelp"))));
			this.radioButtonUseCustomCapacityScaling.UseVisualStyleBackColor = true;
			this.radioButtonUseCustomCapacityScaling.CheckedChanged += new System.EventHandler(this.radioButtonUseCustomCapacityScaling_CheckedChanged);
			//
			// radioButtonDoNotUseCustomCapacityScaling
			//
			resources.ApplyResources(this.radioButtonDoNotUseCustomCapacityScaling, "radioButtonDoNotUseCustomCapacityScaling");
			this.radioButtonDoNotUseCustomCapacityScaling.Checked = true;
			this.radioButtonDoNotUseCustomCapacityScaling.Name = "radioButtonDoNotUseCustomCapacityScaling";
			this.helpProviderSyrofenForm.SetShowHelp(this.radioButtonDoNotUseCustomCapacityScaling, ((bool)(resources.GetObject("radioButtonDoNotUseCustomCapacityScaling.ShowHelp"))));
			this.radioButtonDoNotUseCustomCapacityScaling.TabStop = true;
			this.radioButtonDoNotUseCustomCapacityScaling.UseVisualStyleBackColor = true;
			this.radioButtonDoNotUseCustomCapacityScaling.CheckedChanged += new System.EventHandler(this.radioButtonDoNotUseCustomCapacityScaling_CheckedChanged);
			//
			// fieldDefinitionControlMinimumDiameter
			//
			this.fieldDefinitionControlMinimumDiameter.FieldDefinition = null;
			this.fieldDefinitionControlMinimumDiameter.FieldDefinitionName = null;
			this.fieldDefinitionControlMinimumDiameter.InputBackColor = System.Drawing.Color.Empty;
			resources.ApplyResources(this.fieldDefinitionControlMinimumDiameter, "fieldDefinitionControlMinimumDiameter");
			this.fieldDefinitionControlMinimumDiameter.Name = "fieldDefinitionControlMinimumDiameter";
			this.fieldDefinitionControlMinimumDiameter.ReadOnlyDelegate = null;
			this.helpProviderSyrofenForm.SetShowHelp(this.fieldDefinitionControlMinimumDiameter, ((bool)(resources.GetObject("fieldDefinitionControlMinimumDiameter.ShowHelp"))));
			this.fieldDefinitionControlMinimumDiameter.SupportsTooltips = false;
			this.fieldDefinitionControlMinimumDiameter.TooltipAutoPopDelay = 0;
			this.fieldDefinitionControlMinimumDiameter.UseDropdownButton = false;
			this.fieldDefinitionControlMinimumDiameter.UseExtraEditButton2 = false;
			//
			// customScalingUserControlCapacity
			//
			resources.ApplyResources(this.customScalingUserControlCapacity, "customScalingUserControlCapacity");
			this.customScalingUserControlCapacity.SyrofenContainerControlModel = null;
			this.customScalingUserControlCapacity.Name = "customScalingUserControlCapacity";
			this.helpProviderSyrofenForm.SetShowHelp(this.customScalingUserControlCapacity, ((bool)(resources.GetObject("customScalingUserControlCapacity.ShowHelp"))));
			//
			// customScalingUserControlGradientCapacity
			//
			resources.ApplyResources(this.customScalingUserControlGradientCapacity, "customScalingUserControlGradientCapacity");
			this.customScalingUserControlGradientCapacity.SyrofenContainerControlModel = null;
			this.customScalingUserControlGradientCapacity.Name = "customScalingUserControlGradientCapacity";
			this.helpProviderSyrofenForm.SetShowHelp(this.customScalingUserControlGradientCapacity, ((bool)(resources.GetObject("customScalingUserControlGradientCapacity.ShowHelp"))));
			//
			// tabPageMainScoreResults
			//
			this.tabPageMainScoreResults.Controls.Add(this.flexGridControlResults);
			resources.ApplyResources(this.tabPageMainScoreResults, "tabPageMainScoreResults");
			this.tabPageMainScoreResults.Name = "tabPageMainScoreResults";
			this.helpProviderSyrofenForm.SetShowHelp(this.tabPageMainScoreResults, ((bool)(resources.GetObject("tabPageMainScoreResults.ShowHelp"))));
			//
			// flexGridControlResults
			//
			this.flexGridControlResults.AllowGlobalEdit = true;
			this.flexGridControlResults.AllowQueryBasedFiltering = false;
			this.flexGridControlResults.ApplicationModel = null;
			this.flexGridControlResults.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.flexGridControlResults.CausesValidation = false;
			resources.ApplyResources(this.flexGridControlResults, "flexGridControlResults");
			this.flexGridControlResults.IsDockingWindow = false;
			this.flexGridControlResults.ListViewMode = false;
			this.flexGridControlResults.Name = "flexGridControlResults";
			this.flexGridControlResults.QueryModelingElementType = Syrofen.Domain.ModelingElementType.Pipe;
			this.flexGridControlResults.RefreshAfterGlobalEdit = false;
			this.helpProviderSyrofenForm.SetShowHelp(this.flexGridControlResults, ((bool)(resources.GetObject("flexGridControlResults.ShowHelp"))));
			this.flexGridControlResults.SupportsColumnTooltips = false;
			this.flexGridControlResults.TableModel = null;
			this.flexGridControlResults.BeforeSortAndFilter += new System.EventHandler(this.flexGridControlResults_BeforeSortAndFilter);
			this.flexGridControlResults.AfterSortAndFilter += new System.EventHandler(this.flexGridControlResults_AfterSortAndFilter);
			//
			// fieldDefinitionControlRepresentativeScenarioID
			//
			this.fieldDefinitionControlRepresentativeScenarioID.ControlWidthPercent = 60;
			this.fieldDefinitionControlRepresentativeScenarioID.FieldDefinition = null;
			this.fieldDefinitionControlRepresentativeScenarioID.FieldDefinitionName = null;
			this.fieldDefinitionControlRepresentativeScenarioID.InputBackColor = System.Drawing.Color.Empty;
			this.fieldDefinitionControlRepresentativeScenarioID.LabelWidthPercent = 40;
			resources.ApplyResources(this.fieldDefinitionControlRepresentativeScenarioID, "fieldDefinitionControlRepresentativeScenarioID");
			this.fieldDefinitionControlRepresentativeScenarioID.ManualSizing = true;
			this.fieldDefinitionControlRepresentativeScenarioID.Name = "fieldDefinitionControlRepresentativeScenarioID";
			this.fieldDefinitionControlRepresentativeScenarioID.ReadOnlyDelegate = null;
			this.helpProviderSyrofenForm.SetShowHelp(this.fieldDefinitionControlRepresentativeScenarioID, ((bool)(resources.GetObject("fieldDefinitionControlRepresentativeScenarioID.ShowHelp"))));
			this.fieldDefinitionControlRepresentativeScenarioID.SupportsTooltips = false;
			this.fieldDefinitionControlRepresentativeScenarioID.TooltipAutoPopDelay = 0;
			this.fieldDefinitionControlRepresentativeScenarioID.UnitWidth = 0;
			this.fieldDefinitionControlRepresentativeScenarioID.UseDropdownButton = false;
			this.fieldDefinitionControlRepresentativeScenarioID.UseExtraEditButton2 = false;
			this.fieldDefinitionControlRepresentativeScenarioID.ComboSelectionCommitted += new Syrofen.Framework.Adapting.ComboSelectionCommittedHandler(this.fieldDefinitionControlRepresentativeScenarioID_ComboSelectionCommitted);
			//
			// panelWelcome
			//
			this.panelWelcome.Controls.Add(this.labelWelcome);
			resources.ApplyResources(this.panelWelcome, "panelWelcome");
			this.panelWelcome.Name = "panelWelcome";
			this.helpProviderSyrofenForm.SetShowHelp(this.panelWelcome, ((bool)(resources.GetObject("panelWelcome.ShowHelp"))));
			//
			// labelWelcome
			//
			resources.ApplyResources(this.labelWelcome, "labelWelcome");
			this.labelWelcome.Name = "labelWelcome";
			this.helpProviderSyrofenForm.SetShowHelp(this.labelWelcome, ((bool)(resources.GetObject("labelWelcome.ShowHelp"))));
			this.labelWelcome.UseMnemonic = false;
			//
			// $this
			//
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "MainScoreEditorForm";
			this.helpProviderSyrofenForm.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.Deactivate += new System.EventHandler(this.MainScoreEditorForm_Deactivate);
			this.panelTopLevelClientArea.ResumeLayout(false);
			this.splitContainerMainScore.Panel1.ResumeLayout(false);
			this.splitContainerMainScore.Panel1.PerformLayout();
			this.splitContainerMainScore.Panel2.ResumeLayout(false);
			this.splitContainerMainScore.ResumeLayout(false);
			this.toolStripMainScore.ResumeLayout(false);
			this.toolStripMainScore.PerformLayout();
			this.panelEditor.ResumeLayout(false);
			this.tabControlMainScore.ResumeLayout(false);
			this.tabPageMainScoreGeneral.ResumeLayout(false);
			this.panelAspectSummary.ResumeLayout(false);
			this.panelAspectSummary.PerformLayout();
			this.toolStripAspectSummary.ResumeLayout(false);
			this.toolStripAspectSummary.PerformLayout();
			this.tabPageMainScorePredefinedAspects.ResumeLayout(false);
			this.tabControlAspectOptions.ResumeLayout(false);
			this.tabPagePipeBreakOptions.ResumeLayout(false);
			this.tabPagePipeBreakOptions.PerformLayout();
			this.tabPageCriticalityOptions.ResumeLayout(false);
			this.tabPageCriticalityOptions.PerformLayout();
			this.tabPageCapacityOptions.ResumeLayout(false);
			this.tabPageCapacityOptions.PerformLayout();
			this.tabPageMainScoreResults.ResumeLayout(false);
			this.panelWelcome.ResumeLayout(false);
			this.ResumeLayout(false);

        }

        #endregion
    }
}
