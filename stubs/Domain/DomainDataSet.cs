// Stand-in for the host application's framework: Syrofen.Domain data set, field manager, data set type (result records, engine types), host engines, schema loader and host schema. Plain in-memory replacement, not the real host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Syrofen.Support.Support;
using Syrofen.Support.Units;

namespace Syrofen.Domain
{
	public class DomainDataSet : IDomainDataSet
	{
		private int m_nextElementId = 1;
		private int m_nextFieldId = 1;
		private readonly Dictionary<int, ElementManagerBase> m_owners = new Dictionary<int, ElementManagerBase>();
		private readonly List<ElementManagerBase> m_managers = new List<ElementManagerBase>();
		private readonly Dictionary<string, INumericalEngine> m_engines = new Dictionary<string, INumericalEngine>();
		internal readonly List<AlternativeTypeInfo> AlternativeTypes = new List<AlternativeTypeInfo>();
		private readonly DomainDataSetTypeInfo m_type;
		private readonly FieldManager m_fieldManager;
		private readonly ScenarioManager m_scenarios;
		private readonly SelectionSetManager m_selectionSets;
		private readonly SupportElementManager m_alternatives;

		/// <summary>Creates the data set with the host schema (pipes, zones, scenarios, alternatives, selection sets, host results and engines).</summary>
		public DomainDataSet()
		{
			m_type = new DomainDataSetTypeInfo(this);
			m_fieldManager = new FieldManager(this);
			AlternativeTypes.Add(new AlternativeTypeInfo(1, AlternativeType.Physical.ToString()));
			AlternativeTypes.Add(new AlternativeTypeInfo(2, AlternativeType.HMIActiveTopology.ToString()));
			m_scenarios = new ScenarioManager(this);
			m_alternatives = new SupportElementManager(this, (int)ModelingElementType.Alternative, "Alternative");
			m_alternatives.AddSpec("AlternativeTypeID", FieldDataType.Int32, "Alternative Type", null);
			m_selectionSets = new SelectionSetManager(this);
			WriteHostSchema();
		}

		private void WriteHostSchema()
		{
			AlternativeTypeInfo physical = AlternativeTypes[0];
			DomainElementManager zones = new DomainElementManager(this, (int)DomainElementType.Zone, "Zone");
			DomainElementManager pipes = new DomainElementManager(this, (int)DomainElementType.IdahoPipe, "IdahoPipe");
			FieldTypeSpec spec = pipes.AddSpec("Physical_PipeDiameter", FieldDataType.Double, "Diameter", physical);
			spec.NumericFormatterName = "diameter";
			spec.StorageUnit(UnitConversionManager.UnitIndex.Diameter);
			pipes.AddSpec("Physical_PipeMaterial", FieldDataType.General, "Material", physical); // text of the kind the aspect field list keeps
			pipes.AddSpec("Physical_InstallationYear", FieldDataType.Int32, "Installation Year", physical);
			pipes.AddSpec("Physical_InstallationDate", FieldDataType.DateTime, "Installation Date", physical).Default = new DateTime(2000, 1, 1);
			pipes.AddSpec("Physical_PipeStatus", FieldDataType.Int32, "Status", physical).Members =
				new IEnumeratedMember[] { new EnumeratedMember(0, "Open"), new EnumeratedMember(1, "Closed") };
			pipes.AddSpec("Physical_Zone", FieldDataType.Int32, "Zone", physical).ReferenceTypeName = zones.ElementTypeName;
			pipes.AddSpec("Physical_HasCheckValve", FieldDataType.Boolean, "Has Check Valve?", physical);
			pipes.AddSpec("HMIActiveTopologyIsActive", FieldDataType.Boolean, "Is Active?", AlternativeTypes[1]).Default = true;

			AddResult("IdahoPipeResults", "EpaNetEngine", pipes.ElementTypeID, "IdahoPipeResults_PipeVelocity", FieldDataType.Double, "Velocity", "velocity", UnitConversionManager.UnitIndex.Velocity);
			AddResult("IdahoPipeResults", "EpaNetEngine", pipes.ElementTypeID, "IdahoPipeResults_PipeHeadlossGradient", FieldDataType.Double, "Headloss Gradient", "headlossgradient", UnitConversionManager.UnitIndex.HeadlossGradient);
			AddResult("IdahoPipeLengthResults", "EpaNetEngine", pipes.ElementTypeID, "IdahoPipeLengthResults_PipeUnifiedLength", FieldDataType.Double, "Length (Unified)", "length", UnitConversionManager.UnitIndex.Length);
			AddResult("PipeBreakResults", "PipeBreakNumericalEngine", pipes.ElementTypeID, "PipeBreakResults_WeightedBreakRate", FieldDataType.Double, "Weighted Break Rate", "breakrate", UnitConversionManager.UnitIndex.BreakRatePerThousandFeet);
			AddResult("HmiPipeResultRecord", "CriticalityNumericalEngine", pipes.ElementTypeID, "HmiPipeResultRecord_CritSegmentIndex", FieldDataType.Int32, "Segment Index", "general", UnitConversionManager.UnitIndex.Unassigned);
			AddResult("HmiScenarioResultRecord", "CriticalityNumericalEngine", m_scenarios.ElementTypeID, "HmiScenarioResultRecord_CritNumberOfSegments", FieldDataType.Double, "Number of Segments", "general", UnitConversionManager.UnitIndex.Unassigned);
			AddResult("HmiScenarioResultRecord", "CriticalityNumericalEngine", m_scenarios.ElementTypeID, "HmiScenarioResultRecord_CritSysShortfallPercent", FieldDataType.Double, "System Demand Shortfall", "percent", UnitConversionManager.UnitIndex.Percent);

			foreach (string engine in new[] { "EpaNetEngine", "PipeBreakNumericalEngine", "CriticalityNumericalEngine" })
				RegisterNumericalEngine(engine, new HostNumericalEngine(this, engine));
		}

