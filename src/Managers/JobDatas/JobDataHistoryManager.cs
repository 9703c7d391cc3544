/*
 * Stores job data as JSON history rows tagged Receive or Send and reads them back for paging and
 * counting. AddReceiveSendHistory first records the job as LastJobData, then picks a per-type
 * retention limit from the work layout config and inserts the row while pruning older rows of the
 * same type. The other methods pass type or sequence-number filters to the base history manager's
 * delete, count and paged-list queries.
 */
using Garretor.CIM.ComEnums;
using Garretor.CIM.Entities.JobDatas;
using Garretor.CIM.Entities.WorkLayouts;
using JobDataHistory = Garretor.CIM.Entities.JobDatas.JobDataHistory;
using Garretor.CIM.Managers.HistoryManagers;
using Garretor.CIM.Managers.WorkLayouts;
using Garretor.Repositories;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;

namespace Garretor.CIM.Managers.JobDatas
{
    /// <summary>
    /// 数据处理历史管理器(子类请直接继承该类，进行装置业务范围内的个性化功能改写)
    /// </summary>
    /// <typeparam name="TJobData">源文件数据参数 static class和interface不能用作参数</typeparam>
    public class JobDataHistoryManager<TJobData> : HistoryManagerBase<JobDataHistory>, 
        IJobDataHistoryManager<TJobData> where TJobData : IBaseJobData
    {
        /// <summary>
        /// 最新的存储JobData
        /// </summary>
        public TJobData LastJobData { get; private set; }

        /// <summary>
        /// 字段变量 作业布局配置器
        /// </summary>
        private readonly WorkLayoutConfig _workLayoutConfig;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="repository">数据库仓库</param>
        /// <param name="workLayoutConfig">作业布局配置器</param>
        public JobDataHistoryManager
            (IRepository repository,
            WorkLayoutConfig workLayoutConfig) : base(repository)
        {
            _workLayoutConfig = workLayoutConfig;
        }

        /// <summary>
        /// 监控到接受信号通知读取数据后，插入接收历史数据，并清理过期的接收历史记录
        /// </summary>
        /// <param name="jobData"></param>
        /// <returns></returns>
        public async Task AddReceiveSendHistory(BaseJobDataHistoryType receiveSendHistoryType, TJobData jobData)
        {
            // LastJobData is updated before the insert runs, so readers see the new job even while
            // the database write is still in progress or if it fails.
            LastJobData = jobData;
            await Task.Run(async () =>
            {
                // 20 is only a fallback: both named types overwrite it from config, so it survives
                // only for a type value outside Receive and Send.
                int saveSum = 20;
                switch (receiveSendHistoryType)
                {
                    case BaseJobDataHistoryType.Receive:
                        saveSum = _workLayoutConfig.ReceiveHistoryTotal;
                        break;
                    case BaseJobDataHistoryType.Send:
                        saveSum = _workLayoutConfig.SendHistoryTotal;
                        break;
                    default:break;
                }

                // Rows written here always carry CassetteSeqNo and JobSeqNo of 0, so
                // GetHistoryCount(0, 0) counts every row this method writes, of both types.
                var nowJobHistoryInfo = new JobDataHistory()
                {
                    HistoryType = receiveSendHistoryType,
                    CassetteSeqNo = 0,
                    JobSeqNo = 0,
                    JobID = jobData.JobID,
                    JobDataJsonStr = jobData.ToJson()
                };
                // Pruning is filtered by the same history type, so the Receive limit never removes
                // Send records and the reverse. The limit is saveSum.
                await InsertAndDeleteAsync(nowJobHistoryInfo, t => t.HistoryType == receiveSendHistoryType, saveSum);
            });
        }

        /// <summary>
        /// 根据配置，自动清理历史记录
        /// </summary>
        /// <param name="receiveSendHistoryType"></param>
        /// <param name="svSum"></param>
        /// <returns></returns>
        public async Task DeleteAsyncByConfig(BaseJobDataHistoryType receiveSendHistoryType, int svSum)
        {
            // Applies the same per-type filter as the insert path, so clearing one type leaves the
            // other type's rows untouched; svSum is passed through unchanged.
            await base.DeleteAsyncByConfig(t => t.HistoryType.Equals(receiveSendHistoryType), svSum);
        }

        /// <summary>
        /// 根据条件获取计数器值
        /// </summary>
        /// <param name="cassetteSeqNo"></param>
        /// <param name="jobSeqNo"></param>
        /// <returns></returns>
        public async Task<long> GetHistoryCount(ushort cassetteSeqNo, ushort jobSeqNo)
        {
            return await Task.Run(async () =>
            {
                // No HistoryType filter is applied, so Receive and Send rows with matching
                // sequence numbers are counted together.
                return await base.GetCountAsync(w => w.CassetteSeqNo == cassetteSeqNo && w.JobSeqNo == jobSeqNo);
            });
        }

        /// <summary>
        /// 根据条件查询数据和计数器值
        /// </summary>
        /// <param name="receiveSendHistoryType"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public async Task<(List<JobDataHistory> res, long sum)> GetListAndCountAsync(BaseJobDataHistoryType receiveSendHistoryType,int pageIndex)
        {
            // Pages are fixed at 10 rows of one history type, ordered by ascending Id, and are
            // returned together with the count from the base query.
            return await base.GetListAndCountAsync(
                t => t.HistoryType.Equals(receiveSendHistoryType), 
                 orderBy => orderBy.OrderBy(r => r.Id), pageIndex,10);
        }
    }
}
