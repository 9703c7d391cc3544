/*
 * Drives two link handshakes, an upstream link and a downstream link, by exchanging bool arrays
 * with a communicator on one repeating timer. The arrays are indexed by the numeric values of four
 * enum schemes. Each tick first writes the two locally held set arrays, then reads the four get
 * arrays, and config flags gate each side. A read replaces its cached array only on Success. When
 * IsVisible is on and Identity matches that side, the read also raises an event for every member
 * of the matching enum. Public Get methods answer from the caches, and Set methods only change the
 * cached set arrays, which go out on the next tick. Hosted-service start and stop control the
 * timer.
 */
using Garretor.CIM.Entities.LinkSignals.Enums;
using Garretor.CIM.Entities.WorkLayouts;
using Garretor.Comms.Communicators;
using Garretor.Dispensers;
using Garretor.Logging;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Garretor.Comms.Accessors;

namespace Garretor.CIM.Managers.LinkSignals
{
    public class LinkSignalManager<TAddress, TUpstreamUpStreamSignalBitScheme, TUpstreamDownstreamSignalBitScheme, TDownstreamUpStreamSignalBitScheme, TDownstreamDownstreamSignalBitScheme, TJobData> : ILinkSignalManager<TUpstreamUpStreamSignalBitScheme, TUpstreamDownstreamSignalBitScheme, TDownstreamUpStreamSignalBitScheme, TDownstreamDownstreamSignalBitScheme, TJobData>, IHostedService
        where TUpstreamUpStreamSignalBitScheme : Enum, new()
        where TUpstreamDownstreamSignalBitScheme : Enum, new()
        where TDownstreamUpStreamSignalBitScheme : Enum, new()
        where TDownstreamDownstreamSignalBitScheme : Enum, new()
        where TJobData : IJobDataBase
    {
        private readonly Microsoft.Extensions.Logging.ILogger logger = LoggerFactory.Instance.CreateLogger<LinkSignalManager<TAddress, TUpstreamUpStreamSignalBitScheme, TUpstreamDownstreamSignalBitScheme, TDownstreamUpStreamSignalBitScheme, TDownstreamDownstreamSignalBitScheme, TJobData>>();
        public event EventHandler<LinkSignalChangedEventAgrs<TUpstreamUpStreamSignalBitScheme>> UpstreamUpStreamSignalChanged;
        public event EventHandler<LinkSignalChangedEventAgrs<TUpstreamDownstreamSignalBitScheme>> UpstreamDownstreamSignalChanged;
        public event EventHandler<LinkSignalChangedEventAgrs<TDownstreamUpStreamSignalBitScheme>> DownstreamUpStreamSignalChanged;
        public event EventHandler<LinkSignalChangedEventAgrs<TDownstreamDownstreamSignalBitScheme>> DownstreamDownstreamSignalChanged;
        /// <summary>
        /// The DataInput of each address entry is cast to TAddress whenever it is used, on every
        /// tick.
        /// </summary>
        private readonly LinkSignalAddressesPacket<TAddress> _linkSignalAddressesPacket;
        public LinkSignalConfig LinkSignalConfig => _linkSignalConfig;
        private readonly LinkSignalConfig _linkSignalConfig;
        private readonly ICommunicator<TAddress> _communicator;
        private readonly IDispenserAccessorBase<TJobData> _baseDispenserAccessor;
        private readonly System.Timers.ISingleExecutionTimer _refreshTimer;
        /// <summary>
        /// 上游联机 上游位
        /// </summary>
        private TUpstreamUpStreamSignalBitScheme[] _upstreamUpSignalBitSchemes;
        /// <summary>
        /// 上游联机 下游位
        /// </summary>
        private TUpstreamDownstreamSignalBitScheme[] _upstreamDownSignalBitSchemes;
        /// <summary>
        /// 下游联机 上游位
        /// </summary>
        private TDownstreamUpStreamSignalBitScheme[] _downstreamUpSignalBitSchemes;
        /// <summary>
        /// 下游联机 下游位
        /// </summary>
        private TDownstreamDownstreamSignalBitScheme[] _downstreamDownSignalBitSchemes;
        /// <summary>
        /// 信号数量
        /// </summary>
        private readonly int _sigCount;

        #region 信号存储  可设置信号才提供设置值

        /// <summary>
        /// 上游联机 上游位
        /// </summary>
        private bool[] _upstreamLink_UpstreamGetSignals; 
        /// <summary>
        /// 上游联机 下游位
        /// </summary>
        private bool[] _upstreamLink_DownstreamGetSignals; 
        /// <summary>
        /// 下游联机 上游位
        /// </summary>
        private bool[] _downstreamLink_UpstreamGetSignals; 
        /// <summary>
        /// 下游联机 下游位
        /// </summary>
        private bool[] _downstreamLink_DownstreamGetSignals;

        /// <summary>
        /// 上游联机 下游位
        /// </summary>
        private bool[] _upstreamLink_DownstreamSetSignals;
        /// <summary>
        /// 下游联机 上游位
        /// </summary>
        private bool[] _downstreamLink_UpstreamSetSignals;

        #endregion


        /// <summary>
        /// 指示该虚拟流水线管理器是什么联机网关，下游或是上游
        /// </summary>
        public LinkSignalType Identity { get; set; } = LinkSignalType.DownstreamInline;

        /// <summary>
        /// IsVisible gates only the events. Reading, caching and logging go on whether or not it is
        /// set.
        /// </summary>
        public bool IsVisible { get; set; } = false;

        public bool IsForceOutput { get; set; } = false;

        public LinkSignalManager(LinkSignalAddressesPacket<TAddress> linkSignalAddressesPacket, LinkSignalConfig linkSignalConfig, ICommunicator<TAddress> communicator, IDispenserAccessorBase<TJobData> baseDispenserAccessor)
        {
            _linkSignalAddressesPacket = linkSignalAddressesPacket;
            _linkSignalConfig = linkSignalConfig;
            _communicator = communicator;
            _baseDispenserAccessor = baseDispenserAccessor;
            // _sigCount sizes all six arrays and is the count asked for on each read. Every enum
            // member's numeric value must be below it. For example, with SignalCount 16, members 0
            // to 15 work and a member valued 16 throws IndexOutOfRangeException wherever it is
            // used as an index.
            _sigCount = _linkSignalConfig.SignalCount;
            // Enum.GetValues returns an array of the enum type itself, so the as conversion yields
            // the typed array used to loop over members when raising events.
            _upstreamUpSignalBitSchemes = Enum.GetValues(typeof(TUpstreamUpStreamSignalBitScheme)) as TUpstreamUpStreamSignalBitScheme[];
            _upstreamDownSignalBitSchemes = Enum.GetValues(typeof(TUpstreamDownstreamSignalBitScheme)) as TUpstreamDownstreamSignalBitScheme[];
            _downstreamUpSignalBitSchemes = Enum.GetValues(typeof(TDownstreamUpStreamSignalBitScheme)) as TDownstreamUpStreamSignalBitScheme[];
            _downstreamDownSignalBitSchemes = Enum.GetValues(typeof(TDownstreamDownstreamSignalBitScheme)) as TDownstreamDownstreamSignalBitScheme[];

            #region 信号存储
            // The get arrays start all false, so every Get method returns false until the first
            // successful read of its array.
            _upstreamLink_UpstreamGetSignals = new bool[_sigCount];
            _upstreamLink_DownstreamGetSignals = new bool[_sigCount];
            _downstreamLink_UpstreamGetSignals = new bool[_sigCount];
            _downstreamLink_DownstreamGetSignals = new bool[_sigCount];

            // Each set array is written whole every tick, so any bit not yet set goes out as
            // false.
            _upstreamLink_DownstreamSetSignals = new bool[_sigCount];
            _downstreamLink_UpstreamSetSignals = new bool[_sigCount];
            #endregion


            // The timer stays disabled until StartAsync, so no communication happens before the
            // host starts the service.
            _refreshTimer = new SingleExecutionTimer(_linkSignalConfig.RefreshGetCycle);
            _refreshTimer.Enabled = false;
            _refreshTimer.Elapsed += (s, e) =>
            {
                // The write runs before the read on each tick, so a value set since the last tick
                // reaches the peer before the peer's bits are sampled. Each method catches its own
                // exceptions, so a failed write does not skip the reads.
                SetTimer_Elapsed(this, null);
                GetTimer_Elapsed(this, null);
            };
        }

        private void GetTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                #region 上游联机 信号读取
                if (_linkSignalConfig.UpstreamInlineShow)
                {
                    // The final false argument is passed straight to the communicator. The address
                    // is cast to TAddress, which throws InvalidCastException if DataInput holds
                    // another type; the catch below logs that.
                    var UpstreamLink_UpstreamSignalGet_ExecuteResult = _communicator.GetSignals((TAddress)_linkSignalAddressesPacket.UpstreamLink_UpstreamSignalGet.DataInput, _sigCount, false);
                    // On a failed read, the previous cached array is kept, and no events or log
                    // lines come from this read.
                    if (UpstreamLink_UpstreamSignalGet_ExecuteResult.Code == ExecuteCode.Success)
                    {
                        // The cached reference becomes the communicator's result array, so its
                        // length is whatever the communicator returned, not necessarily _sigCount.
                        _upstreamLink_UpstreamGetSignals = UpstreamLink_UpstreamSignalGet_ExecuteResult.Result;

                        //触发上游位事件
                        if (IsVisible && Identity == LinkSignalType.UpstreamInline)
                        {
                            // Events fire for each member on every successful tick, whether or not
                            // the bit changed since the last read. A handler that needs only
                            // changes must compare values itself.
                            for (int i = 0; i < _upstreamUpSignalBitSchemes.Length; i++)
                            {
                                // The unbox to ushort works only if the enum's underlying type is
                                // ushort. Any other underlying type throws InvalidCastException,
                                // the catch logs it, and the rest of this cycle's reads are
                                // skipped.
                                var id = (ushort)(object)_upstreamUpSignalBitSchemes[i];                             
                                // The bit is read from the fresh result by the member's numeric
                                // value. For example, a member valued 3 reports Result[3].
                                var value = UpstreamLink_UpstreamSignalGet_ExecuteResult.Result[id];
                                TUpstreamUpStreamSignalBitScheme bitScheme = _upstreamUpSignalBitSchemes[i];
                                UpstreamUpStreamSignalChanged?.Invoke(this, new LinkSignalChangedEventAgrs<TUpstreamUpStreamSignalBitScheme>(bitScheme,value));
                            }
                        }

                        if (_linkSignalConfig.LinkSignalLog)
                        {
                            logger.LogTrace("读取上游联机 上游信号位: " + string.Join(",", UpstreamLink_UpstreamSignalGet_ExecuteResult.Result));
                        }
                    }

                    // This read runs whether or not the previous read succeeded, because only a
                    // failed result code is handled per read. An exception anywhere in the try
                    // skips every read after it in this tick.
                    var UpstreamLink_DownstreamSignalGet_ExecuteResult = _communicator.GetSignals((TAddress)_linkSignalAddressesPacket.UpstreamLink_DownstreamSignalGet.DataInput, _sigCount, false);
                    if (UpstreamLink_DownstreamSignalGet_ExecuteResult.Code == ExecuteCode.Success)
                    {
                        _upstreamLink_DownstreamGetSignals = UpstreamLink_DownstreamSignalGet_ExecuteResult.Result;

                        //触发下游位事件
                        if (IsVisible && Identity == LinkSignalType.UpstreamInline)
                        {
                            for (int i = 0; i < _upstreamDownSignalBitSchemes.Length; i++)
                            {
                                var id = (ushort)(object)_upstreamDownSignalBitSchemes[i];
                                var value = UpstreamLink_DownstreamSignalGet_ExecuteResult.Result[id];
                                TUpstreamDownstreamSignalBitScheme bitScheme = _upstreamDownSignalBitSchemes[i];
                                UpstreamDownstreamSignalChanged?.Invoke(this, new LinkSignalChangedEventAgrs<TUpstreamDownstreamSignalBitScheme>(bitScheme, value));
                            }
                        }
                        if (_linkSignalConfig.LinkSignalLog)
                        {
                            logger.LogTrace("读取上游联机 下游信号位: " + string.Join(",", UpstreamLink_DownstreamSignalGet_ExecuteResult.Result));
                        }
                    }                    
                }
                #endregion 


                #region 下游联机 信号读取
                // Same pattern as the upstream block, but events here are raised only when
                // Identity is DownstreamInline.
                if (_linkSignalConfig.DownstreamInlineShow)
                {
                    var DownstreamLink_UpstreamSignalGet_ExecuteResult = _communicator.GetSignals((TAddress)_linkSignalAddressesPacket.DownstreamLink_UpstreamSignalGet.DataInput, _sigCount, false);
                    if (DownstreamLink_UpstreamSignalGet_ExecuteResult.Code == ExecuteCode.Success)
                    {
                        _downstreamLink_UpstreamGetSignals = DownstreamLink_UpstreamSignalGet_ExecuteResult.Result;

                        //触发上游位事件
                        if (IsVisible && Identity == LinkSignalType.DownstreamInline)
                        {
                            for (int i = 0; i < _downstreamUpSignalBitSchemes.Length; i++)
                            {
                                var id = (ushort)(object)_downstreamUpSignalBitSchemes[i];                             
                                var value = DownstreamLink_UpstreamSignalGet_ExecuteResult.Result[id];
                                TDownstreamUpStreamSignalBitScheme bitScheme = _downstreamUpSignalBitSchemes[i];
                                DownstreamUpStreamSignalChanged?.Invoke(this, new LinkSignalChangedEventAgrs<TDownstreamUpStreamSignalBitScheme>(bitScheme, value));
                            }
                        }

                        if (_linkSignalConfig.LinkSignalLog)
                        {
                            logger.LogTrace("读取下游联机 上游信号位: " + string.Join(",", DownstreamLink_UpstreamSignalGet_ExecuteResult.Result));
                        }
                    }

                    // Once the upstream-bits read above has been cached, its Get method sees the
                    // new value even if this read fails.
                    var DownstreamLink_DownstreamSignalGet_ExecuteResult = _communicator.GetSignals((TAddress)_linkSignalAddressesPacket.DownstreamLink_DownstreamSignalGet.DataInput, _sigCount, false);
                    if (DownstreamLink_DownstreamSignalGet_ExecuteResult.Code == ExecuteCode.Success)
                    {
                        _downstreamLink_DownstreamGetSignals = DownstreamLink_DownstreamSignalGet_ExecuteResult.Result;

                        //触发下游位事件
                        if (IsVisible && Identity == LinkSignalType.DownstreamInline)
                        {
                            for (int i = 0; i < _downstreamDownSignalBitSchemes.Length; i++)
                            {
                                var id = (ushort)(object)_downstreamDownSignalBitSchemes[i];                        
                                var value = DownstreamLink_DownstreamSignalGet_ExecuteResult.Result[id];
                                TDownstreamDownstreamSignalBitScheme bitScheme = _downstreamDownSignalBitSchemes[i];
                                DownstreamDownstreamSignalChanged?.Invoke(this, new LinkSignalChangedEventAgrs<TDownstreamDownstreamSignalBitScheme>(bitScheme, value));
                            }
                        }


                        if (_linkSignalConfig.LinkSignalLog)
                        {
                            logger.LogTrace("读取下游联机 下游信号位: "  + string.Join(",", DownstreamLink_DownstreamSignalGet_ExecuteResult.Result));
                        }
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // One log entry covers the whole tick. Arrays not reached before the exception
                // keep their earlier values.
                logger.LogError(ex, "读取联机信号失败");
            }
        }

        private void SetTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                #region 上游联机  信号设置
                if (_linkSignalConfig.UpstreamInlineShow)
                {
                    // The result of SetSignals is not checked. The same array is sent again on
                    // every tick while UpstreamInlineShow stays on.
                    _communicator.SetSignals((TAddress)_linkSignalAddressesPacket.UpstreamLink_DownstreamSignalSet.DataInput, _upstreamLink_DownstreamSetSignals, false);
                    if (_linkSignalConfig.LinkSignalLog)
                    {
                        // With LinkSignalLog on, this logs the full array on every tick, not only
                        // when it changes.
                        logger.LogTrace("设置上游联机 下游信号位: " + string.Join(",", _upstreamLink_DownstreamSetSignals));
                    }
                }
                #endregion

                #region 下游联机  信号设置
                if (_linkSignalConfig.DownstreamInlineShow)
                {
                    // Goes out only while DownstreamInlineShow is on. Values set through
                    // DownstreamLink_UpstreamSignalSet stay cached locally otherwise.
                    _communicator.SetSignals((TAddress)_linkSignalAddressesPacket.DownstreamLink_UpstreamSignalSet.DataInput, _downstreamLink_UpstreamSetSignals, false);
                    if (_linkSignalConfig.LinkSignalLog)
                    {
                        logger.LogTrace("设置下游联机 上游信号位: " + string.Join(",", _downstreamLink_UpstreamSetSignals));
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "设置联机信号失败");
            }
        }

