/*
 * Shared base for score tables that pair a compare value with a score and keep their settings on a
 * MainScoreAspect element of the domain data set. Subclasses supply the compare-value definition,
 * the score field name and InitializeScoreMaps, and the constructor builds two field definitions
 * and two columns from them. SetDynamicNumericFormatting and NotifyFormatChanged record the
 * assigned field's formatter, storage unit and data type. Commit writes the collection to the
 * aspect whose id the delegate returns.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using Syrofen.Domain;
using Syrofen.Framework.Adapting;
using Syrofen.Framework.Manager;
using Syrofen.Framework.Support;
using Syrofen.Support.Support;
using Syrofen.Support.Units;
using Syrofen.Domain.ModelingObjects;
using Syrofen.Mapping.Adapting;
using Syrofen.Support.Library;

namespace Syrofen.Water.PipeRenewalPlanner.EditorModel.Collections
{
	public abstract class ScoreCollectionTableModelBase : SelectableCollectionElementTableEditorModelBase
	{
		/// <summary>
		/// The delegate is invoked on every AspectID read, so the id is always current; it must not
		/// be null.
		/// </summary>
		private ElementIdDelegate m_delegateAspectID				= null;
		private IDomainDataSet m_domainDataSet						= null;
		private NumericFormatter m_formatterDynamic					= null;
		private IField m_assignedField								= null;

		public abstract void InitializeScoreMaps( double min, double max, int steps );
		protected abstract IFieldDefinition NewCompareValueFieldDefinition();
		protected abstract string ScoreFieldName
		{
			get;
		}

		public ScoreCollectionTableModelBase( 
			ICollectionFieldListManager aicflm,
			string stringName, 
			NumericPresentationManager anpm,
			ElementIdDelegate aspectIDDelegate,
			IDomainDataSet domainDataSet ) : 

			base( aicflm, stringName, anpm )
		{
			// Both values are stored before the definitions are built, because the subclass hooks
			// and SetValueStorageUnit read AspectID and DomainDataSet.
			m_delegateAspectID	= aspectIDDelegate;
			m_domainDataSet		= domainDataSet;
			InitializeFieldDefinitions();
			InitializeColumnDefinitions();
		}

		/// <summary>
		/// After the base commit, the collection is written into the aspect's support field named
		/// by this model's Name. This happens only for a positive id that exists in the data set.
		/// The method returns 1 whatever the base commit returned.
		/// </summary>
		public override int Commit()
		{
			base.Commit();
			if ( ( AspectID > 0 ) && DomainDataSet.Exists( AspectID ) )
			{
				IEditField field = DomainDataSet.FieldManager.SupportElementField( Name, "MainScoreAspect" ) as IEditField;
				field.SetValue( AspectID, CollectionFieldListManager );
			}
			return 1;
		}
		/// <summary>
		/// Reverses the score column by row position and leaves compare values in place, so scores
		/// 0, 50, 100 become 100, 50, 0.
		/// </summary>
		public void Invert()
		{
			double[] existScores = new double[ this.Count ];
			IPositioningFieldDefinition fdScore = ( IPositioningFieldDefinition ) this.FieldDefinitionNamed( ScoreFieldName );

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
		
		/// <summary>
		/// AssignedField is set first, so FieldDataType already reflects the new field. A unitized
		/// field uses its type's formatter and storage unit, and any other non-null field gets the
		/// text formatter and NoUnit. A null field clears the formatter and leaves the stored unit
		/// unchanged.
		/// </summary>
		public virtual void SetDynamicNumericFormatting( IField field )
		{
			AssignedField = field;
			if ( field == null )
			{
				DynamicFormatter = null;
			}
			else if ( field is IUnitizedField )
			{
				IDomainField domainField		= ( IDomainField ) field;
				IFieldType fieldType			= domainField.FieldType;
				
				DynamicFormatter				= NumericPresentationManager[ fieldType.NumericFormatterName ];
				SetValueStorageUnit( ( ( IUnitizedField ) field ).StorageUnitIndex );
			}
			else //text field
			{
				DynamicFormatter				= NumericPresentationManager[ NumericFormatterLibrary.GetNumericFormatterName( StandardNumericFormatters.Text ) ];
				SetValueStorageUnit( UnitConversionManager.UnitIndex.NoUnit );
			}
		}
		/// <summary>
		/// The formatter is set first, so the value pushed into the CompareValue definition and
		/// sent with FormatChanged is the new one. Only a numeric field triggers the cast to
		/// DynamicUnitizedDomainFieldDefinition.
		/// </summary>
		public virtual void NotifyFormatChanged( IField field )
		{
			SetDynamicNumericFormatting( field );
			SetFieldDataType( field );
			if ( field != null && field.FieldDataType == FieldDataType.IsNumeric )
			{
				( ( DynamicUnitizedDomainFieldDefinition ) this.FieldDefinitionNamed( "CompareValue" ) ).SetNumericFormatter( DynamicFormatter );
			}
			OnFormatChanged( new FormatChangeEventArgs( DynamicFormatter ) );
		}
		public void NotifyElementsChanged()
		{
			OnItemsChanged( new ItemsChangedEventArgs( ItemChangeType.ItemIndicesRemoved, null ) );
		}

		/// <summary>
		/// Removes every row by index in one call. This method is virtual, while ClearElements,
		/// which the InitializeScoreMaps overrides call, is not.
		/// </summary>
		public virtual void ResetElements()
		{
			IList list = new ArrayList();
			for ( int i = 0; i < this.Count; i++ )
			{
				list.Add( i );
			}
			this.RemoveIndices( list );
		}
		public void ClearElements()
		{
			IList list = new ArrayList();
			for ( int i = 0; i < this.Count; i++ )
			{
				list.Add( i );
			}
			this.RemoveIndices( list );
		}

		#region CollectionEditorModelBase Overrides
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
		#region SelectableCollectionElementTableEditorModelBase overrides
		/// <summary>
		/// Only column widths can change. With sorting and row reordering off, rows keep the order
		/// InitializeScoreMaps added them in, and that is the order Invert reverses.
		/// </summary>
		public override bool SupportsColumnLabelEditing
		{
			get
			{
				return false;
			}
		}
		public override bool SupportsColumnReordering
		{
			get
			{
				return false;
			}
		}
		public override bool SupportsColumnWidthResizing
		{
			get
			{
				return true;
			}
		}
		public override bool SupportsRowHeightResizing
		{
			get
			{
				return false;
			}
		}
		public override bool SupportsRowReordering
		{
			get
			{
				return false;
			}
		}
		public override bool SupportsSorting
		{
			get
			{
				return false;
			}
		}
		#endregion
		public FieldDataType FieldDataType
		{
			get
			{
				// With no field assigned, the data type is IsText.
				if ( AssignedField != null )
				{
					return AssignedField.FieldDataType;
				}
				else
				{
					return FieldDataType.IsText;
				}
			}
		}

		protected void SetValueStorageUnit( UnitConversionManager.UnitIndex unitIndex )
		{
			// An AspectID of -1 means nothing is written.
			if ( AspectID == -1 )
			{
				return;
			}

			// Stores the unit index as an int on the aspect's
			// MainScoreAspect_FieldStorageUnitIndex support field.
			IEditField field = DomainDataSet.FieldManager.SupportElementField( "MainScoreAspect_FieldStorageUnitIndex", "MainScoreAspect" ) as IEditField;
			field.SetValue( AspectID, ( int ) unitIndex );
		}
		protected void SetFieldDataType( IField field )
		{
			if ( AspectID == -1 )
			{
				return;
			}

			// A null field leaves the stored data type as it was.
			if ( field == null )
			{
				return;
			}

			IEditField fieldDataType = DomainDataSet.FieldManager.SupportElementField( "MainScoreAspect_FieldDataType", "MainScoreAspect" ) as IEditField;
			fieldDataType.SetValue( AspectID, ( int ) field.FieldDataType );
		}
		
		protected override void InitializeFieldDefinitions()
		{
			//can't do anything
			if ( this.DomainDataSet == null )
			{
				return;
			}
			// Clearing first lets the method run again without duplicates. The compare-value
			// definition goes first and the score definition second.
			this.FieldDefinitions.Clear();

			this.FieldDefinitions.Add( NewCompareValueFieldDefinition() );
			this.FieldDefinitions.Add( NewScoreFieldDefinition() );
		}
		protected override void InitializeColumnDefinitions()
		{
			//can't do anything
			if ( this.DomainDataSet == null )
			{
				return;
			}

			// Both columns look up definitions by name, so the subclass's compare-value definition
			// must be named CompareValue and the score field's Name must equal ScoreFieldName.
			this.ColumnDefinitions.Add( new ColumnDefinition( FieldDefinitionNamed( "CompareValue" ), 18 ) );
			this.ColumnDefinitions.Add( new ColumnDefinition( FieldDefinitionNamed( ScoreFieldName ), 18 ) );
		}
		protected IFieldDefinition NewScoreFieldDefinition()
		{
			IField field = FieldNamed( ScoreFieldName );
			// The definition is named after the field and uses the formatter named by the field's
			// type.
			return new UnitizedDomainFieldDefinition( this, field, field.Name, ( ( IEditField ) field ).DefaultValue, this.NumericPresentationManager[ ( ( IDomainField ) field ).FieldType.NumericFormatterName ] );
		}
		protected IField FieldNamed( string name )
		{
			return this.CollectionFieldListManager.Field( name );
		}

		protected int AspectID
		{
			get
			{
				return m_delegateAspectID();
			}
		}
		protected IDomainDataSet DomainDataSet
		{
			get
			{
				return m_domainDataSet;
			}
		}
		protected NumericFormatter DynamicFormatter
		{
			get
			{
				return m_formatterDynamic;
			}
			set
			{
				m_formatterDynamic = value;
			}
		}
		protected IField AssignedField
		{
			get
			{
				return m_assignedField;
			}
			set
			{
				m_assignedField = value;
			}
		}

	}
}
