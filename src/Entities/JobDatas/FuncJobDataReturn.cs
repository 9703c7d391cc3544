using Garretor.CIM.Entities.Enums;

namespace Garretor.CIM.Entities.JobDatas
{
    /// <summary>
    /// Job数据返回型
    /// </summary>
    /// <typeparam name="TJobData"></typeparam>
    public class FuncJobDataReturn<TJobData>
    {
        /// <summary>
        /// 基础返回值类型
        /// </summary>
        public BaseFuncReturnType ReturnCode { get; set; }

        /// <summary>
        /// JobData数据
        /// </summary>
        public TJobData JobData { get; set; }
    }
}