        /// <summary>
        /// Returns Success with the cached bit, which can be up to one refresh cycle old. An index
        /// past the cached array throws instead of returning a failure code.
        /// </summary>
        public ExecuteResult<bool> UpstreamLink_UpstreamSignalGet(TUpstreamUpStreamSignalBitScheme bitScheme)
        {
            return new ExecuteResult<bool>(ExecuteCode.Success, _upstreamLink_UpstreamGetSignals[(ushort)(object)bitScheme]);
        }

        /// <summary>
        /// Only the cached array changes. The value reaches the device on the next tick, and only
        /// if UpstreamInlineShow is on.
        /// </summary>
        public ExecuteResult UpstreamLink_DownstreamSignalSet(TUpstreamDownstreamSignalBitScheme bitScheme, bool value)
        {
            if (_linkSignalConfig.LinkSignalLog)
            {
                logger.LogTrace($"设置上游联机 下游信号位: {bitScheme.ToString()}:{value}");
            }
            _upstreamLink_DownstreamSetSignals[(ushort)(object)bitScheme] = value;
            return new ExecuteResult(ExecuteCode.Success);
        }

        /// <summary>
        /// Reads the cache filled by the upstream link's downstream-bits read, not the array this
        /// class sets.
        /// </summary>
        public ExecuteResult<bool> UpstreamLink_DownstreamSignalGet(TUpstreamDownstreamSignalBitScheme bitScheme)
        {
            return new ExecuteResult<bool>(ExecuteCode.Success, _upstreamLink_DownstreamGetSignals[(ushort)(object)bitScheme]);
        }

