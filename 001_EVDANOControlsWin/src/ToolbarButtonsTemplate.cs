/*
 * Defines interchangeable button layouts for ctlToolbar: a template fills the toolbar with a fixed
 * set of system buttons and then switches their Enabled states between a view mode and an edit
 * mode. Each concrete template keeps the items returned by AddSystemButton in fields, so
 * SetupButtons must run before SetButtonStyle, which only changes those stored items. The three
 * templates differ only in which buttons they create and in the extra string passed for some of
 * them.
 */
using System;
using System.Windows.Forms;

namespace EVDANO.Controls.Win
{
    public abstract class ToolbarButtonsTemplate
    {
        /// <summary>
        /// Implementations replace all existing toolbar items and remember the buttons they add.
        /// </summary>
        public abstract void SetupButtons(ctlToolbar toolbar);
        /// <summary>
        /// Implementations accept "edit" or "view" in any letter case and ignore every other name.
        /// </summary>
        public abstract void SetButtonStyle(string styleName);
    }

    /// <summary>
    /// CRUD
    /// </summary>
    public class ButtonTemplate_CRUD : ToolbarButtonsTemplate
    {
        /// <summary>
        /// Assigned only in SetupButtons; until then SetButtonStyle finds them null.
        /// </summary>
        ToolStripItem btnAddNew, btnEdit, btnSave, btnDelete, btnCancel, btnRefresh;
        #region implements

        /// <summary>
        /// Clearing first means a second call rebuilds the toolbar instead of appending duplicates,
        /// and the fields then point at the new items.
        /// </summary>
        public override void SetupButtons(ctlToolbar toolbar)
        {
            //Clear
            toolbar.Items.Clear();

            //Add
            btnAddNew = toolbar.AddSystemButton(EnumToolbarDefaultButton.AddNew, EnumToolbarButtonType.Button, "F1");
            // Edit and Cancel use the overload without the third string argument, while Delete
            // passes an empty one.
            btnEdit = toolbar.AddSystemButton(EnumToolbarDefaultButton.Edit);
            btnSave = toolbar.AddSystemButton(EnumToolbarDefaultButton.Save, EnumToolbarButtonType.Button, "F3");
            btnDelete = toolbar.AddSystemButton(EnumToolbarDefaultButton.Delete, EnumToolbarButtonType.Button, "");
            btnCancel = toolbar.AddSystemButton(EnumToolbarDefaultButton.Cancel);
            btnRefresh = toolbar.AddSystemButton(EnumToolbarDefaultButton.Refresh, EnumToolbarButtonType.Button, "F5");

        }

        public override void SetButtonStyle(string styleName)
        {
            // Null, empty, or any name other than edit or view returns without change, so the
            // buttons keep their current states; e.g. "EDIT" and "Edit" both reach SetToEdit
            // through ToLower.
            if (string.IsNullOrEmpty(styleName))
                return;


            if (styleName.ToLower() == "edit")
            {
                SetToEdit();
            }
            else if (styleName.ToLower() == "view")
            {
                SetToView();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// View and edit are exact complements: every button enabled here is disabled in SetToEdit
        /// and the other way round, so only Save and Cancel are usable while editing.
        /// </summary>
        void SetToView()
        {
            btnAddNew.Enabled = true;
            btnEdit.Enabled = true;
            btnSave.Enabled = false;
            btnDelete.Enabled = true;
            btnCancel.Enabled = false;
            btnRefresh.Enabled = true;
        }

        void SetToEdit()
        {
            btnAddNew.Enabled = false;
            btnEdit.Enabled = false;
            btnSave.Enabled = true;
            btnDelete.Enabled = false;
            btnCancel.Enabled = true;
            btnRefresh.Enabled = false;
        }

        #endregion
    }

    /// <summary>
    /// RU
    /// </summary>
    public class ButtonTemplate_RU : ToolbarButtonsTemplate
    {
        /// <summary>
        /// Same view/edit scheme as the CRUD template, without AddNew and Delete.
        /// </summary>
        ToolStripItem btnEdit, btnSave, btnCancel, btnRefresh;
        #region implements

        /// <summary>
        /// No AddNew or Delete button is created, so SetToView and SetToEdit touch only these four
        /// items.
        /// </summary>
        public override void SetupButtons(ctlToolbar toolbar)
        {
            //Clear
            toolbar.Items.Clear();

            //Add
            btnEdit = toolbar.AddSystemButton(EnumToolbarDefaultButton.Edit);
            btnSave = toolbar.AddSystemButton(EnumToolbarDefaultButton.Save, EnumToolbarButtonType.Button, "F3");
            btnCancel = toolbar.AddSystemButton(EnumToolbarDefaultButton.Cancel);
            btnRefresh = toolbar.AddSystemButton(EnumToolbarDefaultButton.Refresh, EnumToolbarButtonType.Button, "F5");

        }

        public override void SetButtonStyle(string styleName)
        {
            if (string.IsNullOrEmpty(styleName))
                return;


            if (styleName.ToLower() == "edit")
            {
                SetToEdit();
            }
            else if (styleName.ToLower() == "view")
            {
                SetToView();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Viewing leaves Edit and Refresh usable; SetToEdit flips all four.
        /// </summary>
        void SetToView()
        {

            btnEdit.Enabled = true;
            btnSave.Enabled = false;
            btnCancel.Enabled = false;
            btnRefresh.Enabled = true;
        }

        void SetToEdit()
        {
            btnEdit.Enabled = false;
            btnSave.Enabled = true;
            btnCancel.Enabled = true;
            btnRefresh.Enabled = false;
        }

        #endregion
    }

    /// <summary>
    /// RUD
    /// </summary>
    public class ButtonTemplate_RUD : ToolbarButtonsTemplate
    {
        ToolStripItem btnEdit, btnSave, btnDelete, btnCancel, btnRefresh;
        #region implements

        /// <summary>
        /// Like the CRUD layout minus AddNew; here Delete receives "F4" as its third argument
        /// instead of an empty string.
        /// </summary>
        public override void SetupButtons(ctlToolbar toolbar)
        {
            //Clear
            toolbar.Items.Clear();

            //Add
            btnEdit = toolbar.AddSystemButton(EnumToolbarDefaultButton.Edit);
            btnSave = toolbar.AddSystemButton(EnumToolbarDefaultButton.Save, EnumToolbarButtonType.Button, "F3");
            btnDelete = toolbar.AddSystemButton(EnumToolbarDefaultButton.Delete, EnumToolbarButtonType.Button, "F4");
            btnCancel = toolbar.AddSystemButton(EnumToolbarDefaultButton.Cancel);
            btnRefresh = toolbar.AddSystemButton(EnumToolbarDefaultButton.Refresh, EnumToolbarButtonType.Button, "F5");

        }

        public override void SetButtonStyle(string styleName)
        {
            if (string.IsNullOrEmpty(styleName))
                return;


            if (styleName.ToLower() == "edit")
            {
                SetToEdit();
            }
            else if (styleName.ToLower() == "view")
            {
                SetToView();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Delete goes with Edit and Refresh: usable while viewing, disabled while editing, when
        /// only Save and Cancel are enabled.
        /// </summary>
        void SetToView()
        {

            btnEdit.Enabled = true;
            btnSave.Enabled = false;            
            btnDelete.Enabled = true;
            btnCancel.Enabled = false;
            btnRefresh.Enabled = true;
        }

        void SetToEdit()
        {
            btnEdit.Enabled = false;
            btnSave.Enabled = true;
            btnDelete.Enabled = false;
            btnCancel.Enabled = true;
            btnRefresh.Enabled = false;
        }

        #endregion
    }
}
