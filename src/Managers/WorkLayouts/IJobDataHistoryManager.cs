/*
 * Extends the generic history manager with job-data records. It keeps the last job data, logs
 * receive and send entries by type, counts history for a cassette and job sequence pair, pages
 * records by type, and deletes by type with an int limit.
 */
using Garretor.CIM.Entities.WorkLayouts;
using Garretor.CIM.Entities.WorkLayouts.Enums;
using Garretor.CIM.Managers.HistoryManagers;
using System.Threading.Tasks;

namespace Garretor.CIM.Managers.WorkLayouts
{
    public interface IJobDataHistoryManager<TJobData> : IHistoryManager<JobDataHistory> where TJobData : IJobDataBase
    {
        TJobData LastJobData { get; set; }
        Task AddReceiveSendHistory(JobDataHistoryType jobDataHistoryType, TJobData jobData);
        Task<long> GetHistoryCount(ushort cassetteSeqNo, ushort jobSeqNo);
        /// <summary>
        /// Returns one page of records together with the total record count, so a single call gives
        /// callers both the rows and the total.
        /// </summary>
        Task<(System.Collections.Generic.List<JobDataHistory> resRecords, long resTotalRecordCount)> GetListAndCountAsync(JobDataHistoryType jobDataHistoryType, int pageIndex);
        Task DeleteAsyncByConfig(JobDataHistoryType jobDataHistoryType, int svSum);
    }
}
