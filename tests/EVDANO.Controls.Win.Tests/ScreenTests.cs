/*
 * Defines small subclasses of three base screens and drives them as a user would. The first is a
 * split grid-and-editor screen with add, edit, save, cancel, delete and refresh. The second is a
 * modal search dialog that filters and returns one or many items, and the third is a popup select
 * box that opens that dialog or matches typed text. Each subclass overrides the hooks its base
 * calls (fetch, validate, save, delete, filter, match) over in-memory Person lists. Each test then
 * reads what the base did from grid rows, enabled toolbar commands and the message boxes that
 * UI.Answer captures.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace EVDANO.Controls.Win.Tests
{
    public class Person
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }

    public class PersonScreen : FormSplittedGrid
    {
        /// <summary>
        /// A BindingList, so the grid sees adds and removals; row order, count and edits are
        /// checked against this list.
        /// </summary>
        public BindingList<Person> Data = new BindingList<Person> { new Person { Code = "1", Name = "张三" }, new Person { Code = "2", Name = "李四" }, new Person { Code = "3", Name = "王二" } };
        /// <summary>
        /// Records each retrieve, save and delete hook call in order, so the test can count them
        /// and see which came last.
        /// </summary>
        public List<string> Calls = new List<string>();
        public ctlTextBox txtName = new ctlTextBox();
        /// <summary>
        /// Placed below txtName so the two editors don't overlap.
        /// </summary>
        public ctlTextBox txtCode = new ctlTextBox { Top = 30 };
        /// <summary>
        /// A non-null message makes BeforeSaveCheck fail with that text; null lets the save go on.
        /// </summary>
        public string SaveCheck;
        /// <summary>
        /// When set, OnSave throws this after recording the call, so the screen's handling of a
        /// failed save can be seen.
        /// </summary>
        public Exception SaveError;

        public PersonScreen()
        {
            AddGridColumn("Name", "名称");
            splitRightUpDown.Panel1.Controls.Add(txtName);
            splitRightUpDown.Panel1.Controls.Add(txtCode);
            // Listed as read-only, so txtCode stays locked even in edit mode while txtName is
            // unlocked.
            ReadonlyControls.Add(txtCode);
        }

        /// <summary>
        /// Mono binds an editor only to a source that already has an item, so the bindings are
        /// added once the first load has filled bsEditItem.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // OnPropertyChanged pushes each typed character into the current item, while txtCode
            // uses the default update mode.
            txtName.DataBindings.Add("Text", bsEditItem, "Name", false, DataSourceUpdateMode.OnPropertyChanged);
            txtCode.DataBindings.Add("Text", bsEditItem, "Code");
        }

        public ctlGridView Grid { get { return GetDataGrid(); } }
        /// <summary>
        /// Joins the commands of enabled buttons in toolbar order, read from the ToolbarButtonInfo
        /// each button carries in Tag.
        /// </summary>
        public string Enabled() { return string.Join(",", toolbar.Items.Cast<ToolStripItem>().Where(i => i.Enabled).Select(i => ((ToolbarButtonInfo)i.Tag).Command)); }
        /// <summary>
        /// Pumps after the click so the screen's handling finishes before the next check.
        /// </summary>
        public void Click(string command) { toolbar.FindButtonByCommand(command).PerformClick(); UI.Pump(); }
        /// <summary>
        /// The same list object is returned on every retrieve, so the grid keeps showing Data after
        /// a save or refresh.
        /// </summary>
        protected override ICollection RetriveData() { Calls.Add("retrieve"); return Data; }
        protected override bool BeforeSaveCheck(object o, out string msg) { msg = SaveCheck; return msg == null; }
        protected override bool OnSave(object o) { Calls.Add("save " + ((Person)o).Name); if (SaveError != null) throw SaveError; return true; }
        /// <summary>
        /// Removes the item itself, so the count drops only when the user confirms.
        /// </summary>
        protected override bool OnDelete(object o) { Calls.Add("delete " + ((Person)o).Name); Data.Remove((Person)o); return true; }
        protected override string GetDeletingPromptMessage(object o) { return "删除" + ((Person)o).Name + "?"; }
    }

    public class PersonSelection : FormCollectionSelection
    {
        public List<Person> Data = new List<Person> { new Person { Code = "1", Name = "张三" }, new Person { Code = "2", Name = "李四" }, new Person { Code = "3", Name = "张五" } };
        protected override void SetupGridColumn(ctlGridView grid) { grid.AddColumn("Name", "名称"); }
        protected override ICollection GetDataSource() { return Data; }
        /// <summary>
        /// Keeps people whose name contains the search text in a new list, so filtering never
        /// changes Data.
        /// </summary>
        protected override ICollection FilterData(ICollection source, string filter)
        {
            return ((IEnumerable<Person>)source).Where(p => p.Name.Contains(filter)).ToList();
        }
        public ctlToolbar Toolbar { get { return toolbar; } }
        /// <summary>
        /// Expects exactly one grid and one text box in the dialog; Single throws otherwise.
        /// </summary>
        public ctlGridView Grid { get { return UI.All<ctlGridView>(this).Single(); } }
        public TextBox Search { get { return UI.All<ctlTextBox>(this).Single(); } }
    }

    public class PersonSelectBox : ctlPopupSelectBase
    {
        public PersonSelection Selector = new PersonSelection();
        protected override FormCollectionSelection GetSelector() { return Selector; }
        protected override void BindValueToUI(object item) { Text = ((Person)item).Name; EditValue = ((Person)item).Code; }
        /// <summary>
        /// Matches EditValue against Code with Equals, so an EditValue of "1" finds 张三.
        /// </summary>
        protected override object FindItemFromCollection(object val, ICollection all) { return all.Cast<Person>().FirstOrDefault(p => p.Code.Equals(val)); }
        protected override string GetItemDisplayText(object item) { return ((Person)item).Name; }
        /// <summary>
        /// Accepts typed text only when it equals a name exactly; with no match the box is cleared,
        /// as the test shows.
        /// </summary>
        protected override bool HandleRapidSelectItem(string filter, ICollection all, out object item)
        {
            item = all.Cast<Person>().FirstOrDefault(p => p.Name == filter);
            return item != null;
        }
        /// <summary>
        /// The box's only Button child opens the selector.
        /// </summary>
        public Button Button { get { return Controls.OfType<Button>().Single(); } }
    }

    public class ScreenTests
    {
        [Fact]
        public void SplittedGridAddsEditsSavesCancelsAndDeletes()
        {
            var screen = UI.Show(new PersonScreen());
            // The grid lists Data in order and the count label reads 总数：3. View mode enables every
            // command but Save and Cancel, and the editors start read-only.
            Assert.Equal(new[] { "张三", "李四", "王二" }, screen.Grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value));
            Assert.Equal("总数：3", UI.All<Label>(screen).First(l => l.Text.StartsWith("总数")).Text);
            Assert.Equal("AddNew,Edit,Delete,Refresh,Close", screen.Enabled());
            Assert.True(screen.txtName.ReadOnly);

            // Edit acts on the current row, so the second row is made current first.
            screen.Grid.CurrentCell = screen.Grid.Rows[1].Cells[0];
            screen.Click("Edit");
            screen.txtName.Focus();
            Assert.Equal("李四", screen.txtName.Text);
            // The bound box writes into the item as it changes, and Pump lets the binding run.
            screen.txtName.Text = "王五";
            UI.Pump();
            screen.SaveCheck = "名称不能重复";
            // A failed BeforeSaveCheck shows its message and keeps the edit-mode commands Save,
            // Cancel and Close.
            Assert.Contains("名称不能重复", UI.Answer(DialogResult.OK, () => screen.Click("Save")).Single());
            Assert.Equal("Save,Cancel,Close", screen.Enabled());
            screen.SaveCheck = null;
            screen.SaveError = new InvalidOperationException("数据库错误");
            // An exception from OnSave is shown in a box, and the screen also stays in edit mode.
            Assert.Contains("数据库错误", UI.Answer(DialogResult.OK, () => screen.Click("Save")).Single());
            Assert.Equal("Save,Cancel,Close", screen.Enabled());
            screen.SaveError = null;
            Assert.Contains("保存成功", UI.Answer(DialogResult.OK, () => screen.Click("Save")).Single());
            // OnSave ran for the failing and the successful save but not for the failed check,
            // giving 2. A successful save then retrieves again and keeps the edited row selected.
            Assert.Equal(2, screen.Calls.Count(c => c == "save 王五"));
            Assert.Equal("retrieve", screen.Calls.Last());
            Assert.Equal("AddNew,Edit,Delete,Refresh,Close", screen.Enabled());
            Assert.True(screen.Grid.Rows[1].Selected);
            screen.Click("Edit");
            Assert.Equal("王五", screen.txtName.Text);
            screen.Click("Cancel");
            screen.Grid.CurrentCell = screen.Grid.Rows[0].Cells[0];
            screen.Click("Edit");
            // Every Save shows a box, so Answer is needed even when its text isn't checked.
            UI.Answer(DialogResult.OK, () => screen.Click("Save"));
            screen.Click("Edit");
            screen.txtName.Text = "赵六";
            UI.Pump();
            UI.Answer(DialogResult.OK, () => screen.Click("Save"));
            // The edit lands in Data, since the grid and editors are bound to its items.
            Assert.Equal("赵六", screen.Data[0].Name);

            // AddNew appends the new item to Data at once and opens edit mode, with txtName
            // writable and txtCode still read-only.
            screen.Click("AddNew");
            Assert.Equal(4, screen.Data.Count);
            Assert.Equal("Save,Cancel,Close", screen.Enabled());
            Assert.False(screen.txtName.ReadOnly);
            Assert.True(screen.txtCode.ReadOnly);
            screen.Click("Cancel");
            // Mono's BindingSource.CancelEdit does not cancel a pending AddNew, as .NET's does.
            if (Type.GetType("Mono.Runtime") == null)
            {
                Assert.Equal(3, screen.Data.Count);
            }
            else
            {
                // Removing the pending item by hand brings the list back to three rows for what
                // follows.
                screen.Data.RemoveAt(3);
            }
            Assert.Equal("AddNew,Edit,Delete,Refresh,Close", screen.Enabled());

            screen.Grid.CurrentCell = screen.Grid.Rows[0].Cells[0];
            // The prompt comes from GetDeletingPromptMessage, and a No answer leaves Data
            // untouched.
            Assert.Contains("删除赵六?", UI.Answer(DialogResult.No, () => screen.Click("Delete")).Single());
            Assert.Equal(3, screen.Data.Count);
            UI.Answer(DialogResult.Yes, () => screen.Click("Delete"));
            Assert.Contains("delete 赵六", screen.Calls);
            Assert.Equal(2, screen.Data.Count);

            int retrieved = screen.Calls.Count(c => c == "retrieve");
            // With Data empty after Refresh there is no row to pick, so Edit warns that a record
            // must be chosen.
            screen.Data.Clear();
            screen.Click("Refresh");
            Assert.Equal(retrieved + 1, screen.Calls.Count(c => c == "retrieve"));
            Assert.Contains("请选择需要编辑的记录", UI.Answer(DialogResult.OK, () => screen.Click("Edit")).Single());
            Assert.Equal("AddNew,Edit,Delete,Refresh,Close", screen.Enabled());
            screen.Click("Close");
            // Close disposes the screen.
            Assert.True(screen.IsDisposed);
        }

        [Fact]
        public void SelectionDialogFiltersAndSelects()
        {
            var form = new PersonSelection();
            object selected = null;
            // SelectedItem is already set when ItemSelected fires.
            form.ItemSelected += (s, e) => selected = form.SelectedItem;
            // The checks run inside the dialog once it shows, and ShowDialog returns when Enter
            // picks the current row.
            UI.OnDialog<PersonSelection>(d =>
            {
                Assert.Equal(new[] { "张三", "李四", "张五" }, d.Grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value));
                // Setting the search text refilters at once: 张 keeps 张三 and 张五, and the count
                // label follows.
                d.Search.Text = "张";
                Assert.Equal(2, d.Grid.Rows.Count);
                Assert.Contains("总数：2", UI.All<Label>(d).Select(l => l.Text));
                d.Grid.CurrentCell = d.Grid.Rows[1].Cells[0];
                // Enter on the grid picks the current row, 张五, and closes with OK.
                UI.Raise(d.Grid, "OnKeyDown", new KeyEventArgs(Keys.Enter));
            }, () => Assert.Equal(DialogResult.OK, form.ShowDialog()));
            Assert.Equal("张五", ((Person)form.SelectedItem).Name);
            Assert.Same(form.SelectedItem, selected);

            UI.OnDialog<PersonSelection>(d =>
            {
                // Reopening clears the search and the previous selection, so all three rows show
                // and SelectedItem is null until a double-click picks a row.
                Assert.Equal(3, d.Grid.Rows.Count);
                Assert.Null(d.SelectedItem);
                d.Grid.CurrentCell = d.Grid.Rows[0].Cells[0];
                UI.Raise(d.Grid, "OnCellDoubleClick", new DataGridViewCellEventArgs(0, 0));
            }, () => Assert.Equal(DialogResult.OK, form.ShowDialog()));
            Assert.Equal("张三", ((Person)form.SelectedItem).Name);

            UI.OnDialog<PersonSelection>(d =>
            {
                d.Search.Text = "无";
                // With no matching row, Confirm warns and leaves the dialog open, and Escape then
                // closes it with Cancel.
                Assert.Contains("请选择记录", UI.Answer(DialogResult.OK, () => d.Toolbar.FindButtonByCommand("Confirm").PerformClick()).Single());
                UI.Raise(d, "OnKeyDown", new KeyEventArgs(Keys.Escape));
            }, () => Assert.Equal(DialogResult.Cancel, form.ShowDialog()));
            UI.OnDialog<PersonSelection>(d =>
            {
                d.Data.Add(new Person { Code = "4", Name = "赵六" });
                // RefreshDisplayData reads GetDataSource again, so the added person appears as a
                // fourth row.
                d.RefreshDisplayData();
                Assert.Equal(4, d.Grid.Rows.Count);
                d.Toolbar.FindButtonByCommand("Cancel").PerformClick();
            }, () => Assert.Equal(DialogResult.Cancel, form.ShowDialog()));
            form.Dispose();

            var multi = new PersonSelection { MultiSelection = true };
            // FilterBeforeShown can replace the shown data, here with the first two people.
            multi.FilterBeforeShown += (s, e) => e.NewDataSource = ((List<Person>)e.OriginDataSource).Take(2).ToList();
            UI.OnDialog<PersonSelection>(d =>
            {
                Assert.Equal(2, d.Grid.Rows.Count);
                // Multi-selection puts a 50-wide check box column first; its header ticks every
                // row, and Confirm returns all ticked items.
                Assert.IsType<DataGridViewCheckBoxColumn>(d.Grid.Columns[0]);
                Assert.Equal(50, d.Grid.Columns[0].Width);
                var header = (DatagridViewCheckBoxHeaderCell)d.Grid.Columns[0].HeaderCell;
                UI.Raise(header, "OnMouseClick", new DataGridViewCellMouseEventArgs(0, -1, 5, 5, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0)));
                d.Toolbar.FindButtonByCommand("Confirm").PerformClick();
            }, () => Assert.Equal(DialogResult.OK, multi.ShowDialog()));
            Assert.Equal(new[] { "张三", "李四" }, multi.SelectedItems.Cast<Person>().Select(p => p.Name));
            multi.Dispose();
        }

        [Fact]
        public void PopupSelectBoxOpensTheSelectorAndFindsItems()
        {
            var form = new Form();
            var box = new PersonSelectBox();
            form.Controls.Add(box);
            UI.Show(form);
            int changes = 0;
            box.SelectionChanged += (s, e) => changes++;

            UI.OnDialog<PersonSelection>(d =>
            {
                d.Grid.CurrentCell = d.Grid.Rows[1].Cells[0];
                d.Toolbar.FindButtonByCommand("Confirm").PerformClick();
            }, () => box.Button.PerformClick());
            Assert.Equal("李四", box.Text);
            Assert.Equal("2", box.EditValue);
            Assert.Equal(1, changes);

            // Typing text clears EditValue and SelectedItem, which counts as a second change.
            box.Text = "李";
            Assert.Null(box.EditValue);
            Assert.Null(box.SelectedItem);
            Assert.Equal(2, changes);

            box.Text = "张五";
            // Enter with an exact name selects that person, and text that matches no name is
            // cleared.
            UI.Raise(box, "OnKeyDown", new KeyEventArgs(Keys.Enter));
            Assert.Equal("3", box.EditValue);
            box.EditValue = null;
            box.Text = "无此人";
            UI.Raise(box, "OnKeyDown", new KeyEventArgs(Keys.Enter));
            Assert.Equal("", box.Text);

            box.EditValue = "1";
            Assert.Equal("张三", box.Text);
            // With NullValue set, DBNull assigned to EditValue reads back as NullValue and empties
            // the text.
            box.NullValue = -1;
            box.EditValue = DBNull.Value;
            Assert.Equal(-1, box.EditValue);
            Assert.Equal("", box.Text);

            UI.OnDialog<PersonSelection>(d => d.Toolbar.FindButtonByCommand("Cancel").PerformClick(),
                () => UI.Raise(box, "OnKeyDown", new KeyEventArgs(Keys.Space)));
            box.ReadOnly = true;
            bool opened = false;
            box.Selector.Shown += (s, e) => opened = true;
            UI.Raise(box, "OnKeyDown", new KeyEventArgs(Keys.Space));
            box.Button.PerformClick();
            Assert.False(opened);
            form.Dispose();
        }
    }
}
