namespace Garretor.CIM.Entities.Enums
{
    /// <summary>
    /// 基础返回结果型
    /// </summary>
    public enum BaseFuncReturnType:ushort
    {
        /// <summary>
        /// 机台函数返回值:失败
        /// </summary>
        Fail = 0,

        /// <summary>
        /// 机台函数返回值:执行OK
        /// </summary>
        OK = 1,

        /// <summary>
        /// 机台函数返回值:执行NG
        /// </summary>
        NG = 2
    }
}
