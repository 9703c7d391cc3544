using Garretor.CIM.ComEnums;
using Garretor.Entities;

namespace Garretor.CIM.Entities.JobDatas
{
    /// <summary>
    /// 备份历史表基准实体类
    /// </summary>
    public class JobDataHistory : Entity
    {
        /// <summary>
        /// 字段 备份类型
        /// </summary>
        public BaseJobDataHistoryType HistoryType { get; set; }

        /// <summary>
        /// 字段 料盒序号
        /// </summary>
        public ushort CassetteSeqNo { get; set; }

        /// <summary>
        /// 字段 料盒内job序号
        /// </summary>
        public ushort JobSeqNo { get; set; }

        /// <summary>
        /// 字段 作业ID
        /// </summary>
        public string JobID { get; set; }

        /// <summary>
        /// 字段 作业json字符串
        /// </summary>
        public string JobDataJsonStr { get; set; }
    }
}
