// Stand-in for the host application's framework: message boxes, dialogs and help (no help viewer here: help shows
// a message box naming the topic). Plain in-memory replacement, not the real host.
using System.Windows.Forms;
using Syrofen.Framework.Application;
using Syrofen.Framework.Windows.Forms.Support.HtmlHelp;

namespace Syrofen.Framework.Windows.Forms.Library
{
	public static class MessageBoxLibrary
	{
		public static DialogResult ShowWarning(string message, string caption)
		{
			return MessageBox.Show(HostOwnerWindow(), message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		// Asks whether to delete (the deletion can be undone); Yes or No.
		public static DialogResult ShowDeleteUndoConfirmationResponseMessageBox(IWin32Window owner)
		{
			return MessageBox.Show(owner,
				"Are you sure you want to delete the selected item(s)?\nYou can undo the deletion.",
				ApplicationCaption(), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
		}

		internal static IWin32Window HostOwnerWindow()
		{
			DomainApplicationModel app = DomainApplicationModel.Current;
			return app == null ? null : app.UserInterface.OwnerWindow;
		}

		internal static string ApplicationCaption()
		{
			DomainApplicationModel app = DomainApplicationModel.Current;
			return app == null ? string.Empty : app.Description.Label;
		}
	}

	public static class FormLibrary
	{
		// Shows the form as a dialog of the owner (an IWin32Window, or none); disposes it afterwards when asked.
		public static DialogResult ShowDialog(Form form, object owner, bool disposeWhenClosed)
		{
			IWin32Window ownerWindow = owner as IWin32Window;
			if (ownerWindow != null)
				form.StartPosition = FormStartPosition.CenterParent;
			DialogResult result = ownerWindow == null ? form.ShowDialog() : form.ShowDialog(ownerWindow);
			if (disposeWhenClosed)
				form.Dispose();
			return result;
		}
	}

	public static class HtmlHelp
	{
		// No help viewer is available: the topic is named in a message box.
		public static void ShowHelp(Control owner, HelpWindowType type, string helpId)
		{
			MessageBox.Show(owner, string.Format("Help topic {0} ({1}).\nNo help viewer is installed.", helpId, type),
				MessageBoxLibrary.ApplicationCaption(), MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
	}
}
