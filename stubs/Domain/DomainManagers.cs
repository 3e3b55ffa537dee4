// Stand-in for the host application's framework: Syrofen.Domain element managers (support, domain, scenario, selection set, alternatives). Plain in-memory replacement, not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using Syrofen.Support.Support;

namespace Syrofen.Domain
{
	/// <summary>Elements of one element type with their field values. Element ids are unique in the whole data set.</summary>
	public abstract class ElementManagerBase : IModelingElementManager
	{
		internal readonly DomainDataSet DataSet;
		internal readonly List<FieldTypeSpec> Specs = new List<FieldTypeSpec>();
		private readonly List<int> m_ids = new List<int>();
		private readonly HashSet<int> m_idSet = new HashSet<int>();

		internal ElementManagerBase(DomainDataSet dataSet, int elementTypeId, string elementTypeName)
		{
			DataSet = dataSet;
			ElementTypeID = elementTypeId;
			ElementTypeName = elementTypeName;
			AddSpec("ElementID", FieldDataType.Int32, "ID", null).IsElementId = true;
			AddSpec("Label", FieldDataType.String, "Label", null);
			AddSpec("Notes", FieldDataType.String, "Notes", null);
			foreach (FieldTypeSpec spec in Specs) spec.IsModeling = true;
			dataSet.AddManager(this);
		}

		internal FieldTypeSpec AddSpec(string name, FieldDataType type, string label, AlternativeTypeInfo alternativeType)
		{
			FieldTypeSpec spec = FindSpec(name);
			if (spec != null) return spec;
			spec = new FieldTypeSpec(DataSet.NewFieldId(), name, type);
			spec.Label = label ?? name;
			spec.Category = ElementTypeName;
			spec.AlternativeType = alternativeType;
			if (type == FieldDataType.Collection) spec.SubFields = new List<FieldTypeSpec>();
			spec.Store = alternativeType != null ? (IFieldStore)new AlternativeStore(spec, this) : new ElementStore(spec, this);
			Specs.Add(spec);
			return spec;
		}

		internal FieldTypeSpec FindSpec(string name)
		{
			return Specs.FirstOrDefault(s => s.Name == name);
		}

		internal IField View(FieldTypeSpec spec)
		{
			return spec == null ? null : DataField.Create(spec, DataSet, null);
		}

		public IDomainDataSet DomainDataSet { get { return DataSet; } }
		public int ElementTypeID { get; private set; }
		public string ElementTypeName { get; private set; }
		public int Count { get { return m_ids.Count; } }

		public IField ModelingElementField(string name)
		{
			return View(Specs.FirstOrDefault(s => s.Name == name && s.IsModeling) ?? FindSpec(name));
		}

		public HmIDCollection SelectElementIDs(SortContextCollection sort, FilterContextCollection filter)
		{
			IEnumerable<int> ids = m_ids.Where(id => filter == null || filter.Matches(id)).ToList();
			return new HmIDCollection(ids);
		}

		public HmIDCollection ElementIDs()
		{
			return new HmIDCollection(m_ids);
		}

		public virtual object Element(int id)
		{
			return Exists(id) ? new ModelingElement(this, id) : null;
		}

		public bool Exists(int id)
		{
			return m_idSet.Contains(id);
		}

		public int Add()
		{
			int id = DataSet.NewElementId(this);
			m_ids.Add(id);
			m_idSet.Add(id);
			OnAdded(id);
			return id;
		}

		public void Delete(int id)
		{
			if (!Exists(id)) return;
			m_ids.Remove(id);
			m_idSet.Remove(id);
			foreach (FieldTypeSpec spec in Specs) spec.Store.Remove(id);
			foreach (FieldTypeSpec spec in DataSet.ResultSpecsFor(ElementTypeID))
				foreach (var values in spec.Results.Values.Values) values.Remove(id);
			DataSet.Unregister(id);
			OnDeleted(id);
		}

