// Stand-in for the host application's framework: shared plumbing of the stand-in controls (choice items, commands). Plain in-memory replacement, not the real host.
using System.Collections;
using System.Collections.Generic;
using Syrofen.Framework.Adapting;
using Syrofen.Framework.Support;

namespace Syrofen.Framework.Windows.Forms.Components
{
	// One entry of a choice list: the text shown and the value stored.
	internal class ChoiceItem
	{
		public readonly string Display;
		public readonly object Value;

		public ChoiceItem(string display, object value)
		{
			Display = display ?? "";
			Value = value;
		}

		public override string ToString()
		{
			return Display;
		}
	}

	internal static class ControlSupport
	{
		// The choices of a choice field definition at a position, as display/value pairs.
		public static List<ChoiceItem> Choices(IChoiceFieldDefinition cfd, int position)
		{
			List<ChoiceItem> items = new List<ChoiceItem>();
			IList list = cfd.GetChoicesAt(position);
			if (list == null)
				return items;
			foreach (object o in list)
			{
				object display = ValueText.Member(o, cfd.ChoiceDisplayMember);
				items.Add(new ChoiceItem(display == null ? "" : display.ToString(), ValueText.Member(o, cfd.ChoiceValueMember)));
			}
			return items;
		}

		public static int IndexOfValue(List<ChoiceItem> items, object value)
		{
			for (int i = 0; i < items.Count; i++)
				if (ValueText.SameValue(items[i].Value, value))
					return i;
			return -1;
		}

		public static int CommandCount(IFieldDefinition fd)
		{
			if (fd == null || fd.ExtraEditCommands == null)
				return 0;
			return fd.ExtraEditCommands.Count;
		}

		public static CommandItem CommandAt(IFieldDefinition fd, int index)
		{
			return fd.ExtraEditCommands[index];
		}

		public static void ExecuteCommand(CommandItem command)
		{
			if (command != null && command.Command != null)
				command.Command.Execute();
		}
	}
}
