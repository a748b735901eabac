/*
 * A RadioButton whose flat style is fixed to Flat.
 */
using System.ComponentModel;
using System.Windows.Forms;
 

namespace EVDANO.Controls.Win 
{
    [System.Drawing.ToolboxBitmap(typeof(RadioButton))]
    public class ctlRadioButton : RadioButton
    {
        public ctlRadioButton()
        {
            // The base style is set directly because the new FlatStyle property hides it; that
            // property always returns Flat, and its setter stores Flat whatever is passed.
            base.FlatStyle = FlatStyle.Flat;
        }
         
        /// <summary>
        /// 设置为FlatStyle
        /// </summary>
        [DefaultValue(typeof(FlatStyle), "Flat"), Localizable(true)] 
        public new FlatStyle FlatStyle { get { return FlatStyle.Flat; }  set { base.FlatStyle = FlatStyle.Flat; } }
    }
}
