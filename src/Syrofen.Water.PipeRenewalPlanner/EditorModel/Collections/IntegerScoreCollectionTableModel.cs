/*
 * Score table with one row per distinct integer value of the assigned field, each starting at
 * score 0, with a plain domain field definition for the compare-value column.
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
	public class IntegerScoreCollectionTableModel : ScoreCollectionTableModelBase
	{
		
		public IntegerScoreCollectionTableModel( 
			ICollectionFieldListManager aicflm,
			string stringName, 
			NumericPresentationManager anpm, 
			ElementIdDelegate aspectIDDelegate,
			IDomainDataSet domainDataSet ) : 

			base( aicflm, stringName, anpm, aspectIDDelegate, domainDataSet )
		{
		}

		/// <summary>
		/// min, max and steps are ignored. AssignedField must already be set through
		/// SetDynamicNumericFormatting, because it is used without a null check after the table has
		/// been cleared.
		/// </summary>
		public override void InitializeScoreMaps( double min, double max, int steps )
		{
			ClearElements();
			IDomainField field							= ( IDomainField ) AssignedField;
			ArrayList alInts							= new ArrayList( field.GetUniqueValues() );
			int iCount = alInts.Count;
			IPositioningFieldDefinition fdCompareValue	= FieldDefinitionNamed( "CompareValue" ) as IPositioningFieldDefinition;
			IPositioningFieldDefinition fdScore			= FieldDefinitionNamed( ScoreFieldName ) as IPositioningFieldDefinition;
			for ( int i = 0; i < iCount; i++ )
			{
				// Only boxed int values get a row; a long or null entry is skipped.
				if ( alInts[ i ] is int )
				{
					int liIdx = AddNew();
					fdCompareValue.SetValueAt( liIdx, alInts[ i ] );
					fdScore.SetValueAt( liIdx, 0.0 );
				}
			}
		}
		protected override IFieldDefinition NewCompareValueFieldDefinition()
		{
			IField field = FieldNamed( "IntegerScoreCollection_Value" );
			return new DomainFieldDefinition( this, field, "CompareValue", ( ( IEditField ) field ).DefaultValue );

		}
		protected override string ScoreFieldName
		{
			get
			{
				return "IntegerScoreCollection_Score";
			}
		}
		
	}
}
