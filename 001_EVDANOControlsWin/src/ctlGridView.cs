/*
 * Extends DataGridView with a fixed light color scheme, 1-based row numbers in the row headers,
 * merged-looking cells for chosen columns, a header checkbox that can set a whole checkbox column,
 * and helpers for adding columns. Sorting is split in two: a header click flips the direction held
 * in _sorterOrder and raises SortColumnEvent with the column's DataPropertyName. A handler can
 * then call ListComparison<T>, which sorts the List<T> behind DataSource in that same direction.
 * Key handling can be taken over through ProcessCmdKeyEvent before the grid sees the key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace EVDANO.Controls.Win
{
    /// <summary>
    /// GridView
    /// </summary>
    [System.Drawing.ToolboxBitmap(typeof(DataGridView))]
    public class ctlGridView : DataGridView
    {
        #region sort

        /// <summary>
        /// sortType 为 1 则升序，否则降序
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propName"></param>
        /// <param name="sortType"> 1 asc ;>2 desc </param>
        public void ListComparison<T>(string propName, int sortType)
        {
            // The stored direction is also the one that the next click on the same column negates.
            this._sorterOrder = sortType;
            this.ListComparison<T>(propName);
        }

        /// <summary>
        /// 根据指定的propName排序
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propName"></param>
        public void ListComparison<T>(string propName)
        {
            // propName must name a public property of T; it is read by reflection for both values
            // in every comparison.
            Type type = typeof(T);
            PropertyInfo propInfo = type.GetProperty(propName);
            List<T> DataList = null;

            BindingSource bindingSource = null;
            // Only a List<T> set directly as DataSource, or a BindingSource whose DataSource is a
            // List<T>, can be sorted; any other source leaves the grid unchanged.
            if (this.DataSource is List<T>)
            {
                DataList = this.DataSource as List<T>;
            }
            else if (this.DataSource is BindingSource)
            {
                bindingSource = this.DataSource as BindingSource;

                if (bindingSource != null && bindingSource.DataSource != null)
                {
                    DataList = bindingSource.DataSource as List<T>;
                }
            }

            if (DataList != null)
            {
                // List.Sort is not stable, so rows with equal keys may change their relative order
                // from one sort to the next.
                DataList.Sort((T x, T y) =>
                {
                    object xPropVal = propInfo.GetValue(x, null);
                    object yPropVal = propInfo.GetValue(y, null);
                    // For descending order the two values are swapped instead of negating the
                    // result, so the null rules below flip too: nulls sort last when ascending and
                    // first when descending.
                    if (this._sorterOrder != 1)
                    {
                        xPropVal = propInfo.GetValue(y, null);
                        yPropVal = propInfo.GetValue(x, null);
                    }

                    if (xPropVal == null && yPropVal == null)
                    { return 0; }

                    // A null value counts as greater than any non-null one.
                    if (xPropVal == null && yPropVal != null)
                    { return 1; }

                    if (yPropVal == null && xPropVal != null)
                    { return -1; }

                    Type propType = propInfo.PropertyType;
                    // Nullable properties are mapped to their underlying type by searching the
                    // type's full name for a type name, with DateTime tested first. For example,
                    // int? has Int32 in its full name and is compared as int. Nullable types not
                    // listed keep the Nullable type and end at return 0.
                    if (propType.Name == "Nullable`1")
                    {
                        // int? 
                        // Nullable`1[System.Int32] 
                        if (propType.FullName.Contains(typeof(DateTime).Name))
                        {
                            propType = typeof(DateTime);
                        }
                        else if (propType.FullName.Contains(typeof(int).Name))
                        {
                            propType = typeof(int);
                        }
                        else if (propType.FullName.Contains(typeof(long).Name))
                        {
                            propType = typeof(long);
                        }
                        else if (propType.FullName.Contains(typeof(double).Name))
                        {
                            propType = typeof(double);
                        }
                        else if (propType.FullName.Contains(typeof(decimal).Name))
                        {
                            propType = typeof(decimal);
                        }
                        else if (propType.FullName.Contains(typeof(bool).Name))
                        {
                            propType = typeof(bool);
                        }
                    }

                    // string.Compare is culture-sensitive. The casts below work for nullable
                    // properties too, because a boxed nullable with a value unboxes as its
                    // underlying type.
                    if (propType == typeof(string))
                    { return string.Compare(xPropVal.ToString(), yPropVal.ToString()); }
                    if (propType == typeof(int))
                    { return ((int)xPropVal).CompareTo((int)yPropVal); }
                    if (propType == typeof(long))
                    { return ((long)xPropVal).CompareTo((long)yPropVal); }
                    if (propType == typeof(DateTime))
                    { return ((DateTime)xPropVal).CompareTo((DateTime)yPropVal); }
                    if (propType == typeof(double))
                    { return ((double)xPropVal).CompareTo((double)yPropVal); }
                    if (propType == typeof(decimal))
                    { return ((decimal)xPropVal).CompareTo((decimal)yPropVal); }
                    if (propType == typeof(bool))
                    { return ((bool)xPropVal).CompareTo((bool)yPropVal); }

                    // Property types not handled above compare as equal, leaving their order to
                    // the sort.
                    return 0;
                });

                // ResetBindings(false) makes the BindingSource report a full reset so the grid
                // rereads the reordered rows; a directly bound list only gets a repaint.
                if (bindingSource != null)
                {
                    bindingSource.ResetBindings(false);
                }
                else
                { this.Refresh(); }
            }
        }

        #endregion

        /// <summary>
        /// When true at the first runtime paint, OnPaint skips reapplying the built-in header and
        /// selection colors.
        /// </summary>
        public bool UserCustomColorMode { get; set; }

        /// <summary>
        /// Returning true reports the key as handled, which skips the grid's own ProcessCmdKey.
        /// </summary>
        public delegate bool ProcessCmdKeyEventHandler(ref Message msg, Keys keyData, DataGridViewCell currentCell);

        public delegate void SortColumnEventHandler(string dataPropertyName);

        /// <summary>
        ///  根据列绑定的属性来排序，可重载自己的排序或者在类内部在处理。
        /// </summary>
        public event SortColumnEventHandler SortColumnEvent;

        public event ProcessCmdKeyEventHandler ProcessCmdKeyEvent;

        /// <summary>
        /// 1 means ascending and any other value descending. It starts at 0, so
        /// ListComparison&lt;T&gt; called before any header click sorts descending.
        /// </summary>
        private int _sorterOrder;
        /// <summary>
        /// Index of the last clicked header column. It is -1 until the first click, so that click
        /// always starts ascending.
        /// </summary>
        private int _previousIndex = -1;


        public ctlGridView()
        {
            this.AutoGenerateColumns = false;
            this.BackgroundColor = System.Drawing.Color.White;
            this.AllowUserToResizeRows = false;
            // Row numbers are drawn after each row paints, on top of its header.
            this.RowPostPaint += new DataGridViewRowPostPaintEventHandler(this.ctlGridView_RowPostPaint);

            // Row numbers stay off until RowHeaderTextVisible is set to true.
            this.RowHeaderTextVisible = false;

            // Starts empty, so no column is painted as merged until names are added.
            this.MergeCellColumns = new List<string>();

            this.BorderStyle = BorderStyle.None;
            this.EnableHeadersVisualStyles = false;
            this.ColumnHeadersDefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(242, 244, 250);
            this.RowHeadersDefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(242, 244, 250);
            this.GridColor = System.Drawing.Color.FromArgb(175, 205, 242);

            //选择行
            this.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(225, 255, 173);
            this.DefaultCellStyle.SelectionForeColor = Color.Black;
            this.RowTemplate.DefaultCellStyle.SelectionBackColor = Color.FromArgb(225, 255, 173);
            this.RowTemplate.DefaultCellStyle.SelectionForeColor = Color.Black;

            this.ColumnHeaderMouseClick += ctlGridView_ColumnHeaderMouseClick;

        }
        private void ctlGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Clicking the same column again negates the direction, giving 1, -1, 1 over three
            // clicks; a click on another column restarts at 1.
            if (this._previousIndex == e.ColumnIndex)
            {
                this._sorterOrder = -this._sorterOrder;
            }
            else
            {
                this._sorterOrder = 1;
            }

            this._previousIndex = e.ColumnIndex;

            if (this.SortColumnEvent != null)
            {
                // Columns with no DataPropertyName raise no event, since there is no property to
                // sort by.
                if (!string.IsNullOrEmpty(this.Columns[e.ColumnIndex].DataPropertyName))
                {
                    this.SortColumnEvent(this.Columns[e.ColumnIndex].DataPropertyName);
                }
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (this.ProcessCmdKeyEvent != null)
            {
                // Subscribers see the key first, along with the current cell; true consumes it,
                // false lets the grid process it. With several subscribers, only the last one's
                // result counts.
                if (this.ProcessCmdKeyEvent(ref msg, keyData, this.CurrentCell))
                {
                    return true;
                }
                else
                {
                    return base.ProcessCmdKey(ref msg, keyData);
                }
            }
            else
            {
                return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            // Only data cells, not headers, of columns whose Name is in MergeCellColumns are
            // painted here; MergeCellColumns must not be null.
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && MergeCellColumns.Contains(Columns[e.ColumnIndex].Name))
            {
                using (Brush gridBrush = new SolidBrush(this.GridColor), backColorBrush = new SolidBrush(e.CellStyle.BackColor), foreColorBrush = new SolidBrush(e.CellStyle.ForeColor))
                {
                    using (Pen gridLinePen = new Pen(gridBrush))
                    {
                        // Erase the cell.
                        e.Graphics.FillRectangle(backColorBrush, e.CellBounds);

                        // Draw the grid lines (only the right and bottom lines;
                        // DataGridView takes care of the others).
                        bool isBottomLine = false;

                        // A bottom line is drawn only where the next row's value differs, compared
                        // as text, with null differing from any non-null value; equal runs thus
                        // look like one tall cell. Example: values A, A, B give no line under the
                        // first A and a line under the second.
                        if (e.RowIndex < this.Rows.Count - 1)
                        {
                            if ((e.Value == null && this.Rows[e.RowIndex + 1].Cells[e.ColumnIndex].Value != null)
                                || (e.Value != null && this.Rows[e.RowIndex + 1].Cells[e.ColumnIndex].Value == null)
                                || (e.Value != null && this.Rows[e.RowIndex + 1].Cells[e.ColumnIndex].Value != null
                                && this.Rows[e.RowIndex + 1].Cells[e.ColumnIndex].Value.ToString() != e.Value.ToString()))
                            {
                                isBottomLine = true;
                            }
                        }

                        if (isBottomLine)
                        {
                            e.Graphics.DrawLine(gridLinePen, e.CellBounds.Left, e.CellBounds.Bottom - 1,
                                e.CellBounds.Right - 1, e.CellBounds.Bottom - 1);
                        }

                        // The last row always gets a bottom line, closing the final block at the
                        // end of the grid.
                        if (e.RowIndex == this.Rows.Count - 1)
                        {
                            e.Graphics.DrawLine(gridLinePen, e.CellBounds.Left + 2, e.CellBounds.Bottom - 1,
                                e.CellBounds.Right - 1, e.CellBounds.Bottom - 1);
                        }

                        // The right edge is drawn for every merged cell, so columns stay
                        // separated.
                        e.Graphics.DrawLine(gridLinePen, e.CellBounds.Right - 1,
                            e.CellBounds.Top, e.CellBounds.Right - 1, e.CellBounds.Bottom);

                        // Null cells draw no text. For A, A, B the text appears in rows 0 and 2,
                        // while row 1 stays blank below the first A.
                        if (e.Value != null)
                        {
                            //行里只处理第一次出现的值
                            if (e.RowIndex <= 0 || this.Rows[e.RowIndex - 1].Cells[e.ColumnIndex].Value == null
                                || e.Value == null || this.Rows[e.RowIndex - 1].Cells[e.ColumnIndex].Value.ToString() != e.Value.ToString())
                            {
                                e.Graphics.DrawString(e.Value.ToString(),
                                    e.CellStyle.Font, foreColorBrush,
                                    e.CellBounds.X + 2, e.CellBounds.Y + 5,
                                    StringFormat.GenericDefault
                                    );
                            }
                        }

                        // Handled suppresses the default painting of this cell.
                        // base.OnCellPainting still runs afterwards, so CellPainting subscribers
                        // are called for every cell.
                        e.Handled = true;
                    }
                }
            }

            base.OnCellPainting(e);
        }

        #region RowNumber
        /// <summary>
        /// 当绘制DataBindControl的行号时 ，用于取代DataBindControl及其子类中的相同名称的事件
        /// </summary>
        public class DataGridViewRowHeaderTextPaintEventArgs : EventArgs
        {
            public int RowIndex { get; set; }
            /// <summary>
            /// Text and ForeColor are read back after RowHeaderTextPaint handlers run, so a handler
            /// changes the drawn number or its color by setting them.
            /// </summary>
            public string Text { get; set; }
            public Color ForeColor { get; set; }
            public Object DataBoundItem { get; set; }

            public DataGridViewRowHeaderTextPaintEventArgs()
                : base()
            {
            }
        }

        public delegate void DataGridViewRowHeaderTextPaintEventHandler(object sender, DataGridViewRowHeaderTextPaintEventArgs e);

        /// <summary>
        /// 当绘制DataBindControl的行号时 ， 用于取代DataBindControl及其子类中的相同名称的事件
        /// </summary>
        public event DataGridViewRowHeaderTextPaintEventHandler RowHeaderTextPaint;

        /// <summary>
        /// 是否绘制DataBindControl的行号， 当你需要绘制自定义行号时 设置为false 
        /// 然后为<see cref="RowHeaderTextPaint"/>Event设置绘制方法
        /// </summary>
        [DefaultValue(false)]
        public bool RowHeaderTextVisible { get; set; }

        private void ctlGridView_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            // Drawn only when both RowHeaderTextVisible and the grid's RowHeadersVisible are true,
            // and only for real rows.
            if (this.RowHeaderTextVisible && this.RowHeadersVisible && e.RowIndex >= 0)
            {
                var args = new DataGridViewRowHeaderTextPaintEventArgs();
                args.ForeColor = this.RowHeadersDefaultCellStyle.ForeColor;
                args.RowIndex = e.RowIndex;
                // Numbers are 1-based: row index 0 shows as 1.
                args.Text = (e.RowIndex + 1).ToString();
                args.DataBoundItem = this.Rows[e.RowIndex].DataBoundItem;

                if (RowHeaderTextPaint != null)
                { RowHeaderTextPaint(this, args); }

                // The area starts 4 pixels right of the row's left edge and is 4 pixels narrower,
                // so its right edge still meets the header width; the text is centered in it.
                var bounds = new Rectangle(
                    e.RowBounds.Location.X + 4,
                    e.RowBounds.Location.Y,
                    this.RowHeadersWidth - 4,
                    e.RowBounds.Height);

                TextRenderer.DrawText(e.Graphics, args.Text, this.RowHeadersDefaultCellStyle.Font,
                    bounds, args.ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }
        }

        #endregion

        /// <summary>
        /// DefaultValue matches the White set in the constructor, so the designer does not write
        /// White into generated code.
        /// </summary>
        [DefaultValue(typeof(System.Drawing.Color), "White")]
        public new Color BackgroundColor
        {
            get
            {
                return base.BackgroundColor;
            }
            set
            {
                base.BackgroundColor = value;
            }
        }

        /// <summary>
        /// Cleared by the first runtime paint that applies the color scheme.
        /// </summary>
        private bool first = true;

        protected override void OnPaint(PaintEventArgs e)
        {
            // The scheme is applied once per control. If UserCustomColorMode is true at that
            // paint, the flag stays set, so turning the mode off later applies the colors at the
            // next paint, overriding colors set in between.
            if (first && !this.DesignMode && !UserCustomColorMode)
            {
                // 通过静态属性和构造函数来处理，右键选择新选中的行后，会导致设计器见面上继续生成该语句。
                this.EnableHeadersVisualStyles = false;
                this.ColumnHeadersDefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(242, 244, 250);
                this.RowHeadersDefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(242, 244, 250);
                this.GridColor = System.Drawing.Color.FromArgb(175, 205, 242);

                //选择行
                this.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.FromArgb(225, 255, 173);
                this.DefaultCellStyle.SelectionForeColor = Color.Black;
                this.RowTemplate.DefaultCellStyle.SelectionBackColor = Color.FromArgb(225, 255, 173);
                this.RowTemplate.DefaultCellStyle.SelectionForeColor = Color.Black;

                this.first = false;
            }

            base.OnPaint(e);
        }

        #region add column

        /// <summary>
        /// Creates the column for colType, adds it to Columns, then sets width, header text and
        /// DataPropertyName; an unlisted colType throws NotSupportedException before anything is
        /// added. A width of 0 or less selects DisplayedCells auto-sizing instead of a fixed width.
        /// </summary>
        public DataGridViewColumn AddColumn(EnumGridColumnType colType, string dataPropertyName, string headerText, int width)
        {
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
            else if (colType == EnumGridColumnType.NumericColumn)
            {
                col = new DataGridViewNumericColumn();
            }
            else if (colType == EnumGridColumnType.ButtonColumn)
            {
                col = new DataGridViewButtonColumn();
            }
            else
            {
                throw new NotSupportedException();
            }
            this.Columns.Add(col);

            if (width > 0)
            {
                col.Width = width;
            }
            else
            {
                col.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
            }

            col.HeaderText = headerText;
            col.DataPropertyName = dataPropertyName;
            return col;
        }

        public DataGridViewColumn AddColumn(EnumGridColumnType colType, string dataPropertyName, string headerText)
        {
            // Width 0 makes the column auto-size to its displayed cells.
            return this.AddColumn(colType, dataPropertyName, headerText, 0);

        }

        /// <summary>
        /// The column is named after its type, so that a header cell can report it by name, and
        /// keeps the width that the caller gives it.
        /// </summary>
        public DataGridViewColumn AddColumn(EnumGridColumnType colType)
        {
            // Width 0 here sets DisplayedCells auto-sizing, which the next lines reset to NotSet.
            // The column thus ends with its default width and no DataPropertyName or header text;
            // a Checkbox column, for example, gets the Name Checkbox.
            DataGridViewColumn col = this.AddColumn(colType, null, null);
            col.Name = colType.ToString();
            col.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
            return col;
        }

        public DataGridViewColumn AddColumn(string dataPropertyName, string headerText)
        {
            // A textbox column that auto-sizes to its displayed cells.
            return this.AddColumn(EnumGridColumnType.Textbox, dataPropertyName, headerText);
        }

        #endregion add column

        #region header checkbox

        /// <summary>
        /// 如果 列名 为 null 或 空 则 第0列设置为 CheckBox列
        /// </summary>
        public void ShowCheckBoxHeader()
        {
            string colName = "";
            ShowCheckBoxHeader(colName);
        }

        /// <summary>
        /// Replaces the header cell of the named column, or of column 0 when colName is null or
        /// empty, with a checkbox header whose clicks go to cbHeader_OnCheckBoxClicked.
        /// </summary>
        public void ShowCheckBoxHeader(string colName)
        {
            DatagridViewCheckBoxHeaderCell ch = new DatagridViewCheckBoxHeaderCell();
            ch.Value = string.Empty;
            ch.OnCheckBoxClicked += new CheckBoxClickedHandler(this.cbHeader_OnCheckBoxClicked);
            if (string.IsNullOrEmpty(colName))
            {
                this.Columns[0].HeaderCell = ch;
            }
            else
            {
                this.Columns[colName].HeaderCell = ch;
            }
        }

        /// <summary>
        /// When this has a subscriber, it replaces the built-in behavior and the grid changes no
        /// rows itself.
        /// </summary>
        public event CheckBoxClickedHandler HeaderCheckBoxClickedEvent;

        private void cbHeader_OnCheckBoxClicked(string colName, bool state)
        {
            // Without a subscriber, each row's cell in that column, or in column 0 when no name is
            // given, is set to the header state, but only where that cell is a
            // DataGridViewCheckBoxCell.
            if (HeaderCheckBoxClickedEvent != null)
            {
                HeaderCheckBoxClickedEvent(colName, state);
            }
            else if (this.Rows.Count > 0)
            {
                for (int i = 0; i < this.Rows.Count; i++)
                {
                    if (string.IsNullOrEmpty(colName))
                    {
                        if (this.Rows[i].Cells[0] is DataGridViewCheckBoxCell)
                        {
                            this.Rows[i].Cells[0].Value = state;
                        }
                    }
                    else
                    {
                        if (this.Rows[i].Cells[colName] is DataGridViewCheckBoxCell)
                        {
                            this.Rows[i].Cells[colName].Value = state;
                        }
                    }
                }
            }

            // Runs in both branches; it commits any cell edit in progress and reloads the current
            // cell's edit value from the cell.
            this.EndEdit();
            this.RefreshEdit();
        }

        #endregion Header CheckBox

        /// <summary>
        /// Names, matched against Column.Name rather than DataPropertyName, of the columns that
        /// OnCellPainting draws as merged.
        /// </summary>
        public List<string> MergeCellColumns { get; set; }
    }
}
