// Stand-in for the host application's framework: Syrofen.Domain.ModelingObjects (ReferenceField) and .DomainEdit. Plain in-memory replacement, not the real host.
using System;
using System.Collections;
using System.Globalization;
using Syrofen.Support.Support;

namespace Syrofen.Domain.ModelingObjects
{
	/// <summary>Reads and writes an element-id field as int (0 when there is no value).</summary>
	public class ReferenceField : IEditField
	{
		private readonly IEditField m_field;

		public ReferenceField(IEditField field)
		{
			m_field = field;
		}

		private static int ToId(object value)
		{
			if (value == null || value is DBNull) return 0;
			try { return Convert.ToInt32(value, CultureInfo.InvariantCulture); }
			catch (FormatException) { return 0; }
			catch (InvalidCastException) { return 0; }
		}

		public object GetValue(int id) { return ToId(m_field.GetValue(id)); }

		public IDictionary GetValues(HmIDCollection ids)
		{
			return ToIds(m_field.GetValues(ids));
		}

		public IDictionary GetValues()
		{
			return ToIds(m_field.GetValues());
		}

		private static HmIDToObjectHashtable ToIds(IDictionary values)
		{
			HmIDToObjectHashtable table = new HmIDToObjectHashtable();
			foreach (DictionaryEntry entry in values) table[entry.Key] = ToId(entry.Value);
			return table;
		}

		public int Id { get { return m_field.Id; } }
		public string Label { get { return m_field.Label; } set { m_field.Label = value; } }
		public string Name { get { return m_field.Name; } }
		public string Notes { get { return m_field.Notes; } set { m_field.Notes = value; } }
		public string Category { get { return m_field.Category; } set { m_field.Category = value; } }
		public FieldDataType FieldDataType { get { return m_field.FieldDataType; } }
		public object DefaultValue { get { return ToId(m_field.DefaultValue); } }
		public void SetValue(int id, object value) { m_field.SetValue(id, ToId(value)); }
		public void SetValues(SetValuesOperation operation, object value) { m_field.SetValues(operation, ToId(value)); }
	}
}

namespace Syrofen.Domain.ModelingObjects.DomainEdit
{
	internal static class NamespacePlaceholder { }
}
