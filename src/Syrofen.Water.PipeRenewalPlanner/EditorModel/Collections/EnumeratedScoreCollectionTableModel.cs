/*
 * Score table keyed by the members of an enumerated field. InitializeScoreMaps adds one row per
 * member, and the compare-value column is a pick-only choice list filled by Choices. Both read
 * EnumeratedField when they run, so it must be set before InitializeScoreMaps can fill anything.
 * Setting it later changes the offered choices without rebuilding the definitions.
 */
using System.Collections.Generic;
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
	public class EnumeratedScoreCollectionTableModel : ScoreCollectionTableModelBase
	{
		private IEnumeratedField m_fieldEnumerated = null;

		public EnumeratedScoreCollectionTableModel( 
			ICollectionFieldListManager aicflm,
			string stringName, 
			NumericPresentationManager anpm,
			ElementIdDelegate aspectIDDelegate,
			IDomainDataSet domainDataSet ) : 

			base( aicflm, stringName, anpm, aspectIDDelegate, domainDataSet )
		{
		}

		/// <summary>
		/// Rows follow the order GetEnumeratedMembers returns, each compare value is the member's
		/// EnumerationValue, and every score starts at 0. Without an EnumeratedField, nothing is
		/// cleared or added.
		/// </summary>
		public override void InitializeScoreMaps( double min, double max, int steps )
		{
			if ( EnumeratedField != null )
			{
				ClearElements();
				IEnumeratedMember[] members		= EnumeratedField.GetEnumeratedMembers();
				double weight					= 100.0 / ( members.Length - 1 );
				IPositioningFieldDefinition fdCompareValue		= FieldDefinitionNamed( "CompareValue" ) as IPositioningFieldDefinition;
				IPositioningFieldDefinition fdScore				= FieldDefinitionNamed( ScoreFieldName ) as IPositioningFieldDefinition;
				for ( int i = 0; i < members.Length; i++ )
				{
					int liIdx	= AddNew();
					fdCompareValue.SetValueAt( liIdx, members[ i ].EnumerationValue );
					fdScore.SetValueAt( liIdx, 0.0 );
				}
			}
		}

		public IEnumeratedField EnumeratedField
		{
			get
			{
				return m_fieldEnumerated;
			}
			set
			{
				m_fieldEnumerated = value;
			}
		}

		protected override IFieldDefinition NewCompareValueFieldDefinition()
		{
			IField field = FieldNamed( "EnumeratedScoreCollection_Value" );
			// Choices are shown by their Key and stored by their Value, and PickOnly limits input
			// to the offered list.
			ChoiceDomainFieldDefinition fdChoice = new ChoiceDomainFieldDefinition( this, field, "CompareValue", ( ( IEditField ) field ).DefaultValue );
			fdChoice.SupportsNoPositionChoicesDelegate = true;
			fdChoice.PickOnly = true;
			fdChoice.ChoiceDisplayMember = "Key";
			fdChoice.ChoiceValueMember = "Value";
			fdChoice.ChoicesDelegate = new ChoicesDelegate( Choices );
			return fdChoice;
		}
		protected override string ScoreFieldName
		{
			get
			{
				return "EnumeratedScoreCollection_Score";
			}
		}

		private IList Choices( IFieldDefinition fd, int id )
		{
			// With no field assigned, the picker offers no choices.
			if ( EnumeratedField != null )
			{
				return ChoiceFieldDefinitionFactory.NewFactoryChoiceList( EnumeratedField );
			}
			else
			{
				return new ArrayList();
			}
		}
	}
}
