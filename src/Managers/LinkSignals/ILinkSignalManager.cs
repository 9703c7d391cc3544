using Garretor.CIM.Entities.LinkSignals.Enums;
using Garretor.Comms.Accessors;
using System;

namespace Garretor.CIM.Managers.LinkSignals;

/// <summary>
/// 联机信号管理器接口
/// </summary>
/// <typeparam name="TUpstreamSignalBitScheme"></typeparam>
/// <typeparam name="TDownstreamSignalBitScheme"></typeparam>
/// <typeparam name="TJobData"></typeparam>
public interface ILinkSignalManager<TUpstreamSignalBitScheme, TDownstreamSignalBitScheme, TJobData>
    where TUpstreamSignalBitScheme : Enum, new()
    where TDownstreamSignalBitScheme : Enum, new()
{
    /// <summary>
    /// 上游侧联机信号发生了变化
    /// </summary>
    event EventHandler<LinkSignalChangedEventAgrs<TUpstreamSignalBitScheme>> UpstreamSignalChanged;
    /// <summary>
    /// 下游侧联机信号发生了变化
    /// </summary>
    event EventHandler<LinkSignalChangedEventAgrs<TDownstreamSignalBitScheme>> DownstreamSignalChanged;
    /// <summary>
    /// 联机信号配置
    /// </summary>
    LinkSignalConfig LinkSignalConfig { get; }
    /// <summary>
    ///  联机信号管理器标识
    /// </summary>
    LinkSignalType Identity { get; set; }
    /// <summary>
    /// 是否显示
    /// </summary>
    bool IsVisible { get; set; }
    /// <summary>
    /// 是否强制输出
    /// </summary>
    bool IsForceOutput { get; set; }

    /// <summary>
    /// 上游侧获取上游侧联机信号
    /// </summary>
    ExecuteResult<bool> UpstreamLink_UpstreamSignalGet(TUpstreamSignalBitScheme bitScheme);
    /// <summary>
    /// 上游侧向下游侧设置下游侧联机信号
    /// </summary>
    ExecuteResult UpstreamLink_DownstreamSignalSet(TDownstreamSignalBitScheme bitScheme, bool value);
    /// <summary>
    /// 上游侧获取下游侧联机信号
    /// </summary>
    ExecuteResult<bool> UpstreamLink_DownstreamSignalGet(TDownstreamSignalBitScheme bitScheme);
    /// <summary>
    /// 下游侧获取下游侧联机信号
    /// </summary>
    ExecuteResult<bool> DownstreamLink_DownstreamSignalGet(TDownstreamSignalBitScheme bitScheme);
    /// <summary>
    /// 下游侧向上游侧设置上游侧联机信号
    /// </summary>
    ExecuteResult DownstreamLink_UpstreamSignalSet(TUpstreamSignalBitScheme bitScheme, bool value);
    /// <summary>
    /// 下游侧获取上游侧联机信号
    /// </summary>
    ExecuteResult<bool> DownstreamLink_UpstreamSignalGet(TUpstreamSignalBitScheme bitScheme);
    /// <summary>
    /// 强制输出
    /// </summary>
    void SignalForceOutput(bool On);
    /// <summary>
    /// 清理强制输出标识
    /// </summary>
    void UpStreamSignalForceClear();
    /// <summary>
    /// 清理强制输出标识
    /// </summary>
    void DownStreamSignalForceClear();
}
