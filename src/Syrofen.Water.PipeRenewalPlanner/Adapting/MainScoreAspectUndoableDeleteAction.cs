using Syrofen.Domain;
using Syrofen.Domain.ModelingObjects;
using Syrofen.Support.Support;
using Syrofen.Framework.Adapting;
using Syrofen.Support.Units;
using Syrofen.Framework.Application;
using Syrofen.Framework.Support;


namespace Syrofen.Water.PipeRenewalPlanner.Adapting
{
    /// <summary>
    /// Defines an undoable and redoable action for deleting main score aspects.
    /// </summary>
    public class MainScoreAspectUndoableDeleteAction : UndoableDomainElementRemoveAction
    {
        #region private representation

        /// <summary>
        /// Set only in DoActionComplete and read only by UndoActionComplete. It tells undo whether
        /// any deleted aspect had result fields, so undo rebuilds fields only when some were
        /// removed. Redo does not recompute it.
        /// </summary>
        bool m_boolHasResultFields;
        
        #endregion

        #region constructors

        public MainScoreAspectUndoableDeleteAction(
            int elementTypeID,
            IModelingElementManager amanager,
            DomainElementEventChannel channel,
            IDomainProject project,
            HmIDCollection aelementids)
            : base(elementTypeID, amanager, channel, project, aelementids)
        {
        }

        #endregion

        #region overrides

        /// <summary>
        /// During the deletion we are going to delete the aspect result Fields.
        /// 
        /// The reason for this is based on a bug workaround required by the DataLink Components
        /// If the RemoveAspects call does not happen seperately from the RemoveResultFields calls
        /// a number of the aspects will be "phantom" aspects and won't allow scoring. This bug occurs
        /// because the DataLink Components does not wait for a DataSourceSchemaEded message before
        /// firing OnScenarioChanged events which causes the storage aspects to be initalized too early in 
        /// the RemoveAspects call. This bug is likely fixed in the current version of DataLink Components but will
        /// continue to be an issue with current 8.6 released products.
        /// </summary>
        protected override void DoActionComplete()
        {                        
            IDomainDataSetType dd = DomainDataSet.DomainDataSetType();            
            INumericalEngineType engineType = dd.NumericalEngineType("MainScoreNumericalEngine");
            IResultRecordType resultRecordType = dd.ResultRecordType("MainScoreResults");          
            string strFieldname;

            // Only the _RawScore field is probed, and the scan stops at the first aspect that has
            // one. The _Weight and _Score fields are assumed to exist alongside it. For ids 12 and
            // 15 it checks "MainScoreResults_CustomAspect_12_RawScore" and then the same name for
            // 15. With no ids the flag keeps its earlier value, which is false on a new action.
            for (int i=0; i < m_elementids.Count; i++)
            {
                strFieldname = 
                    "MainScoreResults_CustomAspect_" +
                    m_elementids[i].ToString() + "_RawScore";

                // This probe must run before DeleteResultFields removes the fields. Run
                // afterwards, it would always find nothing and undo would never rebuild them.
                m_boolHasResultFields = resultRecordType.FieldTypeExists(strFieldname);

                if (m_boolHasResultFields)
                {
                    break;
                }
            }

            // The result fields are removed in their own schema edit, before base removes the
            // aspects, so the two removals stay separate as the summary requires.
            this.DeleteResultFields();
            base.DoActionComplete();
        }

        /// <summary>
        /// This is the requisite undo of the Aspect Field removal with reconstruction of the result fields
        /// to undo the bug workaround described for DoActionComplete
        /// </summary>
        protected override void UndoActionComplete()
        {            
            // The aspects are restored first, and the labels read below come from the restored
            // elements.
            base.UndoActionComplete(); 
           
            if (HasResultFields)
            {             
                // The finally block makes every BeginSchemaEdit meet its EndSchemaEdit, even when
                // adding a field throws partway through the loop.
                try
                {
                    ((DataSourceBase)m_manager.DomainDataSet.DomainDataSetType().DataSource).BeginSchemaEdit();
                    IDomainDataSetType dd = this.DomainDataSet.DomainDataSetType();
                    INumericalEngineType engineType = dd.NumericalEngineType("MainScoreNumericalEngine");
                    IResultRecordType mainScoreResultRecordType = dd.ResultRecordType("MainScoreResults");

                    // The cast to string below throws InvalidCastException if the label value is
                    // anything other than a string or null.
                    IField labelField = DomainDataSet.FieldManager.ModelingElementField(
                        "Label",
                        ModelingElementType.dmetModelingPipe,
                        150);

                    // Each aspect gets three fields, _RawScore, _Weight and _Score. For id 12
                    // these are MainScoreResults_CustomAspect_12_RawScore, ..._12_Weight and
                    // ..._12_Score. The names must match those built in DoActionComplete and
                    // DeleteResultFields exactly, or undo and delete would act on different
                    // fields.
                    for (int i = 0; i < m_elementids.Count; i++)
                    {
                        string strFieldname =
                            "MainScoreResults_CustomAspect_" +
                            m_elementids[i].ToString() + "_RawScore";

                        // _RawScore and _Score share the score formatter and score units. Only
                        // _Weight uses the weight formatter and the weight storage units.
                        AddAspectResultField(mainScoreResultRecordType, strFieldname,
                            "scoreformatter",
                            MainScoreResultProvider.ScoreUnitsIndex,
                            (string)labelField.GetValue(m_elementids[i]),
                            "CustomAspectRawScore" );

                        strFieldname =
                            "MainScoreResults_CustomAspect_" +
                            m_elementids[i].ToString() + "_Weight";

                        AddAspectResultField(mainScoreResultRecordType, strFieldname,
                            "weightformatter",
                            MainScoreResultProvider.WeightsStorageUnitsIndex,
                            (string)labelField.GetValue(m_elementids[i]),
                            "CustomAspectWeight");

                        strFieldname =
                            "MainScoreResults_CustomAspect_" +
                            m_elementids[i].ToString() + "_Score";

                        AddAspectResultField(mainScoreResultRecordType, strFieldname,
                            "scoreformatter",
                            MainScoreResultProvider.ScoreUnitsIndex,
                            (string)labelField.GetValue(m_elementids[i]),
                            "CustomAspectScore");
                    }

                }
                finally
                {
                    ((DataSourceBase)this.DomainDataSet.DomainDataSetType().DataSource).EndSchemaEdit();
                }              
            }          
        }

