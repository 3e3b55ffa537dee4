/*
 * Reads one main score's aspect summary collection into plain row objects. Each column is copied
 * once, so the scoring engine can filter and search the rows without going back to the collection.
 */
using System;
using System.Collections.Generic;

using Syrofen.Domain;
using Syrofen.Domain.ModelingObjects;
using Syrofen.Support.Support;

namespace Syrofen.Water.PipeRenewalPlanner.Calculations.Domain
{
	/// <summary>
	/// One row of a main score's aspect summary collection, as the scoring engine reads it.
	/// </summary>
	public class AspectSummaryRow
	{
		#region Fields

		private bool m_boolUseAspect;
		private int m_intAspectID;
		private int m_intSelectionSetID;
		private double m_dblWeight;
		private bool m_boolComputeScenario;
		private int m_intScenarioID;

		#endregion Fields

		#region Properties

		public bool UseAspect { get { return m_boolUseAspect; } }
		public int AspectID { get { return m_intAspectID; } }
		public int SelectionSetID { get { return m_intSelectionSetID; } }
		public double Weight { get { return m_dblWeight; } }
		public bool ComputeScenario { get { return m_boolComputeScenario; } }
		public int ScenarioID { get { return m_intScenarioID; } }

		#endregion Properties

		#region Methods

		/// <summary>
		/// Builds a new list on every call. Rows come back in collection order and include rows
		/// that are not in use; callers filter those out by UseAspect.
		/// </summary>
		public static List<AspectSummaryRow> ReadRows(IDomainDataSet domainDataSet, int mainScoreID)
		{
			List<AspectSummaryRow> rows = new List<AspectSummaryRow>();
			IField collectionField = domainDataSet.FieldManager.SupportElementField("AspectSummaryCollection", "MainScore");
			ICollectionFieldListManager collection = collectionField.GetValue(mainScoreID) as ICollectionFieldListManager;
			// A main score with no collection value, or with a value of another type, yields an
			// empty list instead of an error.
			if (collection == null)
			{
				return rows;
			}

			// The two reference columns are read through ReferenceField wrappers and cast directly
			// to int. The other columns go through Convert.
			ReferenceField selectionSetField = new ReferenceField(collection.Field("AspectSummaryCollection_SelectionSetID") as IEditField);
			ReferenceField scenarioField = new ReferenceField(collection.Field("AspectSummaryCollection_ScenarioID") as IEditField);
			for (int index = 0; index < collection.Count; index++)
			{
				AspectSummaryRow row = new AspectSummaryRow();
				row.m_boolUseAspect = Convert.ToBoolean(collection.Field("AspectSummaryCollection_UseAspect").GetValue(index));
				row.m_intAspectID = Convert.ToInt32(collection.Field("AspectSummaryCollection_AspectID").GetValue(index));
				row.m_intSelectionSetID = (int)selectionSetField.GetValue(index);
				row.m_dblWeight = Convert.ToDouble(collection.Field("AspectSummaryCollection_Weight").GetValue(index));
				row.m_boolComputeScenario = Convert.ToBoolean(collection.Field("AspectSummaryCollection_ComputeScenario").GetValue(index));
				row.m_intScenarioID = (int)scenarioField.GetValue(index);
				rows.Add(row);
			}

			return rows;
		}

		#endregion Methods
	}
}
