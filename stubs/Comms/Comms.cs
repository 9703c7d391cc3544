// Stand-in for the maker's Garretor.Comms package (PLC communication): register addresses,
// execute results, the communicator contract and its address packets. MemoryCommunicator.cs
// beside it is the stand-in PLC.
namespace Garretor.Comms
{
    /// <summary>
    /// 寄存器地址（字地址与位位置）
    /// </summary>
    public class RegisterAddress
    {
        public int Address { get; set; }

        public int BitLocation { get; set; }
    }
}

namespace Garretor.Comms.Accessors
{
    /// <summary>
    /// 执行结果代码
    /// </summary>
    public enum ExecuteCode
    {
        Success,
        Failure
    }

    /// <summary>
    /// 执行结果
    /// </summary>
    public class ExecuteResult
    {
        public ExecuteCode Code { get; }

        public ExecuteResult(ExecuteCode code)
        {
            Code = code;
        }
    }

    /// <summary>
    /// 带返回值的执行结果
    /// </summary>
    public class ExecuteResult<T> : ExecuteResult
    {
        public T Result { get; }

        public ExecuteResult(ExecuteCode code, T result) : base(code)
        {
            Result = result;
        }
    }
}

namespace Garretor.Comms.Communicators
{
    using Garretor.Comms.Accessors;

    /// <summary>
    /// 通讯器：按地址读写位信号
    /// </summary>
    public interface ICommunicator<TAddress>
    {
        ExecuteResult<bool[]> GetSignals(TAddress address, int count, bool flag);

        ExecuteResult SetSignals(TAddress address, bool[] signals, bool flag);

        ExecuteResult SetSignalsForce(TAddress address, bool[] signals, bool flag);
    }
}

namespace Garretor.Comms.Communicators.Addresses
{
    /// <summary>
    /// 直接地址包
    /// </summary>
    public class DirectAddressPacket<TAddress>
    {
        public TAddress DataInput { get; set; }
    }
}
