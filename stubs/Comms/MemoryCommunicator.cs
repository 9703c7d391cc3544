// Stand-in PLC for the maker's communicators: bit words kept in memory by address. The flag
// argument that the library passes (always false) changes nothing here.
using Garretor.Comms.Accessors;

namespace Garretor.Comms.Communicators;

public class MemoryCommunicator<TAddress> : ICommunicator<TAddress>
{
    private readonly Dictionary<TAddress, bool[]> _words = new Dictionary<TAddress, bool[]>();

    /// <summary>
    /// 从地址读取 count 位，未写过的位为 false
    /// </summary>
    public ExecuteResult<bool[]> GetSignals(TAddress address, int count, bool flag)
    {
        var signals = new bool[count];
        lock (_words)
        {
            if (_words.TryGetValue(address, out var stored))
            {
                Array.Copy(stored, signals, Math.Min(count, stored.Length));
            }
        }
        return new ExecuteResult<bool[]>(ExecuteCode.Success, signals);
    }

    public ExecuteResult SetSignals(TAddress address, bool[] signals, bool flag)
    {
        lock (_words)
        {
            _words[address] = (bool[])signals.Clone();
        }
        return new ExecuteResult(ExecuteCode.Success);
    }

    public ExecuteResult SetSignalsForce(TAddress address, bool[] signals, bool flag)
    {
        return SetSignals(address, signals, flag);
    }
}
