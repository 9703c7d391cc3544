/*
 * Records job data as received or sent history entries through the repository-backed history base
 * class, and offers counting, paged listing and trimming of those entries. AddReceiveSendHistory
 * first remembers the job data in LastJobData. It then picks a retention count from
 * WorkLayoutConfig by history type and hands the new record, a same-type filter and that count to
 * InsertAndDeleteAsync. The other methods only forward filters and paging values to the base
 * class, so all persistence goes through the repository given to the constructor.
 */
using Garretor.CIM.Entities.WorkLayouts.Enums;
using Garretor.CIM.Entities.WorkLayouts;
using Garretor.CIM.Managers.HistoryManagers;
using Garretor.Repositories;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;

namespace Garretor.CIM.Managers.WorkLayouts {
    /// <summary>
    /// 投入历史抛料
    /// </summary>
    public class JobDataHistoryManager<TJobData> : HistoryManagerBase<JobDataHistory>, IJobDataHistoryManager<TJobData> where TJobData : IJobDataBase {
        /// <summary>
        /// Supplies ReceiveHistoryTotal and SendHistoryTotal, which are read again on each add, so
        /// changes to this same config object apply from the next record on.
        /// </summary>
        private readonly WorkLayoutConfig _workLayoutConfig;

        /// <summary>
        /// Set before the background work starts, so it holds the newest job data even if writing
        /// the record later fails.
        /// </summary>
        public TJobData LastJobData { get; set; }
        public JobDataHistoryManager(IRepository repository, WorkLayoutConfig workLayoutConfig) : base(repository) {
            _workLayoutConfig = workLayoutConfig;
        }

        /// <summary>
        /// 新增投入抛料历史记录,并根据config中receive/sendHistoryTotal参数删除多余
        /// </summary>
        /// <param name="jobDataHistoryType"></param>
        /// <param name="jobData"></param>
        /// <returns></returns>
        public async Task AddReceiveSendHistory(JobDataHistoryType jobDataHistoryType, TJobData jobData) {
            LastJobData = jobData;
            // The repository work runs on a thread-pool thread, but the outer await still makes
            // the caller wait until the insert and trim have finished.
            await Task.Run(async () => {
                // Retention count for any history type other than Receive and Send. For example, a
                // Receive record with ReceiveHistoryTotal 50 uses 50, while any other type keeps
                // 20.
                int saveSum = 20;
                switch (jobDataHistoryType) {
                    case JobDataHistoryType.Receive:
                        saveSum = _workLayoutConfig.ReceiveHistoryTotal;
                        break;
                    case JobDataHistoryType.Send:
                        saveSum = _workLayoutConfig.SendHistoryTotal;
                        break;
                    default:
                        break;
                }
                // Sequence numbers are stored as 0, so records added here match GetHistoryCount
                // only when both of its arguments are 0. The filter limits the trim to records of
                // the same history type.
                await base.InsertAndDeleteAsync(new JobDataHistory() {
                    HistoryType = jobDataHistoryType,
                    CassetteSeqNo = 0,
                    JobSeqNo = 0,
                    JobID = jobData.JobID,
                    JobDataJsonStr = jobData.ToJson()
                }, t => t.HistoryType == jobDataHistoryType, saveSum);
            });
        }


        /// <summary>
        /// 获取歷史記錄條數
        /// </summary>
        /// <param name="cassetteSeqNo"></param>
        /// <param name="jobSeqNo"></param>
        /// <returns></returns>
        public async Task<long> GetHistoryCount(ushort cassetteSeqNo, ushort jobSeqNo) {
            return await Task.Run(async () => {
                return await base.GetCountAsync(w => w.CassetteSeqNo == cassetteSeqNo && w.JobSeqNo == jobSeqNo);
            });
        }


        /// <summary>
        /// 分页査询
        /// </summary>
        /// <param name="receiveSendHistoryType"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public async Task<(List<JobDataHistory> resRecords, long resTotalRecordCount)> GetListAndCountAsync(JobDataHistoryType receiveSendHistoryType, int pageIndex) {
            // Pages hold ten records each, ordered by ascending Id.
            return await base.GetListAndCountAsync(t => t.HistoryType.Equals(receiveSendHistoryType), orderBy: orderBy => orderBy.OrderBy(r => r.Id), pageIndex: pageIndex, pageSize: 10);
        }

        /// <summary>
        /// 根据指定的保存条数删除多余的历史记录
        /// </summary>
        /// <param name="receiveSendHistoryType"></param>
        /// <param name="svSum"></param>
        /// <returns></returns>
        public async Task DeleteAsyncByConfig(JobDataHistoryType receiveSendHistoryType, int svSum) {
            await base.DeleteAsyncByConfig(t => t.HistoryType.Equals(receiveSendHistoryType), svSum);
        }
    }
}
