/*
 * Exercises controls from EVDANO.Controls.Win on real forms. The age-input test covers how
 * EditValue is parsed and normalized in the YMDH and YM formats, the hour and day totals,
 * NEAgeEntry comparisons, and how often EditValueChanged fires across focus visits. The other
 * tests cover the radio group, the countdown button, numeric and text boxes in read-only mode, and
 * a read-only tree. They also cover RadioGroupItem.Value's type converter and modal editor, driven
 * through the fake design-time Context.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Xunit;

namespace EVDANO.Controls.Win.Tests
{
    public class EditorTests
    {
        [Fact]
        public void AgeInputReadsAndWritesItsValue()
        {
            var form = new Form();
            var age = new ctlAgeInput { EditFormat = EnumAgeInputFormat.YMDH };
            var other = new TextBox();
            form.Controls.Add(age);
            form.Controls.Add(other);
            UI.Show(form);
            age.EditValue = "1Y2M3D4H";
            Assert.Equal("1Y2M3D4H", age.EditValue);
            // Joining the child controls' texts from left to right gives the numbers and unit
            // labels as they are displayed.
            Assert.Equal("1岁2月3天4时", string.Concat(age.Controls.Cast<Control>().OrderBy(c => c.Left).Select(c => c.Text)));
            // Chinese input is normalized to the unit-letter form.
            age.EditValue = "3岁5个月";
            Assert.Equal("3Y5M", age.EditValue);
            // A decimal number is taken as years with the fraction dropped, so "2.5" becomes "2Y".
            age.EditValue = "2.5";
            Assert.Equal("2Y", age.EditValue);
            age.EditValue = "1Y2M3D4H";
            // 1Y2M3D4H gives 428 days = 365 + 2×30 + 3, and 10276 hours = 428×24 + 4, so a year
            // counts as 365 days and a month as 30.
            Assert.Equal(10276, age.TotalHours);
            Assert.Equal(428, age.TotalDays);
            // Setting 100Y10M while another control has focus must leave the focus there.
            other.Focus();
            age.EditValue = "100Y10M";
            Assert.True(other.Focused);
            // Comparisons use the same day counts: 40D exceeds 1M, and 1Y equals 365D.
            Assert.True(NEAgeEntry.Parse("40D") > NEAgeEntry.Parse("1M"));
            Assert.True(NEAgeEntry.Parse("1Y") == NEAgeEntry.Parse("365D"));
            // Equals with a string argument returns false, even though 8760 hours is the same span
            // as a year.
            Assert.False(NEAgeEntry.Parse("1Y").Equals("8760H"));
            NEAgeEntry none = null;
            // The == operator must handle null on either side.
            Assert.True(none == null);
            Assert.False(NEAgeEntry.Parse("1Y") == none);
            // A birth date one day short of a year ago gives 0 years and 11 months, because the
            // first year is not yet complete.
            NEAgeEntry baby = NEAgeEntry.Parse(DateTime.Now.AddYears(-1).AddDays(1));
            Assert.Equal(new int?[] { 0, 11 }, new[] { baby.Years, baby.Months });

            // Switching to YM leaves two visible boxes, and days and hours are dropped from values
            // set afterwards.
            age.EditFormat = EnumAgeInputFormat.YM;
            Assert.Equal(2, UI.All<TextBox>(age).Count(t => t.Visible));
            age.EditValue = "1Y2M3D";
            Assert.Equal("1Y2M", age.EditValue);
            age.EditValue = null;
            Assert.Null(age.EditValue);

            int changed = 0;
            age.EditValueChanged += (s, e) => changed++;
            // The protected focus handlers are raised through UI.Raise. The first visit changes
            // the value and the second does not, so EditValueChanged is counted only once.
            UI.Raise(age, "OnEnter", EventArgs.Empty);
            age.EditValue = "5Y";
            UI.Raise(age, "OnLeave", EventArgs.Empty);
            UI.Raise(age, "OnEnter", EventArgs.Empty);
            UI.Raise(age, "OnLeave", EventArgs.Empty);
            Assert.Equal(1, changed);
            form.Dispose();
        }

        [Fact]
        public void SmallControlsWorkOnAForm()
        {
            var form = new Form();
            var radio = new ctlRadioGroup();
            radio.Items.Add(new RadioGroupItem { Caption = "男", Value = 1 });
            radio.Items.Add(new RadioGroupItem { Caption = "女", Value = 2 });
            var button = new ctlButton { Text = "发送" };
            var number = new ctlNumericUpDown();
            var text = new ctlTextBox();
            var tree = new ctlTreeView { CheckBoxes = true };
            tree.Nodes.Add("a");
            tree.Nodes.Add("b");
            form.Controls.AddRange(new Control[] { radio, button, number, text, tree, new ctlRichTextBox(), new ctlListView(),
                new ctlPictureBox(), new ctlLabel(), new ctlLinkLabel(), new ctlProgressBar(), new ctlRadioButton(), new ctlPanel() });
            UI.Show(form);

            int selections = 0;
            radio.SelectionChanged += (s, e) => selections++;
            // Setting Value selects the item with that value and raises SelectionChanged at least
            // once.
            radio.Value = 2;
            Assert.Equal(2, radio.Value);
            Assert.Equal("女", radio.SelectedItem.Caption);
            Assert.True(selections > 0);
            // The selection must survive a repaint.
            radio.Refresh();
            UI.Pump();
            Assert.Equal(2, radio.Value);

            bool ended = false;
            button.EndCountdown += (s, e) => ended = true;
            // A countdown of 1 shows the remaining count in parentheses. The loop waits up to
            // about 5 seconds (100 × 50 ms) for EndCountdown, after which the original text must
            // return.
            button.BeginCountdown(1);
            Assert.Equal("发送(1)", button.Text);
            for (int i = 0; i < 100 && !ended; i++) { System.Threading.Thread.Sleep(50); UI.Pump(); }
            Assert.True(ended);
            Assert.Equal("发送", button.Text);

            // Value accepts a string and returns it as a decimal.
            number.Value = "12.5";
            Assert.Equal(12.5m, number.Value);
            // ReadOnly switches the back colour to a fixed colour, and the text box below uses a
            // different one.
            number.ReadOnly = true;
            Assert.Equal(Color.FromArgb(227, 239, 255), number.BackColor);

            text.ReadOnly = true;
            Assert.Equal(Color.FromArgb(242, 244, 250), text.BackColor);

            tree.SelectedNode = tree.Nodes[0];
            // While the tree is ReadOnly, selection and check changes do not take effect, so node
            // 0 stays selected and node 1 stays unchecked.
            tree.ReadOnly = true;
            tree.SelectedNode = tree.Nodes[1];
            tree.Nodes[1].Checked = true;
            Assert.Same(tree.Nodes[0], tree.SelectedNode);
            Assert.False(tree.Nodes[1].Checked);
            form.Dispose();
        }

        /// <summary>
        /// Fake design-time context that is also its own service provider and editor service.
        /// ShowDialog hands the dialog to the Dialog delegate so that each test can fill the dialog
        /// in.
        /// </summary>
        private class Context : ITypeDescriptorContext, IServiceProvider, IWindowsFormsEditorService
        {
            public Func<Form, DialogResult> Dialog;
            public object Instance { get; set; }
            public IContainer Container { get { return null; } }
            public PropertyDescriptor PropertyDescriptor { get { return null; } }
            public void OnComponentChanged() { }
            public bool OnComponentChanging() { return true; }
            /// <summary>
            /// Every service request returns this object, so the editor obtains
            /// IWindowsFormsEditorService from it.
            /// </summary>
            public object GetService(Type serviceType) { return this; }
            public void CloseDropDown() { }
            public void DropDownControl(Control control) { }
            public DialogResult ShowDialog(Form dialog) { return Dialog(dialog); }
        }

        [Fact]
        public void ObjectValueIsShownAndEditedInAPropertyGrid()
        {
            var item = new RadioGroupItem { Value = 5 };
            PropertyDescriptor value = TypeDescriptor.GetProperties(item)["Value"];
            // Value uses ObjectEditorTypeConverter, which writes 5 as "5" and null as "(null)".
            Assert.IsType<ObjectEditorTypeConverter>(value.Converter);
            Assert.Equal("5", value.Converter.ConvertToString(item.Value));
            Assert.Equal("(null)", value.Converter.ConvertToString(null));
            var editor = (UIObjectEditor)value.GetEditor(typeof(System.Drawing.Design.UITypeEditor));
            var context = new Context { Instance = item };
            // The Modal style means the editor asks for a dialog through ShowDialog.
            Assert.Equal(System.Drawing.Design.UITypeEditorEditStyle.Modal, editor.GetEditStyle(context));

            // Choosing index 3 in the dialog's single combo box and entering a date in its single
            // text box makes the editor return a DateTime.
            context.Dialog = dialog =>
            {
                dialog.Show();
                UI.All<ComboBox>(dialog).Single().SelectedIndex = 3;
                UI.All<TextBox>(dialog).Single().Text = "2024-05-06";
                UI.All<Button>(dialog).First(b => b.Text == "确定").PerformClick();
                return dialog.DialogResult;
            };
            Assert.Equal(new DateTime(2024, 5, 6), editor.EditValue(context, context, 5));

            // With index 1, the text "abc" gives no new value, and EditValue returns the original
            // 5.
            context.Dialog = dialog =>
            {
                dialog.Show();
                UI.All<ComboBox>(dialog).Single().SelectedIndex = 1;
                UI.All<TextBox>(dialog).Single().Text = "abc";
                UI.Answer(DialogResult.OK, () => UI.All<Button>(dialog).First(b => b.Text == "确定").PerformClick());
                return dialog.DialogResult;
            };
            Assert.Equal(5, editor.EditValue(context, context, 5));
        }
    }
}
