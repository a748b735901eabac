/*
 * Debug display that shows the DataTable carried by a DebugMessage in a read-only grid that fills
 * the control and builds its own columns.
 */
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

namespace EVDANO.Controls.Win.Debug
{
    /// <summary>
    /// 以表格显示消息中的DataTable
    /// </summary>
    [ToolboxItem(false)]
    internal class ucDebugTableView : UserControl, IDebugObjectDisplay
    {
        private readonly ctlGridView grid = new ctlGridView { Dock = DockStyle.Fill, AutoGenerateColumns = true, ReadOnly = true, AllowUserToAddRows = false };
        private DebugMessage _data;

        public ucDebugTableView()
        {
            Controls.Add(grid);
        }

        public DebugMessage DataSource
        {
            get { return _data; }
            set
            {
                _data = value;
                // If the payload is not a DataTable, the grid gets a null data source and stays
                // empty.
                grid.DataSource = _data.Obj as DataTable;
            }
        }
    }
}