        /// <summary>
        /// During the redo we are going to continue to delete the aspect Fields.
        /// </summary>
        protected override void RedoActionComplete()
        {            
            // Redo lets base remove the aspects before the fields go, which is the reverse of the
            // order in DoActionComplete.
            base.RedoActionComplete();
            this.DeleteResultFields();          
        }

        #endregion

        #region helper methods



        /// <summary>
        /// Fields that are missing are skipped, so this can run for aspects that never had result
        /// fields and can run again on each redo.
        /// </summary>
        private void DeleteResultFields()
        {
            try
            {
                ((DataSourceBase)m_manager.DomainDataSet.DomainDataSetType().DataSource).BeginSchemaEdit();
                IDomainDataSetType dd = this.DomainDataSet.DomainDataSetType();
                INumericalEngineType engineType = dd.NumericalEngineType("MainScoreNumericalEngine");
                IResultRecordType mainScoreResultRecordType = dd.ResultRecordType("MainScoreResults");

                for (int i = 0; i < m_elementids.Count; i++)
                {
                    string strFieldname =
                        "MainScoreResults_CustomAspect_" +
                        m_elementids[i].ToString() + "_RawScore";

                    RemoveAspectResultField(mainScoreResultRecordType, strFieldname);

                    strFieldname =
                        "MainScoreResults_CustomAspect_" +
                        m_elementids[i].ToString() + "_Weight";

                    RemoveAspectResultField(mainScoreResultRecordType, strFieldname);

                    strFieldname =
                        "MainScoreResults_CustomAspect_" +
                        m_elementids[i].ToString() + "_Score";

                    RemoveAspectResultField(mainScoreResultRecordType, strFieldname);
                }
            }
            finally
            {
                ((DataSourceBase)this.DomainDataSet.DomainDataSetType().DataSource).EndSchemaEdit();
            }
        }


        /// <summary>
        /// Creates the field if it is missing: it adds the field, attaches it to the element type
        /// and to the scoring engine, and sets its units and formatter. If the field already
        /// exists, only its category and label are refreshed, so a repeated undo never adds a
        /// second copy.
        /// </summary>
        private void AddAspectResultField(
            IResultRecordType mainScoreResultRecordType,
            string fieldName,
            string formatterName,
            UnitConversionManager.UnitIndex storageUnit,
            string aspectLabel,
            string prefix)
        {
            IResultFieldType resultFieldType;
            IDomainElementType pipeElementType;
            INumericalEngineType engineType;

            if (!mainScoreResultRecordType.FieldTypeExists(fieldName))
            {
                resultFieldType = mainScoreResultRecordType.AddFieldType(fieldName, FieldDataType.dataDouble);
                resultFieldType.Category = TextManager.Current["MainScoreResults"];
                resultFieldType.IsTimeVariant = false;
                // The label is the localized "CustomAspectLabel" text, filled with the localized
                // prefix text and the aspect's own label.
                resultFieldType.Label = TextManager.Current["CustomAspectLabel", TextManager.Current[prefix], aspectLabel];

                // Associate the result field with the pipe element type
                pipeElementType = DomainDataSet.DomainDataSetType().DomainElementType(69);
                pipeElementType.AddResultFieldType(resultFieldType.Id);

                // Set the storage unit for this field type
                resultFieldType.StorageUnit(storageUnit);

                // Set the numeric formatter for the field type
                resultFieldType.NumericFormatterName = formatterName;

                // Associate the result field with the scoring engine element type
                engineType = DomainDataSet.DomainDataSetType().NumericalEngineType("MainScoreNumericalEngine");
                engineType.AddResultFieldType(resultFieldType.Id);
            }
            else
            {
                resultFieldType = mainScoreResultRecordType.FieldType(fieldName);
                resultFieldType.Category = TextManager.Current["MainScoreResults"];
                resultFieldType.Label = TextManager.Current["CustomAspectLabel", TextManager.Current[prefix], aspectLabel];
            }
        }

        private void RemoveAspectResultField(
            IResultRecordType mainScoreResultRecordType,
            string fieldName)
        {
            if (mainScoreResultRecordType.FieldTypeExists(fieldName))
            {
                IResultFieldType resultFieldType = mainScoreResultRecordType.FieldType(fieldName);

                // The field is deleted only when both the existence check and the lookup return a
                // field.
                if (resultFieldType != null)
                {
                    mainScoreResultRecordType.DeleteFieldType(resultFieldType.Id);
                }            
            }
        }

        #endregion 

        #region properties
        private IDomainDataSet DomainDataSet
        {
            get { return m_manager.DomainDataSet; }
        }

        private bool HasResultFields
        {
            get
            {
                return m_boolHasResultFields;
            }
        }

        #endregion
    }
}
