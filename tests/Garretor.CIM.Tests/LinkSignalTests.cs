/*
 * Drives LinkSignalManager against an in-memory PLC whose words have int addresses, playing the
 * calling program with its own bit enums. The set methods buffer outputs, which are written only
 * once the manager runs as a hosted service. Each refresh cycle reads the input words; get calls
 * answer from the last read. Change events are raised only when IsVisible is set, and only for the
 * side chosen by Identity. A config flag can switch the upstream link off; force output and clears
 * pass to the accessor, and failing cycles are logged.
 */
using System.Collections.Concurrent;
using Garretor.CIM.Entities.LinkSignals.Enums;
using Garretor.CIM.Managers.LinkSignals;
using Garretor.Comms.Communicators;
using Garretor.Comms.Communicators.Addresses;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Garretor.CIM.Tests;

/// <summary>
/// 扮演调用本库的程序：上游、下游信号位定义
/// </summary>
public enum UpBits : ushort
{
    /// <summary>
    /// Bit positions within an 8-bit word; Receive is bit 0 and Ready bit 3, and the gap between
    /// them reads as false.
    /// </summary>
    Receive = 0,
    Ready = 3
}

public enum DownBits : ushort
{
    Send = 1,
    Done = 5
}

public class LinkSignalTests
{
    // 上游联机：读上游字 100，写下游字 101，读下游字 102；下游联机：写上游字 103，读上游字 104，读下游字 105
    private readonly MemoryCommunicator<int> _plc = new MemoryCommunicator<int>();
    /// <summary>
    /// Records the force and clear calls the manager passes on.
    /// </summary>
    private readonly TestAccessor _accessor = new TestAccessor();

    public LinkSignalTests()
    {
        // Each input word starts with exactly one bit set.
        Input(100, UpBits.Ready);
        Input(102, DownBits.Send);
        Input(104, UpBits.Receive);
        Input(105, DownBits.Done);
    }

    private void Input(int address, Enum bit)
    {
        // Writes the whole 8-bit word, so setting one bit clears every other bit at that address.
        var word = new bool[8];
        word[Convert.ToInt32(bit)] = true;
        _plc.SetSignals(address, word, false);
    }

    /// <summary>
    /// Reads the word synchronously through Result and picks out the bit by its enum value.
    /// </summary>
    private bool Output(int address, Enum bit) => _plc.GetSignals(address, 8, false).Result[Convert.ToInt32(bit)];

    private static LinkSignalAddressesPacket<int> Packet() => new LinkSignalAddressesPacket<int>
    {
        UpstreamLink_UpstreamSignalGet = new DirectAddressPacket<int> { DataInput = 100 },
        UpstreamLink_DownstreamSignalSet = new DirectAddressPacket<int> { DataInput = 101 },
        UpstreamLink_DownstreamSignalGet = new DirectAddressPacket<int> { DataInput = 102 },
        DownstreamLink_UpstreamSignalSet = new DirectAddressPacket<int> { DataInput = 103 },
        DownstreamLink_UpstreamSignalGet = new DirectAddressPacket<int> { DataInput = 104 },
        DownstreamLink_DownstreamSignalGet = new DirectAddressPacket<int> { DataInput = 105 }
    };

    /// <summary>
    /// SignalCount 8 matches the word width used by Input and Output.
    /// </summary>
    private LinkSignalManager<int, UpBits, DownBits, TestJob> Manager(bool upstreamInlineShow = true) =>
        new LinkSignalManager<int, UpBits, DownBits, TestJob>(Packet(),
            new LinkSignalConfig { RefreshGetCycle = 10, SignalCount = 8, UpstreamInlineShow = upstreamInlineShow }, _plc, _accessor);

