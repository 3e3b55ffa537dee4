/*
 * Edits a list of score aspects: the list view on the left is bound to the form model's editor
 * model, and the user control on the right shows the element at the current position. Toolbar
 * clicks are routed by each button's Tag string to list and model actions. Before the editor model
 * leaves an element, the user control commits its edits; after the list position changes, the
 * toolbar state is updated and the control is refreshed. On closing, the control and then the
 * editor model are committed, and the position handler that InitializeEvents attaches is removed
 * again in DisposeEvents.
 */
using System.Windows.Forms;
using System.Drawing;
using Syrofen.Support;
using Syrofen.Framework.Windows.Forms;
using Syrofen.Support.Extensions;
using Syrofen.Support.Support;
using Syrofen.Framework.Windows.Forms.Forms;
using Syrofen.Framework.Application;
using Syrofen.Framework.Support.Extensions;
using Syrofen.Framework.Support;
using Syrofen.Framework.Adapting;
using Syrofen.Framework.Windows.Forms.Components;
using Syrofen.Water.PipeRenewalPlanner.UserControls;
using Syrofen.Water.PipeRenewalPlanner.Application;
using Syrofen.Framework.Logging;
using Syrofen.Framework.Application.Diagnostics;
using Syrofen.Framework.Windows.Forms.Library;
using Syrofen.Framework.Windows.Forms.Support.ExtensionMethods;
using Syrofen.Framework.Windows.Forms.Validation;

namespace Syrofen.Water.PipeRenewalPlanner.Forms
{
    public partial class MainScoreAspectEditorForm : SyrofenForm
    {
        #region Private methods

        /// <summary>
        /// The cast uses "as", so this is null when the form was built with a model of another
        /// type, and every member that reads it would then throw a NullReferenceException; callers
        /// must pass a MainScoreAspectEditorFormModel.
        /// </summary>
        private MainScoreAspectEditorFormModel MainScoreAspectEditorFormModel
        {
            get { return FormModel as MainScoreAspectEditorFormModel; }
        }

        #region Constructor

        public MainScoreAspectEditorForm(SyrofenFormModel formModel)
            : base(formModel)
        {
            // The base constructor receives the model first, then the designer code creates and
            // lays out the split container, list, toolbar and user control.
            InitializeComponent();
        }
        #endregion // Constructor
        #endregion // Private methods

        #region Event handlers

        #region toolStripMainScoreAspect_ItemClicked
        /// <summary>
        /// toolStripMainScoreAspect_ItemClicked event handler.
        /// </summary>
        private void toolStripMainScoreAspect_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // The designer sets each button's Tag to "New", "Delete", "Rename", "Duplicate" or
            // "Help"; the separator has no Tag, so its null value falls to the default case and
            // does nothing.
            string id = (string)e.ClickedItem.Tag;

            switch (id)
            {
                case "New":
                    listViewControlMainScoreAspect.ListViewModel.AddNew();
                    break;
                case "Delete":
                    listViewControlMainScoreAspect.DeleteSelectedItems();
                    break;
                case "Rename":
                    listViewControlMainScoreAspect.RenameFocusedItem();
                    break;
                case "Duplicate":
                    ((DomainElementEditorModelBase)listViewControlMainScoreAspect.ListViewModel).Copy(((DomainElementEditorModelBase)listViewControlMainScoreAspect.ListViewModel).ElementId);
                    break;
                case "Help":
                    HtmlHelp.ShowHelp(this, Syrofen.Framework.Windows.Forms.Support.HtmlHelp.HelpWindowType.Topic, FormModel.HelpId);
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region MainScoreAspectEditorModel_BeforePositionChanged
        /// <summary>
        /// MainScoreAspectEditorModel_BeforePositionChanged event handler.
        /// </summary>
        private void MainScoreAspectEditorModel_BeforePositionChanged(object aobject, PositionEventArgs apea)
        {
            // Runs before the model moves, so the user control's pending values are written to the
            // element being left rather than to the one being moved to.
            mainScoreAspectUserControl.Commit();
        }
        #endregion

        #region listViewControlMainScoreAspect_PositionChanged
        /// <summary>
        /// listViewControlMainScoreAspect_PositionChanged event handler.
        /// </summary>
        private void listViewControlMainScoreAspect_PositionChanged(object aobject, PositionEventArgs apea)
        {
            // The toolbar is updated first from the new position, then the user control reloads to
            // show the element now current.
            UpdateToolbarState(apea.Position);
            mainScoreAspectUserControl.RefreshUserControl();
        }
        #endregion

        #region listViewControlMainScoreAspect_FormatChanged 
        /// <summary>
        /// FormatChanged event handler.
        /// </summary>
        private void listViewControlMainScoreAspect_FormatChanged(object aobject, FormatChangeEventArgs afea)
        {
            // A format change can alter how values are shown, so the user control is redrawn
            // without moving position.
            mainScoreAspectUserControl.RefreshUserControl();
        }
        #endregion

        #region MainScoreAspectEditorForm_Closing 
        /// <summary>
        /// Final cleanup before the form shuts down.
        /// </summary>
        protected override void SyrofenForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The control commits before the model so its latest values reach the model before the
            // model commits them; in the reverse order those edits would be left out of the
            // model's commit.
            mainScoreAspectUserControl.Commit();
            MainScoreAspectEditorFormModel.MainScoreAspectEditorModel.Commit();

            base.SyrofenForm_Closing(sender, e);
        }
        #endregion

