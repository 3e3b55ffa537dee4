using System;
using Syrofen.Domain;
using Syrofen.Framework.Adapting;
using Syrofen.Framework.EditorModel;
using Syrofen.Framework.Manager;
using Syrofen.Support.Library;
using Syrofen.Support.Support;
using Syrofen.Support.Units;

namespace Syrofen.Water.PipeRenewalPlanner.Adapting
{
    /// <summary>
    /// Same result lookup as MainScoreUnitizedResultFieldDefinition, but it opens the EpaNetEngine
    /// result connection instead of the scoring engine's. Missing, NaN or unreadable values show as
    /// the localized "notAvailable_short" text.
    /// </summary>
    public class PipeUnitizedResultFieldDefinition : UnitizedResultNonTimeVariantFieldDefinitionBase
    {
        #region constructors

        /// <summary>
        /// Constructor.  Requires an editor model since a domain
        /// field and result field definitions must always have
        /// an element id for use with the supporting field value
        /// object and the event model must be tied to the editor model
        /// </summary>
        /// <param name="editorModel"></param>
        /// <param name="resultField"></param>
        /// <param name="scenarioManager"></param>
        /// <param name="nf"></param>
        public PipeUnitizedResultFieldDefinition(IElementEditorModel editorModel,
                                               IResultNonTimeVariantField resultField,
                                               Syrofen.Domain.IScenarioManager scenarioManager,
                                               NumericFormatter nf,
                                               ElementIdDelegate elementIdDelegate,
                                               ElementIdDelegate parentIDDelegate)
            : base(editorModel, resultField, scenarioManager, nf)
        {
            // Either delegate may be null, in which case ElementID or ParentID reports -1.
            m_elementIdDelegate = elementIdDelegate;
            m_parentIDDelegate = parentIDDelegate;
        }

        #endregion

        /// <summary>
        /// Returns the field value or the default null value
        /// </summary>
        /// <param name="aid"></param>
        /// <returns></returns>
        /// <remarks>
        /// This implementation is non-standard (no override for a not found non-time
        /// variant field is used) but required for calculation engines
        /// because there are some cases where the time variant result for
        /// the particular element.  This only
        /// applies to calculation engines and is specifically coded to return
        /// null values when:
        /// 1) The scenario doesn't have any results, like the idle scenario or
        /// 2) It's a calculation engines and a particular ISourceSinkTrace
        ///     within the engine has failed to calculate results for the given element.
        /// There is atleast one case this can apply - diameter based engines,
        /// where there are some values that can't be calculated via the calculators.
        /// 
        /// There is editorModel related functionality ensure that a refresh will be
        /// perfomed on the view whenever the result non-time variant manager has its
        /// underlying data modified.
        /// </remarks>
        protected override object GetFieldValue(int aid)
        {
            // The delegate's element id takes precedence. aid is used only when there is no
            // delegate or the delegate returns -1.
            int elementId = ElementID;
            if (elementId == -1)
            {
                elementId = aid;
            }

            // Unlike a missing element id, a missing parent id has no fallback, and it throws
            // IndexOutOfRangeException.
            int parentId = ParentID;
            if (parentId == -1)
            {
                throw (new IndexOutOfRangeException());
            }

            // The following is necessary to display results after a
            // scoring run.  In the Pipe Renewal Calculator Data Model
            // the Fields are assigned to the Element Type called NumericalEngine.
            // There are built in and custom calculator engines, each one having
            // it's own Class Storage aspect.  When using the built in engine DLE can
            // keep track of the results and the corresponding storage aspect ID.
            // The built in engine handles this under the covers.  However, we're
            // not using a built in calculator, so we need to bypass the way DLE handles this
            // and do it our self.  The innsidious part is that you have to know what state your
            // scenario manager is in for this to work.  If this is done at the wrong time you get no
            // results
            IResultDataConnection conn = ScenarioManager.DomainDataSet.NumericalEngine("EpaNetEngine").ResultDataConnection;
            // The connection is opened at most once per parent id and stays open for later reads.
            if (!conn.IsActive(parentId))
            {
                conn.Open(parentId);
            }

            // A parent with no results, such as an idle scenario, gets the not-available text
            // without any read.
            if (ResultField.HasResults(parentId))
            {
                try
                {
                    object fieldValue = ResultNonTimeVariantField.GetValue(elementId, parentId);
                    // if we are dealing with numbers we need to further transform
                    if (fieldValue is double)
                    {
                        // NaN marks a value the engine could not calculate for this element and is
                        // shown as not available. Other doubles are converted from storage to view
                        // units.
                        if (!double.IsNaN((double)fieldValue))
                        {
                            return NumericConversionHandler.ViewStringFromStorageDouble((double)fieldValue);
                        }
                        else
                        {
                            return TextManager.Current["notAvailable_short"];
                        }
                    }
                    else
                    {
                        // Values that are not doubles are passed through unconverted.
                        return fieldValue;
                    }
                }
                catch (Exception ex)
                {                    
                    // Any read failure is logged at error level and shown as not available instead
                    // of propagating to the view.
                    TraceLibrary.WriteLine(HmTraceLevel.Error, this, "GetFieldValue", ex.ToString());
                    return DefaultNullValue();
                }
            }
            else
            {
                return DefaultNullValue();
            }
        }
        /// <summary>
        /// Returns the default null value
        /// </summary>
        /// <returns></returns>
        protected override object DefaultNullValue()
        {
            return TextManager.Current["notAvailable_short"];
        }


        /// <summary>
        /// Helper to return the element id via the delegate
        /// </summary>
        private int ElementID
        {
            get
            {

                // -1 tells GetFieldValue to fall back to the id it was given.
                if (m_elementIdDelegate == null)
                {
                    return -1;
                }

                return m_elementIdDelegate();

            }
        }

        /// <summary>
        /// Helper to return the parent id via the delegate
        /// </summary>
        private int ParentID
        {
            get
            {
                // -1 makes GetFieldValue throw rather than read results.
                if (m_parentIDDelegate != null)
                {
                    return m_parentIDDelegate();
                }

                return -1;
            }
        }

        #region data members

        private ElementIdDelegate m_elementIdDelegate;
        private ElementIdDelegate m_parentIDDelegate;

        #endregion
    }
}
