using Syrofen.Domain;
using Syrofen.LicensingFacade;
using Syrofen.Support.User;

namespace Syrofen.Water.PipeRenewalPlanner.Calculations
{
	/// <summary>
	/// The Pipe Renewal Planner's scoring engine, found in the data set as "MainScoreNumericalEngine".
	/// Validate and Run throw EngineFatalErrorException / EngineWarningsException with their notifications.
	/// </summary>
	public interface IPipeRenewalPlannerNumericalEngine : INumericalEngine
	{
		void Initialize(ProgressIndicatorDelegate progressIndicatorDelegate, ActiveLicense license);
		void Validate(ModelingElementCollection elements);
		void Run(ModelingElementCollection elements);
	}
}
