/*
 * Shows the Obj of a DebugMessage in a PropertyGrid and exposes the control's visibility through
 * IDebugObjectDisplay.
 */
using System.ComponentModel;

namespace EVDANO.Controls.Win.Debug
{
    [ToolboxItem(false)]
    internal partial class ucDebugObjectView : System.Windows.Forms.UserControl, IDebugObjectDisplay
    {
        private DebugMessage _data;
        public ucDebugObjectView() : base()
        {
            //This call is required by the designer.
            InitializeComponent();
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
                // Edits made in the PropertyGrid change Obj itself; a null message throws because
                // Obj is read.
                propertyGrid1.SelectedObject = _data.Obj;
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
                // Hiding through the interface hides the control itself.
                base.Visible = value;
            }
        }
    }
}
