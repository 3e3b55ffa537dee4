// Stand-in for the host application's framework: Syrofen.Framework.Adapting interfaces, delegates, event arguments and small helper types. Plain in-memory replacement, not the real host.
using System;
using System.Collections;
using Syrofen.Framework.Support;
using Syrofen.Support.Support;
using Syrofen.Support.Units;

namespace Syrofen.Framework.Adapting
{
	public delegate IList ChoicesDelegate(IFieldDefinition fd, int id);
	public delegate bool ReadOnlyDelegate(IFieldDefinition fd, int id);
	public delegate object GetValueDelegate(IFieldDefinition fd, int id);
	public delegate int ElementIdDelegate();
	public delegate void PositionChangeHandler(object sender, PositionEventArgs e);
	public delegate void ItemsChangedEventHandler(object sender, ItemsChangedEventArgs e);
	public delegate void ComboSelectionCommittedHandler(object sender, ComboSelectionCommittedEventArgs e);

	public enum ItemChangeType { ChangeAll, ItemAdded, ItemChanged, ItemIndicesRemoved, ManagerReset }

	public class ItemsChangedEventArgs : EventArgs
	{
		public ItemsChangedEventArgs(ItemChangeType type) { ChangeType = type; }
		public ItemsChangedEventArgs(ItemChangeType type, IList indices) : this(type) { }
		public ItemChangeType ChangeType { get; private set; }
	}

	public class PositionEventArgs : EventArgs
	{
		public PositionEventArgs(int position) { Position = position; }
		public int Position { get; private set; }
	}

	public class ComboSelectionCommittedEventArgs : EventArgs
	{
	}

	public interface IElementEditorModel
	{
		int ElementId { get; }
		int ElementIdAt(int position);
		int Count { get; }
		event PositionChangeHandler PositionChanged;
		event ItemsChangedEventHandler ItemsChanged;
	}

	public interface ITableEditorModel
	{
		IList ColumnDefinitions { get; }
		int Count { get; }
		int Position { get; set; }
		int AddNew();
		void RemoveIndices(IList indices);
		int Commit();
		bool AllowNew { get; }
		bool AllowEdit { get; }
		bool AllowRemove { get; }
		bool SupportsSorting { get; }
		event ItemsChangedEventHandler ItemsChanged;
		event PositionChangeHandler PositionChanged;
	}

	public interface IListViewEditorModel : ITableEditorModel
	{
		string GetRowLabelAt(int position);
		bool SetRowLabelAt(int position, string label);
		bool SupportsRowLabelEditing { get; }
		bool SupportsCheckBoxes { get; }
		bool GetCheckedAt(int position);
		bool SetCheckedAt(int position, bool isChecked);
		int GetIndexOfImageAt(int position);
	}

	public interface IFlexGridTableEditorModel : ITableEditorModel
	{
		int RowHeaderColumnWidthInCharacters { get; }
		string GetRowLabelAt(int position);
	}

	public interface IFieldDefinition : INamable
	{
		new string Name { get; }
		string Label { get; }
		ReadOnlyDelegate ReadOnlyDelegate { set; }
		CommandItemCollection ExtraEditCommands { get; }
	}

	public interface IPositioningFieldDefinition
	{
		object GetValueAt(int position);
		void SetValueAt(int position, object value);
		string GetTextAt(int position);
		void SetTextAt(int position, string text);
		bool IsReadOnlyAt(int position);
	}

	public interface IBindingFieldDefinition
	{
		object Value { get; set; }
		string Text { get; set; }
		bool IsReadOnly { get; }
		string Label { get; }
		void BeginEdit();
		void EndEdit();
		NumericFormatter NumericFormatter { get; }
		IElementEditorModel EditorModel { get; }
	}

	public interface IDomainFieldDefinition
	{
		object GetValue(int id);
	}

	public interface IChoiceFieldDefinition
	{
		IList GetChoicesAt(int position);
		string ChoiceDisplayMember { get; }
		string ChoiceValueMember { get; }
	}

	/// <summary>Editor models implement this so their field definitions can report writes.</summary>
	internal interface IFieldDefinitionHost
	{
		void NotifyValueWritten(IFieldDefinition fd, int elementId);
	}

	public class ColumnDefinition
	{
		public ColumnDefinition(IFieldDefinition fieldDefinition, int widthInCharacters)
		{
			FieldDefinition = fieldDefinition;
			WidthInCharacters = widthInCharacters;
		}
		public IFieldDefinition FieldDefinition { get; private set; }
		public int WidthInCharacters { get; private set; }
	}

	public class CommandItemCollection : CollectionBase
	{
		public int Add(CommandItem item) { return List.Add(item); }
		public CommandItem this[int index] { get { return (CommandItem)List[index]; } }
	}

	public class FieldDefinitionCollection : CollectionBase
	{
		public int Add(IFieldDefinition fd) { return List.Add(fd); }
		public IFieldDefinition this[int index] { get { return (IFieldDefinition)List[index]; } }

		public IFieldDefinition Named(string name)
		{
			foreach (IFieldDefinition fd in List)
			{
				if (fd != null && fd.Name == name) return fd;
			}
			return null;
		}
	}

	/// <summary>Storage/view conversion of a field definition's numbers. Storage and display units are the same here
	/// (factor 1, DESIGN §3); view strings are produced by the definition's formatter.</summary>
	public class FieldNumericConversionHandler
	{
		private readonly Func<NumericFormatter> m_formatter;

		public FieldNumericConversionHandler(Func<NumericFormatter> formatter)
		{
			m_formatter = formatter;
		}
		public double ViewDoubleFromStorageDouble(double value) { return value; }
		public double StorageDoubleFromViewDouble(double value) { return value; }
		public string ViewStringFromStorageDouble(double value)
		{
			NumericFormatter nf = m_formatter == null ? null : m_formatter();
			double view = ViewDoubleFromStorageDouble(value);
			return nf != null ? nf.Format(view) : view.ToString(System.Globalization.CultureInfo.CurrentCulture);
		}
	}
}
