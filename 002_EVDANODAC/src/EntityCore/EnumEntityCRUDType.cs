/*
 * Bit values let operations combine, for example Create | Update is 3.
 */
using System;

namespace EVDANO.DAC.EntityCore
{
    /// <summary>
    /// 实体操作类型，可组合
    /// </summary>
    [Flags]
    public enum EnumEntityCRUDType
    {
        Create = 1,
        Update = 2,
        Delete = 4
    }
}
