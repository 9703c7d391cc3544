using Garretor.CIM.Entities.WorkLayouts.Enums;
using Garretor.Entities;

namespace Garretor.CIM.Entities.WorkLayouts;

/// <summary>
/// Job Data 操作历史表
/// ex.开工上报; 完工上报; 超声波扫描; 产品出货批次创建等
/// </summary>
public class JobDataHistory : Entity
{
    /// <summary>
    /// 设备上报类型
    /// </summary>
    public JobDataHistoryType HistoryType { get; set; }

    /// <summary>
    /// Cassette No.1 ~ 4
    /// </summary>
    public ushort CassetteSeqNo { get; set; }

    /// <summary>
    /// Job No.1 ~ 25
    /// </summary>
    public ushort JobSeqNo { get; set; }

    /// <summary>
    /// PanelID
    /// </summary>
    public string JobID { get; set; }

    /// <summary>
    /// Others
    /// </summary>
    public string Reserved01 { get; set; }

    /// <summary>
    /// Others
    /// </summary>
    public string Reserved02 { get; set; }

    /// <summary>
    /// Others
    /// </summary>
    public string Reserved03 { get; set; }

    /// <summary>
    /// Others
    /// </summary>
    public string Reserved04 { get; set; }

    /// <summary>
    /// Others
    /// </summary>
    public string Reserved05 { get; set; }

    /// <summary>
    /// 序列化的WorkLayout.Job.Data
    /// </summary>
    public string JobDataJsonStr { get; set; }
}
