using Garretor.Entities;

namespace Garretor.CIM.ComEnums
{
    /// <summary>
    /// 备份历史表基准类型枚举
    /// </summary>
    public enum BaseJobDataHistoryType:ushort
    {
        /// <summary>
        /// 接收类型
        /// </summary>
        Receive = 1,

        /// <summary>
        /// 发送类型
        /// </summary>
        Send = 2
    }
}
