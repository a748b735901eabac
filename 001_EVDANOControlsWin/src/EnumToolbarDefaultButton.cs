/*
 * Lists the stock toolbar buttons, and each member carries a ToolbarButton attribute giving its
 * item type, image, Chinese label, key text and name. Members are numbered implicitly from 0 in
 * declaration order, so inserting one renumbers every later member.
 */
namespace EVDANO.Controls.Win
{
    using EVDANO.Controls.Win.Toolbar;

    /// <summary>
    /// 系统默认的工具条按钮
    /// </summary>
    public enum EnumToolbarDefaultButton
    {
        /// <summary>
        /// Every Button entry passes an empty fourth argument except Refresh and Close, and its
        /// fifth argument repeats the member name.
        /// </summary>
        [ToolbarButton(EnumToolbarButtonType.Button, EnumImageResource.Add, "新增", "", "AddNew")]
        AddNew,
        [ToolbarButton(EnumToolbarButtonType.Button, EnumImageResource.Edit, "编辑", "", "Edit")]
        Edit,
        [ToolbarButton(EnumToolbarButtonType.Button, EnumImageResource.Cancel, "取消", "", "Cancel")]
        Cancel,
        [ToolbarButton(EnumToolbarButtonType.Button, EnumImageResource.Delete, "删除", "", "Delete")]
        Delete,
        [ToolbarButton(EnumToolbarButtonType.Button, EnumImageResource.Save, "保存", "", "Save")]
        Save,
        /// <summary>
        /// Refresh uses the RefreshNew image with F5, while Reset further down takes the plain
        /// Refresh image.
        /// </summary>
        [ToolbarButton(EnumToolbarButtonType.Button, EnumImageResource.RefreshNew, "刷新", "F5", "Refresh")]
        Refresh,
        [ToolbarButton(EnumToolbarButtonType.Button, EnumImageResource.Help, "帮助", "", "Help")]
        Help,
        /// <summary>
        /// Confirm, OK and Yes all use the Yes image and differ only in label and name.
        /// </summary>
        [ToolbarButton(EnumToolbarButtonType.Button, EnumImageResource.Yes, "确认", "", "Confirm")]
        Confirm,
        [ToolbarButton(EnumToolbarButtonType.Button, EnumImageResource.Yes, "确定", "", "OK")]
        OK,
        [ToolbarButton(EnumToolbarButtonType.Button, EnumImageResource.Yes, "是", "", "Yes")]
        Yes,
        [ToolbarButton(EnumToolbarButtonType.Button, EnumImageResource.No, "否", "", "No")]
        No,
        [ToolbarButton(EnumToolbarButtonType.Button, EnumImageResource.Export, "导出", "", "Export")]
        Export,
        [ToolbarButton(EnumToolbarButtonType.Button, EnumImageResource.Import, "导入", "", "Import")]
        Import,
        [ToolbarButton(EnumToolbarButtonType.Button, EnumImageResource.Print, "打印", "", "Print")]
        Print,
        [ToolbarButton(EnumToolbarButtonType.Button, EnumImageResource.Design, "设计", "", "Design")]
        Design,
        [ToolbarButton(EnumToolbarButtonType.Button, EnumImageResource.Preview, "预览", "", "Preview")]
        Preview,
        /// <summary>
        /// Close pairs the Logout image with F12, the second and last non-empty fourth argument in
        /// the list.
        /// </summary>
        [ToolbarButton(EnumToolbarButtonType.Button, EnumImageResource.Logout, "关闭", "F12", "Close")]
        Close,
        [ToolbarButton(EnumToolbarButtonType.Button, EnumImageResource.Setting, "设置", "", "Setting")]
        Setting,
        [ToolbarButton(EnumToolbarButtonType.Button, EnumImageResource.Search, "查询", "", "Search")]
        Search,
        [ToolbarButton(EnumToolbarButtonType.Button, EnumImageResource.Exclamation, "测试", "", "Test")]
        Test,
        [ToolbarButton(EnumToolbarButtonType.Button, EnumImageResource.Play, "执行", "", "Run")]
        Run,
        [ToolbarButton(EnumToolbarButtonType.Button, EnumImageResource.Download, "下载", "", "Download")]
        Download,
        [ToolbarButton(EnumToolbarButtonType.Button, EnumImageResource.Upload, "上传", "", "Upload")]
        Upload,
        [ToolbarButton(EnumToolbarButtonType.Button, EnumImageResource.Refresh, "重置", "", "Reset")]
        Reset,
        /// <summary>
        /// Separator is the only entry not of Button type, and it passes the No image with empty
        /// strings for label, key text and name.
        /// </summary>
        [ToolbarButton(EnumToolbarButtonType.Separator, EnumImageResource.No, "", "", "")]
        Separator
    }
}