        #region listViewControlMainScoreAspect_ConfirmDeleteRequested 
        /// <summary>
        /// Ask the user if it is okay to commit their deletions.
        /// </summary>
        private void listViewControlMainScoreAspect_ConfirmDeleteRequested(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Only an explicit No cancels the delete; any other answer from the message box lets
            // the deletion go ahead.
            e.Cancel = MessageBoxLibrary.ShowDeleteUndoConfirmationResponseMessageBox(this) == DialogResult.No;
        }
        #endregion

        #region listViewControlMainScoreAspect_MenuRequested
        /// <summary>
        /// Removes the last two items of the context menu.
        /// </summary>
        private void listViewControlMainScoreAspect_MenuRequested(object aobject, ListViewControlMenuEventArgs e)
        {
            // The guard keeps both removals in range: with 5 items indices 4 and then 3 are
            // removed, leaving 3; with 0 or 1 items nothing is removed.
            if (e.ContextMenu.MenuItems.Count > 1)
            {
                e.ContextMenu.MenuItems.RemoveAt(e.ContextMenu.MenuItems.Count - 1);
                e.ContextMenu.MenuItems.RemoveAt(e.ContextMenu.MenuItems.Count - 1);
            }
        }
        #endregion

        #endregion //Event Handlers

        #region InitializeBindings
        /// <summary>
        /// Binds the controls in the form.
        /// </summary>
        protected override void InitializeBindings()
        {
            // The model has to be assigned before BindToListViewModel, which binds the list to
            // whatever model is set at that time.
            listViewControlMainScoreAspect.ListViewModel = MainScoreAspectEditorFormModel.MainScoreAspectEditorModel;
            listViewControlMainScoreAspect.BindToListViewModel();

            // Allows several rows to be selected so DeleteSelectedItems can remove more than one
            // element at once.
            listViewControlMainScoreAspect.ListView.MultiSelect = true;
           
            // Gives the user control its own control model from the form model, separate from the
            // list's editor model.
            mainScoreAspectUserControl.LoadUserControl(MainScoreAspectEditorFormModel.MainScoreAspectControlModel);

            // Sets the initial button state from the model's starting position, so an empty list
            // opens with Delete, Rename and Duplicate disabled.
            UpdateToolbarState(listViewControlMainScoreAspect.ListViewModel.Position);

            InitializeHelpEx(this, FormModel.HelpId);
        }

        #endregion // InitializeBindings

        #region InitializeText
        /// <summary>
        /// Set the text for all the controls.
        /// </summary>
        protected override void InitializeText()
        {
            toolStripButtonNew.ToolTipText = TextManager.Current["tooltipNew"];
            toolStripButtonDelete.ToolTipText = TextManager.Current["tooltipDelete"];
            toolStripButtonRename.ToolTipText = TextManager.Current["tooltipRename"];
            toolStripButtonHelp.ToolTipText = TextManager.Current["tooltipHelp"];

            this.Text = FormModel.Label;
        }
        #endregion // InitializeText

        #region InitializeVisually
        /// <summary>
        /// Set up the general look of the form according to standard application guidelines.
        /// </summary>
        protected override void InitializeVisually()
        {
            // Images are indexed in the order they are added, so the ImageIndex values below (0
            // new through 4 help) must change if this order changes.
            ImageList tsImageList = new ImageList();

            tsImageList.Images.Add(GraphicResourceManager.Current["new"]);
            tsImageList.Images.Add(GraphicResourceManager.Current["delete"]);
            tsImageList.Images.Add(GraphicResourceManager.Current["rename"]);
            tsImageList.Images.Add(GraphicResourceManager.Current["duplicate"]);
            tsImageList.Images.Add(GraphicResourceManager.Current["help"]);

            toolStripMainScoreAspect.ImageList = tsImageList;

            toolStripButtonNew.ImageIndex = 0;
            toolStripButtonDelete.ImageIndex = 1;
            toolStripButtonRename.ImageIndex = 2;
            toolStripButtonDuplicate.ImageIndex = 3;
            toolStripButtonHelp.ImageIndex = 4;
            this.Icon = GraphicResourceManager.Current["aspect"];

            // The same "aspect" image serves as the form icon and as the single small image for
            // list rows.
            ImageList listviewImageList = new ImageList();
            listviewImageList.Images.Add(GraphicResourceManager.Current["aspect"]);
            listViewControlMainScoreAspect.ListViewSmallImageList = listviewImageList;
        }
        #endregion // InitializeVisually

        #region InitializeEvents
        protected override void InitializeEvents()
        {
            // Attached to the editor model rather than the list control, so the commit runs before
            // the model changes position.
            MainScoreAspectEditorFormModel.MainScoreAspectEditorModel.BeforePositionChanged +=
                new PositionChangeHandler(MainScoreAspectEditorModel_BeforePositionChanged);
        }
        #endregion // InitializeEvents

        #region DisposeEvents
        /// <summary>
        /// Dispose events.
        /// </summary>
        protected override void DisposeEvents()
        {
            // Removing a newly created delegate works because delegate equality compares target
            // and method, so it matches the one added in InitializeEvents.
            MainScoreAspectEditorFormModel.MainScoreAspectEditorModel.BeforePositionChanged -=
                new PositionChangeHandler(MainScoreAspectEditorModel_BeforePositionChanged); 
        }
        #endregion

        #region UpdateToolbarState
        /// <summary>
        /// Updates the enabled state of toolbar controls.
        /// </summary>
        private void UpdateToolbarState(int position)
        {
            // A position of -1 means no current element: at -1 the three element buttons are
            // disabled, at 0 or above they are enabled; New and Help are never changed here.
            toolStripButtonDelete.Enabled = (position > -1);
            toolStripButtonRename.Enabled = toolStripButtonDelete.Enabled;
            toolStripButtonDuplicate.Enabled = toolStripButtonDelete.Enabled;
        }
        #endregion
    }
}