		public int Copy(int id)
		{
			int copy = Add();
			foreach (FieldTypeSpec spec in Specs)
				if (!spec.IsElementId) spec.Store.Restore(copy, spec.Store.Capture(id));
			return copy;
		}

		public object CaptureElement(int id)
		{
			if (!Exists(id)) return null;
			ElementSnapshot snapshot = new ElementSnapshot { Id = id, Index = m_ids.IndexOf(id) };
			foreach (FieldTypeSpec spec in Specs) snapshot.Values[spec] = spec.Store.Capture(id);
			foreach (FieldTypeSpec spec in DataSet.ResultSpecsFor(ElementTypeID))
			{
				Dictionary<int, object> perScenario = new Dictionary<int, object>();
				foreach (var scenario in spec.Results.Values)
					if (scenario.Value.ContainsKey(id)) perScenario[scenario.Key] = scenario.Value[id];
				snapshot.Results[spec] = perScenario;
			}
			return snapshot;
		}

		public void RestoreElement(object snapshot)
		{
			ElementSnapshot s = (ElementSnapshot)snapshot;
			if (Exists(s.Id)) return;
			DataSet.Register(s.Id, this);
			m_ids.Insert(Math.Max(0, Math.Min(s.Index, m_ids.Count)), s.Id);
			m_idSet.Add(s.Id);
			foreach (var value in s.Values)
				if (Specs.Contains(value.Key)) value.Key.Store.Restore(s.Id, value.Value);
			foreach (var result in s.Results)
			{
				foreach (var scenario in result.Value)
				{
					Dictionary<int, object> values;
					if (!result.Key.Results.Values.TryGetValue(scenario.Key, out values)) result.Key.Results.Values[scenario.Key] = values = new Dictionary<int, object>();
					values[s.Id] = scenario.Value;
				}
			}
		}

		protected virtual void OnAdded(int id) { }
		protected virtual void OnDeleted(int id) { }

		public override string ToString()
		{
			return ElementTypeName;
		}

		private class ElementSnapshot
		{
			public int Id;
			public int Index;
			public readonly Dictionary<FieldTypeSpec, object> Values = new Dictionary<FieldTypeSpec, object>();
			public readonly Dictionary<FieldTypeSpec, Dictionary<int, object>> Results = new Dictionary<FieldTypeSpec, Dictionary<int, object>>();
		}
	}

	public class SupportElementManager : ElementManagerBase, ISupportElementManager
	{
		internal SupportElementManager(DomainDataSet dataSet, int elementTypeId, string elementTypeName) : base(dataSet, elementTypeId, elementTypeName) { }

		public int SupportElementTypeID { get { return ElementTypeID; } }

		public IField SupportElementField(string fieldName)
		{
			return View(FindSpec(fieldName));
		}
	}

	/// <summary>Selection sets (element type "SelectionSet"): each holds a list of element ids.</summary>
	public class SelectionSetManager : SupportElementManager
	{
		private readonly Dictionary<int, List<int>> m_members = new Dictionary<int, List<int>>();

		internal SelectionSetManager(DomainDataSet dataSet) : base(dataSet, (int)ModelingElementType.SelectionSet, "SelectionSet") { }

		public void SetSelectionSetElements(int selectionSetId, HmIDCollection elementIds)
		{
			if (Exists(selectionSetId)) m_members[selectionSetId] = elementIds == null ? new List<int>() : new List<int>(elementIds);
		}

		public HmIDCollection SelectionSetElements(int id)
		{
			List<int> ids;
			return m_members.TryGetValue(id, out ids) ? new HmIDCollection(ids.Where(DataSet.Exists)) : new HmIDCollection();
		}
	}

	public class DomainElementManager : ElementManagerBase, IDomainElementManager
	{
		internal DomainElementManager(DomainDataSet dataSet, int elementTypeId, string elementTypeName) : base(dataSet, elementTypeId, elementTypeName) { }

