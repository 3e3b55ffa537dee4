using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PipeRenewalPlanner.Tests
{
	/// <summary>
	/// Answers the modal dialogs (message boxes) a test's code opens, so the test does not wait for a person,
	/// and records their captions.
	/// </summary>
	internal sealed class ModalDialogs : IDisposable
	{
		private readonly Timer m_timer = new Timer();
		private readonly DialogResult m_answer;
		public readonly List<string> Captions = new List<string>();

		public ModalDialogs(DialogResult answer = DialogResult.OK)
		{
			m_answer = answer;
			// A Windows Forms timer ticks through the message loop, so it keeps firing inside a
			// modal dialog's own loop and can close that dialog.
			m_timer.Interval = 50;
			m_timer.Tick += delegate { AnswerOpenDialogs(); };
			m_timer.Start();
		}

		private void AnswerOpenDialogs()
		{
			// Closing a form changes Application.OpenForms, so the forms are copied before any of
			// them is closed.
			foreach (Form form in new List<Form>(EnumerateOpenForms()))
			{
				// Only modal forms are answered, so a form shown with Show, such as the editor,
				// stays open.
				if (form.Modal)
				{
					Captions.Add(form.Text);
					form.DialogResult = m_answer;
					form.Close();
				}
			}
		}

		private static IEnumerable<Form> EnumerateOpenForms()
		{
			foreach (Form form in Application.OpenForms)
			{
				yield return form;
			}
		}

		public void Dispose()
		{
			// Once disposed, dialogs opened later are no longer answered.
			m_timer.Dispose();
		}
	}
}
