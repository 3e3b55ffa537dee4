/*
 * Wraps an existing unitized field so that its unit handling can be set separately from the
 * wrapped field. Value reads and writes, the identifying properties, the default value, the field
 * type and the unique values delegate to the inner field, cast to IEditField or IDomainField where
 * those interfaces are needed. The wrapper keeps two things for itself: the storage unit, which
 * SetStorageUnitIndex can override, and the working unit, which exists only in the wrapper. The
 * reported data type is fixed at Double.
 */
using System;
using System.Collections;

using Syrofen.Domain;
using Syrofen.Domain.ModelingObjects;
using Syrofen.Domain.ModelingObjects.DomainEdit;
using Syrofen.Framework;
using Syrofen.Support.Support;
using Syrofen.Support.Units;
using Syrofen.Framework.Support;


namespace Syrofen.Water.PipeRenewalPlanner.Domain
{
    public class DynamicUnitizedField : IEditField, IUnitizedField, IDomainField
    {
        /// <summary>
        /// The wrapped field is stored as given; the delegating members need it to be non-null, and
        /// the editing and domain members need it to also implement IEditField and IDomainField.
        /// </summary>
        public DynamicUnitizedField( IUnitizedField field )
        {
            m_field = field;
        }

        /// <summary>
        /// Sets both units together, so after this call the working unit equals the new storage
        /// unit until WorkingUnitIndex is assigned again.
        /// </summary>
        public void SetStorageUnitIndex( Support.Units.UnitConversionManager.UnitIndex storageUnitIndex )
        {
            m_storageUnitIndex = storageUnitIndex;
            WorkingUnitIndex = storageUnitIndex;
        }

        #region IField Members

        public object GetValue( int id )
        {
            return Field.GetValue( id );
        }

        public IDictionary GetValues( HmIDCollection ids )
        {
            return Field.GetValues( ids );
        }

        public IDictionary GetValues()
        {
            return Field.GetValues();
        }

        public int Id
        {
            get { return Field.Id; }
        }

        public string Label
        {
            get
            {
                return Field.Label;
            }
            set
            {
                Field.Label = value;
            }
        }

        public string Name
        {
            get { return Field.Name; }
        }

        public string Notes
        {
            get
            {
                return Field.Notes;
            }
            set
            {
                Field.Notes = value;
            }
        }

        public string Category
        {
            get
            {
                return Field.Category;
            }
            set
            {
                Field.Category = value;
            }
        }
        public FieldDataType FieldDataType
        {
            get
            {
                // Always Double, whatever data type the wrapped field reports.
                return FieldDataType.Double;
            }
        }

        #endregion

        #region IEditField Members

        public object DefaultValue
        {
            get
            {
                return ((IEditField)Field).DefaultValue;
            }
        }

        public void SetValue( int id, object value )
        {
            ((IEditField)Field).SetValue( id, value );
        }

        public void SetValues( SetValuesOperation operation, object value )
        {
            ((IEditField)Field).SetValues( operation, value );
        }

        #endregion

        #region IUnitizedField Members

        public Support.Units.UnitConversionManager.UnitIndex StorageUnitIndex
        {
            get
            {
                // Unassigned marks that there is no override: passing it to SetStorageUnitIndex
                // makes this getter fall back to the wrapped field's storage unit.
                if( Support.Units.UnitConversionManager.UnitIndex.Unassigned == m_storageUnitIndex )
                {
                    return Field.StorageUnitIndex;
                }
                else return m_storageUnitIndex;
            }
        }

        public double GetDoubleValue( int id )
        {
            return Field.GetDoubleValue( id );
        }

        public Support.Units.UnitConversionManager.UnitIndex WorkingUnitIndex
        {
            get
            {
                // Not delegated: until SetStorageUnitIndex or this setter runs, it holds the
                // enum's default value rather than the wrapped field's working unit.
                return m_workingUnitIndex;
            }
            set
            {
                m_workingUnitIndex = value;
            }
        }

        #endregion

        #region IDomainField Members

        public IFieldType FieldType
        {
            get { return ((IDomainField)Field).FieldType; }
        }

        public Array GetUniqueValues()
        {
            return ((IDomainField)Field).GetUniqueValues();
        }
        #endregion

        #region Private Methods and Properties
        IUnitizedField Field
        {
            get { return m_field; }
        }

        private IUnitizedField m_field;
        private UnitConversionManager.UnitIndex m_storageUnitIndex;
        private UnitConversionManager.UnitIndex m_workingUnitIndex;
        #endregion

    }
}
