/*
 * Fills a score table with one row per distinct date-time value of the assigned field, each
 * starting at score 0. It also supplies the date-time compare-value definition and the score field
 * name, from which ScoreCollectionTableModelBase builds its two columns.
 */
using System;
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
	public class DateTimeScoreCollectionTableModel : ScoreCollectionTableModelBase
	{
		
		public DateTimeScoreCollectionTableModel( 
			ICollectionFieldListManager aicflm,
			string stringName, 
			NumericPresentationManager anpm, 
			ElementIdDelegate aspectIDDelegate,
			IDomainDataSet domainDataSet ) : 

			base( aicflm, stringName, anpm, aspectIDDelegate, domainDataSet )
		{
		}

		/// <summary>
		/// min, max and steps are not used. With no assigned field, the existing rows stay
		/// untouched. Entries from GetUniqueValues that are not DateTime, such as null, get no row.
		/// </summary>
		public override void InitializeScoreMaps( double min, double max, int steps )
		{
			if ( AssignedField != null )
			{
				ClearElements();
				IPositioningFieldDefinition fdCompareValue		= FieldDefinitionNamed( "CompareValue" ) as IPositioningFieldDefinition;
				IPositioningFieldDefinition fdScore				= FieldDefinitionNamed( ScoreFieldName ) as IPositioningFieldDefinition;
				ArrayList alDateTimes							= new ArrayList( ((IDomainField)AssignedField).GetUniqueValues() );
				int iCount = alDateTimes.Count;
				for ( int i = 0; i < iCount; i++ )
				{
					if ( alDateTimes[ i ] is DateTime )
					{
						int liIdx = AddNew();
						fdCompareValue.SetValueAt( liIdx, alDateTimes[ i ] );
						fdScore.SetValueAt( liIdx, 0.0 );
					}
				}
			}
		}
		protected override IFieldDefinition NewCompareValueFieldDefinition()
		{
			IField field = FieldNamed( "DateTimeScoreCollection_Value" );
			// Records the date-time storage unit on the current aspect each time the field
			// definitions are built; SetValueStorageUnit skips this when AspectID is -1.
			SetValueStorageUnit( UnitConversionManager.UnitIndex.DateTime_DateTimeValue );
			return new DomainDateTimeFieldDefinition( this, field, "CompareValue", ( ( IEditField ) field ).DefaultValue );
		}

		protected override string ScoreFieldName
		{
			get
			{
				return "DateTimeScoreCollection_Score";
			}
		}
		
	}
}
