// Stand-in for the host application's framework: Syrofen.Drawing.Control.EditorModel.Domain (table editor model over the elements of a domain element type, e.g. pipes). Plain in-memory replacement, not the real host.
using Syrofen.Domain;
using Syrofen.Framework.Adapting;
using Syrofen.Framework.Application;
using Syrofen.Framework.Manager;
using Syrofen.Framework.Support;
using Syrofen.Support.Support;
using Syrofen.Support.Units;

namespace Syrofen.Drawing.Control.EditorModel.Domain
{
	/// <summary>Editor model over a domain element type's elements with definitions for its supported fields and results.</summary>
	public abstract class GraphicalDomainElementEditorModelBase : SelectableDomainElementTableEditorModelBase
	{
		private readonly FieldDefinitionCollection m_resultFieldDefinitions = new FieldDefinitionCollection();
		private readonly FieldDefinitionCollection m_fieldDefinitionsUDX = new FieldDefinitionCollection();

		public GraphicalDomainElementEditorModelBase(string name, int contentType, IModelingElementManager manager, NumericPresentationManager npm,
			DomainElementEventChannel channel, UndoManager undoManager, IDomainProject project, IApplicationModel applicationModel, object context)
			: base(name, manager.ElementTypeID, manager, npm, channel, undoManager, project)
		{
		}

		/// <summary>The rows (element ids) in display order.</summary>
		public HmIDCollection ElementIds
		{
			get
			{
				HmIDCollection ids = new HmIDCollection(Count);
				for (int i = 0; i < Count; i++) ids.Add(ElementIdAt(i));
				return ids;
			}
			set { SetRowIds(value, true); }
		}

		public FieldDefinitionCollection ResultFieldDefinitions { get { return m_resultFieldDefinitions; } }
		public FieldDefinitionCollection FieldDefinitionsUDX { get { return m_fieldDefinitionsUDX; } }

		/// <summary>Name of the field flagging elements with calculation messages.</summary>
		protected abstract string HasCalculationMessagesNowFieldName { get; }

		/// <summary>Element id and label, then one definition per supported field (results also go to ResultFieldDefinitions).</summary>
		protected override void InitializeFieldDefinitions()
		{
			base.InitializeFieldDefinitions();
			IScenarioManager scenarios = Manager.DomainDataSet == null ? null : Manager.DomainDataSet.ScenarioManager;
			foreach (IField field in GetSupportedFieldsCollection())
			{
				if (field == null || FieldDefinitionNamed(field.Name) != null || field.Name == HasCalculationMessagesNowFieldName) continue;
				NumericFormatter nf = FormatterOf(field);
				IFieldDefinition fd;
				if (field is IResultNonTimeVariantField)
				{
					fd = new UnitizedResultNonTimeVariantFieldDefinitionBase(this, (IResultNonTimeVariantField)field, scenarios, nf);
					m_resultFieldDefinitions.Add(fd);
				}
				else
				{
					IField f = field;
					IDomainElementField def = field as IDomainElementField;
					if (def != null && def.AlternativeType != null) f = DomainElementField(field.Name, def.AlternativeType.Name) ?? field;
					object dflt = DomainElementEditorModelBase.DefaultOf(f);
					fd = f is IUnitizedField ? new UnitizedDomainFieldDefinition(this, f, f.Name, dflt, nf) : new DomainFieldDefinition(this, f, f.Name, dflt);
				}
				FieldDefinitions.Add(fd);
			}
		}

		private NumericFormatter FormatterOf(IField field)
		{
			IDomainField df = field as IDomainField;
			if (df == null || df.FieldType == null || NumericPresentationManager == null) return null;
			return NumericPresentationManager[df.FieldType.NumericFormatterName];
		}

		/// <summary>The field to present for a domain element field of an alternative type.</summary>
		protected abstract IField DomainElementField(string name, string alternativeTypeName);

		/// <summary>The manager's supported fields followed by its supported result fields.</summary>
		protected virtual FieldCollection GetSupportedFieldsCollection()
		{
			FieldCollection fields = new FieldCollection();
			IDomainElementManager dem = (IDomainElementManager)Manager;
			fields.AddRange(dem.SupportedFields());
			fields.AddRange(dem.SupportedResultFields());
			return fields;
		}
	}
}
