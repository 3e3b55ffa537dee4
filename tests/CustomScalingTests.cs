/*
 * Tests the pipe break, criticality, capacity and capacity-gradient custom scaling models of the
 * main score editor, on one network with one new main score for each test instance. Models yields
 * each model together with the aspect-summary row it takes its scenario from and the values its
 * range should cover, so most tests run the same checks in a loop over all four. Helpers set a
 * row's scenario, read the min/max range or a table column, and initialise a table from min, max
 * and steps before committing it. One test drives a real CustomScalingUserControl in a form and
 * clicks its buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using Syrofen.Domain;
using Syrofen.Framework.Adapting;
using Syrofen.Support.Support;
using Syrofen.Water.PipeRenewalPlanner.Application;
using Syrofen.Water.PipeRenewalPlanner.UserControls;
using Xunit;

namespace PipeRenewalPlanner.Tests
{
	public class CustomScalingTests
	{
		private readonly TestNetwork m_network = new TestNetwork();
		private readonly MainScoreEditorFormModel m_formModel;

		public CustomScalingTests()
		{
			m_formModel = m_network.NewEditorFormModel();
			// AddNew gives the form model a current main score that every model reads and commits
			// to.
			m_formModel.MainScoreEditorModel.AddNew();
		}

		// The four controls' models with the aspect row each reads its scenario from and the values it ranges over
		// (per pipe, or per segment for criticality), at load factor 1.
		private IEnumerable<Tuple<CustomScalingUserControlModelBase, int, double[]>> Models()
		{
			// Takes column c of TestNetwork.Values for each pipe: column 4 feeds pipe break,
			// column 2 capacity and column 3 capacity gradient.
			double[] Values(int c) => Enumerable.Range(0, m_network.Pipes.Length).Select(i => TestNetwork.Values[i, c]).ToArray();
			yield return Tuple.Create(m_formModel.NewPipeBreakCustomScalingUserControlModel(), 0, Values(4));
			// Criticality ranges over TestNetwork.Shortfalls rather than a pipe column, and reads
			// row 1.
			yield return Tuple.Create(m_formModel.NewCriticalityCustomScalingUserControlModel(), 1, TestNetwork.Shortfalls);
			yield return Tuple.Create(m_formModel.NewCapacityCustomScalingUserControlModel(), 2, Values(2));
			yield return Tuple.Create(m_formModel.NewCapacityCustomGradientScalingUserControlModel(), 2, Values(3));
		}

		/// <summary>
		/// Writes the scenario into one aspect-summary row and sets the collection back on the main
		/// score.
		/// </summary>
		private void SetRowScenario(int row, int scenario)
		{
			int mainScore = m_formModel.MainScoreEditorModel.ElementId;
			IField collectionField = m_network.SupportField("AspectSummaryCollection");
			ICollectionFieldListManager rows = (ICollectionFieldListManager)collectionField.GetValue(mainScore);
			TestNetwork.Set(rows.Field("AspectSummaryCollection_ScenarioID"), row, scenario);
			TestNetwork.Set(collectionField, mainScore, rows);
		}

		private static double[] Range(CustomScalingUserControlModelBase model)
		{
			// Returns [minimum, maximum] as doubles.
			return new[] { Convert.ToDouble(model.MinimumFieldDefinition.Value), Convert.ToDouble(model.MaximumFieldDefinition.Value) };
		}

		private static double[] Column(CustomScalingUserControlModelBase model, int column)
		{
			ITableEditorModel table = model.ScoreMappingFieldDefinition.EditorModel;
			IPositioningFieldDefinition fd = (IPositioningFieldDefinition)((ColumnDefinition)table.ColumnDefinitions[column]).FieldDefinition;
			// Column 0 holds the thresholds and column 1 the scores. Values are rounded to six
			// decimals so that tiny floating-point differences still compare equal.
			return Enumerable.Range(0, table.Count).Select(i => Math.Round(Convert.ToDouble(fd.GetValueAt(i)), 6)).ToArray();
		}

		private static void Initialize(CustomScalingUserControlModelBase model, double min, double max, int steps)
		{
			model.MinimumFieldDefinition.Value = min;
			model.MaximumFieldDefinition.Value = max;
			model.StepsFieldDefinition.Value = steps;
			model.InitializeScores(model.ScoreMappingFieldDefinition.EditorModel);
			// Commit stores the table on the main score, so later reads through the model see the
			// initialised rows.
			model.MainScoreEditorModel.Commit();
		}

		// A click on a tool-strip item as the tool strip reports it (Mono's PerformClick does not raise ItemClicked).
		private static void Click(CustomScalingUserControl control, string item)
		{
			// The button is read from the control's private field with the given name.
			ToolStripItem button = (ToolStripItem)typeof(CustomScalingUserControl).GetField(item, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(control);
			typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button.Owner, new object[] { new ToolStripItemClickedEventArgs(button) });
			System.Windows.Forms.Application.DoEvents();
		}

		[Fact]
		public void CalculateRangeFullTakesTheExactRangeOfTheRowScenario()
		{
			// Computes Future so it has results. Each model must then take its range from the
			// row's scenario, not the active one, and leave the active scenario as it was.
			m_network.Compute(m_network.Future);
			int active = m_network.DataSet.ScenarioManager.ActiveScenarioID;
			foreach (var item in Models())
			{
				SetRowScenario(item.Item2, m_network.Future);

				using (new ModalDialogs())
				{
					item.Item1.CalculateRange(false);
				}

				// The Future scenario's results are the Base ones doubled.
				Assert.Equal(new[] { 2 * item.Item3.Min(), 2 * item.Item3.Max() }, Range(item.Item1).Select(v => Math.Round(v, 9)));
				Assert.Equal(active, m_network.DataSet.ScenarioManager.ActiveScenarioID);
			}
		}

		[Fact]
		public void CalculateRangeQuickEstimatesWithinTheExactRange()
		{
			// The quick estimate (true) must fall inside the exact range: min <= low <= high <=
			// max, with high strictly above low.
			foreach (var item in Models())
			{
				using (new ModalDialogs())
				{
					item.Item1.CalculateRange(true);
				}

				double[] range = Range(item.Item1);
				Assert.InRange(range[0], item.Item3.Min(), range[1]);
				Assert.InRange(range[1], range[0], item.Item3.Max());
				Assert.True(range[1] > range[0]);
			}
		}

		[Fact]
		public void InitializeFillsTheTableFromMinMaxAndSteps()
		{
			foreach (var item in Models())
			{
				// 0..10 in 5 steps gives a step width of 2, so the thresholds are 2, 4, 6, 8 and
				// 10 (0 is not a row) and the scores rise from 0 to 100 in steps of 25.
				Initialize(item.Item1, 0, 10, 5);

				Assert.Equal(new double[] { 2, 4, 6, 8, 10 }, Column(item.Item1, 0));
				Assert.Equal(new double[] { 0, 25, 50, 75, 100 }, Column(item.Item1, 1));
			}
		}

		[Fact]
		public void InvertReversesTheScoresAndKeepsTheThresholds()
		{
			foreach (var item in Models())
			{
				CustomScalingUserControlModelBase model = item.Item1;
				Initialize(model, 0, 10, 5);

				// Reverses only the score column; the thresholds stay where they were.
				model.InvertScores(model.ScoreMappingFieldDefinition.EditorModel);
				model.MainScoreEditorModel.Commit();

				Assert.Equal(new double[] { 2, 4, 6, 8, 10 }, Column(model, 0));
				Assert.Equal(new double[] { 100, 75, 50, 25, 0 }, Column(model, 1));
			}
		}

		[Fact]
		public void TheControlsInitializeAndInvertCommitTheTableToTheMainScore()
		{
			CustomScalingUserControlModelBase model = m_formModel.NewPipeBreakCustomScalingUserControlModel();
			// Only the maximum is set; the buttons then initialise and invert the table, and the
			// result must reach the main score.
			model.MaximumFieldDefinition.Value = 10.0;
			using (Form form = new Form())
			{
				CustomScalingUserControl control = new CustomScalingUserControl();
				form.Controls.Add(control);
				control.LoadUserControl(model);
				form.Show();
				control.RefreshUserControl();

				Click(control, "toolStripButtonInitialize");
				Click(control, "toolStripButtonInvert");
			}

			// Read after the form has been disposed, so the scores come from the main score's
			// PipeBreakScoreCollection and not from the control.
			int mainScore = m_formModel.MainScoreEditorModel.ElementId;
			ICollectionFieldListManager rows = (ICollectionFieldListManager)m_network.SupportField("PipeBreakScoreCollection").GetValue(mainScore);
			Assert.Equal(new double[] { 100, 75, 50, 25, 0 }, Enumerable.Range(0, rows.Count).Select(i => Convert.ToDouble(rows.Field("PipeBreakScoreCollection_Score").GetValue(i))));
		}

		[Fact]
		public void InitializeWithOneStepScoresOneRowAndWithAnEmptyRangeClearsTheTable()
		{
			CustomScalingUserControlModelBase model = m_formModel.NewPipeBreakCustomScalingUserControlModel();
			// A single step gives one row scored 100, and a minimum equal to the maximum gives no
			// rows at all.
			Initialize(model, 0, 10, 1);
			Assert.Equal(new double[] { 100 }, Column(model, 1));

			Initialize(model, 10, 10, 5);
			Assert.Empty(Column(model, 0));
		}

		[Fact]
		public void TheTableAndTheAboveRangeScoreSurviveAChangeOfMainScore()
		{
			var editor = m_formModel.MainScoreEditorModel;
			// A second main score is added and the editor goes back to the first, so there is
			// another main score to switch to.
			editor.AddNew();
			editor.Position = 0;
			List<CustomScalingUserControlModelBase> models = Models().Select(item => item.Item1).ToList();
			foreach (CustomScalingUserControlModelBase model in models)
			{
				Initialize(model, 0, 10, 5);
				model.AboveRangeScoreFieldDefinition.Value = 90.0;
				ITableEditorModel table = model.ScoreMappingFieldDefinition.EditorModel;
				// Drops the threshold 2 and appends 12, leaving 4, 6, 8, 10 and 12, none of which
				// is committed yet.
				table.RemoveIndices(new[] { 0 });
				table.AddNew();
				((IPositioningFieldDefinition)((ColumnDefinition)table.ColumnDefinitions[0]).FieldDefinition).SetTextAt(table.Count - 1, "12");
			}

			// As a click on the other main score in the list and back: the last edits were not committed yet.
			editor.Position = 1;
			// The other main score shows empty tables for every model.
			Assert.All(models, model => Assert.Empty(Column(model, 0)));
			editor.Position = 0;

			// Back on the first main score, the uncommitted thresholds and the above-range score
			// of 90 must still be there.
			foreach (CustomScalingUserControlModelBase model in models)
			{
				Assert.Equal(new double[] { 4, 6, 8, 10, 12 }, Column(model, 0));
				Assert.Equal(90.0, Convert.ToDouble(model.AboveRangeScoreFieldDefinition.Value));
			}
		}
	}
}
