// Stand-in for the host application's framework: Syrofen.Mapping.Adapting (unitized field definition whose formatter and data type can change). Plain in-memory replacement, not the real host.
using System;
using System.Globalization;
using Syrofen.Framework.Adapting;
using Syrofen.Support.Support;
using Syrofen.Support.Units;

namespace Syrofen.Mapping.Adapting
{
	public class DynamicUnitizedDomainFieldDefinition : UnitizedDomainFieldDefinition
	{
		private readonly FieldNumericConversionHandler m_conversion;
		private FieldDataType? m_dataType;

		public DynamicUnitizedDomainFieldDefinition(IElementEditorModel editorModel, IField field, string name, object defaultValue, NumericFormatter nf)
			: base(editorModel, field, name, defaultValue, nf)
		{
			m_conversion = new FieldNumericConversionHandler(() => NumericFormatter);
		}

		/// <summary>Storage ⇄ view conversion (storage and display units are the same: factor 1).</summary>
		public FieldNumericConversionHandler NumericConversionHandler { get { return m_conversion; } }

		/// <summary>Data type of the presented values: the one set by SetFieldDataType, else the field's.</summary>
		public virtual FieldDataType FieldDataType
		{
			get { return m_dataType ?? (Attribute != null ? Attribute.FieldDataType : FieldDataType.Double); }
		}

		public void SetNumericFormatter(NumericFormatter nf) { ReplaceNumericFormatter(nf); }
		public void SetFieldDataType(FieldDataType dataType) { m_dataType = dataType; }

		private bool DateView { get { return m_dataType == FieldDataType.DateTime; } }

		/// <summary>When the data type was set to a date, values read as date text (storage stays OLE-automation doubles).</summary>
		protected override object ReadValue(int id)
		{
			object v = base.ReadValue(id);
			if (DateView && (v is double || v is DateTime)) return (NumericFormatter as DateTimeNumericFormatter ?? new DateTimeNumericFormatter()).Format(v);
			return v;
		}

		protected override void WriteValue(int id, object value)
		{
			DateTime date;
			if (DateView && value is string && DateTime.TryParse((string)value, CultureInfo.CurrentCulture, DateTimeStyles.None, out date)) value = date.ToOADate();
			base.WriteValue(id, value);
		}

		protected override Type StoredType()
		{
			Type t = Attribute != null ? ValueTypeOf(Attribute.FieldDataType) : null;
			return t ?? typeof(double);
		}

		private static Type ValueTypeOf(FieldDataType dt)
		{
			switch (dt)
			{
				case FieldDataType.Int32: return typeof(int);
				case FieldDataType.String: return typeof(string);
				case FieldDataType.Boolean: return typeof(bool);
				default: return typeof(double);
			}
		}
	}
}
