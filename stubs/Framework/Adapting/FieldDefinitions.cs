// Stand-in for the host application's framework: Syrofen.Framework.Adapting field definitions (values of an editor model's elements, read and written through the host fields). Plain in-memory replacement, not the real host.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using Syrofen.Domain;
using Syrofen.Framework.Manager;
using Syrofen.Support.Support;
using Syrofen.Support.Units;

namespace Syrofen.Framework.Adapting
{
	/// <summary>Formatting, parsing, coercion and comparison of field values.</summary>
	internal static class ValueText
	{
		internal static bool IsNumber(object v)
		{
			return v is double || v is float || v is int || v is long || v is short || v is decimal || v is byte;
		}

		internal static string Format(object value, NumericFormatter nf)
		{
			if (value == null || value is DBNull) return string.Empty;
			if (value is string) return (string)value;
			if (nf != null && (IsNumber(value) || value is DateTime)) return nf.Format(value);
			IFormattable f = value as IFormattable;
			return f != null ? f.ToString(null, CultureInfo.CurrentCulture) : value.ToString();
		}

		internal static object Parse(string text, Type type, NumericFormatter nf)
		{
			if (type == null || type == typeof(string) || type == typeof(object)) return text ?? string.Empty;
			text = (text ?? string.Empty).Trim();
			if (nf != null) return nf.Parse(text, type);
			if (type == typeof(bool)) return bool.Parse(text);
			if (type == typeof(DateTime)) return DateTime.Parse(text, CultureInfo.CurrentCulture);
			return Convert.ChangeType(text, type, CultureInfo.CurrentCulture);
		}

		internal static Type TypeOf(FieldDataType dt)
		{
			switch (dt)
			{
				case FieldDataType.Double: return typeof(double);
				case FieldDataType.Int32: return typeof(int);
				case FieldDataType.Boolean: return typeof(bool);
				case FieldDataType.DateTime: return typeof(DateTime);
				case FieldDataType.String: return typeof(string);
				default: return null;
			}
		}

		/// <summary>Brings a primitive value to the type the field stores; other values pass unchanged.</summary>
		internal static object Coerce(object value, Type type)
		{
			if (value == null || type == null || type.IsInstanceOfType(value) || !(value is IConvertible)) return value;
			try
			{
				if (type == typeof(DateTime) && IsNumber(value)) return DateTime.FromOADate(Convert.ToDouble(value));
				if (type == typeof(double) && value is DateTime) return ((DateTime)value).ToOADate();
				if (value is string && type != typeof(string)) return Parse((string)value, type, null);
				return Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
			}
			catch (FormatException) { return value; }
			catch (InvalidCastException) { return value; }
			catch (OverflowException) { return value; }
		}

		internal static bool SameValue(object a, object b)
		{
			if (Equals(a, b)) return true;
			if (a == null || b == null) return false;
			if (IsNumber(a) && IsNumber(b)) return Convert.ToDouble(a) == Convert.ToDouble(b);
			if (a.GetType() == b.GetType() && !(a is IConvertible))
			{
				object na = Member(a, "Name"), nb = Member(b, "Name");
				return na != null && Equals(na, nb);
			}
			return false;
		}

		/// <summary>Reads a public property or field by name (null name = the object itself).</summary>
		internal static object Member(object item, string name)
		{
			if (item == null || string.IsNullOrEmpty(name)) return item;
			Type t = item.GetType();
			PropertyInfo p = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
			if (p != null && p.GetIndexParameters().Length == 0) return p.GetValue(item, null);
			FieldInfo f = t.GetField(name, BindingFlags.Public | BindingFlags.Instance);
			return f != null ? f.GetValue(item) : null;
		}

