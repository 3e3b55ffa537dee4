/*
 * Holds a two-column table mapping head loss gradient to score. InitializeData fills it with
 * evenly spaced rows, and Invert flips the scores. Gradients are taken in view units and converted
 * to storage units before being stored.
 */
using System.Collections;

using Syrofen.Domain;
using Syrofen.Framework.Adapting;
using Syrofen.Framework.Manager;
using Syrofen.Mapping.Adapting;
using Syrofen.Support.Library;
using Syrofen.Support.Support;

namespace Syrofen.Water.PipeRenewalPlanner.EditorModel.Collections {
	public class CapacityGradientCollectionTableEditorModel : CollectionElementTableEditorModelBase {
		/// <summary>
		/// Called from the adapter to create this editor, initializes collection name,
		/// collection manager and provides base class with needed initializers.
		/// </summary>
		public CapacityGradientCollectionTableEditorModel(ICollectionFieldListManager aicflm, string stringName, NumericPresentationManager anpm) : base(aicflm, stringName, anpm) {}

		/// <summary>
		/// Clears the table, then fills it only if min is below max. With steps 1, a single row at
		/// min scores 100. Otherwise gradients run from min + step up to max, and scores rise
		/// evenly from 0 to 100. For example, min 0, max 10 and steps 4 give gradients 2.5, 5, 7.5,
		/// 10 with scores 0, 33.3, 66.7, 100. Steps of 0 or less leave the table empty.
		/// </summary>
		public void InitializeData(double min, double max, int steps) {
			if (Count > 0) {
				// All positions are collected first and removed in one call.
				IList indices = new ArrayList(Count);
				for (int i = 0; i < Count;i++)
					indices.Add(i);

				RemoveIndices(indices);
			}

			DynamicUnitizedDomainFieldDefinition headLossGradientField = (DynamicUnitizedDomainFieldDefinition) FieldDefinitionNamed("CapacityGradientCollection_HeadLossGradient");
			DynamicUnitizedDomainFieldDefinition scoreField = (DynamicUnitizedDomainFieldDefinition) FieldDefinitionNamed("CapacityGradientCollection_Score");

			// An empty or reversed range leaves the table empty after the clear above.
			if (min >= max)
				return;

			if (steps == 1) {
				int index = AddNew();
				headLossGradientField.SetValueAt(index, headLossGradientField.NumericConversionHandler.StorageDoubleFromViewDouble(min));
				scoreField.SetValueAt(index, 100.0);
				return;
			}

			double step = (max-min) / steps;
			double scoreStep = 100.0 / (steps-1);
			// scoreStep is moved into view units so each multiple can be converted back to storage
			// units as it is stored.
			scoreStep = scoreField.NumericConversionHandler.ViewDoubleFromStorageDouble(scoreStep);

			for (int i = 0; i < steps; i++) {
				int index = AddNew();
				headLossGradientField.SetValueAt(index, headLossGradientField.NumericConversionHandler.StorageDoubleFromViewDouble(min + (i+1)*step));
				scoreField.SetValue(index, scoreField.NumericConversionHandler.StorageDoubleFromViewDouble(i*scoreStep));
			}
		}

		/// <summary>
		/// Reverses the order of the scores while the gradients stay in place, so 0, 33.3, 66.7,
		/// 100 becomes 100, 66.7, 33.3, 0; an empty table is left unchanged.
		/// </summary>
		public void Invert()
		{
			double[] arr = new double[Count];
			IPositioningFieldDefinition scoreField = (IPositioningFieldDefinition) FieldDefinitionNamed("CapacityGradientCollection_Score");

			for(int i = 0; i < Count;i++)
				arr[i] = System.Convert.ToDouble(scoreField.GetValueAt(i));

			arr = ArrayLibrary.Reverse(arr);

			for(int i = 0; i < Count;i++)
				scoreField.SetValueAt(i, arr[i]);
		}

		public override bool AllowNew {
			get { return true; }
		}

		public override bool AllowEdit {
			get { return true; }
		}

		public override bool AllowRemove {
			get { return true; }
		}

		/// <summary>
		/// Both columns use dynamic unitized definitions with the formatter named by each field's
		/// type, and InitializeData relies on these for its unit conversions.
		/// </summary>
		protected override void InitializeFieldDefinitions() {
			IField field = null;

			field = CollectionFieldListManager.Field("CapacityGradientCollection_HeadLossGradient");
			FieldDefinitions.Add(new DynamicUnitizedDomainFieldDefinition(this, field, field.Name, (field as IEditField).DefaultValue, NumericPresentationManager[(field as IDomainField).FieldType.NumericFormatterName]));

			field = CollectionFieldListManager.Field("CapacityGradientCollection_Score");
			FieldDefinitions.Add(new DynamicUnitizedDomainFieldDefinition(this, field, field.Name, (field as IEditField).DefaultValue, NumericPresentationManager[(field as IDomainField).FieldType.NumericFormatterName]));
		}

		protected override void InitializeColumnDefinitions() {
			ColumnDefinitions.Add(new ColumnDefinition(FieldDefinitionNamed("CapacityGradientCollection_HeadLossGradient"), 15));
			ColumnDefinitions.Add(new ColumnDefinition(FieldDefinitionNamed("CapacityGradientCollection_Score"), 15));
		}
	}
}
