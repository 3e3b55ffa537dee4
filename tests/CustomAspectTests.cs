/*
 * Drives the custom aspect editor form through its private controls by reflection, then computes a
 * main score that uses the new aspect and checks raw scores, results-table columns, field choices
 * and undo history. The constructor sets the test-unit flag, fills each pipe's installation date,
 * status, zone and check-valve fields, and shows the form. Dispose disposes the form and clears
 * the flag. Helpers reach private fields through Get and raise protected handlers through Invoke,
 * pumping messages after each call so the controls react before the next step. NewAspect or
 * ChooseField has to run before ScoreMap is read, because the type of map table follows the kind
 * of field chosen.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using Syrofen.Domain;
using Syrofen.Framework.Adapting;
using Syrofen.Support.Support;
using Syrofen.Water.PipeRenewalPlanner.Application;
using Syrofen.Water.PipeRenewalPlanner.EditorModel;
using Syrofen.Water.PipeRenewalPlanner.EditorModel.Collections;
using Syrofen.Water.PipeRenewalPlanner.Forms;
using Xunit;

namespace PipeRenewalPlanner.Tests
{
	/// <summary>The custom aspect editor (MainScoreAspectEditorForm) on the test network, and the scores of its aspects.</summary>
	public class CustomAspectTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance of the class for each test, so every test starts from its
		/// own network and form.
		/// </summary>
		private readonly TestNetwork m_network = new TestNetwork();
		private readonly MainScoreAspectEditorForm m_form;
		/// <summary>
		/// The aspect list's editor model: ElementId is the aspect most recently added, and setting
		/// Position selects the aspect the form shows.
		/// </summary>
		private readonly MainScoreAspectListViewEditorModel m_aspects;

		public CustomAspectTests()
		{
			// Set before any setup and cleared in Dispose; the licence test in EngineTests shows
			// that Compute is refused when it is clear.
			TestUnitPermission.SetTestUnitRunning(true);
			// Even pipes: Open, zone North, check valve; odd pipes: Closed, zone South (made first: maps sort zones by label).
			IDomainElementManager pipes = m_network.DataSet.DomainElementManager(69);
			IDomainElementManager zones = m_network.DataSet.DomainElementManager((int)DomainElementType.Zone);
			// zone[0] becomes South and zone[1] North, so the zone a pipe gets depends on which
			// index it is given.
			int[] zone = { zones.Add(), zones.Add() };
			TestNetwork.Set(zones.ModelingElementField("Label"), zone[0], "South");
			TestNetwork.Set(zones.ModelingElementField("Label"), zone[1], "North");
			for (int i = 0; i < m_network.Pipes.Length; i++)
			{
				// The installation dates run 1950, 1960, 1970 and so on, so the date and year maps
				// see a different value for each pipe.
				TestNetwork.Set(pipes.DomainElementField("Physical_InstallationDate", "Physical"), m_network.Pipes[i], new DateTime(1950 + 10 * i, 1, 1));
				// Status is 0 for even pipes and 1 for odd ones.
				TestNetwork.Set(pipes.DomainElementField("Physical_PipeStatus", "Physical"), m_network.Pipes[i], i % 2);
				// i = 0 gives zone[1], which is North, and i = 1 gives zone[0], which is South.
				TestNetwork.Set(pipes.DomainElementField("Physical_Zone", "Physical"), m_network.Pipes[i], zone[1 - i % 2]);
				TestNetwork.Set(pipes.DomainElementField("Physical_HasCheckValve", "Physical"), m_network.Pipes[i], i % 2 == 0);
			}

			// The form is built on the same form model whose aspect editor model is kept, so edits
			// made through the form can be seen through m_aspects.
			MainScoreAspectEditorFormModel formModel = new MainScoreAspectEditorFormModel(m_network.Project);
			m_aspects = formModel.MainScoreAspectEditorModel;
			m_form = new MainScoreAspectEditorForm(formModel);
			// Showing the form and pumping messages once creates and loads the controls before any
			// test reads them.
			m_form.Show();
			Application.DoEvents();
		}

		public void Dispose()
		{
			// Undoes the constructor in reverse order: first the form, then the flag.
			m_form.Dispose();
			TestUnitPermission.SetTestUnitRunning(false);
		}

		/// <summary>
		/// Walks from the runtime type up through its base types, because GetField with NonPublic
		/// does not return private fields declared on a base class. A name that no type in the
		/// chain declares throws MissingFieldException, so a renamed control fails the test at
		/// once.
		/// </summary>
		private static object Get(object owner, string name)
		{
			for (Type type = owner.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
				if (field != null)
				{
					return field.GetValue(owner);
				}
			}
			throw new MissingFieldException(name);
		}

		private static void Invoke(object owner, string method, params object[] args)
		{
			// The method is looked up on the runtime type. Pumping messages afterwards lets the
			// handler's UI updates finish before the caller checks any state.
			owner.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, args);
			Application.DoEvents();
		}

		/// <summary>
		/// These properties are read again on every use, so a control that is replaced after a
		/// field change is picked up fresh.
		/// </summary>
		private object AspectControl { get { return Get(m_form, "mainScoreAspectUserControl"); } }
		private object ScoreMapControl { get { return Get(AspectControl, "scoreMappingUserControl"); } }
		private ScoreCollectionTableModelBase ScoreMap { get { return (ScoreCollectionTableModelBase)Get(ScoreMapControl, "m_scoreTable"); } }
		/// <summary>
		/// The combo box is the private m_combo inside the fdcFieldName control.
		/// </summary>
		private ComboBox FieldCombo { get { return (ComboBox)Get(Get(AspectControl, "fdcFieldName"), "m_combo"); } }

		/// <summary>A click on a tool-strip item as the tool strip reports it (Mono's PerformClick does not raise ItemClicked).</summary>
		private static void Click(object item)
		{
			ToolStripItem toolStripItem = (ToolStripItem)item;
			// OnItemClicked is protected on ToolStrip, so it is raised on the item's owning strip.
			Invoke(toolStripItem.Owner, "OnItemClicked", new ToolStripItemClickedEventArgs(toolStripItem));
		}

		/// <summary>New in the aspect list, then the field chosen in the field combo box by its label.</summary>
		private int NewAspect(string fieldLabel)
		{
			Click(Get(m_form, "toolStripButtonNew"));
			ChooseField(fieldLabel);
			// Read after the field has been chosen, so it is the id of the aspect that New added.
			return m_aspects.ElementId;
		}

		private void ChooseField(string fieldLabel)
		{
			ComboBox combo = FieldCombo;
			// Selects the item whose ToString equals the label. An unknown label gives index -1,
			// which clears the selection.
			combo.SelectedIndex = combo.Items.Cast<object>().Select(item => item.ToString()).ToList().IndexOf(fieldLabel);
			// Setting SelectedIndex in code does not raise SelectionChangeCommitted, so the
			// handler is called directly, as a user's choice would trigger it.
			Invoke(combo, "OnSelectionChangeCommitted", EventArgs.Empty);
		}

		/// <summary>The field picked from the quick-attribute ("&gt;") button's list.</summary>
		private void QuickAttribute(string fieldLabel)
		{
			object button = Get(AspectControl, "quickAttributeSelection");
			// BuildMenu returns the list the button would drop down. Single fails the test if the
			// label is missing or appears twice.
			ContextMenu menu = (ContextMenu)button.GetType().GetMethod("BuildMenu", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, null);
			menu.MenuItems.Cast<MenuItem>().Single(item => item.Text == fieldLabel).PerformClick();
			Application.DoEvents();
		}

		/// <summary>
		/// Adds a new main score and appends one aspect-summary row that points at the aspect. It
		/// writes the collection back to the main score, then computes with ModalDialogs handling
		/// any dialogs.
		/// </summary>
		private MainScoreEditorFormModel Compute(int aspect)
		{
			MainScoreEditorFormModel editor = m_network.NewEditorFormModel();
			editor.MainScoreEditorModel.AddNew();
			int mainScore = editor.MainScoreEditorModel.ElementId;
			IField rowsField = m_network.SupportField("AspectSummaryCollection");
			ICollectionFieldListManager rows = (ICollectionFieldListManager)rowsField.GetValue(mainScore);
			TestNetwork.Set(rows.Field("AspectSummaryCollection_AspectID"), rows.Add(), aspect);
			// The rows are edited on the manager read from the field and then set back on the main
			// score, as SetRow does in EngineTests.
			TestNetwork.Set(rowsField, mainScore, rows);
			using (new ModalDialogs())
			{
				// false computes the current main score only; EngineTests uses Compute(true) to
				// compute every main score.
				editor.Compute(false);
			}

			return editor;
		}

		/// <summary>
		/// Returns null instead of throwing when the result record has no raw-score field type for
		/// the aspect; this null is how the delete test sees the field removed.
		/// </summary>
		private string ResultFieldLabel(int aspect)
		{
			IResultRecordType record = m_network.DataSet.DomainDataSetType().ResultRecordType("MainScoreResults");
			// The name is built from the aspect's element id; aspect 7, for example, gives
			// MainScoreResults_CustomAspect_7_RawScore.
			string name = "MainScoreResults_CustomAspect_" + aspect + "_RawScore";
			return record.FieldTypeExists(name) ? m_network.DataSet.FieldManager.ResultField(name, "MainScoreNumericalEngine", "MainScoreResults").Label : null;
		}

		/// <summary>
		/// Each field kind pairs with the score-collection name the aspect stores for it. The map
		/// is then initialised, its first two scores are edited, and the pipe results are checked.
		/// </summary>
		[Theory]
		[InlineData("Diameter", "UnitizedScoreCollection")]
		[InlineData("Installation Year", "IntegerScoreCollection")]
		[InlineData("Material", "TextScoreCollection")]
		[InlineData("Installation Date", "DateTimeScoreCollection")]
		[InlineData("Status", "EnumeratedScoreCollection")]
		[InlineData("Zone", "ReferenceScoreCollection")]
		[InlineData("Has Check Valve?", "BooleanScoreCollection")]
		public void EachFieldKindScoresThePipesThroughItsInitializedMap(string fieldLabel, string map)
		{
			int aspect = NewAspect(fieldLabel);
			// Only the unitized map needs a range before Initialize; false asks for the full
			// range, not the quick estimate.
			if (map == "UnitizedScoreCollection")
			{
				Invoke(AspectControl, "CalculateRange", false);
			}

			Click(Get(ScoreMapControl, "toolStripButtonInitialize"));
			// First two rows: the values of pipes 1 and 2 (thresholds 124 and 168 of 80..300 in 5 steps for diameters).
			IPositioningFieldDefinition scores = (IPositioningFieldDefinition)ScoreMap.FieldDefinitionNamed(map + "_Score");
			if (map == "UnitizedScoreCollection")
			{
				// Graded from 0 to 100 over the steps.
				Assert.Equal(new[] { 0.0, 25.0, 50.0, 75.0, 100.0 }, Enumerable.Range(0, 5).Select(row => Convert.ToDouble(scores.GetValueAt(row))));
			}
			// Only rows 0 and 1 are edited, so pipes 1 and 2 have to score 25 and 75.
			scores.SetValueAt(0, 25.0);
			scores.SetValueAt(1, 75.0);
			// There is no explicit Commit: the map is read from the data set after the form is
			// closed.
			m_form.Close();

			Compute(aspect);
			int scenario = m_network.DataSet.ScenarioManager.ActiveScenarioID;

			// The check is at least 2 rather than exactly 2, because Initialize can create more
			// rows than the two that were edited.
			Assert.True(((ICollectionFieldListManager)m_network.SupportField(map, "MainScoreAspect").GetValue(aspect)).Count >= 2);
			// Finds the field by its label among the fields supported by the same element manager
			// the constructor used.
			IField field = m_network.DataSet.DomainElementManager(69).SupportedFields().Cast<IField>().Single(f => f.Label == fieldLabel);
			// The aspect stores its field's data type as the integer value of FieldDataType.
			Assert.Equal((int)field.FieldDataType, m_network.SupportField("MainScoreAspect_FieldDataType", "MainScoreAspect").GetValue(aspect));
			string rawScore = "MainScoreResults_CustomAspect_" + aspect + "_RawScore";
			// Pipes[0] and Pipes[1] are pipes 1 and 2 of the comment above; the scores are
			// compared to six decimal places.
			Assert.Equal(25.0, Convert.ToDouble(m_network.Result(rawScore, m_network.Pipes[0], scenario)), 6);
			Assert.Equal(75.0, Convert.ToDouble(m_network.Result(rawScore, m_network.Pipes[1], scenario)), 6);
		}

		/// <summary>
		/// Commit stores the aspect before Compute reads it. The expected labels carry 1, the
		/// number of the only aspect in this fresh network, and include the field label in
		/// brackets.
		/// </summary>
		[Theory]
		[InlineData("Installation Year")]
		[InlineData("Length (Unified)")] // a column the table shows anyway
		public void ResultsTableShowsTheFieldAndScoreColumnsOfAUsedCustomAspect(string fieldLabel)
		{
			int aspect = NewAspect(fieldLabel);
			m_aspects.Commit();
			MainScoreEditorFormModel editor = Compute(aspect);
			editor.UpdateResults();

			string[] columns = editor.MainScorePipeResultsTableModel.ColumnDefinitions.Cast<ColumnDefinition>().Select(column => column.FieldDefinition.Label).ToArray();
			Assert.Contains("Custom Aspect - 1 (" + fieldLabel + ")", columns);
			Assert.Contains("Custom Aspect - 1 - Score", columns);
		}

		/// <summary>
		/// ModalDialogs(DialogResult.Yes) answers the delete confirmation. Undo must then bring
		/// back both the aspect and its raw-score result field, and Redo must remove the field
		/// again.
		/// </summary>
		[Fact]
		public void DeletingAnAspectRemovesItsResultFieldsUndoRestoresThemAndRedoRemovesThemAgain()
		{
			int aspect = NewAspect("Diameter");
			m_aspects.Commit();
			Compute(aspect);
			Assert.Equal("Custom Aspect - 1 - Raw Score", ResultFieldLabel(aspect));

			using (new ModalDialogs(DialogResult.Yes))
			{
				Click(Get(m_form, "toolStripButtonDelete"));
			}

			Assert.False(m_network.DataSet.Exists(aspect));
			Assert.Null(ResultFieldLabel(aspect));
			m_network.Project.UndoManager.Undo();
			Assert.True(m_network.DataSet.Exists(aspect));
			Assert.Equal("Custom Aspect - 1 - Raw Score", ResultFieldLabel(aspect));
			m_network.Project.UndoManager.Redo();
			Assert.Null(ResultFieldLabel(aspect));
		}

		/// <summary>
		/// Checks that the order matches the current culture's comparison, and that the element's
		/// ID and Label fields are not offered as choices.
		/// </summary>
		[Fact]
		public void FieldChoicesAreSortedByLabelWithoutElementIdAndLabel()
		{
			Click(Get(m_form, "toolStripButtonNew"));
			string[] choices = FieldCombo.Items.Cast<object>().Select(item => item.ToString()).ToArray();

			Assert.Equal(choices.OrderBy(label => label, StringComparer.CurrentCulture), choices);
			Assert.Contains("Diameter", choices);
			Assert.DoesNotContain("ID", choices);
			Assert.DoesNotContain("Label", choices);
		}

		/// <summary>
		/// Sets threshold row 4 to 40 and then moves to a new aspect; the first aspect's stored
		/// collection must already hold the 40.
		/// </summary>
		[Fact]
		public void MovingToAnotherAspectCommitsTheMapAndTheFieldChoiceSurvivesTheWayBack()
		{
			int first = NewAspect("Diameter");
			Invoke(AspectControl, "CalculateRange", false);
			Click(Get(ScoreMapControl, "toolStripButtonInitialize"));
			((IPositioningFieldDefinition)ScoreMap.FieldDefinitionNamed("UnitizedScoreCollection_Score")).SetValueAt(4, 40.0);
			Click(Get(m_form, "toolStripButtonNew"));
			QuickAttribute("Zone");

			// Read straight from the data set, proving that leaving the aspect committed its map.
			ICollectionFieldListManager map = (ICollectionFieldListManager)m_network.SupportField("UnitizedScoreCollection", "MainScoreAspect").GetValue(first);
			Assert.Equal(40.0, map.Field("UnitizedScoreCollection_Score").GetValue(4));
			Assert.IsType<ReferenceScoreCollectionTableModel>(ScoreMap);
			// Moving back to the first aspect; pumping messages lets the form reload the combo and
			// the map.
			m_aspects.Position = 0;
			Application.DoEvents();
			Assert.Equal("Diameter", FieldCombo.Text);
			Assert.IsType<UnitizedScoreCollectionTableModel>(ScoreMap);

			// The same field again keeps the map; another field starts a new one, also after going back.
			QuickAttribute("Diameter");
			// Choosing the same field again keeps row 4 at 40.
			Assert.Equal(40.0, ((IPositioningFieldDefinition)ScoreMap.FieldDefinitionNamed("UnitizedScoreCollection_Score")).GetValueAt(4));
			// A different field starts an empty map, and choosing Material and then Diameter does
			// not restore the old map.
			ChooseField("Velocity");
			Assert.Equal(0, ScoreMap.Count);
			ChooseField("Material");
			ChooseField("Diameter");
			Assert.Equal(0, ScoreMap.Count);
			// The first aspect's stored unitized collection has been emptied as well.
			Assert.Equal(0, ((ICollectionFieldListManager)m_network.SupportField("UnitizedScoreCollection", "MainScoreAspect").GetValue(first)).Count);
		}
	}
}
