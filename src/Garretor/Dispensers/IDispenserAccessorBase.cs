/*
 * Declares what a dispenser accessor must offer for one job-data type: the operation mode and
 * current operator, alarms and T1/T2 timeouts, forcing or clearing link signals, and reading,
 * writing or moving job data held in units.
 */
using Garretor.CIM.Entities.MaterialChanges;
using Garretor.CIM.Entities.WorkLayouts;
using Newtonsoft.Json.Linq;

namespace Garretor.Dispensers
{
    public interface IDispenserAccessorBase<TJobData> where TJobData : IJobDataBase
    {
        bool GetOperationMode();
        string GetCurrentOperatorId();
        void WorkLayoutDataOnlyAlarm(JobDataInfo<TJobData> jobDataInfo);
        /// <summary>
        /// On is the requested force state; upstream and downstream clearing are separate calls.
        /// </summary>
        void SignalForceOutput(bool On);
        void UpStreamSignalForceClear();
        void DownStreamSignalForceClear();
        void T1TimeOut(string EventName);
        void T2TimeOut(string EventName);

        UnitInfo<TJobData>[] GetCurrentUnitInfos();
        JobDataInfo<TJobData> GetJobDataInfo(JobDataInfo<TJobData> jobDataInfo);
        bool SetJobDataInfo(JobDataInfo<TJobData> jobDataInfo);
        bool MoveJobDataInfo(JobDataInfo<TJobData> primaryJobDataInfo, JobDataInfo<TJobData> targetJobDataInfo);
    }
}