        /// <summary>
        /// Answers from the cache of the last successful downstream-bits read.
        /// </summary>
        public ExecuteResult<bool> DownstreamLink_DownstreamSignalGet(TDownstreamDownstreamSignalBitScheme bitScheme)
        {
            return new ExecuteResult<bool>(ExecuteCode.Success, _downstreamLink_DownstreamGetSignals[(ushort)(object)bitScheme]);
        }

        /// <summary>
        /// Like the upstream set above, this always returns Success because no communication
        /// happens here.
        /// </summary>
        public ExecuteResult DownstreamLink_UpstreamSignalSet(TDownstreamUpStreamSignalBitScheme bitScheme, bool value)
        {
            if (_linkSignalConfig.LinkSignalLog)
            {
                logger.LogTrace($"设置下游联机 上游信号位: {bitScheme.ToString()}:{value}");
            }
            _downstreamLink_UpstreamSetSignals[(ushort)(object)bitScheme] = value;
            return new ExecuteResult(ExecuteCode.Success);
        }

        /// <summary>
        /// Reads the polled upstream bits of the downstream link, separate from the array that
        /// DownstreamLink_UpstreamSignalSet writes.
        /// </summary>
        public ExecuteResult<bool> DownstreamLink_UpstreamSignalGet(TDownstreamUpStreamSignalBitScheme bitScheme)
        {
            return new ExecuteResult<bool>(ExecuteCode.Success, _downstreamLink_UpstreamGetSignals[(ushort)(object)bitScheme]);
        }


