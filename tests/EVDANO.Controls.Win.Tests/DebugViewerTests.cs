/*
 * Checks frmDebugViewer from end to end. Four messages of different kinds must appear in its
 * two-column list in call order, each stamped with the current time. Selecting a row must show the
 * matching IDebugObjectDisplay: a text box, a table grid, a collection grid or a property grid.
 * Closing hides the form instead of disposing it, and the toolbar's Delete command empties the
 * list and hides every display.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using EVDANO.Controls.Win.Debug;
using Xunit;

namespace EVDANO.Controls.Win.Tests
{
    public class DebugViewerTests
    {
        [Fact]
        public void ViewerShowsEachMessageKindClearsAndHidesOnClose()
        {
            var viewer = UI.Show(new frmDebugViewer());
            // The message list is found as the grid whose two columns begin with the 时间 header;
            // column 1 holds each message's caption.
            ctlGridView list = UI.All<ctlGridView>(viewer).Single(g => g.Columns.Count == 2 && g.Columns[0].HeaderText == "时间");
            // Exactly one display control must be visible at a time; Single throws if there are
            // none or several.
            Func<Control> shown = () => UI.All<Control>(viewer).Where(c => c is IDebugObjectDisplay && c.Visible).Single();

            var table = new DataTable();
            table.Columns.Add("A");
            table.Rows.Add("x");
            table.Rows.Add("y");
            viewer.ShowText(null, "文本");
            viewer.ShowTable(table, "表");
            viewer.ShowCollection(new List<Person> { new Person { Name = "p" } }, "集合");
            viewer.ShowObject(new Person { Name = "o" }, "对象");
            UI.Pump();
            var rows = list.Rows.Cast<DataGridViewRow>().ToList();
            Assert.Equal(new[] { "文本", "表", "集合", "对象" }, rows.Select(r => r.Cells[1].Value));
            // Each row's time cell must be less than a minute before now.
            Assert.True(rows.All(r => (DateTime.Now - (DateTime)r.Cells[0].Value).TotalMinutes < 1));

            list.CurrentCell = list.Rows[0].Cells[0];
            // ShowText was given null, so its text box must show an empty string.
            Assert.Equal("", UI.All<ctlTextBox>(shown()).Single().Text);
            list.CurrentCell = list.Rows[1].Cells[0];
            Assert.Same(table, UI.All<ctlGridView>(shown()).Single().DataSource);
            Assert.Equal(2, UI.All<ctlGridView>(shown()).Single().Rows.Count);
            list.CurrentCell = list.Rows[2].Cells[0];
            // The collection held one Person, so its grid has one row, while the table grid above
            // had two.
            Assert.Equal(1, UI.All<ctlGridView>(shown()).Single().Rows.Count);
            list.CurrentCell = list.Rows[3].Cells[0];
            Assert.Equal("o", ((Person)UI.All<PropertyGrid>(shown()).Single().SelectedObject).Name);

            viewer.Close();
            Assert.False(viewer.Visible);
            // Close only hides the viewer, so the list still holds its four rows for the next time
            // it is shown.
            Assert.False(viewer.IsDisposed);
            Assert.Equal(4, list.Rows.Count);

            ToolStripItem clear = UI.All<ctlToolbar>(viewer).Single().FindButtonByCommand("Delete");
            clear.PerformClick();
            Assert.Equal(0, list.Rows.Count);
            Assert.Empty(UI.All<Control>(viewer).Where(c => c is IDebugObjectDisplay && c.Visible));
            viewer.Dispose();
        }
    }
}
