// Stand-in for the host application's framework: Syrofen.Mapping (MappingDomainLibrary). Plain in-memory replacement, not the real host.
using System.Collections;
using Syrofen.Domain;
using Syrofen.Support.Support;

namespace Syrofen.Mapping
{
	public static class MappingDomainLibrary
	{
		/// <summary>Element id → label of every element of the field's referenced manager.</summary>
		public static IDictionary BuildReferencedLabelMap(IReferenceField field)
		{
			Hashtable map = new Hashtable();
			IModelingElementManager manager = field == null ? null : field.ReferencedElementManager;
			if (manager == null) return map;
			IField label = manager.ModelingElementField("Label");
			foreach (int id in manager.ElementIDs()) map[id] = (label.GetValue(id) as string) ?? string.Empty;
			return map;
		}
	}
}
