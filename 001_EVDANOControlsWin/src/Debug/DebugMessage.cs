/*
 * One entry in the debug window: when it was logged, its type, a caption, and the payload in Obj.
 */
using System;

namespace EVDANO.Controls.Win.Debug
{
    /// <summary>
    /// 调试窗口中的一条消息
    /// </summary>
    internal class DebugMessage
    {
        public DateTime Time { get; set; }

        public DebugMessageType MessageType { get; set; }

        public string Caption { get; set; }

        /// <summary>
        /// 消息内容：文本、DataTable、集合或对象
        /// </summary>
        public object Obj { get; set; }
    }
}
