/*
 * Adapts a collection field so that the table editor model made for it is an aspect summary table,
 * which also carries a project and an identifier format that the base definition does not hold.
 * The constructor passes the usual collection-field arguments to the base and keeps the project
 * and format in private fields. When the base needs a table editor model, the override casts the
 * collection to a list manager. It then passes that manager to a new table model, together with
 * the definition's name, its numeric presentation manager, the project and the format.
 */
using System;
using Syrofen.Domain;
using Syrofen.Water.PipeRenewalPlanner.EditorModel.Collections;
using Syrofen.Framework.Application;
using Syrofen.Framework.Adapting;
using Syrofen.Water.PipeRenewalPlanner.Domain;
using Syrofen.Framework.Manager;
using Syrofen.Support.Support;
using Syrofen.Support.Units;
using Syrofen.Framework.EditorModel;

namespace Syrofen.Water.PipeRenewalPlanner.Adapting
{
    /// <summary>
    /// Defines a collection field definition that creates aspect summary editor models
    /// </summary>
    public class AspectSummaryCollectionFieldDefinition : CollectionDomainFieldDefinition
    {        
        #region private members

        /// <summary>
        /// Set once in the constructor and never reassigned; every table model created by this
        /// definition receives this same project.
        /// </summary>
        private IDomainProject m_assignedProject;

        /// <summary>
        /// Also fixed at construction and passed unchanged to each table model built below.
        /// </summary>
        private ElementIdentifierFormat m_choiceFormat;        

        #endregion

        #region constructor

        /// <summary>
        /// Constructor for adding new aspect summary field definition
        /// </summary>
        /// <param name="acollectionEditorModelName"></param>
        /// <param name="acollectionEditorType"></param>
        /// <param name="aeditormodel"></param>
        /// <param name="anpm"></param>
        /// <param name="aname"></param>
        /// <param name="aobjectDefaultValue"></param>
        /// <param name="assignedProject"></param>
        /// <param name="choiceFormat"></param>
        public AspectSummaryCollectionFieldDefinition(
            string acollectionEditorModelName,
            Type acollectionEditorType,
            IElementEditorModel aeditormodel,
            NumericPresentationManager anpm,
            IField acollectionField,
            string aname,
            object aobjectDefaultValue,
            IDomainProject assignedProject,
            ElementIdentifierFormat choiceFormat)
            : base(acollectionEditorModelName, acollectionEditorType, aeditormodel, anpm, acollectionField, aname, aobjectDefaultValue)
        {
            m_assignedProject = assignedProject;
            m_choiceFormat = choiceFormat;
        }        

        #endregion

        #region overrides

        /// <summary>
        /// Creates a new AspectSummaryCollectionTableEditorModel from the provided collection
        /// </summary>
        /// <param name="acollection"></param>
        /// <returns></returns>
        override protected ITableEditorModel NewTableEditorModelFor(object acollection)
        {
            // The cast throws InvalidCastException unless the collection really is an
            // ICollectionFieldListManager. Each call builds a fresh table model, and nothing is
            // cached between calls.
            return new AspectSummaryCollectionTableEditorModel((ICollectionFieldListManager)acollection,
                    Name,
                    NumericPresentationManager,
                    AssignedProject,
                    ChoiceFormat);
        }

        #endregion

        #region private properties

        private IDomainProject AssignedProject
        {
            get
            {
                return m_assignedProject;
            }
        }

        private ElementIdentifierFormat ChoiceFormat
        {
            get
            {
                return m_choiceFormat;
            }
        }

        #endregion
    }
}
