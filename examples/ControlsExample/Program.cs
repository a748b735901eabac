/*
 * Runs a small WinForms demo in which a FormContainer hosts PatientScreen, a split list-and-editor
 * screen over an in-memory BindingList of Patient. The editor's text box, age input and DeptBox
 * are bound to bsEditItem, so the patient being edited supplies their values and edits flow back
 * into it. DeptBox keeps a department code as its EditValue while showing the name, and opens
 * DeptSelection to pick from the fixed Depts list, optionally filtered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using EVDANO.Controls.Win;

namespace ControlsExample
{
    /// <summary>
    /// Age is kept as text in the form ctlAgeInput's EditValue uses, such as "35Y".
    /// </summary>
    public class Patient
    {
        public string Name { get; set; }
        public string Age { get; set; }
        public string DeptCode { get; set; }
    }

    public class Dept
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// The selection dialog of the department box.
    /// </summary>
    public class DeptSelection : FormCollectionSelection
    {
        /// <summary>
        /// A shared static list, so every selection dialog and every DeptBox looks up the same two
        /// departments.
        /// </summary>
        public static readonly List<Dept> Depts = new List<Dept> { new Dept { Code = "01", Name = "内科" }, new Dept { Code = "02", Name = "外科" } };
        protected override void SetupGridColumn(ctlGridView grid) { grid.AddColumn("Code", "编码"); grid.AddColumn("Name", "名称"); }
        protected override ICollection GetDataSource() { return Depts; }
        protected override ICollection FilterData(ICollection source, string filter)
        {
            // Keeps departments whose name contains the filter or whose code starts with it. "0"
            // matches both departments, while "内" matches only 01.
            return ((IEnumerable<Dept>)source).Where(d => d.Name.Contains(filter) || d.Code.StartsWith(filter)).ToList();
        }
    }

    /// <summary>
    /// A popup select box whose EditValue is a department code.
    /// </summary>
    public class DeptBox : ctlPopupSelectBase
    {
        protected override FormCollectionSelection GetSelector() { return new DeptSelection(); }
        /// <summary>
        /// Shows the name as Text and stores the code as EditValue, which is the value bound to
        /// Patient.DeptCode.
        /// </summary>
        protected override void BindValueToUI(object item) { Text = ((Dept)item).Name; EditValue = ((Dept)item).Code; }
        /// <summary>
        /// The lookup compares with string Equals, so a bound DeptCode such as "01" finds its
        /// department. A value of another type or an unknown code finds none and returns null.
        /// </summary>
        protected override object FindItemFromCollection(object val, ICollection all) { return all.Cast<Dept>().FirstOrDefault(d => d.Code.Equals(val)); }
        protected override string GetItemDisplayText(object item) { return ((Dept)item).Name; }
    }

    /// <summary>
    /// A list-and-editor screen over an in-memory list.
    /// </summary>
    public class PatientScreen : FormSplittedGrid
    {
        /// <summary>
        /// Starts with one patient so the list has a row to edit.
        /// </summary>
        private readonly BindingList<Patient> patients = new BindingList<Patient> { new Patient { Name = "张三", Age = "35Y", DeptCode = "01" } };

        public PatientScreen()
        {
            AddGridColumn("Name", "姓名");
            AddGridColumn("Age", "年龄");
            AddGridColumn("DeptCode", "科室");
            var name = new ctlTextBox { Left = 60, Top = 10, Width = 150 };
            var age = new ctlAgeInput { Left = 60, Top = 45, Width = 190 };
            var dept = new DeptBox { Left = 60, Top = 80, Width = 150 };
            splitRightUpDown.Panel1.Controls.AddRange(new Control[] { new Label { Text = "姓名", Left = 10, Top = 13, Width = 45 }, name,
                new Label { Text = "年龄", Left = 10, Top = 48, Width = 45 }, age, new Label { Text = "科室", Left = 10, Top = 83, Width = 45 }, dept });
            name.DataBindings.Add("Text", bsEditItem, "Name");
            // Age and department bind EditValue rather than Text, so the patient stores the age
            // code and the department code instead of the displayed text.
            age.DataBindings.Add("EditValue", bsEditItem, "Age");
            dept.DataBindings.Add("EditValue", bsEditItem, "DeptCode");
        }

        protected override ICollection RetriveData() { return patients; }
        /// <summary>
        /// Nothing is persisted; returning true reports success, and edits stay in the in-memory
        /// Patient objects.
        /// </summary>
        protected override bool OnSave(object objToSave) { return true; }
        /// <summary>
        /// Remove returns false when the patient is not in the list.
        /// </summary>
        protected override bool OnDelete(object objToDelete) { return patients.Remove((Patient)objToDelete); }
    }

    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            var container = new FormContainer { Text = "EVDANO.Controls.Win 示例" };
            container.DefaultItem = container.RegisterItem(typeof(PatientScreen), "病人登记", "门诊", null);
            Application.Run(container);
        }
    }
}
