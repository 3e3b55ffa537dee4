// Stand-in for the host application's framework: Syrofen.Framework.Adapting choice lists (enumerated fields, element managers). Plain in-memory replacement, not the real host.
using System.Collections;
using Syrofen.Domain;
using Syrofen.Support.Support;

namespace Syrofen.Framework.Adapting
{
	public static class ChoiceFieldDefinitionFactory
	{
		/// <summary>A choice definition whose choices are the enumerated field's members (display "Key", value "Value").</summary>
		public static IFieldDefinition New(string name, IElementEditorModel editorModel, IEnumeratedField field, bool pickOnly)
		{
			ChoiceDomainFieldDefinition fd = new ChoiceDomainFieldDefinition(editorModel, field, name, DomainElementEditorModelBase.DefaultOf(field));
			fd.Choices = NewFactoryChoiceList(field);
			fd.ChoiceDisplayMember = "Key";
			fd.ChoiceValueMember = "Value";
			fd.PickOnly = pickOnly;
			return fd;
		}

		public static IList NewFactoryChoiceList(IEnumeratedField field)
		{
			ArrayList list = new ArrayList();
			if (field == null) return list;
			foreach (IEnumeratedMember m in field.GetEnumeratedMembers())
			{
				list.Add(new DictionaryEntryEx(m.Label, m.EnumerationValue));
			}
			return list;
		}
	}

	/// <summary>Offers the elements of a manager as choices (DictionaryEntryEx(label, id)).</summary>
	public class ModelingElementManagerWrapper
	{
		private readonly IModelingElementManager m_manager;
		private readonly bool m_includeNone;
		private readonly DictionaryEntryEx m_noneEntry;
		private readonly ElementIdentifierFormat m_format;

		public ModelingElementManagerWrapper(IModelingElementManager manager, bool includeNone, DictionaryEntryEx noneEntry, ElementIdentifierFormat format)
		{
			m_manager = manager;
			m_includeNone = includeNone;
			m_noneEntry = noneEntry;
			m_format = format;
		}

		public IList AvailableChoices(IFieldDefinition fd, int id)
		{
			ArrayList list = new ArrayList();
			if (m_includeNone && m_noneEntry != null) list.Add(m_noneEntry);
			if (m_manager == null) return list;
			IField label = m_manager.ModelingElementField("Label");
			foreach (int elementId in m_manager.ElementIDs())
			{
				list.Add(new DictionaryEntryEx(Identifier(label, elementId), elementId));
			}
			return list;
		}

		private string Identifier(IField label, int elementId)
		{
			string text = label == null ? null : label.GetValue(elementId) as string;
			if (m_format == ElementIdentifierFormat.ElementID || string.IsNullOrEmpty(text)) return elementId.ToString();
			return text;
		}
	}
}
