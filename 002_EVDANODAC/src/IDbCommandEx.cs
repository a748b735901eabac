namespace EVDANO.DAC
{
    /// <summary>
    /// 支持与驱动无关的参数写法的命令
    /// </summary>
    public interface IDbCommandEx
    {
    }
}
