/*
 * Exercises ctlGridView on a plain form. It covers the column kinds AddColumn creates,
 * ListComparison sorting of a bound list or a BindingSource by property name, header-click sorting
 * through SortColumnEvent, the select-all header check box, and painting with merged cells and row
 * numbers. OnForm builds the same three columns (check box bound to Pick, then Name, then numeric
 * Age), so cell index 1 is the name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace EVDANO.Controls.Win.Tests
{
    public class Row
    {
        public string Name { get; set; }
        public int? Age { get; set; }
        public bool Pick { get; set; }
    }

    public class GridTests
    {
        /// <summary>
        /// Shows the form before returning, so the grid has a handle and builds its rows from the
        /// data source; the caller disposes the form.
        /// </summary>
        private static ctlGridView OnForm(out Form form, object source)
        {
            form = new Form();
            var grid = new ctlGridView { Dock = DockStyle.Fill };
            form.Controls.Add(grid);
            grid.AddColumn(EnumGridColumnType.Checkbox, "Pick", "选");
            grid.AddColumn("Name", "名称");
            grid.AddColumn(EnumGridColumnType.NumericColumn, "Age", "年龄", 60);
            grid.DataSource = source;
            UI.Show(form);
            return grid;
        }

        [Fact]
        public void ColumnsOfEachKindAreAddedAndSized()
        {
            var grid = new ctlGridView();
            Assert.IsType<DataGridViewComboBoxColumn>(grid.AddColumn(EnumGridColumnType.Combobox, "a", "A"));
            Assert.IsType<DataGridViewButtonColumn>(grid.AddColumn(EnumGridColumnType.ButtonColumn, "b", "B", 50));
            DataGridViewColumn num = grid.AddColumn(EnumGridColumnType.NumericColumn, "c", "C", 70);
            Assert.IsType<DataGridViewNumericColumn>(num);
            Assert.Equal(70, num.Width);
            // A text column added without type or width sizes itself to its displayed cells.
            Assert.Equal(DataGridViewAutoSizeColumnMode.DisplayedCells, grid.AddColumn("d", "D").AutoSizeMode);
            // The property name passed to AddColumn becomes the column's DataPropertyName.
            Assert.Equal("c", num.DataPropertyName);
        }

        [Fact]
        public void ListComparisonSortsListsAndBindingSourcesWithNullsLast()
        {
            var list = new List<Row> { new Row { Name = "b", Age = 2 }, new Row { Name = "a" }, new Row { Name = "c", Age = 1 } };
            Form form;
            ctlGridView grid = OnForm(out form, list);
            // Sorting reorders the list in place. Direction 1 orders by Age as c (1), b (2), then
            // a with null Age, giving cba. Direction -1 reverses the whole order, null included,
            // giving abc.
            grid.ListComparison<Row>("Age", 1);
            Assert.Equal("cba", string.Concat(list.Select(r => r.Name)));
            grid.ListComparison<Row>("Age", -1);
            Assert.Equal("abc", string.Concat(list.Select(r => r.Name)));

            var bs = new BindingSource { DataSource = list };
            grid.DataSource = bs;
            // With a BindingSource the sort still reorders the underlying list, so the grid's
            // first row shows a.
            grid.ListComparison<Row>("Name", 1);
            Assert.Equal("a", grid.Rows[0].Cells[1].Value);

            var sorted = new List<string>();
            // The handler sorts with no direction argument. Two clicks on the Name header put a
            // first and then c first, so repeated sorts of one column switch direction.
            grid.SortColumnEvent += name => { sorted.Add(name); grid.ListComparison<Row>(name); };
            // Row index -1 marks a header click, and column index 1 is the Name column.
            var header = new DataGridViewCellMouseEventArgs(1, -1, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            UI.Raise(grid, "OnColumnHeaderMouseClick", header);
            Assert.Equal("a", grid.Rows[0].Cells[1].Value);
            UI.Raise(grid, "OnColumnHeaderMouseClick", header);
            Assert.Equal("c", grid.Rows[0].Cells[1].Value);
            Assert.Equal(new[] { "Name", "Name" }, sorted);
            form.Dispose();
        }

        [Fact]
        public void HeaderCheckBoxTicksEveryRowAndMergedCellsAndNumbersPaint()
        {
            var list = new List<Row> { new Row { Name = "x" }, new Row { Name = "x" }, new Row { Name = "y" } };
            Form form;
            ctlGridView grid = OnForm(out form, list);
            grid.ShowCheckBoxHeader();
            var cell = (DatagridViewCheckBoxHeaderCell)grid.Columns[0].HeaderCell;
            // Clicking the header cell ticks every row, which writes Pick back to each bound item.
            UI.Raise(cell, "OnMouseClick", new DataGridViewCellMouseEventArgs(0, -1, 5, 5, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0)));
            Assert.True(list.All(r => r.Pick));

            grid.Columns[1].Name = "colName";
            // MergeCellColumns matches columns by Name, so the column is renamed first; the two x
            // rows sit next to each other and can merge.
            grid.MergeCellColumns.Add("colName");
            grid.RowHeaderTextVisible = true;
            var painted = new List<string>();
            grid.RowHeaderTextPaint += (s, e) => painted.Add(e.Text);
            using (var bmp = new Bitmap(grid.Width, grid.Height))
            {
                grid.DrawToBitmap(bmp, new Rectangle(0, 0, grid.Width, grid.Height));
            }
            // Row numbers start at 1, and Distinct drops repeats when a row header is painted more
            // than once.
            Assert.Equal(new[] { "1", "2", "3" }, painted.Distinct());
            form.Dispose();
        }
    }
}