		internal static int Compare(object a, object b)
		{
			if (a == null || b == null) return a == null ? (b == null ? 0 : -1) : 1;
			if (IsNumber(a) && IsNumber(b)) return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
			double da, db;
			if (a is string && b is string && double.TryParse((string)a, NumberStyles.Any, CultureInfo.CurrentCulture, out da)
				&& double.TryParse((string)b, NumberStyles.Any, CultureInfo.CurrentCulture, out db)) return da.CompareTo(db);
			if (a is string || b is string) return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCultureIgnoreCase);
			if (a.GetType() == b.GetType() && a is IComparable) return ((IComparable)a).CompareTo(b);
			return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCultureIgnoreCase);
		}
	}

	/// <summary>Common part of every field definition: name, label, read-only rule, extra edit commands, and the
	/// positional access (position → element id through the editor model).</summary>
	public abstract class FieldDefinitionBase : IFieldDefinition, IPositioningFieldDefinition, INamable
	{
		private readonly IElementEditorModel m_owner;
		private readonly string m_name;
		private readonly CommandItemCollection m_commands = new CommandItemCollection();

		protected FieldDefinitionBase(IElementEditorModel editorModel, string name, string label)
		{
			m_owner = editorModel;
			m_name = name;
			Label = label ?? name;
		}

		public string Name { get { return m_name; } }
		public string Label { get; set; }
		public ReadOnlyDelegate ReadOnlyDelegate { get; set; }
		public CommandItemCollection ExtraEditCommands { get { return m_commands; } }
		public virtual NumericFormatter NumericFormatter { get { return null; } }

		internal IElementEditorModel OwnerModel { get { return m_owner; } }

		/// <summary>Element id at a position of the editor model; position −1 = the model's current element.</summary>
		protected int IdAt(int position)
		{
			if (m_owner == null) return -1;
			if (position < 0) return m_owner.ElementId;
			return position < m_owner.Count ? m_owner.ElementIdAt(position) : -1;
		}

		protected abstract object ReadValue(int id);
		protected abstract void WriteValue(int id, object value);
		protected virtual object ValueWithoutElement() { return null; }
		protected virtual Type ValueType(object current) { return current == null ? typeof(string) : current.GetType(); }
		protected virtual bool IsReadOnlyFor(int id) { return id < 0 || (ReadOnlyDelegate != null && ReadOnlyDelegate(this, id)); }
		protected virtual string TextOf(object value) { return ValueText.Format(value, NumericFormatter); }

		internal object ValueForId(int id) { return id < 0 ? ValueWithoutElement() : ReadValue(id); }

		public virtual object GetValueAt(int position) { return ValueForId(IdAt(position)); }

		public virtual void SetValueAt(int position, object value)
		{
			int id = IdAt(position);
			if (id >= 0) WriteValue(id, value);
		}

		public virtual string GetTextAt(int position) { return TextOf(GetValueAt(position)); }

		public virtual void SetTextAt(int position, string text)
		{
			SetValueAt(position, ValueText.Parse(text, ValueType(GetValueAt(position)), NumericFormatter));
		}

		public virtual bool IsReadOnlyAt(int position) { return IsReadOnlyFor(IdAt(position)); }

		/// <summary>Tells the editor model that a value of element <paramref name="id"/> was written.</summary>
		protected void NotifyWritten(int id)
		{
			IFieldDefinitionHost host = m_owner as IFieldDefinitionHost;
			if (host != null) host.NotifyValueWritten(this, id);
		}

		public override string ToString() { return Label; }
	}

	/// <summary>A field definition that can be bound to the editor model's current element.</summary>
	public abstract class BindingFieldDefinitionBase : FieldDefinitionBase, IBindingFieldDefinition
	{
		private readonly object m_default;
		private bool m_editing;
		private int m_editId = -1;
		private object m_editStart;

		protected BindingFieldDefinitionBase(IElementEditorModel editorModel, string name, string label, object defaultValue)
			: base(editorModel, name, label)
		{
			m_default = defaultValue;
		}

		public object DefaultValue { get { return m_default; } }
		public IElementEditorModel EditorModel { get { return OwnerModel; } }
		protected override object ValueWithoutElement() { return m_default; }

		public object Value
		{
			get { return GetValueAt(-1); }
			set { SetValueAt(-1, value); }
		}

		public string Text
		{
			get { return GetTextAt(-1); }
			set { SetTextAt(-1, value); }
		}

		public bool IsReadOnly { get { return IsReadOnlyAt(-1); } }

		/// <summary>Starts an edit of the bound element's value (remembers the value it started from).</summary>
		public void BeginEdit()
		{
			m_editing = true;
			m_editId = IdAt(-1);
			m_editStart = m_editId < 0 ? null : ReadValue(m_editId);
		}

		/// <summary>Ends the edit; if the value changed during it, the editor model is told once more.</summary>
		public void EndEdit()
		{
			if (!m_editing) return;
			m_editing = false;
			if (m_editId >= 0 && m_editId == IdAt(-1) && !ValueText.SameValue(m_editStart, ReadValue(m_editId))) NotifyWritten(m_editId);
			m_editStart = null;
			m_editId = -1;
		}
	}

	/// <summary>A field definition reading and writing a host field at element ids.</summary>
	public abstract class DomainFieldDefinitionBase : BindingFieldDefinitionBase, IDomainFieldDefinition
	{
		private readonly IField m_field;

		protected DomainFieldDefinitionBase(IElementEditorModel editorModel, IField field, string name, object defaultValue)
			: base(editorModel, name, field != null ? field.Label : name, defaultValue)
		{
			m_field = field;
		}

		/// <summary>The host field this definition presents.</summary>
		public IField Attribute { get { return m_field; } }

		public object GetValue(int id)
		{
			return id < 0 || m_field == null ? DefaultValue : m_field.GetValue(id);
		}

		/// <summary>Writes straight to the field and tells the editor model.</summary>
		public void SetValue(int id, object value)
		{
			IEditField ef = m_field as IEditField;
			if (ef == null || id < 0) return;
			ef.SetValue(id, ValueText.Coerce(value, StoredType()));
			NotifyWritten(id);
		}

		protected virtual Type StoredType() { return m_field == null ? null : ValueText.TypeOf(m_field.FieldDataType); }
		protected override object ReadValue(int id) { return GetValue(id); }
		protected override void WriteValue(int id, object value) { SetValue(id, value); }

		protected override Type ValueType(object current)
		{
			Type t = StoredType();
			return t ?? base.ValueType(current ?? DefaultValue);
		}

		protected override bool IsReadOnlyFor(int id)
		{
			return !(m_field is IEditField) || Name == "ElementID" || base.IsReadOnlyFor(id);
		}
	}

	public class DomainFieldDefinition : DomainFieldDefinitionBase
	{
		private bool m_supportsSetValues = true;

		public DomainFieldDefinition(IElementEditorModel editorModel, IField field, string name, object defaultValue)
			: base(editorModel, field, name, defaultValue) { }

		/// <summary>Whether a grid may set this field for many elements at once (global edit).</summary>
		public void SetSupportsSetValues(bool supports) { m_supportsSetValues = supports; }
	}

	public class ChoiceDomainFieldDefinition : DomainFieldDefinition, IChoiceFieldDefinition
	{
		public ChoiceDomainFieldDefinition(IElementEditorModel editorModel, IField field, string name, object defaultValue)
			: base(editorModel, field, name, defaultValue) { }

		public string ChoiceDisplayMember { get; set; }
		public string ChoiceValueMember { get; set; }
		public bool PickOnly { get; set; }
		public ChoicesDelegate ChoicesDelegate { get; set; }
		/// <summary>When true the choices delegate is also asked when no element is bound (id −1).</summary>
		public bool SupportsNoPositionChoicesDelegate { get; set; }
		public IList Choices { get; set; }

		public IList GetChoicesAt(int position)
		{
			int id = IdAt(position);
			IList result = null;
			if (ChoicesDelegate != null && (id >= 0 || SupportsNoPositionChoicesDelegate)) result = ChoicesDelegate(this, id);
			else if (Choices != null) result = Choices;
			return result ?? new ArrayList();
		}

		public object ChoiceValue(object choice) { return ValueText.Member(choice, ChoiceValueMember); }

		public string ChoiceText(object choice)
		{
			object d = ValueText.Member(choice, ChoiceDisplayMember);
			return d == null ? string.Empty : d.ToString();
		}

		public override string GetTextAt(int position)
		{
			object value = GetValueAt(position);
			foreach (object choice in GetChoicesAt(position))
			{
				if (ValueText.SameValue(ChoiceValue(choice), value)) return ChoiceText(choice);
			}
			return TextOf(value);
		}

		public override void SetTextAt(int position, string text)
		{
			foreach (object choice in GetChoicesAt(position))
			{
				if (string.Equals(ChoiceText(choice), text, StringComparison.CurrentCulture))
				{
					SetValueAt(position, ChoiceValue(choice));
					return;
				}
			}
			if (PickOnly) throw new FormatException("'" + text + "' is not one of the choices of " + Label + ".");
			base.SetTextAt(position, text);
		}
	}

	public class UnitizedDomainFieldDefinition : DomainFieldDefinition
	{
		private NumericFormatter m_formatter;

		public UnitizedDomainFieldDefinition(IElementEditorModel editorModel, IField field, string name, object defaultValue, NumericFormatter nf)
			: base(editorModel, field, name, defaultValue)
		{
			m_formatter = nf;
		}

		public override NumericFormatter NumericFormatter { get { return m_formatter; } }
		protected void ReplaceNumericFormatter(NumericFormatter nf) { m_formatter = nf; }
	}

	public class DomainDateTimeFieldDefinition : DomainFieldDefinition
	{
		private readonly NumericFormatter m_formatter = new DateTimeNumericFormatter();

		public DomainDateTimeFieldDefinition(IElementEditorModel editorModel, IField field, string name, object defaultValue)
			: base(editorModel, field, name, defaultValue) { }

		public override NumericFormatter NumericFormatter { get { return m_formatter; } }
		protected override Type StoredType() { return typeof(DateTime); }
	}

	/// <summary>A collection field: its value per element is an ICollectionFieldListManager, edited through a table
	/// editor model (EditorModel) whose Commit writes the collection back to the element.</summary>
	public class CollectionDomainFieldDefinition : DomainFieldDefinition
	{
		private readonly string m_collectionEditorModelName;
		private readonly Type m_collectionEditorType;
		private readonly NumericPresentationManager m_npm;
		private ITableEditorModel m_table;
		private int m_tableElementId = -1;

		public CollectionDomainFieldDefinition(string collectionEditorModelName, Type collectionEditorType, IElementEditorModel editorModel,
			NumericPresentationManager npm, IField collectionField, string name, object defaultValue)
			: base(editorModel, collectionField, name, defaultValue)
		{
			m_collectionEditorModelName = collectionEditorModelName;
			m_collectionEditorType = collectionEditorType;
			m_npm = npm;
			if (editorModel != null)
			{
				editorModel.PositionChanged += Owner_PositionChanged;
				editorModel.ItemsChanged += Owner_ItemsChanged;
			}
		}

		public event EventHandler EditorModelChanged;

		public NumericPresentationManager NumericPresentationManager { get { return m_npm; } }

		/// <summary>Table model of the current element's collection.</summary>
		public new ITableEditorModel EditorModel
		{
			get
			{
				int id = IdAt(-1);
				if (m_table != null && id == m_tableElementId) return m_table;
				DropTable();
				if (Attribute == null) return null;
				// With no element bound the table shows an empty collection that is never written back.
				object collection = id < 0 ? (Attribute is ICollectionField ? ((ICollectionField)Attribute).GetEmptyCollectionFieldListManager() : null) : Attribute.GetValue(id);
				if (collection == null) return null;
				m_table = NewTableEditorModelFor(collection);
				m_tableElementId = id;
				CollectionElementTableEditorModelBase cm = m_table as CollectionElementTableEditorModelBase;
				if (cm != null && id >= 0)
				{
					ICollectionFieldListManager cflm = cm.CollectionFieldListManager;
					cm.CommitAction = delegate { SetValue(id, cflm); };
				}
				return m_table;
			}
		}

		protected virtual ITableEditorModel NewTableEditorModelFor(object collection)
		{
			return (ITableEditorModel)Activator.CreateInstance(m_collectionEditorType,
				new object[] { (ICollectionFieldListManager)collection, m_collectionEditorModelName, m_npm });
		}

		/// <summary>Commits the table model of the current element's collection, if one is being edited.</summary>
		internal void CommitEditorModel()
		{
			if (m_table != null && m_tableElementId == IdAt(-1)) m_table.Commit();
		}

		/// <summary>Forgets the table model, so the next EditorModel read builds it again from the stored collection.</summary>
		public void ResetEditorModel()
		{
			if (m_table == null) return;
			DropTable();
			if (EditorModelChanged != null) EditorModelChanged(this, EventArgs.Empty);
		}

		private void DropTable()
		{
			ElementEditorModelBase old = m_table as ElementEditorModelBase;
			m_table = null;
			m_tableElementId = -1;
			if (old != null)
			{
				old.CommitAction = null;
				old.Dispose();
			}
		}

		private void Owner_PositionChanged(object sender, PositionEventArgs e)
		{
			if (m_table != null && IdAt(-1) != m_tableElementId) LeaveTable();
		}

		// Moving to another element writes back the collection edited for the one left (when it is still there).
		private void LeaveTable()
		{
			CollectionElementTableEditorModelBase left = m_table as CollectionElementTableEditorModelBase;
			int leftId = m_tableElementId;
			ResetEditorModel();
			ElementEditorModelBase owner = OwnerModel as ElementEditorModelBase;
			if (left != null && owner != null && owner.IndexOfElementId(leftId) >= 0) SetValue(leftId, left.CollectionFieldListManager);
		}

		private void Owner_ItemsChanged(object sender, ItemsChangedEventArgs e)
		{
			if (e.ChangeType == ItemChangeType.ChangeAll || e.ChangeType == ItemChangeType.ManagerReset)
				ResetEditorModel();
			else if (m_table != null && IdAt(-1) != m_tableElementId)
				LeaveTable();
		}
	}

	/// <summary>A read-only definition of a result field; the value comes from GetValueDelegate when set, else from GetFieldValue.</summary>
	public class ResultFieldDefinitionBase : BindingFieldDefinitionBase
	{
		private readonly IResultField m_resultField;
		private readonly IScenarioManager m_scenarioManager;

		public ResultFieldDefinitionBase(IElementEditorModel editorModel, IResultField resultField, IScenarioManager scenarioManager, string name, string label)
			: base(editorModel, name, label, null)
		{
			m_resultField = resultField;
			m_scenarioManager = scenarioManager;
		}

		public GetValueDelegate GetValueDelegate { get; set; }
		public IResultField ResultField { get { return m_resultField; } }
		public IScenarioManager ScenarioManager { get { return m_scenarioManager; } }
		public IResultField GetResultField() { return m_resultField; }

		/// <summary>Result of element <paramref name="id"/> in the active scenario.</summary>
		protected virtual object GetFieldValue(int id)
		{
			if (m_scenarioManager == null || m_resultField == null) return DefaultNullValue();
			int scenarioId = m_scenarioManager.ActiveScenarioID;
			IResultNonTimeVariantField nt = m_resultField as IResultNonTimeVariantField;
			if (nt == null || !m_resultField.HasResults(scenarioId)) return DefaultNullValue();
			return nt.GetValue(id, scenarioId);
		}

		protected virtual object DefaultNullValue() { return null; }
		protected override object ValueWithoutElement() { return DefaultNullValue(); }

		protected override object ReadValue(int id)
		{
			return GetValueDelegate != null ? GetValueDelegate(this, id) : GetFieldValue(id);
		}

		/// <summary>Results are computed, not edited: writes are ignored.</summary>
		protected override void WriteValue(int id, object value) { }
		protected override bool IsReadOnlyFor(int id) { return true; }
	}

	public class UnitizedResultNonTimeVariantFieldDefinitionBase : ResultFieldDefinitionBase
	{
		private readonly IResultNonTimeVariantField m_field;
		private readonly NumericFormatter m_formatter;
		private readonly FieldNumericConversionHandler m_conversion;

		public UnitizedResultNonTimeVariantFieldDefinitionBase(IElementEditorModel editorModel, IResultNonTimeVariantField resultField,
			IScenarioManager scenarioManager, NumericFormatter nf)
			: base(editorModel, resultField as IResultField, scenarioManager,
				resultField is IField ? ((IField)resultField).Name : null, resultField is IField ? ((IField)resultField).Label : null)
		{
			m_field = resultField;
			m_formatter = nf;
			m_conversion = new FieldNumericConversionHandler(() => m_formatter);
		}

		public IResultNonTimeVariantField ResultNonTimeVariantField { get { return m_field; } }
		public FieldNumericConversionHandler NumericConversionHandler { get { return m_conversion; } }
		public override NumericFormatter NumericFormatter { get { return m_formatter; } }
	}
}