		private void AddResult(string record, string engine, int elementTypeId, string name, FieldDataType type, string label, string formatter, UnitConversionManager.UnitIndex unit)
		{
			FieldTypeSpec spec = (FieldTypeSpec)m_type.Record(record, engine, elementTypeId).AddFieldType(name, type);
			spec.Label = label;
			spec.NumericFormatterName = formatter;
			spec.StorageUnit(unit);
		}

		#region IDomainDataSet

		public ISupportElementManager SupportElementManager(string elementTypeName)
		{
			return m_managers.OfType<SupportElementManager>().FirstOrDefault(m => m.ElementTypeName == elementTypeName);
		}

		public IDomainElementManager DomainElementManager(int elementTypeId)
		{
			return m_managers.OfType<DomainElementManager>().FirstOrDefault(m => m.ElementTypeID == elementTypeId);
		}

		public INumericalEngine NumericalEngine(string name)
		{
			INumericalEngine engine;
			return name != null && m_engines.TryGetValue(name, out engine) ? engine : null;
		}

		public void RegisterNumericalEngine(string name, object engine)
		{
			INumericalEngine numericalEngine = engine as INumericalEngine;
			if (numericalEngine == null) throw new ArgumentException("A numerical engine must implement INumericalEngine.", "engine");
			m_engines[name] = numericalEngine;
			m_type.Engine(name);
		}

		public bool Exists(int id)
		{
			return m_owners.ContainsKey(id);
		}

		public IDomainDataSetType DomainDataSetType()
		{
			return m_type;
		}

		public IScenarioManager ScenarioManager { get { return m_scenarios; } }
		public SelectionSetManager SelectionSetManager { get { return m_selectionSets; } }
		public FieldManager FieldManager { get { return m_fieldManager; } }

		#endregion

		#region Schema loader

