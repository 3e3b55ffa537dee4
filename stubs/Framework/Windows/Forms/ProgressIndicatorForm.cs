// Stand-in for the host application's framework: a small progress window. Plain in-memory replacement, not the real host.
using System.Drawing;
using System.Windows.Forms;
using Syrofen.Support.User;

namespace Syrofen.Framework.Windows.Forms.Forms
{
	public class ProgressIndicatorForm : Form, IProgressIndicator
	{
		private readonly bool m_closeWhenDone;
		private readonly IWin32Window m_owner;
		private readonly System.Windows.Forms.Label m_label;
		private readonly ProgressBar m_progressBar;

		// closeWhenDone: the window closes itself when the work is done.
		public ProgressIndicatorForm(bool closeWhenDone, IWin32Window owner)
		{
			m_closeWhenDone = closeWhenDone;
			m_owner = owner;

			FormBorderStyle = FormBorderStyle.FixedDialog;
			ControlBox = false;
			ShowInTaskbar = false;
			StartPosition = owner == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;
			ClientSize = new Size(360, 70);
			Text = "Progress";

			m_label = new System.Windows.Forms.Label();
			m_label.SetBounds(12, 10, 336, 20);
			m_label.AutoEllipsis = true;
			m_progressBar = new ProgressBar();
			m_progressBar.SetBounds(12, 36, 336, 20);
			Controls.Add(m_label);
			Controls.Add(m_progressBar);
		}

		public void Start(string text, int max)
		{
			m_progressBar.Minimum = 0;
			m_progressBar.Maximum = max > 0 ? max : 1;
			m_progressBar.Value = 0;
			m_label.Text = text;
			if (!Visible)
			{
				if (m_owner != null)
					Show(m_owner);
				else
					Show();
			}
			Update();
			System.Windows.Forms.Application.DoEvents();
		}

		public void Step(string text)
		{
			if (m_progressBar.Value < m_progressBar.Maximum)
				m_progressBar.Value++;
			if (text != null)
				m_label.Text = text;
			Update();
			System.Windows.Forms.Application.DoEvents();
		}

		public void Done()
		{
			m_progressBar.Value = m_progressBar.Maximum;
			if (m_closeWhenDone)
				Close();
			else
				Update();
		}
	}
}
