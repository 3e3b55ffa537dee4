// Stand-in for the host application's framework: Syrofen.Domain interfaces, enums and small collections. Plain in-memory replacement, not the real host.
using System;
using System.Collections;
using System.Collections.Generic;
using Syrofen.Support.Support;
using Syrofen.Support.Units;

namespace Syrofen.Domain
{
	public interface IModelingElementManager
	{
		IDomainDataSet DomainDataSet { get; }
		IField ModelingElementField(string name);
		HmIDCollection SelectElementIDs(SortContextCollection sort, FilterContextCollection filter);
		int ElementTypeID { get; }
		HmIDCollection ElementIDs();
		object Element(int id);
		int Add();
		void Delete(int id);
		int Copy(int id);
		bool Exists(int id);
		object CaptureElement(int id);
		void RestoreElement(object snapshot);
	}

	public interface ISupportElementManager : IModelingElementManager
	{
		int SupportElementTypeID { get; }
		IField SupportElementField(string fieldName);
	}

	public interface IDomainElementManager : IModelingElementManager
	{
		IField DomainElementField(string fieldName, string alternativeTypeName);
		IField ResultField(string fieldName, string resultRecordTypeName);
		FieldCollection SupportedFields();
		FieldCollection SupportedResultFields();
	}

	public interface IScenarioManager : IModelingElementManager
	{
		int ActiveScenarioID { get; set; }
		IField ResultField(string fieldName, string numericalEngineName);
	}

	public interface INumericalEngine
	{
		IResultDataConnection ResultDataConnection { get; }
	}

	public interface IDomainDataSet
	{
		ISupportElementManager SupportElementManager(string elementTypeName);
		IDomainElementManager DomainElementManager(int elementTypeId);
		INumericalEngine NumericalEngine(string name);
		bool Exists(int id);
		IDomainDataSetType DomainDataSetType();
		IScenarioManager ScenarioManager { get; }
		SelectionSetManager SelectionSetManager { get; }
		FieldManager FieldManager { get; }
	}

	public interface IDomainDataSetType
	{
		INumericalEngineType NumericalEngineType(string name);
		IResultRecordType ResultRecordType(string name);
		DataSourceBase DataSource { get; }
		IDomainElementType DomainElementType(int id);
	}

	public interface IDomainElementType
	{
		void AddResultFieldType(int resultFieldTypeId);
	}

	public interface INumericalEngineType
	{
		void AddResultFieldType(int resultFieldTypeId);
	}

	public interface IResultRecordType
	{
		bool FieldTypeExists(string fieldName);
		IResultFieldType AddFieldType(string fieldName, FieldDataType dataType);
		IResultFieldType FieldType(string fieldName);
		void DeleteFieldType(int id);
	}

	public interface IResultFieldType
	{
		string Category { set; }
		bool IsTimeVariant { set; }
		string Label { set; }
		string NumericFormatterName { set; }
		int Id { get; }
		void StorageUnit(UnitConversionManager.UnitIndex unit);
	}

	public interface IResultDataConnection
	{
		bool IsActive(int scenarioId);
		void Open(int scenarioId);
	}

	public interface ICollectionFieldListManager
	{
		IField Field(string name);
		int Add();
		HmIDCollection SelectElementIDs(SortContextCollection sort, FilterContextCollection filter);
		/// <summary>Number of rows; rows are keyed by index 0..Count-1.</summary>
		int Count { get; }
		/// <summary>Removes a row; the following rows move up one index.</summary>
		void RemoveAt(int index);
	}

	public interface ICollectionField : IField
	{
		ICollectionFieldListManager GetEmptyCollectionFieldListManager();
	}

	public interface IDomainField : IField
	{
		IFieldType FieldType { get; }
		Array GetUniqueValues();
	}

	public interface IUnitizedField : IField
	{
		UnitConversionManager.UnitIndex StorageUnitIndex { get; }
		double GetDoubleValue(int id);
		UnitConversionManager.UnitIndex WorkingUnitIndex { get; set; }
	}

	public interface IEnumeratedField : IField
	{
		IEnumeratedMember[] GetEnumeratedMembers();
	}

	public interface IEnumeratedMember
	{
		object EnumerationValue { get; }
		string Label { get; }
	}

	public interface IReferenceField : IField
	{
		IModelingElementManager ReferencedElementManager { get; }
	}

	public interface IFieldType
	{
		string NumericFormatterName { get; }
	}

	public interface IDomainElementField : IField
	{
		AlternativeTypeInfo AlternativeType { get; }
	}

	public interface IModelingElementField : IField
	{
	}

	public interface IAlternativeField : IField
	{
		/// <summary>0 = follow the active scenario's alternative.</summary>
		int ActiveAlternativeID { set; }
		AlternativeTypeInfo AlternativeType { get; }
	}

	public interface IResultField : IField
	{
		bool HasResults(int scenarioId);
		string ResultRecordTypeName { get; }
	}

	public interface IResultNonTimeVariantField : IResultField
	{
		object GetValue(int elementId, int scenarioId);
	}

	public interface IResultTimeVariantField : IResultField
	{
		object GetValue(int elementId, int scenarioId, int timeStep);
	}

	public interface IFieldStatistics
	{
		double[] GetStatistics(StatisticType[] statistics);
	}

	public interface IResultFieldStatistics
	{
		/// <summary>elementTypeIds: element types whose elements count (null = all); elementIds: restrict to these (null = all).</summary>
		double[] GetStatistics(int scenarioId, HmIDCollection elementTypeIds, StatisticType[] statistics, HmIDCollection elementIds);
		double[] GetStatisticsEstimate(int scenarioId, HmIDCollection elementTypeIds, StatisticType[] statistics, HmIDCollection elementIds);
	}

