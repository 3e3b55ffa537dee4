// Stand-in for the host application's framework: SyrofenUserControl (base of model-driven user controls). Plain in-memory replacement, not the real host.
using System.Windows.Forms;
using Syrofen.Framework.Application;

namespace Syrofen.Framework.Windows.Forms.Components
{
	public class SyrofenUserControl : UserControl
	{
		private SyrofenUserControlModel m_model;
		private object m_containerModel;
		private bool m_loaded;
		private bool m_sizeScaled;

		public SyrofenUserControlModel UserControlModel
		{
			get { return m_model; }
		}

		public object SyrofenContainerControlModel
		{
			set { m_containerModel = value; }
		}

		public void LoadUserControl(SyrofenUserControlModel model)
		{
			if (m_loaded)
				UnloadUserControl();
			m_model = model;
			m_loaded = true;
			InitializeBindings();
			InitializeEvents();
			InitializeText();
			InitializeVisually();
		}

		public void UnloadUserControl()
		{
			if (!m_loaded)
				return;
			DisposeEvents();
			m_loaded = false;
			m_model = null;
		}

		public virtual void RefreshUserControl()
		{
			RefreshBoundControls();
		}

		// Mono scales only the place of a user control inside an auto-scaling form (its size was scaled before the
		// form set it); scale its size too, as .NET does. Its children were scaled by its own auto-scaling. A user
		// control inside another one gets its size scaled after its place as well: that second scaling is left out.
		protected override void ScaleControl(System.Drawing.SizeF factor, BoundsSpecified specified)
		{
			if (specified == BoundsSpecified.Size && m_sizeScaled)
			{
				m_sizeScaled = false;
				return;
			}
			m_sizeScaled = specified == BoundsSpecified.Location;
			base.ScaleControl(factor, m_sizeScaled ? BoundsSpecified.All : specified);
		}

		protected virtual void InitializeBindings() { }
		protected virtual void InitializeEvents() { }
		protected virtual void DisposeEvents() { }
		protected virtual void RefreshBoundControls() { }
		protected virtual void InitializeText() { }
		protected virtual void InitializeVisually() { }
	}
}
