/*
 * Score collection table whose compare values take their units and number formatting from an
 * assigned field, so a score map can be set up against any numeric field. The constructor assigns
 * that field, builds the field and column definitions, and gives the CompareValue definition the
 * field's storage unit, or Unassigned when the field is not unitized. InitializeScoreMaps replaces
 * all rows with evenly spaced compare values between the given limits and scores spread from 0 to
 * 100. The initialized flag keeps the definition-building overrides inert until the constructor
 * has stored the assigned field.
 */
using Syrofen.Framework.Adapting;
using Syrofen.Framework.Support;
using Syrofen.Support.Support;
using Syrofen.Domain;
using Syrofen.Water.PipeRenewalPlanner.Adapting;
using Syrofen.Water.PipeRenewalPlanner.Domain;
using Syrofen.Mapping.Adapting;

namespace Syrofen.Water.PipeRenewalPlanner.EditorModel.Collections
{
    public class UnitizedScoreCollectionTableModel : ScoreCollectionTableModelBase
    {
        #region Class Constants

        #endregion

        #region Class Variables

        /// <summary>
        /// Stays false while the base constructor runs; the constructor sets it once AssignedField
        /// and formatting are in place.
        /// </summary>
        private bool m_boolInitialized;
        #endregion

        #region Class Constructors

        public UnitizedScoreCollectionTableModel( ICollectionFieldListManager aicflm,
                                                  string stringName,
                                                  Syrofen.Framework.Manager.NumericPresentationManager anpm,
                                                  ElementIdDelegate aspectIDDelegate,
                                                  IDomainDataSet domainDataSet,
                                                  IField unitizedField )
            : base(aicflm, stringName, anpm, aspectIDDelegate, domainDataSet)
        {
            AssignedField = unitizedField;
            // Runs before the flag is set, so only the base formatting happens here; the storage
            // unit is applied explicitly below, after the CompareValue definition exists.
            SetDynamicNumericFormatting( unitizedField );
            m_boolInitialized = true;
            InitializeFieldDefinitions();
            if( unitizedField is IUnitizedField )
            {
                ((MainScoreDynamicUnitizedDomainFieldDefinition)FieldDefinitionNamed( "CompareValue" )).SetFieldStorageUnit( ((IUnitizedField)unitizedField).StorageUnitIndex, DynamicFormatter );
            }
            else
            {
                ((MainScoreDynamicUnitizedDomainFieldDefinition)FieldDefinitionNamed( "CompareValue" )).SetFieldStorageUnit( Support.Units.UnitConversionManager.UnitIndex.Unassigned, DynamicFormatter );
            }
            InitializeColumnDefinitions();
        }
        #endregion

        #region Class Properties

        #region IFieldModel Methods

        #endregion

        #region Implementation of ICollectionFieldListManager

        #endregion

        #region base class overrides

        public override void SetDynamicNumericFormatting( IField field )
        {
            base.SetDynamicNumericFormatting( field );

            // Calls made after construction also push the assigned field's storage unit to the
            // CompareValue definition; a non-unitized field leaves its unit unchanged.
            if( m_boolInitialized && AssignedField is IUnitizedField )
            {
                ((MainScoreDynamicUnitizedDomainFieldDefinition)FieldDefinitionNamed( "CompareValue" )).SetFieldStorageUnit( ((IUnitizedField)AssignedField).StorageUnitIndex, DynamicFormatter );
            }
        }
        public override void InitializeScoreMaps( double min, double max, int steps )
        {
            IPositioningFieldDefinition fdCompareValue = FieldDefinitionNamed( "CompareValue" ) as IPositioningFieldDefinition;
            IPositioningFieldDefinition fdScore = FieldDefinitionNamed( ScoreFieldName ) as IPositioningFieldDefinition;

            // When min is not below max the method returns without clearing, so the existing rows
            // are kept.
            if( min < max )
            {
                // The old rows are gone from here on; a steps value of zero or less then leaves
                // the table empty.
                ClearElements();
                DynamicUnitizedDomainFieldDefinition fdd = (DynamicUnitizedDomainFieldDefinition)FieldDefinitionNamed( "CompareValue" );

                // One step gives a single row at min with score 100, which keeps the score step
                // below from dividing by zero.
                if( steps == 1 ) //special case
                {
                    int index = this.AddNew();
                    // Compare values are given in view units and converted to storage units before
                    // being stored, while scores are stored as given.
                    fdCompareValue.SetValueAt( index, fdd.NumericConversionHandler.StorageDoubleFromViewDouble( min) );
                    fdScore.SetValueAt( index, 100.0 );
                }
                else if( steps > 0 )
                {
                    // Compare values run from min plus one increment up to max, and scores rise
                    // evenly from 0 to 100. For example, min 0, max 10 and steps 5 give increment
                    // 2 and score step 25, so the rows are (2, 0), (4, 25), (6, 50), (8, 75), (10,
                    // 100).
                    double increment = ( max - min ) / steps;
                    double scoreStep = 100.0 / ( steps - 1.0 );

                    for( int i = 0; i < steps; i++ )
                    {
                        int index = this.AddNew();
                        fdCompareValue.SetValueAt( index, fdd.NumericConversionHandler.StorageDoubleFromViewDouble( min + ( i + 1 ) * increment) );
                        fdScore.SetValueAt( index, i * scoreStep );
                    }
                }
            }
        }
        protected override void InitializeFieldDefinitions()
        {
            if (!m_boolInitialized)
                return;

            base.InitializeFieldDefinitions();
        }
        protected override void InitializeColumnDefinitions()
        {
            if (!m_boolInitialized)
                return;

            base.InitializeColumnDefinitions();
        }

        protected override IFieldDefinition NewCompareValueFieldDefinition()
        {
            IField valueField = FieldNamed( "UnitizedScoreCollection_Value" );

            // The wrapper holds its own storage and working units, so the CompareValue definition
            // can change them without touching the underlying value field.
            IField dynamicValueField = new DynamicUnitizedField( valueField as IUnitizedField );


            // The formatter and value storage unit are chosen only once. A unitized assigned field
            // gets the general ratio formatter with storage unit UserUndefined252, and any other
            // field gets the plain number formatter with no unit.
            if( null == DynamicFormatter )
            {
                if( AssignedField is IUnitizedField )
                {
                    DynamicFormatter = NumericPresentationManager[ Framework.Support.NumericFormatterLibrary.GetNumericFormatterName( Framework.Support.StandardNumericFormatters.FieldTableGeneralRatio9 ) ];
                    SetValueStorageUnit( Support.Units.UnitConversionManager.UnitIndex.UserUndefined252 );
                }
                else
                {
                    DynamicFormatter = StandardFormatters.Number();
                    SetValueStorageUnit( Support.Units.UnitConversionManager.UnitIndex.Unassigned );
                }
            }

            return new MainScoreDynamicUnitizedDomainFieldDefinition(this, dynamicValueField, "CompareValue", (dynamicValueField as IEditField).DefaultValue, DynamicFormatter );
        }

        protected override string ScoreFieldName
        {
            get { return "UnitizedScoreCollection_Score"; }
        }
        #endregion

        #endregion

        #region Class Methods

        #endregion

        #region Events and Event Handlers

        #endregion
    }
}
