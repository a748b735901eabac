namespace EVDANO.DAC.SystemSequence
{
    /// <summary>
    /// 数据绑定模板的绑定值
    /// </summary>
    public class SequenceBindingValue
    {
        /// <summary>
        /// 绑定的名称
        /// </summary>
        public string BindingName { get; set; }

        /// <summary>
        /// 绑定的值
        /// </summary>
        public object Value { get; set; }
    }
}