    [Fact]
    public async Task Manager_writes_buffered_outputs_reads_inputs_and_reports_the_shown_side()
    {
        var manager = Manager();
        manager.IsVisible = true;
        manager.Identity = LinkSignalType.UpstreamInline;
        var up = new ConcurrentQueue<(UpBits, bool)>();
        var down = new ConcurrentQueue<(DownBits, bool)>();
        manager.UpstreamSignalChanged += (_, e) => up.Enqueue((e.LinkSignalBitScheme, e.NewSignal));
        manager.DownstreamSignalChanged += (_, e) => down.Enqueue((e.LinkSignalBitScheme, e.NewSignal));
        // These outputs are only buffered: the assertion just below shows nothing reaches word 101
        // before the manager runs.
        manager.UpstreamLink_DownstreamSignalSet(DownBits.Done, true);
        manager.DownstreamLink_UpstreamSignalSet(UpBits.Receive, true);
        Assert.False(Output(101, DownBits.Done));

        await ((IHostedService)manager).StartAsync(default);
        // Waits until the downstream link's word 105 has been read and each side has raised at
        // least two events.
        Assert.True(TestProgram.WaitUntil(() => manager.DownstreamLink_DownstreamSignalGet(DownBits.Done).Result && up.Count >= 2 && down.Count >= 2));
        await ((IHostedService)manager).StopAsync(default);

        Assert.True(Output(101, DownBits.Done));
        Assert.True(Output(103, UpBits.Receive));
        Assert.True(manager.UpstreamLink_UpstreamSignalGet(UpBits.Ready).Result);
        Assert.False(manager.UpstreamLink_UpstreamSignalGet(UpBits.Receive).Result);
        Assert.True(manager.UpstreamLink_DownstreamSignalGet(DownBits.Send).Result);
        Assert.True(manager.DownstreamLink_UpstreamSignalGet(UpBits.Receive).Result);
        // With Identity UpstreamInline, events come from words 100 and 102, one per bit in enum
        // order: Receive false and Ready true from 100, Send true and Done false from 102.
        Assert.Equal(new[] { (UpBits.Receive, false), (UpBits.Ready, true) }, up.Take(2));
        Assert.Equal(new[] { (DownBits.Send, true), (DownBits.Done, false) }, down.Take(2));

        // 停止后不再读取
        Thread.Sleep(50);
        Input(100, UpBits.Receive);
        Thread.Sleep(100);
        Assert.True(manager.UpstreamLink_UpstreamSignalGet(UpBits.Ready).Result);

        manager.SignalForceOutput(true);
        manager.UpStreamSignalForceClear();
        manager.DownStreamSignalForceClear();
        // The three calls reach the accessor in call order.
        Assert.Equal(new[] { "force True", "clear upstream", "clear downstream" }, _accessor.Calls);
    }

    [Fact]
    public async Task No_events_while_hidden_or_for_the_other_side_and_a_side_switched_off_is_left_alone()
    {
        // IsVisible keeps its default here, and no events are expected from this manager.
        var hidden = Manager();
        var hiddenEvents = 0;
        hidden.UpstreamSignalChanged += (_, _) => Interlocked.Increment(ref hiddenEvents);
        hidden.DownstreamSignalChanged += (_, _) => Interlocked.Increment(ref hiddenEvents);
        await ((IHostedService)hidden).StartAsync(default);
        Assert.True(TestProgram.WaitUntil(() => hidden.UpstreamLink_UpstreamSignalGet(UpBits.Ready).Result));
        await ((IHostedService)hidden).StopAsync(default);

        var downstreamOnly = Manager(upstreamInlineShow: false);
        downstreamOnly.IsVisible = true;
        downstreamOnly.Identity = LinkSignalType.DownstreamInline;
        var up = new ConcurrentQueue<(UpBits, bool)>();
        downstreamOnly.UpstreamSignalChanged += (_, e) => up.Enqueue((e.LinkSignalBitScheme, e.NewSignal));
        downstreamOnly.UpstreamLink_DownstreamSignalSet(DownBits.Done, true);
        // Sets Send in word 101 beforehand; with the upstream link off, the manager neither writes
        // Done there nor clears Send.
        Input(101, DownBits.Send);
        await ((IHostedService)downstreamOnly).StartAsync(default);
        Assert.True(TestProgram.WaitUntil(() => downstreamOnly.DownstreamLink_UpstreamSignalGet(UpBits.Receive).Result && up.Count >= 4));
        await ((IHostedService)downstreamOnly).StopAsync(default);

        Assert.Equal(0, hiddenEvents);
        // 上游联机关闭：其信号既不写也不读，事件只来自下游联机的字
        Assert.True(Output(101, DownBits.Send));
        Assert.False(Output(101, DownBits.Done));
        Assert.False(downstreamOnly.UpstreamLink_UpstreamSignalGet(UpBits.Ready).Result);
        // Up events come only from word 104, where only Receive is set, so every event reads true
        // for Receive and false for Ready, however many arrive.
        Assert.All(up, e => Assert.Equal(e.Item1 == UpBits.Receive, e.Item2));
    }

