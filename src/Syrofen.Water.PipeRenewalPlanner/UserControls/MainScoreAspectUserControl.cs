/*
 * Edits one main score aspect in a WinForms control: a field name picker, minimum, maximum and
 * steps inputs bound by name to the editor model's binding field definitions, plus an embedded
 * score mapping control. InitializeBindings attaches those definitions and loads the child
 * controls, and InitializeEvents subscribes to the editor model's position and format changes,
 * each of which refreshes the visible inputs. Picking a field, from the combo or from the quick
 * attribute selection, passes the selected domain field and its data type to the score mapping
 * control. That control raises RangeUnitsChanged, which decides which inputs, and whether the
 * calculate range button, are shown. Calculating a range commits the editor model first, so the
 * computation uses the current edits.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Syrofen.Framework.Windows.Forms.Components;
using Syrofen.Framework.Windows.Forms.Grid;
using Syrofen.Framework;
using Syrofen.Framework.Adapting;
using Syrofen.Framework.Support;
using Syrofen.Support;
using Syrofen.Mapping;
using Syrofen.Mapping.Forms.Components;
using Syrofen.Domain;
using Syrofen.Domain.ModelingObjects;
using Syrofen.Support.User;
using Syrofen.Support.Support;
using Syrofen.Framework.Application;
using Syrofen.Water.PipeRenewalPlanner.EditorModel;
using Syrofen.Water.PipeRenewalPlanner.Domain;
using Syrofen.Water.PipeRenewalPlanner.Application;
using Syrofen.Drawing.Domain;
using Syrofen.LicensingFacade;

namespace Syrofen.Water.PipeRenewalPlanner.UserControls
{
	public class MainScoreAspectUserControl : SyrofenUserControl
	{
		#region Member Variables
		/// <summary>
		/// Set to true once DisposeEvents has detached the model handlers, so a repeated call
		/// leaves the subscriptions alone.
		/// </summary>
		private bool m_boolControlDisposed;
		private System.ComponentModel.IContainer components;
		private ScoreMappingUserControl scoreMappingUserControl;
		private Panel panelLeft;
		private FieldDefinitionControl fdcSteps;
		private Button buttonCalculateRange;
		private FieldDefinitionControl fdcMax;
		private FieldDefinitionControl fdcMin;
		private FieldDefinitionControl fdcFieldName;
		/// <summary>
		/// Has no items after InitializeComponent; the full and quick range items are added in
		/// InitializeBindings.
		/// </summary>
		private ContextMenu contextMenuCalculateRange;
		/// <summary>
		/// Sits in the same panel as fdcFieldName, and RefreshFieldName moves it over that
		/// control's hidden extra edit button.
		/// </summary>
		private Syrofen.Framework.Windows.Forms.Forms.Components.QuickAttributeSelectionUserControl quickAttributeSelection;
		#endregion

		#region Constructors
		public MainScoreAspectUserControl()
		{
			InitializeComponent();
		}
		#endregion

		#region Public Methods
		public override void RefreshUserControl()
		{
			RefreshBoundControls();
		}

		public void Commit()
		{
			scoreMappingUserControl.Commit();
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// The four names passed to BindingFieldDefinitionNamed must match definitions held by the
		/// editor model; the same name is looked up again in
		/// quickAttributeSelection_SelectionEnded.
		/// </summary>
		protected override void InitializeBindings()
		{
			MainScoreAspectUserControlModel.MainScoreAspectEditorModel.NotifyFormatChanged();
			scoreMappingUserControl.SelectedDomainElementField = (IDomainField)MainScoreAspectUserControlModel.MainScoreAspectEditorModel.SelectedDomainElementField;

			fdcFieldName.FieldDefinition = ((MainScoreAspectUserControlModel)this.UserControlModel).MainScoreAspectEditorModel.
				BindingFieldDefinitionNamed("MainScoreAspect_FieldName");
			// The button stays hidden and only lends its position to the quick attribute selection
			// button.
			fdcFieldName.ExtraEditButton.Visible = false;
			fdcMin.FieldDefinition = ((MainScoreAspectUserControlModel)this.UserControlModel).MainScoreAspectEditorModel.
				BindingFieldDefinitionNamed("MainScoreAspect_Minimum");
			fdcMax.FieldDefinition = ((MainScoreAspectUserControlModel)this.UserControlModel).MainScoreAspectEditorModel.
				BindingFieldDefinitionNamed("MainScoreAspect_Maximum");
			fdcSteps.FieldDefinition = ((MainScoreAspectUserControlModel)this.UserControlModel).MainScoreAspectEditorModel.
				BindingFieldDefinitionNamed("MainScoreAspect_Steps");

			scoreMappingUserControl.LoadUserControl( MainScoreAspectUserControlModel.ScoreMappingControlModel );
			quickAttributeSelection.LoadUserControl(MainScoreAspectUserControlModel.QuickAttributeSelectionUserControlModel);
			contextMenuCalculateRange.MenuItems.Add(new MenuItem(Syrofen.Support.Support.TextManager.Current["FullRange"], new EventHandler(MenuCalculateRange_Click)));
			contextMenuCalculateRange.MenuItems.Add(new MenuItem(Syrofen.Support.Support.TextManager.Current["QuickRange"], new EventHandler(MenuQuickRange_Click)));

			// Refreshes this control's inputs before the embedded score mapping control.
			RefreshUserControl();
			scoreMappingUserControl.RefreshUserControl();
		}

		protected override void InitializeEvents()
		{
			MainScoreAspectUserControlModel.MainScoreAspectEditorModel.PositionChanged += new PositionChangeHandler(this.MainScoreAspectEditorModel_PositionChanged);
			MainScoreAspectUserControlModel.MainScoreAspectEditorModel.FormatChanged += new FormatChangeHandler(this.MainScoreAspectEditorModel_FormatChanged);
		}

		protected override void DisposeEvents()
		{
			if (!ControlDisposed)
			{
				// Removal works with a new delegate instance because delegates compare equal by
				// target and method.
				MainScoreAspectUserControlModel.MainScoreAspectEditorModel.PositionChanged -= new PositionChangeHandler(this.MainScoreAspectEditorModel_PositionChanged);
				MainScoreAspectUserControlModel.MainScoreAspectEditorModel.FormatChanged -= new FormatChangeHandler(this.MainScoreAspectEditorModel_FormatChanged);
				ControlDisposed = true;
			}
		}

		/// <summary>
		/// Only inputs currently visible are refreshed; visibility is decided in
		/// scoreMappingUserControl_RangeUnitsChanged.
		/// </summary>
		protected override void RefreshBoundControls()
		{
			RefreshFieldName();
			if (fdcMin.Visible)
			{
				fdcMin.RefreshControls();
			}
			if (fdcMax.Visible)
			{
				fdcMax.RefreshControls();
			}
			if (fdcSteps.Visible)
			{
				fdcSteps.RefreshControls();
			}
		}

		protected override void InitializeText()
		{
			buttonCalculateRange.Text = Syrofen.Support.Support.TextManager.Current["CalculateRange"];
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Ending and then restarting the edit writes pending min, max and steps input into their
		/// definitions while leaving them open for further editing.
		/// </summary>
		private void CommitData()
		{
			//End the edit on the min, max and steps items in the property grid.
			fdcMin.FieldDefinition.EndEdit();
			fdcMax.FieldDefinition.EndEdit();
			fdcSteps.FieldDefinition.EndEdit();

			//Start the edit on the min, max and steps items in the property grid again.
			fdcMin.FieldDefinition.BeginEdit();
			fdcMax.FieldDefinition.BeginEdit();
			fdcSteps.FieldDefinition.BeginEdit();
		}

		/// <summary>
		/// quick is false for the FullRange menu item and true for QuickRange; the refresh
		/// afterwards shows the newly computed values.
		/// </summary>
		private void CalculateRange(bool quick)
		{
			MainScoreAspectUserControlModel.MainScoreAspectEditorModel.Commit();
			MainScoreAspectUserControlModel.MainScoreAspectEditorModel.CalculateRange(quick);
			RefreshBoundControls();
		}

		/// <summary>
		/// The button is hidden again after every refresh. Both controls share panelLeft, so adding
		/// offsets gives panel coordinates: a button at Left 140 inside fdcFieldName at Left 3 puts
		/// the quick selection at 143.
		/// </summary>
		private void RefreshFieldName()
		{
			fdcFieldName.RefreshControls();
			fdcFieldName.ExtraEditButton.Visible = false;
			int left = fdcFieldName.ExtraEditButton.Left + fdcFieldName.Left;
			int top = fdcFieldName.ExtraEditButton.Top + fdcFieldName.Top;
			quickAttributeSelection.Left = left;
			quickAttributeSelection.Top = top;
		}
		#endregion

		#region Private Properties
		/// <summary>
		/// as yields null when no model, or a model of another type, is set.
		/// </summary>
		private MainScoreAspectUserControlModel MainScoreAspectUserControlModel
		{
			get { return (UserControlModel as MainScoreAspectUserControlModel); }
		}

		private bool ControlDisposed
		{
			get { return m_boolControlDisposed; }
			set { m_boolControlDisposed = value; }
		}
		#endregion

		#region Event Handlers (IntelliSense)
		private void MenuCalculateRange_Click(object sender, EventArgs e)
		{
			CalculateRange(false);
		}

		private void MenuQuickRange_Click(object sender, EventArgs e)
		{
			CalculateRange(true);
		}

		private void MainScoreAspectEditorModel_FormatChanged(object aobject, FormatChangeEventArgs afea)
		{
			RefreshBoundControls();
		}

		/// <summary>
		/// The data type is set once from the selected field and again after the bindings and
		/// format refresh. If no field is selected, the second assignment falls back to TXT.
		/// </summary>
		private void MainScoreAspectEditorModel_PositionChanged(object aobject, PositionEventArgs apea)
		{
			MainScoreAspectListViewEditorModel lvem = MainScoreAspectUserControlModel.MainScoreAspectEditorModel;
			IField curField = lvem.SelectedDomainElementField;
			
			scoreMappingUserControl.SelectedDomainElementField = (IDomainField)curField;
			scoreMappingUserControl.FieldDataType = scoreMappingUserControl.SelectedDomainElementField.FieldDataType;
			
			scoreMappingUserControl.RefreshBindings(curField);
			lvem.NotifyFormatChanged();

			if (curField != null)
				scoreMappingUserControl.FieldDataType = curField.FieldDataType;
			else
				scoreMappingUserControl.FieldDataType = FieldDataType.TXT;
			lvem.ResetFieldNameProperty();
			RefreshBoundControls();
		}

		/// <summary>
		/// min, max and steps are committed before the format notification. The selected field is
		/// then read again from the editor model, so the score mapping control gets the model's
		/// value after NotifyFormatChanged. The score mapping control is always made visible here.
		/// </summary>
		private void fdcFieldName_ComboSelectionCommitted(object sender, ComboSelectionCommittedEventArgs e)
		{
			MainScoreAspectListViewEditorModel lvem = MainScoreAspectUserControlModel.MainScoreAspectEditorModel;
			IField curField = lvem.SelectedDomainElementField;

			scoreMappingUserControl.FieldDataType = curField.FieldDataType;

			CommitData();
			scoreMappingUserControl.SelectedDomainElementField = curField as IDomainField;
			lvem.NotifyFormatChanged();
			scoreMappingUserControl.SelectedDomainElementField = (IDomainField)MainScoreAspectUserControlModel.MainScoreAspectEditorModel.SelectedDomainElementField;
			scoreMappingUserControl.RefreshActiveScoreMap(true);
			scoreMappingUserControl.RefreshBindings(curField);
			scoreMappingUserControl.Visible = true;
			RefreshBoundControls();
			lvem.ResetFieldNameProperty();

		}

		/// <summary>
		/// The child at index 5 of fdcMin and fdcMax is shown only when that bound has units. The
		/// score mapping control is hidden when there is no field or a NullDomainField.
		/// </summary>
		private void scoreMappingUserControl_RangeUnitsChanged(RangeUnitsChangedEventArgs e)
		{
			buttonCalculateRange.Visible = e.ShowCalculateRange;

			fdcMin.Visible = e.ShowMinMax;
			fdcMax.Visible = e.ShowMinMax;
			if (e.ShowMinMax)
			{
				fdcMin.Controls[5].Visible = e.MinimumHasUnits;
				fdcMax.Controls[5].Visible = e.MaximumHasUnits;
				fdcMin.RefreshControls();
				fdcMax.RefreshControls();
			}
			fdcSteps.Visible = e.ShowSteps;
			MainScoreAspectListViewEditorModel lvem = MainScoreAspectUserControlModel.MainScoreAspectEditorModel;
			IField curField = lvem.SelectedDomainElementField;
			if (curField == null || curField is NullDomainField)
				scoreMappingUserControl.Visible = false;
			else
				scoreMappingUserControl.Visible = true;
			// The cast requires that the score mapping control raise
			// MainScoreRangeUnitsChangedEventArgs. Min and max are zeroed only when reset is
			// requested and they are shown.
			if (((MainScoreRangeUnitsChangedEventArgs)e).ResetMinMax && e.ShowMinMax)
			{
				fdcMin.FieldDefinition.Value = 0.0;
				fdcMax.FieldDefinition.Value = 0.0;
				fdcMin.RefreshControls();
				fdcMax.RefreshControls();
			}
		}

		/// <summary>
		/// The point is in button coordinates, so with a height of 25 the menu opens at the
		/// button's bottom edge.
		/// </summary>
		private void buttonCalculateRange_Click(object sender, EventArgs e)
		{
			contextMenuCalculateRange.Show(buttonCalculateRange,new Point(0, buttonCalculateRange.Height));
		}

		private void scoreMappingUserControl_FormatChanged(object sender, EventArgs e)
		{
			RefreshBoundControls();
		}

		/// <summary>
		/// Validates the name, minimum and maximum inputs, but not steps.
		/// </summary>
		private void scoreMappingUserControl_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			fdcFieldName.Validate();
			fdcMin.Validate();
			fdcMax.Validate();
		}

		private void fdcFieldName_ExtraEditCommandExecuted(object sender, EventArgs e)
		{
			MessageBox.Show("Extra Edit Command");
		}

		/// <summary>
		/// Builds the field name value from the kind of field chosen. A field matching none of the
		/// three interfaces leaves fieldNameProperties null, and null is then stored as the value.
		/// </summary>
		private void quickAttributeSelection_SelectionEnded(object sender, Syrofen.Framework.Windows.Forms.Application.QuickAttributeSelectionEventArgs e)
		{
			FieldNameProperties fieldNameProperties = null;
			IField field = e.Field;
			if (field is IDomainElementField)
			{
				fieldNameProperties = new DomainElementFieldNameProperties(field as IDomainElementField);
			}
			else if (field is IResultField)
			{
				fieldNameProperties = new ResultFieldNameProperties(field as IResultField);
			}
			else if (field is IModelingElementField)
			{
				fieldNameProperties =  new ModelingElementFieldNameProperties(field);
			}
			(MainScoreAspectUserControlModel.MainScoreAspectEditorModel.FieldDefinitionNamed("MainScoreAspect_FieldName") as IBindingFieldDefinition).Value = fieldNameProperties;
			MainScoreAspectListViewEditorModel lvem = MainScoreAspectUserControlModel.MainScoreAspectEditorModel;
			IField curField = lvem.SelectedDomainElementField;
			lvem.NotifyFormatChanged();

			// Unlike the position handler, a missing field or a NullDomainField gives
			// NOT_SUPPORTED, not TXT.
			if (curField != null)
			{
				scoreMappingUserControl.FieldDataType = curField.FieldDataType;
				if (curField is NullDomainField)
					scoreMappingUserControl.FieldDataType = FieldDataType.NOT_SUPPORTED;
			}
			else
				scoreMappingUserControl.FieldDataType = FieldDataType.NOT_SUPPORTED;
			scoreMappingUserControl.SelectedDomainElementField = (IDomainField)MainScoreAspectUserControlModel.MainScoreAspectEditorModel.SelectedDomainElementField;
			scoreMappingUserControl.RefreshActiveScoreMap(true);
			scoreMappingUserControl.RefreshBindings(curField);
			lvem.ResetFieldNameProperty();
			RefreshBoundControls();
		}
		#endregion

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.scoreMappingUserControl = new ScoreMappingUserControl();
			this.panelLeft = new Panel();
			this.fdcSteps = new FieldDefinitionControl();
			this.buttonCalculateRange = new Button();
			this.fdcMax = new FieldDefinitionControl();
			this.fdcMin = new FieldDefinitionControl();
			this.quickAttributeSelection = new Syrofen.Framework.Windows.Forms.Forms.Components.QuickAttributeSelectionUserControl();
			this.fdcFieldName = new FieldDefinitionControl();
			this.contextMenuCalculateRange = new ContextMenu();
			this.panelLeft.SuspendLayout();
			this.SuspendLayout();
			// 
			// scoreMappingUserControl
			// 
			this.scoreMappingUserControl.FieldDataType = FieldDataType.TXT;
			this.scoreMappingUserControl.SyrofenContainerControlModel = null;
			this.scoreMappingUserControl.Location = new Point(280, 3);
			this.scoreMappingUserControl.Name = "scoreMappingUserControl";
			this.scoreMappingUserControl.SelectedDomainElementField = null;
			this.scoreMappingUserControl.Size = new Size(279, 233);
			this.scoreMappingUserControl.TabIndex = 0;
			this.scoreMappingUserControl.Visible = false;
			this.scoreMappingUserControl.Validating += new System.ComponentModel.CancelEventHandler(this.scoreMappingUserControl_Validating);
			this.scoreMappingUserControl.FormatChanged += new EventHandler(this.scoreMappingUserControl_FormatChanged);
			this.scoreMappingUserControl.RangeUnitsChanged += new RangeUnitsChangedDelegate(this.scoreMappingUserControl_RangeUnitsChanged);
			// 
			// panelLeft
			// 
			this.panelLeft.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			this.panelLeft.Controls.Add(this.quickAttributeSelection);
			this.panelLeft.Controls.Add(this.fdcSteps);
			this.panelLeft.Controls.Add(this.buttonCalculateRange);
			this.panelLeft.Controls.Add(this.fdcMax);
			this.panelLeft.Controls.Add(this.fdcMin);
			this.panelLeft.Controls.Add(this.fdcFieldName);
			this.panelLeft.Location = new Point(3, 3);
			this.panelLeft.Name = "panelLeft";
			this.panelLeft.Size = new Size(271, 234);
			this.panelLeft.TabIndex = 1;
			// 
			// fdcSteps
			// 
			this.fdcSteps.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.fdcSteps.ControlWidthPercent = 60;
			this.fdcSteps.FieldDefinition = null;
			this.fdcSteps.FieldDefinitionName = null;
			this.fdcSteps.InputBackColor = Color.Empty;
			this.fdcSteps.LabelWidthPercent = 40;
			this.fdcSteps.Location = new Point(3, 168);
			this.fdcSteps.ManualSizing = true;
			this.fdcSteps.Name = "fdcSteps";
			this.fdcSteps.ReadOnlyDelegate = null;
			this.fdcSteps.Size = new Size(262, 22);
			this.fdcSteps.StandardCheckBox = false;
			this.fdcSteps.TabIndex = 9;
			this.fdcSteps.UnitWidth = 75;
			// 
			// buttonCalculateRange
			// 
			this.buttonCalculateRange.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.buttonCalculateRange.FlatStyle = FlatStyle.System;
			this.buttonCalculateRange.ImeMode = ImeMode.NoControl;
			this.buttonCalculateRange.Location = new Point(78, 88);
			this.buttonCalculateRange.Name = "buttonCalculateRange";
			this.buttonCalculateRange.Size = new Size(113, 25);
			this.buttonCalculateRange.TabIndex = 6;
			this.buttonCalculateRange.Click += new EventHandler(this.buttonCalculateRange_Click);
			// 
			// fdcMax
			// 
			this.fdcMax.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.fdcMax.ControlWidthPercent = 60;
			this.fdcMax.FieldDefinition = null;
			this.fdcMax.FieldDefinitionName = null;
			this.fdcMax.InputBackColor = Color.Empty;
			this.fdcMax.LabelWidthPercent = 40;
			this.fdcMax.Location = new Point(3, 144);
			this.fdcMax.ManualSizing = true;
			this.fdcMax.Name = "fdcMax";
			this.fdcMax.ReadOnlyDelegate = null;
			this.fdcMax.Size = new Size(262, 22);
			this.fdcMax.StandardCheckBox = false;
			this.fdcMax.TabIndex = 8;
			this.fdcMax.UnitWidth = 75;
			// 
			// fdcMin
			// 
			this.fdcMin.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.fdcMin.ControlWidthPercent = 60;
			this.fdcMin.FieldDefinition = null;
			this.fdcMin.FieldDefinitionName = null;
			this.fdcMin.InputBackColor = Color.Empty;
			this.fdcMin.LabelWidthPercent = 40;
			this.fdcMin.Location = new Point(3, 120);
			this.fdcMin.ManualSizing = true;
			this.fdcMin.Name = "fdcMin";
			this.fdcMin.ReadOnlyDelegate = null;
			this.fdcMin.Size = new Size(262, 22);
			this.fdcMin.StandardCheckBox = false;
			this.fdcMin.TabIndex = 7;
			this.fdcMin.UnitWidth = 75;
			// 
			// quickAttributeSelection
			// 
			this.quickAttributeSelection.SyrofenContainerControlModel = null;
			this.quickAttributeSelection.Location = new Point(151, 5);
			this.quickAttributeSelection.Name = "quickAttributeSelection";
			this.quickAttributeSelection.QuickAttributeButtonText = ">";
			this.quickAttributeSelection.Size = new Size(20, 20);
			this.quickAttributeSelection.TabIndex = 11;
			this.quickAttributeSelection.SelectionEnded += new Syrofen.Framework.Windows.Forms.Application.QuickAttributeSelectionEndedEventHandler(this.quickAttributeSelection_SelectionEnded);
			// 
			// fdcFieldName
			// 
			this.fdcFieldName.ControlWidthPercent = 75;
			this.fdcFieldName.FieldDefinition = null;
			this.fdcFieldName.FieldDefinitionName = null;
			this.fdcFieldName.InputBackColor = Color.Empty;
			this.fdcFieldName.LabelWidthPercent = 25;
			this.fdcFieldName.Location = new Point(3, 3);
			this.fdcFieldName.ManualSizing = true;
			this.fdcFieldName.Name = "fdcFieldName";
			this.fdcFieldName.ReadOnlyDelegate = null;
			this.fdcFieldName.Size = new Size(265, 22);
			this.fdcFieldName.StandardCheckBox = false;
			this.fdcFieldName.TabIndex = 10;
			this.fdcFieldName.UnitWidth = 0;
			this.fdcFieldName.ExtraEditCommandExecuted += new EventHandler(this.fdcFieldName_ExtraEditCommandExecuted);
			this.fdcFieldName.ComboSelectionCommitted += new ComboSelectionCommittedHandler(this.fdcFieldName_ComboSelectionCommitted);
			// 
			// MainScoreAspectUserControl
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.panelLeft);
			this.Controls.Add(this.scoreMappingUserControl);
			this.Name = "MainScoreAspectUserControl";
			this.Size = new Size(565, 245);
			this.panelLeft.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
	
	/// <summary>
	/// Adds ResetMinMax to the base range flags; scoreMappingUserControl_RangeUnitsChanged reads it
	/// to zero the shown minimum and maximum.
	/// </summary>
	public class MainScoreRangeUnitsChangedEventArgs : RangeUnitsChangedEventArgs
	{
		private bool m_boolResetMinMax;

		public MainScoreRangeUnitsChangedEventArgs(bool minimumHasUnits, bool maximumHasUnits, bool showMinMax, bool showCalculateRange, bool showSteps, bool resetMinMax)
			: base ( minimumHasUnits,  maximumHasUnits,  showMinMax,  showCalculateRange,  showSteps )
		{
			m_boolResetMinMax = resetMinMax;
		}

		public bool ResetMinMax
		{ 
			get
			{
				return m_boolResetMinMax;
			}
		}
	}
}