		public IField DomainElementField(string fieldName, string alternativeTypeName)
		{
			return View(Specs.FirstOrDefault(s => s.Name == fieldName &&
				(string.IsNullOrEmpty(alternativeTypeName) || (s.AlternativeType != null && s.AlternativeType.Name == alternativeTypeName))));
		}

		public IField ResultField(string fieldName, string resultRecordTypeName)
		{
			FieldTypeSpec spec = DataSet.ResultSpecsFor(ElementTypeID).FirstOrDefault(s => s.Name == fieldName &&
				(string.IsNullOrEmpty(resultRecordTypeName) || s.Record.Name == resultRecordTypeName));
			return View(spec);
		}

		public FieldCollection SupportedFields()
		{
			FieldCollection fields = new FieldCollection();
			foreach (FieldTypeSpec spec in Specs) fields.Add(View(spec));
			return fields;
		}

		public FieldCollection SupportedResultFields()
		{
			FieldCollection fields = new FieldCollection();
			foreach (FieldTypeSpec spec in DataSet.ResultSpecsFor(ElementTypeID)) fields.Add(View(spec));
			return fields;
		}
	}

	/// <summary>Scenarios: each names one alternative per alternative type; the first scenario created is the active one.</summary>
	public class ScenarioManager : ElementManagerBase, IScenarioManager
	{
		private readonly Dictionary<int, Dictionary<int, int>> m_alternatives = new Dictionary<int, Dictionary<int, int>>();
		private int m_active;

		internal ScenarioManager(DomainDataSet dataSet) : base(dataSet, (int)ModelingElementType.Scenario, "Scenario") { }

		public int ActiveScenarioID
		{
			get { return m_active; }
			set { if (value == 0 || Exists(value)) m_active = value; }
		}

		public IField ResultField(string fieldName, string numericalEngineName)
		{
			return View(DataSet.FindResultSpec(fieldName, numericalEngineName, null));
		}

		public override object Element(int id)
		{
			return Exists(id) ? new ScenarioElement(this, id) : null;
		}

		internal int AlternativeOf(int scenarioId, int alternativeTypeId)
		{
			Dictionary<int, int> map;
			int id;
			return m_alternatives.TryGetValue(scenarioId, out map) && map.TryGetValue(alternativeTypeId, out id) ? id : 0;
		}

		/// <summary>New alternatives start as copies of the active scenario's alternatives (or of the values set before any scenario existed).</summary>
		protected override void OnAdded(int id)
		{
			Dictionary<int, int> map = new Dictionary<int, int>();
			foreach (AlternativeTypeInfo type in DataSet.AlternativeTypes)
			{
				int alternative = DataSet.AddAlternative(type);
				DataSet.CopyAlternativeValues(type.Id, AlternativeOf(m_active, type.Id), alternative);
				map[type.Id] = alternative;
			}
			m_alternatives[id] = map;
			if (m_active == 0) m_active = id;
		}

		protected override void OnDeleted(int id)
		{
			m_alternatives.Remove(id);
			if (m_active == id) m_active = Count > 0 ? ElementIDs()[0] : 0;
		}
	}

	public class ScenarioElement : ModelingElement, IScenario
	{
		private readonly ScenarioManager m_manager;

		internal ScenarioElement(ScenarioManager manager, int id) : base(manager, id)
		{
			m_manager = manager;
		}

		public int AlternativeID(string alternativeTypeName)
		{
			AlternativeTypeInfo type = m_manager.DataSet.AlternativeTypes.FirstOrDefault(t => t.Name == alternativeTypeName);
			return type == null ? 0 : m_manager.AlternativeOf(Id, type.Id);
		}

		public int AlternativeID(int alternativeTypeId)
		{
			return m_manager.AlternativeOf(Id, alternativeTypeId);
		}

		/// <summary>The stand-in's results are not time variant: the only time step is 0.</summary>
		public int ActiveTimeStep
		{
			get { return 0; }
		}
	}
}
