/*
 * A modal picker form that lists a collection in a grid, lets the user narrow it with a search
 * box, and hands back the chosen item or the checked items. Subclasses must override
 * SetupGridColumn and GetDataSource, because the base versions throw, and may override FilterData
 * to apply the search text. On the first Load it adds a checkbox column for multi-select, builds
 * the columns, fetches the original data once and binds it. Shown may then replace the data
 * through FilterBeforeShown. Each selection path (Enter, double-click, Confirm button) fills
 * SelectedItem and SelectedItems, sets DialogResult to OK and raises ItemSelected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace EVDANO.Controls.Win
{
    /// <summary>
    /// 列表查询并返回的表单
    /// </summary>
    public partial class FormCollectionSelection : FormToolbarBase
    {
        public FormCollectionSelection()
        {
            InitializeComponent();
            this.ToolbarButtonClick += new EventHandler<ToolbarButtonCommandArgs>(frmDictSelection_ToolbarButtonClick);
            this.Load += frmDictSelection_Load;
            gridList.KeyDown += new KeyEventHandler(gridList_KeyDown);
            gridList.AutoGenerateColumns = false;
            txtSearch.KeyDown += new KeyEventHandler(txtSearch_KeyDown);
            txtSearch.MouseWheel += new MouseEventHandler(txtSearch_MouseWheel);
            txtSearch.TextChanged += new EventHandler(txtSearch_TextChanged);
            lblMsg.Text = string.Empty;

            // These defaults run after InitializeComponent, so a caller must set MultiSelection
            // before the form loads, because Load reads it to decide whether to add the checkbox
            // column.
            DoubleClickSelect = true;
            MultiSelection = false;
        }

        /// <summary>
        /// 双击选择
        /// </summary>
        [System.ComponentModel.DefaultValue(true)]
        public bool DoubleClickSelect
        {
            get;
            set;
        }

        /// <summary>
        /// 允许选择多个项目
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public bool MultiSelection
        {
            get;
            set;
        }

        void txtSearch_MouseWheel(object sender, MouseEventArgs e)
        {
            // Each wheel notch moves the current row by two, upward for a positive Delta and
            // downward for a negative one, while focus stays in the search box.
            if (e.Delta > 0)
            {
                bindingSource1.MovePrevious();
                bindingSource1.MovePrevious();
            }
            else if (e.Delta < 0)
            {
                bindingSource1.MoveNext();
                bindingSource1.MoveNext();
            }
        }

        void txtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Up and Down move the binding source, so the grid's current row follows while the
            // user keeps typing; Handled stops the text box from also acting on the key.
            if (e.KeyCode == Keys.Up)
            {
                bindingSource1.MovePrevious();
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Down)
            {
                bindingSource1.MoveNext();
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Space && MultiSelection)
            {
            }
            else if (e.KeyCode == Keys.Enter && bindingSource1.Current != null)
            {
                this.SelectedItem = bindingSource1.Current;
                this.SelectedItems = GetCheckedItems().ToArray();
                this.DialogResult = DialogResult.OK;
                OnItemSelected();
            }
        }

        void gridList_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header cells report an index of -1, so clicks on column or row headers never select;
            // in multi-select mode double-click only toggles checkboxes.
            if (DoubleClickSelect && !MultiSelection && e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                if (bindingSource1.Current != null)
                {
                    this.SelectedItem = bindingSource1.Current;
                    this.SelectedItems = GetCheckedItems().ToArray();
                    this.DialogResult = DialogResult.OK;
                    OnItemSelected();
                }
            }
        }

        #region 实现子类
        /// <summary>
        /// 原始数据源
        /// </summary>
        ICollection OriginDataSource
        {
            get;
            set;
        }

        /// <summary>
        /// 过滤后的数据源
        /// </summary>
        internal ICollection DataSource
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Set once InitDataSource has fetched the data, so GetDataSource runs at most once per
        /// form instance.
        /// </summary>
        bool initDataSource;

        /// <summary>
        /// Guards the column setup so that loading the same instance again does not add the
        /// checkbox column or build the columns twice.
        /// </summary>
        bool firstLoad = true;

        void frmDictSelection_Load(object sender, EventArgs e)
        {
            // The DesignMode check keeps the designer from calling SetupGridColumn and
            // GetDataSource, whose base versions throw.
            if (!this.DesignMode && firstLoad)
            {
                //允许选择多个
                //如果设置为多选，则表格插入一行，用户打钩选择。
                if (MultiSelection)
                {
                    DataGridViewColumn firstCheckBoxColumn = gridList.AddColumn(EnumGridColumnType.Checkbox);
                    firstCheckBoxColumn.ReadOnly = false; //只有CheckBoxColumn的Readonly是false的时候，CELL才能被选中。不然没法双击打勾了。
                    firstCheckBoxColumn.Width = 50;

                    // Clicking the header checkbox sets or clears every row through
                    // checkboxcell_OnCheckBoxClicked.
                    DatagridViewCheckBoxHeaderCell dgvcbhc = new DatagridViewCheckBoxHeaderCell();
                    dgvcbhc.OnCheckBoxClicked += new CheckBoxClickedHandler(checkboxcell_OnCheckBoxClicked);
                    firstCheckBoxColumn.HeaderCell = dgvcbhc;
                }
                SetupGridColumn(this.gridList);
                InitDataSource();
                if (DataSource != null)
                {
                    lblMsg.Text = "总数：" + DataSource.Count.ToString();
                }
                firstLoad = false;
            }
            // This runs on every Load: it binds the current DataSource, clears the search text and
            // forgets any earlier SelectedItem.
            bindingSource1.DataSource = DataSource;
            // Mono's DataGridView reads the columns' DataPropertyName only when it is bound to a
            // source whose list is already there, so the grid is bound again to the filled source.
            gridList.DataSource = null;
            gridList.DataSource = bindingSource1;
            txtSearch.Text = string.Empty;
            this.SelectedItem = null;
        }

        /// <summary>
        /// 设置全选
        /// </summary>
        /// <param name="colName"></param>
        /// <param name="state"></param>
        void checkboxcell_OnCheckBoxClicked(string colName, bool state)
        {
            // Only rows currently in the grid change, so rows hidden by the active filter keep
            // their old check state.
            foreach (DataGridViewRow row in gridList.Rows)
            {
                row.Cells[colName].Value = state;
            }
        }

        internal void InitDataSource()
        {
            if (!initDataSource)
            {
                // The original collection is kept unchanged for Shown to fall back on; DataSource
                // is the result of running FilterData on it with an empty filter.
                this.OriginDataSource = GetDataSource();
                DataSource = FilterData(this.OriginDataSource, "");
                this.initDataSource = true;
            }
        }

        /// <summary>
        /// Does nothing until InitDataSource has run; afterwards it refilters the original data
        /// with an empty filter string and shows the result in the grid.
        /// </summary>
        internal void RefreshDisplayData()
        {
            if (initDataSource)
            {
                DataSource = FilterData(this.OriginDataSource, "");
                bindingSource1.DataSource = DataSource;
                lblMsg.Text = "总数：" + DataSource.Count.ToString();
            }
        }

        /// <summary>
        /// 配置表格列
        /// </summary>
        /// <param name="grid"></param>
        protected virtual void SetupGridColumn(ctlGridView grid)
        {
            // Load calls this every time the form first loads, so any subclass that is shown must
            // override it.
            throw new NotImplementedException("需要在子类中重载实现");
        }

        /// <summary>
        /// 获取数据源，需要在子类完成
        /// </summary>
        /// <returns></returns>
        protected virtual ICollection GetDataSource()
        {
            // Called once through InitDataSource; the collection it returns becomes
            // OriginDataSource.
            throw new NotImplementedException("需要在子类中重载实现");
        }

        /// <summary>
        /// 设置工具栏按钮，子类不应继续调用
        /// </summary>
        /// <param name="toolbar"></param>
        protected override void OnSetupToolbarButton(ctlToolbar toolbar)
        {
            // The Confirm and Cancel buttons are added after whatever the base class puts on the
            // toolbar, and their clicks arrive in frmDictSelection_ToolbarButtonClick.
            base.OnSetupToolbarButton(toolbar);
            //添加关闭
            toolbar.AddSystemButton(EnumToolbarDefaultButton.Confirm);
            toolbar.AddSystemButton(EnumToolbarDefaultButton.Cancel).Text = "取消";
        }
        /// <summary>
        /// 选择项目
        /// </summary>
        public object SelectedItem
        {
            get;
            private set;
        }

        public object[] SelectedItems
        {
            get;
            private set;
        }

        void frmDictSelection_ToolbarButtonClick(object sender, ToolbarButtonCommandArgs e)
        {
            // Toolbar commands are matched by the enum member's name as a string.
            if (e.Command == EnumToolbarDefaultButton.Confirm.ToString())
            {
                if (MultiSelection == false)
                {
                    // With single selection and no current row, a message asks the user to pick a
                    // record and the form stays open.
                    if (bindingSource1.Current != null)
                    {
                        this.SelectedItems = GetCheckedItems().ToArray();
                        this.SelectedItem = bindingSource1.Current;
                        this.DialogResult = DialogResult.OK;
                        OnItemSelected();
                        return;
                    }
                    MessageDialog.Show("请选择记录");
                }
                else
                {
                    // In multi-select mode Confirm always succeeds: SelectedItem is null and
                    // SelectedItems may be an empty array if nothing is checked.
                    this.SelectedItems = GetCheckedItems().ToArray();
                    this.SelectedItem = null;
                    this.DialogResult = DialogResult.OK;
                    OnItemSelected();
                }
            }
            else if (e.Command == EnumToolbarDefaultButton.Cancel.ToString())
            {
                this.DialogResult = DialogResult.Cancel;
            }
        }

        List<object> GetCheckedItems()
        {
            // Ending the edit first commits a checkbox the user just clicked, so its new state is
            // counted below.
            gridList.EndEdit();
            bindingSource1.EndEdit();
            List<object> items = new List<object>();
            if (MultiSelection)
            {
                foreach (DataGridViewRow row in gridList.Rows)
                {
                    // Column 0 is taken to be the checkbox column that Load inserted before
                    // SetupGridColumn added the others.
                    var cell = row.Cells[0];
                    if ((bool)cell.FormattedValue)
                    {
                        items.Add(row.DataBoundItem);
                    }
                }
            }
            else if(bindingSource1.Current != null)
            {
                items.Add(bindingSource1.Current);
            }
            return items;
        }


        protected string FilterString
        {
            get;
            set;
        }

        void txtSearch_TextChanged(object sender, EventArgs e)
        {
            // FilterString is updated even while the search box or filter panel is hidden, but the
            // grid is refiltered only when both are visible.
            this.FilterString = txtSearch.Text;
            if (txtSearch.Visible && this.pnlFilter.Visible)
            {
                // Each change filters DataSource, not the previous result, so typing "a" and then
                // "ab" filters the same base collection twice, and clearing the box restores the
                // full list.
                var d = FilterData(this.DataSource, txtSearch.Text);
                bindingSource1.DataSource = d;
                if (d != null)
                {
                    lblMsg.Text = "总数：" + d.Count.ToString();
                }
            }
        }

        /// <summary>
        /// Reruns the current search text against DataSource with no visibility check, so a
        /// subclass can refresh the grid after changing its own filter criteria.
        /// </summary>
        protected void FireFilterData()
        {
             var d = FilterData(this.DataSource, txtSearch.Text);
                bindingSource1.DataSource = d;
                if (d != null)
                {
                    lblMsg.Text = "总数：" + d.Count.ToString();
                }
        }

        /// <summary>
        /// 过滤数据
        /// </summary>
        /// <param name="filterString"></param>
        protected virtual ICollection FilterData(ICollection originsource, string filterString)
        {
            // The default returns the collection unchanged, so without an override the search box
            // never narrows the list.
            return originsource;
        }

        #region 选择事件

        /// <summary>
        /// 选择之前获取过滤条件执行的事件
        /// </summary>
        /// <remarks>
        /// 因为窗口显示时执行所以必须在窗口构造函数注册
        /// </remarks>
        public event EventHandler<PopupShownEventArgs> FilterBeforeShown;

        /// <summary>
        /// 选择事件
        /// </summary>
        /// <remarks>
        /// 在选择时执行弹出窗口
        /// </remarks>
        public event EventHandler<EventArgs> ItemSelected;

        /// <summary>
        /// Every selection path sets SelectedItem and SelectedItems before calling this, so
        /// handlers can read them.
        /// </summary>
        protected void OnItemSelected()
        {
            if (ItemSelected != null)
            {
                this.ItemSelected(this, EventArgs.Empty);
            }
        }
        #endregion

        protected override string FormClosingConfirmMessage
        {
            get
            {
                // Null, like an empty string, makes the base closing handler skip the confirmation
                // prompt.
                return null;
            }
        }

        /// <summary>
        /// Shown fires after Load. With no FilterBeforeShown handler, or one that leaves
        /// NewDataSource null, DataSource reverts to the original collection but the grid keeps the
        /// binding Load made; only a non-null NewDataSource is bound and counted.
        /// </summary>
        private void frmDictSelection_Shown(object sender, EventArgs e)
        {
            this.StartPosition = FormStartPosition.CenterScreen;
            //如果过滤事件不为空，则获取一个新的过滤数据源给NewDataSource
            if (FilterBeforeShown != null)
            {
                //构造事件参数
                var args = new PopupShownEventArgs(OriginDataSource);
                //执行过滤事件
                FilterBeforeShown(this, args);
                //如果有新的过滤源，则绑定新的过滤源
                if (args.NewDataSource == null)
                {
                    DataSource = OriginDataSource;
                }
                else
                {
                    DataSource = args.NewDataSource;
                    bindingSource1.DataSource = DataSource;
                    if (DataSource != null)
                    {
                        lblMsg.Text = "总数：" + DataSource.Count.ToString();
                    }
                }
            }
            else
            {
                this.DataSource = this.OriginDataSource;
            }

            txtSearch.Focus();

            // The red hint is shown only when double-click actually selects, that is, in
            // single-select mode with DoubleClickSelect on.
            this.lblTips.Visible = DoubleClickSelect && !MultiSelection;
        }

        void gridList_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyData must equal Enter exactly, so Enter with a modifier such as Shift is ignored;
            // here ItemSelected fires before DialogResult is set.
            if (e.KeyData == Keys.Enter)
            {
                if (this.MultiSelection)
                {
                    this.SelectedItems = this.GetCheckedItems().ToArray();
                    this.SelectedItem = null;
                    OnItemSelected();
                    this.DialogResult = DialogResult.OK;
                }
                else
                {
                    if (bindingSource1.Current != null)
                    {
                        this.SelectedItems = this.GetCheckedItems().ToArray();
                        this.SelectedItem = bindingSource1.Current;
                        OnItemSelected();
                        this.DialogResult = DialogResult.OK;
                    }
                }
            }
            else if (e.KeyCode == Keys.Escape)
            {
                this.DialogResult = DialogResult.Cancel;
            }
        }

        void frmDictSelection_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                this.DialogResult = DialogResult.Cancel;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
        }
    }
}
