// Stand-in for the host application's framework: QuickAttributeSelectionUserControl (a ">" button listing fields to pick). Plain in-memory replacement, not the real host.
using System;
using System.Drawing;
using System.Windows.Forms;
using Syrofen.Framework.Windows.Forms.Application;
using Syrofen.Framework.Windows.Forms.Components;
using Syrofen.Support.Support;

namespace Syrofen.Framework.Windows.Forms.Forms.Components
{
	public class QuickAttributeSelectionUserControl : SyrofenUserControl
	{
		private readonly Button m_button = new Button();

		public QuickAttributeSelectionUserControl()
		{
			m_button.Dock = DockStyle.Fill;
			m_button.Text = ">";
			m_button.Click += Button_Click;
			Controls.Add(m_button);
			Size = new Size(20, 20);
		}

		public string QuickAttributeButtonText
		{
			set { m_button.Text = value; }
		}

		public event QuickAttributeSelectionEndedEventHandler SelectionEnded;

		// The menu of the model's fields; choosing one raises SelectionEnded.
		internal ContextMenu BuildMenu()
		{
			ContextMenu menu = new ContextMenu();
			QuickAttributeSelectionUserControlModel model = UserControlModel as QuickAttributeSelectionUserControlModel;
			if (model == null)
				return menu;
			foreach (IField field in model.Fields())
			{
				IField chosen = field;
				string text = string.IsNullOrEmpty(field.Label) ? field.Name : field.Label;
				menu.MenuItems.Add(text, delegate { OnSelectionEnded(chosen); });
			}
			return menu;
		}

		private void Button_Click(object sender, EventArgs e)
		{
			ContextMenu menu = BuildMenu();
			if (menu.MenuItems.Count > 0)
				menu.Show(m_button, new Point(0, m_button.Height));
		}

		private void OnSelectionEnded(IField field)
		{
			QuickAttributeSelectionEndedEventHandler handler = SelectionEnded;
			if (handler != null)
				handler(this, new QuickAttributeSelectionEventArgs(field));
		}
	}
}
