namespace Syrofen.Water.PipeRenewalPlanner.Forms
{
    partial class MainScoreAspectEditorForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainScoreAspectEditorForm));
            this.splitContainerMainScoreAspect = new System.Windows.Forms.SplitContainer();
            this.listViewControlMainScoreAspect = new Syrofen.Framework.Windows.Forms.Components.ListViewControlEx();
            this.toolStripMainScoreAspect = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonNew = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonDelete = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonRename = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonDuplicate = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonHelp = new System.Windows.Forms.ToolStripButton();
            this.mainScoreAspectUserControl = new Syrofen.Water.PipeRenewalPlanner.UserControls.MainScoreAspectUserControl();
            this.splitContainerMainScoreAspect.Panel1.SuspendLayout();
            this.splitContainerMainScoreAspect.Panel2.SuspendLayout();
            this.splitContainerMainScoreAspect.SuspendLayout();
            this.toolStripMainScoreAspect.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainerMainScoreAspect
            // 
            this.splitContainerMainScoreAspect.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerMainScoreAspect.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainerMainScoreAspect.Location = new System.Drawing.Point(0, 0);
            this.splitContainerMainScoreAspect.Name = "splitContainerMainScoreAspect";
            // 
            // splitContainerMainScoreAspect.Panel1
            // 
            this.splitContainerMainScoreAspect.Panel1.Controls.Add(this.listViewControlMainScoreAspect);
            this.splitContainerMainScoreAspect.Panel1.Controls.Add(this.toolStripMainScoreAspect);
            // 
            // splitContainerMainScoreAspect.Panel2
            // 
            this.splitContainerMainScoreAspect.Panel2.Controls.Add(this.mainScoreAspectUserControl);
            this.splitContainerMainScoreAspect.Size = new System.Drawing.Size(803, 271);
            this.splitContainerMainScoreAspect.SplitterDistance = 212;
            this.splitContainerMainScoreAspect.TabIndex = 0;
            // 
            // listViewControlMainScoreAspect
            // 
            this.listViewControlMainScoreAspect.BackColor = System.Drawing.SystemColors.Window;
            this.listViewControlMainScoreAspect.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewControlMainScoreAspect.ListViewLargeImageList = null;
            this.listViewControlMainScoreAspect.ListViewModel = null;
            this.listViewControlMainScoreAspect.ListViewSmallImageList = null;
            this.listViewControlMainScoreAspect.Location = new System.Drawing.Point(0, 25);
            this.listViewControlMainScoreAspect.Name = "listViewControlMainScoreAspect";
            this.listViewControlMainScoreAspect.OverrideDoubleClick = false;
            this.listViewControlMainScoreAspect.Size = new System.Drawing.Size(212, 246);
            this.listViewControlMainScoreAspect.TabIndex = 2;
            this.listViewControlMainScoreAspect.PositionChanged += new Syrofen.Framework.Adapting.PositionChangeHandler(this.listViewControlMainScoreAspect_PositionChanged);
            this.listViewControlMainScoreAspect.ConfirmDeleteRequested += new System.ComponentModel.CancelEventHandler(this.listViewControlMainScoreAspect_ConfirmDeleteRequested);
            this.listViewControlMainScoreAspect.FormatChanged += new Syrofen.Framework.Support.FormatChangeHandler(this.listViewControlMainScoreAspect_FormatChanged);
            this.listViewControlMainScoreAspect.MenuRequested += new Syrofen.Framework.Windows.Forms.Components.ListViewControlMenuRequestedHandler(this.listViewControlMainScoreAspect_MenuRequested);
            // 
            // toolStripMainScoreAspect
            // 
            this.toolStripMainScoreAspect.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripMainScoreAspect.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonNew,
            this.toolStripButtonDelete,
            this.toolStripButtonRename,
            this.toolStripButtonDuplicate,
            this.toolStripSeparator1,
            this.toolStripButtonHelp});
            this.toolStripMainScoreAspect.Location = new System.Drawing.Point(0, 0);
            this.toolStripMainScoreAspect.Name = "toolStripMainScoreAspect";
            this.toolStripMainScoreAspect.Size = new System.Drawing.Size(212, 25);
            this.toolStripMainScoreAspect.TabIndex = 0;
            this.toolStripMainScoreAspect.Text = "toolStrip1";
            this.toolStripMainScoreAspect.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolStripMainScoreAspect_ItemClicked);
            // 
            // toolStripButtonNew
            // 
            this.toolStripButtonNew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonNew.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonNew.Image")));
            this.toolStripButtonNew.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonNew.Name = "toolStripButtonNew";
            this.toolStripButtonNew.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonNew.Tag = "New";
            // 
            // toolStripButtonDelete
            // 
            this.toolStripButtonDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonDelete.Enabled = false;
            this.toolStripButtonDelete.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonDelete.Image")));
            this.toolStripButtonDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonDelete.Name = "toolStripButtonDelete";
            this.toolStripButtonDelete.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonDelete.Tag = "Delete";
            // 
            // toolStripButtonRename
            // 
            this.toolStripButtonRename.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonRename.Enabled = false;
            this.toolStripButtonRename.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonRename.Image")));
            this.toolStripButtonRename.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonRename.Name = "toolStripButtonRename";
            this.toolStripButtonRename.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonRename.Tag = "Rename";
            // 
            // toolStripButtonDuplicate
            // 
            this.toolStripButtonDuplicate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonDuplicate.Enabled = false;
            this.toolStripButtonDuplicate.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonDuplicate.Image")));
            this.toolStripButtonDuplicate.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonDuplicate.Name = "toolStripButtonDuplicate";
            this.toolStripButtonDuplicate.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonDuplicate.Tag = "Duplicate";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStripButtonHelp
            // 
            this.toolStripButtonHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonHelp.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonHelp.Image")));
            this.toolStripButtonHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonHelp.Name = "toolStripButtonHelp";
            this.toolStripButtonHelp.Size = new System.Drawing.Size(23, 22);
            this.toolStripButtonHelp.Tag = "Help";
            // 
            // mainScoreAspectUserControl
            // 
            this.mainScoreAspectUserControl.SyrofenContainerControlModel = null;
            this.mainScoreAspectUserControl.Location = new System.Drawing.Point(10, 12);
            this.mainScoreAspectUserControl.Name = "mainScoreAspectUserControl";
            this.mainScoreAspectUserControl.Size = new System.Drawing.Size(565, 245);
            this.mainScoreAspectUserControl.TabIndex = 0;
            // 
            // MainScoreAspectEditorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(803, 271);
            this.Controls.Add(this.splitContainerMainScoreAspect);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainScoreAspectEditorForm";
            this.helpProviderSyrofenForm.SetShowHelp(this, false);
            this.Text = "MainScoreAspectEditorForm";
            this.splitContainerMainScoreAspect.Panel1.ResumeLayout(false);
            this.splitContainerMainScoreAspect.Panel1.PerformLayout();
            this.splitContainerMainScoreAspect.Panel2.ResumeLayout(false);
            this.splitContainerMainScoreAspect.ResumeLayout(false);
            this.toolStripMainScoreAspect.ResumeLayout(false);
            this.toolStripMainScoreAspect.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainerMainScoreAspect;
        private Syrofen.Water.PipeRenewalPlanner.UserControls.MainScoreAspectUserControl mainScoreAspectUserControl;
        private System.Windows.Forms.ToolStrip toolStripMainScoreAspect;
        private System.Windows.Forms.ToolStripButton toolStripButtonNew;
        private System.Windows.Forms.ToolStripButton toolStripButtonDelete;
        private System.Windows.Forms.ToolStripButton toolStripButtonRename;
        private System.Windows.Forms.ToolStripButton toolStripButtonDuplicate;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private Framework.Windows.Forms.Components.ListViewControlEx listViewControlMainScoreAspect;
        private System.Windows.Forms.ToolStripButton toolStripButtonHelp;

    }
}
