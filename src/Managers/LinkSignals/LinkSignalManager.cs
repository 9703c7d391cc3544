/*
 * Keeps link signals with the upstream and downstream machines in step through a periodic timer.
 * On each tick, the two outgoing bit arrays are written to the device first, and then up to four
 * incoming arrays are read back. The public getters and setters touch only these cached arrays. A
 * set value reaches the device on the next tick, and a get returns the last successful read. When
 * IsVisible is on, each read also raises one event per scheme member for the link matching
 * Identity. The host's start and stop calls switch the polling on and off.
 */
using Garretor.Comms.Communicators;
using Garretor.CIM.Entities.LinkSignals.Enums;
using System;
using System.Threading;
using System.Threading.Tasks;
using Garretor.CIM.Entities.WorkLayouts;
using Garretor.Dispensers;
using Microsoft.Extensions.Hosting;
using Garretor.Logging;
using Microsoft.Extensions.Logging;
using System.Timers;
using Garretor.Comms.Accessors;
using System.Linq;

namespace Garretor.CIM.Managers.LinkSignals
{
    public class LinkSignalManager<TAddress, TUpstreamSignalBitScheme, TDownstreamSignalBitScheme, TJobData> :
        ILinkSignalManager<TUpstreamSignalBitScheme, TDownstreamSignalBitScheme, TJobData>, IHostedService
        where TUpstreamSignalBitScheme : Enum, new()
        where TDownstreamSignalBitScheme : Enum, new()
        where TJobData : IJobDataBase
    {
        private readonly ILogger logger;
        private readonly LinkSignalAddressesPacket<TAddress> _linkSignalAddressesPacket;
        private readonly LinkSignalConfig _linkSignalConfig;
        private readonly ICommunicator<TAddress> _communicator;
        private readonly IDispenserAccessorBase<TJobData> _baseDispenserAccessor;
        /// <summary>
        /// Ticks every RefreshGetCycle; one tick runs a full set-then-get pass.
        /// </summary>
        private readonly ISingleExecutionTimer _refreshTimer;
        /// <summary>
        /// 上游发出信号位
        /// </summary>
        private TUpstreamSignalBitScheme[] _upstreamSignalBitSchemes;

        /// <summary>
        /// 下游发出信号位
        /// </summary>
        private TDownstreamSignalBitScheme[] _downstreamSignalBitSchemes;

        /// <summary>
        /// Raised for every upstream scheme member on each successful read while visible, not only
        /// when a bit changes.
        /// </summary>
        public event EventHandler<LinkSignalChangedEventAgrs<TUpstreamSignalBitScheme>> UpstreamSignalChanged;
        public event EventHandler<LinkSignalChangedEventAgrs<TDownstreamSignalBitScheme>> DownstreamSignalChanged;

        //获取到信号
        private readonly int _sigCount;

        /// <summary>
        /// Each of these get arrays is replaced by the communicator's result array on a successful
        /// read, so its length then follows that result. After a failed read the previous values
        /// stay in place.
        /// </summary>
        private bool[] _upstreamLink_UpstreamGetSignals;
        private bool[] _upstreamLink_DownstreamGetSignals;
        private bool[] _downstreamLink_UpstreamGetSignals;
        private bool[] _downstreamLink_DownstreamGetSignals;

        //待设置信号
        private bool[] _upstreamLink_DownstreamSetSignals;
        /// <summary>
        /// Filled only by the setter methods. The whole array is written out on each tick, whether
        /// or not any bit changed.
        /// </summary>
        private bool[] _downstreamLink_UpstreamSetSignals;

        public LinkSignalConfig LinkSignalConfig => _linkSignalConfig;

        /// <summary>
        /// 上下游车机模式
        /// </summary>
        public LinkSignalType Identity { get; set; } = LinkSignalType.DownstreamInline;

        /// <summary>
        /// 联机信息是否需要显示
        /// </summary>
        public bool IsVisible { get; set; } = false;

        /// <summary>
        /// 强制开启输出
        /// </summary>
        public bool IsForceOutput { get; set; } = false;

        #region Construct
        /// <summary>
        /// Nothing polls the device until the host calls StartAsync.
        /// </summary>
        public LinkSignalManager(
            LinkSignalAddressesPacket<TAddress> linkSignalAddressesPacket,
            LinkSignalConfig linkSignalConfig,
            ICommunicator<TAddress> communicator,
            IDispenserAccessorBase<TJobData> baseDispenserAccessor)
        {
            logger = LoggerFactory.Instance.CreateLogger<LinkSignalManager<
                TAddress, TUpstreamSignalBitScheme,
                TDownstreamSignalBitScheme, TJobData>>();

            this._linkSignalAddressesPacket = linkSignalAddressesPacket;
            this._linkSignalConfig = linkSignalConfig;
            this._communicator = communicator;
            this._baseDispenserAccessor = baseDispenserAccessor;

            // Must be set before the arrays below, which are all sized by it.
            _sigCount = _linkSignalConfig.SignalCount;

            // Each scheme member's numeric value is used directly as an array index. Every value
            // must therefore be below SignalCount: with 32, a member valued 31 is the last that
            // works, and 32 throws on access.
            _downstreamSignalBitSchemes =
                Enum.GetValues(typeof(TDownstreamSignalBitScheme)) as TDownstreamSignalBitScheme[];
            _upstreamSignalBitSchemes =
                Enum.GetValues(typeof(TUpstreamSignalBitScheme)) as TUpstreamSignalBitScheme[];

            _upstreamLink_UpstreamGetSignals = new bool[_sigCount];
            _upstreamLink_DownstreamGetSignals = new bool[_sigCount];

            _downstreamLink_UpstreamGetSignals = new bool[_sigCount];
            _downstreamLink_DownstreamGetSignals = new bool[_sigCount];

            _upstreamLink_DownstreamSetSignals = new bool[_sigCount];
            _downstreamLink_UpstreamSetSignals = new bool[_sigCount];

            //定时器2
            _refreshTimer = new SingleExecutionTimer(
                _linkSignalConfig.RefreshGetCycle);
            // Enabled stays false here, so no tick fires before StartAsync.
            _refreshTimer.Enabled = false;
            // Set runs before get, so values queued by the setters go out before the new reads are
            // taken.
            _refreshTimer.Elapsed += (sender, e) =>
            {
                SetTimer_Elapsed(this, null);
                GetTimer_Elapsed(this, null);
            };

        }
        #endregion

        #region Function
        /// <summary>
        /// Both reads on a link run only when that link's show switch is on. A single try covers
        /// all four reads, so an exception on one read skips the reads after it for this tick.
        /// </summary>
        private void GetTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                //--------获取联机状态
                //上游联机
                if (_linkSignalConfig.UpstreamInlineShow)
                {

                    //上位机 -> 当前机台 上游信号(IT)
                    var upstreamLink_UpstreamSignalGetResult = _communicator.GetSignals(
                        (TAddress)_linkSignalAddressesPacket.UpstreamLink_UpstreamSignalGet.DataInput
                        , _sigCount, false);

                    // A non-success code leaves the cached array untouched and raises no events.
                    if (upstreamLink_UpstreamSignalGetResult.Code == ExecuteCode.Success)
                    {
                        _upstreamLink_UpstreamGetSignals = upstreamLink_UpstreamSignalGetResult.Result;
                        if (IsVisible && Identity == LinkSignalType.UpstreamInline)
                        {
                            // Events use the freshly returned array, indexed by each member's
                            // value.
                            for (int i = 0; i < _upstreamSignalBitSchemes.Length; i++)
                            {
                                // The unboxing cast only works when the enum's underlying type is
                                // ushort; any other type throws InvalidCastException, which ends
                                // this tick's reads.
                                ushort schemeIndex = (ushort)(object)_upstreamSignalBitSchemes[i];
                                bool signal = upstreamLink_UpstreamSignalGetResult.Result[schemeIndex];
                                var bitScheme = _upstreamSignalBitSchemes[i];
                                UpstreamSignalChanged?.Invoke(this, new LinkSignalChangedEventAgrs<TUpstreamSignalBitScheme>(bitScheme, signal));
                            }
                        }

                        if (_linkSignalConfig.LinkSignalLog)
                        {
                            // Writes the bits as a comma-separated list of True/False values.
                            logger.LogTrace("读取上游联机 上游信号位: " + string.Join(",", upstreamLink_UpstreamSignalGetResult.Result));
                        }
                    }

                    //当前机台 -> 上位机 下游信号(OT)
                    var upstreamLink_DownstreamSignalGetResult = _communicator.GetSignals(
                        (TAddress)_linkSignalAddressesPacket.UpstreamLink_DownstreamSignalGet.DataInput
                        , _sigCount, false);

                    if (upstreamLink_DownstreamSignalGetResult.Code == ExecuteCode.Success)
                    {
                        _upstreamLink_DownstreamGetSignals = upstreamLink_DownstreamSignalGetResult.Result;
                        if (IsVisible && Identity == LinkSignalType.UpstreamInline)
                        {
                            for (int i = 0; i < _downstreamSignalBitSchemes.Length; i++)
                            {
                                ushort schemeIndex = (ushort)(object)_downstreamSignalBitSchemes[i];
                                bool signal = upstreamLink_DownstreamSignalGetResult.Result[schemeIndex];
                                var bitScheme = _downstreamSignalBitSchemes[i];
                                DownstreamSignalChanged?.Invoke(this, new LinkSignalChangedEventAgrs<TDownstreamSignalBitScheme>(bitScheme, signal));
                            }
                        }

                        if (_linkSignalConfig.LinkSignalLog)
                        {
                            logger.LogTrace("读取上游联机 下游信号位: " + string.Join(",", upstreamLink_DownstreamSignalGetResult.Result));
                        }
                    }
                }

                //下游联机
                if (_linkSignalConfig.DownstreamInlineShow)
                {
                    //上游联机 上游信号(IT)
                    var downstreamLink_UpstreamSignalGetResult = _communicator.GetSignals(
                        (TAddress)_linkSignalAddressesPacket.DownstreamLink_UpstreamSignalGet.DataInput
                        , _sigCount, false);

                    // A downstream-link read feeds the events only when Identity is
                    // DownstreamInline.
                    if (downstreamLink_UpstreamSignalGetResult.Code == ExecuteCode.Success)
                    {
                        _downstreamLink_UpstreamGetSignals = downstreamLink_UpstreamSignalGetResult.Result;
                        if (IsVisible && Identity == LinkSignalType.DownstreamInline)
                        {
                            for (int i = 0; i < _upstreamSignalBitSchemes.Length; i++)
                            {
                                ushort schemeIndex = (ushort)(object)_upstreamSignalBitSchemes[i];
                                bool signal = downstreamLink_UpstreamSignalGetResult.Result[schemeIndex];
                                var bitScheme = _upstreamSignalBitSchemes[i];
                                UpstreamSignalChanged?.Invoke(this, new LinkSignalChangedEventAgrs<TUpstreamSignalBitScheme>(bitScheme, signal));
                            }
                        }

                        if (_linkSignalConfig.LinkSignalLog)
                        {
                            logger.LogTrace("读取下游联机 上游信号位: " + string.Join(",", downstreamLink_UpstreamSignalGetResult.Result));
                        }
                    }

                    //当前机台 -> 下游 下游信号(OT)
                    var downstreamLink_DownstreamSignalGetResult = _communicator.GetSignals(
                        (TAddress)_linkSignalAddressesPacket.DownstreamLink_DownstreamSignalGet.DataInput
                        , _sigCount, false);

                    if (downstreamLink_DownstreamSignalGetResult.Code == ExecuteCode.Success)
                    {
                        _downstreamLink_DownstreamGetSignals = downstreamLink_DownstreamSignalGetResult.Result;
                        if (IsVisible && Identity == LinkSignalType.DownstreamInline)
                        {
                            for (int i = 0; i < _downstreamSignalBitSchemes.Length; i++)
                            {
                                ushort schemeIndex = (ushort)(object)_downstreamSignalBitSchemes[i];
                                bool signal = downstreamLink_DownstreamSignalGetResult.Result[schemeIndex];
                                var bitScheme = _downstreamSignalBitSchemes[i];
                                DownstreamSignalChanged?.Invoke(this, new LinkSignalChangedEventAgrs<TDownstreamSignalBitScheme>(bitScheme, signal));
                            }
                        }

                        if (_linkSignalConfig.LinkSignalLog)
                        {
                            logger.LogTrace("读取下游联机 下游信号位: " + string.Join(",", downstreamLink_DownstreamSignalGetResult.Result));
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                logger.LogError(ex, "读取联机信号失败");
            }
        }

        /// <summary>
        /// Each enabled link gets its whole set array written on every tick. The return of
        /// SetSignalsForce is not checked, so only a thrown exception is logged. If the upstream
        /// write throws, the downstream write is skipped for that tick.
        /// </summary>
        private void SetTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                //--------设置联机状态

                //上游联机
                if (_linkSignalConfig.UpstreamInlineShow)
                {
                    //当前机台 -> 上位机 下游信号(OT)
                    _communicator.SetSignalsForce(
                       (TAddress)_linkSignalAddressesPacket.UpstreamLink_DownstreamSignalSet.DataInput
                       , _upstreamLink_DownstreamSetSignals, false);
                    if (_linkSignalConfig.LinkSignalLog)
                    {
                        logger.LogTrace("设置上游联机 下游信号位: " + string.Join(",", _upstreamLink_DownstreamSetSignals));
                    }
                }

                //下游联机
                if (_linkSignalConfig.DownstreamInlineShow)
                {
                    //当前机台 -> 下游 上游信号(IT)
                    _communicator.SetSignalsForce(
                        (TAddress)_linkSignalAddressesPacket.DownstreamLink_UpstreamSignalSet.DataInput
                        , _downstreamLink_UpstreamSetSignals, false);
                    if (_linkSignalConfig.LinkSignalLog)
                    {
                        logger.LogTrace("设置下游联机 上游信号位: " + string.Join(",", _downstreamLink_UpstreamSetSignals));
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "设置联机信号失败");
            }
        }
        #endregion

        #region Construct
        /// <summary>
        /// 上游<-当前机台 上游联机状态
        /// </summary>
        public ExecuteResult<bool> UpstreamLink_UpstreamSignalGet(TUpstreamSignalBitScheme bitScheme)
        {
            // Always reports Success with the cached bit. A member value outside the array throws
            // instead of returning a failure code.
            return new ExecuteResult<bool>(ExecuteCode.Success, _upstreamLink_UpstreamGetSignals[(ushort)(object)bitScheme]);
        }

        /// <summary>
        /// 上游<-当前机台 下游联机状态
        /// </summary>
        public ExecuteResult UpstreamLink_DownstreamSignalSet(TDownstreamSignalBitScheme bitScheme, bool value)
        {
            if (_linkSignalConfig.LinkSignalLog)
            {
                logger.LogTrace($"设置上游联机 下游信号位: {bitScheme.ToString()}:{value}");
            }
            // Only cached here; it is sent on the next tick, and only if UpstreamInlineShow is on.
            _upstreamLink_DownstreamSetSignals[(ushort)(object)bitScheme] = value;
            return new ExecuteResult(ExecuteCode.Success);
        }

        /// <summary>
        /// 当前机台<-上游联机下游状态
        /// </summary>
        public ExecuteResult<bool> UpstreamLink_DownstreamSignalGet(TDownstreamSignalBitScheme bitScheme)
        {
            return new ExecuteResult<bool>(ExecuteCode.Success, _upstreamLink_DownstreamGetSignals[(ushort)(object)bitScheme]);
        }

        /// <summary>
        /// 当前机台<-下游联机下游联机状状态
        /// </summary>
        public ExecuteResult<bool> DownstreamLink_DownstreamSignalGet(TDownstreamSignalBitScheme bitScheme)
        {
            return new ExecuteResult<bool>(ExecuteCode.Success, _downstreamLink_DownstreamGetSignals[(ushort)(object)bitScheme]);
        }

        /// <summary>
        /// 下游<-当前机台 上游联机状态
        /// </summary>
        public ExecuteResult DownstreamLink_UpstreamSignalSet(TUpstreamSignalBitScheme bitScheme, bool value)
        {
            if (_linkSignalConfig.LinkSignalLog)
            {
                logger.LogTrace($"设置下游联机 上游信号位: {bitScheme.ToString()}:{value}");
            }
            // Only cached here; it is sent on the next tick, and only if DownstreamInlineShow is
            // on.
            _downstreamLink_UpstreamSetSignals[(ushort)(object)bitScheme] = value;
            return new ExecuteResult(ExecuteCode.Success);
        }

        /// <summary>
        /// 当前机台<-下游联机上游状态
        /// </summary>
        public ExecuteResult<bool> DownstreamLink_UpstreamSignalGet(TUpstreamSignalBitScheme bitScheme)
        {
            return new ExecuteResult<bool>(ExecuteCode.Success, _downstreamLink_UpstreamGetSignals[(ushort)(object)bitScheme]);
        }

        /// <summary>
        /// Polling starts here; the first tick comes after one refresh cycle.
        /// </summary>
        async Task IHostedService.StartAsync(CancellationToken cancellationToken)
        {
            _refreshTimer.Enabled = true;
            _refreshTimer.Start();
            await Task.CompletedTask;
        }

        async Task IHostedService.StopAsync(CancellationToken cancellationToken)
        {
            // Stopping leaves the cached arrays as they are, so the getters keep returning the
            // last values read.
            _refreshTimer.Stop();
            _refreshTimer.Enabled = false;
            await Task.CompletedTask;
        }
        #endregion

        #region 信号测试专用
        public void SignalForceOutput(bool On)
        {
            // Passes straight to the dispenser accessor; this manager's own arrays and timer are
            // not touched.
            _baseDispenserAccessor.SignalForceOutput(On);
        }

        public void UpStreamSignalForceClear()
        {
            _baseDispenserAccessor.UpStreamSignalForceClear();
        }

        public void DownStreamSignalForceClear()
        {
            // With a null accessor this call does nothing, while the two calls above would throw.
            _baseDispenserAccessor?.DownStreamSignalForceClear();
        }
        #endregion
    }
}
