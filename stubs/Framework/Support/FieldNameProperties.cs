// Stand-in for the host application's framework: field-name properties (which field of which kind an element
// refers to). Plain in-memory replacement, not the real host.
using Syrofen.Domain;
using Syrofen.Support.Support;

namespace Syrofen.Framework.Support
{
	public enum FieldType
	{
		DomainElementField,
		ResultField,
		FieldDefinition,
		DomainElement = DomainElementField,
		Result = ResultField
	}

	public class FieldNameProperties
	{
		private readonly string m_name;
		private readonly string m_label;
		private readonly FieldType m_fieldType;

		protected FieldNameProperties(string name, string label, FieldType fieldType)
		{
			m_name = name ?? string.Empty;
			m_label = label ?? m_name;
			m_fieldType = fieldType;
		}

		public string Name
		{
			get { return m_name; }
		}

		public string Label
		{
			get { return m_label; }
		}

		public FieldType FieldType
		{
			get { return m_fieldType; }
		}

		public override string ToString()
		{
			return m_label;
		}

		public override bool Equals(object obj)
		{
			FieldNameProperties other = obj as FieldNameProperties;
			return other != null && other.m_name == m_name;
		}

		public override int GetHashCode()
		{
			return m_name.GetHashCode();
		}

		internal static string NameOf(IField field)
		{
			return field == null ? null : field.Name;
		}

		internal static string LabelOf(IField field)
		{
			return field == null ? null : field.Label;
		}
	}

	public class DomainElementFieldNameProperties : FieldNameProperties
	{
		private readonly string m_alternativeTypeName;

		public DomainElementFieldNameProperties(IDomainElementField field)
			: base(NameOf(field), LabelOf(field), FieldType.DomainElementField)
		{
			m_alternativeTypeName = field == null || field.AlternativeType == null ? string.Empty : field.AlternativeType.Name;
		}

		public string AlternativeTypeName
		{
			get { return m_alternativeTypeName; }
		}
	}

	public class ResultFieldNameProperties : FieldNameProperties
	{
		private readonly string m_recordTypeName;

		public ResultFieldNameProperties(IResultField field)
			: base(NameOf(field), LabelOf(field), FieldType.ResultField)
		{
			m_recordTypeName = field == null ? string.Empty : field.ResultRecordTypeName;
		}

		public string RecordTypeName
		{
			get { return m_recordTypeName; }
		}
	}

	public class ModelingElementFieldNameProperties : FieldNameProperties
	{
		public ModelingElementFieldNameProperties(IField field)
			: base(NameOf(field), LabelOf(field), FieldType.FieldDefinition)
		{
		}
	}

	public class GenericFieldNameProperties : FieldNameProperties
	{
		public GenericFieldNameProperties(string name, string label, FieldDataType type)
			: base(name, label, FieldType.FieldDefinition)
		{
		}
	}
}
