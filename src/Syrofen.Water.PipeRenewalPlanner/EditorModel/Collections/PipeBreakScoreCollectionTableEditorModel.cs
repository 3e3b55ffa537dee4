/*
 * Holds an editable two-column table of pipe break rates and scores. InitializeData refills the
 * table with evenly spaced rows, and Invert flips the score column. InitializeFieldDefinitions
 * creates both unitized field definitions, and InitializeColumnDefinitions, InitializeData and
 * Invert look them up by the same literal names. Values pass through each definition's numeric
 * conversion handler between view and storage units.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;

using Syrofen.Support.Support;
using Syrofen.Support.Units;
using Syrofen.Support.User;
using Syrofen.Support.Library;

using Syrofen.Domain;
using Syrofen.Framework.Application;
using Syrofen.Domain.ModelingObjects;
using Syrofen.Framework.Support;
using Syrofen.Framework.Adapting;
using Syrofen.Mapping.Adapting;
using Syrofen.Framework.Manager;

namespace Syrofen.Water.PipeRenewalPlanner.EditorModel.Collections
{
	public class PipeBreakScoreCollectionTableEditorModel : CollectionElementTableEditorModelBase
	{
		
		public PipeBreakScoreCollectionTableEditorModel( ICollectionFieldListManager aicflm, string stringName, NumericPresentationManager anpm ) : base( aicflm, stringName, anpm )
		{

		}

		public void InitializeData( double min, double max, int steps )
		{
			//Clear existing-------------------&
			if ( this.Count > 0 )
			{
				// Every current row index is collected first and removed in a single RemoveIndices
				// call, so Count is read before any row disappears.
				IList removedList = new ArrayList( this.Count );
				for ( int i = 0; i < this.Count; i++ )
				{
					removedList.Add( i );
				}
				this.RemoveIndices( removedList );
			}


			// The casts hold because InitializeFieldDefinitions creates both entries as
			// DynamicUnitizedDomainFieldDefinition, and these names must match the Name of the
			// fields created there.
			DynamicUnitizedDomainFieldDefinition d_breakRate = ( DynamicUnitizedDomainFieldDefinition ) this.FieldDefinitionNamed( "PipeBreakScoreCollection_BreakRate" );
			DynamicUnitizedDomainFieldDefinition d_score = ( DynamicUnitizedDomainFieldDefinition ) this.FieldDefinitionNamed( "PipeBreakScoreCollection_Score" );

			// When min is not below max, the table is only cleared. With steps of 0 or less, the
			// loop below adds no rows, and the double divisions do not throw.
			if ( min < max )
			{
				int liIdx;
				// A single step gives one row at min with the top score of 100.
				if ( steps == 1 )
				{
					liIdx = AddNew();
					d_breakRate.SetValueAt( liIdx, d_breakRate.NumericConversionHandler.StorageDoubleFromViewDouble( min ) );
					d_score.SetValueAt( liIdx, 100.0 );
				}
				else
				{
					// Rows sit at the upper end of each interval, and scores rise linearly from 0
					// to 100. For min 0, max 3 and steps 4, the interval is 0.75 and the break
					// rates are 0.75, 1.5, 2.25 and 3. The score step is 33.33, so the scores are
					// 0, 33.3, 66.7 and 100 before unit conversion.
					double interval = ( max - min ) / steps;
					double scoreStep = 100.0 / ( steps - 1 );
					scoreStep = d_score.NumericConversionHandler.ViewDoubleFromStorageDouble( scoreStep );

					for ( int i = 0; i < steps; i++ )
					{
						liIdx = AddNew();
						d_breakRate.SetValueAt( liIdx , d_breakRate.NumericConversionHandler.StorageDoubleFromViewDouble( min + ( i + 1 ) * interval ));
						d_score.SetValue( liIdx, d_score.NumericConversionHandler.StorageDoubleFromViewDouble( i * scoreStep ) );
					}
				}
			}

		}
		public void Invert()
		{
			// Reads every score, reverses the array and writes it back by row position, so break
			// rates stay in place and scores 0, 50, 100 become 100, 50, 0.
			double[] existScores = new double[ this.Count ];
			IPositioningFieldDefinition fdScore = ( IPositioningFieldDefinition ) this.FieldDefinitionNamed( "PipeBreakScoreCollection_Score" );

			for ( int i = 0; i < this.Count; i ++ )
			{
				existScores[ i ] = Convert.ToDouble( fdScore.GetValueAt( i ) );
			}
			existScores = ArrayLibrary.Reverse( existScores );
			for ( int i = 0; i < this.Count; i ++ )
			{
				fdScore.SetValueAt( i, existScores[ i ] );
			}
		}


		#region CollectionEditorModelBase Overrides
		/// <summary>
		/// The user may add, edit and remove rows.
		/// </summary>
		public override bool AllowNew
		{
			get
			{
				return true;
			}
		}
		public override bool AllowEdit
		{
			get
			{
				return true;
			}
		}
		public override bool AllowRemove
		{
			get
			{
				return true;
			}
		}
		#endregion

		#region CollectionElementTableEditorModelBase Overrides
		protected override void InitializeFieldDefinitions()
		{

			//Unconditional=====================&
			//---------BreakRate-----------------&
			IField domainField = null;
			domainField = CollectionFieldListManager.Field( "PipeBreakScoreCollection_BreakRate" );
			// Each definition takes the domain field's name and default value, plus the numeric
			// formatter named by its field type.
			FieldDefinitions.Add( new DynamicUnitizedDomainFieldDefinition( this, domainField, domainField.Name, ( ( IEditField ) domainField ).DefaultValue, this.NumericPresentationManager[ ( ( IDomainField ) domainField ).FieldType.NumericFormatterName ] ) );
			//---------Score---------------------&
			domainField = CollectionFieldListManager.Field( "PipeBreakScoreCollection_Score" );
			FieldDefinitions.Add( new DynamicUnitizedDomainFieldDefinition( this, domainField, domainField.Name, ( ( IEditField ) domainField ).DefaultValue, this.NumericPresentationManager[ ( ( IDomainField ) domainField ).FieldType.NumericFormatterName ] ) );

		}
		protected override void InitializeColumnDefinitions()
		{
			base.ColumnDefinitions.Add( new ColumnDefinition( FieldDefinitionNamed( "PipeBreakScoreCollection_BreakRate" ), 15 ) );
			base.ColumnDefinitions.Add( new ColumnDefinition( FieldDefinitionNamed( "PipeBreakScoreCollection_Score" ), 15 ) );

		}
		#endregion
		
	}
}
