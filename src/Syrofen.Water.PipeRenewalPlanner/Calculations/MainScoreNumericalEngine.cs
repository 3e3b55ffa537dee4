/*
 * Computes a renewal score for each active pipe under each main score in the run. The main score's
 * in-use aspect rows each turn their input values into per-pipe raw scores. Each raw score is
 * multiplied by the row's weight divided by the sum of the in-use weights, and the results are
 * added per pipe. Validate and Run share CollectNotifications. Run checks the license, stops on
 * fatal notifications, scores every element, and only then raises warnings. Inputs are read
 * through InScenario, which switches the active scenario for the duration of the read. Results go
 * to MainScoreResults fields, which are cleared first. Without Initialize there is no progress
 * reporting and no license check.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Syrofen.Calculations.Support;
using Syrofen.Domain;
using Syrofen.Domain.ModelingObjects;
using Syrofen.LicensingFacade;
using Syrofen.Support.Support;
using Syrofen.Support.User;
using Syrofen.Water.PipeRenewalPlanner.Calculations.Domain;
using Syrofen.Water.PipeRenewalPlanner.UserControls;

namespace Syrofen.Water.PipeRenewalPlanner.Calculations
{
	/// <summary>
	/// Scores every active pipe of the network for each main score: the weighted sum of the scaled aspect scores,
	/// written to the MainScoreResults fields of the main score's representative scenario.
	/// </summary>
	public class MainScoreNumericalEngine : IPipeRenewalPlannerNumericalEngine
	{
		#region Fields

		private const string MainScore = "MainScore";
		private const string MainScoreAspect = "MainScoreAspect";
		private const string MainScoreResults = "MainScoreResults";
		private const string EngineName = "MainScoreNumericalEngine";
		/// <summary>
		/// Used for the pipe manager and when registering custom aspect result fields with the pipe
		/// element type.
		/// </summary>
		private const int PipeElementTypeID = 69;

		private IDomainDataSet m_domainDataSet;
		private IResultDataConnection m_resultDataConnection;
		private ProgressIndicatorDelegate m_progressIndicatorDelegate;
		/// <summary>
		/// Null until Initialize sets it; a null license skips the license check in Run.
		/// </summary>
		private ActiveLicense m_license;

		#endregion Fields

		#region Constructors

		public MainScoreNumericalEngine(IDomainDataSet domainDataSet, IResultDataConnection resultDataConnection)
		{
			m_domainDataSet = domainDataSet;
			m_resultDataConnection = resultDataConnection;
		}

		#endregion Constructors

		#region IPipeRenewalPlannerNumericalEngine Members

		public IResultDataConnection ResultDataConnection
		{
			get { return m_resultDataConnection; }
		}

		public void Initialize(ProgressIndicatorDelegate progressIndicatorDelegate, ActiveLicense license)
		{
			m_progressIndicatorDelegate = progressIndicatorDelegate;
			m_license = license;
		}

		/// <summary>
		/// Raises at most one exception. It is a fatal error if any notification is fatal, and it
		/// also carries the warnings. Otherwise it is a warnings exception if there are any
		/// notifications. It returns normally only when the list is empty.
		/// </summary>
		public void Validate(ModelingElementCollection elements)
		{
			UserNotificationCollection notifications = CollectNotifications(elements);
			if (HasFatal(notifications))
			{
				throw new EngineFatalErrorException(TextManager.Current["MainScoreFailed"], notifications);
			}

			if (notifications.Count > 0)
			{
				throw new EngineWarningsException(TextManager.Current["MainScoreWarnings"], notifications);
			}
		}

		public void Run(ModelingElementCollection elements)
		{
			UserNotificationCollection notifications = new UserNotificationCollection();
			// The check is made only when a license was supplied through Initialize.
			if (m_license != null && !m_license.IsGranted)
			{
				notifications.Add(NewNotification(UserNotificationLevel.Fatal, TextManager.Current["MainScoreNotLicensed"], 0));
				throw new EngineFatalErrorException(TextManager.Current["MainScoreNotLicensed"], notifications);
			}

			// Validation is repeated here, so a fatal notification stops the run before any result
			// is cleared or written.
			notifications = CollectNotifications(elements);
			if (HasFatal(notifications))
			{
				throw new EngineFatalErrorException(TextManager.Current["MainScoreFailed"], notifications);
			}

			IProgressIndicator progress = m_progressIndicatorDelegate == null ? null : m_progressIndicatorDelegate();
			if (progress != null)
			{
				progress.Start(TextManager.Current["MainScore"], elements.Count);
			}

			// The finally block ends the progress display even when scoring a main score throws.
			try
			{
				foreach (ModelingElement element in elements)
				{
					if (progress != null)
					{
						progress.Step(element.Label);
					}

					ComputeMainScore(element.Id);
				}
			}
			finally
			{
				if (progress != null)
				{
					progress.Done();
				}
			}

			// Warnings are raised only after every main score has been written, so the new results
			// stay in place while the host reports the warnings.
			if (notifications.Count > 0)
			{
				throw new EngineWarningsException(TextManager.Current["MainScoreWarnings"], notifications);
			}
		}

		#endregion IPipeRenewalPlannerNumericalEngine Members

		#region Validation

		/// <summary>
		/// Gathers every element's notifications instead of stopping at the first problem.
		/// </summary>
		private UserNotificationCollection CollectNotifications(ModelingElementCollection elements)
		{
			UserNotificationCollection notifications = new UserNotificationCollection();
			foreach (ModelingElement element in elements)
			{
				ValidateMainScore(element.Id, element.Label, notifications);
			}

			return notifications;
		}

		private void ValidateMainScore(int mainScoreID, string label, UserNotificationCollection notifications)
		{
			List<AspectSummaryRow> rows = UsedRows(mainScoreID);
			if (rows.Count == 0)
			{
				notifications.Add(NewNotification(UserNotificationLevel.Fatal, TextManager.Current["MainScoreNoAspectInUse", label], mainScoreID));
				return;
			}

			// A weight sum of zero or less is fatal, because ComputeMainScore divides each weight
			// by this sum.
			if (SumOfWeights(rows) <= 0)
			{
				notifications.Add(NewNotification(UserNotificationLevel.Fatal, TextManager.Current["MainScoreNoWeight", label], mainScoreID));
			}

			foreach (AspectSummaryRow row in rows)
			{
				// A positive aspect ID is a custom aspect element, which must still exist and
				// resolve to a pipe field. Such a row skips the remaining checks.
				if (row.AspectID > 0 && (!m_domainDataSet.Exists(row.AspectID) || AspectField(row.AspectID) == null))
				{
					notifications.Add(NewNotification(UserNotificationLevel.Fatal, TextManager.Current["MainScoreAspectWithoutField", label], mainScoreID));
					continue;
				}

				// The hydraulic aspect (-4) is skipped because it has no input field of its own.
				// Rows with ComputeScenario set are skipped because their scenario is computed
				// before it is read.
				if (row.AspectID != -4 && !row.ComputeScenario && !InputHasResults(mainScoreID, row.AspectID, ScenarioOf(row)))
				{
					notifications.Add(NewNotification(UserNotificationLevel.Warning, TextManager.Current["MainScoreScenarioWithoutResults", label, ScenarioLabel(ScenarioOf(row)), AspectLabel(row.AspectID)], mainScoreID));
				}

				string scaleName = CustomScaleCollectionName(mainScoreID, row.AspectID);
				// With an empty table, ThresholdScore returns the above-range score for every
				// pipe, so this case is only a warning.
				if (scaleName != null && ScoreTable(MainScore, scaleName, mainScoreID).Count == 0)
				{
					notifications.Add(NewNotification(UserNotificationLevel.Warning, TextManager.Current["MainScoreEmptyCustomScale", label, AspectLabel(row.AspectID)], mainScoreID));
				}
			}
		}

		/// <summary>The aspect's name as the aspect column shows it.</summary>
		private string AspectLabel(int aspectID)
		{
			// IDs -1 to -4 are the predefined aspects; any other ID is read as a MainScoreAspect
			// element's label.
			switch (aspectID)
			{
				case -1:
					return TextManager.Current["PipeBreakMainScore"];
				case -2:
					return TextManager.Current["CriticalityMainScore"];
				case -3:
					return TextManager.Current["CapacityMainScore"];
				case -4:
					return TextManager.Current["HydraulicMainScore"];
			}

			return (string)m_domainDataSet.SupportElementManager(MainScoreAspect).ModelingElementField("Label").GetValue(aspectID);
		}

		private bool InputHasResults(int mainScoreID, int aspectID, int scenarioID)
		{
			IField input;
			switch (aspectID)
			{
				case -1:
					input = PipeBreakRateField;
					break;
				case -2:
					input = SegmentIndexField;
					break;
				case -3:
					input = CapacityField(mainScoreID);
					break;
				default:
					input = AspectField(aspectID);
					break;
			}

			// A field that is not a result field, such as an alternative field, a modeling field
			// or null, counts as having results.
			return !(input is IResultField) || ((IResultField)input).HasResults(scenarioID);
		}

		#endregion Validation

		#region Scoring

		private void ComputeMainScore(int mainScoreID)
		{
			// Falls back to the active scenario when no representative scenario is set or the
			// referenced one no longer exists.
			int outputScenarioID = (int)new ReferenceField(SupportField("MainScore_RepresentativeScenarioID", MainScore) as IEditField).GetValue(mainScoreID);
			if (outputScenarioID <= 0 || !m_domainDataSet.Exists(outputScenarioID))
			{
				outputScenarioID = m_domainDataSet.ScenarioManager.ActiveScenarioID;
			}

			// Reading with the output scenario active makes the active-topology flag follow that
			// scenario.
			List<int> activePipes = InScenario(outputScenarioID, ActivePipes);
			List<AspectSummaryRow> rows = UsedRows(mainScoreID);
			double sumOfWeights = SumOfWeights(rows);
			// Every active pipe starts at 0, so a PipeScore is written even for a pipe that no row
			// scored.
			Dictionary<int, double> pipeScores = new Dictionary<int, double>();
			foreach (int pipeID in activePipes)
			{
				pipeScores[pipeID] = 0;
			}

			// Clears this scenario's MainScoreResults before writing, so results from an earlier
			// run, such as a row now out of use, do not remain.
			ClearResults(outputScenarioID);
			foreach (AspectSummaryRow row in rows)
			{
				List<int> pipes = RowPipes(row, activePipes);
				Dictionary<int, double> rawScores = RawScores(mainScoreID, row.AspectID, pipes);
				// For example, weights 2 and 3 give 0.4 and 0.6. Raw scores 50 and 100 then add up
				// to 0.4·50 + 0.6·100 = 80.
				double normalizedWeight = row.Weight / sumOfWeights;
				foreach (KeyValuePair<int, double> raw in rawScores)
				{
					double score = raw.Value * normalizedWeight;
					// Raw-score keys always come from the row's pipes, which are a subset of the
					// active pipes, so the entry already exists.
					pipeScores[raw.Key] += score;
					WriteAspectResults(mainScoreID, row.AspectID, raw.Key, outputScenarioID, raw.Value, normalizedWeight, score);
				}
			}

			foreach (KeyValuePair<int, double> pipeScore in pipeScores)
			{
				WriteResult(FieldsNativeMainScore.MainScoreResults_PipeScore.ToString(), pipeScore.Key, outputScenarioID, pipeScore.Value);
			}
		}

		private Dictionary<int, double> RawScores(int mainScoreID, int aspectID, List<int> pipes)
		{
			// The scenario and compute flag come from the first row with this aspect ID, whether
			// or not it is in use. From the hydraulic branch that row may be null, and ScenarioOf
			// then returns the active scenario.
			AspectSummaryRow row = RowOf(mainScoreID, aspectID);
			int scenarioID = ScenarioOf(row);
			if (row != null && row.ComputeScenario)
			{
				// The host engines run before any read, so the scenario's results exist when
				// InScenario reads them.
				ComputeHostScenario(scenarioID);
			}

			switch (aspectID)
			{
				case -1:
					return InScenario(scenarioID, () => Scale(mainScoreID, aspectID, ResultValues(PipeBreakRateField, pipes, scenarioID)));
				case -2:
					return InScenario(scenarioID, () => CriticalityRawScores(mainScoreID, pipes, scenarioID));
				case -3:
					return InScenario(scenarioID, () => CapacityRawScores(mainScoreID, pipes, scenarioID));
				case -4:
					// Each half goes through its own row's scenario, and possibly computes it,
					// through the recursive call. Example: capacity 80 and criticality 50 give
					// 80·50/100 = 40. A pipe missing from either half is left out.
					Dictionary<int, double> capacity = RawScores(mainScoreID, -3, pipes);
					Dictionary<int, double> criticality = RawScores(mainScoreID, -2, pipes);
					Dictionary<int, double> hydraulic = new Dictionary<int, double>();
					foreach (KeyValuePair<int, double> raw in capacity)
					{
						if (criticality.ContainsKey(raw.Key))
						{
							hydraulic[raw.Key] = raw.Value * criticality[raw.Key] / 100.0;
						}
					}
					return hydraulic;
				default:
					return InScenario(scenarioID, () => CustomAspectRawScores(aspectID, pipes, scenarioID));
			}
		}

		private Dictionary<int, double> CriticalityRawScores(int mainScoreID, List<int> pipes, int scenarioID)
		{
			IResultNonTimeVariantField shortfallField = m_domainDataSet.ScenarioManager.ResultField("HmiScenarioResultRecord_CritSysShortfallPercent", "CriticalityNumericalEngine") as IResultNonTimeVariantField;
			Dictionary<int, double> segments = ResultValues(SegmentIndexField, pipes, scenarioID);
			Dictionary<int, double> shortfalls = new Dictionary<int, double>();
			foreach (KeyValuePair<int, double> segment in segments)
			{
				// The pipe's segment index serves as the element ID in the scenario-level
				// shortfall field. A segment with no value leaves its pipes unscored.
				object value = shortfallField.GetValue((int)segment.Value, scenarioID);
				if (value != null)
				{
					shortfalls[segment.Key] = Convert.ToDouble(value, CultureInfo.InvariantCulture);
				}
			}

			// Scaling runs before the stub rule, so short stubs still count toward the range's
			// minimum and maximum before being set to 0.
			Dictionary<int, double> rawScores = Scale(mainScoreID, -2, shortfalls);
			// Segment type 0 turns on the stub rule: pipes shorter than the main score's stub
			// length get a criticality raw score of 0.
			if (Convert.ToInt32(SupportField("CriticalitySegmentType", MainScore).GetValue(mainScoreID)) == 0)
			{
				double stubLength = Convert.ToDouble(SupportField("IgnoreShortStubsType_StubLength", MainScore).GetValue(mainScoreID));
				Dictionary<int, double> lengths = ResultValues(FieldManager.ResultField("IdahoPipeLengthResults_PipeUnifiedLength", "EpaNetEngine", "IdahoPipeLengthResults"), pipes, scenarioID);
				foreach (KeyValuePair<int, double> length in lengths)
				{
					if (length.Value < stubLength && rawScores.ContainsKey(length.Key))
					{
						rawScores[length.Key] = 0;
					}
				}
			}

			return rawScores;
		}

		private Dictionary<int, double> CapacityRawScores(int mainScoreID, List<int> pipes, int scenarioID)
		{
			Dictionary<int, double> rawScores = Scale(mainScoreID, -3, ResultValues(CapacityField(mainScoreID), pipes, scenarioID));
			double minimumDiameter = Convert.ToDouble(SupportField("MainScore_MinimumDiameter", MainScore).GetValue(mainScoreID));
			IField diameterField = PipeManager.DomainElementField("Physical_PipeDiameter", "Physical");
			foreach (int pipeID in pipes)
			{
				object diameter = diameterField.GetValue(pipeID);
				// A pipe below the minimum diameter scores 100 even with no capacity result, so
				// this can add a pipe to the dictionary. A pipe with no diameter keeps its scaled
				// score.
				if (diameter != null && Convert.ToDouble(diameter) < minimumDiameter)
				{
					rawScores[pipeID] = 100;
				}
			}

			return rawScores;
		}

		private Dictionary<int, double> CustomAspectRawScores(int aspectID, List<int> pipes, int scenarioID)
		{
			Dictionary<int, double> rawScores = new Dictionary<int, double>();
			IField field = AspectField(aspectID);
			string mapName = ScoreMappingUserControl.ScoreCollectionName(field);
			// An aspect field with no score collection name produces no scores at all, so the row
			// adds nothing to any pipe.
			if (mapName == null)
			{
				return rawScores;
			}

			ICollectionFieldListManager map = ScoreTable(MainScoreAspect, mapName, aspectID);
			IField mapValues = map.Field(mapName + "_Value");
			IField mapScores = map.Field(mapName + "_Score");
			// Only UnitizedScoreCollection is read as thresholds; every other collection maps
			// exact values to scores.
			bool thresholds = mapName == "UnitizedScoreCollection";
			double aboveRangeScore = Convert.ToDouble(SupportField("MainScoreAspect_AboveRangeScore", MainScoreAspect).GetValue(aspectID));
			foreach (int pipeID in pipes)
			{
				// Result fields are read for the given scenario. Other fields read the active
				// scenario, which InScenario has set to that scenario.
				object value = field is IResultNonTimeVariantField ? ((IResultNonTimeVariantField)field).GetValue(pipeID, scenarioID) : field.GetValue(pipeID);
				if (value == null)
				{
					continue;
				}

				if (thresholds)
				{
					rawScores[pipeID] = ThresholdScore(Convert.ToDouble(value), map, mapValues, mapScores, aboveRangeScore);
					continue;
				}

				// Each map value is converted to the pipe value's type and compared for equality;
				// the first match wins. For example, a row mapping PVC to 30 gives a PVC pipe 30,
				// and a pipe with no match scores 0.
				rawScores[pipeID] = 0;
				for (int index = 0; index < map.Count; index++)
				{
					object mapValue = mapValues.GetValue(index);
					if (mapValue != null && object.Equals(Convert.ChangeType(mapValue, value.GetType()), value))
					{
						rawScores[pipeID] = Convert.ToDouble(mapScores.GetValue(index));
						break;
					}
				}
			}

			return rawScores;
		}

		/// <summary>
		/// Scales the values of a predefined aspect: through its custom score table when its "use custom scale" flag is on,
		/// else linearly over the values' range.
		/// </summary>
		private Dictionary<int, double> Scale(int mainScoreID, int aspectID, Dictionary<int, double> values)
		{
			Dictionary<int, double> scores = new Dictionary<int, double>();
			string tableName = CustomScaleCollectionName(mainScoreID, aspectID);
			if (tableName != null)
			{
				ICollectionFieldListManager table = ScoreTable(MainScore, tableName, mainScoreID);
				double aboveRangeScore = Convert.ToDouble(SupportField(AboveRangeScoreFieldName(tableName), MainScore).GetValue(mainScoreID));
				foreach (KeyValuePair<int, double> value in values)
				{
					scores[value.Key] = ThresholdScore(value.Value, table, table.Field(ThresholdFieldName(tableName)), table.Field(tableName + "_Score"), aboveRangeScore);
				}

				return scores;
			}

			// Linear case: values 2, 4 and 6 give 0, 50 and 100. When all values are equal, every
			// pipe scores 0, and an empty input gives an empty result.
			double minimum = double.MaxValue;
			double maximum = double.MinValue;
			foreach (double value in values.Values)
			{
				minimum = Math.Min(minimum, value);
				maximum = Math.Max(maximum, value);
			}

			foreach (KeyValuePair<int, double> value in values)
			{
				scores[value.Key] = maximum == minimum ? 0 : 100.0 * (value.Value - minimum) / (maximum - minimum);
			}

			return scores;
		}

		/// <summary>
		/// Picks the smallest threshold at or above the value; on equal thresholds the earlier row
		/// wins. With rows 1→10, 3→40 and 5→80, a value of 2.5 scores 40, and 6 falls through to
		/// the above-range score.
		/// </summary>
		private static double ThresholdScore(double value, ICollectionFieldListManager table, IField thresholdField, IField scoreField, double aboveRangeScore)
		{
			double bestThreshold = double.MaxValue;
			double score = aboveRangeScore;
			for (int index = 0; index < table.Count; index++)
			{
				double threshold = Convert.ToDouble(thresholdField.GetValue(index));
				if (threshold >= value && threshold < bestThreshold)
				{
					bestThreshold = threshold;
					score = Convert.ToDouble(scoreField.GetValue(index));
				}
			}

			return score;
		}

		#endregion Scoring

		#region Results

		private void WriteAspectResults(int mainScoreID, int aspectID, int pipeID, int scenarioID, double rawScore, double weight, double score)
		{
			switch (aspectID)
			{
				case -1:
					WriteResult(FieldsNativeMainScore.MainScoreResults_PipeBreakRawScore.ToString(), pipeID, scenarioID, rawScore);
					WriteResult(FieldsNativeMainScore.MainScoreResults_PipeBreakScore.ToString(), pipeID, scenarioID, score);
					break;
				case -2:
					WriteResult(FieldsNativeMainScore.MainScoreResults_CriticalityRawScore.ToString(), pipeID, scenarioID, rawScore);
					WriteResult(FieldsNativeMainScore.MainScoreResults_CriticalityScore.ToString(), pipeID, scenarioID, score);
					break;
				case -3:
					// The raw capacity score goes to the velocity field or the gradient field,
					// depending on the main score's capacity score type.
					FieldsNativeMainScore rawField = IsVelocityScore(mainScoreID) ? FieldsNativeMainScore.MainScoreResults_CapacityRawScore : FieldsNativeMainScore.MainScoreResults_CapacityRawGradientScore;
					WriteResult(rawField.ToString(), pipeID, scenarioID, rawScore);
					WriteResult(FieldsNativeMainScore.MainScoreResults_CapacityScore.ToString(), pipeID, scenarioID, score);
					break;
				case -4:
					// The hydraulic aspect writes only its weighted score.
					WriteResult(FieldsNativeMainScore.MainScoreResults_HydraulicRiskScore.ToString(), pipeID, scenarioID, score);
					break;
				default:
					// Aspect 7, for example, writes fields named MainScoreResults_CustomAspect_7
					// followed by _RawScore, _Weight or _Score.
					string prefix = FieldsMainScoreResults.MainScoreResults_CustomAspect_.ToString() + aspectID.ToString(CultureInfo.InvariantCulture);
					EnsureCustomAspectResultFields(aspectID, prefix);
					WriteResult(prefix + "_RawScore", pipeID, scenarioID, rawScore);
					WriteResult(prefix + "_Weight", pipeID, scenarioID, weight);
					WriteResult(prefix + "_Score", pipeID, scenarioID, score);
					break;
			}
		}

		/// <summary>
		/// Adds any of the three result field types that do not exist yet, so repeated calls change
		/// nothing. Index 1 is the weight field and gets the weight unit and formatter. Each new
		/// field is registered with the pipe element type and this engine, ahead of the writes that
		/// look it up by name.
		/// </summary>
		private void EnsureCustomAspectResultFields(int aspectID, string prefix)
		{
			IDomainDataSetType dataSetType = m_domainDataSet.DomainDataSetType();
			IResultRecordType resultRecordType = dataSetType.ResultRecordType(MainScoreResults);
			string aspectLabel = AspectLabel(aspectID);
			string[] suffixes = { "_RawScore", "_Weight", "_Score" };
			string[] textKeys = { "CustomAspectRawScore", "CustomAspectWeight", "CustomAspectScore" };
			for (int index = 0; index < suffixes.Length; index++)
			{
				if (resultRecordType.FieldTypeExists(prefix + suffixes[index]))
				{
					continue;
				}

				IResultFieldType fieldType = resultRecordType.AddFieldType(prefix + suffixes[index], FieldDataType.dataDouble);
				fieldType.Category = TextManager.Current[MainScoreResults];
				fieldType.IsTimeVariant = false;
				fieldType.Label = TextManager.Current["CustomAspectLabel", TextManager.Current[textKeys[index]], aspectLabel];
				fieldType.StorageUnit(index == 1 ? MainScoreResultProvider.WeightsStorageUnitsIndex : MainScoreResultProvider.ScoreUnitsIndex);
				fieldType.NumericFormatterName = index == 1 ? "weightformatter" : "scoreformatter";
				dataSetType.DomainElementType(PipeElementTypeID).AddResultFieldType(fieldType.Id);
				dataSetType.NumericalEngineType(EngineName).AddResultFieldType(fieldType.Id);
			}
		}

		private void WriteResult(string fieldName, int pipeID, int scenarioID, double value)
		{
			((ResultField)FieldManager.ResultField(fieldName, EngineName, MainScoreResults)).SetResult(pipeID, scenarioID, value);
		}

		private void ClearResults(int scenarioID)
		{
			// Covers every MainScoreResults field the pipe manager supports, including custom
			// aspect fields added in earlier runs, for this scenario only.
			foreach (IField field in PipeManager.SupportedResultFields())
			{
				if (field is ResultField && ((IResultField)field).ResultRecordTypeName == MainScoreResults)
				{
					((ResultField)field).ClearResults(scenarioID);
				}
			}
		}

		#endregion Results

		#region Helpers

		private FieldManager FieldManager
		{
			get { return m_domainDataSet.FieldManager; }
		}

		private IDomainElementManager PipeManager
		{
			get { return m_domainDataSet.DomainElementManager(PipeElementTypeID); }
		}

		private IField PipeBreakRateField
		{
			get { return FieldManager.ResultField("PipeBreakResults_WeightedBreakRate", "PipeBreakNumericalEngine", "PipeBreakResults"); }
		}

		private IField SegmentIndexField
		{
			get { return FieldManager.ResultField("HmiPipeResultRecord_CritSegmentIndex", "CriticalityNumericalEngine", "HmiPipeResultRecord"); }
		}

		private IField CapacityField(int mainScoreID)
		{
			// Capacity score type 0 reads velocity; any other value reads headloss gradient.
			string fieldName = IsVelocityScore(mainScoreID) ? "IdahoPipeResults_PipeVelocity" : "IdahoPipeResults_PipeHeadlossGradient";
			return FieldManager.ResultField(fieldName, "EpaNetEngine", "IdahoPipeResults");
		}

		private bool IsVelocityScore(int mainScoreID)
		{
			return Convert.ToInt32(SupportField(FieldsMainScore.CapacityScoreType.ToString(), MainScore).GetValue(mainScoreID)) == 0;
		}

		private IField SupportField(string fieldName, string elementTypeName)
		{
			return FieldManager.SupportElementField(fieldName, elementTypeName);
		}

		private ICollectionFieldListManager ScoreTable(string elementTypeName, string collectionName, int elementID)
		{
			return (ICollectionFieldListManager)SupportField(collectionName, elementTypeName).GetValue(elementID);
		}

		/// <summary>The custom score table of a predefined aspect when its "use custom scale" flag is on, else null.</summary>
		private string CustomScaleCollectionName(int mainScoreID, int aspectID)
		{
			string flagName;
			string tableName;
			switch (aspectID)
			{
				case -1:
					flagName = "MainScore_UseCustomPipeBreakScale";
					tableName = "PipeBreakScoreCollection";
					break;
				case -2:
					flagName = "MainScore_UseCustomCriticalityScale";
					tableName = "CriticalityScoreCollection";
					break;
				case -3:
					bool velocity = IsVelocityScore(mainScoreID);
					flagName = velocity ? "MainScore_UseCustomCapacityScale" : "MainScore_UseCustomCapacityGradientScale";
					tableName = velocity ? "CapacityScoreCollection" : "CapacityGradientCollection";
					break;
				default:
					return null;
			}

			// With the flag off, this returns null and Scale falls back to linear scaling.
			return Convert.ToBoolean(SupportField(flagName, MainScore).GetValue(mainScoreID)) ? tableName : null;
		}

		private static string ThresholdFieldName(string tableName)
		{
			switch (tableName)
			{
				case "PipeBreakScoreCollection":
					return "PipeBreakScoreCollection_BreakRate";
				case "CriticalityScoreCollection":
					return "CriticalityScoreCollection_Criticality";
				case "CapacityScoreCollection":
					return "CapacityScoreCollection_Velocity";
				default:
					// Any name not listed above, including CapacityGradientCollection, maps to the
					// head loss gradient column.
					return "CapacityGradientCollection_HeadLossGradient";
			}
		}

		private static string AboveRangeScoreFieldName(string tableName)
		{
			switch (tableName)
			{
				case "PipeBreakScoreCollection":
					return "MainScore_PipeBreakAboveRangeScore";
				case "CriticalityScoreCollection":
					return "MainScore_CriticalityAboveRangeScore";
				case "CapacityScoreCollection":
					return "MainScore_CapacityAboveRangeScore";
				default:
					return "MainScore_CapacityGradientAboveRangeScore";
			}
		}

		/// <summary>The pipe field a custom aspect scores (alternative, result or modeling field), or null.</summary>
		private IField AspectField(int aspectID)
		{
			string fieldName = SupportField(FieldsMainScoreAspect.MainScoreAspect_FieldName.ToString(), MainScoreAspect).GetValue(aspectID) as string;
			string alternativeTypeName = SupportField(FieldsMainScoreAspect.MainScoreAspect_AlternativeTypeName.ToString(), MainScoreAspect).GetValue(aspectID) as string;
			string resultRecordTypeName = SupportField(FieldsMainScoreAspect.MainScoreAspect_ResultRecordTypeName.ToString(), MainScoreAspect).GetValue(aspectID) as string;
			// An aspect without a field name resolves to no field, which Validate reports as
			// fatal.
			if (string.IsNullOrEmpty(fieldName))
			{
				return null;
			}

			// An alternative type takes precedence over a result record type; with neither, the
			// name is taken as a modeling field.
			if (!string.IsNullOrEmpty(alternativeTypeName))
			{
				return PipeManager.DomainElementField(fieldName, alternativeTypeName);
			}

			if (!string.IsNullOrEmpty(resultRecordTypeName))
			{
				return PipeManager.ResultField(fieldName, resultRecordTypeName);
			}

			return PipeManager.ModelingElementField(fieldName);
		}

		private List<AspectSummaryRow> UsedRows(int mainScoreID)
		{
			// Rereads the collection on every call, so validation and scoring see the rows as they
			// are at that moment.
			return AspectSummaryRow.ReadRows(m_domainDataSet, mainScoreID).FindAll(row => row.UseAspect);
		}

		private AspectSummaryRow RowOf(int mainScoreID, int aspectID)
		{
			return AspectSummaryRow.ReadRows(m_domainDataSet, mainScoreID).Find(row => row.AspectID == aspectID);
		}

		private static double SumOfWeights(List<AspectSummaryRow> rows)
		{
			double sum = 0;
			foreach (AspectSummaryRow row in rows)
			{
				sum += row.Weight;
			}

			return sum;
		}

		private int ScenarioOf(AspectSummaryRow row)
		{
			// A missing or deleted scenario reference falls back to the data set's active
			// scenario.
			if (row != null && row.ScenarioID > 0 && m_domainDataSet.Exists(row.ScenarioID))
			{
				return row.ScenarioID;
			}

			return m_domainDataSet.ScenarioManager.ActiveScenarioID;
		}

		private string ScenarioLabel(int scenarioID)
		{
			return (string)m_domainDataSet.ScenarioManager.ModelingElementField("Label").GetValue(scenarioID);
		}

		/// <summary>Has the host compute a scenario's network results.</summary>
		private void ComputeHostScenario(int scenarioID)
		{
			foreach (string engineName in new string[] { "EpaNetEngine", "PipeBreakNumericalEngine", "CriticalityNumericalEngine" })
			{
				((HostNumericalEngine)m_domainDataSet.NumericalEngine(engineName)).Compute(scenarioID);
			}
		}

		/// <summary>Runs a read with the scenario active, so that alternative fields read that scenario's alternatives.</summary>
		private T InScenario<T>(int scenarioID, Func<T> read)
		{
			// The previous active scenario is restored in the finally block, so even a failing
			// read leaves the data set on its earlier scenario.
			int activeScenarioID = m_domainDataSet.ScenarioManager.ActiveScenarioID;
			m_domainDataSet.ScenarioManager.ActiveScenarioID = scenarioID;
			try
			{
				return read();
			}
			finally
			{
				m_domainDataSet.ScenarioManager.ActiveScenarioID = activeScenarioID;
			}
		}

		private List<int> ActivePipes()
		{
			IField isActiveField = PipeManager.DomainElementField("HMIActiveTopologyIsActive", "HMIActiveTopology");
			List<int> pipes = new List<int>();
			foreach (int pipeID in PipeManager.ElementIDs())
			{
				if (Convert.ToBoolean(isActiveField.GetValue(pipeID)))
				{
					pipes.Add(pipeID);
				}
			}

			return pipes;
		}

		private List<int> RowPipes(AspectSummaryRow row, List<int> activePipes)
		{
			// Without a valid selection set a row scores every active pipe. Otherwise it scores
			// only the active pipes in the set, in active-pipe order.
			if (row.SelectionSetID <= 0 || !m_domainDataSet.Exists(row.SelectionSetID))
			{
				return activePipes;
			}

			List<int> members = new List<int>(m_domainDataSet.SelectionSetManager.SelectionSetElements(row.SelectionSetID));
			return activePipes.FindAll(members.Contains);
		}

		private static Dictionary<int, double> ResultValues(IField field, List<int> pipes, int scenarioID)
		{
			Dictionary<int, double> values = new Dictionary<int, double>();
			IResultNonTimeVariantField resultField = field as IResultNonTimeVariantField;
			// A field that is not a non-time-variant result field, or has no results for the
			// scenario, gives an empty dictionary.
			if (resultField == null || !resultField.HasResults(scenarioID))
			{
				return values;
			}

			foreach (int pipeID in pipes)
			{
				object value = resultField.GetValue(pipeID, scenarioID);
				// Null and NaN values are skipped, so those pipes get no score from this input.
				if (value != null && !(value is double && double.IsNaN((double)value)))
				{
					values[pipeID] = Convert.ToDouble(value, CultureInfo.InvariantCulture);
				}
			}

			return values;
		}

		private static bool HasFatal(UserNotificationCollection notifications)
		{
			return notifications.Exists(notification => notification.Level == UserNotificationLevel.Fatal);
		}

		private static UserNotification NewNotification(UserNotificationLevel level, string message, int elementID)
		{
			return new UserNotification(level, message, elementID);
		}

		#endregion Helpers
	}
}
