// Stand-in for the host application's framework: domain-element, scenario and application change notifications.
// Plain in-memory replacement, not the real host.
using System;
using Syrofen.Framework.Application;

namespace Syrofen.Framework.Support
{
	public enum ElementChangeType
	{
		Added,
		Removed,
		Updated
	}

	public delegate void DomainElementsChangedEventHandler(object sender, DomainElementsChangedEventArgs e);

	public class DomainElementsChangedEventArgs : EventArgs
	{
		private readonly IDomainProject m_project;
		private readonly int m_elementTypeId;
		private readonly ElementChangeType m_changeType;

		public DomainElementsChangedEventArgs(IDomainProject project, int elementTypeId, ElementChangeType changeType)
		{
			m_project = project;
			m_elementTypeId = elementTypeId;
			m_changeType = changeType;
		}

		public IDomainProject Project
		{
			get { return m_project; }
		}

		public int ElementTypeID
		{
			get { return m_elementTypeId; }
		}

		public ElementChangeType ElementChangeType
		{
			get { return m_changeType; }
		}
	}

	public class DomainElementEventChannel
	{
		public event DomainElementsChangedEventHandler ElementsChanged;

		public void NotifyElementsChanged(object sender, IDomainProject project, int elementTypeId, ElementChangeType type)
		{
			DomainElementsChangedEventHandler handler = ElementsChanged;
			if (handler != null)
				handler(sender, new DomainElementsChangedEventArgs(project, elementTypeId, type));
		}
	}

	public enum ScenarioChangeType
	{
		Modified,
		ActiveScenarioChanged,
		ScenarioCollectionRebuilt,
		ScenarioListChanged,
		SelectedCollectionRelationChanged
	}

	public delegate void ScenarioChangedEventHandler(object sender, ScenarioChangedEventArgs e);

	public class ScenarioChangedEventArgs : EventArgs
	{
		private readonly ScenarioChangeType m_changeType;

		public ScenarioChangedEventArgs(ScenarioChangeType changeType)
		{
			m_changeType = changeType;
		}

		public ScenarioChangeType ScenarioChangeType
		{
			get { return m_changeType; }
		}
	}

	public interface IScenarioEventChannel
	{
		event ScenarioChangedEventHandler ScenarioChanged;
		void NotifyScenarioChanged(object sender, ScenarioChangeType type, int scenarioId);
	}

	public class ScenarioEventChannel : IScenarioEventChannel
	{
		public event ScenarioChangedEventHandler ScenarioChanged;

		public void NotifyScenarioChanged(object sender, ScenarioChangeType type, int scenarioId)
		{
			ScenarioChangedEventHandler handler = ScenarioChanged;
			if (handler != null)
				handler(sender, new ScenarioChangedEventArgs(type));
		}
	}

	public enum ApplicationChangeType
	{
		TableModelsChanged,
		UserNotificationsRefreshed,
		CursorReset
	}
}
