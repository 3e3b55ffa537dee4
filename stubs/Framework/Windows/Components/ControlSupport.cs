// Stand-in for the host application's framework: shared plumbing of the stand-in controls (choice items, commands). Plain in-memory replacement, not the real host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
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
		public static object ReadMember(object item, string name)
		{
			if (item == null || string.IsNullOrEmpty(name))
				return item;
			if (item is DictionaryEntry)
			{
				DictionaryEntry de = (DictionaryEntry)item;
				if (name == "Key") return de.Key;
				if (name == "Value") return de.Value;
			}
			Type t = item.GetType();
			PropertyInfo p = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
			if (p != null && p.GetIndexParameters().Length == 0)
				return p.GetValue(item, null);
			FieldInfo f = t.GetField(name, BindingFlags.Public | BindingFlags.Instance);
			return f != null ? f.GetValue(item) : item;
		}

		// The choices of a choice field definition at a position, as display/value pairs.
		public static List<ChoiceItem> Choices(IChoiceFieldDefinition cfd, int position)
		{
			List<ChoiceItem> items = new List<ChoiceItem>();
			IList list = cfd.GetChoicesAt(position);
			if (list == null)
				return items;
			foreach (object o in list)
			{
				object display = ReadMember(o, cfd.ChoiceDisplayMember);
				items.Add(new ChoiceItem(display == null ? "" : display.ToString(), ReadMember(o, cfd.ChoiceValueMember)));
			}
			return items;
		}

		public static int IndexOfValue(List<ChoiceItem> items, object value)
		{
			for (int i = 0; i < items.Count; i++)
				if (ValuesEqual(items[i].Value, value))
					return i;
			return -1;
		}

		public static bool ValuesEqual(object a, object b)
		{
			if (a == null || b == null)
				return a == null && b == null;
			if (a.Equals(b))
				return true;
			if (a is IConvertible && b is IConvertible && !(a is string) && !(b is string))
			{
				try { return Convert.ToDouble(a) == Convert.ToDouble(b); }
				catch (Exception) { return false; }
			}
			if (a.GetType() == b.GetType())
			{
				object na = ReadMember(a, "Name"), nb = ReadMember(b, "Name");
				if (na is string && nb is string)
					return (string)na == (string)nb;
			}
			return false;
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
