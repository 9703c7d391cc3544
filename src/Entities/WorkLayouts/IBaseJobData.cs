namespace Garretor.CIM.Entities.WorkLayouts
{
    /// <summary>
    /// 基础JobData接口类
    /// </summary>
    public interface IBaseJobData : IJobDataBase
    {
        /// <summary>
        /// JobID项
        /// </summary>
        string JobID { get; set; }
    }
}
