/*
 * Provides a base form for record maintenance: a read-only grid lists every record a subclass
 * retrieves, and an editor area shows the selected record through a second binding source. The
 * grid is bound to bsList, and each change of its current item is copied into bsEditItem, which is
 * what the editor controls use. Toolbar commands drive a small state machine over CurrentEditMode
 * (View, New, Edit). Each command runs a private Handle step that calls overridable checks and
 * actions, then switches buttons, control states and the mode. Subclasses supply RetriveData,
 * OnSave and OnDelete, and may override the hooks around them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EVDANO.Controls.Win
{
    /// <summary>
    /// 分割界面的数据列表界面，上面是数据列表界面，下面是编辑框界面
    /// </summary>
    public class FormSplittedGrid: FormToolbarBase
    {
        /// <summary>
        /// 界面编辑模式
        /// </summary>
        protected enum EditMode
        {
            /// <summary>
            /// 浏览
            /// </summary>
            View = 0,
            /// <summary>
            /// 新增
            /// </summary>
            New,
            /// <summary>
            /// 编辑
            /// </summary>
            Edit,
        }
        /// <summary>
        /// 提取总数数据
        /// </summary>
        private ICollection listAllData;
        /// <summary>
        /// The last selection passed to OnCurrentSelectonChanged, compared against the new current
        /// item to decide whether the editor must be rebound.
        /// </summary>
        private object _currentObj;
        /// <summary>
        /// Controls that stay read-only while editing; SetReadOnlyControl marks them after the
        /// general edit-state toggle, and HandleSave moves focus to the first of them.
        /// </summary>
        protected List<Control> ReadonlyControls = new List<Control>();

        /// <summary>
        /// Starts as View, the enum's zero value, until a toolbar command changes it; GetCurrent
        /// reads it to decide whether pending list edits may be committed.
        /// </summary>
        protected EditMode CurrentEditMode;

        /// <summary>
        /// 构造函数
        /// </summary>
        public FormSplittedGrid()
        {
            InitializeComponent();
            bsList.CurrentChanged += new EventHandler(bsList_CurrentChanged);
            this.ToolbarButtonClick += new EventHandler<ToolbarButtonCommandArgs>(FormSplittedGrid_ToolbarButtonClick);
            gridList.DataBindingComplete += new DataGridViewBindingCompleteEventHandler(GridDataBindingComplete);
            AutoAddCloseButton = true;
            gridList.DataError += new DataGridViewDataErrorEventHandler(gridList_DataError);
            // DefaultValue only guides the designer and serialization and does not initialise the
            // property, so the default of true is set here.
            RefreshDataAfterSave = true;//默认保存成功以后刷新整个Grid
        }

        /// <summary>
        /// Having any handler attached keeps DataGridView from showing its own error dialog for
        /// binding or formatting errors; subclasses can override this to react.
        /// </summary>
        protected virtual void gridList_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }

        /// <summary>
        /// Grid绑定数据之后执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void GridDataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
        }

        /// <summary>
        /// 保存成功以后是否刷新整个Grid
        /// </summary>
        [DefaultValue(true)]
        public bool RefreshDataAfterSave
        {
            get;
            set;
        }

        /// <summary>
        /// 设置工具条加载增删改按钮
        /// </summary>
        /// <param name="tool"></param>
        protected override void OnSetupToolbarButton(ctlToolbar tool)
        {
            // Loads the create, edit, save, delete, cancel and refresh buttons whose command
            // strings FormSplittedGrid_ToolbarButtonClick compares against.
            tool.LoadButtonsTemplate( new ButtonTemplate_CRUD());
        }

        #region 为表格增加Column
        /// <summary>
        /// 为表格增加Column
        /// </summary>
        /// <param name="colType">类型</param>
        /// <param name="dataPropertyName">数据基类中的属性</param>
        /// <param name="headerText">表格头部名称</param>
        protected DataGridViewColumn AddGridColumn(EnumGridColumnType colType, String dataPropertyName, String headerText)
        {
            // Picks the column class from the enum; the grid does not auto-generate columns, so
            // only columns added here or through the overload below are shown.
            DataGridViewColumn col = null;
            if (colType == EnumGridColumnType.Textbox)
            {
                col = new DataGridViewTextBoxColumn();
            }
            else if (colType == EnumGridColumnType.Checkbox)
            {
                col = new DataGridViewCheckBoxColumn();
            }
            else if (colType == EnumGridColumnType.Combobox)
            {
                col = new DataGridViewComboBoxColumn();
            }
            else
            {
                // An unsupported type throws before anything is added to the grid.
                throw new NotSupportedException();
            }

            // The column is added first and configured afterwards. Every column made by this
            // overload is read-only, so grid cells never take edits and changes go through the
            // editor area.
            AddGridColumn(col);
            col.ReadOnly = true;
            col.HeaderText = headerText;
            col.DataPropertyName = dataPropertyName;

            return col;
        }

        protected void AddGridColumn(DataGridViewColumn col)
        {
            gridList.Columns.Add(col);
        }

        /// <summary>
        /// 为表格增加Column
        /// </summary>
        /// <param name="dataPropertyName">数据基类中的属性</param>
        /// <param name="headerText">表格头部名称</param>
        protected DataGridViewColumn AddGridColumn(String dataPropertyName, String headerText)
        {
            return AddGridColumn(EnumGridColumnType.Textbox, dataPropertyName, headerText);
        }

        protected override void FormToolbarBase_Load()
        {
        }
        #endregion

        #region 界面的设置加载

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Returning in the designer keeps it from calling RetriveData, which throws unless a
            // subclass overrides it.
            if (DesignMode == true)
            {
                return;
            }
            // Starts in browse state with the editor locked before the first load, so the first
            // record bound by RefreshData shows read-only.
            SetButtonStyle("view");
            OnSetControlToEditState(false);
            RefreshData();
        }

        /// <summary>
        /// 提取数据方法
        /// </summary>
        /// <returns></returns>
        protected virtual ICollection RetriveData()
        {
            // RefreshData catches this, shows it and leaves the grid empty.
            throw new NotImplementedException("需要在子类中实现提取数据的方法");
        }

        #region Grid数据源
        /// <summary>
        /// 设置datagridview的数据源
        /// </summary>
        /// <param name="datasource"></param>
        protected virtual void SetDataSource(ICollection datasource)
        {
            // Clearing the selection and current cell before swapping sources keeps the grid from
            // pointing at a row of the old list while the new one is bound.
            gridList.ClearSelection();
            gridList.CurrentCell = null;

            this.gridList.SuspendLayout();
            this.bsList.DataSource = datasource;
            // Mono's DataGridView reads the columns' DataPropertyName only when it is bound to a
            // source whose list is already there, so the grid is bound again to the filled source.
            this.gridList.DataSource = null;
            this.gridList.DataSource = this.bsList;
            this.gridList.ResumeLayout();
            // The count label reads bsList.DataSource, so it shows 0 when a null source is set.
            RefreshCountMessage();
        }

        /// <summary>
        /// 获取datagridview的数据源
        /// </summary>
        protected virtual ICollection GetDataSource()
        {
            // Returns null when the bound source is not an ICollection, or when nothing is bound.
            return this.bsList.DataSource as ICollection;
        }

        protected ctlGridView GetDataGrid()
        {
            return this.gridList;
        }
        #endregion

        #endregion

        #region 界面的事件处理函数
        /// <summary>
        /// 绑定数据列表中选定数据记录变化的处理函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void bsList_CurrentChanged(object sender, EventArgs e)
        {
            try
            {
                // GetCurrent may commit pending list edits, depending on the mode, before
                // returning bsList.Current.
                object current = GetCurrent();
                bool isCurrentChanged = false;
                // A change between null and non-null always counts as a change. When both are
                // null, or both are set, the decision is left to JudgeIsCurrentChanged.
                if (_currentObj == null && current != null || _currentObj != null && current == null)
                {
                    isCurrentChanged = true;
                }
                else
                {
                    // With the default override this returns true, so even when both items are
                    // null OnCurrentSelectonChanged runs and clears the editor.
                    isCurrentChanged = JudgeIsCurrentChanged(_currentObj, current);
                }
                //有当前项选择变化
                if (isCurrentChanged)
                {
                    _currentObj = current;
                    OnCurrentSelectonChanged(current);
                }
            }
            catch (Exception ex)
            {
                MessageDialog.Show(ex);
                // The error is shown to the user and then rethrown to the binding source that
                // raised the event.
                throw;
            }
        }

        /// <summary>
        /// Override to skip rebinding the editor when the new current item is equivalent to the
        /// previous one; the base treats every notification as a change.
        /// </summary>
        public virtual bool JudgeIsCurrentChanged(object prevObj, object newObj)
        {
            return true;
        }

        /// <summary>
        /// 列表中的当前选中记录发生变化的处理函数
        /// </summary>
        /// <param name="current"></param>
        protected virtual void OnCurrentSelectonChanged(object current)
        {
            // No selection, as after SetDataSource(null), empties the editor's binding source so
            // no stale record stays visible.
            if (current == null)
            {
                this.bsEditItem.Clear();
                return;
            }
            // Binding the single object makes bsEditItem's current item that record, so editor
            // controls bound to bsEditItem edit the same instance the grid row shows.
            this.bsEditItem.DataSource = current;
        }

        /// <summary>
        /// 返回当前选中项的数据记录
        /// </summary>
        /// <returns></returns>
        protected object GetCurrent()
        {
            // In New mode the list edit is not committed, so a row started by bsList.AddNew stays
            // pending and the Cancel branch's bsList.CancelEdit can still drop it.
            if (CurrentEditMode != EditMode.New)
            {
                bsList.EndEdit();
            }
            return bsList.Current;
        }

        /// <summary>
        /// 刷新总数提醒
        /// </summary>
        private void RefreshCountMessage()
        {
            // Counts whatever is bound to bsList; for example, a list of 12 records shows "总数：12".
            ICollection coll = this.bsList.DataSource as ICollection;
            if (coll != null)
            {
                lblCount.Text = "总数：" + coll.Count.ToString();
            }
            else
            {
                lblCount.Text = "总数：0";
            }
        }
        #endregion

        #region 界面内部子方法
        /// <summary>
        /// 设置界面为只读
        /// </summary>
        private void SetReadOnlyControl()
        {
            // Only controls that implement IWinControlBase are affected; other entries in the list
            // are passed over.
            foreach (Control ctrl in ReadonlyControls)
            {
                if (ctrl is IWinControlBase)
                {
                    (ctrl as IWinControlBase).ReadOnly = true;
                }
            }
        }

        /// <summary>
        /// 设置光标聚焦到输入框架
        /// </summary>
        private void SetFirstEditControl()
        {
            // Does nothing unless a subclass overrides FirstEditControl to return a control.
            if (this.FirstEditControl != null)
            {
                this.FirstEditControl.Focus();
                this.ActiveControl = this.FirstEditControl;
            }
        }

        /// <summary>
        /// 控制获取焦点的控件
        /// </summary>
        protected virtual Control FirstEditControl
        {
            // The base returns null, so no control is focused when editing starts.
            get { return null; }
        }
        #endregion

        #region “新增”按钮处理函数
        /// <summary>
        /// 单击工具栏按钮处理函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void FormSplittedGrid_ToolbarButtonClick(object sender, ToolbarButtonCommandArgs e)
        {
            // Commands are matched against the enum names of the default buttons; a command that
            // matches none falls through to OnToolbarButtonClick only.
            string command = e.Command;
            if (command == EnumToolbarDefaultButton.AddNew.ToString())
            {
                //如果是新增按钮
                if (OnBeforeAddNew() == true)
                {
                    // The mode is set before HandleAddNew, so the CurrentChanged raised by adding
                    // the row already sees New and GetCurrent does not commit the pending row.
                    CurrentEditMode = EditMode.New;//进入新增模式
                    //继续处理
                    HandleAddNew();
                    //切换到编辑显示模式
                    SetButtonStyle("edit");
                    this.OnSetControlToEditState(true);
                    //设置坐标聚焦到输入第一项
                    SetFirstEditControl();
                    //设置只读控件
                    SetReadOnlyControl();
                    // Runs after the editor is unlocked and focused, so overrides see the final
                    // edit state.
                    OnEnterEditMode();
                }
            }
            else if (command == EnumToolbarDefaultButton.Edit.ToString())
            {
                //如果是编辑按钮
                //继续处理
                if (HandleEdit() == true)
                {
                    //切换效果
                    SetButtonStyle("edit");//切换到编辑时的状态
                    // Unlike the New branch, the mode changes after HandleEdit, because HandleEdit
                    // can refuse and leave the form in View.
                    CurrentEditMode = EditMode.Edit;//进入编辑模式
                    OnSetControlToEditState(true);
                    //设置坐标聚焦到输入第一项
                    SetFirstEditControl();
                    //设置只读控件
                    SetReadOnlyControl();
                    OnEnterEditMode();
                }
            }
            else if (command == EnumToolbarDefaultButton.Save.ToString())
            {
                //如果是保存按钮
                bsEditItem.EndEdit();
                // If HandleSave fails, the form stays in its edit mode with the editor unlocked,
                // so the user can correct and save again.
                if (HandleSave() == true)
                {
                    // Saved before the mode is reset, because only a save from Edit mode reselects
                    // the row after the refresh.
                    EditMode prevMode = CurrentEditMode;
                    //切换效果
                    SetButtonStyle("view");//切换到浏览时的状态
                    CurrentEditMode = EditMode.View;//设置当前模式为浏览
                    //界面相关控件的处理
                    OnSetControlToEditState(false);
                    OnExitEditMode();
                    MessageDialog.ShowAutoCloseDialog("保存成功");
                    //刷新数据源
                    if (this.RefreshDataAfterSave)
                    {
                        //刷新数据
                        int selectedIndex = -1;
                        // Example: saving while the row with index 3 is current stores 3. After a
                        // save from New mode the index stays -1, and the refresh leaves its own
                        // first current row.
                        if (prevMode == EditMode.Edit && this.gridList.CurrentRow != null)
                        {
                            selectedIndex = this.gridList.CurrentRow.Index;
                        }
                        // RefreshData rebinds the grid and moves the current row, so the index had
                        // to be taken before this call.
                        RefreshData();
                        //重新定位选定记录
                        if (selectedIndex >= 0)
                        {
                            // Making the row's first cell current moves the list to the reselected
                            // record, and CurrentChanged binds the editor to it; the first row is
                            // already bound by the refresh.
                            gridList.ClearSelection();
                            gridList.CurrentCell = null;
                            // If the refreshed list has fewer rows than the stored index, say 2
                            // rows for index 3, no row matches and nothing is reselected.
                            for (int i = 0; i < this.gridList.Rows.Count; i++)
                            {
                                if (i == selectedIndex)
                                {
                                    this.gridList.CurrentCell = this.gridList.Rows[i].Cells[0];
                                    this.gridList.Rows[i].Selected = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            else if (command == EnumToolbarDefaultButton.Delete.ToString())
            {
                //如果是删除按钮
                if (HandleDelete() == true)
                {
                    //切换效果
                    SetButtonStyle("view");//切换到浏览时的状态
                    CurrentEditMode = EditMode.View;//设置当前模式为浏览
                    OnSetControlToEditState(false);//界面的其他状态调整
                    OnExitEditMode();
                    MessageDialog.ShowAutoCloseDialog("删除成功");
                    //刷新数据源
                    RefreshData();
                }
            }
            else if (command == EnumToolbarDefaultButton.Cancel.ToString())
            {
                //如果是取消按钮
                if ( OnCancelEdit())
                {
                    // Runs only when OnCancelEdit allows it; otherwise the form stays in its edit
                    // mode.
                    SetButtonStyle("view");//切换到浏览时的状态
                    CurrentEditMode = EditMode.View;//设置当前模式为浏览
                    // The editor's pending edit is cancelled first, then the list's, which also
                    // drops a row still pending from AddNew.
                    bsEditItem.CancelEdit();
                    bsList.CancelEdit();
                    OnSetControlToEditState(false);
                    OnExitEditMode();
                }
            }
            else if (command == EnumToolbarDefaultButton.Refresh.ToString())
            {
                // If the refresh fails, the mode and the control states are left as they were.
                if ( RefreshData() == true)
                {
                    SetButtonStyle("view");//切换到浏览时的状态
                    CurrentEditMode = EditMode.View;//设置当前模式为浏览
                    OnSetControlToEditState(false);
                    OnExitEditMode();
                }
            }

            // Runs after every command, whether it succeeded, was refused, or was not recognised.
            OnToolbarButtonClick(e);
        }

        protected virtual void OnToolbarButtonClick(ToolbarButtonCommandArgs e)
        {
        }

        /// <summary>
        /// 处理新增按钮单击功能
        /// </summary>
        private void HandleAddNew()
        {
            // Set by the override, which may supply its own object, let the base create one, or
            // stop the add.
            bool shouldAddNew;
            //自定义的新增方法
            object newObj = OnCustomAddNewObject(out shouldAddNew);
            // When the override clears this flag, nothing is added and OnNewObjectAdded is not
            // called, though the caller still enters New mode.
            if (shouldAddNew)
            {
                if (newObj == null)
                {
                    newObj = bsList.AddNew();
                }
                else
                {
                    // Adding an object does not move the current position, so MoveLast makes the
                    // new row current and lets CurrentChanged bind it to the editor.
                    bsList.Add(newObj);
                    bsList.MoveLast();
                }
                OnNewObjectAdded(newObj);
            }
        }
        /// <summary>
        /// 当在新增之前可以做一些处理，返回操作是否继续
        /// </summary>
        /// <returns>操作是否继续</returns>
        protected virtual bool OnBeforeAddNew()
        {
            return true;
        }

        /// <summary>
        /// 当添加新的业务对象之后做一些处理
        /// </summary>
        /// <param name="objAdded">添加的新的对象</param>
        protected virtual void OnNewObjectAdded(object objAdded)
        {
        }
        /// <summary>
        /// 界面程序需要自定义新增方法
        /// </summary>
        /// <param name="shouldAddNew">自定义新增之后，是否需要再调用基类方法新增</param>
        /// <returns>新增的对象，如果为空，由基类New一个新对象</returns>
        protected virtual object OnCustomAddNewObject(out bool shouldAddNew)
        {
            // Base behaviour: the caller uses bsList.AddNew to create the item.
            shouldAddNew = true;
            return null;
        }
        #endregion

        #region 编辑功能
        /// <summary>
        /// 编辑功能处理函数
        /// </summary>
        private bool HandleEdit()
        {
            // Receives the refusal text from BeforeEditCheck, which is shown to the user.
            string message = null;
            //先结束编辑
            this.bsEditItem.EndEdit();
            // Each GetCurrent call may commit pending list edits again before reading the current
            // item.
            if (GetCurrent() == null)
            {
                MessageDialog.Show("请选择需要编辑的记录");
                return false;
            }
            if (BeforeEditCheck(GetCurrent(), out message) == false)
            {
                MessageDialog.Show(message);
                return false;
            }
            // A false result here keeps the form in View mode.
            return OnEdit(GetCurrent());
        }

        /// <summary>
        /// The base returns true, so edit permission rests on the selection and BeforeEditCheck.
        /// </summary>
        bool OnEdit(object objectToEdit)
        {
            return true;
        }

        /// <summary>
        /// 执行编辑之前的检查
        /// </summary>
        /// <param name="objToEdit">需要进行编辑的对象</param>
        /// <param name="msg">检查不通过给出提示信息</param>
        /// <returns>是否可以进行编辑</returns>
        protected virtual bool BeforeEditCheck(object objToEdit, out string msg)
        {
            msg = null;
            return true;
        }
        #endregion

        #region 保存功能
        /// <summary>
        /// Returning false with a message stops the save and shows the message, leaving the form in
        /// its edit mode.
        /// </summary>
        protected virtual bool BeforeSaveCheck(object objToSave, out string msg)
        {
            msg = null;
            return true;
        }
        /// <summary>
        /// 对当前编辑的记录进行保存
        /// </summary>
        /// <param name="objToSave">需要保存的对象</param>
        /// <returns>保存是否成功</returns>
        protected virtual bool OnSave(object objToSave)
        {
            // HandleSave catches this, so without an override every save shows an error and stays
            // in edit mode.
            throw new NotImplementedException("需要在子类中实现保存的方法");
        }

        /// <summary>
        /// 对当前编辑的记录进行保存
        /// </summary>
        /// <returns>保存是否成功</returns>
        private bool HandleSave()
        {
            //如果只读的控件有焦点，先焦点转义出去
            if (ReadonlyControls != null && ReadonlyControls.Count > 0)
            {
                // Moving focus off the active editor lets it validate and push its value into the
                // bound object before EndEdit.
                ReadonlyControls[0].Focus();
            }
            string message = null;
            //先结束编辑
            this.bsEditItem.EndEdit();
            if (GetCurrent() == null)
            {
                MessageDialog.Show("请选择需要保存的记录");
                return false;
            }
            if (BeforeSaveCheck(GetCurrent(), out message) == false)
            {
                MessageDialog.Show(message);
                return false;
            }
            try
            {
                // Exceptions from the subclass save are shown and reported as a failed save rather
                // than passed to the toolbar event.
                return OnSave(GetCurrent());
            }
            catch (Exception ex)
            {
                MessageDialog.Show(ex);
                return false;
            }
        }
        #endregion

        #region 删除功能

        private bool HandleDelete()
        {
            // Same flow as saving: commit the editor, require a selection, run the subclass check,
            // then confirm before deleting.
            string message = null;
            //先结束编辑
            this.bsEditItem.EndEdit();
            if (GetCurrent() == null)
            {
                MessageDialog.Show("请选择需要删除的记录");
                return false;
            }
            if (BeforeDeleteCheck(GetCurrent(), out message) == false)
            {
                MessageDialog.Show(message);
                return false;
            }
            //得到删除前提醒信息
            string deletingPromptMessage = GetDeletingPromptMessage(GetCurrent());

            //如果提示消息不为空，则需要确认
            if (!String.IsNullOrEmpty(deletingPromptMessage))
            {
                // A null or empty prompt skips confirmation; any answer other than Yes cancels the
                // delete.
                if (MessageDialog.Show(deletingPromptMessage, "提示",
                                                         MessageBoxButtons.YesNo) !=
                    DialogResult.Yes)
                {
                    return false;
                }
            }
            //删除确认完成，接着删除
            try
            {
                // On success the caller shows a message and refreshes the whole list, so the
                // subclass need not remove the row itself.
                return OnDelete(GetCurrent());
            }
            catch (Exception ex)
            {
                MessageDialog.Show(ex);
                return false;
            }
        }

        /// <summary>
        /// 对当前记录进行删除
        /// </summary>
        /// <param name="objToDelete">需要删除的对象</param>
        /// <returns>删除是否成功</returns>
        protected virtual bool OnDelete(object objToDelete)
        {
            throw new NotImplementedException("需要在子类中实现删除的方法");
        }

        /// <summary>
        /// 在删除之前进行检查的方法
        /// </summary>
        /// <param name="objToDelete">需要删除的对象</param>
        /// <param name="msg">检查不通过给出提示信息</param>
        /// <returns>检查是否通过</returns>
        protected virtual bool BeforeDeleteCheck(object objToDelete, out string msg)
        {
            msg = null;
            return true;
        }

        /// <summary>
        /// 提示删除的消息
        /// </summary>
        /// <param name="objToDelete">需要删除的对象</param>
        /// <returns>删除确认信息</returns>
        protected virtual string GetDeletingPromptMessage(object objToDelete)
        {
            // Override to return an empty string to delete without asking.
            return "您确定要删除当前记录吗？";
        }

        #endregion

        #region 刷新功能
        /// <summary>
        /// Returning false keeps the form in its edit mode and leaves pending edits in place.
        /// </summary>
        protected virtual bool OnCancelEdit()
        {
            return true;
        }
        /// <summary>
        /// 刷新数据
        /// </summary>
        /// <returns>刷新是否成功</returns>
        protected bool RefreshData()
        {
            // Unbinding first empties the grid, editor and count, so a failed retrieval leaves an
            // empty list rather than stale rows.
            SetDataSource(null);
            try
            {
                //提取所有数据
                this.listAllData = RetriveData();
                //设置数据源
                SetDataSource(this.listAllData);
            }
            catch (Exception ex)
            {
                MessageDialog.Show(ex);
                return false;
            }
            // Reached only after a successful bind; an override can still report failure and stop
            // the caller resetting the mode.
            return OnRefreshed();
        }

        protected virtual bool OnRefreshed()
        {
            return true;
        }
        #endregion

        protected virtual void OnEnterEditMode()
        {

        }
        protected virtual void OnExitEditMode()
        {

        }

        /// <summary>
        /// 当事件进入编辑模式的方法
        /// </summary>
        /// <param name="isEditMode"></param>
        protected virtual void OnSetControlToEditState(bool isEditMode)
        {
            //切换表格Grid的状态
            pnlLeftTop.Enabled =
            this.splitLeftUpDown.Panel1.Enabled = !isEditMode;

            //切换编辑控件的状态
            SetReadonly(this.splitRightUpDown.Panel1, !isEditMode);
        }

        /// <summary>
        /// 将控件下面的控件都设生成只读状态
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="readOnly"></param>
        private void SetReadonly(Control ctrl, bool readOnly)
        {
            // Only direct children are checked, and the walk descends only into ctlPanel and
            // ctlGroupBox; controls inside other containers keep their state.
            foreach (Control cc in ctrl.Controls)
            {
                // Editor controls and nested grids are toggled; any other control is left
                // unchanged but still searched if it is one of the two panel types.
                if (cc is IWinEditorControl)
                {
                    (cc as IWinEditorControl).ReadOnly = readOnly;
                }
                else if (cc is DataGridView)
                {
                    (cc as DataGridView).ReadOnly = readOnly;
                }
                if (cc is ctlPanel || cc is ctlGroupBox)
                {
                    SetReadonly(cc, readOnly);
                }
            }
        }

        private void gridList_Sorted(object sender, EventArgs e)
        {

        }

        #region 界面设计器生成的代码
        /// <summary>
        /// Holds bsList and bsEditItem, which are created with this container and disposed with it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        protected ctlPanel pnlBottom;
        protected ctlPanel pnlTop;
        protected ctlPanel pnlLeftTop;
        protected ctlPanel pnlLeftBottom;
        protected ctlPanel pnlRightTop;
        protected ctlPanel pnlRightBottom;
        /// <summary>
        /// Kept private; subclasses reach it through GetDataGrid and the AddGridColumn overloads.
        /// </summary>
        private ctlGridView gridList;
        private System.Windows.Forms.BindingSource bsList;
        protected ctlSplitContainer splitLeftRight;
        protected ctlSplitContainer splitLeftUpDown;
        protected ctlSplitContainer splitRightUpDown;
        protected System.Windows.Forms.Label lblCount;
        /// <summary>
        /// Editor controls added by subclasses bind here; it is rebound to the selected object on
        /// each selection change.
        /// </summary>
        protected System.Windows.Forms.BindingSource bsEditItem;

        /// <summary>
        /// Releases the components container, and with it the two binding sources, before the base
        /// form disposes its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a left-right split: on the left the grid fills the upper pane, on the right the
        /// upper pane is left for the editor. Both lower panes are collapsed, and the side panels
        /// and the count panel start hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSplittedGrid));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.pnlTop = new ctlPanel();
            this.pnlBottom = new ctlPanel();
            this.splitLeftRight = new ctlSplitContainer();
            this.splitLeftUpDown = new ctlSplitContainer();
            this.gridList = new ctlGridView();
            this.bsList = new System.Windows.Forms.BindingSource(this.components);
            this.pnlLeftTop = new ctlPanel();
            this.pnlLeftBottom = new ctlPanel();
            this.lblCount = new System.Windows.Forms.Label();
            this.splitRightUpDown = new ctlSplitContainer();
            this.pnlRightTop = new ctlPanel();
            this.pnlRightBottom = new ctlPanel();
            this.bsEditItem = new System.Windows.Forms.BindingSource(this.components);
            this.pnlMain.SuspendLayout();
            this.splitLeftRight.Panel1.SuspendLayout();
            this.splitLeftRight.Panel2.SuspendLayout();
            this.splitLeftRight.SuspendLayout();
            this.splitLeftUpDown.Panel1.SuspendLayout();
            this.splitLeftUpDown.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsList)).BeginInit();
            this.pnlLeftBottom.SuspendLayout();
            this.splitRightUpDown.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bsEditItem)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.splitLeftRight);
            this.pnlMain.Controls.Add(this.pnlBottom);
            this.pnlMain.Controls.Add(this.pnlTop);
            this.pnlMain.Size = new System.Drawing.Size(784, 488);
            // 
            // pnlTop
            // 
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.ReadOnly = false;
            this.pnlTop.Size = new System.Drawing.Size(784, 20);
            this.pnlTop.TabIndex = 0;
            this.pnlTop.Visible = false;
            // 
            // pnlBottom
            // 
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Location = new System.Drawing.Point(0, 468);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.ReadOnly = false;
            this.pnlBottom.Size = new System.Drawing.Size(784, 20);
            this.pnlBottom.TabIndex = 1;
            this.pnlBottom.Visible = false;
            // 
            // splitLeftRight
            // 
            this.splitLeftRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitLeftRight.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitLeftRight.Location = new System.Drawing.Point(0, 20);
            this.splitLeftRight.Name = "splitLeftRight";
            this.splitLeftRight.Panel1.Controls.Add(this.splitLeftUpDown);
            this.splitLeftRight.Panel1.Controls.Add(this.pnlLeftTop);
            this.splitLeftRight.Panel1.Controls.Add(this.pnlLeftBottom);
            this.splitLeftRight.Panel2.Controls.Add(this.splitRightUpDown);
            this.splitLeftRight.Panel2.Controls.Add(this.pnlRightTop);
            this.splitLeftRight.Panel2.Controls.Add(this.pnlRightBottom);
            this.splitLeftRight.Size = new System.Drawing.Size(784, 448);
            this.splitLeftRight.SplitterDistance = 513;
            this.splitLeftRight.TabIndex = 2;
            // 
            // splitLeftUpDown
            // 
            this.splitLeftUpDown.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitLeftUpDown.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitLeftUpDown.Location = new System.Drawing.Point(0, 29);
            this.splitLeftUpDown.Name = "splitLeftUpDown";
            this.splitLeftUpDown.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitLeftUpDown.Panel1.Controls.Add(this.gridList);
            this.splitLeftUpDown.Panel2Collapsed = true;
            this.splitLeftUpDown.Size = new System.Drawing.Size(513, 392);
            this.splitLeftUpDown.SplitterDistance = 335;
            this.splitLeftUpDown.TabIndex = 4;
            // 
            // gridList
            // 
            this.gridList.AllowUserToAddRows = false;
            this.gridList.AllowUserToDeleteRows = false;
            this.gridList.AllowUserToResizeRows = false;
            this.gridList.AutoGenerateColumns = false;
            this.gridList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(242, 244, 250);
            dataGridViewCellStyle1.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridList.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.gridList.ColumnHeadersHeight = 25;
            this.gridList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.gridList.DataSource = this.bsList;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.FromArgb(225, 255, 173);
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.gridList.DefaultCellStyle = dataGridViewCellStyle2;
            this.gridList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridList.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.gridList.EnableHeadersVisualStyles = false;
            this.gridList.GridColor = System.Drawing.Color.FromArgb(175, 205, 242);
            this.gridList.Location = new System.Drawing.Point(0, 0);
            this.gridList.MergeCellColumns = ((System.Collections.Generic.List<string>)(resources.GetObject("gridList.MergeCellColumns")));
            this.gridList.MultiSelect = false;
            this.gridList.Name = "gridList";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("宋体", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.LightSteelBlue;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridList.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.gridList.RowHeadersWidth = 15;
            this.gridList.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(225, 255, 173);
            this.gridList.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            this.gridList.RowTemplate.Height = 23;
            this.gridList.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridList.Size = new System.Drawing.Size(513, 392);
            this.gridList.TabIndex = 0;
            this.gridList.UserCustomColorMode = false;
            this.gridList.Sorted += new System.EventHandler(this.gridList_Sorted);
            // 
            // pnlLeftTop
            // 
            this.pnlLeftTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlLeftTop.Location = new System.Drawing.Point(0, 0);
            this.pnlLeftTop.Name = "pnlLeftTop";
            this.pnlLeftTop.ReadOnly = false;
            this.pnlLeftTop.Size = new System.Drawing.Size(513, 29);
            this.pnlLeftTop.TabIndex = 3;
            this.pnlLeftTop.Visible = false;
            // 
            // pnlLeftBottom
            // 
            this.pnlLeftBottom.Controls.Add(this.lblCount);
            this.pnlLeftBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlLeftBottom.Location = new System.Drawing.Point(0, 421);
            this.pnlLeftBottom.Name = "pnlLeftBottom";
            this.pnlLeftBottom.ReadOnly = false;
            this.pnlLeftBottom.Size = new System.Drawing.Size(513, 27);
            this.pnlLeftBottom.TabIndex = 2;
            this.pnlLeftBottom.Visible = false;
            // 
            // lblCount
            // 
            this.lblCount.AutoSize = true;
            this.lblCount.Location = new System.Drawing.Point(12, 7);
            this.lblCount.Name = "lblCount";
            this.lblCount.Size = new System.Drawing.Size(56, 14);
            this.lblCount.TabIndex = 1;
            this.lblCount.Text = "总数：0";
            // 
            // splitRightUpDown
            // 
            this.splitRightUpDown.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitRightUpDown.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitRightUpDown.Location = new System.Drawing.Point(0, 20);
            this.splitRightUpDown.Name = "splitRightUpDown";
            this.splitRightUpDown.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitRightUpDown.Panel2Collapsed = true;
            this.splitRightUpDown.Size = new System.Drawing.Size(267, 408);
            this.splitRightUpDown.SplitterDistance = 335;
            this.splitRightUpDown.TabIndex = 6;
            // 
            // pnlRightTop
            // 
            this.pnlRightTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlRightTop.Location = new System.Drawing.Point(0, 0);
            this.pnlRightTop.Name = "pnlRightTop";
            this.pnlRightTop.ReadOnly = false;
            this.pnlRightTop.Size = new System.Drawing.Size(267, 20);
            this.pnlRightTop.TabIndex = 5;
            this.pnlRightTop.Visible = false;
            // 
            // pnlRightBottom
            // 
            this.pnlRightBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlRightBottom.Location = new System.Drawing.Point(0, 428);
            this.pnlRightBottom.Name = "pnlRightBottom";
            this.pnlRightBottom.ReadOnly = false;
            this.pnlRightBottom.Size = new System.Drawing.Size(267, 20);
            this.pnlRightBottom.TabIndex = 4;
            this.pnlRightBottom.Visible = false;
            // 
            // FormSplittedGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 527);
            this.Name = "FormSplittedGrid";
            this.Text = "FormSplittedGrid";
            this.pnlMain.ResumeLayout(false);
            this.splitLeftRight.Panel1.ResumeLayout(false);
            this.splitLeftRight.Panel2.ResumeLayout(false);
            this.splitLeftRight.ResumeLayout(false);
            this.splitLeftUpDown.Panel1.ResumeLayout(false);
            this.splitLeftUpDown.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bsList)).EndInit();
            this.pnlLeftBottom.ResumeLayout(false);
            this.pnlLeftBottom.PerformLayout();
            this.splitRightUpDown.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bsEditItem)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
