/*
 * Shows the Obj of a DebugMessage in a grid whose columns are built from the bound data, and
 * exposes the control's visibility through IDebugObjectDisplay.
 */
using System.ComponentModel;
namespace EVDANO.Controls.Win.Debug
{
    [ToolboxItem(false)]
    internal partial class ucDebugCollectionView : System.Windows.Forms.UserControl, IDebugObjectDisplay
    {
        private DebugMessage _data;

        public ucDebugCollectionView() : base()
        {
            //This call is required by the designer.
            InitializeComponent();
            // The designer adds no columns, so without this the grid would show nothing.
            ctlGridView1.AutoGenerateColumns = true;
            //Add any initialization after the InitializeComponent() call.
        }

        public DebugMessage DataSource
        {
            get
            {
                return _data;
            }
            set
            {
                _data = value;
                // A null message throws here because Obj is read; the getter returns the message,
                // not the grid's source.
                ctlGridView1.DataSource = _data.Obj;
            }
        }

        bool IDebugObjectDisplay.Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
            }
        }
    }
}
