using System.Data;

namespace EVDANO.DAC
{
    /// <summary>
    /// 参数数据
    /// </summary>
    public class ParameterValue
    {
        /// <summary>
        /// 参数数据
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <param name="dataType"></param>
        public ParameterValue(string name, object value, DbType dataType)
        {
            // Name is used both as the column name and as the parameter name by SqlHelper's
            // Insert, Update and Delete. Length stays null unless it is set afterwards.
            this.Name = name;
            this.Value = value;
            this.DataType = dataType;
            //默认为false
            ReplaceString = false;
        }

        /// <summary>
        /// 参数名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 参数值
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// 参数类型
        /// </summary>
        public DbType DataType { get; set; }

        /// <summary>
        /// 长度
        /// </summary>
        public int? Length { get; set; }

        /// <summary>
        /// 是否替换Value而不是作为参数传
        /// </summary>
        public bool ReplaceString { get; set; }
    }


}
