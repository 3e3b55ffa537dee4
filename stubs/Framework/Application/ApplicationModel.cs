// Stand-in for the host application's framework: the application model (description, user interface, event channels,
// project manager, licence). Plain in-memory replacement, not the real host.
using System;
using System.Windows.Forms;
using Syrofen.Framework.Support;

namespace Syrofen.Framework.Application
{
	public interface IApplicationModel
	{
		ApplicationDescription Description { get; }
		ActiveLicenseFeatureModel LicensedFeatureSet { get; }
		ApplicationUserInterface UserInterface { get; }
	}

	public class DomainApplicationModel : IApplicationModel
	{
		// The host application's own product; the licence server stand-in grants nothing to it either.
		private const int HostProductId = 1000;

		private static DomainApplicationModel s_current;

		private readonly ProjectManager m_projectManager;
		private readonly DomainElementEventChannel m_supportElementEventChannel = new DomainElementEventChannel();
		private readonly DomainElementEventChannel m_domainElementEventChannel = new DomainElementEventChannel();
		private readonly ScenarioEventChannel m_scenarioEventChannel = new ScenarioEventChannel();
		private readonly ApplicationEventChannel m_applicationEventChannel = new ApplicationEventChannel();
		private readonly ApplicationDescription m_description;
		private readonly ApplicationUserInterface m_userInterface = new ApplicationUserInterface();
		private readonly ActiveLicenseFeatureModel m_licensedFeatureSet;

		public DomainApplicationModel()
		{
			m_projectManager = new ProjectManager(this);
			m_description = new ApplicationDescription("Pipe Renewal Planner",
				typeof(DomainApplicationModel).Assembly.GetName().Version.ToString(2));
			m_licensedFeatureSet = new ActiveLicenseFeatureModel(0, new NullProject(), false, HostProductId,
				m_description.DisplayVersion, null);
			s_current = this;
		}

		public static DomainApplicationModel Current
		{
			get { return s_current; }
		}

		public ProjectManager ProjectManager
		{
			get { return m_projectManager; }
		}

		public DomainElementEventChannel SupportElementEventChannel
		{
			get { return m_supportElementEventChannel; }
		}

		public DomainElementEventChannel DomainElementEventChannel
		{
			get { return m_domainElementEventChannel; }
		}

		public IScenarioEventChannel ScenarioEventChannel
		{
			get { return m_scenarioEventChannel; }
		}

		public ApplicationEventChannel ApplicationEventChannel
		{
			get { return m_applicationEventChannel; }
		}

		public ApplicationDescription Description
		{
			get { return m_description; }
		}

		public ActiveLicenseFeatureModel LicensedFeatureSet
		{
			get { return m_licensedFeatureSet; }
		}

		public ApplicationUserInterface UserInterface
		{
			get { return m_userInterface; }
		}
	}

	public class ApplicationDescription
	{
		private readonly string m_label;
		private readonly string m_displayVersion;

		public ApplicationDescription(string label, string displayVersion)
		{
			m_label = label;
			m_displayVersion = displayVersion;
		}

		public string Label
		{
			get { return m_label; }
		}

		public string DisplayVersion
		{
			get { return m_displayVersion; }
		}
	}

	public class ApplicationUserInterface
	{
		private IWin32Window m_ownerWindow;

		// The host's main window (owner of dialogs and message boxes); null when there is none.
		public IWin32Window OwnerWindow
		{
			get { return m_ownerWindow; }
			set { m_ownerWindow = value; }
		}
	}

	public class ApplicationEventChannel
	{
		public event Action<object, ApplicationChangeType> ApplicationChanged;

		public void NotifyApplicationChanged(object sender, ApplicationChangeType type)
		{
			Action<object, ApplicationChangeType> handler = ApplicationChanged;
			if (handler != null)
				handler(sender, type);
		}
	}
}
