// Stand-in for the host application's framework: Syrofen.Domain field types and field classes (plain, alternative, result, collection, reference, enumerated). Plain in-memory replacement, not the real host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Syrofen.Support.Support;
using Syrofen.Support.Units;

namespace Syrofen.Domain
{
	/// <summary>Schema of one field (its field type): what IDomainField.FieldType and IResultRecordType.AddFieldType return.</summary>
	public class FieldTypeSpec : IFieldType, IResultFieldType
	{
		internal FieldTypeSpec(int id, string name, FieldDataType dataType)
		{
			Id = id;
			Name = name;
			Label = name;
			Notes = string.Empty;
			Category = string.Empty;
			DataType = dataType;
			NumericFormatterName = "general";
			Default = DefaultFor(dataType);
		}

		public int Id { get; private set; }
		public string Name { get; private set; }
		public string Label { get; set; }
		public string Notes { get; set; }
		public string Category { get; set; }
		public FieldDataType DataType { get; private set; }
		public string NumericFormatterName { get; set; }
		public bool IsTimeVariant { get; set; }
		public UnitConversionManager.UnitIndex Unit { get; private set; }

		public void StorageUnit(UnitConversionManager.UnitIndex unit)
		{
			Unit = unit;
		}

		internal object Default;
		internal IEnumeratedMember[] Members;
		internal string ReferenceTypeName;
		internal AlternativeTypeInfo AlternativeType;
		internal bool IsModeling;
		internal bool IsElementId;
		internal List<FieldTypeSpec> SubFields;
		internal IFieldStore Store;
		internal ResultStore Results;
		internal ResultRecordTypeInfo Record;

		internal static object DefaultFor(FieldDataType type)
		{
			switch (type)
			{
				case FieldDataType.Boolean: return false;
				case FieldDataType.Double: return 0.0;
				case FieldDataType.Int32: return 0;
				case FieldDataType.String: return string.Empty;
				default: return null;
			}
		}

		internal object Coerce(object value, DomainDataSet dataSet)
		{
			if (value is DBNull) value = null;
			switch (DataType)
			{
				case FieldDataType.Collection:
					CollectionFieldListManager list = value as CollectionFieldListManager;
					return list != null ? list.Clone() : new CollectionFieldListManager(this, dataSet);
				case FieldDataType.Boolean: return value == null ? false : Convert.ToBoolean(value, CultureInfo.InvariantCulture);
				case FieldDataType.Double: return value == null ? double.NaN : Convert.ToDouble(value, CultureInfo.InvariantCulture);
				case FieldDataType.Int32: return value == null ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
				case FieldDataType.String: return value == null ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
				case FieldDataType.DateTime:
					if (value == null || value is DateTime) return value;
					if (value is double) return DateTime.FromOADate((double)value);
					if (value is string) return DateTime.Parse((string)value, CultureInfo.CurrentCulture);
					return Convert.ToDateTime(value, CultureInfo.InvariantCulture);
				default: return value;
			}
		}

		internal object NewDefault(DomainDataSet dataSet)
		{
			return DataType == FieldDataType.Collection ? new CollectionFieldListManager(this, dataSet) : Default;
		}

		public override string ToString()
		{
			return Name;
		}
	}

	internal class EnumeratedMember : IEnumeratedMember
	{
		public EnumeratedMember(object value, string label)
		{
			EnumerationValue = value;
			Label = label;
		}

		public object EnumerationValue { get; private set; }
		public string Label { get; private set; }

		public override string ToString()
		{
			return Label;
		}
	}

	/// <summary>Where a non-result field keeps its values.</summary>
	internal interface IFieldStore
	{
		object Read(int id, int alternativeId);
		void Write(int id, object value, int alternativeId);
		IEnumerable<int> Keys();
		object Capture(int id);
		void Restore(int id, object snapshot);
		void Remove(int id);
	}

	/// <summary>One value per element of a manager.</summary>
	internal class ElementStore : IFieldStore
	{
		private readonly FieldTypeSpec m_spec;
		private readonly ElementManagerBase m_manager;
		private readonly Dictionary<int, object> m_values = new Dictionary<int, object>();

		public ElementStore(FieldTypeSpec spec, ElementManagerBase manager)
		{
			m_spec = spec;
			m_manager = manager;
		}

		public object Read(int id, int alternativeId)
		{
			if (m_spec.IsElementId) return id;
			object value;
			if (!m_values.TryGetValue(id, out value)) return m_spec.NewDefault(m_manager.DataSet);
			CollectionFieldListManager list = value as CollectionFieldListManager;
			return list != null ? list.Clone() : value;
		}

