// Stand-in for the host application's framework: the licensed-feature model. The licence server cannot be had, so
// every check-out is refused. Plain in-memory replacement, not the real host.
using System.Collections.Generic;
using Syrofen.LicensingFacade;
using Syrofen.Support.User;

namespace Syrofen.Framework.Application
{
	public class ActiveLicenseFeatureModel
	{
		private readonly int m_windowHandle;
		private readonly IDomainProject m_project;
		private readonly bool m_interactive;
		private readonly int m_productId;
		private readonly string m_displayVersion;
		private readonly IMessageHandler m_messageHandler;
		private readonly List<string> m_messages = new List<string>();
		private readonly ActiveLicense m_activeLicense;

		// Checks a licence for the product out of the licence server; the outcome is told to the message handler.
		public ActiveLicenseFeatureModel(int windowHandle, IDomainProject project, bool interactive, int productId,
			string displayVersion, IMessageHandler messageHandler)
		{
			m_windowHandle = windowHandle;
			m_project = project;
			m_interactive = interactive;
			m_productId = productId;
			m_displayVersion = displayVersion;
			m_messageHandler = messageHandler;

			string message;
			m_activeLicense = LicenseServer.CheckOut(productId, displayVersion, out message);
			m_messages.Add(message);
		}

		public IMessageHandler MessageHandler
		{
			get { return m_messageHandler; }
		}

		// What the model told its message handler (the handler interface has no members to call).
		public IList<string> Messages
		{
			get { return m_messages.AsReadOnly(); }
		}

		public ActiveLicense GetActiveLicense()
		{
			return m_activeLicense;
		}
	}
}