		/// <summary>Reads a product schema file (support element types with fields and collections, result record types).</summary>
		public void LoadSchema(Stream xml)
		{
			XmlDocument document = new XmlDocument();
			document.Load(xml);
			foreach (XmlElement element in document.DocumentElement.ChildNodes.OfType<XmlElement>())
			{
				if (element.Name == "SupportElementType")
				{
					string name = element.GetAttribute("Name");
					ElementManagerBase manager = ManagerByName(name) ?? new SupportElementManager(this, int.Parse(element.GetAttribute("Id"), CultureInfo.InvariantCulture), name);
					foreach (XmlElement field in element.ChildNodes.OfType<XmlElement>())
					{
						FieldTypeSpec spec = manager.FindSpec(field.GetAttribute("Name"));
						if (spec != null) continue;
						spec = manager.AddSpec(field.GetAttribute("Name"), field.Name == "Collection" ? FieldDataType.Collection : DataTypeOf(field), Attribute(field, "Label"), null);
						ReadField(spec, field);
						if (field.Name == "Collection")
						{
							foreach (XmlElement sub in field.ChildNodes.OfType<XmlElement>())
							{
								FieldTypeSpec subSpec = new FieldTypeSpec(NewFieldId(), sub.GetAttribute("Name"), DataTypeOf(sub));
								subSpec.Label = Attribute(sub, "Label") ?? subSpec.Name;
								subSpec.Category = spec.Name;
								ReadField(subSpec, sub);
								spec.SubFields.Add(subSpec);
							}
						}
					}
				}
				else if (element.Name == "ResultRecordType")
				{
					ResultRecordTypeInfo record = m_type.Record(element.GetAttribute("Name"), element.GetAttribute("Engine"),
						int.Parse(element.GetAttribute("ElementTypeId"), CultureInfo.InvariantCulture));
					foreach (XmlElement field in element.ChildNodes.OfType<XmlElement>())
					{
						if (record.FieldTypeExists(field.GetAttribute("Name"))) continue;
						FieldTypeSpec spec = (FieldTypeSpec)record.AddFieldType(field.GetAttribute("Name"), DataTypeOf(field));
						spec.Label = Attribute(field, "Label") ?? spec.Name;
						spec.Category = Attribute(field, "Category") ?? record.Name;
						ReadField(spec, field);
					}
				}
			}
		}

		private static string Attribute(XmlElement element, string name)
		{
			return element.HasAttribute(name) ? element.GetAttribute(name) : null;
		}

		private static FieldDataType DataTypeOf(XmlElement field)
		{
			string type = Attribute(field, "DataType");
			return type == null ? FieldDataType.String : (FieldDataType)Enum.Parse(typeof(FieldDataType), type, true);
		}

		private void ReadField(FieldTypeSpec spec, XmlElement field)
		{
			spec.NumericFormatterName = Attribute(field, "Formatter") ?? "general";
			if (Attribute(field, "Category") != null) spec.Category = Attribute(field, "Category");
			if (Attribute(field, "Reference") != null) spec.ReferenceTypeName = Attribute(field, "Reference");
			if (spec.DataType != FieldDataType.Collection && Attribute(field, "Default") != null)
				spec.Default = spec.Coerce(ParseText(Attribute(field, "Default"), spec.DataType), this);
			List<XmlElement> members = field.ChildNodes.OfType<XmlElement>().Where(e => e.Name == "Member").ToList();
			if (members.Count > 0)
				spec.Members = members.Select(m => (IEnumeratedMember)new EnumeratedMember(spec.Coerce(ParseText(m.GetAttribute("Value"), spec.DataType), this), m.GetAttribute("Label"))).ToArray();
		}

		private static object ParseText(string text, FieldDataType type)
		{
			switch (type)
			{
				case FieldDataType.Boolean: return bool.Parse(text);
				case FieldDataType.Double: return double.Parse(text, CultureInfo.InvariantCulture);
				case FieldDataType.Int32: return long.Parse(text, CultureInfo.InvariantCulture);
				case FieldDataType.DateTime: return DateTime.Parse(text, CultureInfo.InvariantCulture);
				default: return text;
			}
		}

		#endregion

		#region Internal helpers

		internal int NewFieldId()
		{
			return m_nextFieldId++;
		}

		internal int NewElementId(ElementManagerBase manager)
		{
			int id = m_nextElementId++;
			m_owners[id] = manager;
			return id;
		}

		internal void Register(int id, ElementManagerBase manager)
		{
			m_owners[id] = manager;
			if (id >= m_nextElementId) m_nextElementId = id + 1;
		}

		internal void Unregister(int id)
		{
			m_owners.Remove(id);
		}

		internal void AddManager(ElementManagerBase manager)
		{
			m_managers.Add(manager);
		}

