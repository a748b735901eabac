/*
 * The kinds of column that a grid column definition can use.
 */
namespace EVDANO.Controls.Win
{
    /// <summary>
    /// 表格列类型
    /// </summary>
    public enum EnumGridColumnType
    {
        Textbox,
        Checkbox,
        Combobox,
        NumericColumn,
        ButtonColumn
    }
}
