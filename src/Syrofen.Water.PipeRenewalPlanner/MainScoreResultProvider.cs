/*
 * Declares the shared unit indices, both NoUnit, under which scores and stored weights are handled
 * by the unit conversion support.
 */
using Syrofen.Support.Units;

namespace Syrofen.Water.PipeRenewalPlanner
{
	public class MainScoreResultProvider
	{
		// Scores (0 - 100) and weights are plain numbers.
		public static readonly UnitConversionManager.UnitIndex ScoreUnitsIndex = UnitConversionManager.UnitIndex.NoUnit;
		public static readonly UnitConversionManager.UnitIndex WeightsStorageUnitsIndex = UnitConversionManager.UnitIndex.NoUnit;
	}
}
