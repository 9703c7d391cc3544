namespace Garretor.CIM.Entities.LinkSignals.Enums;
/// <summary>
/// 联机信号类型
/// </summary>
public enum LinkSignalType : ushort
{
    /// <summary>
    /// 下游侧联机信号
    /// </summary>
    DownstreamInline,
    /// <summary>
    /// 上游侧联机信号
    /// </summary>
    UpstreamInline
}
