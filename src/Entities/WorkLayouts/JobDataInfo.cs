using System.Collections.Generic;
using Garretor.CIM.Entities.WorkLayouts.Enums;

namespace Garretor.CIM.Entities.WorkLayouts;

/// <summary>
/// 串口通讯 Job Data根结构
/// </summary>
/// <typeparam name="TJobData"></typeparam>
public class JobDataInfo<TJobData> where TJobData : IJobDataBase
{
    /// <summary>
    /// CIM_Transferring的二进制格式
    /// </summary>
    public KeyValuePair<int, string> RemoveByReasonFlag { get; set; }
    /// <summary>
    /// CIM_Transferring的16进制格式
    /// </summary>
    public KeyValuePair<int, string> RemoveByReasonCode { get; set; }

    /// <summary>
    /// 源结构体的顺序号
    /// </summary>
    public ushort UnitNo { get; set; } = 0;

    /// <summary>
    /// 源结构体的顺序号
    /// </summary>
    public ushort PortNo { get; set; } = 0;

    /// <summary>
    /// 源结构体的顺序号
    /// </summary>
    public ushort SlotNo { get; set; } = 0;

    /// <summary>
    /// 源结构体的顺序号
    /// </summary>
    public string UnitID { get; set; } = string.Empty;

    /// <summary>
    /// Transport Result
    /// </summary>
    public int CellIndex { get; set; } = 0;

    /// <summary>
    /// Transport Result
    /// </summary>
    public string CellID { get; set; } = string.Empty;

    /// <summary>
    /// 上报Job Data时是否有检测到Panel
    /// </summary>
    public bool HadPanel { get; set; } = false;

    /// <summary>
    /// Job Status
    /// </summary>
    public JobDataStatus JobDataStatus
    {
        // Derived from HadPanel and whether JobData has a non-blank JobID; a null JobData counts
        // as having no JobID.
        get
        {
            if (HadPanel == false && string.IsNullOrWhiteSpace(JobData?.JobID))
                return JobDataStatus.Empty;
            if (HadPanel && string.IsNullOrWhiteSpace(JobData?.JobID))
                return JobDataStatus.ProdlOnly;
            if (HadPanel == false && !string.IsNullOrWhiteSpace(JobData?.JobID))
                return JobDataStatus.DataOnly;
            if (HadPanel && !string.IsNullOrWhiteSpace(JobData?.JobID))
                return JobDataStatus.Both;
            else
                return JobDataStatus.Empty;
        }
    }

    public TJobData JobData { get; set; }

    /// <summary>
    /// Equality compares only the derived status and JobData; unit, port, slot and cell fields are
    /// ignored.
    /// </summary>
    public override bool Equals(object obj)
    {
        var other = obj as JobDataInfo<TJobData>;
        if (other is null)
            return false;

        if (JobDataStatus != other.JobDataStatus)
            return false;

        if (!Equals(JobData, other.JobData))
            return false;

        return true;
    }
    public override int GetHashCode()
    {
        // Hashes the same fields that Equals compares, so equal instances hash alike.
        return HashCode.Combine(JobDataStatus, JobData);
    }
}
