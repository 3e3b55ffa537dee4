/*
 * Gathers the schema's field and record type names as enum members and string constants, grouped
 * by the record they belong to: score results, the main score record, its aspect summary
 * collection and aspect definitions.
 */
namespace Syrofen.Water.PipeRenewalPlanner
{
	// Names of the product's own schema (Resources/Schema.xml), as the results table model reads them.

	public enum FieldsNativeMainScore
	{
		MainScoreResults_PipeScore,
		/// <summary>
		/// Pipe break, criticality and capacity each have a raw score beside their final score, and
		/// capacity also has a raw gradient score.
		/// </summary>
		MainScoreResults_PipeBreakRawScore,
		MainScoreResults_PipeBreakScore,
		MainScoreResults_CriticalityRawScore,
		MainScoreResults_CriticalityScore,
		MainScoreResults_CapacityRawScore,
		MainScoreResults_CapacityRawGradientScore,
		MainScoreResults_CapacityScore,
		MainScoreResults_HydraulicRiskScore
	}

	public enum FieldsMainScore
	{
		AspectSummaryCollection,
		CapacityScoreType
	}

	public enum FieldsMainScoreAggregation
	{
		AspectSummaryCollection_AspectID,
		AspectSummaryCollection_UseAspect
	}

	public enum FieldsMainScoreAspect
	{
		MainScoreAspect_FieldName,
		MainScoreAspect_AlternativeTypeName,
		MainScoreAspect_ResultRecordTypeName
	}

	public enum FieldsMainScoreResults
	{
		MainScoreResults_CustomAspect_
	}

	public static class SupportElementRecordType
	{
		public const string MainScore = "MainScore";
		public const string MainScoreAspect = "MainScoreAspect";
	}
}