		internal ElementManagerBase ManagerByName(string elementTypeName)
		{
			return m_managers.FirstOrDefault(m => m.ElementTypeName == elementTypeName);
		}

		internal ElementManagerBase ManagerById(int elementTypeId)
		{
			return m_managers.FirstOrDefault(m => m.ElementTypeID == elementTypeId);
		}

		internal int ElementTypeOf(int id)
		{
			ElementManagerBase manager;
			return m_owners.TryGetValue(id, out manager) ? manager.ElementTypeID : 0;
		}

		internal int ActiveScenarioID
		{
			get { return m_scenarios.ActiveScenarioID; }
		}

		internal int ActiveAlternativeID(int alternativeTypeId)
		{
			return m_scenarios.AlternativeOf(m_scenarios.ActiveScenarioID, alternativeTypeId);
		}

		internal int AddAlternative(AlternativeTypeInfo type)
		{
			int id = m_alternatives.Add();
			((IEditField)m_alternatives.SupportElementField("AlternativeTypeID")).SetValue(id, type.Id);
			((IEditField)m_alternatives.ModelingElementField("Label")).SetValue(id, UntitledNameLibrary.NewElementLabel(type.Name, m_alternatives));
			return id;
		}

		internal void CopyAlternativeValues(int alternativeTypeId, int fromAlternativeId, int toAlternativeId)
		{
			foreach (ElementManagerBase manager in m_managers)
				foreach (FieldTypeSpec spec in manager.Specs)
					if (spec.AlternativeType != null && spec.AlternativeType.Id == alternativeTypeId)
						((AlternativeStore)spec.Store).CopyAlternative(fromAlternativeId, toAlternativeId);
		}

		internal IEnumerable<FieldTypeSpec> ResultSpecsFor(int elementTypeId)
		{
			HashSet<int> attached = m_type.AttachedFieldIds(elementTypeId);
			return m_type.Records.SelectMany(r => r.Fields).Where(s => s.Record.ElementTypeId == elementTypeId || attached.Contains(s.Id)).ToList();
		}

		internal FieldTypeSpec FindResultSpec(string fieldName, string engineName, string recordName)
		{
			foreach (ResultRecordTypeInfo record in m_type.Records)
			{
				if (recordName != null && record.Name != recordName) continue;
				foreach (FieldTypeSpec spec in record.Fields)
				{
					if (spec.Name != fieldName) continue;
					if (engineName == null || record.EngineName == engineName || m_type.EngineHasField(engineName, spec.Id)) return spec;
				}
			}
			return null;
		}

		#endregion
	}

	/// <summary>The data set's field look-ups (what IDomainDataSet.FieldManager returns).</summary>
	public class FieldManager
	{
		private readonly DomainDataSet m_dataSet;

		internal FieldManager(DomainDataSet dataSet)
		{
			m_dataSet = dataSet;
		}

		public IField SupportElementField(string fieldName, string elementTypeName)
		{
			ElementManagerBase manager = m_dataSet.ManagerByName(elementTypeName);
			return manager == null ? null : manager.View(manager.FindSpec(fieldName));
		}

		public IField ModelingElementField(string fieldName, ModelingElementType type, int elementTypeId)
		{
			return ModelingField(fieldName, elementTypeId != 0 ? elementTypeId : (int)type);
		}

		public IField ModelingElementField(string fieldName, DomainElementType type, int elementTypeId)
		{
			return ModelingField(fieldName, elementTypeId != 0 ? elementTypeId : (int)type);
		}

		private IField ModelingField(string fieldName, int elementTypeId)
		{
			ElementManagerBase manager = m_dataSet.ManagerById(elementTypeId);
			return manager == null ? null : manager.ModelingElementField(fieldName);
		}

		public IField ResultField(string fieldName, string numericalEngineName, string resultRecordName)
		{
			FieldTypeSpec spec = m_dataSet.FindResultSpec(fieldName, numericalEngineName, resultRecordName);
			return spec == null ? null : DataField.Create(spec, m_dataSet, null);
		}

