/*
 * A WinForms user control edits a custom scaling. It covers minimum, maximum and step fields, a
 * score mapping grid and an above-range score, all bound to field definitions exposed by the model
 * that the base class's UserControlModel supplies. Overrides of base hooks bind those fields,
 * attach the score editor model's format and position events, set localized text and load the
 * toolbar images. Before a range calculation or most toolbar actions, pending edits are committed
 * to the score editor model, and the bound controls are refreshed afterwards or whenever that
 * model reports a change. The range button opens a context menu offering a full or a quick
 * calculation.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Syrofen.Framework.Adapting;
using Syrofen.Framework.Support;
using Syrofen.Framework.Windows.Forms.Components;
using Syrofen.Support.Support;

using Syrofen.Water.PipeRenewalPlanner.Application;
using System.Resources;

namespace Syrofen.Water.PipeRenewalPlanner.UserControls
{
   public class CustomScalingUserControl : SyrofenUserControl
   {
      #region Constructors

      public CustomScalingUserControl()
      {
         InitializeComponent();
      }

      #endregion //Constructors 

      #region Overridden Methods

      protected override void InitializeBindings()
      {
         fdcMin.FieldDefinition = CustomScalingControlModel.MinimumFieldDefinition;
         fdcMax.FieldDefinition = CustomScalingControlModel.MaximumFieldDefinition;
         fdcSteps.FieldDefinition = CustomScalingControlModel.StepsFieldDefinition;
         fdcAboveRangeScore.FieldDefinition = CustomScalingControlModel.AboveRangeScoreFieldDefinition;
         cfdcScoreMapping.CollectionDomainFieldDefinition = CustomScalingControlModel.ScoreMappingFieldDefinition;
         // The full-range item is added first and the quick-range item second, and their handlers
         // call CalculateRange with false and true respectively.
         contextMenuCalculateRange.MenuItems.Add(new MenuItem(TextManager.Current["FullRange"], new EventHandler(MenuCalculateRange_Click)));
         contextMenuCalculateRange.MenuItems.Add(new MenuItem(TextManager.Current["QuickRange"], new EventHandler(MenuQuickRange_Click)));
         // With the menu attached as ContextMenu, a right click also opens it, while a left click
         // opens it through buttonCalculateRange_Click.
         buttonCalculateRange.ContextMenu = contextMenuCalculateRange;
      }

      protected override void InitializeEvents()
      {
         CustomScalingControlModel.MainScoreEditorModel.FormatChanged += new FormatChangeHandler(MainScoreEditorModel_FormatChanged);
         CustomScalingControlModel.MainScoreEditorModel.PositionChanged += new PositionChangeHandler(MainScoreEditorModel_PositionChanged);
      }

      protected override void DisposeEvents()
      {
         // Removing a new delegate instance still detaches the handler added in InitializeEvents,
         // because delegates compare equal by target and method.
         CustomScalingControlModel.MainScoreEditorModel.FormatChanged -= new FormatChangeHandler(MainScoreEditorModel_FormatChanged);
         CustomScalingControlModel.MainScoreEditorModel.PositionChanged -= new PositionChangeHandler(MainScoreEditorModel_PositionChanged);
      }

      protected override void RefreshBoundControls()
      {
        fdcMin.RefreshControls();
        fdcMax.RefreshControls();
        fdcSteps.RefreshControls();        
        cfdcScoreMapping.RefeshControls();
        fdcAboveRangeScore.RefreshControls();
      }

      protected override void InitializeText()
      {
         buttonCalculateRange.Text   = TextManager.Current[ "CalculateRange" ];

         groupBoxScoreMapping.Text   = TextManager.Current[ "Properties" ];

         toolStripButtonDelete.ToolTipText = TextManager.Current[ "toolBarButtonDelete" ];
         toolStripButtonInitialize.ToolTipText = TextManager.Current[ "toolBarButtonInitialize" ];
         toolStripButtonInsert.ToolTipText = TextManager.Current[ "toolBarButtonNew" ];
         toolStripButtonInvert.ToolTipText = TextManager.Current[ "toolBarButtonInvert" ];
      }

      protected override void InitializeVisually()
      {
         // This image list is not registered in components, so Dispose releases it separately
         // through toolStripScoreMap.ImageList.
         ImageList imageList = new ImageList();

         imageList.Images.Add(GraphicResourceManager.Current[ "new" ]);
         imageList.Images.Add(GraphicResourceManager.Current[ "delete" ]);
         imageList.Images.Add(GraphicResourceManager.Current[ "colorcodinginitialize" ]);
         imageList.Images.Add(GraphicResourceManager.Current[ "reset" ]);

         toolStripScoreMap.ImageList = imageList;

        // The indexes follow the Add order above: 0 is "new", 1 is "delete", 2 is
        // "colorcodinginitialize" and 3 is "reset".
        toolStripButtonInsert.ImageIndex = 0;
        toolStripButtonDelete.ImageIndex = 1;
        toolStripButtonInitialize.ImageIndex = 2;
        toolStripButtonInvert.ImageIndex = 3;
      }

      #endregion
      #region Private methods

      /// <summary>
      /// Commit runs first so the calculation sees the latest edits, and the refresh afterwards
      /// shows any values the model changed.
      /// </summary>
      private void CalculateRange(bool quick)
      {
         CustomScalingControlModel.MainScoreEditorModel.Commit();

         CustomScalingControlModel.CalculateRange(quick); 

         RefreshBoundControls();
      }

      #endregion
      #region Private properties

      /// <summary>
      /// The cast yields null when the model is of another type, and every member reached through
      /// it would then throw.
      /// </summary>
      private CustomScalingUserControlModelBase CustomScalingControlModel
      {
         get { return UserControlModel as CustomScalingUserControlModelBase; }
      }

      #endregion
      #region Event handling methods

      /// <summary>
      /// A format or position change in the score editor model can alter what the bound fields
      /// should show, so all of them are reloaded.
      /// </summary>
      private void MainScoreEditorModel_FormatChanged(object aobject, FormatChangeEventArgs afea)
      {
         RefreshBoundControls();
      }

      private void MainScoreEditorModel_PositionChanged(object aobject, PositionEventArgs apea)
      {
         RefreshBoundControls();
      }

      private void MenuCalculateRange_Click(object sender, System.EventArgs e)
      {
         CalculateRange(false);
      }

      private void MenuQuickRange_Click(object sender, System.EventArgs e)
      {
         CalculateRange(true);
      }

	   private void toolStripScoreMap_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
	   {
		   // Focus moves to the button before the commit, taking it off the grid and the fields so
		   // that an edit in progress is left first.
		   buttonCalculateRange.Select();
		   CustomScalingControlModel.MainScoreEditorModel.Commit();

		   // The Tag strings set in InitializeComponent pick the branch, and an item whose tag
		   // matches no case does nothing.
		   switch((string)e.ClickedItem.Tag)
		   {
			   case "New":
				   cfdcScoreMapping.CollectionTableModel.AddNew();
				   break;
			   
            case "Delete":
				   cfdcScoreMapping.FlexGridControl.DeleteSelectedItems();
				   break;
			   
            case "Initialize":
				   CustomScalingControlModel.InitializeScores(cfdcScoreMapping.CollectionTableModel);

				   // After the model has rewritten the rows, the grid's leave handling and a
				   // second commit push the result into the score editor model.
				   cfdcScoreMapping.HandleLeave();
				   CustomScalingControlModel.MainScoreEditorModel.Commit();
				   break;
			   
            case "Invert":
				   CustomScalingControlModel.InvertScores(cfdcScoreMapping.CollectionTableModel);

				   cfdcScoreMapping.HandleLeave();
				   CustomScalingControlModel.MainScoreEditorModel.Commit();
				   // Invert also forces the grid to rebind so that the changed scores are
				   // displayed.
				   cfdcScoreMapping.ForceRefreshBindings();
				   break;
		   }
	   }

		private void buttonCalculateRange_Click(object sender, System.EventArgs e)
		{
			// The point (0, Height) is in button coordinates, so the menu opens flush under the
			// button's bottom-left corner.
			contextMenuCalculateRange.Show(buttonCalculateRange, new Point(0, buttonCalculateRange.Height));
		}
		#endregion 

// -----------------------------------------------------------------------
#region Component Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null)
			{
				components.Dispose();
			}
			// The image list was built in InitializeVisually, outside components, so it is
			// released here by hand.
			if( disposing && toolStripScoreMap.ImageList != null)
			{
				toolStripScoreMap.ImageList.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomScalingUserControl));
         this.panelLeft = new System.Windows.Forms.Panel();
         this.fdcSteps = new Syrofen.Framework.Windows.Forms.Components.FieldDefinitionControl();
         this.buttonCalculateRange = new System.Windows.Forms.Button();
         this.fdcMax = new Syrofen.Framework.Windows.Forms.Components.FieldDefinitionControl();
         this.fdcMin = new Syrofen.Framework.Windows.Forms.Components.FieldDefinitionControl();
         this.groupBoxScoreMapping = new System.Windows.Forms.GroupBox();
         this.fdcAboveRangeScore = new Syrofen.Framework.Windows.Forms.Components.FieldDefinitionControl();
         this.toolStripScoreMap = new System.Windows.Forms.ToolStrip();
         this.toolStripButtonInsert = new System.Windows.Forms.ToolStripButton();
         this.toolStripButtonDelete = new System.Windows.Forms.ToolStripButton();
         this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
         this.toolStripButtonInitialize = new System.Windows.Forms.ToolStripButton();
         this.toolStripButtonInvert = new System.Windows.Forms.ToolStripButton();
         this.cfdcScoreMapping = new Syrofen.Framework.Windows.Forms.Grid.Components.CollectionFieldDefinitionControl();
         this.contextMenuCalculateRange = new System.Windows.Forms.ContextMenu();
         this.panelLeft.SuspendLayout();
         this.groupBoxScoreMapping.SuspendLayout();
         this.toolStripScoreMap.SuspendLayout();
         this.SuspendLayout();
         // 
         // panelLeft
         // 
         resources.ApplyResources(this.panelLeft, "panelLeft");
         this.panelLeft.Controls.Add(this.fdcSteps);
         this.panelLeft.Controls.Add(this.buttonCalculateRange);
         this.panelLeft.Controls.Add(this.fdcMax);
         this.panelLeft.Controls.Add(this.fdcMin);
         this.panelLeft.Name = "panelLeft";
         // 
         // fdcSteps
         // 
         resources.ApplyResources(this.fdcSteps, "fdcSteps");
         this.fdcSteps.ControlWidthPercent = 64;
         this.fdcSteps.FieldDefinition = null;
         this.fdcSteps.FieldDefinitionName = null;
         this.fdcSteps.InputBackColor = System.Drawing.Color.Empty;
         this.fdcSteps.LabelWidthPercent = 36;
         this.fdcSteps.ManualSizing = true;
         this.fdcSteps.Name = "fdcSteps";
         this.fdcSteps.ReadOnlyDelegate = null;
         this.fdcSteps.SupportsTooltips = false;
         this.fdcSteps.TooltipAutoPopDelay = 0;
         this.fdcSteps.UseDropdownButton = false;
         this.fdcSteps.UseExtraEditButton2 = false;
         // 
         // buttonCalculateRange
         // 
         resources.ApplyResources(this.buttonCalculateRange, "buttonCalculateRange");
         this.buttonCalculateRange.Name = "buttonCalculateRange";
         this.buttonCalculateRange.Click += new System.EventHandler(this.buttonCalculateRange_Click);
         // 
         // fdcMax
         // 
         resources.ApplyResources(this.fdcMax, "fdcMax");
         this.fdcMax.ControlWidthPercent = 64;
         this.fdcMax.FieldDefinition = null;
         this.fdcMax.FieldDefinitionName = null;
         this.fdcMax.InputBackColor = System.Drawing.Color.Empty;
         this.fdcMax.LabelWidthPercent = 36;
         this.fdcMax.ManualSizing = true;
         this.fdcMax.Name = "fdcMax";
         this.fdcMax.ReadOnlyDelegate = null;
         this.fdcMax.SupportsTooltips = false;
         this.fdcMax.TooltipAutoPopDelay = 0;
         this.fdcMax.UseDropdownButton = false;
         this.fdcMax.UseExtraEditButton2 = false;
         // 
         // fdcMin
         // 
         resources.ApplyResources(this.fdcMin, "fdcMin");
         this.fdcMin.ControlWidthPercent = 64;
         this.fdcMin.FieldDefinition = null;
         this.fdcMin.FieldDefinitionName = null;
         this.fdcMin.InputBackColor = System.Drawing.Color.Empty;
         this.fdcMin.LabelWidthPercent = 36;
         this.fdcMin.ManualSizing = true;
         this.fdcMin.Name = "fdcMin";
         this.fdcMin.ReadOnlyDelegate = null;
         this.fdcMin.SupportsTooltips = false;
         this.fdcMin.TooltipAutoPopDelay = 0;
         this.fdcMin.UseDropdownButton = false;
         this.fdcMin.UseExtraEditButton2 = false;
         // 
         // groupBoxScoreMapping
         // 
         resources.ApplyResources(this.groupBoxScoreMapping, "groupBoxScoreMapping");
         this.groupBoxScoreMapping.Controls.Add(this.fdcAboveRangeScore);
         this.groupBoxScoreMapping.Controls.Add(this.toolStripScoreMap);
         this.groupBoxScoreMapping.Controls.Add(this.cfdcScoreMapping);
         this.groupBoxScoreMapping.Name = "groupBoxScoreMapping";
         this.groupBoxScoreMapping.TabStop = false;
         // 
         // fdcAboveRangeScore
         // 
         this.fdcAboveRangeScore.ControlWidthPercent = 40;
         this.fdcAboveRangeScore.FieldDefinition = null;
         this.fdcAboveRangeScore.FieldDefinitionName = null;
         this.fdcAboveRangeScore.InputBackColor = System.Drawing.Color.Empty;
         this.fdcAboveRangeScore.LabelWidthPercent = 60;
         resources.ApplyResources(this.fdcAboveRangeScore, "fdcAboveRangeScore");
         this.fdcAboveRangeScore.ManualSizing = true;
         this.fdcAboveRangeScore.Name = "fdcAboveRangeScore";
         this.fdcAboveRangeScore.ReadOnlyDelegate = null;
         this.fdcAboveRangeScore.SupportsTooltips = false;
         this.fdcAboveRangeScore.TooltipAutoPopDelay = 0;
         this.fdcAboveRangeScore.UnitWidth = 0;
         this.fdcAboveRangeScore.UseDropdownButton = false;
         this.fdcAboveRangeScore.UseExtraEditButton2 = false;
         // 
         // toolStripScoreMap
         // 
         this.toolStripScoreMap.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
         this.toolStripScoreMap.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonInsert,
            this.toolStripButtonDelete,
            this.toolStripSeparator1,
            this.toolStripButtonInitialize,
            this.toolStripButtonInvert});
         resources.ApplyResources(this.toolStripScoreMap, "toolStripScoreMap");
         this.toolStripScoreMap.Name = "toolStripScoreMap";
         this.toolStripScoreMap.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
         this.toolStripScoreMap.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolStripScoreMap_ItemClicked);
         // 
         // toolStripButtonInsert
         // 
         this.toolStripButtonInsert.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         resources.ApplyResources(this.toolStripButtonInsert, "toolStripButtonInsert");
         this.toolStripButtonInsert.Name = "toolStripButtonInsert";
         this.toolStripButtonInsert.Tag = "New";
         // 
         // toolStripButtonDelete
         // 
         this.toolStripButtonDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         resources.ApplyResources(this.toolStripButtonDelete, "toolStripButtonDelete");
         this.toolStripButtonDelete.Name = "toolStripButtonDelete";
         this.toolStripButtonDelete.Tag = "Delete";
         // 
         // toolStripSeparator1
         // 
         this.toolStripSeparator1.Name = "toolStripSeparator1";
         resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
         // 
         // toolStripButtonInitialize
         // 
         this.toolStripButtonInitialize.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         resources.ApplyResources(this.toolStripButtonInitialize, "toolStripButtonInitialize");
         this.toolStripButtonInitialize.Name = "toolStripButtonInitialize";
         this.toolStripButtonInitialize.Tag = "Initialize";
         // 
         // toolStripButtonInvert
         // 
         this.toolStripButtonInvert.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
         resources.ApplyResources(this.toolStripButtonInvert, "toolStripButtonInvert");
         this.toolStripButtonInvert.Name = "toolStripButtonInvert";
         this.toolStripButtonInvert.Tag = "Invert";
         // 
         // cfdcScoreMapping
         // 
         this.cfdcScoreMapping.CollectionDomainFieldDefinition = null;
         resources.ApplyResources(this.cfdcScoreMapping, "cfdcScoreMapping");
         this.cfdcScoreMapping.Name = "cfdcScoreMapping";
         this.cfdcScoreMapping.NoCollectionDisplayText = "<No Collection>";
         // 
         // CustomScalingUserControl
         // 
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
         this.Controls.Add(this.groupBoxScoreMapping);
         this.Controls.Add(this.panelLeft);
         this.Name = "CustomScalingUserControl";
         resources.ApplyResources(this, "$this");
         this.panelLeft.ResumeLayout(false);
         this.groupBoxScoreMapping.ResumeLayout(false);
         this.groupBoxScoreMapping.PerformLayout();
         this.toolStripScoreMap.ResumeLayout(false);
         this.toolStripScoreMap.PerformLayout();
         this.ResumeLayout(false);

		}
      #endregion //Component Designer generated code

// ------------------------ Fields -------------------------------------
      #region Fields

      private System.ComponentModel.IContainer components;
      private System.Windows.Forms.Panel panelLeft;
      private System.Windows.Forms.GroupBox groupBoxScoreMapping;
		private Framework.Windows.Forms.Components.FieldDefinitionControl fdcSteps;
		private Button buttonCalculateRange;
		private Framework.Windows.Forms.Components.FieldDefinitionControl fdcMax;
		private Framework.Windows.Forms.Components.FieldDefinitionControl fdcMin;
      private System.Windows.Forms.ToolStrip toolStripScoreMap;
      private System.Windows.Forms.ToolStripButton toolStripButtonInsert;
		private ToolStripButton toolStripButtonDelete;
		private ToolStripSeparator toolStripSeparator1;
      private ToolStripButton toolStripButtonInitialize;
      private ToolStripButton toolStripButtonInvert;
		private Framework.Windows.Forms.Components.FieldDefinitionControl fdcAboveRangeScore;
		/// <summary>
		/// Its two items are added in InitializeBindings, not by the designer.
		/// </summary>
		private ContextMenu contextMenuCalculateRange;
		/// <summary>
		/// Its CollectionTableModel is the table that the model's InitializeScores and InvertScores
		/// work on, and that the New button extends.
		/// </summary>
		private Syrofen.Framework.Windows.Forms.Grid.Components.CollectionFieldDefinitionControl cfdcScoreMapping;

      #endregion
   }
}
