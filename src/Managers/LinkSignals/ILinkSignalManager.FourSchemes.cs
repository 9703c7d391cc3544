/*
 * Declares a link signal manager that sits between an upstream and a downstream neighbour, using
 * four enum bit schemes: the signals read and written on the upstream link, and the signals read
 * and written on the downstream link. Each scheme has its own change event. Reads return
 * ExecuteResult<bool> and writes return ExecuteResult.
 */
using Garretor.CIM.Entities.LinkSignals.Enums;
using Garretor.Comms.Accessors;
using System;

namespace Garretor.CIM.Managers.LinkSignals
{
    /// <summary>
    /// Each bit-scheme parameter must be an enum with a parameterless constructor, while TJobData
    /// has no constraint here.
    /// </summary>
    public interface ILinkSignalManager<
        TUpstreamUpStreamSignalBitScheme,
        TUpstreamDownstreamSignalBitScheme,
        TDownstreamUpStreamSignalBitScheme,
        TDownstreamDownstreamSignalBitScheme,
        TJobData>
        where TUpstreamUpStreamSignalBitScheme : Enum, new()
        where TUpstreamDownstreamSignalBitScheme : Enum, new()
        where TDownstreamUpStreamSignalBitScheme : Enum, new()
        where TDownstreamDownstreamSignalBitScheme : Enum, new()
    {
        // 上游联机信号变化事件
        event EventHandler<LinkSignalChangedEventAgrs<TUpstreamUpStreamSignalBitScheme>> UpstreamUpStreamSignalChanged;
        event EventHandler<LinkSignalChangedEventAgrs<TUpstreamDownstreamSignalBitScheme>> UpstreamDownstreamSignalChanged;
        event EventHandler<LinkSignalChangedEventAgrs<TDownstreamUpStreamSignalBitScheme>> DownstreamUpStreamSignalChanged;
        event EventHandler<LinkSignalChangedEventAgrs<TDownstreamDownstreamSignalBitScheme>> DownstreamDownstreamSignalChanged;
        LinkSignalConfig LinkSignalConfig { get; }

        LinkSignalType Identity { get; set; }
        bool IsVisible { get; set; }
        bool IsForceOutput { get; set; }

        #region 接口方法
        /// <summary>
        /// The upstream link's upstream-direction bits have only a getter, so this side can read
        /// them but never set them.
        /// </summary>
        ExecuteResult<bool> UpstreamLink_UpstreamSignalGet(TUpstreamUpStreamSignalBitScheme bitScheme);
        #endregion

        /// <summary>
        /// On the upstream link this side drives the downstream-direction bits, which is why they
        /// have a setter as well as a getter.
        /// </summary>
        ExecuteResult UpstreamLink_DownstreamSignalSet(TUpstreamDownstreamSignalBitScheme bitScheme, bool value);
        ExecuteResult<bool> UpstreamLink_DownstreamSignalGet(TUpstreamDownstreamSignalBitScheme bitScheme);

        ExecuteResult<bool> DownstreamLink_DownstreamSignalGet(TDownstreamDownstreamSignalBitScheme bitScheme);
        /// <summary>
        /// On the downstream link the roles swap: the upstream-direction bits have a setter, and
        /// the downstream-direction bits can only be read.
        /// </summary>
        ExecuteResult DownstreamLink_UpstreamSignalSet(TDownstreamUpStreamSignalBitScheme bitScheme, bool value);
        ExecuteResult<bool> DownstreamLink_UpstreamSignalGet(TDownstreamUpStreamSignalBitScheme bitScheme);

        /// <summary>
        /// These force-output members have the same signatures as those on the dispenser accessor.
        /// </summary>
        void SignalForceOutput(bool On);
        void UpStreamSignalForceClear();
        void DownStreamSignalForceClear();
    }
}
