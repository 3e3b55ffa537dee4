/*
 * Drives the Main Score editor form the way a user would and checks both its controls and the
 * values stored on the main score elements. Each test builds a fresh network and form, then clicks
 * tool strip items, picks combo entries and selects list rows. Private designer fields are reached
 * by reflection by name, so renaming one breaks these tests only at run time. Protected WinForms
 * event methods are invoked by reflection to fire the handlers that real input fires.
 * Application.DoEvents after each step lets queued messages and binding updates run before the
 * asserts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using Syrofen.Domain;
using Syrofen.Framework.Adapting;
using Syrofen.Framework.Support;
using Syrofen.Framework.Windows.Forms.Components;
using Syrofen.Framework.Windows.Forms.Grid.Components;
using Syrofen.Water.PipeRenewalPlanner.Application;
using Syrofen.Water.PipeRenewalPlanner.Forms;
using Syrofen.Water.PipeRenewalPlanner.UserControls;
using Xunit;

namespace PipeRenewalPlanner.Tests
{
	/// <summary>The Main Score editor's list, aspect summary, footer and predefined-aspect options, through the form.</summary>
	public class MainScoreEditorTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance of this class for each test, so every test gets its own
		/// network and no stored state carries over.
		/// </summary>
		private readonly TestNetwork m_network = new TestNetwork();
		private readonly MainScoreEditorFormModel m_formModel;
		private readonly MainScoreEditorForm m_form;

		/// <summary>
		/// Showing the form and pumping messages before any step lets it run its load handling
		/// before the first click.
		/// </summary>
		public MainScoreEditorTests()
		{
			m_formModel = m_network.NewEditorFormModel();
			m_form = new MainScoreEditorForm(m_formModel);
			m_form.Show();
			Application.DoEvents();
		}

		/// <summary>
		/// Disposing the form after each test keeps its window out of Application.OpenForms, which
		/// ModalDialogs scans in later tests.
		/// </summary>
		public void Dispose()
		{
			m_form.Dispose();
		}

		/// <summary>
		/// A wrong name makes GetField return null and this call throw NullReferenceException; a
		/// field of another type throws InvalidCastException.
		/// </summary>
		private T Get<T>(string name)
		{
			return (T)typeof(MainScoreEditorForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m_form);
		}

		/// <summary>
		/// Looks up the named tool strip item on the form and hands it to EditorWindowTests.Click.
		/// </summary>
		private void Click(string toolStripItem)
		{
			EditorWindowTests.Click(Get<ToolStripItem>(toolStripItem));
		}

		/// <summary>
		/// The editor model behind the main score list; SelectInList checks that its Position
		/// follows the list view selection.
		/// </summary>
		private DomainElementEditorModelBase List
		{
			get { return m_formModel.MainScoreEditorModel; }
		}

		/// <summary>
		/// Reads straight from the data set field rather than through the form, so asserts prove a
		/// value was written through and not only shown.
		/// </summary>
		private object Stored(string field, int id)
		{
			return m_network.SupportField(field).GetValue(id);
		}

		/// <summary>
		/// Maps the element id to its row position in the list and reads that row's label, so the
		/// result is what the list shows.
		/// </summary>
		private string Label(int id)
		{
			return ((IListViewEditorModel)List).GetRowLabelAt(List.IndexOfElementId(id));
		}

		/// <summary>
		/// The table model of the aspect summary grid, holding the current main score's rows as the
		/// form shows them.
		/// </summary>
		private ITableEditorModel Aspects
		{
			get { return Get<CollectionFieldDefinitionControl>("cfdcAspectSummary").CollectionTableModel; }
		}

		/// <summary>
		/// Column names get the collection's field prefix, e.g. "AspectID" becomes
		/// "AspectSummaryCollection_AspectID".
		/// </summary>
		private IPositioningFieldDefinition AspectColumn(string name)
		{
			return (IPositioningFieldDefinition)((ElementEditorModelBase)Aspects).FieldDefinitionNamed("AspectSummaryCollection_" + name);
		}

		/// <summary>
		/// Choices are asked per row because rows can offer different lists, as rows 0 and 4 do in
		/// the choices test.
		/// </summary>
		private static List<string> Choices(IPositioningFieldDefinition fd, int row)
		{
			return ((IChoiceFieldDefinition)fd).GetChoicesAt(row).Cast<object>().Select(e => e.ToString()).ToList();
		}

		/// <summary>
		/// Relies on the combo box being the third child of a FieldDefinitionControl; the stub
		/// length test takes the text box at index 1.
		/// </summary>
		private static ComboBox Combo(FieldDefinitionControl control)
		{
			return (ComboBox)control.Controls[2];
		}

		// Picks an entry of a field definition control's combo box as a user does (selection committed).
		private void Choose(string control, string entry)
		{
			ComboBox combo = Combo(Get<FieldDefinitionControl>(control));
			// An entry not in the list gives IndexOf -1, which clears the selection instead of
			// failing here.
			combo.SelectedIndex = combo.Items.Cast<object>().Select(i => i.ToString()).ToList().IndexOf(entry);
			// Setting SelectedIndex in code raises SelectedIndexChanged but not
			// SelectionChangeCommitted, which WinForms raises only for user input, so the
			// protected method is invoked to fire the committing handlers.
			typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(combo, new object[] { EventArgs.Empty });
			Application.DoEvents();
		}

		/// <summary>
		/// Selecting the list view item should move the model's position; the assert checks that
		/// the form passed the selection on.
		/// </summary>
		private void SelectInList(int position)
		{
			ListView listView = Get<ListViewControlEx>("listViewControlMainScore").ListView;
			listView.Items[position].Selected = true;
			Application.DoEvents();
			Assert.Equal(position, List.Position);
		}

		/// <summary>
		/// The outer tab is switched first so the chosen options page is shown; controls on a
		/// hidden tab page report Visible as false.
		/// </summary>
		private void ShowOptions(int aspectTab)
		{
			Get<TabControl>("tabControlMainScore").SelectedIndex = 1;
			Get<TabControl>("tabControlAspectOptions").SelectedIndex = aspectTab;
			Application.DoEvents();
		}

		[Fact]
		public void NewRenameAndDuplicateMainScores()
		{
			Click("toolStripButtonMainScoreNew");
			Click("toolStripButtonMainScoreNew");
			Assert.Equal(new[] { "Main Score - 1", "Main Score - 2" }, new[] { 0, 1 }.Select(i => ((IListViewEditorModel)List).GetRowLabelAt(i)));
			Assert.True(Get<ToolStripItem>("toolStripButtonMainScoreDuplicate").Enabled);

			Click("toolStripButtonMainScoreRename");
			ListView listView = Get<ListViewControlEx>("listViewControlMainScore").ListView;
			// Finishes a label edit of item 1, the second main score, which is also the current
			// one, so ElementId next reads the renamed element.
			typeof(ListView).GetMethod("OnAfterLabelEdit", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(listView, new object[] { new LabelEditEventArgs(1, "Trunk Mains") });
			int original = List.ElementId;
			Assert.Equal("Trunk Mains", Label(original));

			List.BindingFieldDefinitionNamed("MainScore_MinimumDiameter").Value = 150.0;
			Choose("fieldDefinitionControlRepresentativeScenarioID", "Base");
			Click("toolStripButtonAspectSummaryNew");
			Click("toolStripButtonMainScoreDuplicate");

			int copy = List.ElementId;
			Assert.NotEqual(original, copy);
			// After the rename, label 2 is free again, so the copy takes "Main Score - 2" even
			// though two main scores already exist.
			Assert.Equal("Main Score - 2", Label(copy));
			Assert.Equal(150.0, Stored("MainScore_MinimumDiameter", copy));
			// Five rows are the four predefined ones plus the one added before duplicating.
			Assert.Equal(5, ((ICollectionFieldListManager)Stored("AspectSummaryCollection", copy)).Count);
			// The representative scenario is not carried to the copy, which stores 0 while the
			// original keeps Base.
			Assert.Equal(0, Stored("MainScore_RepresentativeScenarioID", copy));
			Assert.Equal(m_network.Base, Stored("MainScore_RepresentativeScenarioID", original));
		}

		[Fact]
		public void DeleteAsksAndUndoBringsTheMainScoreBackWithItsValues()
		{
			Click("toolStripButtonMainScoreNew");
			int id = List.ElementId;
			List.BindingFieldDefinitionNamed("MainScore_MinimumDiameter").Value = 120.0;

			// The dialogs' timer runs on the message loop that the modal confirmation pumps, so it
			// can answer while Click is still blocked in it.
			using (new ModalDialogs(DialogResult.No))
			{
				Click("toolStripButtonMainScoreDelete");
			}
			Assert.Equal(1, List.Count);

			using (ModalDialogs dialogs = new ModalDialogs(DialogResult.Yes))
			{
				Click("toolStripButtonMainScoreDelete");
				// Exactly one caption shows a single confirmation was asked for this delete.
				Assert.Single(dialogs.Captions);
			}
			Assert.Equal(0, List.Count);
			Assert.True(Get<Panel>("panelWelcome").Visible);

			// Undo goes through the project's undo manager, not the form; DoEvents lets the form
			// catch up before the list and panels are checked.
			m_network.Project.UndoManager.Undo();
			Application.DoEvents();

			Assert.Equal(id, List.ElementIdAt(0));
			Assert.Equal(120.0, Stored("MainScore_MinimumDiameter", id));
			Assert.Equal("Main Score - 1", Label(id));
			Assert.True(Get<Panel>("panelEditor").Visible);
		}

		[Fact]
		public void AspectSummaryRowsAreKeptAcrossMainScoresAndDeleteKeepsThePredefinedRows()
		{
			Click("toolStripButtonMainScoreNew");
			Click("toolStripButtonMainScoreNew");
			int id = List.ElementId;
			Click("toolStripButtonAspectSummaryNew");
			Click("toolStripButtonAspectSummaryNew");
			Assert.True(Get<ToolStripItem>("toolStripButtonAspectSummaryDelete").Enabled);

			// Picking another main score in the list keeps the rows added to this one.
			SelectInList(0);
			SelectInList(1);
			// Six rows are the four predefined ones plus the two added; switching away and back
			// reloads them, and the stored count matches.
			Assert.Equal(6, Aspects.Count);
			Assert.Equal(6, ((ICollectionFieldListManager)Stored("AspectSummaryCollection", id)).Count);

			FlexGridControl grid = Get<CollectionFieldDefinitionControl>("cfdcAspectSummary").FlexGridControl;
			((DataGridView)grid.Controls[0]).SelectAll();
			Click("toolStripButtonAspectSummaryDelete");
			SelectInList(0);
			SelectInList(1);

			// After the delete and the switch round trip, only the four predefined rows remain, in
			// their order.
			Assert.Equal(new[] { -1, -2, -3, -4 }, Enumerable.Range(0, Aspects.Count).Select(r => (int)AspectColumn("AspectID").GetValueAt(r)));
			Assert.Equal(4, ((ICollectionFieldListManager)Stored("AspectSummaryCollection", id)).Count);
		}

		[Fact]
		public void AspectSummaryChoicesAndReadOnlyRules()
		{
			Click("toolStripButtonMainScoreNew");
			Click("toolStripButtonAspectSummaryNew");
			IPositioningFieldDefinition aspect = AspectColumn("AspectID"), use = AspectColumn("UseAspect");

			Assert.Equal(new[] { "Pipe Break", "Criticality", "Capacity", "Hydraulic Risk", "<None>" }, Choices(aspect, 0));
			Assert.Equal(new[] { "<None>" }, Choices(aspect, 4));
			// "First Two" is the selection set the test network creates.
			Assert.Equal(new[] { "<Entire Network>", "First Two" }, Choices(AspectColumn("SelectionSetID"), 4));
			Assert.Equal(new[] { "<None>", "Base", "Future" }, Choices(AspectColumn("ScenarioID"), 0));
			// Row 3 is the fourth predefined row; its scenario column offers only this entry.
			Assert.Equal(new[] { "<Not Applicable>" }, Choices(AspectColumn("ScenarioID"), 3));

			// The aspect of a predefined row is fixed; a custom row's only while it is in use.
			Assert.True(aspect.IsReadOnlyAt(0));
			Assert.False(aspect.IsReadOnlyAt(4));
			// With UseAspect turned off, row 4's aspect and weight both become read-only.
			use.SetValueAt(4, false);
			Assert.True(aspect.IsReadOnlyAt(4));
			Assert.True(AspectColumn("Weight").IsReadOnlyAt(4));

			// The hydraulic row (-4) in use: weight editable, scenario and compute scenario not applicable.
			use.SetValueAt(3, true);
			Assert.False(AspectColumn("Weight").IsReadOnlyAt(3));
			Assert.True(AspectColumn("ScenarioID").IsReadOnlyAt(3));
			Assert.True(AspectColumn("ComputeScenario").IsReadOnlyAt(3));
			// Row 2, a predefined row, keeps its scenario editable, unlike row 3.
			Assert.False(AspectColumn("ScenarioID").IsReadOnlyAt(2));
		}

		[Fact]
		public void RepresentativeScenarioChoicesLeaveOutTheScenarioOfAnotherMainScore()
		{
			Click("toolStripButtonMainScoreNew");
			Choose("fieldDefinitionControlRepresentativeScenarioID", "Base");
			Click("toolStripButtonMainScoreNew");
			ComboBox combo = Combo(Get<FieldDefinitionControl>("fieldDefinitionControlRepresentativeScenarioID"));
			// Base is already taken by the first main score, so the second one's choices leave it
			// out.
			Assert.Equal(new[] { "<None>", "Future" }, combo.Items.Cast<object>().Select(i => i.ToString()));

			// A deleted representative scenario stays listed as deleted once the host tells of the change.
			Choose("fieldDefinitionControlRepresentativeScenarioID", "Future");
			m_network.DataSet.ScenarioManager.Delete(m_network.Future);
			m_network.Application.ScenarioEventChannel.NotifyScenarioChanged(this, ScenarioChangeType.ScenarioListChanged, m_network.Future);
			Assert.Equal(new[] { "<None>", "<Deleted>" }, combo.Items.Cast<object>().Select(i => i.ToString()));

			SelectInList(0);
			// The same combo is refilled for the first main score: Base is its own choice, and
			// Future is no longer offered.
			Assert.Equal(new[] { "<None>", "Base" }, combo.Items.Cast<object>().Select(i => i.ToString()));
			Assert.Equal("Base", combo.Text);
		}

		[Fact]
		public void CapacityScoreTypeSwitchesTheCustomScaleAndItsFlag()
		{
			Click("toolStripButtonMainScoreNew");
			ShowOptions(2);
			Assert.True(Combo(Get<FieldDefinitionControl>("fieldDefinitionControlCapacityType")).Enabled);
			// Before any change, the plain custom capacity scale control is the one shown.
			Assert.True(Get<CustomScalingUserControl>("customScalingUserControlCapacity").Visible);

			Choose("fieldDefinitionControlCapacityType", "Head Loss Gradient");
			Get<RadioButton>("radioButtonUseCustomCapacityScaling").PerformClick();

			Assert.False(Get<CustomScalingUserControl>("customScalingUserControlCapacity").Visible);
			Assert.True(Get<CustomScalingUserControl>("customScalingUserControlGradientCapacity").Visible);
			Assert.True(Get<CustomScalingUserControl>("customScalingUserControlGradientCapacity").Enabled);
			// The radio button writes the flag that goes with the chosen score type: the gradient
			// flag turns true while the plain capacity flag stays false.
			Assert.Equal(true, Stored("MainScore_UseCustomCapacityGradientScale", List.ElementId));
			Assert.Equal(false, Stored("MainScore_UseCustomCapacityScale", List.ElementId));
		}

		[Fact]
		public void ShortStubLengthIsReadOnlyWhenTheSegmentTypeIsAboveZero()
		{
			Click("toolStripButtonMainScoreNew");
			ShowOptions(1);
			TextBox stubLength = (TextBox)Get<FieldDefinitionControl>("fieldDefinitionControlShortSegmentLength").Controls[1];
			Assert.False(stubLength.ReadOnly);

			// Switching between these two segment types toggles the stub length text box between
			// read-only and editable.
			Choose("fieldDefinitionControlCriticalitySegmentType", "All Segments");
			Assert.True(stubLength.ReadOnly);
			Choose("fieldDefinitionControlCriticalitySegmentType", "Ignore Short Stubs");
			Assert.False(stubLength.ReadOnly);
		}

		[Fact]
		public void UseCustomScaleRadioButtonStoresItsFlag()
		{
			Click("toolStripButtonMainScoreNew");
			ShowOptions(0);
			CustomScalingUserControl custom = Get<CustomScalingUserControl>("customScalingUserControlPipeBreak");
			// Before any click, the custom scaling control starts disabled.
			Assert.False(custom.Enabled);

			// Each radio button writes the stored flag and enables or disables the custom scaling
			// control to match.
			Get<RadioButton>("radioButtonUseCustomPipeBreakScaling").PerformClick();
			Assert.Equal(true, Stored("MainScore_UseCustomPipeBreakScale", List.ElementId));
			Assert.True(custom.Enabled);

			Get<RadioButton>("radioButtonDoNotUseCustomPipeBreakScaling").PerformClick();
			Assert.Equal(false, Stored("MainScore_UseCustomPipeBreakScale", List.ElementId));
			Assert.False(custom.Enabled);
		}
	}
}