    [Fact]
    public async Task Four_scheme_manager_writes_outputs_reads_inputs_and_raises_four_events()
    {
        // This form takes a bit enum for each of the four read words and raises one event per
        // word; here the same two enums are reused.
        var manager = new LinkSignalManager<int, UpBits, DownBits, UpBits, DownBits, TestJob>(Packet(),
            new LinkSignalConfig { RefreshGetCycle = 10, SignalCount = 8 }, _plc, _accessor)
        {
            IsVisible = true,
            Identity = LinkSignalType.UpstreamInline
        };
        var events = new ConcurrentQueue<string>();
        manager.UpstreamUpStreamSignalChanged += (_, e) => events.Enqueue($"UU {e.LinkSignalBitScheme}={e.NewSignal}");
        manager.UpstreamDownstreamSignalChanged += (_, e) => events.Enqueue($"UD {e.LinkSignalBitScheme}={e.NewSignal}");
        manager.DownstreamUpStreamSignalChanged += (_, e) => events.Enqueue($"DU {e.LinkSignalBitScheme}={e.NewSignal}");
        manager.DownstreamDownstreamSignalChanged += (_, e) => events.Enqueue($"DD {e.LinkSignalBitScheme}={e.NewSignal}");
        manager.UpstreamLink_DownstreamSignalSet(DownBits.Send, true);
        manager.DownstreamLink_UpstreamSignalSet(UpBits.Ready, true);

        await ((IHostedService)manager).StartAsync(default);
        Assert.True(TestProgram.WaitUntil(() => manager.DownstreamLink_DownstreamSignalGet(DownBits.Done).Result && events.Count >= 8));
        // Switching Identity while running moves the events to the downstream words 104 and 105,
        // so four new events starting with "D" are awaited.
        manager.Identity = LinkSignalType.DownstreamInline;
        var shown = events.Count;
        Assert.True(TestProgram.WaitUntil(() => events.Skip(shown).Count(e => e.StartsWith("D")) >= 4));
        await ((IHostedService)manager).StopAsync(default);

        Assert.True(Output(101, DownBits.Send));
        Assert.True(Output(103, UpBits.Ready));
        Assert.True(manager.UpstreamLink_UpstreamSignalGet(UpBits.Ready).Result);
        Assert.True(manager.UpstreamLink_DownstreamSignalGet(DownBits.Send).Result);
        Assert.True(manager.DownstreamLink_UpstreamSignalGet(UpBits.Receive).Result);
        // The first four events all come from the upstream side, ordered by word and then by bit.
        Assert.Equal(new[] { "UU Receive=False", "UU Ready=True", "UD Send=True", "UD Done=False" }, events.Take(4));
        Assert.Contains("DU Receive=True", events);
        Assert.Contains("DD Done=True", events);

        manager.SignalForceOutput(false);
        manager.UpStreamSignalForceClear();
        manager.DownStreamSignalForceClear();
        Assert.Equal(new[] { "force False", "clear upstream", "clear downstream" }, _accessor.Calls);
    }

    [Fact]
    public async Task A_tick_of_the_four_scheme_manager_that_fails_is_logged()
    {
        var logged = new List<(LogLevel, string)>();
        var factory = Garretor.Logging.LoggerFactory.Instance;
        var recorder = new RecordingLoggerFactory(logged);
        Garretor.Logging.LoggerFactory.Instance = recorder;
        try
        {
            // 地址包缺少地址：每个周期的写入与读取都抛出
            IHostedService manager = new LinkSignalManager<int, UpBits, DownBits, UpBits, DownBits, TestJob>(new LinkSignalAddressesPacket<int>(),
                new LinkSignalConfig { RefreshGetCycle = 10, SignalCount = 8 }, _plc, _accessor);
            // StartAsync returns even though every cycle fails; errors mentioning reading (读取) and
            // setting (设置) must both be logged.
            await manager.StartAsync(default);
            Assert.True(TestProgram.WaitUntil(() => recorder.Logged(entries =>
                entries.Any(e => e.Item1 == LogLevel.Error && e.Item2.Contains("读取")) &&
                entries.Any(e => e.Item1 == LogLevel.Error && e.Item2.Contains("设置")))));
            await manager.StopAsync(default);
        }
        finally
        {
            // The global logger factory is restored whatever happened above.
            Garretor.Logging.LoggerFactory.Instance = factory;
        }
    }
}
