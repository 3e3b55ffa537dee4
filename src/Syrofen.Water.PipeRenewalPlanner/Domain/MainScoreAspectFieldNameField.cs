/*
 * Presents the field chosen for each main score aspect as a single editable FieldNameProperties
 * value. The support element stores that choice as three strings: a field name, an alternative
 * type name and a result record type name. Reads go through a per-id cache that GetFieldName fills
 * on demand by turning the stored strings into a domain element, result or modeling element field
 * description. SetValue works the other way, caching the new object and then splitting it back
 * into the three stored strings through SetFieldValues. The backing support element fields are
 * looked up lazily by name from the domain data set's field manager and then kept.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using Syrofen.Domain;
using Syrofen.Framework.Support;
using Syrofen.Support.Support;

namespace Syrofen.Water.PipeRenewalPlanner.Domain
{
    public class MainScoreAspectFieldNameField : IEditField
    {
        /// <summary>
        /// Class Constructor
        /// </summary>
        public MainScoreAspectFieldNameField(string name, IDomainDataSet domainDataSet)
        {
            m_stringName = name;
            m_domainDataSet = domainDataSet;
        }

        #region IField members

        public object GetValue( int id )
        {
            // A cache miss triggers a lookup; if the stored field name is empty nothing is cached,
            // so the second check fails and null is returned.
            if( !Values.ContainsKey( id ) )
            {
                GetFieldName( id );
            }
            if( Values.ContainsKey( id ) )
            {
                return Values[ id ];
            }

            return null;
        }

        /// <summary>
        /// Ids whose stored field name is empty are left out of the result rather than mapped to
        /// null.
        /// </summary>
        public IDictionary GetValues( HmIDCollection ids )
        {
            IDictionary dValues = new Hashtable( ids.Count );

            for( int i = 0 ; i < ids.Count ; i++ )
            {
                if( !Values.ContainsKey( ids[ i ] ) )
                {
                    GetFieldName( ids[ i ] );
                }
                if( Values.ContainsKey( ids[ i ] ) )
                {
                    dValues.Add( ids[ i ], Values[ ids[ i ] ] );
                }
            }
            return dValues;
        }

        /// <summary>
        /// Returns only what is already cached; ids never read or set through this instance are
        /// absent.
        /// </summary>
        public IDictionary GetValues()
        {
            IDictionary dValues = new Hashtable( Values.Count );
            foreach( KeyValuePair<int, FieldNameProperties> kvp in Values )
            {
                dValues.Add( kvp.Key, kvp.Value );
            }

            return dValues;
        }

        public int Id
        {
            get { return 1; }
        }

        public string Label
        {
            get
            {
                return TextManager.Current[ Name ];
            }
            // Label, Notes and Category ignore assignments; the label is always the text looked up
            // for Name.
            set { }
        }

        public string Name
        {
            get
            {
                return m_stringName;
            }
        }

        public string Notes
        {
            get
            {
                return string.Empty;
            }
            set { }
        }

        public string Category
        {
            get
            {
                return string.Empty;
            }
            set { }
        }
        public FieldDataType FieldDataType
        {
            get
            {
                return FieldDataType.String;
            }
        }

        #endregion

        #region IEditField members

        public object DefaultValue
        {
            // A new object is built on every read, labelled with the text for
            // UnreferencedFieldName.
            get { return new GenericFieldNameProperties( "UnreferencedFieldName", Support.Support.TextManager.Current[ "UnreferencedFieldName" ], FieldDataType.String ); }
        }

        public void SetValue( int id, object value )
        {
            // Values of any other type are ignored without error.
            if( value is FieldNameProperties )
            {
                if( !Values.ContainsKey( id ) )
                {
                    Values.Add( id, null );
                }
                // The cache is updated before the stored strings, and later reads of this id
                // return the cached object without re-reading those strings.
                Values[ id ] = (FieldNameProperties)value;
                SetFieldValues( id, (FieldNameProperties)value );
            }
        }

        /// <summary>
        /// Bulk assignment has no effect on this field.
        /// </summary>
        public void SetValues( SetValuesOperation operation, object value )
        {
        }
        #endregion

        #region Private Methods
        private void GetFieldName( int id )
        {
            string fieldName = (string)FieldNameField.GetValue( id );
            string alternativeTypeName = (string)AlternativeTypeNameField.GetValue( id );
            string resultRecordTypeName = (string)ResultRecordTypeNameField.GetValue( id );
            FieldDataType type = (FieldDataType)FieldDataTypeField.GetValue( id );


            // A null or empty name means no field is selected, so the id stays uncached.
            if( fieldName == null || fieldName == string.Empty )
                return;

            IDomainElementField det;

            IDomainElementManager dem = DomainDataSet.DomainElementManager( 69 );
            // The alternative type name takes precedence: when it is non-empty the field is
            // treated as a domain element field even if a record type name is also stored. For
            // example, name X with alternative type A and record type R yields a
            // DomainElementFieldNameProperties for X on A.
            if( alternativeTypeName != null && alternativeTypeName != string.Empty )
            {
                det = (IDomainElementField)dem.DomainElementField( fieldName, alternativeTypeName );

                Values.Add( id, new DomainElementFieldNameProperties( det ) );
            }
            else if( ( alternativeTypeName == null || alternativeTypeName == string.Empty ) && resultRecordTypeName != null && resultRecordTypeName != string.Empty )
            {
                IResultField rf = dem.ResultField( fieldName, resultRecordTypeName ) as IResultField;

                Values.Add( id, new ResultFieldNameProperties( rf ) );
            }
            else
            {
                // With both type names empty, the name refers to a plain modeling element field.
                IField f = dem.ModelingElementField( fieldName );

                Values.Add( id, new ModelingElementFieldNameProperties( f ) );
            }
        }
        /// <summary>
        /// Each kind writes an empty string for the type name that does not apply, so a result
        /// field stores an empty alternative type name and a domain element field stores an empty
        /// record type name. GetFieldName depends on this to rebuild the same kind.
        /// </summary>
        private void SetFieldValues( int id, FieldNameProperties fieldNameProperties )
        {
            string fieldName = fieldNameProperties.Name;
            string alternativeTypeName = string.Empty;
            string resultRecordTypeName = string.Empty;

            switch( fieldNameProperties.FieldType )
            {
                case FieldType.DomainElementField:
                    DomainElementFieldNameProperties deProperty = (DomainElementFieldNameProperties)fieldNameProperties;
                    alternativeTypeName = deProperty.AlternativeTypeName;
                    break;

                case FieldType.ResultField:
                    ResultFieldNameProperties rsProperty = (ResultFieldNameProperties)fieldNameProperties;
                    resultRecordTypeName = rsProperty.RecordTypeName;
                    break;

                case FieldType.FieldDefinition:
                    alternativeTypeName = string.Empty;
                    resultRecordTypeName = string.Empty;
                    break;

                default:
                    // Any other field type throws InvalidOperationException before any stored
                    // string is written.
                    throw new System.InvalidOperationException();
            }

            FieldNameField.SetValue( id, fieldName );
            AlternativeTypeNameField.SetValue( id, alternativeTypeName );
            ResultRecordTypeNameField.SetValue( id, resultRecordTypeName );
        }

        /// <summary>
        /// Created on first use and keyed by support element id.
        /// </summary>
        private IDictionary<int, FieldNameProperties> Values
        {
            get
            {
                if( m_values == null )
                {
                    m_values = new Dictionary<int, FieldNameProperties>();
                }
                return m_values;
            }
        }
        IDomainDataSet DomainDataSet
        {
            get
            {
                return m_domainDataSet;
            }
        }
        private IEditField FieldNameField
        {
            get
            {
                if( null == m_fieldFieldName )
                {
                    // The as cast leaves this null when the named field is not an IEditField, and
                    // the null check then repeats the lookup on every access.
                    m_fieldFieldName = DomainDataSet.FieldManager.SupportElementField( "MainScoreAspect_FieldName", "MainScoreAspect" ) as IEditField;
                }
                return m_fieldFieldName;
            }
        }
        private IEditField AlternativeTypeNameField
        {
            get
            {
                if( null == m_fieldAlternativeTypeName )
                {
                    m_fieldAlternativeTypeName = DomainDataSet.FieldManager.SupportElementField( "MainScoreAspect_AlternativeTypeName", "MainScoreAspect" ) as IEditField;
                }
                return m_fieldAlternativeTypeName;
            }
        }
        private IEditField ResultRecordTypeNameField
        {
            get
            {
                if( null == m_fieldResultRecordTypeName )
                {
                    m_fieldResultRecordTypeName = DomainDataSet.FieldManager.SupportElementField( "MainScoreAspect_ResultRecordTypeName", "MainScoreAspect" ) as IEditField;
                }
                return m_fieldResultRecordTypeName;
            }
        }
        private IEditField FieldDataTypeField
        {
            get
            {
                if( null == m_fieldFieldDataType )
                {
                    m_fieldFieldDataType = DomainDataSet.FieldManager.SupportElementField( "MainScoreAspect_FieldDataType", "MainScoreAspect" ) as IEditField;
                }
                return m_fieldFieldDataType;
            }
        }
        #endregion

        #region Private Member Variables

        private string m_stringName;
        private IDictionary<int, FieldNameProperties> m_values;
        private IDomainDataSet m_domainDataSet;
        private IEditField m_fieldFieldName;
        private IEditField m_fieldAlternativeTypeName;
        private IEditField m_fieldResultRecordTypeName;
        private IEditField m_fieldFieldDataType;
        #endregion
    }
}