		/// <summary>The alternative field pinned to one alternative (its ActiveAlternativeID).</summary>
		public IField AlternativeField(string fieldName, string alternativeTypeName, DomainElementType type, int alternativeId)
		{
			IField field = DomainElementField(fieldName, alternativeTypeName, type);
			IAlternativeField alternativeField = field as IAlternativeField;
			if (alternativeField != null) alternativeField.ActiveAlternativeID = alternativeId;
			return field;
		}

		public IField DomainElementField(string fieldName, string alternativeTypeName, DomainElementType type)
		{
			IDomainElementManager manager = m_dataSet.DomainElementManager((int)type);
			return manager == null ? null : manager.DomainElementField(fieldName, alternativeTypeName);
		}
	}

	internal class DomainDataSetTypeInfo : IDomainDataSetType
	{
		private readonly DomainDataSet m_dataSet;
		private readonly DataSourceBase m_source = new DataSourceBase();
		private readonly Dictionary<string, NumericalEngineTypeInfo> m_engines = new Dictionary<string, NumericalEngineTypeInfo>();
		private readonly Dictionary<int, DomainElementTypeInfo> m_elementTypes = new Dictionary<int, DomainElementTypeInfo>();
		internal readonly List<ResultRecordTypeInfo> Records = new List<ResultRecordTypeInfo>();

		public DomainDataSetTypeInfo(DomainDataSet dataSet)
		{
			m_dataSet = dataSet;
		}

		public INumericalEngineType NumericalEngineType(string name)
		{
			NumericalEngineTypeInfo engine;
			return m_engines.TryGetValue(name, out engine) ? engine : null;
		}

		public IResultRecordType ResultRecordType(string name)
		{
			return Records.FirstOrDefault(r => r.Name == name);
		}

		public DataSourceBase DataSource
		{
			get { return m_source; }
		}

		public IDomainElementType DomainElementType(int id)
		{
			DomainElementTypeInfo type;
			if (!m_elementTypes.TryGetValue(id, out type)) m_elementTypes[id] = type = new DomainElementTypeInfo();
			return type;
		}

		internal NumericalEngineTypeInfo Engine(string name)
		{
			NumericalEngineTypeInfo engine;
			if (!m_engines.TryGetValue(name, out engine)) m_engines[name] = engine = new NumericalEngineTypeInfo();
			return engine;
		}

		internal ResultRecordTypeInfo Record(string name, string engineName, int elementTypeId)
		{
			ResultRecordTypeInfo record = Records.FirstOrDefault(r => r.Name == name);
			if (record == null)
			{
				Engine(engineName);
				Records.Add(record = new ResultRecordTypeInfo(m_dataSet, this, name, engineName, elementTypeId));
			}
			return record;
		}

		internal HashSet<int> AttachedFieldIds(int elementTypeId)
		{
			DomainElementTypeInfo type;
			return m_elementTypes.TryGetValue(elementTypeId, out type) ? type.FieldIds : new HashSet<int>();
		}

		internal bool EngineHasField(string engineName, int fieldId)
		{
			NumericalEngineTypeInfo engine;
			return m_engines.TryGetValue(engineName, out engine) && engine.FieldIds.Contains(fieldId);
		}

		internal void Detach(int fieldId)
		{
			foreach (NumericalEngineTypeInfo engine in m_engines.Values) engine.FieldIds.Remove(fieldId);
			foreach (DomainElementTypeInfo type in m_elementTypes.Values) type.FieldIds.Remove(fieldId);
		}
	}

	internal class NumericalEngineTypeInfo : INumericalEngineType
	{
		internal readonly HashSet<int> FieldIds = new HashSet<int>();

		public void AddResultFieldType(int resultFieldTypeId)
		{
			FieldIds.Add(resultFieldTypeId);
		}
	}

	internal class DomainElementTypeInfo : IDomainElementType
	{
		internal readonly HashSet<int> FieldIds = new HashSet<int>();

		public void AddResultFieldType(int resultFieldTypeId)
		{
			FieldIds.Add(resultFieldTypeId);
		}
	}

	/// <summary>A result record type: its field types can be added and deleted at run time.</summary>
	internal class ResultRecordTypeInfo : IResultRecordType
	{
		private readonly DomainDataSet m_dataSet;
		private readonly DomainDataSetTypeInfo m_type;
		internal readonly List<FieldTypeSpec> Fields = new List<FieldTypeSpec>();

