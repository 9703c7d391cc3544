namespace Garretor.CIM.Entities.MaterialChanges;

/// <summary>
/// 物料使用信息
/// </summary>
public interface IMaterialUsing
{
    /// <summary>
    /// 物料位置编号PN
    /// </summary>
    ushort PositionNumber { get; set; }
}