        async Task IHostedService.StartAsync(CancellationToken cancellationToken)
        {
            // The cancellationToken is not used, and the method completes right after the timer is
            // started.
            _refreshTimer.Enabled = true;
            _refreshTimer.Start();

            await Task.CompletedTask;
        }

        async Task IHostedService.StopAsync(CancellationToken cancellationToken)
        {
            // Stop comes before disabling the timer, the reverse of the start order.
            _refreshTimer.Stop();
            _refreshTimer.Enabled = false;

            await Task.CompletedTask;
        }

        /// <summary>
        /// 信号强制输出（接受上游联机设置 信号位控制）
        /// </summary>
        /// <param name="On"></param>
        public void SignalForceOutput(bool On)
        {
            // Forwards to the dispenser accessor. The cached signal arrays and the timer are not
            // touched.
            _baseDispenserAccessor.SignalForceOutput(On);
        }

        /// <summary>
        /// 强制清除上游位 信号
        /// </summary>
        public void UpStreamSignalForceClear()
        {
            _baseDispenserAccessor.UpStreamSignalForceClear();
        }

        /// <summary>
        /// 强制清除下游位 信号
        /// </summary>
        public void DownStreamSignalForceClear()
        {
            // The ?. makes this a no-op when the accessor is null. The two methods above call the
            // accessor directly.
            _baseDispenserAccessor?.DownStreamSignalForceClear();
        }
    }
}
