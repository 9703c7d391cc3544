/*
 * Generic result holder pairing a JobDataReturnType code with the job's typed output.
 */
using Garretor.CIM.ComEnums;

namespace Garretor.CIM.Managers.LinkSignals
{
    public class JobDataReturn<TJobData>
    {
        // 成功/失敗
        public JobDataReturnType ReturnCode { get; set; }
        // 作業の戻り値
        public TJobData JobData { get; set; }
    }
}
