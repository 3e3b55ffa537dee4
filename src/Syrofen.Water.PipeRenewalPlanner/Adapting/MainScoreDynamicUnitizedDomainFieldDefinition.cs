/*
 * Extends a dynamic unitized field definition for main score values: it always reports a double
 * data type, and its storage unit and formatter can be changed after construction.
 */
using System;
using Syrofen.Framework.Adapting;
using Syrofen.Support.Support;
using Syrofen.Support.Units;
using Syrofen.Water.PipeRenewalPlanner.Domain;
using Syrofen.Mapping.Adapting;


namespace Syrofen.Water.PipeRenewalPlanner.Adapting
{
    /// <summary>
    /// Defines a Normal Domain Field Definition
    /// </summary>
    public class MainScoreDynamicUnitizedDomainFieldDefinition : DynamicUnitizedDomainFieldDefinition
    {
        #region constructors
        public MainScoreDynamicUnitizedDomainFieldDefinition(
            IElementEditorModel aeditormodel,
            IField anattribute,
            string aname,
            object adefaultValue,
            NumericFormatter aformatter)
            : base(aeditormodel, anattribute, aname, adefaultValue, aformatter)
        {
        }
        #endregion
        #region methods

        /// <summary>
        /// The cast throws InvalidCastException if the constructor's attribute was not a
        /// DynamicUnitizedField. The storage unit is changed on the field before the formatter is
        /// replaced.
        /// </summary>
        public void SetFieldStorageUnit(UnitConversionManager.UnitIndex storageUnitIndex, NumericFormatter formatter)
        {
            ((DynamicUnitizedField)Attribute).SetStorageUnitIndex(storageUnitIndex);
            SetNumericFormatter(formatter);
        }
        #endregion


        #region properties

        /// <summary>
        /// Reports dataDouble whatever type the wrapped attribute itself would report.
        /// </summary>
        public override Syrofen.Support.Support.FieldDataType FieldDataType
        {
            get
            {
                return FieldDataType.dataDouble;
            }
        }

        #endregion

    }
}
