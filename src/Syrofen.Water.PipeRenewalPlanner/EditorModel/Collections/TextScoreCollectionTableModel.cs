/*
 * Score table with one row per distinct text value of the assigned field, capped at 31 rows, each
 * starting at score 0, with a plain domain field definition for the compare-value column.
 */
using System.Collections;

using Syrofen.Domain;
using Syrofen.Framework.Adapting;
using Syrofen.Framework.Support;
using Syrofen.Support.Support;
using Syrofen.Support.Units;
using Syrofen.Domain.ModelingObjects;
using Syrofen.Framework.Manager;

namespace Syrofen.Water.PipeRenewalPlanner.EditorModel.Collections
{
	public class TextScoreCollectionTableModel : ScoreCollectionTableModelBase
	{
		
		public TextScoreCollectionTableModel( 
			ICollectionFieldListManager aicflm,
			string stringName, 
			NumericPresentationManager anpm, 
			ElementIdDelegate aspectIDDelegate,
			IDomainDataSet domainDataSet ) : 

			base( aicflm, stringName, anpm, aspectIDDelegate, domainDataSet )
		{
		}

		public override void InitializeScoreMaps( double min, double max, int steps )
		{
			// The table is cleared before the null check, so with no assigned field it ends up
			// empty.
			ClearElements();
			IDomainField field							= ( IDomainField ) AssignedField;
			if ( field == null )
			{
				return;
			}
			ArrayList alStrings							= new ArrayList( field.GetUniqueValues() );
			int iCount = alStrings.Count;
			// With more than 31 values, the first 30 are kept and the 31st is replaced by "...".
			// For example, 50 unique values give 31 rows, and the last one reads "...".
			if ( iCount > 31 )
			{
				iCount = 31;
				alStrings[ iCount - 1 ]					= "...";
			}
			IPositioningFieldDefinition fdCompareValue	= FieldDefinitionNamed( "CompareValue" ) as IPositioningFieldDefinition;
			IPositioningFieldDefinition fdScore			= FieldDefinitionNamed( ScoreFieldName ) as IPositioningFieldDefinition;
			for ( int i = 0; i < iCount; i++ )
			{
				// Entries that are not strings, such as null, get no row.
				if ( alStrings[ i ] is string )
				{
					int liIdx = AddNew();
					fdCompareValue.SetValueAt( liIdx, alStrings[ i ] );
					fdScore.SetValueAt( liIdx, 0.0 );
				}
			}
		}
		protected override IFieldDefinition NewCompareValueFieldDefinition()
		{
			IField field = FieldNamed( "TextScoreCollection_Value" );
			return new DomainFieldDefinition( this, field, "CompareValue", ( ( IEditField ) field ).DefaultValue );
		}
		protected override string ScoreFieldName
		{
			get
			{
				return "TextScoreCollection_Score";
			}
		}
		
	}
}
