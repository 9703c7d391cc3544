namespace Garretor.CIM.Entities.WorkLayouts;

/// <summary>
/// job状态
/// </summary>
public enum JobDataStatus
{
    /// <summary>
    /// 无数据
    /// </summary>
    Empty,

    /// <summary>
    /// 只有Prod
    /// </summary>
    ProdlOnly,

    /// <summary>
    /// 只有Data
    /// </summary>
    DataOnly,

    /// <summary>
    /// 都有
    /// </summary>
    Both,
}
