// Stand-in for the host application's framework: form and user-control models. Plain in-memory replacement, not the real host.
using Syrofen.Framework.Manager;
using Syrofen.Support.Support;

namespace Syrofen.Framework.Application
{
	public class SyrofenUserControlModel
	{
		private readonly IApplicationModel m_applicationModel;

		public SyrofenUserControlModel(string name, IApplicationModel applicationModel)
		{
			m_applicationModel = applicationModel;
		}

		public DomainApplicationModel DomainApplicationModel
		{
			get { return (m_applicationModel as DomainApplicationModel) ?? DomainApplicationModel.Current; }
		}

		// The base model holds no subscriptions; derived models release theirs and call this.
		public virtual void Dispose()
		{
		}
	}

	public class SyrofenFormModel
	{
		private readonly string m_name;
		private readonly IApplicationModel m_applicationModel;

		public SyrofenFormModel(string name, IApplicationModel applicationModel)
		{
			m_name = name;
			m_applicationModel = applicationModel;
		}

		// Window title: the string table's text for the model name (the name itself when there is none).
		public virtual string Label
		{
			get { return TextManager.Current[m_name]; }
		}

		// Help topic of the form; models with a help topic override it.
		public virtual string HelpId
		{
			get { return m_name; }
		}

		public IApplicationModel ApplicationModel
		{
			get { return m_applicationModel; }
		}

		public DomainApplicationModel DomainApplicationModel
		{
			get { return (m_applicationModel as DomainApplicationModel) ?? DomainApplicationModel.Current; }
		}

		public NumericPresentationManager CurrentNumericPresentationManager
		{
			get
			{
				DomainApplicationModel app = DomainApplicationModel;
				IDomainProject project = app == null ? null : app.ProjectManager.CurrentProject;
				return project == null ? null : project.NumericPresentationManager;
			}
		}

		// The base model holds no subscriptions; derived models release theirs and call this.
		public virtual void Dispose()
		{
		}
	}

	// A form model that takes the running application's model (DomainApplicationModel.Current).
	public class PreInitializedSyrofenFormModel : SyrofenFormModel
	{
		public PreInitializedSyrofenFormModel(string name)
			: base(name, DomainApplicationModel.Current)
		{
		}
	}
}
