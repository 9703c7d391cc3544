using Garretor.CIM.ComEnums;
using Garretor.CIM.Entities.JobDatas;
using Garretor.CIM.Entities.WorkLayouts;
using JobDataHistory = Garretor.CIM.Entities.JobDatas.JobDataHistory;
using Garretor.CIM.Managers.HistoryManagers;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Garretor.CIM.Managers.JobDatas
{
    /// <summary>
    /// 数据处理历史管理器(子类请直接继承该类，进行装置业务范围内的个性化功能改写)
    /// </summary>
    /// <typeparam name="TJobData">源文件数据参数 static class和interface不能用作参数</typeparam>
    public interface IJobDataHistoryManager<TJobData> : IHistoryManager<JobDataHistory> where TJobData : IBaseJobData
    {
        /// <summary>
        /// 最新的存储JobData
        /// </summary>
        TJobData LastJobData { get; }

        /// <summary>
        /// 监控到接受信号通知读取数据后，插入接收历史数据，并清理过期的接收历史记录
        /// </summary>
        /// <param name="jobData"></param>
        /// <returns></returns>
        Task AddReceiveSendHistory(BaseJobDataHistoryType baseJobDataHistoryType, TJobData jobData);
        /// <summary>
        /// 根据条件获取计数器值
        /// </summary>
        /// <param name="cassetteSeqNo"></param>
        /// <param name="jobSeqNo"></param>
        /// <returns></returns>
        Task<long> GetHistoryCount(ushort cassetteSeqNo, ushort jobSeqNo);

        /// <summary>
        /// 根据条件查询数据和计数器值
        /// </summary>
        /// <param name="baseJobDataHistoryType"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        Task<(List<JobDataHistory> res, long sum)> 
            GetListAndCountAsync(BaseJobDataHistoryType baseJobDataHistoryType, int pageIndex);
        /// <summary>
        /// 根据配置，自动清理历史记录
        /// </summary>
        /// <param name="baseJobDataHistoryType"></param>
        /// <param name="svSum"></param>
        /// <returns></returns>
        Task DeleteAsyncByConfig(BaseJobDataHistoryType baseJobDataHistoryType, int svSum);
    }
}
