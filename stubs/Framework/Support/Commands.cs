// Stand-in for the host application's framework: commands offered on field definitions (extra edit commands).
// Plain in-memory replacement, not the real host.
namespace Syrofen.Framework.Support
{
	public delegate void CommandDelegate();

	public class SimpleCommand
	{
		private readonly CommandDelegate m_delegate;

		public SimpleCommand(CommandDelegate commandDelegate)
		{
			m_delegate = commandDelegate;
		}

		public void Execute()
		{
			if (m_delegate != null)
				m_delegate();
		}
	}

	public class CommandItem
	{
		private readonly string m_text;
		private readonly SimpleCommand m_command;

		public CommandItem(string text, SimpleCommand command)
		{
			m_text = text;
			m_command = command;
		}

		public string Text
		{
			get { return m_text; }
		}

		public SimpleCommand Command
		{
			get { return m_command; }
		}
	}
}
