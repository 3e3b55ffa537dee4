// Stand-in for the host application's framework: model-driven forms (SyrofenForm, SyrofenModelessForm).
// Plain in-memory replacement, not the real host.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Syrofen.Framework.Application;
using Syrofen.Framework.Windows.Forms.Library;
using Syrofen.Framework.Windows.Forms.Support.HtmlHelp;

namespace Syrofen.Framework.Windows.Forms.Forms
{
	public class SyrofenForm : Form
	{
		protected HelpProvider helpProviderSyrofenForm;

		private SyrofenFormModel m_formModel;
		private readonly Dictionary<Control, string> m_helpIds = new Dictionary<Control, string>();
		private bool m_eventsInitialized;

		public SyrofenForm(SyrofenFormModel formModel)
		{
			m_formModel = formModel;
			helpProviderSyrofenForm = new HelpProvider();
			Load += SyrofenForm_Load;
			FormClosing += (sender, e) => SyrofenForm_Closing(sender, e);
		}

		public SyrofenFormModel FormModel
		{
			get { return m_formModel; }
		}

		protected virtual void InitializeText()
		{
		}

		protected virtual void InitializeVisually()
		{
		}

		protected virtual void InitializeBindings()
		{
		}

		protected virtual void InitializeEvents()
		{
		}

		protected virtual void DisposeEvents()
		{
		}

		protected virtual void SyrofenForm_Load(object sender, EventArgs e)
		{
			InitializeText();
			InitializeVisually();
			InitializeBindings();
			InitializeEvents();
			m_eventsInitialized = true;
		}

		protected virtual void SyrofenForm_Closing(object sender, CancelEventArgs e)
		{
			if (e.Cancel || !m_eventsInitialized)
				return;
			m_eventsInitialized = false;
			DisposeEvents();
		}

		// F1 on the control (or any child) shows the help topic.
		protected void InitializeHelpEx(Control ctl, string helpId)
		{
			if (ctl == null)
				return;
			helpProviderSyrofenForm.SetHelpKeyword(ctl, helpId);
			if (!m_helpIds.ContainsKey(ctl))
				ctl.HelpRequested += Control_HelpRequested;
			m_helpIds[ctl] = helpId;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_eventsInitialized)
				{
					m_eventsInitialized = false;
					DisposeEvents();
				}
				if (m_formModel != null)
				{
					m_formModel.Dispose();
					m_formModel = null;
				}
			}
			base.Dispose(disposing);
		}

		private void Control_HelpRequested(object sender, HelpEventArgs e)
		{
			string helpId;
			Control ctl = sender as Control;
			if (ctl == null || !m_helpIds.TryGetValue(ctl, out helpId))
				return;
			HtmlHelp.ShowHelp(ctl, HelpWindowType.Topic, helpId);
			e.Handled = true;
		}
	}

	public class SyrofenModelessForm : SyrofenForm
	{
		// Size and place of each modeless form (by form name) for this session.
		private static readonly Dictionary<string, Rectangle> s_formBounds = new Dictionary<string, Rectangle>();

		protected Panel panelTopLevelClientArea;

		public SyrofenModelessForm(SyrofenFormModel formModel)
			: base(formModel)
		{
			panelTopLevelClientArea = new Panel();
			panelTopLevelClientArea.Name = "panelTopLevelClientArea";
			panelTopLevelClientArea.Dock = DockStyle.Fill;
			Controls.Add(panelTopLevelClientArea);
		}

		// Re-reads the bound values into the controls of the client area.
		protected virtual void RefreshBoundControls(object sender, EventArgs e)
		{
			panelTopLevelClientArea.Refresh();
		}

		protected void LoadFormSettings()
		{
			Rectangle bounds;
			if (!s_formBounds.TryGetValue(Name, out bounds))
				return;
			StartPosition = FormStartPosition.Manual;
			Bounds = bounds;
		}

		protected void SaveFormSettings()
		{
			s_formBounds[Name] = WindowState == FormWindowState.Normal ? Bounds : RestoreBounds;
		}
	}
}
