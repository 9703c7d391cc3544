using Garretor.CIM.Entities.WorkLayouts;

namespace Garretor.CIM.Managers.WorkLayouts {
    /// <summary>
    /// 工单数据发生变化的事件所需传递的数据
    /// </summary>
    /// <typeparam name="TJobData">工单数据的实现类</typeparam>
    public class JobDataChangedEventArgs<TJobData> where TJobData : IJobDataBase {
        /// <summary>
        /// 工单数据发生变化的线体的信息
        /// </summary>
        public UnitInfo<TJobData> UnitInfo { get; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="unitInfo">工单数据发生变化的线体的信息</param>
        public JobDataChangedEventArgs(UnitInfo<TJobData> unitInfo) {
            // unitInfo is stored as given, without a null check. Handlers must allow for a null
            // UnitInfo.
            UnitInfo = unitInfo;
        }
    }
}
