/*
 * Pairs a FuncReturnType code with the job's typed output; an unset code defaults to Fail (zero).
 */
using System.Xml.Serialization;
using Garretor.CIM.Entities.WorkLayouts.Enums;

namespace Garretor.CIM.Entities.WorkLayouts
{
    public class FuncJobDataReturn<TJobData>
    {
        // 成功/賠償失敗/非賠償失敗
        public FuncReturnType ReturnCode { get; set; }
        // 作業の戻り値
        public TJobData JobData { get; set; }
    }
}
