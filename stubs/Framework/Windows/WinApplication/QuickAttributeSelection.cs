// Stand-in for the host application's framework: quick attribute selection model, event arguments and handler. Plain in-memory replacement, not the real host.
using System;
using System.Collections.Generic;
using Syrofen.Domain;
using Syrofen.Framework.Application;
using Syrofen.Support.Support;

namespace Syrofen.Framework.Windows.Forms.Application
{
	public delegate void QuickAttributeSelectionEndedEventHandler(object sender, QuickAttributeSelectionEventArgs e);

	public class QuickAttributeSelectionEventArgs : EventArgs
	{
		private readonly IField m_field;

		public QuickAttributeSelectionEventArgs(IField field)
		{
			m_field = field;
		}

		public IField Field
		{
			get { return m_field; }
		}
	}

	// Lists the fields of one element type of the current project's data set.
	public class QuickAttributeSelectionUserControlModel : SyrofenUserControlModel
	{
		private readonly int m_elementTypeId;
		private readonly bool m_includeResultFields, m_sortByLabel;

		public QuickAttributeSelectionUserControlModel(IApplicationModel applicationModel, int elementTypeId, bool includeResultFields, bool sortByLabel, bool includeHiddenFields)
			: base("QuickAttributeSelection", applicationModel)
		{
			m_elementTypeId = elementTypeId;
			m_sortByLabel = sortByLabel;
			m_includeResultFields = includeResultFields;
		}

		// The element type's supported fields (plus its result fields when asked for), read from the current project.
		internal List<IField> Fields()
		{
			List<IField> fields = new List<IField>();
			DomainApplicationModel app = DomainApplicationModel;
			IDomainProject project = app == null || app.ProjectManager == null ? null : app.ProjectManager.CurrentProject;
			if (project == null || project.DomainDataSet == null)
				return fields;
			IDomainElementManager manager = project.DomainDataSet.DomainElementManager(m_elementTypeId);
			if (manager == null)
				return fields;
			foreach (IField field in manager.SupportedFields())
				fields.Add(field);
			if (m_includeResultFields)
				foreach (IField field in manager.SupportedResultFields())
					fields.Add(field);
			if (m_sortByLabel)
				fields.Sort((a, b) => string.Compare(a.Label, b.Label, StringComparison.CurrentCultureIgnoreCase));
			return fields;
		}
	}
}
