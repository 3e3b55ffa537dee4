// Stand-in for the host application's framework: projects (domain project, project manager, options, user
// notifications, null project). Plain in-memory replacement, not the real host.
using System;
using Syrofen.Calculations.Support;
using Syrofen.Domain;
using Syrofen.Framework.Manager;
using Syrofen.Framework.Support;

namespace Syrofen.Framework.Application
{
	public interface IDomainProject
	{
		IDomainDataSet DomainDataSet { get; }
		NumericPresentationManager NumericPresentationManager { get; }
		UndoManager UndoManager { get; }
		string Label { get; }
		bool IsOpen { get; }
		UserNotificationManager UserNotificationManager { get; }
		ProjectManager ProjectManager { get; }
		ProjectOptions Options { get; }
	}

	public class DomainProject : IDomainProject
	{
		private readonly DomainApplicationModel m_application;
		private readonly string m_label;
		private readonly IDomainDataSet m_dataSet;
		private readonly UndoManager m_undoManager = new UndoManager();
		private readonly NumericPresentationManager m_numericPresentationManager = new NumericPresentationManager();
		private readonly UserNotificationManager m_userNotificationManager = new UserNotificationManager();
		private readonly ProjectOptions m_options = new ProjectOptions();

		// Opening a project makes it the current one when the application has none yet.
		public DomainProject(DomainApplicationModel app, string label, IDomainDataSet dataSet)
		{
			m_application = app;
			m_label = label;
			m_dataSet = dataSet;
			if (app.ProjectManager.CurrentProject == null)
				app.ProjectManager.CurrentProject = this;
		}

		public IDomainDataSet DomainDataSet
		{
			get { return m_dataSet; }
		}

		public NumericPresentationManager NumericPresentationManager
		{
			get { return m_numericPresentationManager; }
		}

		public UndoManager UndoManager
		{
			get { return m_undoManager; }
		}

		public string Label
		{
			get { return m_label; }
		}

		public bool IsOpen
		{
			get { return true; }
		}

		public UserNotificationManager UserNotificationManager
		{
			get { return m_userNotificationManager; }
		}

		public ProjectManager ProjectManager
		{
			get { return m_application.ProjectManager; }
		}

		public ProjectOptions Options
		{
			get { return m_options; }
		}
	}

	// A project that is not there (what a licence check-out is given where the host has "no project").
	public class NullProject
	{
	}

	public class ProjectManager
	{
		private readonly IApplicationModel m_applicationModel;
		private IDomainProject m_currentProject;

		public ProjectManager(IApplicationModel applicationModel)
		{
			m_applicationModel = applicationModel;
		}

		public IDomainProject CurrentProject
		{
			get { return m_currentProject; }
			set { m_currentProject = value; }
		}

		public IApplicationModel ApplicationModel
		{
			get { return m_applicationModel; }
		}
	}

	public class ProjectOptions
	{
		private ElementIdentifierFormat m_elementIdentifierFormat = ElementIdentifierFormat.Label;

		public ElementIdentifierFormat ElementIdentifierFormat
		{
			get { return m_elementIdentifierFormat; }
			set { m_elementIdentifierFormat = value; }
		}
	}

	public class UserNotificationManager
	{
		private readonly UserNotificationCollection m_notifications = new UserNotificationCollection();

		public UserNotificationCollection Notifications
		{
			get { return m_notifications; }
		}

		public void Clear()
		{
			m_notifications.Clear();
		}

		public void AddRange(UserNotificationCollection notifications)
		{
			if (notifications != null)
				m_notifications.AddRange(notifications);
		}

		// The host shows these in its user-notification pane; the stand-in writes them to standard output.
		public void Refresh()
		{
			Console.WriteLine("User notifications: {0}", m_notifications.Count);
			foreach (UserNotification notification in m_notifications)
				Console.WriteLine("  [{0}] element {1}: {2}", notification.Level, notification.ElementId, notification.Message);
		}
	}
}
