/*
 * Provides a two-row score map for a true/false compare value, where each row holds the score
 * given to one boolean outcome.
 */
using System.Collections;
using Syrofen.Domain;
using Syrofen.Framework.Adapting;
using Syrofen.Framework.Manager;
using Syrofen.Support.Support;

namespace Syrofen.Water.PipeRenewalPlanner.EditorModel.Collections {
	public class BooleanScoreCollectionTableModel : ScoreCollectionTableModelBase{
		public BooleanScoreCollectionTableModel(ICollectionFieldListManager aicflm, string stringName, NumericPresentationManager anpm, ElementIdDelegate aspectIDDelegate, IDomainDataSet domainDataSet)	: base(aicflm, stringName, anpm, aspectIDDelegate, domainDataSet) {}
		/// <summary>
		/// Ignores min, max and steps: clears all rows, adds a true row and then a false row, each
		/// scored 0.0, and commits them together.
		/// </summary>
		public override void InitializeScoreMaps(double min, double max, int steps) {
			ClearElements();
			IPositioningFieldDefinition pfdCompareValue = FieldDefinitionNamed("CompareValue") as IPositioningFieldDefinition;
			IPositioningFieldDefinition pfdScore = FieldDefinitionNamed(ScoreFieldName) as IPositioningFieldDefinition;
			// create new entry for true
			int index = AddNew();
			pfdCompareValue.SetValueAt(index, true);
			pfdScore.SetValueAt(index, 0.0);
			// create new entry for false
			index = AddNew();
			pfdCompareValue.SetValueAt(index, false);
			pfdScore.SetValueAt(index, 0.0);
			
			Commit();
		}

		protected override IFieldDefinition NewCompareValueFieldDefinition() {
			IField boolVal = FieldNamed("BooleanScoreCollection_Value");
			// Builds the CompareValue definition from BooleanScoreCollection_Value as a pick-only
			// list with fixed True and False entries, shown by Key and stored by Value;
			// InitializeScoreMaps finds it under that CompareValue name.
			ChoiceDomainFieldDefinition fd = new ChoiceDomainFieldDefinition(this, boolVal, "CompareValue", (boolVal as IEditField).DefaultValue );
			IList ilbool = new ArrayList();
			ilbool.Add(new DictionaryEntryEx(TextManager.Current["True"], true, DictionaryEntryExStringType.NameValuePair));
			ilbool.Add(new DictionaryEntryEx(TextManager.Current["False"], false, DictionaryEntryExStringType.NameValuePair));
			fd.SupportsNoPositionChoicesDelegate = true;
			fd.PickOnly = true;
			fd.Choices = ilbool;
			fd.ChoiceDisplayMember = "Key";
			fd.ChoiceValueMember = "Value";
			return fd;
		}
		
		/// <summary>
		/// Name used to find the score field, both by InitializeScoreMaps and by the base class.
		/// </summary>
		protected override string ScoreFieldName {
			get { return "BooleanScoreCollection_Score"; }
		}
	}	
}