		public void Write(int id, object value, int alternativeId)
		{
			if (!m_spec.IsElementId) m_values[id] = m_spec.Coerce(value, m_manager.DataSet);
		}

		public IEnumerable<int> Keys() { return m_manager.ElementIDs(); }
		public object Capture(int id) { return m_values.ContainsKey(id) ? Read(id, 0) : null; }
		public void Restore(int id, object snapshot) { if (snapshot != null) Write(id, snapshot, 0); else m_values.Remove(id); }
		public void Remove(int id) { m_values.Remove(id); }
	}

	/// <summary>One value per alternative and element.</summary>
	internal class AlternativeStore : IFieldStore
	{
		private readonly FieldTypeSpec m_spec;
		private readonly ElementManagerBase m_manager;
		private readonly Dictionary<int, Dictionary<int, object>> m_values = new Dictionary<int, Dictionary<int, object>>();

		public AlternativeStore(FieldTypeSpec spec, ElementManagerBase manager)
		{
			m_spec = spec;
			m_manager = manager;
		}

		public object Read(int id, int alternativeId)
		{
			Dictionary<int, object> alt;
			object value;
			if (m_values.TryGetValue(alternativeId, out alt) && alt.TryGetValue(id, out value)) return value;
			return m_spec.NewDefault(m_manager.DataSet);
		}

		public void Write(int id, object value, int alternativeId)
		{
			Dictionary<int, object> alt;
			if (!m_values.TryGetValue(alternativeId, out alt)) m_values[alternativeId] = alt = new Dictionary<int, object>();
			alt[id] = m_spec.Coerce(value, m_manager.DataSet);
		}

		public IEnumerable<int> Keys() { return m_manager.ElementIDs(); }

		public object Capture(int id)
		{
			Dictionary<int, object> snapshot = new Dictionary<int, object>();
			foreach (var alt in m_values)
				if (alt.Value.ContainsKey(id)) snapshot[alt.Key] = alt.Value[id];
			return snapshot;
		}

		public void Restore(int id, object snapshot)
		{
			Remove(id);
			foreach (var entry in (Dictionary<int, object>)snapshot) Write(id, entry.Value, entry.Key);
		}

		public void Remove(int id)
		{
			foreach (var alt in m_values.Values) alt.Remove(id);
		}

		public void CopyAlternative(int fromAlternativeId, int toAlternativeId)
		{
			Dictionary<int, object> from;
			if (m_values.TryGetValue(fromAlternativeId, out from)) m_values[toAlternativeId] = new Dictionary<int, object>(from);
		}
	}

	/// <summary>One value per collection row (keyed by row index).</summary>
	internal class RowStore : IFieldStore
	{
		private readonly CollectionFieldListManager m_list;
		private readonly int m_column;

		public RowStore(CollectionFieldListManager list, int column)
		{
			m_list = list;
			m_column = column;
		}

		public object Read(int id, int alternativeId) { return m_list.Read(id, m_column); }
		public void Write(int id, object value, int alternativeId) { m_list.Write(id, m_column, value); }
		public IEnumerable<int> Keys() { return Enumerable.Range(0, m_list.Count); }
		public object Capture(int id) { return Read(id, 0); }
		public void Restore(int id, object snapshot) { Write(id, snapshot, 0); }
		public void Remove(int id) { m_list.RemoveAt(id); }
	}

	/// <summary>Result values: one per scenario and element (or segment index for scenario-level records).</summary>
	internal class ResultStore
	{
		public readonly Dictionary<int, Dictionary<int, object>> Values = new Dictionary<int, Dictionary<int, object>>();
		public readonly HashSet<int> Scenarios = new HashSet<int>();
	}

	/// <summary>The rows of one collection field value; sub-fields are keyed by row index 0..Count-1.</summary>
	public class CollectionFieldListManager : ICollectionFieldListManager
	{
		private readonly FieldTypeSpec m_spec;
		private readonly DomainDataSet m_dataSet;
		private readonly List<object[]> m_rows = new List<object[]>();

		internal CollectionFieldListManager(FieldTypeSpec spec, DomainDataSet dataSet)
		{
			m_spec = spec;
			m_dataSet = dataSet;
		}

