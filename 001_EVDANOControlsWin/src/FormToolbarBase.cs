/*
 * Form base with a top-docked toolbar over a fill-docked main panel; toolbar clicks are passed on
 * through the form's own ToolbarButtonClick event. On the first load a subclass adds its buttons
 * in OnSetupToolbarButton, and a Close button is appended if AutoAddCloseButton is set.
 * FormToolbarBase_Load then runs before the normal Load event, so both see the finished toolbar.
 */
using System;
using System.Windows.Forms;

namespace EVDANO.Controls.Win
{
    /// <summary>
    /// 带工具栏的窗体基类：工具栏在上，主面板pnlMain填充其余部分
    /// </summary>
    public class FormToolbarBase : FormBase
    {
        protected ctlToolbar toolbar;
        protected ctlPanel pnlMain;
        private bool toolbarSetup;

        public FormToolbarBase()
        {
            pnlMain = new ctlPanel { Name = "pnlMain", Dock = DockStyle.Fill };
            toolbar = new ctlToolbar { Name = "toolbar", Dock = DockStyle.Top };
            // pnlMain is added before the toolbar so that docking places the toolbar at the top
            // first and the fill panel takes only the space below it.
            Controls.Add(pnlMain);
            Controls.Add(toolbar);
            toolbar.ButtonClick += toolbar_ButtonClick;
        }

        /// <summary>
        /// 是否在工具栏最后自动加上“关闭”按钮，点击时关闭窗体
        /// </summary>
        public bool AutoAddCloseButton { get; set; }

        /// <summary>
        /// 工具栏按钮被点击
        /// </summary>
        public event EventHandler<ToolbarButtonCommandArgs> ToolbarButtonClick;

        /// <summary>
        /// 设置工具栏按钮，每个窗体只执行一次
        /// </summary>
        protected virtual void OnSetupToolbarButton(ctlToolbar toolbar)
        {
        }

        /// <summary>
        /// 窗体加载时执行，此时工具栏按钮已经设置
        /// </summary>
        protected virtual void FormToolbarBase_Load()
        {
        }

        /// <summary>
        /// 按工具栏模板名称设置按钮状态
        /// </summary>
        protected void SetButtonStyle(string styleName)
        {
            toolbar.SetButtonStyle(styleName);
        }

        protected override void OnLoad(EventArgs e)
        {
            if (!toolbarSetup)
            {
                // The flag is set before setup runs, so buttons are added at most once per form
                // even if OnLoad runs again.
                toolbarSetup = true;
                OnSetupToolbarButton(toolbar);
                if (AutoAddCloseButton)
                {
                    toolbar.AddSystemButton(EnumToolbarDefaultButton.Close);
                }
            }
            FormToolbarBase_Load();
            base.OnLoad(e);
        }

        private void toolbar_ButtonClick(object sender, ToolbarButtonCommandArgs e)
        {
            if (ToolbarButtonClick != null)
            {
                // Subscribers are told first, so they see the Close command before the form
                // closes.
                ToolbarButtonClick(this, e);
            }
            if (AutoAddCloseButton && e.Command == EnumToolbarDefaultButton.Close.ToString())
            {
                Close();
            }
        }
    }
}
