/*
 * Backs an editable table of aspect summary rows. Each row picks an aspect, a selection set, a
 * weight and optionally a scenario, and has a flag that switches the row on or off. The
 * constructor stores the project, subscribes to its undo changes, then builds field definitions
 * before column definitions, so each column can find its field by name. Per-row delegates work out
 * the choice lists and read-only states from the row's AspectID and UseAspect values. Positions 0
 * to 3 hold built-in main scores with negative aspect IDs, and these rows are kept out of
 * removals. Undo changes, sorting and aspect edits each trigger a full refresh of the table.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using Syrofen.Domain;
using Syrofen.Domain.ModelingObjects;
using Syrofen.Framework.Adapting;
using Syrofen.Framework.Application;
using Syrofen.Framework.Manager;
using Syrofen.Framework.Support;
using Syrofen.Framework.Windows.Forms.Library;
using Syrofen.Support.Support;
using Syrofen.Water.PipeRenewalPlanner.Application;
using Syrofen.Water.PipeRenewalPlanner.Forms;

namespace Syrofen.Water.PipeRenewalPlanner.EditorModel.Collections {
	public class AspectSummaryCollectionTableEditorModel : SelectableCollectionElementTableEditorModelBase {
		/// <summary>
		/// Passed to every choice wrapper built in GetAspects, GetSelectionSets and GetScenarios to
		/// format element labels.
		/// </summary>
		private ElementIdentifierFormat m_choiceFormat;
		/// <summary>
		/// Cleared in Dispose; while it is null the field and column initializers add nothing and
		/// the undo handler returns early.
		/// </summary>
		private IDomainProject m_assignedProject;
		/// <summary>
		/// Called from the adapter to create this editor, initializes collection name,
		/// collection manager and provides base class with needed initializers.
		/// </summary>
		public AspectSummaryCollectionTableEditorModel(ICollectionFieldListManager aicflm, string stringName, NumericPresentationManager anpm, IDomainProject assignedProject, ElementIdentifierFormat choiceFormat)
			: base(aicflm, stringName, anpm) {
			// Must be set before the initializers below, which return without adding anything
			// while AssignedProject is null.
			m_assignedProject = assignedProject;
			// Every undo or redo in the project now refreshes all rows; Dispose removes this
			// handler again.
			AssignedProject.UndoManager.UndoChanged += new UndoChangeHandler(UndoManager_UndoChanged);
			m_choiceFormat = choiceFormat;

			InitializeFieldDefinitions();
			InitializeColumnDefinitions();
		}

		/// <summary>
		/// After the base call, a full change notice makes the view redraw every row in its new
		/// order.
		/// </summary>
		public override void ApplySortFilter() {
			base.ApplySortFilter ();

			OnItemsChanged(new ItemsChangedEventArgs(ItemChangeType.ChangeAll));
		}

		public override void Dispose() {
			// Removing a newly created delegate works because C# delegates compare equal when
			// target and method match; this must run before the project reference is cleared
			// below.
			AssignedProject.UndoManager.UndoChanged -= new UndoChangeHandler(UndoManager_UndoChanged);
			m_assignedProject = null;

			base.Dispose ();
		}

		/// <summary>
		/// Drops positions 0 to 3 before passing the request on, so the built-in main score rows
		/// stay; a request for 2, 4 and 7 removes only 4 and 7.
		/// </summary>
		public override void RemoveIndices(IList aindices) {
			IList removeable = new ArrayList(aindices.Count);
			for (int i = 0; i < aindices.Count; i++) {
				if ((int) aindices[i] > 3)
					removeable.Add(aindices[i]);
			}
			base.RemoveIndices (removeable);
		}

		public override bool AllowNew {
			get { return true; }
		}

		public override bool AllowEdit {
			get { return true; }
		}

		public override bool AllowRemove {
			get { return true; }
		}

		public override bool SupportsColumnLabelEditing {
			get { return false; }
		}
		public override bool SupportsSorting {
			get { return true; }
		}

		/// <summary>
		/// Adds six definitions in a fixed order; the delegates attached here run per row later, so
		/// they read the current row values each time they are asked.
		/// </summary>
		protected override void InitializeFieldDefinitions() {
			if (AssignedProject == null)
				return;

			IField field = null;

			field = CollectionFieldListManager.Field("AspectSummaryCollection_UseAspect");
			FieldDefinitions.Add(new DomainFieldDefinition(this, field, field.Name, (field as IEditField).DefaultValue));

			// AspectID is a pick-only list showing each entry's Key as its label and storing its
			// Value as the ID; SetSupportsSetValues is turned off for it, and it gets an Edit
			// command that runs EditAspect.
			field = CollectionFieldListManager.Field("AspectSummaryCollection_AspectID");
			FieldDefinitions.Add(new ChoiceDomainFieldDefinition(this, field, field.Name, (field as IEditField).DefaultValue));
			((ChoiceDomainFieldDefinition) FieldDefinitions[FieldDefinitions.Count - 1]).ChoiceDisplayMember = "Key";
			((ChoiceDomainFieldDefinition) FieldDefinitions[FieldDefinitions.Count - 1]).ChoiceValueMember = "Value";
			((ChoiceDomainFieldDefinition) FieldDefinitions[FieldDefinitions.Count - 1]).PickOnly = true;
			((ChoiceDomainFieldDefinition) FieldDefinitions[FieldDefinitions.Count - 1]).ChoicesDelegate = new ChoicesDelegate(GetAspects);
			((DomainFieldDefinition) FieldDefinitions[FieldDefinitions.Count - 1]).SetSupportsSetValues(false);
			FieldDefinitions[FieldDefinitions.Count - 1].ReadOnlyDelegate = new ReadOnlyDelegate(GetAspectIDReadOnly);
			FieldDefinitions[FieldDefinitions.Count - 1].ExtraEditCommands.Add(new CommandItem(TextManager.Current["Edit"], new SimpleCommand(new CommandDelegate(EditAspect))));

			// Selection set and scenario IDs are wrapped in ReferenceField before being handed to
			// a choice definition.
			field = new ReferenceField(CollectionFieldListManager.Field("AspectSummaryCollection_SelectionSetID") as IEditField);
			FieldDefinitions.Add(new ChoiceDomainFieldDefinition(this, field, field.Name, (field as IEditField).DefaultValue));
			((ChoiceDomainFieldDefinition) FieldDefinitions[FieldDefinitions.Count - 1]).ChoiceDisplayMember = "Key";
			((ChoiceDomainFieldDefinition) FieldDefinitions[FieldDefinitions.Count - 1]).ChoiceValueMember = "Value";
			((ChoiceDomainFieldDefinition) FieldDefinitions[FieldDefinitions.Count - 1]).PickOnly = true;
			((ChoiceDomainFieldDefinition) FieldDefinitions[FieldDefinitions.Count - 1]).ChoicesDelegate = new ChoicesDelegate(GetSelectionSets);
			FieldDefinitions[FieldDefinitions.Count - 1].ReadOnlyDelegate = new ReadOnlyDelegate(GetReadOnlyState);

			field = CollectionFieldListManager.Field("AspectSummaryCollection_Weight");
			// Weight takes its display units from the numeric formatter named by its field type.
			FieldDefinitions.Add(new UnitizedDomainFieldDefinition(this, field, field.Name, (field as IEditField).DefaultValue, NumericPresentationManager[(field as IDomainField).FieldType.NumericFormatterName]));
			FieldDefinitions[FieldDefinitions.Count - 1].ReadOnlyDelegate = new ReadOnlyDelegate(GetReadOnlyState);

			field = CollectionFieldListManager.Field("AspectSummaryCollection_ComputeScenario");
			FieldDefinitions.Add(new DomainFieldDefinition(this, field, field.Name, (field as IEditField).DefaultValue));
			FieldDefinitions[FieldDefinitions.Count - 1].ReadOnlyDelegate = new ReadOnlyDelegate(GetReadOnlyState);

			// ScenarioID shares GetReadOnlyState with the other dependent fields, which also locks
			// it for hydraulic rows.
			field = new ReferenceField(CollectionFieldListManager.Field("AspectSummaryCollection_ScenarioID") as IEditField);
			FieldDefinitions.Add(new ChoiceDomainFieldDefinition(this, field, field.Name, (field as IEditField).DefaultValue));
			((ChoiceDomainFieldDefinition) FieldDefinitions[FieldDefinitions.Count - 1]).ChoiceDisplayMember = "Key";
			((ChoiceDomainFieldDefinition) FieldDefinitions[FieldDefinitions.Count - 1]).ChoiceValueMember = "Value";
			((ChoiceDomainFieldDefinition) FieldDefinitions[FieldDefinitions.Count - 1]).PickOnly = true;
			((ChoiceDomainFieldDefinition) FieldDefinitions[FieldDefinitions.Count - 1]).ChoicesDelegate = new ChoicesDelegate(GetScenarios);
			FieldDefinitions[FieldDefinitions.Count - 1].ReadOnlyDelegate = new ReadOnlyDelegate(GetReadOnlyState);
		}

		protected override void InitializeColumnDefinitions() {
			if (AssignedProject == null)
				return;

			// Widths run 8, 27, 20, 10, 10, 17; each lookup needs the field definition that
			// InitializeFieldDefinitions added under that name.
			ColumnDefinitions.Add(new ColumnDefinition(FieldDefinitionNamed("AspectSummaryCollection_UseAspect"), 8));
			ColumnDefinitions.Add(new ColumnDefinition(FieldDefinitionNamed("AspectSummaryCollection_AspectID"), 27));
			ColumnDefinitions.Add(new ColumnDefinition(FieldDefinitionNamed("AspectSummaryCollection_SelectionSetID"), 20));
			ColumnDefinitions.Add(new ColumnDefinition(FieldDefinitionNamed("AspectSummaryCollection_Weight"), 10));
			ColumnDefinitions.Add(new ColumnDefinition(FieldDefinitionNamed("AspectSummaryCollection_ComputeScenario"), 10));
			ColumnDefinitions.Add(new ColumnDefinition(FieldDefinitionNamed("AspectSummaryCollection_ScenarioID"), 17));
		}

		private IDomainDataSet DomainDataSet {
			get { return AssignedProject.DomainDataSet; }
		}

		private IDomainProject AssignedProject {
			get { return m_assignedProject; } 
		}

		private ElementIdentifierFormat ChoiceFormat {
			get { return m_choiceFormat; }
		}

		/// <summary>
		/// Builds the aspect choices for one row. Positions below 4 first get the four built-in
		/// main scores with values -1 to -4. These are followed by the project's MainScoreAspect
		/// elements, and the wrapper is also given a none entry with value 0. Row 5 therefore never
		/// sees the built-in scores.
		/// </summary>
		private IList GetAspects(IFieldDefinition fd, int id) {
			// With no data set the list is empty rather than null.
			if (DomainDataSet == null)
				return new ArrayList();

			IList ilAspects = new ArrayList();
			if (id < 4) {
				ilAspects.Add(new DictionaryEntryEx(TextManager.Current["PipeBreakMainScore"], -1, DictionaryEntryExStringType.NameValuePair));
				ilAspects.Add(new DictionaryEntryEx(TextManager.Current["CriticalityMainScore"], -2, DictionaryEntryExStringType.NameValuePair));
				ilAspects.Add(new DictionaryEntryEx(TextManager.Current["CapacityMainScore"], -3, DictionaryEntryExStringType.NameValuePair));
				ilAspects.Add(new DictionaryEntryEx(TextManager.Current["HydraulicMainScore"], -4, DictionaryEntryExStringType.NameValuePair));
			}

			ISupportElementManager aseManager = DomainDataSet.SupportElementManager("MainScoreAspect");
			ModelingElementManagerWrapper mewAspect = new ModelingElementManagerWrapper(aseManager, true, new DictionaryEntryEx(TextManager.Current["noneWithBrackets"], 0, DictionaryEntryExStringType.NameValuePair), ChoiceFormat);
			((ArrayList) ilAspects).AddRange(mewAspect.AvailableChoices(fd, id));

			return ilAspects;
		}

		/// <summary>
		/// The wrapper is given value 0 labelled as the entire network, alongside the project's
		/// selection sets.
		/// </summary>
		private IList GetSelectionSets(IFieldDefinition fd, int id) {
			ModelingElementManagerWrapper seManager = new ModelingElementManagerWrapper(DomainDataSet.SelectionSetManager, true, new DictionaryEntryEx(TextManager.Current["EntireNetwork"], 0, DictionaryEntryExStringType.NameValuePair), ChoiceFormat);
			return seManager.AvailableChoices(fd, id);
		}

		/// <summary>
		/// For a row whose aspect is -4, the hydraulic score, returns one not-applicable entry
		/// carrying the row's current ScenarioID, so the stored value still matches an entry; a
		/// stored 7 shows as not applicable. Other rows get the project scenarios, with a none
		/// entry of value 0 passed to the wrapper.
		/// </summary>
		private IList GetScenarios(IFieldDefinition fd, int id) {
			IPositioningFieldDefinition aspectID = (IPositioningFieldDefinition) FieldDefinitionNamed("AspectSummaryCollection_AspectID");
			ModelingElementManagerWrapper scenarioWrapper;

			// hydraulic score
			if (((int) aspectID.GetValueAt(id)) == -4) {
				IList ilNotApplicable = new ArrayList();
				ilNotApplicable.Add(new DictionaryEntryEx(TextManager.Current["notApplicable"], ((int) ((IPositioningFieldDefinition) fd).GetValueAt(id)), DictionaryEntryExStringType.NameValuePair));

				return ilNotApplicable;
			} else {
				scenarioWrapper = new ModelingElementManagerWrapper(DomainDataSet.ScenarioManager, true, new DictionaryEntryEx(TextManager.Current["noneWithBrackets"], 0, DictionaryEntryExStringType.NameValuePair), ChoiceFormat);
				return scenarioWrapper.AvailableChoices(fd, id);
			}
		}

		/// <summary>
		/// Locks AspectID for built-in rows with negative IDs and for rows whose UseAspect is
		/// false; aspect 5 on a used row stays editable, while -2 never does.
		/// </summary>
		private bool GetAspectIDReadOnly(IFieldDefinition fd, int id) {
			IPositioningFieldDefinition aspectID = (IPositioningFieldDefinition) FieldDefinitionNamed("AspectSummaryCollection_AspectID");
			IPositioningFieldDefinition useAspect = (IPositioningFieldDefinition) FieldDefinitionNamed("AspectSummaryCollection_UseAspect");

			return ((int) aspectID.GetValueAt(id)) < 0 || !((bool) useAspect.GetValueAt(id));
		}

		/// <summary>
		/// Shared by SelectionSetID, Weight, ComputeScenario and ScenarioID. The two scenario
		/// fields are locked when the aspect is -4, and every field using this delegate is locked
		/// when UseAspect is false.
		/// </summary>
		private bool GetReadOnlyState(IFieldDefinition fd, int id) {
			IPositioningFieldDefinition aspectID = (IPositioningFieldDefinition)FieldDefinitionNamed("AspectSummaryCollection_AspectID");

			if (fd.Name == "AspectSummaryCollection_ScenarioID" || fd.Name == "AspectSummaryCollection_ComputeScenario") {
				// hydraulic score
				if (((int) aspectID.GetValueAt(id)) == -4)
					return true;
   			}

			IPositioningFieldDefinition useAspect = (IPositioningFieldDefinition)FieldDefinitionNamed("AspectSummaryCollection_UseAspect");

			return !((bool) useAspect.GetValueAt(id));
		}

		/// <summary>
		/// Opens the main score aspect editor as a modal dialog over the application's owner
		/// window, then refreshes all rows so aspect choices reflect any edits.
		/// </summary>
		private void EditAspect() {
			MainScoreAspectEditorFormModel aspectEditorFormModel = new MainScoreAspectEditorFormModel(AssignedProject);
			MainScoreAspectEditorForm aspectEditorForm = new MainScoreAspectEditorForm(aspectEditorFormModel);

			FormLibrary.ShowDialog(aspectEditorForm, AssignedProject.ProjectManager.ApplicationModel.UserInterface.OwnerWindow, true);

			OnItemsChanged(new ItemsChangedEventArgs(ItemChangeType.ChangeAll));
		}

		/// <summary>
		/// Ignores undo notices once the project is gone or closed; otherwise redraws every row.
		/// </summary>
		private void UndoManager_UndoChanged(object aobject, UndoChangedEventArgs e) {
			if (AssignedProject == null || !AssignedProject.IsOpen)
				return;

			OnItemsChanged(new ItemsChangedEventArgs(ItemChangeType.ChangeAll));
		}
	}
}
