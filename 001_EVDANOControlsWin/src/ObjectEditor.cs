/*
 * Modal dialog for editing an untyped value. A combo box picks the kind of value and a text box
 * holds its text; OK parses that text into EditValue by the chosen kind, while Cancel leaves the
 * value that was passed in. ObjectEditorTypeConverter lets a property grid show such a value as
 * text.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace EVDANO.Controls.Win
{
    /// <summary>
    /// 编辑object类型值的对话框：字符串、数值、布尔、日期或空值
    /// </summary>
    public class ObjectEditor : Form
    {
        private static readonly string[] kinds = { "字符串", "数值", "布尔", "日期", "空值" };
        private readonly ComboBox cboKind = new ComboBox();
        private readonly TextBox txtValue = new TextBox();

        public ObjectEditor(object value)
        {
            EditValue = value;
            Text = "编辑值";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            ClientSize = new System.Drawing.Size(260, 100);

            cboKind.DropDownStyle = ComboBoxStyle.DropDownList;
            cboKind.Items.AddRange(kinds);
            cboKind.SetBounds(10, 10, 240, 22);
            // The index follows the kinds array. Any type other than string, bool or DateTime,
            // such as an int, falls to 1 and is edited as a decimal.
            cboKind.SelectedIndex = value == null ? 4 : value is string ? 0 : value is bool ? 2 : value is DateTime ? 3 : 1;
            // The handler is attached after the first selection, so it does not fire for it; the
            // text box's starting Enabled state is set separately below.
            cboKind.SelectedIndexChanged += (s, e) => txtValue.Enabled = cboKind.SelectedIndex != 4;
            txtValue.SetBounds(10, 38, 240, 22);
            // Dates get a fixed text form and other values invariant-culture text, so the parse on
            // OK reads back the same form; a null value shows as empty text.
            txtValue.Text = value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss") : Convert.ToString(value, CultureInfo.InvariantCulture);
            txtValue.Enabled = value != null;

            Button btnOK = new Button { Text = "确定" };
            btnOK.SetBounds(94, 68, 75, 25);
            btnOK.Click += btnOK_Click;
            Button btnCancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel };
            btnCancel.SetBounds(175, 68, 75, 25);
            Controls.AddRange(new Control[] { cboKind, txtValue, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        /// <summary>
        /// 编辑后的值
        /// </summary>
        public object EditValue { get; private set; }

        private void btnOK_Click(object sender, EventArgs e)
        {
            string text = txtValue.Text;
            try
            {
                switch (cboKind.SelectedIndex)
                {
                    case 0: EditValue = text; break;
                    // The decimal separator is '.' whatever the system culture is.
                    case 1: EditValue = decimal.Parse(text, CultureInfo.InvariantCulture); break;
                    case 2: EditValue = bool.Parse(text); break;
                    case 3: EditValue = DateTime.Parse(text, CultureInfo.InvariantCulture); break;
                    default: EditValue = null; break;
                }
            }
            catch (FormatException)
            {
                // A bad format keeps the dialog open and leaves EditValue unchanged. Only a
                // successful parse reaches the OK result, which closes the modal dialog.
                MessageDialog.Show("值的格式不正确");
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }

    /// <summary>
    /// 在属性表中把object类型的值显示为文本
    /// </summary>
    public class ObjectEditorTypeConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // Null has no text of its own, so it is shown as (null) to tell it apart from an
                // empty string.
                return value == null ? "(null)" : Convert.ToString(value, culture);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
