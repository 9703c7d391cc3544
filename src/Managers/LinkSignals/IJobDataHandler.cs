using Garretor.Comms.Accessors;

namespace Garretor.CIM.Managers.LinkSignals;
/// <summary>
/// 工位作业数据读写器
/// </summary>
/// <typeparam name="TAddress"></typeparam>
/// <typeparam name="TJobDataReturn"></typeparam>
public interface IJobDataHandler<TAddress, TJobDataReturn>
{
    /// <summary>
    /// Reads job data at the given address and returns it wrapped in an ExecuteResult rather than
    /// as a bare value.
    /// </summary>
    ExecuteResult<TJobDataReturn> GetJobData(TAddress address);
}