		public ResultRecordTypeInfo(DomainDataSet dataSet, DomainDataSetTypeInfo type, string name, string engineName, int elementTypeId)
		{
			m_dataSet = dataSet;
			m_type = type;
			Name = name;
			EngineName = engineName;
			ElementTypeId = elementTypeId;
		}

		public string Name { get; private set; }
		public string EngineName { get; private set; }
		public int ElementTypeId { get; private set; }

		public bool FieldTypeExists(string fieldName)
		{
			return Fields.Any(f => f.Name == fieldName);
		}

		public IResultFieldType AddFieldType(string fieldName, FieldDataType dataType)
		{
			FieldTypeSpec spec = Fields.FirstOrDefault(f => f.Name == fieldName);
			if (spec != null) return spec;
			spec = new FieldTypeSpec(m_dataSet.NewFieldId(), fieldName, dataType);
			spec.Category = Name;
			spec.Record = this;
			spec.Results = new ResultStore();
			Fields.Add(spec);
			return spec;
		}

		public IResultFieldType FieldType(string fieldName)
		{
			return Fields.FirstOrDefault(f => f.Name == fieldName);
		}

		public void DeleteFieldType(int id)
		{
			Fields.RemoveAll(f => f.Id == id);
			m_type.Detach(id);
		}
	}

	/// <summary>Tracks which scenarios' results are open.</summary>
	public class ScenarioResultDataConnection : IResultDataConnection
	{
		private readonly HashSet<int> m_open = new HashSet<int>();

		public bool IsActive(int scenarioId)
		{
			return m_open.Contains(scenarioId);
		}

		public void Open(int scenarioId)
		{
			m_open.Add(scenarioId);
		}
	}

	/// <summary>A host solver stand-in: it holds the results the host's model provides per scenario; Compute makes them visible.</summary>
	public class HostNumericalEngine : INumericalEngine
	{
		private readonly DomainDataSet m_dataSet;
		private readonly Dictionary<int, List<KeyValuePair<string, KeyValuePair<int, object>>>> m_provided = new Dictionary<int, List<KeyValuePair<string, KeyValuePair<int, object>>>>();
		private readonly HashSet<int> m_computed = new HashSet<int>();
		private readonly ScenarioResultDataConnection m_connection = new ScenarioResultDataConnection();

		internal HostNumericalEngine(DomainDataSet dataSet, string name)
		{
			m_dataSet = dataSet;
			Name = name;
		}

		public string Name { get; private set; }

		public IResultDataConnection ResultDataConnection
		{
			get { return m_connection; }
		}

		public void ProvideResult(int scenarioId, string resultFieldName, int elementId, object value)
		{
			List<KeyValuePair<string, KeyValuePair<int, object>>> list;
			if (!m_provided.TryGetValue(scenarioId, out list)) m_provided[scenarioId] = list = new List<KeyValuePair<string, KeyValuePair<int, object>>>();
			list.Add(new KeyValuePair<string, KeyValuePair<int, object>>(resultFieldName, new KeyValuePair<int, object>(elementId, value)));
		}

		public void Compute(int scenarioId)
		{
			DomainDataSetTypeInfo type = (DomainDataSetTypeInfo)m_dataSet.DomainDataSetType();
			foreach (ResultRecordTypeInfo record in type.Records.Where(r => r.EngineName == Name))
				foreach (FieldTypeSpec spec in record.Fields)
					((ResultField)DataField.Create(spec, m_dataSet, null)).MarkHasResults(scenarioId);
			List<KeyValuePair<string, KeyValuePair<int, object>>> list;
			if (m_provided.TryGetValue(scenarioId, out list))
			{
				foreach (var entry in list)
				{
					FieldTypeSpec spec = m_dataSet.FindResultSpec(entry.Key, Name, null);
					if (spec != null) ((ResultField)DataField.Create(spec, m_dataSet, null)).SetResult(entry.Value.Key, scenarioId, entry.Value.Value);
				}
			}
			m_computed.Add(scenarioId);
		}

		public bool IsComputed(int scenarioId)
		{
			return m_computed.Contains(scenarioId);
		}
	}
}
