using System;
using System.Drawing;
using System.Windows.Forms;

namespace EVDANO.Controls.Win
{
    /// <summary>
    /// FormContainer中注册的组件
    /// </summary>
    public class FormContainerItem
    {
        /// <summary>
        /// 组件类型
        /// </summary>
        public Type TypeItem { get; set; }

        public string Caption { get; set; }

        public string Group { get; set; }

        public Image Icon { get; set; }

        /// <summary>
        /// 创建组件的函数
        /// </summary>
        public SubElementCreateHandler FormCreateHandler { get; set; }

        /// <summary>
        /// 组件实例
        /// </summary>
        public Control Instance { get; set; }

        /// <summary>
        /// 实例是否已加入容器
        /// </summary>
        public bool Inited { get; set; }
    }
}