		public IField Field(string name)
		{
			int column = m_spec.SubFields.FindIndex(s => s.Name == name);
			if (column < 0) return null;
			return DataField.Create(m_spec.SubFields[column], m_dataSet, new RowStore(this, column));
		}

		public int Add()
		{
			object[] row = new object[m_spec.SubFields.Count];
			for (int i = 0; i < row.Length; i++) row[i] = m_spec.SubFields[i].NewDefault(m_dataSet);
			m_rows.Add(row);
			return m_rows.Count - 1;
		}

		public HmIDCollection SelectElementIDs(SortContextCollection sort, FilterContextCollection filter)
		{
			IEnumerable<int> rows = Enumerable.Range(0, m_rows.Count).Where(i => filter == null || filter.Matches(i));
			return new HmIDCollection(rows);
		}

		public int Count
		{
			get { return m_rows.Count; }
		}

		public void RemoveAt(int index)
		{
			m_rows.RemoveAt(index);
		}

		internal object Read(int row, int column)
		{
			if (row < 0 || row >= m_rows.Count) return m_spec.SubFields[column].NewDefault(m_dataSet);
			return m_rows[row][column];
		}

		internal void Write(int row, int column, object value)
		{
			while (row >= m_rows.Count) Add();
			m_rows[row][column] = m_spec.SubFields[column].Coerce(value, m_dataSet);
		}

		internal CollectionFieldListManager Clone()
		{
			CollectionFieldListManager copy = new CollectionFieldListManager(m_spec, m_dataSet);
			foreach (object[] row in m_rows) copy.m_rows.Add((object[])row.Clone());
			return copy;
		}
	}

	/// <summary>A field object: a view on a field type's values. Alternative views may pin an alternative.</summary>
	public abstract class DataField : IDomainField
	{
		internal readonly FieldTypeSpec Spec;
		internal readonly DomainDataSet DataSet;
		private UnitConversionManager.UnitIndex m_workingUnit;

		internal DataField(FieldTypeSpec spec, DomainDataSet dataSet)
		{
			Spec = spec;
			DataSet = dataSet;
			m_workingUnit = spec.Unit;
		}

		internal static DataField Create(FieldTypeSpec spec, DomainDataSet dataSet, IFieldStore store)
		{
			store = store ?? spec.Store;
			bool numeric = spec.DataType == FieldDataType.Double;
			if (spec.Results != null) return numeric ? new UnitizedResultField(spec, dataSet) : new ResultField(spec, dataSet);
			if (spec.DataType == FieldDataType.Collection) return new CollectionDataField(spec, dataSet, store);
			if (spec.AlternativeType != null)
			{
				if (spec.Members != null) return new EnumeratedAlternativeField(spec, dataSet, store);
				if (spec.ReferenceTypeName != null) return new ReferenceAlternativeField(spec, dataSet, store);
				return numeric ? new UnitizedAlternativeField(spec, dataSet, store) : new AlternativeDataField(spec, dataSet, store);
			}
			if (spec.IsModeling) return new ModelingDataField(spec, dataSet, store);
			if (spec.Members != null) return new EnumeratedDataField(spec, dataSet, store);
			if (spec.ReferenceTypeName != null) return new ReferenceDataField(spec, dataSet, store);
			return numeric ? new UnitizedDataField(spec, dataSet, store) : new PlainDataField(spec, dataSet, store);
		}

		public abstract object GetValue(int id);
		protected abstract IEnumerable<int> Keys();

		public IDictionary GetValues()
		{
			return GetValues(new HmIDCollection(Keys()));
		}

		public IDictionary GetValues(HmIDCollection ids)
		{
			HmIDToObjectHashtable table = new HmIDToObjectHashtable();
			foreach (int id in ids) table[id] = GetValue(id);
			return table;
		}

		public int Id { get { return Spec.Id; } }
		public string Label { get { return Spec.Label; } set { Spec.Label = value; } }
		public string Name { get { return Spec.Name; } }
		public string Notes { get { return Spec.Notes; } set { Spec.Notes = value; } }
		public string Category { get { return Spec.Category; } set { Spec.Category = value; } }
		public FieldDataType FieldDataType { get { return Spec.DataType; } }
		public IFieldType FieldType { get { return Spec; } }

		public Array GetUniqueValues()
		{
			List<object> values = new List<object>();
			foreach (object value in GetValues().Values)
			{
				if (value == null || (value is double && double.IsNaN((double)value))) continue;
				if (!values.Any(v => ValueComparer.Compare(v, value) == 0)) values.Add(value);
			}
			values.Sort(ValueComparer.Compare);
			return values.ToArray();
		}

