/*
 * Sets up a working Pipe Renewal Planner session with no host around it. It registers the
 * product's string table, loads the schema into a new data set and registers the scoring engine.
 * It then fills the data set with two zones, twelve pipes, two scenarios, host solver results and
 * one selection set, and shows the Main Score editor. BuildNetwork runs after the project exists
 * and feeds the host engines' results through ProvideResults. Only the Base scenario is computed
 * up front, so Future's results appear only once something computes that scenario. Ctrl+Z and
 * Ctrl+Y are routed to the project's undo manager.
 */
using System;
using System.Resources;
using System.Windows.Forms;

using Syrofen.Domain;
using Syrofen.Framework.Application;
using Syrofen.Support.Support;
using Syrofen.Water.PipeRenewalPlanner.Application;
using Syrofen.Water.PipeRenewalPlanner.Calculations;
using Syrofen.Water.PipeRenewalPlanner.Forms;

namespace PipeRenewalPlanner.Example
{
	/// <summary>
	/// Plays the host application: creates the application and a project with a small sample network, loads the
	/// product's schema and string table, registers the scoring engine and shows the Main Score editor.
	/// </summary>
	internal static class Program
	{
		/// <summary>
		/// Pipe materials cycle through this list by pipe index (i % 4), so pipes 0, 4 and 8 are
		/// all Cast Iron.
		/// </summary>
		private static readonly string[] Materials = { "Cast Iron", "Ductile Iron", "PVC", "Asbestos Cement" };

		[STAThread]
		private static void Main()
		{
			System.Windows.Forms.Application.EnableVisualStyles();
			System.Reflection.Assembly product = typeof(MainScoreEditorFormModel).Assembly;
			// Registered first, because the forms and the scoring engine look up all their
			// messages through TextManager.Current.
			TextManager.Current.Register(new ResourceManager("Syrofen.Water.PipeRenewalPlanner.Strings", product));

			DomainDataSet dataSet = new DomainDataSet();
			// The schema must be loaded before engines are registered and before BuildNetwork asks
			// for element managers and fields by name.
			dataSet.LoadSchema(product.GetManifestResourceStream("Syrofen.Water.PipeRenewalPlanner.Schema.xml"));
			dataSet.RegisterNumericalEngine("MainScoreNumericalEngine", new MainScoreNumericalEngine(dataSet, new ScenarioResultDataConnection()));
			DomainApplicationModel application = new DomainApplicationModel();
			DomainProject project = new DomainProject(application, "Sample Network", dataSet);
			BuildNetwork(dataSet);

			MainScoreEditorForm form = new MainScoreEditorForm(new MainScoreEditorFormModel(application, project));
			application.UserInterface.OwnerWindow = form;
			// The host's Edit > Undo / Redo (Ctrl+Z / Ctrl+Y) run the project's undo manager.
			form.KeyPreview = true;
			form.KeyDown += delegate(object sender, KeyEventArgs e)
			{
				if (e.Control && e.KeyCode == Keys.Z)
					project.UndoManager.Undo();
				else if (e.Control && e.KeyCode == Keys.Y)
					project.UndoManager.Redo();
			};
			System.Windows.Forms.Application.Run(form);
		}

