/*
 * Score table keyed by the elements a reference field points to. InitializeScoreMaps adds one row
 * per referenced id, ordered by label, and the compare-value column is a pick-only choice list
 * built from the referenced element manager. Both read ReferenceField when they run, so it must be
 * assigned first. Until then, InitializeScoreMaps leaves the table as it is and the picker is
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;

using Syrofen.Support.Support;
using Syrofen.Support.Units;
using Syrofen.Support.Library;
using Syrofen.Support.User;

using Syrofen.Domain;
using Syrofen.Framework.Adapting;
using Syrofen.Framework.Support;
using Syrofen.Framework.Application;
using Syrofen.Domain.ModelingObjects;
using Syrofen.Mapping;
using Syrofen.Mapping.Support;
using Syrofen.Mapping.Adapting;
using Syrofen.Framework.Manager;

namespace Syrofen.Water.PipeRenewalPlanner.EditorModel.Collections
{
	public class ReferenceScoreCollectionTableModel : ScoreCollectionTableModelBase
	{
		private IReferenceField m_fieldReferenced = null;

		public ReferenceScoreCollectionTableModel( 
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
			if ( ReferenceField != null )
			{
				ClearElements();
				// The map's int keys become the compare values in the order of their labels, and
				// every score starts at 0.
				IDictionary map = MappingDomainLibrary.BuildReferencedLabelMap( ReferenceField );
				double weight	= 1.0;
				if ( map.Count > 1 )
				{
					weight = 100.0 / ( map.Count - 1 );
				}
				int[] keysSorted = GetKeysSortedByValues( map );
				IPositioningFieldDefinition fdCompareValue		= FieldDefinitionNamed( "CompareValue" ) as IPositioningFieldDefinition;
				IPositioningFieldDefinition fdScore				= FieldDefinitionNamed( ScoreFieldName ) as IPositioningFieldDefinition;
				foreach ( int id in keysSorted )
				{
					int liIdx	= AddNew();
					fdCompareValue.SetValueAt( liIdx, id );
					fdScore.SetValueAt( liIdx, 0.0 );
				}
			}
		}

		public IReferenceField ReferenceField
		{
			get
			{
				return m_fieldReferenced;
			}
			set
			{
				m_fieldReferenced = value;
			}
		}

		protected override IFieldDefinition NewCompareValueFieldDefinition()
		{
			// The collection field is wrapped in a ReferenceField before the choice definition is
			// built on it.
			IField field = new ReferenceField( FieldNamed( "ReferenceScoreCollection_Value" ) as IEditField );
			ChoiceDomainFieldDefinition fdChoice = new ChoiceDomainFieldDefinition( this, field, "CompareValue", ( ( IEditField ) field ).DefaultValue );
			fdChoice.SupportsNoPositionChoicesDelegate = true;
			fdChoice.PickOnly = true;
			// Choices are shown by their Key and stored by their Value, and PickOnly limits input
			// to the offered list.
			fdChoice.ChoiceDisplayMember = "Key";
			fdChoice.ChoiceValueMember = "Value";
			fdChoice.ChoicesDelegate = new ChoicesDelegate( Choices );
			return fdChoice;
		}
		protected override string ScoreFieldName
		{
			get
			{
				return "ReferenceScoreCollection_Score";
			}
		}

		private IList Choices( IFieldDefinition fd, int id )
		{
			if ( ReferenceField != null )
			{
				//set up wrapper for Field Change Choices
				IModelingElementManager modelingElementManager = ReferenceField.ReferencedElementManager;
				// The wrapper adds an entry with value 0, labelled by the noneWithBrackets text,
				// and identifies elements by alias.
				ModelingElementManagerWrapper wrapper = new ModelingElementManagerWrapper( modelingElementManager, true, new DictionaryEntryEx( TextManager.Current[ "noneWithBrackets" ], 0 ), ElementIdentifierFormat.Alias );
				return wrapper.AvailableChoices( fd, id );
			}
			else
			{
				return new ArrayList();
			}
		}
		/// <summary>
		/// Copies keys and values into parallel arrays and lets Array.Sort(values, keys) move each
		/// id along with its label, so the map {7: B, 3: A} returns [3, 7]. Keys must be int and
		/// values mutually comparable, or the cast or the sort throws. Array.Sort is not stable, so
		/// ids with equal labels come out in no fixed order.
		/// </summary>
		private int[] GetKeysSortedByValues( IDictionary map )
		{
			int[] keys = new int[ map.Count ];
			object[] values = new object[ map.Count ];
			int count		= 0;
			foreach( DictionaryEntry de in map )
			{
				keys[ count ]	= ( int ) de.Key;
				values[ count ]	= de.Value;
				count++;
			}
			Array.Sort( values, keys );
			return keys;

		}
	}
}