		// IUnitizedField (declared by the unitized leaves)
		public UnitConversionManager.UnitIndex StorageUnitIndex { get { return Spec.Unit; } }
		public UnitConversionManager.UnitIndex WorkingUnitIndex { get { return m_workingUnit; } set { m_workingUnit = value; } }

		public double GetDoubleValue(int id)
		{
			return ToDouble(GetValue(id));
		}

		internal static double ToDouble(object value)
		{
			if (value == null) return double.NaN;
			if (value is DateTime) return ((DateTime)value).ToOADate();
			try { return Convert.ToDouble(value, CultureInfo.InvariantCulture); }
			catch (FormatException) { return double.NaN; }
			catch (InvalidCastException) { return double.NaN; }
		}

		// IEnumeratedField / IReferenceField (declared by those leaves)
		public IEnumeratedMember[] GetEnumeratedMembers()
		{
			return Spec.Members == null ? new IEnumeratedMember[0] : (IEnumeratedMember[])Spec.Members.Clone();
		}

		public IModelingElementManager ReferencedElementManager
		{
			get { return DataSet.ManagerByName(Spec.ReferenceTypeName); }
		}

		public override string ToString()
		{
			return Label;
		}
	}

	/// <summary>Editable field over a store (element values, alternative values or collection rows).</summary>
	internal class PlainDataField : DataField, IEditField
	{
		protected readonly IFieldStore Store;

		public PlainDataField(FieldTypeSpec spec, DomainDataSet dataSet, IFieldStore store) : base(spec, dataSet)
		{
			Store = store;
		}

		protected virtual int AlternativeToUse { get { return 0; } }

		public override object GetValue(int id) { return Store.Read(id, AlternativeToUse); }
		protected override IEnumerable<int> Keys() { return Store.Keys(); }
		public object DefaultValue { get { return Spec.NewDefault(DataSet); } }
		public void SetValue(int id, object value) { Store.Write(id, value, AlternativeToUse); }

		public void SetValues(SetValuesOperation operation, object value)
		{
			foreach (int id in new List<int>(Keys())) SetValue(id, value);
		}
	}

	internal class UnitizedDataField : PlainDataField, IUnitizedField
	{
		public UnitizedDataField(FieldTypeSpec spec, DomainDataSet dataSet, IFieldStore store) : base(spec, dataSet, store) { }
	}

	internal class EnumeratedDataField : PlainDataField, IEnumeratedField
	{
		public EnumeratedDataField(FieldTypeSpec spec, DomainDataSet dataSet, IFieldStore store) : base(spec, dataSet, store) { }
	}

	internal class ReferenceDataField : PlainDataField, IReferenceField
	{
		public ReferenceDataField(FieldTypeSpec spec, DomainDataSet dataSet, IFieldStore store) : base(spec, dataSet, store) { }
	}

	internal class ModelingDataField : PlainDataField, IModelingElementField
	{
		public ModelingDataField(FieldTypeSpec spec, DomainDataSet dataSet, IFieldStore store) : base(spec, dataSet, store) { }
	}

	internal class CollectionDataField : PlainDataField, ICollectionField
	{
		public CollectionDataField(FieldTypeSpec spec, DomainDataSet dataSet, IFieldStore store) : base(spec, dataSet, store) { }

		public ICollectionFieldListManager GetEmptyCollectionFieldListManager()
		{
			return new CollectionFieldListManager(Spec, DataSet);
		}
	}

	internal class AlternativeDataField : PlainDataField, IDomainElementField, IAlternativeField
	{
		public AlternativeDataField(FieldTypeSpec spec, DomainDataSet dataSet, IFieldStore store) : base(spec, dataSet, store) { }

		public int ActiveAlternativeID { get; set; }
		public AlternativeTypeInfo AlternativeType { get { return Spec.AlternativeType; } }

		protected override int AlternativeToUse
		{
			get { return ActiveAlternativeID != 0 ? ActiveAlternativeID : DataSet.ActiveAlternativeID(Spec.AlternativeType.Id); }
		}
	}

	internal class UnitizedAlternativeField : AlternativeDataField, IUnitizedField
	{
		public UnitizedAlternativeField(FieldTypeSpec spec, DomainDataSet dataSet, IFieldStore store) : base(spec, dataSet, store) { }
	}