	public interface IScenario
	{
		int AlternativeID(string alternativeTypeName);
		int AlternativeID(int alternativeTypeId);
		int ActiveTimeStep { get; }
	}

	/// <summary>An alternative type (e.g. "Physical"): what IDomainElementField.AlternativeType returns.</summary>
	public class AlternativeTypeInfo
	{
		internal AlternativeTypeInfo(int id, string name)
		{
			Id = id;
			Name = name;
		}

		public int Id { get; private set; }
		public string Name { get; private set; }

		public override string ToString()
		{
			return Name;
		}
	}

	public enum StatisticType
	{
		Minimum,
		Maximum,
		Min = Minimum,
		Max = Maximum,
	}

	public enum ModelingElementType
	{
		Scenario = 2,
		Alternative = 3,
		SelectionSet = 4,
		Pipe = 69,
		dmetModelingPipe = Pipe,
	}

	public enum DomainElementType
	{
		IdahoPipe = 69,
		Zone = 70,
		AspectSummary = 150,
	}

	public enum ModelingElementField
	{
		ElementID,
		Label,
	}

	public enum AlternativeType
	{
		Physical,
		HMIActiveTopology,
	}

	public enum ResultRecordType
	{
		IdahoPipeLengthResults,
		MainScoreResults,
	}

	public enum NumericalEngineType
	{
		EpaNetEngine,
		MainScoreNumericalEngine,
	}

	public enum FlexTableContentType
	{
		MainScorePipeResults = 1149,
	}

	public enum ElementIdentifierFormat
	{
		Label,
		Alias,
		ElementID,
	}

	public enum ComparisonOperator
	{
		EqualTo,
		GreaterThan,
	}

	public class FieldCollection : List<IField>
	{
	}

	public class FilterContextCollection
	{
		private readonly List<KeyValuePair<IField, KeyValuePair<ComparisonOperator, object>>> m_filters = new List<KeyValuePair<IField, KeyValuePair<ComparisonOperator, object>>>();

		public void Add(IField field, ComparisonOperator op, object value)
		{
			m_filters.Add(new KeyValuePair<IField, KeyValuePair<ComparisonOperator, object>>(field, new KeyValuePair<ComparisonOperator, object>(op, value)));
		}

		internal bool Matches(int id)
		{
			foreach (var filter in m_filters)
			{
				object value = filter.Key.GetValue(id);
				object wanted = filter.Value.Value;
				int cmp = ValueComparer.Compare(value, wanted);
				if (filter.Value.Key == ComparisonOperator.EqualTo && cmp != 0) return false;
				if (filter.Value.Key == ComparisonOperator.GreaterThan && cmp <= 0) return false;
			}
			return true;
		}
	}

	public class SortContextCollection
	{
	}

	internal static class ValueComparer
	{
		public static int Compare(object a, object b)
		{
			if (a == null || b == null) return (a == null ? 0 : 1) - (b == null ? 0 : 1);
			if (IsNumber(a) && IsNumber(b)) return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
			if (a is bool && b is bool) return ((bool)a).CompareTo((bool)b);
			if (a.GetType() == b.GetType() && a is IComparable) return ((IComparable)a).CompareTo(b);
			return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCulture);
		}

		private static bool IsNumber(object o)
		{
			return o is int || o is long || o is double || o is float || o is short || o is decimal || o is Enum;
		}
	}

	/// <summary>An element of a manager (what Element(id) returns).</summary>
	public class ModelingElement
	{
		internal ModelingElement(ElementManagerBase manager, int id)
		{
			Manager = manager;
			Id = id;
		}

		public int Id { get; private set; }
		public IModelingElementManager Manager { get; private set; }

		public string Label
		{
			get { return Manager.ModelingElementField("Label").GetValue(Id) as string; }
		}

		public override string ToString()
		{
			return Label;
		}
	}

	public class ModelingElementCollection : List<ModelingElement>
	{
		public void Add(object element)
		{
			base.Add((ModelingElement)element);
		}
	}

	public class DataSourceBase
	{
		private int m_level;

		public void BeginSchemaEdit()
		{
			m_level++;
		}

		public void EndSchemaEdit()
		{
			if (m_level > 0) m_level--;
		}
	}

	public class NullField : IField
	{
		public NullField(string name, string label)
		{
			Name = name;
			Label = label;
			Notes = string.Empty;
			Category = string.Empty;
		}

		public virtual object GetValue(int id) { return null; }
		public virtual IDictionary GetValues(HmIDCollection ids) { return new HmIDToObjectHashtable(); }
		public virtual IDictionary GetValues() { return new HmIDToObjectHashtable(); }
		public virtual int Id { get { return 0; } }
		public virtual string Label { get; set; }
		public virtual string Name { get; private set; }
		public virtual string Notes { get; set; }
		public virtual string Category { get; set; }
		public virtual FieldDataType FieldDataType { get { return FieldDataType.NOT_SUPPORTED; } }
	}

	public static class UntitledNameLibrary
	{
		public static string NewElementLabel(string baseLabel, IModelingElementManager manager)
		{
			HashSet<string> used = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
			if (manager != null)
			{
				IField label = manager.ModelingElementField("Label");
				foreach (int id in manager.ElementIDs())
				{
					string text = label.GetValue(id) as string;
					if (text != null) used.Add(text);
				}
			}
			int n = 1;
			while (used.Contains(baseLabel + " - " + n)) n++;
			return baseLabel + " - " + n;
		}
	}
}