		private static void BuildNetwork(DomainDataSet dataSet)
		{
			IDomainElementManager zones = dataSet.DomainElementManager((int)DomainElementType.Zone);
			// Each Add returns the new element's ID. Pipes later alternate between these two zones
			// by the parity of their index.
			int[] zoneIds = { zones.Add(), zones.Add() };
			Set(zones.ModelingElementField("Label"), zoneIds[0], "North");
			Set(zones.ModelingElementField("Label"), zoneIds[1], "South");

			IDomainElementManager pipes = dataSet.DomainElementManager((int)DomainElementType.IdahoPipe);
			int[] pipeIds = new int[12];
			for (int i = 0; i < pipeIds.Length; i++)
			{
				// For i = 3 this gives label P-104, diameter 75 + 25·3 = 150, material Asbestos
				// Cement, installation year 1935 + 21 = 1956 with an April date, status 0, zone
				// South and no check valve.
				int id = pipeIds[i] = pipes.Add();
				Set(pipes.ModelingElementField("Label"), id, "P-" + (101 + i));
				Set(pipes.DomainElementField("Physical_PipeDiameter", "Physical"), id, 75.0 + 25 * (i % 6));
				Set(pipes.DomainElementField("Physical_PipeMaterial", "Physical"), id, Materials[i % Materials.Length]);
				Set(pipes.DomainElementField("Physical_InstallationYear", "Physical"), id, 1935 + 7 * i);
				Set(pipes.DomainElementField("Physical_InstallationDate", "Physical"), id, new DateTime(1935 + 7 * i, 1 + i % 12, 1));
				// Only pipes 4 and 9 get status 1; every other pipe gets 0.
				Set(pipes.DomainElementField("Physical_PipeStatus", "Physical"), id, i % 5 == 4 ? 1 : 0);
				Set(pipes.DomainElementField("Physical_Zone", "Physical"), id, zoneIds[i % 2]);
				Set(pipes.DomainElementField("Physical_HasCheckValve", "Physical"), id, i % 4 == 0);
			}

			int baseScenario = AddScenario(dataSet, "Base");
			int futureScenario = AddScenario(dataSet, "Future");
			// Future gets the same values scaled by 1.3, except lengths and segment indices, which
			// ProvideResults does not multiply by the load.
			ProvideResults(dataSet, pipeIds, baseScenario, 1.0);
			ProvideResults(dataSet, pipeIds, futureScenario, 1.3);
			// Only Base is computed here. Future stays without visible results until a summary row
			// with ComputeScenario set makes the scoring engine compute it.
			foreach (string engine in new[] { "EpaNetEngine", "PipeBreakNumericalEngine", "CriticalityNumericalEngine" })
			{
				((HostNumericalEngine)dataSet.NumericalEngine(engine)).Compute(baseScenario);
			}

			int selectionSet = dataSet.SelectionSetManager.Add();
			Set(dataSet.SelectionSetManager.ModelingElementField("Label"), selectionSet, "Old Cast Iron");
			// The set holds pipes 0, 4 and 8, the Cast Iron pipes installed in 1935, 1963 and
			// 1991.
			dataSet.SelectionSetManager.SetSelectionSetElements(selectionSet, new HmIDCollection(new[] { pipeIds[0], pipeIds[4], pipeIds[8] }));
		}

		private static int AddScenario(DomainDataSet dataSet, string label)
		{
			int id = dataSet.ScenarioManager.Add();
			Set(dataSet.ScenarioManager.ModelingElementField("Label"), id, label);
			return id;
		}

		// What the host's solvers would compute for the scenario; visible once the scenario is computed.
		private static void ProvideResults(DomainDataSet dataSet, int[] pipeIds, int scenario, double load)
		{
			HostNumericalEngine epaNet = (HostNumericalEngine)dataSet.NumericalEngine("EpaNetEngine");
			HostNumericalEngine pipeBreak = (HostNumericalEngine)dataSet.NumericalEngine("PipeBreakNumericalEngine");
			HostNumericalEngine criticality = (HostNumericalEngine)dataSet.NumericalEngine("CriticalityNumericalEngine");
			for (int i = 0; i < pipeIds.Length; i++)
			{
				// The (i·k) % 12 factors give each pipe a different position in each result. For i
				// = 3 under load 1.0, velocity is 0.3 + 0.17·(15 % 12) = 0.81.
				epaNet.ProvideResult(scenario, "IdahoPipeResults_PipeVelocity", pipeIds[i], load * (0.3 + 0.17 * ((i * 5) % 12)));
				epaNet.ProvideResult(scenario, "IdahoPipeResults_PipeHeadlossGradient", pipeIds[i], load * (0.001 + 0.0009 * ((i * 7) % 12)));
				epaNet.ProvideResult(scenario, "IdahoPipeLengthResults_PipeUnifiedLength", pipeIds[i], 8.0 + 23 * ((i * 3) % 12));
				pipeBreak.ProvideResult(scenario, "PipeBreakResults_WeightedBreakRate", pipeIds[i], load * (0.05 + 0.08 * ((i * 11) % 12)));
				// Integer division puts pipes 0–2 in segment 0, pipes 3–5 in segment 1, and so on
				// up to segment 3.
				criticality.ProvideResult(scenario, "HmiPipeResultRecord_CritSegmentIndex", pipeIds[i], i / 3);
			}

			// The segment count is stored with the scenario's own ID as the element ID.
			criticality.ProvideResult(scenario, "HmiScenarioResultRecord_CritNumberOfSegments", scenario, 4.0);
			for (int segment = 0; segment < 4; segment++)
			{
				// Shortfall is keyed by segment index, not by pipe. Under Base the four segments
				// get 5, 25, 45 and 65 percent; under Future these values are multiplied by 1.3.
				criticality.ProvideResult(scenario, "HmiScenarioResultRecord_CritSysShortfallPercent", segment, load * (5 + 20 * segment));
			}
		}

		/// <summary>
		/// The cast fails with InvalidCastException for any field that is not an IEditField.
		/// </summary>
		private static void Set(IField field, int id, object value)
		{
			((IEditField)field).SetValue(id, value);
		}
	}
}
