/*
 * A placeholder domain field built on NullField, with no unique values (an empty double array) and
 * a null field type.
 */
using System;

using Syrofen.Domain;
using Syrofen.Framework.Support;

namespace Syrofen.Water.PipeRenewalPlanner.Domain
{
    public class NullDomainField : NullField, IDomainField
    {
        public NullDomainField( string name, string label )
            : base( name, label )
        {
        }

        #region IDomainField Members
        public Array GetUniqueValues()
        {
            return new double[ 0 ];
        }

        public IFieldType FieldType
        {
            get { return null; }
        }

        #endregion
    }
}
