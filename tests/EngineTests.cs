/*
 * Runs the main score computation on the test network and checks pipe results, validation
 * notifications, licence refusal, scenario computing and the results table. Each test starts from
 * one new main score whose id is kept in m_mainScore. SetRow edits one aspect-summary row of it by
 * reading the collection, setting one field and writing the collection back. The constructor sets
 * the test-unit flag and Dispose clears it, so the licence test has to clear it itself before
 * computing.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using Syrofen.Domain;
using Syrofen.Support.Support;
using Syrofen.Water.PipeRenewalPlanner.Application;
using Xunit;

namespace PipeRenewalPlanner.Tests
{
	public class EngineTests : IDisposable
	{
		private readonly TestNetwork m_network = new TestNetwork();
		private readonly MainScoreEditorFormModel m_formModel;
		private readonly int m_mainScore;

		public EngineTests()
		{
			TestUnitPermission.SetTestUnitRunning(true);
			m_formModel = m_network.NewEditorFormModel();
			m_formModel.MainScoreEditorModel.AddNew();
			m_mainScore = m_formModel.MainScoreEditorModel.ElementId;
		}

		public void Dispose()
		{
			TestUnitPermission.SetTestUnitRunning(false);
		}

		/// <summary>
		/// field is the suffix after AspectSummaryCollection_, such as Weight or ScenarioID. Row 0
		/// is pipe break, row 1 criticality and row 2 capacity, as the tests here set them.
		/// </summary>
		private void SetRow(int row, string field, object value)
		{
			IField collectionField = m_network.SupportField("AspectSummaryCollection");
			ICollectionFieldListManager rows = (ICollectionFieldListManager)collectionField.GetValue(m_mainScore);
			TestNetwork.Set(rows.Field("AspectSummaryCollection_" + field), row, value);
			TestNetwork.Set(collectionField, m_mainScore, rows);
		}

		private double Score(string name, int pipe, int scenario)
		{
			// pipe is an index into Pipes, not an element id.
			return Convert.ToDouble(m_network.Result("MainScoreResults_" + name, m_network.Pipes[pipe], scenario));
		}

		[Fact]
		public void ComputeScoresThePipesOfTheRepresentativeScenario()
		{
			TestNetwork.Set(m_network.SupportField("MainScore_RepresentativeScenarioID"), m_mainScore, m_network.Base);
			// Pipe break: custom scale 0.2 -> 10, 0.6 -> 50, above 100.
			TestNetwork.Set(m_network.SupportField("MainScore_UseCustomPipeBreakScale"), m_mainScore, true);
			IField tableField = m_network.SupportField("PipeBreakScoreCollection");
			ICollectionFieldListManager table = (ICollectionFieldListManager)tableField.GetValue(m_mainScore);
			// The rows are added with 0.6 first; pipe 0 still has to score 10, and pipe 4 gets the
			// above-range 100.
			foreach (double[] threshold in new[] { new[] { 0.6, 50 }, new[] { 0.2, 10 } })
			{
				int index = table.Add();
				TestNetwork.Set(table.Field("PipeBreakScoreCollection_BreakRate"), index, threshold[0]);
				TestNetwork.Set(table.Field("PipeBreakScoreCollection_Score"), index, threshold[1]);
			}
			TestNetwork.Set(tableField, m_mainScore, table);
			// Criticality: linear over the selection set's two pipes, all segments.
			TestNetwork.Set(m_network.SupportField("CriticalitySegmentType"), m_mainScore, 1);
			SetRow(1, "SelectionSetID", m_network.SelectionSet);
			// Capacity: linear velocity, weight 2, pipe 3 below the minimum diameter.
			TestNetwork.Set(m_network.SupportField("MainScore_MinimumDiameter"), m_mainScore, 90.0);
			SetRow(2, "Weight", 2.0);

			m_formModel.Compute(false);

			int scenario = m_network.Base;
			Assert.Equal(10, Score("PipeBreakRawScore", 0, scenario), 6);
			Assert.Equal(100, Score("PipeBreakRawScore", 4, scenario), 6);
			Assert.Equal(100, Score("CriticalityRawScore", 1, scenario), 6);
			Assert.True(double.IsNaN(Score("CriticalityRawScore", 2, scenario)));
			Assert.Equal(100, Score("CapacityRawScore", 3, scenario), 6);
			Assert.Equal(50, Score("CapacityScore", 3, scenario), 6);
			// Each PipeScore is rounded to six decimals before the whole row of pipes is compared.
			Assert.Equal(new[] { 2.5, 50, 37.5, 75, 75 }, new[] { 0, 1, 2, 3, 4 }.Select(pipe => Math.Round(Score("PipeScore", pipe, scenario), 6)));
		}

		[Fact]
		public void ComputeAllScoresEachMainScoreUnderItsOwnRepresentativeScenario()
		{
			// The first main score uses Base and a linear pipe-break scale; the second uses Future
			// and an empty custom table. Compute(true) computes both.
			TestNetwork.Set(m_network.SupportField("MainScore_RepresentativeScenarioID"), m_mainScore, m_network.Base);
			m_formModel.MainScoreEditorModel.AddNew();
			int second = m_formModel.MainScoreEditorModel.ElementId;
			TestNetwork.Set(m_network.SupportField("MainScore_RepresentativeScenarioID"), second, m_network.Future);
			TestNetwork.Set(m_network.SupportField("MainScore_UseCustomPipeBreakScale"), second, true);

			using (new ModalDialogs())
			{
				m_formModel.Compute(true);
			}

			// The first main score scales pipe break linearly, the second by its (empty) custom table: above-range 100.
			Assert.Equal(0, Score("PipeBreakRawScore", 0, m_network.Base), 6);
			Assert.Equal(100, Score("PipeBreakRawScore", 0, m_network.Future), 6);
		}

		[Fact]
		public void ValidateReportsFatalAndWarningNotifications()
		{
			// Switching off all four aspects must give one dialog and a fatal notification.
			for (int row = 0; row < 4; row++)
			{
				SetRow(row, "UseAspect", false);
			}
			using (ModalDialogs dialogs = new ModalDialogs())
			{
				m_formModel.Validate();
				Assert.Single(dialogs.Captions);
			}
			Assert.Contains(m_network.Project.UserNotificationManager.Notifications, n => n.Level == Syrofen.Calculations.Support.UserNotificationLevel.Fatal);

			// Switching row 0 back on with the Future scenario leaves a warning and no fatal
			// notification.
			SetRow(0, "UseAspect", true);
			SetRow(0, "ScenarioID", m_network.Future);
			using (new ModalDialogs())
			{
				m_formModel.Validate();
			}
			Assert.Contains(m_network.Project.UserNotificationManager.Notifications, n => n.Level == Syrofen.Calculations.Support.UserNotificationLevel.Warning);
			Assert.DoesNotContain(m_network.Project.UserNotificationManager.Notifications, n => n.Level == Syrofen.Calculations.Support.UserNotificationLevel.Fatal);
		}

		[Fact]
		public void ComputeWithoutAGrantedLicenceIsRefusedAndWritesNothing()
		{
			// Clears the flag the constructor set and gives the user interface an owner window
			// before the single dialog is expected.
			TestUnitPermission.SetTestUnitRunning(false);
			m_network.Application.UserInterface.OwnerWindow = new Form();

			using (ModalDialogs dialogs = new ModalDialogs())
			{
				m_formModel.Compute(false);
				Assert.Single(dialogs.Captions);
			}

			// A NaN pipe score shows that nothing was written.
			Assert.True(double.IsNaN(Score("PipeScore", 0, m_network.Base)));
			Assert.Contains(m_network.Project.UserNotificationManager.Notifications, n => n.Level == Syrofen.Calculations.Support.UserNotificationLevel.Fatal);
		}

		[Fact]
		public void ComputeScenarioMakesANotYetComputedScenarioUsable()
		{
			// Future has not been computed yet; ComputeScenario true must make Compute run the
			// pipe-break engine for it.
			SetRow(0, "ScenarioID", m_network.Future);
			SetRow(0, "ComputeScenario", true);

			m_formModel.Compute(false);

			Assert.True(m_network.Engine("PipeBreakNumericalEngine").IsComputed(m_network.Future));
			Assert.Equal(100, Score("PipeBreakRawScore", 4, m_network.Base), 6);
		}

		[Fact]
		public void ResultsTableShowsTheScoresOfTheRepresentativeScenario()
		{
			TestNetwork.Set(m_network.SupportField("MainScore_RepresentativeScenarioID"), m_mainScore, m_network.Base);
			m_formModel.Compute(false);
			m_formModel.UpdateResults();

			var table = m_formModel.MainScorePipeResultsTableModel;
			Assert.Equal(m_network.Pipes.Length, table.Count);
			var pipeScore = (Syrofen.Framework.Adapting.IPositioningFieldDefinition)table.FieldDefinitionNamed("MainScoreResults_PipeScore");
			// The last row's pipe is found by element id, since the table's order need not follow
			// Pipes.
			int last = Array.IndexOf(m_network.Pipes, table.ElementIdAt(table.Count - 1));
			// The cell text is the score formatted with two decimals.
			Assert.Equal(Score("PipeScore", last, m_network.Base).ToString("F2"), pipeScore.GetTextAt(table.Count - 1));
			var hydraulic = (Syrofen.Framework.Adapting.IPositioningFieldDefinition)table.FieldDefinitionNamed("MainScoreResults_HydraulicRiskScore");
			// The hydraulic risk column shows N/A in the first row.
			Assert.Equal("N/A", hydraulic.GetTextAt(0));

			// Another representative scenario: the physical fields follow its alternative.
			int physical = ((IScenario)m_network.DataSet.ScenarioManager.Element(m_network.Future)).AlternativeID("Physical");
			TestNetwork.Set(m_network.DataSet.FieldManager.AlternativeField("Physical_PipeDiameter", "Physical", DomainElementType.IdahoPipe, physical), m_network.Pipes[last], 123.0);
			TestNetwork.Set(m_network.SupportField("MainScore_RepresentativeScenarioID"), m_mainScore, m_network.Future);
			m_formModel.UpdateResults();
			var diameter = (Syrofen.Framework.Adapting.IPositioningFieldDefinition)table.FieldDefinitionNamed("Physical_PipeDiameter");
			Assert.Equal(123.0, Convert.ToDouble(diameter.GetValueAt(table.Count - 1)));
		}
	}
}
