/*
 * Sets up the host side a test needs: it registers the product's string resources, loads its
 * schema from the product assembly, opens a project and registers the main score engine. It then
 * adds five pipes, two scenarios and a selection set. Results for both scenarios are fed into the
 * host engines from Values and Shortfalls, with Future's scaled by two, and only Base is computed.
 * Tests read stored fields and main score results back through SupportField and Result.
 */
using System.Resources;

using Syrofen.Domain;
using Syrofen.Framework.Application;
using Syrofen.Support.Support;
using Syrofen.Water.PipeRenewalPlanner.Application;
using Syrofen.Water.PipeRenewalPlanner.Calculations;

// The tests share the host's static state (current application, text tables, test permission): one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace PipeRenewalPlanner.Tests
{
	/// <summary>
	/// Plays the host for a test: application, project, the product's schema, text and engine, and a small network
	/// of five pipes (ids in Pipes) with a computed "Base" scenario, a provided but not computed "Future" scenario and
	/// a selection set holding the first two pipes.
	/// </summary>
	internal sealed class TestNetwork
	{
		public readonly DomainApplicationModel Application = new DomainApplicationModel();
		public readonly DomainDataSet DataSet = new DomainDataSet();
		public readonly DomainProject Project;
		/// <summary>
		/// Filled with the ids the pipe manager hands out; index i matches row i of Values and the
		/// label "P-(i+1)".
		/// </summary>
		public readonly int[] Pipes = new int[5];
		public readonly int Base;
		public readonly int Future;
		public readonly int SelectionSet;

		// Per pipe: diameter, length, velocity, head-loss gradient, break rate, segment.
		public static readonly double[,] Values =
		{
			{ 100, 50, 0.5, 0.002, 0.1, 0 },
			{ 150, 5, 1.0, 0.004, 0.3, 1 },
			{ 200, 80, 1.5, 0.006, 0.5, 1 },
			{ 80, 60, 2.0, 0.008, 0.7, 2 },
			{ 300, 90, 2.5, 0.010, 0.9, 2 },
		};

		/// <summary>
		/// One shortfall percent per segment index 0 to 2; the segment column of Values points into
		/// it, and its length is stored as the scenario's segment count.
		/// </summary>
		public static readonly double[] Shortfalls = { 10, 40, 70 };

		public TestNetwork()
		{
			System.Reflection.Assembly product = typeof(MainScoreEditorFormModel).Assembly;
			TextManager.Current.Register(new ResourceManager("Syrofen.Water.PipeRenewalPlanner.Strings", product));
			DataSet.LoadSchema(product.GetManifestResourceStream("Syrofen.Water.PipeRenewalPlanner.Schema.xml"));
			Project = new DomainProject(Application, "Test Network", DataSet);
			DataSet.RegisterNumericalEngine("MainScoreNumericalEngine", new MainScoreNumericalEngine(DataSet, new ScenarioResultDataConnection()));

			IDomainElementManager pipes = DataSet.DomainElementManager(69);
			for (int i = 0; i < Pipes.Length; i++)
			{
				Pipes[i] = pipes.Add();
				Set(pipes.ModelingElementField("Label"), Pipes[i], "P-" + (i + 1));
				Set(pipes.DomainElementField("Physical_PipeDiameter", "Physical"), Pipes[i], Values[i, 0]);
				// Materials alternate, Cast Iron at even indexes and PVC at odd ones, and
				// installation years step by ten, from 1950 for P-1 to 1990 for P-5.
				Set(pipes.DomainElementField("Physical_PipeMaterial", "Physical"), Pipes[i], i % 2 == 0 ? "Cast Iron" : "PVC");
				Set(pipes.DomainElementField("Physical_InstallationYear", "Physical"), Pipes[i], 1950 + 10 * i);
			}

			Base = DataSet.ScenarioManager.Add();
			Set(DataSet.ScenarioManager.ModelingElementField("Label"), Base, "Base");
			Future = DataSet.ScenarioManager.Add();
			Set(DataSet.ScenarioManager.ModelingElementField("Label"), Future, "Future");
			foreach (int scenario in new[] { Base, Future })
			{
				// Base gets factor 1 and Future factor 2, so the scenarios differ; e.g. P-3's
				// head-loss gradient is 0.006 in Base and 0.012 in Future.
				ProvideResults(scenario, scenario == Base ? 1.0 : 2.0);
			}

			// Only Base is computed; Future has results provided but is never computed.
			Compute(Base);
			SelectionSet = DataSet.SelectionSetManager.Add();
			Set(DataSet.SelectionSetManager.ModelingElementField("Label"), SelectionSet, "First Two");
			DataSet.SelectionSetManager.SetSelectionSetElements(SelectionSet, new HmIDCollection(new[] { Pipes[0], Pipes[1] }));
		}

		/// <summary>
		/// Throws InvalidCastException if the engine registered under the name is not a
		/// HostNumericalEngine.
		/// </summary>
		public HostNumericalEngine Engine(string name)
		{
			return (HostNumericalEngine)DataSet.NumericalEngine(name);
		}

		/// <summary>
		/// Runs the three named engines on the scenario, in this order.
		/// </summary>
		public void Compute(int scenario)
		{
			foreach (string name in new[] { "EpaNetEngine", "PipeBreakNumericalEngine", "CriticalityNumericalEngine" })
			{
				Engine(name).Compute(scenario);
			}
		}

		/// <summary>
		/// Each call makes a new form model on the same application and project, so models made
		/// from one network share its data.
		/// </summary>
		public MainScoreEditorFormModel NewEditorFormModel()
		{
			return new MainScoreEditorFormModel(Application, Project);
		}

		public IField SupportField(string name, string elementType = "MainScore")
		{
			return DataSet.FieldManager.SupportElementField(name, elementType);
		}

		/// <summary>
		/// Reads a non-time-variant result for one pipe in one scenario; by default it reads the
		/// main score engine's results record.
		/// </summary>
		public object Result(string name, int pipe, int scenario, string engine = "MainScoreNumericalEngine", string record = "MainScoreResults")
		{
			return ((IResultNonTimeVariantField)DataSet.FieldManager.ResultField(name, engine, record)).GetValue(pipe, scenario);
		}

		public static void Set(IField field, int id, object value)
		{
			((IEditField)field).SetValue(id, value);
		}

		/// <summary>
		/// Length, the segment index, which is cast to int, and the scenario's segment count are
		/// not scaled; velocity, gradient, break rate and shortfall are multiplied by the factor.
		/// </summary>
		private void ProvideResults(int scenario, double factor)
		{
			for (int i = 0; i < Pipes.Length; i++)
			{
				Engine("EpaNetEngine").ProvideResult(scenario, "IdahoPipeLengthResults_PipeUnifiedLength", Pipes[i], Values[i, 1]);
				Engine("EpaNetEngine").ProvideResult(scenario, "IdahoPipeResults_PipeVelocity", Pipes[i], Values[i, 2] * factor);
				Engine("EpaNetEngine").ProvideResult(scenario, "IdahoPipeResults_PipeHeadlossGradient", Pipes[i], Values[i, 3] * factor);
				Engine("PipeBreakNumericalEngine").ProvideResult(scenario, "PipeBreakResults_WeightedBreakRate", Pipes[i], Values[i, 4] * factor);
				Engine("CriticalityNumericalEngine").ProvideResult(scenario, "HmiPipeResultRecord_CritSegmentIndex", Pipes[i], (int)Values[i, 5]);
			}

			// The segment count is keyed by the scenario id, and each shortfall by its segment
			// index; e.g. Future's shortfall for segment 2 is 70 times 2, or 140.
			Engine("CriticalityNumericalEngine").ProvideResult(scenario, "HmiScenarioResultRecord_CritNumberOfSegments", scenario, (double)Shortfalls.Length);
			for (int segment = 0; segment < Shortfalls.Length; segment++)
			{
				Engine("CriticalityNumericalEngine").ProvideResult(scenario, "HmiScenarioResultRecord_CritSysShortfallPercent", segment, Shortfalls[segment] * factor);
			}
		}
	}
}