	internal class EnumeratedAlternativeField : AlternativeDataField, IEnumeratedField
	{
		public EnumeratedAlternativeField(FieldTypeSpec spec, DomainDataSet dataSet, IFieldStore store) : base(spec, dataSet, store) { }
	}

	internal class ReferenceAlternativeField : AlternativeDataField, IReferenceField
	{
		public ReferenceAlternativeField(FieldTypeSpec spec, DomainDataSet dataSet, IFieldStore store) : base(spec, dataSet, store) { }
	}

	/// <summary>A result field: a value per scenario and element. Writing any value makes HasResults(scenario) true.</summary>
	public class ResultField : DataField, IResultNonTimeVariantField, IResultFieldStatistics, IFieldStatistics
	{
		internal ResultField(FieldTypeSpec spec, DomainDataSet dataSet) : base(spec, dataSet) { }

		private ResultStore Store { get { return Spec.Results; } }

		public string ResultRecordTypeName { get { return Spec.Record.Name; } }

		public bool HasResults(int scenarioId)
		{
			return Store.Scenarios.Contains(scenarioId);
		}

		public void SetResult(int elementId, int scenarioId, object value)
		{
			Dictionary<int, object> values;
			if (!Store.Values.TryGetValue(scenarioId, out values)) Store.Values[scenarioId] = values = new Dictionary<int, object>();
			values[elementId] = Spec.Coerce(value, DataSet);
			Store.Scenarios.Add(scenarioId);
		}

		public void ClearResults(int scenarioId)
		{
			Store.Values.Remove(scenarioId);
			Store.Scenarios.Remove(scenarioId);
		}

		internal void MarkHasResults(int scenarioId)
		{
			Store.Scenarios.Add(scenarioId);
		}

		public object GetValue(int elementId, int scenarioId)
		{
			Dictionary<int, object> values;
			object value;
			if (Store.Values.TryGetValue(scenarioId, out values) && values.TryGetValue(elementId, out value)) return value;
			return Spec.DataType == FieldDataType.Double ? double.NaN : Spec.Default;
		}

		public override object GetValue(int id)
		{
			return GetValue(id, DataSet.ActiveScenarioID);
		}

		protected override IEnumerable<int> Keys()
		{
			Dictionary<int, object> values;
			if (!Store.Values.TryGetValue(DataSet.ActiveScenarioID, out values)) return new int[0];
			return values.Keys.OrderBy(k => k).ToList();
		}

		public double[] GetStatistics(StatisticType[] statistics)
		{
			return GetStatistics(DataSet.ActiveScenarioID, null, statistics, null);
		}

		public double[] GetStatistics(int scenarioId, HmIDCollection elementTypeIds, StatisticType[] statistics, HmIDCollection elementIds)
		{
			return Compute(Sample(scenarioId, elementTypeIds, elementIds), statistics);
		}

		/// <summary>Quick estimate: the statistics over every other element (so within the exact range).</summary>
		public double[] GetStatisticsEstimate(int scenarioId, HmIDCollection elementTypeIds, StatisticType[] statistics, HmIDCollection elementIds)
		{
			List<double> all = Sample(scenarioId, elementTypeIds, elementIds);
			return Compute(all.Where((v, i) => i % 2 == 0).ToList(), statistics);
		}

		private List<double> Sample(int scenarioId, HmIDCollection elementTypeIds, HmIDCollection elementIds)
		{
			List<double> result = new List<double>();
			Dictionary<int, object> values;
			if (!Store.Values.TryGetValue(scenarioId, out values)) return result;
			foreach (int id in values.Keys.OrderBy(k => k))
			{
				if (elementIds != null && !elementIds.Contains(id)) continue;
				if (elementTypeIds != null && !elementTypeIds.Contains(Spec.Record.ElementTypeId) && !elementTypeIds.Contains(DataSet.ElementTypeOf(id))) continue;
				double d = ToDouble(values[id]);
				if (!double.IsNaN(d)) result.Add(d);
			}
			return result;
		}

		private static double[] Compute(List<double> values, StatisticType[] statistics)
		{
			double[] result = new double[statistics.Length];
			for (int i = 0; i < statistics.Length; i++)
			{
				if (values.Count == 0) result[i] = double.NaN;
				else result[i] = statistics[i] == StatisticType.Minimum ? values.Min() : values.Max();
			}
			return result;
		}
	}

	internal class UnitizedResultField : ResultField, IUnitizedField
	{
		public UnitizedResultField(FieldTypeSpec spec, DomainDataSet dataSet) : base(spec, dataSet) { }
	}
}
