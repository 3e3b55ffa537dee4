// Stand-in for the host application's framework: the licensed-feature model. The licence server cannot be had, so
// every check-out is refused. Plain in-memory replacement, not the real host.
using Syrofen.LicensingFacade;
using Syrofen.Support.User;

namespace Syrofen.Framework.Application
{
	public class ActiveLicenseFeatureModel
	{
		private readonly ActiveLicense m_activeLicense;

		// Checks a licence for the product out of the licence server (the message handler interface has no members to call).
		public ActiveLicenseFeatureModel(int windowHandle, NullProject project, bool interactive, int productId,
			string displayVersion, IMessageHandler messageHandler)
		{
			m_activeLicense = LicenseServer.CheckOut();
		}

		public ActiveLicense GetActiveLicense()
		{
			return m_activeLicense;
		}
	}
}
