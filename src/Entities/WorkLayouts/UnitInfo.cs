using System.Linq;

namespace Garretor.CIM.Entities.WorkLayouts;

/// <summary>
/// 串口通讯 Job Data根结构
/// </summary>
/// <typeparam name="TJobData"></typeparam>
public class UnitInfo<TJobData> where TJobData : IJobDataBase
{
    /// <summary>
    /// 源结构体的顺序号
    /// </summary>
    public ushort UnitNo { get; set; }

    /// <summary>
    /// 源结构体的顺序号
    /// </summary>

    public ushort PortNo { get; set; }

    /// <summary>
    /// 源结构体的顺序号
    /// </summary>
    public ushort SlotNo { get; set; }

    /// <summary>
    /// 源结构体的顺序号
    /// </summary>
    public string UnitID { get; set; }

    /// <summary>
    /// Unit Name
    /// </summary>
    public string UnitName { get; set; }

    /// <summary>
    /// 串口通讯Job Data结构
    /// </summary>
    public JobDataInfo<TJobData>[] JobDataInfos { get; set; }

    public override int GetHashCode()
    {
        // Equal units share their UnitID, so they hash alike.
        return UnitID?.GetHashCode() ?? 0;
    }

    /// <summary>
    /// Units are equal when UnitID matches and both JobDataInfos arrays are null or equal element
    /// by element in order.
    /// </summary>
    public override bool Equals(object obj)
    {
        var other = obj as UnitInfo<TJobData>;
        if (other is null)
            return false;

        if (UnitID != other.UnitID)
            return false;

        // SequenceEqual calls JobDataInfo.Equals, so element order matters.
        if (JobDataInfos is not null && other.JobDataInfos is not null && !JobDataInfos.SequenceEqual(other.JobDataInfos))
            return false;
        else if ((JobDataInfos is null && other.JobDataInfos is not null))
            return false;
        else if (JobDataInfos is not null && other.JobDataInfos is null)
            return false;

        return true;
    }
}
